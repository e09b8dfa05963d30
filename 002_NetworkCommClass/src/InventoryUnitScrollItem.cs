/*
 * Declares a drag-and-drop scroll item that holds references to an icon helper, marks, labels and
 * a rarity object, and no methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryUnitScrollItem : UIDragDropItem
{
	public CharacterIconHelper iconhelper;
	public GameObject[] ondragDisableObjectList;
	public bool bEquipUnit = false;
	List<PlayerUnitData> unitdataList;

	public GameObject unitCountSet;
	public GameObject newMark;
	public int currentUnitIndex = 0;
	public GameObject inUseMark;
	public UILabel lvLabel;
	public UILabel nameLabel;

	public RareGradeObject rareGradeOb;
}
