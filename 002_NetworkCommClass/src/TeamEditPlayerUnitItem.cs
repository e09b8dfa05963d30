/*
 * One team-slot widget that shows a unit's stats, model and leader state and lets the player
 * rearrange the team by drag and drop. The owning TeamEditPlayerTeamItem sets it up through
 * InitPlayerUnit. ChangeUnit and SetEmptyItem later replace its contents, and SetEmptyItem and
 * SwapItem commit through the team item's ApplyChangedTeamData. Drags act on the item OnPress
 * stored on TeamEditSceneManager: that slot is blanked but keeps its data, then is swapped,
 * emptied or restored on release.
 */
using UnityEngine;

public class TeamEditPlayerUnitItem : UIDragDropItem , ILeaderChanger
{
	public UILabel levelLabel;
	
	public RareGradeObject gradeObject;
	
	private PlayerUnitData unitdata_ = null;
	private UIGrid unitGrid_ = null;
	
	private Transform unitObject = null;
	private Transform unitObjectForDrag = null;
	
	public GameObject emptyObject;

	private TeamEditPlayerTeamItem teamItem = null;
	private int mySlotIndex = -1;
	
	public UISprite charaBoxSprite = null;
	public UISpriteAnimation leaderEffectSprite = null;

	public CharacterIconHelper iconHelper = null;

	public UILabel atkLabel_ = null;
	public UILabel hpLabel_ = null;
	public UILabel costLabel_ = null;

	public GameObject leaderBox = null;
	public GameObject lockSprite = null;
	
	public GameObject typeObject = null;
	public GameObject infoButton = null;

	public GameObject emptyTipLabel = null;

	int animationIndex = 0;	

	public UISprite typeStaticSprite = null;
	public UISprite costStaticSprite = null;
	
	public UISprite hpGuageSprite = null;
	public UISprite attackGuageSprite = null;

	/// <summary>
	/// Unit present at init, or -1 for a slot that started empty; IsChanged compares against it.
	/// </summary>
	long originalUnitUniqueId = -1;

	public void InitPlayerUnit (int slotIndex, TeamEditPlayerTeamItem team, PlayerUnitData data, UIGrid unitGrid) 
	{
		mySlotIndex = slotIndex;
		teamItem = team;
		unitdata_ = data;
		unitGrid_ = unitGrid;

		// The leader box shows only when the slot holds a unit and matches the leader slot stored
		// in the team data.
		if(unitdata_ != null && team.GetTeamData().GetLeaderSlot(true) == mySlotIndex)
		{
			leaderBox.SetActive (true);
		}
		else
		{
			leaderBox.SetActive (false);
		}

		if(unitdata_ == null)
		{
			SetEmptyItem();
		}
		else
		{
			emptyTipLabel.SetActive (false);
			
			infoButton.SetActive (true);
			
			originalUnitUniqueId = unitdata_.UniqueID;
			gradeObject.InitGrade(unitdata_.GetUnitInfo ().rare);
			
			levelLabel.text = string.Format("Lv.{0}", unitdata_.Level);
			
			costStaticSprite.gameObject.SetActive (true);
			typeStaticSprite.gameObject.SetActive (true);
			
			// Rarity picks the board frame: 1–3 use board 1, 4 board 2, 5–6 board 3 with the white
			// label sprites; any other value leaves the sprites as they were.
			switch(unitdata_.GetUnitInfo ().rare)
			{
			case 1:
			case 2:
			case 3:
				typeStaticSprite.spriteName = "info_text_type";
				costStaticSprite.spriteName = "info_text_cost";
				charaBoxSprite.spriteName = string.Format("chara_info_board_{0}", 1 );
				break;
			case 4:
				typeStaticSprite.spriteName = "info_text_type";
				costStaticSprite.spriteName = "info_text_cost";
				charaBoxSprite.spriteName = string.Format("chara_info_board_{0}", 2 );
				break;
			case 5:
			case 6:
				charaBoxSprite.spriteName = string.Format("chara_info_board_{0}", 3 );
				typeStaticSprite.spriteName = "info_text_type_white";
				costStaticSprite.spriteName = "info_text_cost_white";
				break;
			}
			atkLabel_.text = unitdata_.GetUnitInfo ().GetAttackPower ().ToString();
			// Gauges show the current stat over the base field, e.g. attack 80 against
			// attack_power 100 fills 0.8.
			attackGuageSprite.fillAmount = (float)unitdata_.GetUnitInfo ().GetAttackPower() / (float)unitdata_.GetUnitInfo ().attack_power;
			hpGuageSprite.fillAmount = (float)unitdata_.GetUnitInfo ().GetHP() / (float)unitdata_.GetUnitInfo ().hp;

			hpLabel_.text = unitdata_.GetUnitInfo ().GetHP ().ToString();
			costLabel_.text = unitdata_.GetUnitInfo ().GetSigen ().ToString();
			string spriteName = MomoUtil.GetUnitTypeSpriteName (unitdata_.GetUnitInfo ().type);
			if(spriteName == string.Empty)
			{
				typeObject.transform.FindChild ("Sprite").gameObject.SetActive (false);
			}
			else
			{
				typeObject.transform.FindChild ("Sprite").gameObject.SetActive (true);
				typeObject.transform.FindChild ("Sprite").GetComponent <UISprite >().spriteName = spriteName;				
			}
		}

		// The model is requested only for a real unit and arrives later in OnAssetLoaded.
		if(data != null)
		{	
			Singleton<PrefabManager>.Instance.GetUnitPrefabAsyncLoad (data.UnitId, OnAssetLoaded);
		}
	}

