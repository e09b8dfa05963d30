using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persists the current battle's spawns, item use and elapsed time through FENVAVEL so an interrupted
/// battle can be read back.
/// </summary>
public class BattleLog : MonoBehaviour
{
    private FENVAVEL fenvavel_;
    private string battleToken;

    private Dictionary<string, int> spawnCountList = new Dictionary<string, int>();
    private Dictionary<string, float> useSkillItemList = new Dictionary<string, float>();

    private bool bLogStart;
    private float curTime;
    private string fileName_;
    private int previousSpawnsCompletCount_;

    private void Awake()
    {
        // Kept across scene loads so logging continues through scene changes.
        GameObject.DontDestroyOnLoad(this);
    }

    public void InitLog(string fileName)
    {
        fileName_ = fileName;
        fenvavel_ = new FENVAVEL(fileName_);
        CreateLogData();
    }

    public void LoadLog(string fileName)
    {
        fileName_ = fileName;
        fenvavel_ = new FENVAVEL(fileName_);
        // A failed load starts a new log with empty data.
        if (!fenvavel_.Load())
        {
            CLog.Log("create log file");
            CreateLogData();
            return;
        }

        Debug.Log("fenvavel load");

        // Battle time and spawn-complete count are not read back here, so the timer restarts at
        // zero.
        fenvavel_.GetData("battle_token", out battleToken);
        fenvavel_.GetData("spawn_count", out spawnCountList);
        fenvavel_.GetData("use_item_log", out useSkillItemList);
        fenvavel_.GetData("battle_token", out battleToken);
    }

    private void CreateLogData()
    {
        fenvavel_.AddData("battle_token", string.Empty);
        fenvavel_.AddData("create_log_time_utc", DateTime.UtcNow.Ticks);
        fenvavel_.AddData("spawn_count", spawnCountList);
        fenvavel_.AddData("use_item_log", useSkillItemList);
        fenvavel_.AddData("battle_time", (float)0.0f);
        fenvavel_.AddData("previous_spawn_complete_count", 0);
        fenvavel_.Save();
    }

