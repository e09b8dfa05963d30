/*
 * Upgrade button for the in-stage sigen. It shows the current level and upgrade cost, and each
 * frame mirrors whether an upgrade is possible by toggling not_ready_sprite, the upgradeable
 * animation and the button state. Start registers it with the sigen manager after the first
 * Setting. A click tries the upgrade. On success, UpgradeProcess refreshes cost and level, and at
 * max grade it locks the button and shows the max icon.
 */
using UnityEngine;

public class SigenUpgradeButton : MonoBehaviour {
	UILabel uilabel;
	UIButton uibutton;

	/// <summary>
	/// While false, Update keeps calling Setting and OnClick ignores clicks.
	/// </summary>
	bool bSettingComplete;
	public GameObject upgradeAbleAnimation;
	public UISpriteAnimation pushAnimation;
	public GameObject defaultSigenIcon;

	[SerializeField] private UILabel lvLabel;
	
	// Use this for initialization
	void Start () {
		uilabel = transform.FindChild("Label").GetComponent<UILabel>();
		uibutton = GetComponent<UIButton>();
		
		pushAnimation.gameObject.SetActive(false);
		
		// maxIcon stays visible at start only in the StageLevelDesign scene.
		if(Application.loadedLevelName != "StageLevelDesign")
		{
			transform.FindChild("maxIcon").gameObject.SetActive(false);
		}
		
		Setting();
		Singleton<PlayerController>.Instance.GetSigenManager().RegistUpgradeButton(this);
	}
	
	void Setting()
	{
		lvLabel.text = Singleton<PlayerController>.Instance.GetCurrentSigenLevel().ToString();
		
		if(uilabel == null)
		{
			uilabel = transform.FindChild("Label").GetComponent<UILabel>();
		}
		
		uilabel.text = string.Format("{0}",
			Singleton<PlayerController>.Instance.GetSigenManager().GetSigenUpgradeCost());
		
		bSettingComplete = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(bSettingComplete == false)
		{
			Setting();
			return;
		}
		
		// Each toggle is guarded by a state check, so a change is applied once rather than every
		// frame.
		if(Singleton<PlayerController>.Instance.GetSigenManager().IsSigenUpgradeable())
		{
			if(transform.FindChild("not_ready_sprite").gameObject.activeSelf)
			{
				transform.FindChild("not_ready_sprite").gameObject.SetActive(false);
			}
			
			if(upgradeAbleAnimation.activeSelf == false)
			{
				upgradeAbleAnimation.SetActive(true);	
			}
			
			if(uibutton.state != UIButtonColor.State.Normal)
			{
				uibutton.SetState(UIButtonColor.State.Normal, true);
			}
		}
		else
		{
			if(uibutton.state != UIButtonColor.State.Disabled)
			{
				uibutton.SetState(UIButtonColor.State.Disabled, true);
				transform.localScale = new Vector3(1,1,1);	
				gameObject.GetComponent<TweenScale>().enabled = false;
			}
			
			if(transform.FindChild("not_ready_sprite").gameObject.activeSelf == false)
			{
				transform.FindChild("not_ready_sprite").gameObject.SetActive(true);
			}
			
			if(upgradeAbleAnimation.activeSelf)
			{
				upgradeAbleAnimation.SetActive(false);
			}
		}
		
		// UpgradeProcess hides the default icon; it returns on the next frame in which the push
		// animation is inactive.
		if(pushAnimation.gameObject.activeSelf == false && defaultSigenIcon.activeSelf == false)
		{
			defaultSigenIcon.gameObject.SetActive(true);
		}
	}
	
	void OnClick()
	{
		if(bSettingComplete == false)
		{
			return;
		}
		
		bool bSuccess = Singleton<PlayerController>.Instance.GetSigenManager().SigenUpgrade();
		
		if(bSuccess)
		{
			UpgradeProcess();
		}
		else
		{
			Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.STAGE_ERROR, false);
		}
	}
	
	public void UpgradeProcess()
	{
		Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.STAGE_PUSH, false);
		
		uilabel.text = string.Format("{0}",
				Singleton<PlayerController>.Instance.GetSigenManager().GetSigenUpgradeCost());
		
		if(Singleton<PlayerController>.Instance.GetSigenManager().IsSigenMaxGrade())
		{
			lvLabel.text = Singleton<PlayerController>.Instance.GetCurrentSigenLevel().ToString();

			// At max grade the collider, button and cost label are switched off, so this button
			// can start no further upgrade.
			collider2D.enabled = false;
			uibutton.SetState(UIButtonColor.State.Disabled, true);
			transform.localScale = new Vector3(1,1,1);
			gameObject.GetComponent<TweenScale>().enabled = false;
			transform.FindChild("maxIcon").gameObject.SetActive(true);
			uilabel.gameObject.SetActive(false);
		}
		else
		{
			lvLabel.text = Singleton<PlayerController>.Instance.GetSigenManager().GetCurrentSigenLevel().ToString();
		}
			
		defaultSigenIcon.gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
	}

}