	private void OnAssetLoaded( System.Collections.Generic.List< Transform > prefabList )
	{
		if( prefabList.Count == 0 )
		{
			Debug.LogError ("prefab not loaded. GetUnitPrefabAsyncLoad");
			return;
		}
		
		var obj = Instantiate (prefabList [0]) as Transform;
		obj.parent = iconHelper.transform;
		
		obj.localScale = Vector3.one * 60;
		obj.localPosition = Vector3.zero;
		
		Unit unitScript = obj.GetComponent<Unit> ();
		// Reads unitdata_ as it stands when the callback runs, which may differ from the unit the
		// load was started for.
		unitScript.SetExhibitionUnit (unitdata_.IsMasterUnit (), AnimationController.AnimationCharacter.idle);
		
		MomoUtil.ChangeLayersRecursively (obj, "UI");
		
		unitObject = unitScript.transform;
	}
	public void OnChangeLeader()
	{
		SetLeader ();
		teamItem.UpdateLeader ();
	}

	public void ChangeUnit(PlayerUnitData data )
	{
		unitdata_ = data;

		// A null unit becomes an empty slot and is committed through SetEmptyItem; a real unit is
		// not committed here, so callers apply it themselves.
		if( unitdata_ == null )
		{
			SetEmptyItem();
			return;
		}


		if (data != null) 
		{
		  
			if (unitObject != null)
			{
				Destroy(unitObject.gameObject);
			}
			Singleton<PrefabManager>.Instance.GetUnitPrefabAsyncLoad (data.UnitId, OnAssetLoaded);
		}
		
		
		infoButton.SetActive (true);
		
		iconHelper.gameObject.SetActive (true);
		
		costLabel_.gameObject.SetActive (true);
		
		emptyTipLabel.SetActive (false);
		costStaticSprite.gameObject.SetActive (true);
		typeStaticSprite.gameObject.SetActive (true);
		
		iconHelper.SetTexture (data.UnitId);
		gradeObject.InitGrade(unitdata_.GetUnitInfo ().rare);
		levelLabel.text = string.Format("Lv.{0}", unitdata_.Level);
		hpLabel_.text = unitdata_.GetUnitInfo ().GetHP ().ToString();
		costLabel_.text = unitdata_.GetUnitInfo ().GetSigen ().ToString();
		attackGuageSprite.fillAmount = (float)unitdata_.GetUnitInfo ().GetAttackPower() / (float)unitdata_.GetUnitInfo ().attack_power;
		hpGuageSprite.fillAmount = (float)unitdata_.GetUnitInfo ().GetHP() / (float)unitdata_.GetUnitInfo ().hp;
		string spriteName = MomoUtil.GetUnitTypeSpriteName (unitdata_.GetUnitInfo ().type);
		if(spriteName == string.Empty)
		{
			typeObject.transform.FindChild ("Sprite").gameObject.SetActive (false);
		}
		else
		{
			typeObject.transform.FindChild ("Sprite").gameObject.SetActive (true);
			typeObject.transform.FindChild ("Sprite").GetComponent <UISprite >().spriteName = spriteName;	
		}
		
		// Same rarity-to-board mapping as InitPlayerUnit, but here every rarity uses the plain
		// label sprites.
		switch(unitdata_.GetUnitInfo ().rare)
		{
		case 1:
		case 2:
		case 3:
			typeStaticSprite.spriteName = "info_text_type";
			costStaticSprite.spriteName = "info_text_cost";
			charaBoxSprite.spriteName = string.Format("chara_info_board_{0}", 1 );
			break;
		case 4:
			typeStaticSprite.spriteName = "info_text_type";
			costStaticSprite.spriteName = "info_text_cost";
			charaBoxSprite.spriteName = string.Format("chara_info_board_{0}", 2 );
			break;
		case 5:
		case 6:
			charaBoxSprite.spriteName = string.Format("chara_info_board_{0}", 3 );
			typeStaticSprite.spriteName = "info_text_type";
			costStaticSprite.spriteName = "info_text_cost";
			break;
		}

		teamItem.UpdateLeader ();
	}