    /// <summary>
    /// Saves once per second while logging is active; ending the log stops the loop at its next
    /// check.
    /// </summary>
    private IEnumerator IntervalLog()
    {
        while (bLogStart)
        {
            TemporarySave();
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void Update()
    {        
        if (bLogStart == false)
            return;
        
        curTime += Time.deltaTime;
    }

    private void TemporarySave()
    {
        fenvavel_.AddData("spawn_count", spawnCountList);
        fenvavel_.AddData("use_item_log", useSkillItemList);
        fenvavel_.AddData("battle_time", curTime);
        fenvavel_.AddData("previous_spawn_complete_count", previousSpawnsCompletCount_);
        fenvavel_.Save();
    }

    /// <summary>
    /// Reloads from storage and overwrites the in-memory spawn and item lists with the saved ones.
    /// </summary>
    public string LogString()
    {
        fenvavel_.Load();

        string log = string.Empty;

        long createLogUTC = 0;
        if (fenvavel_.GetData("create_log_time_utc", out createLogUTC))
        {
            DateTime utc = new DateTime(createLogUTC);
            log += string.Format("{0}:{1}\n", fileName_, utc.ToLocalTime());
        }


        long battlelogStartTimeUtc = 0;
        if (fenvavel_.GetData("battle_log_start_time_utc", out battlelogStartTimeUtc))
        {
            DateTime utc = new DateTime(battlelogStartTimeUtc);
            log += string.Format("battle starttime {0}:{1}\n", fileName_, utc.ToLocalTime());
        }

        long battlelogEndTimeUtc = 0;
        if (fenvavel_.GetData("battle_log_end_time_utc", out battlelogEndTimeUtc))
        {
            DateTime utc = new DateTime(battlelogEndTimeUtc);
            log += string.Format("battle endtime {0}:{1}\n", fileName_, utc.ToLocalTime());
        }

        float btTime = 0.0f;
        if (fenvavel_.GetData("battle_time", out btTime))
        {
            log += string.Format("battleTime:{0}\n", btTime);
        }

        if (fenvavel_.GetData("spawn_count", out spawnCountList))
        {
            foreach (string key in spawnCountList.Keys)
            {
                log += string.Format("unit id:{0} spawn count:{1}\n", key, spawnCountList[key]);
            }
        }

        if (fenvavel_.GetData("use_item_log", out useSkillItemList))
        {
            foreach (string key in useSkillItemList.Keys)
            {
                int val;
                int.TryParse(key, out val);
                log += string.Format("time:{0}sec -> use item index:{1}\n", useSkillItemList[key], (Define.SkillItemIndex)val);
            }
        }

        return log;
    }

    public string GetBattleToken()
    {
        return battleToken;
    }

    public void AddSpawnCount(int unitId)
    {
        // Unit ids are stored as strings because the dictionaries are persisted with string keys.
        if(!spawnCountList.ContainsKey(unitId.ToString()))
        {
            spawnCountList.Add(unitId.ToString(), 0);
        }

        spawnCountList[unitId.ToString()] = spawnCountList[unitId.ToString()] + 1;
    }

    public void AddPreviousSpawnsComplete()
    {
        previousSpawnsCompletCount_++;
    }

    public int GetPreviousSpawnsCompleteCount()
    {
        return previousSpawnsCompletCount_;
    }

    /// <summary>
    /// Dictionary.Add throws if the same item index is used twice in one battle.
    /// </summary>
    public void UseItem(Define.SkillItemIndex index)
    {
        useSkillItemList.Add(((int)index).ToString(), curTime);
        CLog.Log(string.Format("use item {0}, time : {1}", index.ToString(), curTime));
    }

    public List<int> GetUsedItemList()
    {
        List<int> itemList = new List<int>();

        foreach (string key in useSkillItemList.Keys)
        {
            int val;
            int.TryParse(key, out val);
            itemList.Add(val);
        }
        return itemList;
    }

    /// <summary>
    /// No log, or no "battle_complete" entry, counts as complete.
    /// </summary>
    public bool IsBattleComplete()
    {
        if (fenvavel_ == null)
            return true;
        
        bool result = true;
        
        if (fenvavel_.GetData("battle_complete", out result) == false)
            return true;

        return result;
    }

    /// <summary>
    /// Marks the battle unfinished before the first save, so a crash before BattleLogEnd reads as
    /// incomplete.
    /// </summary>
    public void BattleLogStart()
    {
        Debug.Log("BattleLogStart");
        bLogStart = true;
        curTime = 0.0f;
        fenvavel_.AddData("battle_complete", false);
        fenvavel_.AddData("battle_log_start_time_utc", DateTime.UtcNow.Ticks);
        fenvavel_.AddData("stage",Singleton<GlobalSceneDataManager>.Instance.selectStage);
        fenvavel_.AddData("battle_token",Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken());
        StartCoroutine("IntervalLog");
    }

    public void BattleLogEnd()
    {
        fenvavel_.AddData("spawn_count", spawnCountList);
        fenvavel_.AddData("use_item_log", useSkillItemList);
        fenvavel_.AddData("battle_time", curTime);
        fenvavel_.AddData("battle_complete", true);
        fenvavel_.AddData("battle_log_end_time_utc", DateTime.UtcNow.Ticks);
        fenvavel_.Save();
        bLogStart = false;
    }

    /// <summary>
    /// Saves on pause because mobile apps can be killed while in the background.
    /// </summary>
    private void OnApplicationPause(bool pauseState)
    {
        if (bLogStart)
        {
            TemporarySave();
            Debug.Log("pause battle log save");
        }
    }

    private void OnDestroy()
    {
        if (bLogStart)
        {
            TemporarySave();
        }
    }
}
