/*
 * Drives a computer-controlled player by polling a queue of actions every 0.1 seconds through the
 * IController passed to InitController, which must be called before StartAI. StartAI builds a
 * cost-sorted list of the slotted units, resets the per-slot spawn counts and queues the first
 * phase. InvokeAction runs the front action and removes it only when ActionProcess reports it
 * done, so a failed spawn or upgrade is retried on the next tick. Spawn actions take slot indices
 * from a second queue, refilled with two round-robin or random picks and the least-spawned slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class AIController : MonoBehaviour {
	/// <summary>
	/// Number of randomly chosen actions queued per phase.
	/// </summary>
	private const int phaseActionCount = 5;

	/// <summary>
	/// Relative weights for GetActionPick: out of 50 + 20 = 70, a spawn is picked with odds 50/70
	/// and a sigen upgrade with odds 20/70.
	/// </summary>
	private const int action_unitspawn_priority = 50;
	private const int action_sigen_priority = 20;
	private IController mainController_;

	private enum ACTION_INDEX{
		UNIT_SPAWN,
		UPGRADE_SIGEN,
		ACTIVE_LEADER_SKILL,
	}
	/// <summary>
	/// Slot indices (not unit ids) waiting to be spawned, consumed from the front by ActionProcess.
	/// </summary>
	private Deque<int> unitSpawnSlotDeque = new Deque<int>();
	private Deque<ACTION_INDEX> actionDeque = new Deque<ACTION_INDEX>();
	/// <summary>
	/// Spawn count per slot index, sized to five entries by StartAI and read by
	/// GetLowerFrequencyUnitSpawnIndex.
	/// </summary>
	private List<int> unitSpawnHistory = new List<int>();
	/// <summary>
	/// InvokeAction does nothing while this is false.
	/// </summary>
	private bool bAIStart;

	/// <summary>
	/// Unit infos of the occupied slots, sorted by ascending sigen cost in StartAI and walked
	/// round-robin by defaultpickIndex.
	/// </summary>
	private List<UnitInfoForBattle> defaultPriorityUnitSpawnList = new List<UnitInfoForBattle>();
	private int defaultpickIndex = 0; 

	/// <summary>
	/// Each of the three adds may contribute nothing, so the queue can stay empty after this call.
	/// </summary>
	private void CreateUnitSpawnQueue(){
		AddQueueDefaultSpawnUnit();
		AddQueueDefaultSpawnUnit();
		AddQueueLowerFrequencySpawnUnit();
	}

	private bool AddQueueDefaultSpawnUnit(){
		int unitIndex = GetPickUnit();
		if(unitIndex == -1){return false;}
		unitSpawnSlotDeque.Add(unitIndex);
		return true;
	}

	private bool AddQueueLowerFrequencySpawnUnit(){

		int unitIndex = GetLowerFrequencyUnitSpawnIndex();
		if(unitIndex == -1){return false;}
		unitSpawnSlotDeque.Add(unitIndex);
		return true;
	}


	/// <summary>
	/// A phase is only spawn or upgrade picks when at least one slotted unit costs less than the
	/// current maximum sigen; otherwise the sole queued action is a sigen upgrade.
	/// </summary>
	private void CreateActionPhase(){
	
		bool bAbleSpawn = false;
		foreach(int j in mainController_.GetUnitSlotList()){
			if(j == 0){continue;}
			// Slot list entries are used as unit ids to index the unit info list.
			if(mainController_.GetMyUnitManager().GetUnitInfoList()[j].GetSigen() < mainController_.GetMaxSigen()){
				bAbleSpawn = true;
				break;
			}
		}

		if(!bAbleSpawn){
			Debug.Log("no able spawn");
			actionDeque.Add(ACTION_INDEX.UPGRADE_SIGEN);
			return;
		}
		for(int i =0; i < phaseActionCount; i++){
			actionDeque.Add(GetActionPick());
		}
		Debug.Log("leader skill rate : " + mainController_.GetLeaderSkillCoolTimeRate());
		if(mainController_.GetLeaderSkillCoolTimeRate() >= 1.0f){
			actionDeque.Add(ACTION_INDEX.ACTIVE_LEADER_SKILL);
		}
	}

	/// <summary>
	/// Random.Range on ints excludes the upper bound, so rate is 0..69 and values 0..49 mean a
	/// spawn.
	/// </summary>
	private ACTION_INDEX GetActionPick(){
		int rate = Random.Range(0, action_unitspawn_priority + action_sigen_priority);
		
		if(rate < action_unitspawn_priority){
			return ACTION_INDEX.UNIT_SPAWN;
		}else{
			return ACTION_INDEX.UPGRADE_SIGEN;
		}
	}
	/// <summary>
	/// Rates 51..99 use a random affordable unit and 0..50 the round-robin default, so the default
	/// is chosen 51 times in 100.
	/// </summary>
	private int GetPickUnit(){
		int rate = Random.Range(0, 100);
		
		if(rate > action_unitspawn_priority){
			return GetRandomPickUnit();
		}else{
			return GetDefaultPickUnit();
		}
	}

	/// <summary>
	/// Walks the cost-sorted list round-robin. If the unit at the cursor costs more than the
	/// maximum sigen, it searches forward and then from the start for one costing less; e.g. costs
	/// [100, 200, 400], max 300, cursor 2 wraps to entry 0, returns its slot and moves the cursor
	/// to 1. Returns -1 when no unit is affordable.
	/// </summary>
	private int GetDefaultPickUnit(){

		//check sigen is able spawn

		if(defaultPriorityUnitSpawnList[defaultpickIndex].GetSigen() > mainController_.GetMaxSigen()){
			bool b = false;
			for(int i=defaultpickIndex+1;i < defaultPriorityUnitSpawnList.Count;i++){
				if(defaultPriorityUnitSpawnList[i].GetSigen() < mainController_.GetMaxSigen()){
					defaultpickIndex = i;
					b = true;
					break;
				}
			}
			if(!b){
				for(int i=0;i < defaultPriorityUnitSpawnList.Count;i++){
					if(defaultPriorityUnitSpawnList[i].GetSigen() < mainController_.GetMaxSigen()){
						defaultpickIndex = i;
						b = true;
						break;
					}
				}
				if(!b)
					return -1;
			}
		}

		int result = GetUnitSlot(defaultPriorityUnitSpawnList[defaultpickIndex].unit_id);
		
		defaultpickIndex ++;
		
		if(defaultpickIndex >= defaultPriorityUnitSpawnList.Count){
			defaultpickIndex = 0;
		}
		return result;
		
	}

	/// <summary>
	/// Chooses uniformly among unit ids in the slot list whose cost is below the maximum sigen,
	/// then maps the id back to its slot index.
	/// </summary>
	private int GetRandomPickUnit(){
		
		List<int> pickList = new List<int>();
		foreach(int i in mainController_.GetUnitSlotList()){
			if(i == 0)continue;
			if(mainController_.GetMaxSigen() > mainController_.GetMyUnitManager().GetUnitInfoList()[i].GetSigen()){
				pickList.Add(i);
			}
		}

		int pickUnitId = pickList[Random.Range(0,pickList.Count)];

		return GetUnitSlot(pickUnitId);
	}
	/// <summary>
	/// Returns the first slot index whose entry equals the unit id, skipping entries equal to 0;
	/// with no match it logs an error and returns 0.
	/// </summary>
	private int GetUnitSlot(int unitid){
		for(int i=0;i<mainController_.GetUnitSlotList().Count;i++){
			//if Unit Slot 0 , It should not search because unit index == slot number ex 1 slot ! 0 index
			if(mainController_.GetUnitSlotList()[i] == 0)continue;
			if(unitid == mainController_.GetUnitSlotList()[i]){
				return i;
			}
		}
		Debug.LogError("GetRandomPickUnit error. check logic");
		return 0;
		
	}

	/// <summary>
	/// Finds the occupied slot with the fewest spawns, taking the first one on ties because the
	/// comparison is strict. Returns -1 when no slot qualifies or when that slot's unit costs more
	/// than the maximum sigen.
	/// </summary>
	private int GetLowerFrequencyUnitSpawnIndex(){
		
		int lowerFrequency = 10000;
		int lowerIndex = -1;
		for(int i=0;i< unitSpawnHistory.Count;i++){
			if(mainController_.GetUnitSlotList()[i] == 0){
				continue;
			}
			if(lowerFrequency > unitSpawnHistory[i]){
				lowerIndex = i;
				lowerFrequency = unitSpawnHistory[i];
			}
		}

		if(lowerIndex == -1){
			return -1;
		}
		if(mainController_.GetUnitInfoBySlotIndex(lowerIndex).GetSigen() > mainController_.GetMaxSigen()){
			return -1;
		}

		return lowerIndex;
	}


	public void InitController(IController mainController){
		mainController_ = mainController;
	}

	/// <summary>
	/// Rebuilds all AI state, so calling it again after StopAI starts a fresh run.
	/// </summary>
	public void StartAI(){
		bAIStart = true;

		defaultPriorityUnitSpawnList.Clear();

		foreach(int unitSlotNum in mainController_.GetUnitSlotList()){
	
			if(unitSlotNum == 0)continue;
			defaultPriorityUnitSpawnList.Add(mainController_.GetMyUnitManager().GetUnitInfoList()[unitSlotNum]);
		}
		unitSpawnHistory.Clear();

		for(int i=0;i<5;i++){
			unitSpawnHistory.Add(0);
		}

		// Ascending sigen cost, so the round-robin default starts with the cheapest unit.
		defaultPriorityUnitSpawnList.Sort(delegate(UnitInfoForBattle a, UnitInfoForBattle b) 
		                                  {
												return a.GetSigen() - b.GetSigen();} );

		CreateActionPhase();
		// InvokeAction runs at once and then every 0.1 seconds until StopAI cancels it.
		InvokeRepeating("InvokeAction",0.0f,0.1f);
	}

	public void StopAI(){
		bAIStart = false;
		CancelInvoke("InvokeAction");
	}

	private void InvokeAction(){
		
		if(bAIStart == false)return;

		// A false result leaves the front action in place so it is attempted again next tick.
		if(ActionProcess()){
			
			actionDeque.RemoveFront();

			// A ready leader skill is appended after each completed action, so it can also be
			// queued more than once.
			if(mainController_.GetLeaderSkillCoolTimeRate() >= 1.0f)
			actionDeque.Add(ACTION_INDEX.ACTIVE_LEADER_SKILL);
			
			if(actionDeque.Count == 0){
				CreateActionPhase();
			}
		}
	}

	/// <summary>
	/// Returns true when the front action counts as finished, whether or not anything was actually
	/// spawned or upgraded.
	/// </summary>
	private bool ActionProcess(){
		
		if(actionDeque.Count == 0){return false;}

		if(Singleton<EnemiesSpawnManager>.Instance.stopSpawningUnits){return false;}	

		switch(actionDeque[0]){
			
			case ACTION_INDEX.UNIT_SPAWN:
				if(unitSpawnSlotDeque.Count == 0){
					CreateUnitSpawnQueue();
					// An empty queue even after refilling counts as done, so the spawn action is
					// dropped.
					if(unitSpawnSlotDeque.Count == 0){
						return true;
					}
				}

				if(mainController_.GetCurrentSigen() > mainController_.GetUnitInfoBySlotIndex(unitSpawnSlotDeque[0]).GetSigen()
				   && mainController_.GetSlotCoolTime(unitSpawnSlotDeque[0]) < 1.0f){
					unitSpawnSlotDeque.RemoveFront();
						return true;
				}
				// On a failed spawn the switch falls through to return false and the same slot is
				// tried again.
				if(mainController_.SpawnUnit(unitSpawnSlotDeque[0])){
					unitSpawnHistory[unitSpawnSlotDeque[0]] = unitSpawnHistory[unitSpawnSlotDeque[0]] + 1;
					unitSpawnSlotDeque.RemoveFront();
					Debug.Log(ACTION_INDEX.UNIT_SPAWN);
					return true;
				}
			break;

			case ACTION_INDEX.UPGRADE_SIGEN:
				// Being already at the maximum level also counts as done, so the action cannot
				// block the queue forever.
				if(mainController_.SigenUpgrade() || mainController_.IsMaxSigenLevel()){
					Debug.Log(ACTION_INDEX.UPGRADE_SIGEN);
					return true;
				}break;

			case ACTION_INDEX.ACTIVE_LEADER_SKILL:
				
				// The action is consumed even when the skill is not ready.
				if(mainController_.GetLeaderSkillCoolTimeRate() >= 1.0f){
					Debug.Log(ACTION_INDEX.ACTIVE_LEADER_SKILL);
					mainController_.ActiveLeaderSkill();
					return true;
				}return true;
		}

		
		return false;
	}
}