	public void SetLockObject(bool bLock)
	{	
		// Locking empties the slot first, so the removal reaches the team data; unlocking only
		// hides the lock sprite and restores neither the unit nor the type icon.
		if(bLock)
		{
			SetEmptyItem();
			emptyTipLabel.SetActive (false);
			lockSprite.SetActive (true);
			typeObject.SetActive (false);
		}
		else
		{
			lockSprite.SetActive (false);
		}
	}

	public void OnUnitInfoClick()
	{
		if(unitdata_ == null)
		{
			return ; // empty
		}

		// Opens the unit info dialog over a black mask and hands it this slot, the team data and
		// the unit.
		GameObject dialog =  Singleton<DialogManager>.Instance.AddDialog ( "UnitInfoPanelDlg" , string.Empty, null, Dialog.Option.BLACK_MASK );
		if(dialog != null)
		{
			dialog.GetComponent<UnitInfoPanel>().SetUnitData (this, teamItem.GetTeamData(), unitdata_, true, null);
		}
	}
	public void SetEmptyItem()
	{
		if(unitObject != null)
		{
			Destroy(unitObject.gameObject);
		}
		
		infoButton.SetActive (false);
		leaderBox.SetActive (false);

		// Data is cleared before UpdateLeader and ApplyChangedTeamData run, so both see this slot
		// as empty and the team data records it so.
		unitdata_ = null;
		gradeObject.InitGrade(0);
		
		levelLabel.text = string.Empty;
		charaBoxSprite.spriteName = string.Format("chara_info_board_{0}", 0 );
		
		typeStaticSprite.spriteName = "info_text_type";
		costStaticSprite.spriteName = "info_text_cost";
		costStaticSprite.gameObject.SetActive (false);
		typeStaticSprite.gameObject.SetActive (false);
		
		iconHelper.gameObject.SetActive (false);
		costLabel_.gameObject.SetActive (false);
		typeObject.transform.FindChild ("Sprite").gameObject.SetActive (false);
		attackGuageSprite.fillAmount = 0;
		hpGuageSprite.fillAmount = 0;

		teamItem.UpdateLeader ();
		if(teamItem != null)
		{
			teamItem.ApplyChangedTeamData ();
		}
	}
	public bool IsChanged()
	{
		// A slot that started empty counts as changed once it holds any unit, and a filled one
		// once it is emptied or holds another unit.
		if(unitdata_ == null)
		{
			if(originalUnitUniqueId != -1)
			{
				return true;
			}
		}
		else
		{
			if(originalUnitUniqueId != unitdata_.UniqueID)
			{
				return true;
			}
		}
		return false;
	}
	public PlayerUnitData GetUnitData()
	{
		return unitdata_;
	}
	void OnClick()
	{
		if(unitObject == null)
			return;
		
		Unit unit = unitObject.GetComponent <Unit >();

		animationIndex++;
		
		// Cycles from 1 up to the second-to-last enum value, then wraps to 1; with five names,
		// clicks give 1, 2, 3, 1, ... so values 0 and 4 are never chosen here.
		if(animationIndex >= (int)(System.Enum.GetNames(typeof(AnimationController.AnimationCharacter)).Length - 1) )
		{
			animationIndex = 1;
		}
		unit.unitController_.SelectAnimation((AnimationController.AnimationCharacter)animationIndex);
	}
	public void SetLeader(bool bEffect = true)
	{
		// SetLeaderIndex writes the slot to the team data and refreshes every leader box before
		// this one is shown.
		teamItem.SetLeaderIndex (mySlotIndex);

		if(unitdata_ != null)
		{
			leaderBox.SetActive (true);
		}
		if(bEffect)
		{
			leaderEffectSprite.gameObject.SetActive (true);
			leaderEffectSprite.ResetToBeginning();
			leaderEffectSprite.Play();

			Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.LEADER_SETTING, false);
		}
	}
	public int GetSlotIndex()
	{
		return mySlotIndex;
	}
	public bool IsLeader()
	{
		if(mySlotIndex == teamItem.GetLeaderCurrentLeaderIndex ())
		{
			return true;
		}
		return false;
	}
	public TeamEditPlayerTeamItem GetParentTeamItem()
	{
		return teamItem;
	}
	void OnPress (bool bPress)
	{
		if (bPress) 
		{
			// The pressed item is the one every drag handler below acts on, whichever object
			// receives the drag events.
			Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem = this;
		}
	}
	public void LeaderReset()
	{
		leaderBox.SetActive (false);
	}
	/// <summary>
	/// Hides the slot's visuals without touching unitdata_, so RestoreVirtualEmpty can undo it.
	/// </summary>
	public void VirtualEmpty()
	{
		if(unitObject != null)
		{
			unitObject.gameObject.SetActive (false);
		}
		gradeObject.gameObject.SetActive (false);
		levelLabel.gameObject.SetActive (false);
		iconHelper.gameObject.SetActive (false);
		costLabel_.gameObject.SetActive (false);
		hpLabel_.gameObject.SetActive (false);
		atkLabel_.gameObject.SetActive (false);
		infoButton.SetActive (false);
	}
	public void RestoreVirtualEmpty()
	{
		if(unitObject != null)
		{
			unitObject.gameObject.SetActive (true);
		}
		
		if (unitdata_ != null) 
		{
			
			iconHelper.gameObject.SetActive (true);
			gradeObject.gameObject.SetActive (true);
			levelLabel.gameObject.SetActive (true);
			
			costLabel_.gameObject.SetActive (true);
			hpLabel_.gameObject.SetActive (true);
			atkLabel_.gameObject.SetActive (true);
			
			infoButton.SetActive (true);
		}
	}
	void SetDragMode()
	{
		levelLabel.transform.parent.gameObject.SetActive (false);
		gradeObject.gameObject.SetActive (false);
		iconHelper.gameObject.SetActive (true);
		charaBoxSprite.gameObject.SetActive (false);
		infoButton.SetActive (false);
	}
	/// <summary>
	/// Left empty so the base class's StartDragging logic does not run.
	/// </summary>
	protected override void StartDragging ()
	{
	}
	protected override void OnDragDropStart ()
	{
		base.OnDragDropStart ();

		// An empty slot cannot be dragged: the base release runs at once, and because it is called
		// through base, this class's OnDragDropRelease is skipped.
		if(Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem.GetUnitData () == null)
		{
			base.OnDragDropRelease(null);
			return;
		}

		// This object gets the drag look, while the pressed slot is blanked but keeps its data.
		SetDragMode ();

		Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem.VirtualEmpty ();
	}
	protected override void OnDragDropRelease (GameObject surface)
	{
		Debug.Log (surface);
		TeamEditPlayerUnitItem dragdropItem = surface != null ? surface.GetComponent<TeamEditPlayerUnitItem>() : null;
		// Dropping onto a different slot swaps the two units; dropping onto the same slot changes
		// nothing.
		if (dragdropItem != null && dragdropItem != Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem) 
		{
			dragdropItem.SwapItem( Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem );
		}

		// Dropping off any slot removes the unit, but only while the team holds more than one;
		// with one unit left the else branch restores it. A removed leader is replaced by the
		// first occupied slot.
		if (dragdropItem == null && Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem.GetParentTeamItem ().GetTeamUnitCount () > 1) {
			Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem.SetEmptyItem();
			if(Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem.IsLeader())
			{
				Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem.GetParentTeamItem().AutoLeaderSetting();
			}
		} 
		else 
		{
			Singleton<TeamEditSceneManager>.Instance.currentSelectPlayerUnitItem.RestoreVirtualEmpty ();
		}
	
		base.OnDragDropRelease (surface);
	}
	public void SwapItem(TeamEditPlayerUnitItem item)
	{
		if(item == null)
		{
			return ;
		}

		PlayerUnitData tempData = unitdata_;
		// Units are exchanged through ChangeUnit, so each side reloads its model and labels.
		ChangeUnit (item.unitdata_);
		item.ChangeUnit(tempData);

		// The leader follows the unit: if the other slot was leader, this slot, now holding its
		// unit, becomes leader, and vice versa.
		if(item.GetSlotIndex () == teamItem.GetLeaderCurrentLeaderIndex ())
		{
			SetLeader();
		}
		else if(mySlotIndex == teamItem.GetLeaderCurrentLeaderIndex())
		{
			item.SetLeader ();
		}
		teamItem.UpdateLeader ();


		if(teamItem != null)
		{
			teamItem.ApplyChangedTeamData ();
		}
	}
}
