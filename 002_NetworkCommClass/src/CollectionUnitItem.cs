/*
 * Fills a unit card with the unit's name, body texture, rarity grade and a frame chosen by rarity.
 * The icon is tinted grey when bInventory is false, and a click opens a unit info dialog for that
 * unit.
 */
using UnityEngine;

public class CollectionUnitItem : MonoBehaviour {
	
	public UILabel nameLabel_;
	
	public CharacterIconHelper iconHelper_;
	
	public RareGradeObject rareGradeOb_;
	
	public UISprite charaBox_;
	
	int unitId_;
	public void InitItem(int unitId, bool bInventory)
	{
		unitId_ = unitId;
		nameLabel_.text = Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitId).name;
		iconHelper_.SetBodyTexture(unitId);
		rareGradeOb_.InitGrade(Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitId).rare);
		
		if(bInventory)
		{
			iconHelper_.GetComponent<UITexture>().color = Color.white;	
		}
		else
		{
			iconHelper_.GetComponent<UITexture>().color = Color.grey;	
		}
		
		// Rarity 1–2 uses board 1, 3–4 board 2 and 5–6 board 3; any other value leaves the sprite
		// unchanged.
		switch(Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitId).rare)
		{
		case 1:
		case 2:
			charaBox_.spriteName = string.Format("small_chara_board_{0}", 1);
			break;
		case 3:
		case 4:
			charaBox_.spriteName = string.Format("small_chara_board_{0}", 2);
			break;
		case 5:
		case 6:
			charaBox_.spriteName = string.Format("small_chara_board_{0}", 3);
			break;
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void OnUnitClick()
	{
		// Built from the unit id alone with level 1 and ids 0, so the dialog shows the unit's base
		// data.
		PlayerUnitData punitData_ = new PlayerUnitData(0, unitId_, 0, 1, 0);
			
		GameObject go = Singleton<DialogManager>.Instance.AddDialog("UnitInfoPanelDlg", string.Empty,
				null,  Dialog.Option.BLACK_MASK);
			
		if(go != null)
		{
			go.GetComponent<UnitInfoPanel>().SetUnitData(null, null, punitData_, false);
		}
	}
}
