/*
 * Lets the player edit a five-slot team: it shows the slot items and a scrollable grid of every
 * owned unit, and sends the result to the server. OpenPanel fills the slots from the team data and
 * calls InventoryScrollViewSetting, which sorts and filters all units and queues them for the
 * InventoryUnitLoading coroutine. That coroutine builds grid columns over several frames.
 * changeUnitBase_ is the slot picked for the next change, and checkUnitList holds the unique IDs
 * now in slots, which every column uses to mark units already in the team. SaveTeam relies on
 * checkTeamUnitList being filled by CurrentTeamSlotSetting, so OpenPanel must have run before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;

public class TeamSettingPanel : MonoBehaviour , IUpdateInventoryPanel
{
	/// <summary>
	/// Bit flags, one per unit type from 1 to 6. Flags are combined with | into a filter mask, and
	/// CheckFilterType tests one bit per type.
	/// </summary>
	public enum INVENTORY_FILTER_TYPE : int
	{
		ATTACK = 0x1,
		HP     = 0x2,
		SPEED  = 0x4,
		RANGE  = 0x8,
		SPLASH = 0x10,
		BALANCE= 0x20,
	}
	/// <summary>
	/// All six bits set (0x3F), so by default no unit type is filtered out.
	/// </summary>
	private const INVENTORY_FILTER_TYPE FILTER_ALL = INVENTORY_FILTER_TYPE.ATTACK | INVENTORY_FILTER_TYPE.HP | INVENTORY_FILTER_TYPE.SPEED | INVENTORY_FILTER_TYPE.RANGE | INVENTORY_FILTER_TYPE.SPLASH | INVENTORY_FILTER_TYPE.BALANCE;

	public UIGrid inventoryGrid;
	public TeamEditInventoryUnitItem inventoryUnitScrollItemPrefab;
	public TeamEditUnitItemForAllEdit[] teamEditUnitItemListForAllEdit;
	public GameObject inventoryColPrefab;

	/// <summary>
	/// Set by OpenPanel. When false, placing a single unit from the inventory closes the panel at
	/// once.
	/// </summary>
	bool bAllEditMode = false;
	public TeamSettingPanelOpenCloseButton showPanelButton;
	/// <summary>
	/// Set by InventoryPanelSetting and called by ClosePanel with the slot contents and the leader
	/// slot index.
	/// </summary>
	OnTeamSettingComplete onTeamSettingComplete_ = null;

	public enum INVENTORY_SORT_TYPE 
	{
		RARE = 0,
		RECENT,
		ATTACK_POWER,
		HP,
		SIGEN,
		LEVEL
	}
	/// <summary>
	/// Five unique IDs, with 0 for an empty slot. SaveTeam compares the slots against this list to
	/// skip the request when nothing changed, and then refreshes it.
	/// </summary>
	List<long> checkTeamUnitList = new List<long> ();	// this list have to sorted by team slot order
	/// <summary>
	/// The sort type and the filter persist between openings of the panel. bOrderDescending flips
	/// when the same sort type is picked again.
	/// </summary>
	INVENTORY_SORT_TYPE sortType = INVENTORY_SORT_TYPE.LEVEL;
	INVENTORY_FILTER_TYPE filterType = FILTER_ALL;
	/// <summary>
	/// Unique IDs of units now in slots. InventoryScrollViewSetting rebuilds it from the team data,
	/// and OnChangeTeamUnit and OnEmptyButtonClick edit it.
	/// </summary>
	List<long> checkUnitList = new List<long> ();
	/// <summary>
	/// Units still waiting to be placed into grid columns by InventoryUnitLoading.
	/// </summary>
	Queue<PlayerUnitData> inventoryUnitLoadingQueue = new Queue<PlayerUnitData>();
	bool bOrderDescending = true;
	public TweenAlpha blackmask;
	public BoxCollider2D colliderBox;
	PlayerTeamData playerTeamData_;
	int currentLeaderSlotIndex = 0;
	/// <summary>
	/// The slot that the next inventory pick or slot click will change, or null when no slot is
	/// selected.
	/// </summary>
	TeamEditUnitItemForAllEdit changeUnitBase_ = null;
	public UISprite testBackgroudSprite;
	public GameObject closeButton;
	public UIPanel foregroundPanel_ = null;
	int currentColCount = 0;
	public TeamEditSortPopupPanel sortPanel;
	/// <summary>
	/// The scroll view's clip offset at Start, used to scroll the list back to its start on each
	/// rebuild.
	/// </summary>
	Vector2 originalOffset;

	void Start()
	{
        // Outside the team edit scene, the slide-in tween's start point is moved 80 units lower
        // and the panel is placed there.
        if (Application.loadedLevelName != "TeamEditScene")
        {
            // out animation
            TweenPosition outanim = GetComponent<TweenPosition>();
            outanim.from += (Vector3.down * 80.0f);

            transform.localPosition = outanim.from;
        }

		{
			Vector4 test = inventoryGrid.transform.parent.GetComponent<UIScrollView>().panel.baseClipRegion;
			// Scales the clip width to the screen aspect at a fixed height of 640. A 1136x640
			// screen gives 1136, and a 2048x1536 screen gives about 853.
			test.z = Screen.width * (640f / Screen.height);
			inventoryGrid.transform.parent.GetComponent<UIScrollView>().panel.baseClipRegion = test;
		}
		blackmask.GetComponent<UISprite>().alpha = 0f;
		sortPanel.RegistParentPanel (this);
		originalOffset = inventoryGrid.transform.parent.GetComponent<UIScrollView>().panel.clipOffset;
	}

	public void ResetLeaderMark()
	{
		foreach( TeamEditUnitItemForAllEdit data in teamEditUnitItemListForAllEdit)
		{
			data.SetLeaderMask( false );
		}
	}

	/// <summary>
	/// A change of leader alone, with the same units in the same slots, does not set bChange, so no
	/// request is sent for it.
	/// </summary>
	public void SaveTeam()
	{
		int leaderIndex = 0;

		int count = 0;
		bool bChange = false;
		foreach( TeamEditUnitItemForAllEdit teamitem in teamEditUnitItemListForAllEdit)
		{
			if( teamitem.GetUnitData() == null )
			{
				// Indexes checkTeamUnitList by slot position, so that list needs one entry per
				// slot item.
				if( checkTeamUnitList[count] != 0 )
				{
					bChange = true;
				}
				checkTeamUnitList[count] = 0;
			}
			else
			{
				if( teamitem.GetUnitData().UniqueID != checkTeamUnitList[count] )
				{
					bChange = true;
				}
				checkTeamUnitList[count] = teamitem.GetUnitData().UniqueID;
			}
			count++;
		}

		Debug.Log (bChange);
		// if no change... do nothing!
		if (!bChange) {
			return;
		}

		count = 0;
		// The second pass writes every slot, empty ones as 0, and takes the leader slot from
		// whichever slot item shows the leader mark.
		foreach( TeamEditUnitItemForAllEdit teamitem in teamEditUnitItemListForAllEdit)
		{
			if( teamitem.GetUnitData() == null )
			{
				playerTeamData_.SetTeamUnit (count, 0l);
			}
			else
			{
				playerTeamData_.SetTeamUnit (count, teamitem.GetUnitData().UniqueID);
			}
			
			if( teamitem.IsLeader() )
			{
				leaderIndex = teamitem.GetSlotIndex();
				playerTeamData_.SetLeaderSlot( leaderIndex );
			}
			count++;
		}
		Debug.Log ("RequestTeamEdit");
		// team edit api request
		RequestTeamEdit( playerTeamData_ );
	}
	
	/// <summary>
	/// Sends the first five team entries as slots. The leader slot is sent one-based, so index 0
	/// goes out as 1.
	/// </summary>
	void RequestTeamEdit( PlayerTeamData teamdata )
	{
		APIPlayerTeamEditReq req = new APIPlayerTeamEditReq();
		req.team_id = teamdata.teamId;
		req.slot1 = teamdata.myTeamUnitListByUniqueId[0];
		req.slot2 = teamdata.myTeamUnitListByUniqueId[1];
		req.slot3 = teamdata.myTeamUnitListByUniqueId[2];
		req.slot4 = teamdata.myTeamUnitListByUniqueId[3];
		req.slot5 = teamdata.myTeamUnitListByUniqueId[4];
		req.leader_slot = teamdata.GetLeaderSlot(true) + 1;
		NetworkProcesser.SendProcess("player_team_edit/", req, ResponseTeamEdit);
	}
	
	/// <summary>
	/// Only result 0 is handled, and it copies coin values from the first user_status entry. Any
	/// other result is dropped without a message.
	/// </summary>
	void ResponseTeamEdit(WWW respons)
	{	
		APIPlayerTeamEditRes res = NetworkProcesser.RecvProcess<APIPlayerTeamEditRes>(respons);
		if (res.result == 0) {
			if( res.user_status != null )
			{
				Singleton<UserInfoManager>.Instance.Coin = res.user_status[0].coin;
				Singleton<UserInfoManager>.Instance.FreeCoin = res.user_status[0].coin_free;
			}
			CLog.Log ("\tResponseTeamEdit Success", CLog.LEVEL.NORMAL);
		}
	}

	/// <summary>
	/// Stores the team data and the callback. With a target item, it opens in single-edit mode and
	/// preselects the matching slot, so the next inventory pick replaces that slot and closes the
	/// panel. Without one, the caller must call OpenPanel itself.
	/// </summary>
	public void InventoryPanelSetting( PlayerTeamData teamdata, TeamSettingPanel.OnTeamSettingComplete callbackfunc
	                                  , TeamEditPlayerUnitItem targetitem = null)
	{
		Debug.Log(teamdata);
		playerTeamData_ = teamdata;
		currentLeaderSlotIndex = teamdata.GetLeaderSlot(true);
		onTeamSettingComplete_ = callbackfunc;

		if( targetitem != null )
		{
			OpenPanel (false);
			SelectChangeUnitBase(teamEditUnitItemListForAllEdit[targetitem.GetSlotIndex()] );
		}
	}

	public void OpenPanel(bool bAlledit = true)
	{
		gameObject.SetActive (true);
		bAllEditMode = bAlledit;
		GetComponent<TweenPosition> ().PlayForward ();
		blackmask.gameObject.SetActive (true);
		blackmask.PlayForward ();

        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_SLIDE);

		// Cleared before the slots are rebuilt, so no earlier selection carries into this opening.
		changeUnitBase_ = null;

		// setting current team setting panel
		CurrentTeamSlotSetting ();
		// setting scrollview list
		InventoryScrollViewSetting (sortType, filterType, false);
		colliderBox.enabled = true;
		// The close button stays hidden until the slide-in tween's duration has passed.
		closeButton.SetActive( false );
		Invoke("InvokeActiveBackButton",GetComponent<TweenPosition>().duration );

        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.GROUP_SLIDE);
	}

	void InvokeActiveBackButton()
	{
		closeButton.SetActive (true);
	}

	/// <summary>
	/// Closes an open sort popup by running its button's click handlers first. It then reports to
	/// the callback a list with one entry per slot item, null for empty ones, plus the leader slot
	/// index, or 0 when no slot shows the mark.
	/// </summary>
	public void ClosePanel()
	{
		closeButton.SetActive (false);

		// close when sort popup opening
		Transform sortpopup = this.transform.FindChild ("SortPanel").FindChild ("SortPopup");
		if (sortpopup.gameObject.activeSelf) {
			// found when sort popup open -> simulate click
			EventDelegate.Execute (sortpopup.FindChild ("sortbutton").GetComponent<UIButton>().onClick);
			sortpopup.parent.FindChild ("sortbutton").gameObject.SetActive (true);
		}

		colliderBox.enabled = false;
		GetComponent<TweenPosition> ().PlayReverse ();
		blackmask.PlayReverse ();

		if (onTeamSettingComplete_ != null) {
			// pass over onetimecallback
			List<PlayerUnitData> teamunitlist = new List<PlayerUnitData> ();
			int leaderplayerslot = 0;
			foreach (TeamEditUnitItemForAllEdit item in teamEditUnitItemListForAllEdit) {
				teamunitlist.Add (item.GetUnitData ());
				if (item.IsLeader ()) {
					leaderplayerslot = item.GetSlotIndex ();
				}
			}

			onTeamSettingComplete_ (teamunitlist, leaderplayerslot);
		}

		// Waits 0.5 s after the reverse tweens start before clearing the grid and deactivating the
		// object.
		Invoke ("InvokeDisable", 0.5f);
	}

	void InvokeDisable()
	{
		ClearInventoryScrollItems ();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Empties the selected slot unless that would leave the team with no units, since
	/// checkUnitList must keep at least one ID. If the emptied slot held the leader, every other
	/// occupied slot item gets OnChangeLeader.
	/// </summary>
	public void OnEmptyButtonClick()
	{
		// if there are no change unit base... pass
		if (changeUnitBase_ == null)
			return;

		// if current unit is empty... pass
		if (changeUnitBase_.GetUnitData () == null)
			return;

		// if last one ... pass
		if (checkUnitList.Count <= 1)
			return;

		if (checkUnitList.Contains(changeUnitBase_.GetUnitData ().UniqueID))
		{
			checkUnitList.Remove(changeUnitBase_.GetUnitData ().UniqueID);
		}

		if (changeUnitBase_.IsLeader()) {
			foreach (TeamEditUnitItemForAllEdit item in teamEditUnitItemListForAllEdit) {
				if( changeUnitBase_ != item && item.GetUnitData() != null ) {
					item.OnChangeLeader();
				}
			}
		}

		// empty set
		changeUnitBase_.SetEmpty ();
		changeUnitBase_ = null;

		UpdateInventoryUnitItem ();
		DefaultUnitInventoryViewMode ();
	}
 
	
	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so childCount stays constant here and
	/// every child is reached.
	/// </summary>
	public void ClearInventoryScrollItems()
	{
		for (int i = 0; i < inventoryGrid.transform.childCount; i++) {
			Destroy(inventoryGrid.transform.GetChild(i).gameObject);
		}
	}

	public bool IsAllEditMode()
	{
		return bAllEditMode;
	}

	public void UpdateInventoryScrollView()
	{
		InventoryScrollViewSetting (sortType, filterType, false);
	}
	
	/// <summary>
	/// Creates the five zero entries only on first use. For each team entry in slot order, it
	/// records the unique ID, initialises and fills the slot item, and sets the leader mark on the
	/// leader slot.
	/// </summary>
	void CurrentTeamSlotSetting()
	{
		int count = 0;

		if (checkTeamUnitList.Count == 0) {
			for(int i=0;i<5;i++) {
				checkTeamUnitList.Add (0);
			}
		}

		foreach( PlayerUnitData data in playerTeamData_.GetMyTeamList() )
		{
			if( data == null ) 
			{
				checkTeamUnitList[count] = 0;
			}
			else
			{
				checkTeamUnitList[count] = data.UniqueID;
			}
			teamEditUnitItemListForAllEdit[count].InitItem( this, playerTeamData_ );
			teamEditUnitItemListForAllEdit[count].SetItem( data );
			if( count == playerTeamData_.GetLeaderSlot( true ) )
			{
				teamEditUnitItemListForAllEdit[count].SetLeaderMask( true );
			}
			count++;
		}
	}

	/// <summary>
	/// Uses the default bSortChange of true, so picking the sort type already in use reverses the
	/// order.
	/// </summary>
	public void InventoryScrollViewSetting(INVENTORY_SORT_TYPE sorttype) 
	{
		InventoryScrollViewSetting (sorttype, filterType);
	}

	/// <summary>
	/// Rebuilds the whole grid. It resets checkUnitList from the team, clears the queue and the
	/// grid, copies every owned unit, sorts and filters them, and restarts the loading coroutine.
	/// </summary>
	public void InventoryScrollViewSetting(INVENTORY_SORT_TYPE sorttype, INVENTORY_FILTER_TYPE filtertype, bool bSortChange = true)
	{
		checkUnitList.Clear ();
		foreach(PlayerUnitData data in playerTeamData_.GetMyTeamList())
		{
			if( data != null ) 
			{
				checkUnitList.Add( data.UniqueID );
			}
		}

		inventoryUnitLoadingQueue.Clear ();

		ClearInventoryScrollItems();
		Dictionary<long, PlayerUnitData> allunitdict = Singleton<UserInfoManager>.Instance.GetAllUnitList ();
		List<PlayerUnitData> templist = new List<PlayerUnitData> ();
		foreach (PlayerUnitData item in allunitdict.Values) {
			templist.Add (item);
		}

		// init 
		if (bSortChange) {
			// For example, choosing LEVEL while LEVEL is descending makes it ascending, and
			// choosing RARE instead gives RARE descending.
			if( sortType == sorttype )
			{
				bOrderDescending = !bOrderDescending;
			}
			else
			{
				bOrderDescending = true;
			}
		}

		sortType = sorttype;
		filterType = filtertype;

		// first sort is common
		templist.Sort((a,b) => b.GetUnitInfo().rare - a.GetUnitInfo().rare);

		// sort by type
		List<PlayerUnitData> sortlist = null;
		switch (sortType) {
		// LEVEL sorts by Exp. The tie-breakers compare numbers as strings, so for example "10"
		// comes before "9".
		case INVENTORY_SORT_TYPE.LEVEL:
			if( bOrderDescending)
				sortlist = templist.OrderByDescending (l => l.Exp).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.GetUnitInfo().rare.ToString()).ToList();
			else
				sortlist = templist.OrderBy (l => l.Exp).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.GetUnitInfo().rare.ToString()).ToList();
			break;
		case INVENTORY_SORT_TYPE.RARE:
			if( bOrderDescending)
				sortlist = templist.OrderByDescending (l => l.GetUnitInfo().rare).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			else
				sortlist = templist.OrderBy (l => l.GetUnitInfo().rare).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			break;
		case INVENTORY_SORT_TYPE.ATTACK_POWER:
			if( bOrderDescending)
				sortlist = templist.OrderByDescending (l => l.GetUnitInfo().GetAttackPower()).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			else
				sortlist = templist.OrderBy (l => l.GetUnitInfo().GetAttackPower()).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			break;
		case INVENTORY_SORT_TYPE.HP:
			if( bOrderDescending)
				sortlist = templist.OrderByDescending (l => l.GetUnitInfo().GetHP()).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			else
				sortlist = templist.OrderBy (l => l.GetUnitInfo().GetHP()).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			break;
		case INVENTORY_SORT_TYPE.RECENT:
			if( bOrderDescending)
				sortlist = templist.OrderByDescending (l => l.UniqueID).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			else
				sortlist = templist.OrderBy (l => l.UniqueID).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			break;
		case INVENTORY_SORT_TYPE.SIGEN:
			if( bOrderDescending)
				sortlist = templist.OrderByDescending (l => l.GetUnitInfo().GetSigen()).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			else
				sortlist = templist.OrderBy (l => l.GetUnitInfo().GetSigen()).ThenBy (l => l.UnitId.ToString()).ThenBy (l => l.Exp.ToString()).ToList();
			break;
		}

		// CheckFilterType returns true for units to drop.
		sortlist.RemoveAll (CheckFilterType);
        
		inventoryUnitLoadingQueue = new Queue<PlayerUnitData>(sortlist);

		// Stopped by name before restarting, so a rebuild during loading does not leave two
		// coroutines filling the grid.
		StopCoroutine ("InventoryUnitLoading");
		StartCoroutine ("InventoryUnitLoading");

		// reset position
		inventoryGrid.transform.parent.GetComponent<UIScrollView> ().MoveRelative (inventoryGrid.transform.parent.GetComponent<UIScrollView> ().panel.clipOffset - originalOffset);
		inventoryGrid.transform.parent.GetComponent<UIScrollView> ().UpdatePosition ();

		UpdateInventoryUnitItem ();
		DefaultUnitInventoryViewMode ();
	}

	/// <summary>
	/// Groups queued units into columns of two. When a third unit arrives, the held pair becomes a
	/// column and the new unit starts the next one. With 5 units, columns [1,2] and [3,4] are built
	/// in the loop and [5] after it.
	/// </summary>
	IEnumerator InventoryUnitLoading()
	{
		List<PlayerUnitData> tempColUnitList = new List<PlayerUnitData>();
		int currentPreLoadingCount = 0;
		NGUITools.AddChild (inventoryGrid.gameObject, inventoryColPrefab);
		currentColCount = 0;

		while( inventoryUnitLoadingQueue.Count != 0 )
		{
			PlayerUnitData data = inventoryUnitLoadingQueue.Dequeue();

			if( tempColUnitList.Count < 2 )
			{
				tempColUnitList.Add( data );
			}
			else
			{
				GameObject clone = GameObject.Instantiate( inventoryColPrefab) as GameObject;
				clone.GetComponent<InventoryColObject>().InitInventoryCol(currentColCount, this, tempColUnitList, sortType);
				clone.transform.parent = inventoryGrid.transform;
				clone.transform.localScale = Vector3.one;
				clone.transform.localPosition = Vector3.zero;

				InventoryColObject colOb = clone.GetComponent<InventoryColObject>();

				colOb.EquipCheck (checkUnitList);
				colOb.DefaultItemSetting ();

				tempColUnitList.Clear();
				tempColUnitList.Add(data);
				currentColCount++;
				inventoryGrid.repositionNow = true;

				// currentPreLoadingCount counts units already dequeued. From the 13th unit on,
				// each new column waits a frame, so six columns appear at once and the rest appear
				// one per frame.
				if( currentPreLoadingCount >= 12 )
				{
					yield return 0;
				}
			}
			currentPreLoadingCount++;
		}

		if( tempColUnitList.Count > 0 )
		{
			GameObject clone = NGUITools.AddChild(inventoryGrid.gameObject, inventoryColPrefab);
			clone.GetComponent<InventoryColObject>().InitInventoryCol(currentColCount, this, tempColUnitList, sortType);
			tempColUnitList.Clear();
			currentColCount++;
		}

		// Pads the grid to at least six columns with empty ones. For example, 7 units make 4
		// columns, so 2 empty columns are added.
		if( currentColCount < 6 )
		{
			int refillCol = 6 - currentColCount;
			for( int i=0; i<refillCol; i++ )
			{
				GameObject clone = NGUITools.AddChild(inventoryGrid.gameObject, inventoryColPrefab);
				clone.GetComponent<InventoryColObject>().InitInventoryCol(currentColCount, this, new List<PlayerUnitData>(), sortType);
			}
		}

		inventoryGrid.repositionNow = true;
	}

	/// <summary>
	/// Expects every grid child to carry an InventoryColObject.
	/// </summary>
	public void UpdateInventoryUnitItem()
	{
		for (int i = 0; i < inventoryGrid.transform.childCount; i++) {
			InventoryColObject colOb = inventoryGrid.transform.GetChild (i).GetComponent<InventoryColObject>();
			colOb.EquipCheck(checkUnitList);
		}
	}

	void TeamUnitSelectMode()
	{
		UpdateInventoryUnitItem ();
		testBackgroudSprite.color = Color.white;
	}

	/// <summary>
	/// Uses a grey background for the normal state. TeamUnitSelectMode turns it white while a slot
	/// is selected.
	/// </summary>
	void DefaultUnitInventoryViewMode()
	{
		for (int i = 0; i < inventoryGrid.transform.childCount; i++) {
			InventoryColObject colOb = inventoryGrid.transform.GetChild (i).GetComponent<InventoryColObject>();
			colOb.DefaultItemSetting();
		}
		testBackgroudSprite.color = Color.gray;
	}

	/// <summary>
	/// Places an inventory unit into the selected slot, or into the first empty slot when none is
	/// selected. It does nothing if no slot is free.
	/// </summary>
	public void OnChangeTeamUnit(TeamEditInventoryUnitItem targetitem, bool bAnimation = true)
	{
		if (targetitem.GetUnitData () == null)
			return;

		// if target base does not set.. try find out
		if (changeUnitBase_ == null) {
			foreach(TeamEditUnitItemForAllEdit item in teamEditUnitItemListForAllEdit)
			{
				if(item.GetUnitData() == null) {
					changeUnitBase_ = item;
					break;
				}
			}
		}

		if (changeUnitBase_ == null)
			return;

		// If the unit is already in the team, it swaps that slot with the selected slot through
		// SelectChangeUnitBase instead of adding a duplicate.
		if( checkUnitList.Contains(targetitem.GetUnitData().UniqueID))
		{
			foreach(TeamEditUnitItemForAllEdit item in teamEditUnitItemListForAllEdit)
			{
				if( item.GetUnitData() != null && item.GetUnitData().UniqueID == targetitem.GetUnitData().UniqueID)
				{
					SelectChangeUnitBase(item);
					return;
				}
			}
		}

		if (changeUnitBase_.GetUnitData () != null) {
			// remove base unit
			if (checkUnitList.Contains(changeUnitBase_.GetUnitData ().UniqueID))
			{
				checkUnitList.Remove(changeUnitBase_.GetUnitData ().UniqueID);
			}
		}

		// unit base remove from inventory.
		bool tmpLeader = changeUnitBase_.IsLeader();
		changeUnitBase_.SetEmpty ();

		if( bAnimation )
			changeUnitBase_.SetItem (Singleton<UserInfoManager>.Instance.GetMyInventoryUnit( targetitem.GetUnitData().UniqueID ));
		else
			changeUnitBase_.SetDirectEquipItem(Singleton<UserInfoManager>.Instance.GetMyInventoryUnit( targetitem.GetUnitData().UniqueID ), false);

		if (tmpLeader) {
			changeUnitBase_.SetLeaderMask(true);
		}

		// add target unit uid
		if(!checkUnitList.Contains(targetitem.GetUnitData().UniqueID))
		{
			checkUnitList.Add(targetitem.GetUnitData().UniqueID);
		}
		else
		{
			Debug.LogError("check unit invalid uid. same uid");
		}

		UpdateInventoryUnitItem ();
		DefaultUnitInventoryViewMode ();

		// In single-edit mode, one placement closes the panel, which also reports the team to the
		// callback.
		if (!bAllEditMode) {
			ClosePanel ();
		}
		else if(bAnimation) {
			targetitem.EquipAnimation(foregroundPanel_.transform, changeUnitBase_.transform.position);
		}

		changeUnitBase_ = null;
		return;
	}

	/// <summary>
	/// Returns the field itself, so changes made by a caller affect the equip marks.
	/// </summary>
	public List<long> GetCheckedUnitList()
	{
		return checkUnitList;
	}

	public TeamEditUnitItemForAllEdit GetCurrentChangeUnitBase()
	{
		return changeUnitBase_;
	}
	public void UnSelectChangeUnitBase()
	{
		if (changeUnitBase_ != null) {
			changeUnitBase_.UnSelectItem ();
		}
		changeUnitBase_ = null;
		DefaultUnitInventoryViewMode ();
	}
	/// <summary>
	/// With a slot already selected, it swaps the units of the two slots, and the leader mark moves
	/// with its unit. For example, if slot 0 (leader, unit A) is selected and slot 3 (unit B) is
	/// clicked, slot 0 gets B and slot 3 gets A as leader, with leader slot 3. With no slot
	/// selected, it selects the clicked slot.
	/// </summary>
	public void SelectChangeUnitBase(TeamEditUnitItemForAllEdit item)
	{
		if (changeUnitBase_ != null) {
			// change unit
			// base save
			PlayerUnitData tempbase = changeUnitBase_.GetUnitData ();
			if( item.IsLeader() ) {
				playerTeamData_.SetLeaderSlot(changeUnitBase_.GetSlotIndex ());
			}
			else if( changeUnitBase_.IsLeader() ) {
				playerTeamData_.SetLeaderSlot(item.GetSlotIndex ());
			}

			bool leadercheck = changeUnitBase_.IsLeader();

			changeUnitBase_.SetDirectEquipItem( item.GetUnitData(), item.IsLeader() );
			item.SetDirectEquipItem( tempbase, leadercheck);
			
			changeUnitBase_ = null;

			DefaultUnitInventoryViewMode ();
		} else if( item == changeUnitBase_ ){
			changeUnitBase_ = null;

			DefaultUnitInventoryViewMode ();
		}
		else {
			changeUnitBase_ = item;
			
			changeUnitBase_.SelectItem ();

			TeamUnitSelectMode ();
		}
	}

	// check unit filter
	private bool CheckFilterType( PlayerUnitData data )
	{
		switch (data.GetUnitInfo ().type) {
		case 1:
			return ((filterType & INVENTORY_FILTER_TYPE.ATTACK) != INVENTORY_FILTER_TYPE.ATTACK);
		case 2:
			return ((filterType & INVENTORY_FILTER_TYPE.HP) != INVENTORY_FILTER_TYPE.HP);
		case 3:
			return ((filterType & INVENTORY_FILTER_TYPE.SPEED) != INVENTORY_FILTER_TYPE.SPEED);
		case 4:
			return ((filterType & INVENTORY_FILTER_TYPE.RANGE) != INVENTORY_FILTER_TYPE.RANGE);
		case 5:
			return ((filterType & INVENTORY_FILTER_TYPE.SPLASH) != INVENTORY_FILTER_TYPE.SPLASH);
		case 6:
			return ((filterType & INVENTORY_FILTER_TYPE.BALANCE) != INVENTORY_FILTER_TYPE.BALANCE);
		}
		
		return false;
	}

	/// <summary>
	/// Receives the slot units in slot order, with null for an empty slot, and the leader's slot
	/// index.
	/// </summary>
	public delegate void OnTeamSettingComplete( List<PlayerUnitData> teamunitlist, int leaderslot );
}
