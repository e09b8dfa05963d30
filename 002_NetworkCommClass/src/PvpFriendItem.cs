/*
 * One entry in the PvP friend list. InitItem fills the labels and photo; while the friend's PvP
 * wait time is above zero, the checkbox collider is off and a black mask and countdown are shown.
 * Update counts the wait down each frame and unlocks the entry when it reaches zero. Toggling the
 * checkbox passes the selection, or its removal, to PvpBattleLobbySceneManager.
 */
using UnityEngine;
using System;

public class PvpFriendItem : MonoBehaviour {
	
	public CharacterIconHelper charcterIconHelper_;
	public UILabel levelLabel_;
	public UILabel nameLabel_;
	public UILabel remainLabel_;
	
	
	private string playerId_;
	
	[SerializeField] private UIToggle uiToggle ;
	private Texture profileTexture_;


	/// <summary>
	/// Seconds left before this friend can be picked, set from the server value and lowered by
	/// frame time.
	/// </summary>
	private float remaintime;
	
	
	private int level_;


	void Start () {
	}
	
	public void InitItem(string id, string nick, int level, Texture tex, int _remainTime)
	{
		playerId_ = id;
		
		levelLabel_.text = string.Format("Lv.{0}", level);
		nameLabel_.text = nick;
		level_ = level;
		profileTexture_ = tex;
		
		
		remaintime = _remainTime;
		
		base.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = profileTexture_;

		if (remaintime > 0)
		{
			base.transform.FindChild("checkbox").collider2D.enabled = false;
			
			// Minutes are total minutes mod 60, and seconds are dropped. For 3725 seconds, hour is
			// 1 and remainMi is 62, so the label reads "01:02".
			int hour = (int)(remaintime / 60 / 60);
			int remainMi = (int)(remaintime / 60);
			
			
			remainLabel_.text = String.Format("{0:D2}:{1:D2}", hour, remainMi%60);
			
			remainLabel_.gameObject.SetActive(true);
			
			base.transform.FindChild("blackmask").gameObject.SetActive(true);
		}

	}

	void Update () {
		
		if (remaintime > 0)
		{
			remaintime -= Time.deltaTime;
			
			// Once the value drops below zero it is clamped to 0, the label is hidden and the
			// checkbox and mask are restored. The outer check then fails on later frames, so this
			// runs only once.
			if (remaintime < 0.0f)
			{
				remaintime = 0.0f;
				remainLabel_.gameObject.SetActive(false);
				base.transform.FindChild("checkbox").collider2D.enabled = true;
				
				base.transform.FindChild("blackmask").gameObject.SetActive(false);
			}
			
			int hour = (int)(remaintime / 60/ 60);
			
			int remainMi = (int)(remaintime / 60);
			
			remainLabel_.text = String.Format("{0:D2}:{1:D2}", hour, remainMi % 60);
		}
	}
	
	public void OnCheckBoxClick()
	{
		Debug.Log("check");

		if(uiToggle.value == true)
		{
			Debug.Log(playerId_);
			// A checked box makes this friend the opponent; unchecking clears the choice in the
			// lobby manager.
			Singleton<PvpBattleLobbySceneManager>.Instance.SetPvpBattleTeamPlayer(playerId_, profileTexture_);
		}
		else
		{
			Singleton<PvpBattleLobbySceneManager>.Instance.SetEmptyFriendTeamPlayer();
		}
	}
	
	public void OnInfoButtonClick()
	{
		GameObject teamPanel = Singleton<DialogManager>.Instance.AddDialog("FriendTeamInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
		
		if (teamPanel != null)
		{
			teamPanel.GetComponent<FriendTeamInfoPanel>().InitPanel(playerId_, nameLabel_.text, level_);
		}
	}
}
