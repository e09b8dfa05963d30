// The game's missing IController, rewritten from its implementers: a replacement.
using System.Collections.Generic;

/// <summary>
/// One side of a battle as AIController drives it; PlayerController and EnemyController implement
/// it.
/// </summary>
public interface IController
{
	List<int> GetUnitSlotList();
	UnitManager GetMyUnitManager();
	int GetMaxSigen();
	int GetCurrentSigen();
	float GetLeaderSkillCoolTimeRate();
	float GetSlotCoolTime( int slotIndex );
	UnitInfoForBattle GetUnitInfoBySlotIndex( int index );
	bool SpawnUnit( int slotIndex );
	bool SigenUpgrade();
	bool IsMaxSigenLevel();
	void ActiveLeaderSkill();
}
