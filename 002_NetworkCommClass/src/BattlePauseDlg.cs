/*
 * Battle pause dialog that shows itself through ShowPanel or ShowRaidPanel and keeps the caller's
 * callback. The Resume button reports "Resume", a confirmed retire reports "Exit", and the raid
 * countdown reports "TimeOver" when it reaches zero; each of these then hides the dialog. Outside
 * review mode, the retire button stays disabled until the tutorial step reaches 69.
 */
using System;
using UnityEngine;

public class BattlePauseDlg : MonoBehaviour
{
	public void ShowPanel(Action<string> callback)
	{
		this.callbackFunc = callback;
		base.gameObject.SetActive(true);
		this.remainTimeLabel_.gameObject.SetActive(false);
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_POPUP, false);
		if (!Singleton<GlobalSceneDataManager>.Instance.forReviewMode)
		{
			// Tutorial steps 0 to 68 disable both the collider and the button visuals, so the
			// button neither looks clickable nor receives clicks.
			if (Singleton<UserInfoManager>.Instance.TutorialStep < 69)
			{
				base.transform.FindChild("retireButton").collider2D.enabled = false;
				base.transform.FindChild("retireButton").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			}
			else
			{
				base.transform.FindChild("retireButton").collider2D.enabled = true;
				base.transform.FindChild("retireButton").GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
			}
		}
	}

	private void Update()
	{
		// The countdown only runs after ShowRaidPanel has set the flag.
		if (!this.bShowRemainTime_)
		{
			return;
		}
		// NGUI's RealTime.deltaTime ignores Time.timeScale, so the countdown keeps running even if
		// game time is scaled to zero.
		this.curRemainTime_ -= RealTime.deltaTime;
		if (this.curRemainTime_ <= 0f)
		{
			this.curRemainTime_ = 0f;
			if (this.callbackFunc != null)
			{
				this.callbackFunc("TimeOver");
			}
			// Clearing the flag before hiding makes sure TimeOver is reported only once per
			// countdown.
			this.bShowRemainTime_ = false;
			base.gameObject.SetActive(false);
		}
		// Shows minutes and seconds, for example 125.7 seconds shows 02:05. After a time over the
		// label is left at 00:00.
		this.remainTimeLabel_.text = string.Format("{0:D2}:{1:D2}", (int)(this.curRemainTime_ / 60f), (int)this.curRemainTime_ % 60);
	}

	public void OnResumeClick()
	{
		this.callbackFunc("Resume");
		base.gameObject.SetActive(false);
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_POPUP, false);
	}

	public void OnRetireClick()
	{
		// This repeats the ShowPanel tutorial check, so a click during the tutorial does nothing
		// even if the button could be reached.
		if (!Singleton<GlobalSceneDataManager>.Instance.forReviewMode && Singleton<UserInfoManager>.Instance.TutorialStep < 69)
		{
			return;
		}
		// Opens a yes/no confirmation whose answer goes to OnRetireConfirm. The pause dialog stays
		// open while the confirmation is up.
		GameObject dialog = Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "あきらめてもクレヨンが１つ消費されます。\nよろしいですか？", new DialogBase.DialogCallback(this.OnRetireConfirm), Dialog.Option.NONE);
		dialog.transform.FindChild("CommentLabel").GetComponent<UILabel>().fontSize = 24;
	}

	private void OnRetireConfirm(string id)
	{
		// Only a case-insensitive "yes" reports Exit. Any other answer leaves the pause dialog
		// showing.
		if (id.ToLower() == "yes")
		{
			this.callbackFunc("Exit");
			Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_POPUP, false);
			base.gameObject.SetActive(false);
		}
	}

	public void ShowRaidPanel(Action<string> callback, int remainTime)
	{
		base.gameObject.SetActive(true);
		this.callbackFunc = callback;
		this.remainTimeLabel_.gameObject.SetActive(true);
		this.bShowRemainTime_ = true;
		this.curRemainTime_   = (float)remainTime;
	}

	private bool bShowRemainTime_;

	private float curRemainTime_;

	public UILabel remainTimeLabel_;

	public Action<string> callbackFunc;
}
