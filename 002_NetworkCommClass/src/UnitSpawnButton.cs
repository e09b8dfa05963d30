/*
 * Spawn button for one team slot in battle. Update waits until the game has loaded and the player
 * controller is ready. Setting then fills the button from the team entry at slotIndex_, or hides
 * it if that slot is missing or null. After that, each frame shows the black mask unless the
 * player has enough sigen and the slot's cool time has reached 1, and shows the cool time slider
 * while it is below 1. A click asks the player controller to spawn the slot's unit.
 */
using UnityEngine;
using System.Linq;

public class UnitSpawnButton : MonoBehaviour {
    private const string BACK_BOARD_SPRITE_NAME_FORMAT = "unit_board_{0}_back";
    private const string FRONT_BOARD_SPRITE_NAME_FORMAT = "unit_board_{0}_front";
	[SerializeField] private UISlider coolTimeSlider;
	[SerializeField] private UILabel sigenLabel;
	[SerializeField] private GameObject leaderSet;
	[SerializeField] private GameObject blackmask;
	[SerializeField] private GameObject unitTexture;
	
	/// <summary>
	/// Cleared in OnEnable, so each re-enable runs Setting again through Update.
	/// </summary>
	bool bSettingComplete;
	
	public int slotIndex_ = 1;
	
	UnitInfoForBattle myUnitInfo;
	
	/// <summary>
	/// Cost last written to sigenLabel; the label is rewritten only when the unit's cost differs.
	/// </summary>
	int currentSigen;
	
	// Use this for initialization
	void Start () {
		
	}
    
    void SetEmpty()
    {
        gameObject.SetActive(false);
    }
	
	public void Setting()
	{
		// SetEmpty deactivates this object, so Update stops and Setting is not retried until it is
		// enabled again.
		if(Singleton<BattleDataController>.Instance.GetMyTeamList().Count <= slotIndex_ 
			|| Singleton<BattleDataController>.Instance.GetMyTeamList()[slotIndex_] == null)
		{
            SetEmpty();
			return;
		}
		
		sigenLabel.transform.parent.gameObject.SetActive(true);
		GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
		gameObject.SetActive(true);
		
		coolTimeSlider.gameObject.SetActive(false);
		
		blackmask.SetActive(true);
		unitTexture.SetActive(true);
		
		myUnitInfo = Singleton<BattleDataController>.Instance.GetMyTeamList()[slotIndex_].GetUnitInfo();

		CharacterIconHelper unitIcon;
		// Rarity 1–3 uses board 1, 4 uses board 2 and 5–6 board 3; other values keep the current
		// sprites.
		switch(myUnitInfo.rare)
		{
		case 1:
		case 2:
		case 3:
			GetComponent<UISprite>().spriteName = string.Format(BACK_BOARD_SPRITE_NAME_FORMAT, 1);
			transform.FindChild("foreFrame").GetComponent<UISprite>().spriteName = string.Format(FRONT_BOARD_SPRITE_NAME_FORMAT, 1);
			break;
		case 4:
			GetComponent<UISprite>().spriteName = string.Format(BACK_BOARD_SPRITE_NAME_FORMAT, 2);
			transform.FindChild("foreFrame").GetComponent<UISprite>().spriteName = string.Format(FRONT_BOARD_SPRITE_NAME_FORMAT, 2);
			break;
		case 5:
		case 6:
			GetComponent<UISprite>().spriteName = string.Format(BACK_BOARD_SPRITE_NAME_FORMAT, 3);
			transform.FindChild("foreFrame").GetComponent<UISprite>().spriteName = string.Format(FRONT_BOARD_SPRITE_NAME_FORMAT, 3);
			break;
		}
		
		sigenLabel.text = myUnitInfo.GetSigen().ToString();
		currentSigen = myUnitInfo.GetSigen();
		
		unitIcon = unitTexture.GetComponent<CharacterIconHelper>();
		if(unitIcon != null)
		{
			unitIcon.GetComponent<UITexture>().mainTexture = UnitPhoto.GetProfilePhoto(
				Singleton<BattleDataController>.Instance.GetMyTeamList()[slotIndex_].UnitId);
		}
		
		transform.FindChild("RareGradeMini").GetComponent<RareGradeObject>().InitGrade(
			myUnitInfo.rare);
		
		// The leader mark shows only when this slot is the team's leader slot.
		if(Singleton<UserInfoManager>.Instance.GetMyTeam().GetLeaderSlot(true) == slotIndex_)
		{
			leaderSet.SetActive(true);	
		}
		else
		{
			leaderSet.SetActive(false);
		}
		
		bSettingComplete = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(bSettingComplete == false)
		{
			if(Singleton<GameManager>.Instance.IsGameLoadingCompelte() && Singleton<PlayerController>.Instance.IsSettingComplete())
			{
				Setting();	
			}
			
			return;		
		}
		
		float coolTime = Singleton<PlayerController>.Instance.GetSlotCoolTime(slotIndex_);
		
		// Example: with 50 sigen, a cost of 40 and cool time 1 the mask is hidden; a cool time of
		// 0.6, or 30 sigen, keeps it shown.
		if(Singleton<PlayerController>.Instance.GetCurrentSigen() >= myUnitInfo.GetSigen()
		   && coolTime >= 1)
		{
			if(blackmask.activeSelf)
			{
				blackmask.SetActive(false);	
			}
		}
		else
		{
			if(blackmask.activeSelf == false)
			{
				blackmask.SetActive(true);	
			}
		}
		
		if(coolTime < 1)
		{
			coolTimeSlider.value = coolTime;
			
			if(coolTimeSlider.gameObject.activeSelf == false)
			{
				coolTimeSlider.gameObject.SetActive(true);	
			}
		}
		else
		{
			coolTimeSlider.gameObject.SetActive(false);				
		}
		
		if(currentSigen != myUnitInfo.GetSigen())
		{
			sigenLabel.text = myUnitInfo.GetSigen().ToString();
			currentSigen = myUnitInfo.GetSigen();
		}
	}
	
	void OnClick()
	{
		Debug.Log("unitbutton click");
		if(Singleton<PlayerController>.Instance.SpawnUnit(slotIndex_))
		{
			coolTimeSlider.gameObject.SetActive(true);
			// After a successful spawn, the slider is shown just below full at once, before the
			// next Update reads the new cool time.
			coolTimeSlider.value = 0.999f;
			Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_TAB);
		}
		else
		{
			
		}
	}
	
	void OnEnable()
	{
		bSettingComplete = false;
	}
}
