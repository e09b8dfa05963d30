/*
 * One battle's record lives in a DataSaveManager file, and InitLog or LoadLog must be called first
 * to open it. BattleLogStart marks the battle incomplete and starts a coroutine that writes the
 * counters every second, while Update accumulates elapsed time; pausing and destruction also
 * trigger a save. BattleLogEnd writes the final values with battle_complete set to true and clears
 * the running flag, which ends the coroutine at its next check. IsBattleComplete reads that flag,
 * and LogString turns the stored entries into text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persists the current battle's spawns, item use and elapsed time through DataSaveManager so an interrupted
/// battle can be read back.
/// </summary>
public class BattleLog : MonoBehaviour
{
    private DataSaveManager dataSave_;
    private string battleToken;

    private Dictionary<string, int> spawnCountList = new Dictionary<string, int>();
    private Dictionary<string, float> useSkillItemList = new Dictionary<string, float>();

    private bool bLogStart;
    private float curTime;
    private string fileName_;
    private int previousSpawnsCompletCount_;

    private void Awake()
    {
        // Keeps the logger alive across scene loads so the record continues through scene changes.
        GameObject.DontDestroyOnLoad(this);
    }

    public void InitLog(string fileName)
    {
        fileName_ = fileName;
        dataSave_ = new DataSaveManager(fileName_);
        CreateLogData();
    }

    public void LoadLog(string fileName)
    {
        fileName_ = fileName;
        dataSave_ = new DataSaveManager(fileName_);
        // When Load returns false, a new file with default entries is written instead, and no
        // stored values are read.
        if (!dataSave_.Load())
        {
            CLog.Log("create log file");
            CreateLogData();
            return;
        }

        Debug.Log("dataSave load");

        dataSave_.GetData("battle_token", out battleToken);
        dataSave_.GetData("spawn_count", out spawnCountList);
        dataSave_.GetData("use_item_log", out useSkillItemList);
        dataSave_.GetData("battle_token", out battleToken);
    }

    /// <summary>
    /// Seeds every key with a default and saves at once; the creation time is stored as UTC ticks.
    /// </summary>
    private void CreateLogData()
    {
        dataSave_.AddData("battle_token", string.Empty);
        dataSave_.AddData("create_log_time_utc", DateTime.UtcNow.Ticks);
        dataSave_.AddData("spawn_count", spawnCountList);
        dataSave_.AddData("use_item_log", useSkillItemList);
        dataSave_.AddData("battle_time", (float)0.0f);
        dataSave_.AddData("previous_spawn_complete_count", 0);
        dataSave_.Save();
    }

    private IEnumerator IntervalLog()
    {
        // Runs while bLogStart is true. The first save happens as soon as the coroutine starts,
        // before the first one-second wait.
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
        dataSave_.AddData("spawn_count", spawnCountList);
        dataSave_.AddData("use_item_log", useSkillItemList);
        dataSave_.AddData("battle_time", curTime);
        dataSave_.AddData("previous_spawn_complete_count", previousSpawnsCompletCount_);
        dataSave_.Save();
    }

    public string LogString()
    {
        // Reloads from storage and, through the out arguments, replaces the in-memory spawn and
        // item dictionaries with the stored ones.
        dataSave_.Load();

        string log = string.Empty;

        long createLogUTC = 0;
        // Each section is printed only when its key exists, and stored ticks are converted back to
        // local time.
        if (dataSave_.GetData("create_log_time_utc", out createLogUTC))
        {
            DateTime utc = new DateTime(createLogUTC);
            log += string.Format("{0}:{1}\n", fileName_, utc.ToLocalTime());
        }


        long battlelogStartTimeUtc = 0;
        if (dataSave_.GetData("battle_log_start_time_utc", out battlelogStartTimeUtc))
        {
            DateTime utc = new DateTime(battlelogStartTimeUtc);
            log += string.Format("battle starttime {0}:{1}\n", fileName_, utc.ToLocalTime());
        }

        long battlelogEndTimeUtc = 0;
        if (dataSave_.GetData("battle_log_end_time_utc", out battlelogEndTimeUtc))
        {
            DateTime utc = new DateTime(battlelogEndTimeUtc);
            log += string.Format("battle endtime {0}:{1}\n", fileName_, utc.ToLocalTime());
        }

        float btTime = 0.0f;
        if (dataSave_.GetData("battle_time", out btTime))
        {
            log += string.Format("battleTime:{0}\n", btTime);
        }

        if (dataSave_.GetData("spawn_count", out spawnCountList))
        {
            foreach (string key in spawnCountList.Keys)
            {
                log += string.Format("unit id:{0} spawn count:{1}\n", key, spawnCountList[key]);
            }
        }

        if (dataSave_.GetData("use_item_log", out useSkillItemList))
        {
            foreach (string key in useSkillItemList.Keys)
            {
                int val;
                // Item keys are stored as strings, and a key that fails to parse prints as index
                // 0.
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
        // The first call for a unit creates the entry at 0 and then increments it, so the count
        // reads 1.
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

    public void UseItem(Define.SkillItemIndex index)
    {
        // Entries are keyed by item index, so each index can be recorded once; Dictionary.Add
        // throws on a repeated key. The value is seconds since BattleLogStart.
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

    public bool IsBattleComplete()
    {
        // A missing file or a missing battle_complete key both count as complete, so only a battle
        // that has started and not ended yields false.
        if (dataSave_ == null)
            return true;
        
        bool result = true;
        
        if (dataSave_.GetData("battle_complete", out result) == false)
            return true;

        return result;
    }

    public void BattleLogStart()
    {
        Debug.Log("BattleLogStart");
        bLogStart = true;
        curTime = 0.0f;
        // Save is not called here; the first IntervalLog pass, which runs immediately, calls
        // TemporarySave.
        dataSave_.AddData("battle_complete", false);
        dataSave_.AddData("battle_log_start_time_utc", DateTime.UtcNow.Ticks);
        dataSave_.AddData("stage",Singleton<GlobalSceneDataManager>.Instance.selectStage);
        dataSave_.AddData("battle_token",Singleton<BattleDataController>.Instance.GetBattleSettingData().GetBattleToken());
        // Started by name through the StartCoroutine(string) overload.
        StartCoroutine("IntervalLog");
    }

    public void BattleLogEnd()
    {
        dataSave_.AddData("spawn_count", spawnCountList);
        dataSave_.AddData("use_item_log", useSkillItemList);
        dataSave_.AddData("battle_time", curTime);
        dataSave_.AddData("battle_complete", true);
        dataSave_.AddData("battle_log_end_time_utc", DateTime.UtcNow.Ticks);
        dataSave_.Save();
        // Clearing the flag stops Update's timer and lets IntervalLog exit after its current wait.
        bLogStart = false;
    }

    private void OnApplicationPause(bool pauseState)
    {
        // Unity calls this on both pause and resume, so the record is saved each time while a
        // battle is running.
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
