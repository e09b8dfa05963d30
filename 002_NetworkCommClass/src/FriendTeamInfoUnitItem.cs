/*
 * Fills one unit tile from a PlayerUnitData: icon, rarity stars, level or max-level mark, a value
 * from a battle unit info, type mark, and a frame chosen by rarity. Clicking the tile opens the
 * unit info dialog with the same data, so InitItem must run first.
 */
using UnityEngine;

public class FriendTeamInfoUnitItem : MonoBehaviour
{
	public RareGradeObject rareGradeOb_ = null;
	public UILabel levelLabel_ = null;
	public UILabel sigenLabel_ = null;
	public UISprite typeMark_ = null;
	public UISprite characterFrame_ = null;
	public CharacterIconHelper iconHelper_ = null;
	PlayerUnitData unitData_;

	public GameObject lvMaxMark_ = null;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	public void InitItem( PlayerUnitData data)
	{
		unitData_ = data;

		iconHelper_.SetBodyTexture( unitData_.UnitId);
		rareGradeOb_.InitGrade( Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitData_.UnitId).rare);
		levelLabel_.text = "Lv." + unitData_.Level;
		UnitInfoForBattle unit = MomoUtil.CreateNewUnitInfo( Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitData_.UnitId));
		// The sigen value depends on level and SpecialComposeCount, so it comes from a fresh
		// battle unit built from the unit's master info.
		unit.SetUserData( data.Level, data.SpecialComposeCount, 1.0f);
		sigenLabel_.text = unit.GetSigen().ToString();

		typeMark_.spriteName = MomoUtil.GetUnitTypeBIGSpriteName(Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitData_.UnitId).type);

		// Master units show the max-level mark in place of the level label.
		if( data.IsMasterUnit()){
			lvMaxMark_.SetActive( true);
			levelLabel_.gameObject.SetActive(false);
		}else{
			lvMaxMark_.SetActive( false);
			levelLabel_.gameObject.SetActive(true);
		}
		
		
		// Rarities 1 to 3 use board 1, rarity 4 uses board 2, and 5 or 6 use board 3; for example,
		// rarity 4 gives "small_chara_board_2". Other values leave the sprite unchanged.
		switch( Singleton<UnitInfoManager>.Instance.GetUnitInfo(unitData_.UnitId).rare){
		case 1:
		case 2:
		case 3:
			characterFrame_.spriteName = string.Format("small_chara_board_{0}", 1); break;
			case 4: characterFrame_.spriteName = string.Format("small_chara_board_{0}", 2); break;
		case 5:
		case 6: 
			characterFrame_.spriteName = string.Format("small_chara_board_{0}", 3); break;
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
	void OnClick()
	{
		GameObject ob = Singleton<DialogManager>.Instance.AddDialog( "UnitInfoPanelDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
		if( ob != null){
			ob.GetComponent<UnitInfoPanel>().SetUnitData( null, null, unitData_, false, null);
		}
	}
}
