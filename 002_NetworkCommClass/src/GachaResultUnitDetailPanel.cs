/*
 * Fills a unit detail panel from a UnitInfo and fades it in, with stats computed for a level-1
 * unit.
 */
using UnityEngine;

public class GachaResultUnitDetailPanel : MonoBehaviour {
	public CharacterIconHelper iconHelper;
	public UILabel name;
	public UILabel desc ;
	public UILabel hp ;
	public UILabel attack ;
	public UILabel sigen;
	public UISprite type;
	public UISlider attackspeed;
	public UISlider movespeed;
	public RareGradeObject rareOb;

	void SetUnitData(UnitInfo info)
	{
		UnitInfoForBattle unit = new UnitInfoForBattle(info);
		// The stats shown are always for level 1.
		unit.SetUserData( 1 );
		hp.text = unit.GetHP().ToString();
		attack.text = unit.GetAttackPower().ToString();
		type.spriteName = MomoUtil.GetUnitTypeBIGSpriteName(info.type);
		name.text =  unit.name;
		sigen.text = unit.GetSigen().ToString();
		
		iconHelper.SetTexture(unit.unit_id);
		rareOb.InitGrade(unit.rare);
		// Speeds are scaled by 0.2 into the slider range, so 2.5 attacks per second gives a slider
		// value of 0.5.
		attackspeed.value = info.attack_speed_per_sec * .2f;
		movespeed.value = info.move_speed_ui * .2f;
	}

	public void ShowPanel( UnitInfo info)
	{
		UITweener.Begin<TweenAlpha>(gameObject, 0.5f);
		
		gameObject.SetActive(true);
		SetUnitData(info);
	}
	
}
