/*
 * Static helpers for battle and UI code. They cover building battle unit info, horizontal
 * distance, recursive layer and sorting changes over transform trees, unit-id range checks, NGUI
 * panel depth lookup, sprite-name mappings, depth-first child search by name, fixed effect and
 * prefab lists, and a wait that ignores time scale. The methods share no state and act only on
 * their arguments or on Unity and NGUI globals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MomoUtil
{

	//## 캐릭터 정보 생성 ##
	public static UnitInfoForBattle CreateNewUnitInfo(UnitInfo info){
		
		UnitInfoForBattle unit = new UnitInfoForBattle(info);
		
		return unit;
	}
	public static UnitInfoForBattle CreateCloneUnitInfo(UnitInfoForBattle info)
	{
		UnitInfoForBattle unit = new UnitInfoForBattle(info);
		
		return unit;
	}

    //## 수평면 거리 측정 ##
    public static float GetDistanceHorizon(Vector3 v1, Vector3 v2)
    {
        // Vector3 is a struct, so these writes change only the local copies. Dropping y measures
        // distance in the XZ plane: (0,5,0) to (3,0,4) gives 5.
        v1.y = 0;
        v2.y = 0;

        return Vector3.Distance(v1, v2);
    }
	
	//## 레이어 일괄변경 ##
	public static void ChangeLayersRecursively(Transform trans, string name) {
		// The root gets the layer first, and then each descendant does, depth first.
		trans.gameObject.layer = LayerMask.NameToLayer(name);
		foreach (Transform child in trans) {
			ChangeLayersRecursively(child, name);
		}
	}
	
	/// <summary>
	/// Ids above 100000 count as towers and ids from 10001 to 99999 count as enemies. Exactly 10000
	/// and exactly 100000 fall in neither range.
	/// </summary>
	public static bool IsTowerUnit(int unitId){
		if(unitId > 100000){
			return true;
		}		
		return false;
	}
	public static bool IsEnemyUnit(int unitId){
		if(unitId > 10000 &&  unitId < 100000 ){
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns the highest depth among panels on the given layer. It returns 0 when no panel
	/// matches, and also when every matching depth is negative, because the search starts at 0.
	/// </summary>
	public static int GetTopPanelDepth(int targetPanellayer)
	{

		int depth = 0;
		foreach(UIPanel panel in UIPanel.list)
		{
			if(targetPanellayer == panel.gameObject.layer && depth < panel.depth)
				depth = panel.depth;
		}
		return depth;
	}
	
	/// <summary>
	/// Ids outside the five listed skill items give an empty string.
	/// </summary>
	public static string GetItemIdConvertSpriteName(int id)
	{
		Define.SkillItemIndex index = (Define.SkillItemIndex)id;
		
		switch(index)
		{
		case Define.SkillItemIndex.FREEZE:return "battle_item_3";
		case Define.SkillItemIndex.INVINCIBLE:return "battle_item_5";
		case Define.SkillItemIndex.SLOW:return "battle_item_1";
		case Define.SkillItemIndex.METEO:return "battle_item_2";
		case Define.SkillItemIndex.TORNADO:return "battle_item_4";
		default: return string.Empty;
		}
	}

	/// <summary>
	/// Type numbers 1 to 6 map to differently numbered sprites, for example type 1 gives
	/// "type4_big". Any other value gives an empty string. GetUnitTypeSpriteName uses the same
	/// mapping without the suffix.
	/// </summary>
	public static string GetUnitTypeBIGSpriteName(int type)
	{
		string spritename = string.Empty;
		switch(type)
		{
		case 1: spritename = "type4_big";break;
		case 2: spritename = "type2_big";break;
		case 3: spritename = "type5_big";break;
		case 4: spritename = "type3_big";break;
		case 5: spritename = "type6_big";break;
		case 6: spritename = "type1_big";break;
		}
		return spritename;
	}
	
	public static string GetUnitTypeSpriteName(int type)
	{
		string spritename = string.Empty;
		switch(type)
		{
		case 1: spritename = "type4";break;
		case 2: spritename = "type2";break;
		case 3: spritename = "type5";break;
		case 4: spritename = "type3";break;
		case 5: spritename = "type6";break;
		case 6: spritename = "type1";break;
		}
		return spritename;
	}
	
	/// <summary>
	/// Pre-order depth-first search. The loop's increment step searches child i, and the condition
	/// stops at the first non-null result, so earlier children's subtrees win. It returns null if
	/// nothing matches.
	/// </summary>
	public static Transform GetChildTransformResursive(GameObject target, string name)
	{
		if(target.name == name)
		{
			return target.transform;
		}
			
		Transform trans = null;
		for(int i=0; trans == null && i < target.transform.childCount; trans = GetChildTransformResursive(target.transform.GetChild(i).gameObject,name),i++){}
		
		return trans;
	}

	/// <summary>
	/// Same search using a substring test, so target itself matches if its name contains name.
	/// </summary>
	public static Transform GetChildTransformResursiveContains(GameObject target, string name)
	{
		if(target.name.Contains(name))
		{
			return target.transform;
		}
		
		Transform trans = null;
		for(int i=0; trans == null && i < target.transform.childCount; trans = GetChildTransformResursiveContains(target.transform.GetChild(i).gameObject,name),i++){}
		
		return trans;
	}

	/// <summary>
	/// A new list is built on every call, so a caller can change it freely.
	/// </summary>
	public static List<int> GetDefaultEffectListInGame()
	{
		return new List<int>(){20, 45, 9, 14, 27, 25, 3};
	}

	public static List<string> GetGeneralPrefabList()
	{
		return new List<string>(){"Cinematic_dialog_action_kamen", "Cinematic_dialog_attack", "Cinematic_dialog_defense", "Cinematic_dialog_weak",
					"Freeze_Skill","SlowDown_Skill", "Invencible_Skill",
					"FriendUnitTransporter", 
					"Invencible_shield", "PauseAnimationPanel", 
				   "Cinematic_attack", "Cinematic_defense", "Cinematic_weaker_enemy",
				   "iconStat", "iconUI", "priceEffect", "cloudArea"
		};
	}



	/// <summary>
	/// Post-order: children are handled before the object itself. layer is added to the existing
	/// sortingOrder rather than replacing it, so two calls with 10 on an order of 2 give 12 and
	/// then 22. The GameObject layer comes from nameLayer. A SpriteRenderer takes precedence over a
	/// particle system.
	/// </summary>
	public static void SetChildsLayerOrder(GameObject childTarget, int layer, string nameLayer)
	{
		for(int i=0; i<childTarget.transform.childCount; i++)
		{			
			SetChildsLayerOrder(childTarget.transform.GetChild(i).gameObject, layer, nameLayer);
		}

		childTarget.layer = LayerMask.NameToLayer(nameLayer);//setLayerOrder
		if(childTarget.GetComponent<SpriteRenderer>()!=null)
		{
			childTarget.GetComponent<SpriteRenderer>().sortingLayerName = nameLayer;
			childTarget.GetComponent<SpriteRenderer>().sortingOrder  = childTarget.GetComponent<SpriteRenderer>().sortingOrder + layer;
		}
		else if(childTarget.particleSystem!=null)
		{
			childTarget.particleSystem.renderer.sortingLayerName = nameLayer;
			childTarget.particleSystem.renderer.sortingOrder  = childTarget.particleSystem.renderer.sortingOrder  + layer;
		}
	}

    /// <summary>
    /// Uses realtimeSinceStartup, so the wait still ends after the given seconds when
    /// Time.timeScale is 0. Yielding null checks once per frame.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}
