/*
 * Runs enemy spawning for a battle with coroutines. InitSpawnEnemies starts a loop that walks the
 * rule list every 0.1 seconds and checks each rule's previous-spawn condition and its max count.
 * Live rules go to CheckRules, which may start a one-time delay and then
 * WaitForCheckingComplexRules. That watcher polls until the rule's complex conditions and repeat
 * timer allow a spawn, then starts SpawnUnit. watchingRules keeps at most one watcher per rule,
 * and Reset stops everything. In raid battles the spawned boss unit is kept so GetBossCurrentHp
 * can read its live hp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemiesSpawnManager : Singleton<EnemiesSpawnManager>
{
    /// <summary>
    /// Must be assigned before InitSpawnEnemies, because StartSpawiningEnemies calls
    /// InitEnemiesSpawnInfo on it right away.
    /// </summary>
    public EnemiesSpawnInfo enemiesSpawnInfo = null;
    EnemiesSpawnInfo enemiesSpawnInfoForBattle = null;

    /// <summary>
    /// While true, SpawnUnit waits in 0.1-second steps before spawning its batch. Start sets it
    /// back to false.
    /// </summary>
    public bool stopSpawningUnits { get; set; }

    string PATH;
    Unit raidBossUnit = null;
    List<EnemySpawnInfo> enemiesList;
    /// <summary>
    /// Holds the rules that currently have a WaitForCheckingComplexRules running, so CheckRules
    /// never starts a second watcher for the same rule.
    /// </summary>
    HashSet<EnemySpawnInfo> watchingRules = new HashSet<EnemySpawnInfo>();

    void Start()
	{
		stopSpawningUnits = false;
	}

    public void InitSpawnEnemies()
	{ 
		StartCoroutine (StartSpawiningEnemies ());
	}

    private bool IsGameFinished()
    {
        return false;
    }

    IEnumerator StartSpawiningEnemies()
    {		
		enemiesSpawnInfoForBattle = enemiesSpawnInfo;
		enemiesSpawnInfoForBattle.InitEnemiesSpawnInfo ();

        // IsGameFinished always returns false, so the loop ends only when the list is empty or the
        // coroutine is stopped by Reset.
        while (enemiesSpawnInfoForBattle.enemiesSpawnInfo.Count > 0 && !IsGameFinished())
        {
			// The large starting value means no index is skipped until a rule fails. After rule i
			// fails its previous-spawn check, every later index in that pass is skipped. For
			// example, if rule 2 fails, rules 3 and 4 are passed over and the next pass checks 0,
			// 1, 2 again.
			int previousLimitSpawnRuleIndex = 100000;
			for(int i=0;i<enemiesSpawnInfoForBattle.enemiesSpawnInfo.Count; i++)
			{
				if (previousLimitSpawnRuleIndex < i)
				{
					//이전유닛이 스폰보다 앞에 있으면 이 유닛부터 다시 스폰 검사.
					continue;
				}

				//이전유닛 스폰 체크
				if( !enemiesSpawnInfoForBattle.enemiesSpawnInfo[i].CheckPreviousSpawnRule(enemiesSpawnInfoForBattle) )
				{
					previousLimitSpawnRuleIndex = i;
					yield return new WaitForSeconds (0.1f);
					continue;
				}



				// A rule at its max count is deleted and the pass restarts from index 0 via break,
				// because deleting shifts later indices. Rules under the max are checked only
				// while the game is playing.
				if( !enemiesSpawnInfoForBattle.enemiesSpawnInfo[i].IsMaxCountReached () )
				{
					if( Singleton<GameManager>.Instance.IsGamePlaying() )
						CheckRules (enemiesSpawnInfoForBattle.enemiesSpawnInfo [i]);
				}
				else
				{
					enemiesSpawnInfoForBattle.DeleteEnemy(i);
					break;
				}
				// Each rule checked costs 0.1 seconds, so a full pass over n rules takes about 0.1
				// × n seconds.
				yield return new WaitForSeconds (0.1f);
			}
        }
        yield break;

    }

	public void Reset()
	{
		if( enemiesSpawnInfoForBattle != null && enemiesSpawnInfoForBattle.enemiesSpawnInfo != null )
		{
			enemiesSpawnInfoForBattle.enemiesSpawnInfo.Clear();
		}
		enemiesSpawnInfoForBattle = null;

		// Stops every coroutine on this component, including delays, watchers and pending
		// SpawnUnit batches. The watchers' own Remove calls will then never run, which is why
		// watchingRules is cleared by hand.
		StopAllCoroutines();
		watchingRules.Clear();
	}

    /// <summary>
    /// Stage battles report 0. A raid reports the stored value from BattleDataController until the
    /// boss has spawned, then the live unit's hp. Any other battle type also reports 0.
    /// </summary>
    public int GetBossCurrentHp()
    {
        switch(BattleDataController.Instance.GetBattleType())
        {
            case Define.BattleType.STAGE:
                return 0;
            case Define.BattleType.RAID:
                if(raidBossUnit == null)
                {
                    return BattleDataController.Instance.GetRaidBossCurrentHp();
                }else
                {
                    return raidBossUnit.hp_;
                }

        }
        return 0;
    }

    IEnumerator SetTimeSpawnRepeat(EnemySpawnInfo enemySpawnInfo)
    {
        // Clearing readyToSpawn_ keeps the watcher for this rule from firing until
        // spawnRepeatTime_ seconds have passed.
        enemySpawnInfo.readyToSpawn_ = false;
        yield return new WaitForSeconds((float)enemySpawnInfo.spawnRepeatTime_);
        enemySpawnInfo.readyToSpawn_ = true;
    }

    IEnumerator DelayRule(EnemySpawnInfo enemySpawnInfo, float time)
    {
        // delayOnlyOnce_ is set and never cleared here, so a rule's time delay runs at most once.
        // While the delay runs, delayReadyToSpawn_ is false, which stops CheckRules from starting
        // a watcher early.
        enemySpawnInfo.delayReadyToSpawn_ = false;
        	enemySpawnInfo.delayOnlyOnce_ = true;
        yield return new WaitForSeconds(time);
        StartCoroutine(WaitForCheckingComplexRules(enemySpawnInfo));

        enemySpawnInfo.delayReadyToSpawn_= true;
    }

    void CheckRules(EnemySpawnInfo enemySpawnInfo)
    {
        // A positive delay from CheckTimeRules starts DelayRule the first time only. Otherwise a
        // watcher is started if the rule is not delayed and none is running.
        float isDelayTime = enemySpawnInfo.CheckTimeRules();
        if (isDelayTime > 0 && enemySpawnInfo.delayReadyToSpawn_ && !enemySpawnInfo.delayOnlyOnce_)
        {
            StartCoroutine(DelayRule(enemySpawnInfo, isDelayTime));
        }
        else if (enemySpawnInfo.delayReadyToSpawn_ && !watchingRules.Contains(enemySpawnInfo))
        {
            StartCoroutine(WaitForCheckingComplexRules(enemySpawnInfo));
        }

    }



	IEnumerator WaitForCheckingComplexRules(EnemySpawnInfo enemySpawnInfo)
	{
        // The watcher ends the first time its conditions hold, even if the spawn is skipped
        // because the max count was reached or play stopped. A later pass through CheckRules can
        // start a new one.
        bool unitSpawned = false;
        watchingRules.Add(enemySpawnInfo);
        while (!unitSpawned)
        {
			if (enemySpawnInfo.CheckComplexRules () && enemySpawnInfo.readyToSpawn_)
			{
                unitSpawned = true;
                if (!enemySpawnInfo.IsMaxCountReached() && Singleton<GameManager>.Instance.IsGamePlaying())
                {
                    StartCoroutine(SpawnUnit(enemySpawnInfo));
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
        watchingRules.Remove(enemySpawnInfo);
    }



    //동일한 유닛 리스폰 딜레이를 체크하는 스케줄 함수.
    IEnumerator SpawnUnit(EnemySpawnInfo enemySpawnInfo)
    {
        // A rule's first batch spawns at once, and every later batch first waits out the repeat
        // time. A new watcher started meanwhile cannot fire, because readyToSpawn_ stays false
        // until that wait ends.
        if (!enemySpawnInfo.firstUnitSpawn_)
        {
            yield return StartCoroutine(SetTimeSpawnRepeat(enemySpawnInfo));
        }
        else
        {
            enemySpawnInfo.firstUnitSpawn_ = false;
        }

        while(stopSpawningUnits)
        {
            yield return new WaitForSeconds(0.1f);
        }

        for(int i=0; i< enemySpawnInfo.spawnAmount_; i++)
        {
            // The count rises before the checks, so an iteration that spawns nothing still counts
            // toward the rule's total.
            enemySpawnInfo.countEnemySpawn_++;

            if (Singleton<GameManager>.Instance.IsGamePlaying())
            {
                if (Singleton<PrefabManager>.Instance.GetUnitPrefab(enemySpawnInfo.idEnemy_) == null)
                {
                    CLog.Log("Enemy prefab is Null : " + enemySpawnInfo.idEnemy_, CLog.LEVEL.WARNING);
                    continue;
                }

                Unit spawnUnit = Singleton<GameManager>.Instance.GetEnemyUnitManager().SpawnUnit(
                    Singleton<PrefabManager>.Instance.GetUnitPrefab(enemySpawnInfo.idEnemy_),
                    enemySpawnInfo.idEnemy_,
                    false);

                //튜토리얼 스테이지는 1스테이지 밖에 없으니 무조건 이쪽을 타게된다!!
                if(Singleton<UserInfoManager>.Instance.TutorialStep == 0 && Singleton<GlobalSceneDataManager>.Instance.selectStage == 1)
                {
                    spawnUnit.hp_ = 1;
                }
                //오른쪽에서 등장하는 유닛은 왼쪽으로 이동할 수 있도록 해 줘 야함.
                spawnUnit.unitController_.SetDirection(-1);
                 
                if (BattleDataController.Instance.GetBattleType() == Define.BattleType.RAID)
                {
                    // Only the unit whose id matches the raid boss id is kept. Its level and its
                    // max and current hp come from the battle data rather than the prefab.
                    if (enemySpawnInfo.idEnemy_ == BattleDataController.Instance.GetRaidBossUnitId())
                    {
                        raidBossUnit = spawnUnit;
                        Debug.Log("raid boss setting complete");
                        spawnUnit.GetUnitInfo().SetUserData(BattleDataController.Instance.GetRaidBossLevel(), 0, 1f);
                        spawnUnit.SetHp(BattleDataController.Instance.GetRaidBossMaxHp(), BattleDataController.Instance.GetRaidBossCurrentHp());
                        //HP표시
                        raidBossUnit.ShowHPBar(Singleton<GameManager>.Instance.raidBossHpBar);
                    }
                }
                // Units in one batch appear 0.1 seconds apart; no wait happens when the game is
                // not playing.
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

}
