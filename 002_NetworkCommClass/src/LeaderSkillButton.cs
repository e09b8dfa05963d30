/*
 * Leader skill button with a cool-time display. SetLeaderSkill shows the skill icon and enables
 * the collider, or shows the empty state when info is null, and in both cases hides the slider.
 * Update copies PlayerController's cool-time rate into the slider and shows the black mask while
 * the rate is below 1. A click while the game is playing and the rate is at least 1 activates the
 * skill.
 */
using UnityEngine;

public class LeaderSkillButton : MonoBehaviour
{
    [SerializeField]
    GameObject iconTexture;
    [SerializeField]
    GameObject readyEffect;
    LeaderSkillInfo leaderSkillInfo_;
    [SerializeField]
    UISlider coolTimeSlider;
    [SerializeField]
    GameObject blackmask;
    [SerializeField]
    GameObject empty;

	public void SetLeaderSkill(LeaderSkillInfo info)
    {
        leaderSkillInfo_ = info;

        if (leaderSkillInfo_ == null)
        {
            iconTexture.SetActive(false);
            collider2D.enabled = false;
            empty.SetActive(true);
        }
        else
        {
            iconTexture.SetActive(true);
            collider2D.enabled = true;
            empty.SetActive(false);
            Texture tex = LeaderSkillIcon.GetIcon((int)info.type_);
            iconTexture.GetComponent<UITexture>().mainTexture = tex;
        }

        if (coolTimeSlider!=null)
            coolTimeSlider.gameObject.SetActive(false);
	}

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (leaderSkillInfo_ == null)
        {
            return;
        }

        if (coolTimeSlider != null) {
			coolTimeSlider.value = Singleton<PlayerController>.Instance.GetLeaderSkillCoolTimeRate ();

			if (coolTimeSlider.value < 1.0f) {
				coolTimeSlider.value = Singleton<PlayerController>.Instance.GetLeaderSkillCoolTimeRate ();
				if(!blackmask.activeSelf)
				{
					blackmask.SetActive(true);
				}
				coolTimeSlider.gameObject.SetActive (true);
			} else {
				if(blackmask.activeSelf)
				{
					// The sound plays only on the frame the mask goes from shown to hidden, so it
					// plays once per cool-down.
					Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.LEADER_SKILL_READY, false);
					blackmask.SetActive(false);
				}
				coolTimeSlider.gameObject.SetActive (false);
			}
		}

    }

    void OnClick()
    {
        if (leaderSkillInfo_ == null || !Singleton<GameManager>.Instance.IsGamePlaying())
        {
            return;
        }
		if (Singleton<PlayerController>.Instance.GetLeaderSkillCoolTimeRate () >= 1.0f) {
            Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_TAB, false);
			Singleton<PlayerController>.Instance.ActiveLeaderSkill ();
			if(coolTimeSlider!=null)
            {
                coolTimeSlider.gameObject.SetActive(true);
                // Shows the slider just below full until the next Update replaces the value with
                // the real rate.
                coolTimeSlider.value = 0.999f;
            }
        }
    }
}
