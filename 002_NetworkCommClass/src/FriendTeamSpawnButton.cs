/*
 * Button that spawns the battle's friend team. On Awake it hides itself when there is no friend
 * team data. Otherwise it fills its "Texture" child with a copy of the friend's profile image,
 * masked by the circle texture. A click spawns the team, greys the icon and disables the button.
 */
using UnityEngine;

public class FriendTeamSpawnButton : MonoBehaviour {
	void Awake() 
	{
		if (Singleton<BattleDataController>.Instance.GetFriendTeamData() == null)
		{
			gameObject.SetActive(false);
		}
		else if (transform.FindChild("Texture") != null)
		{
			UITexture texture = transform.FindChild("Texture").GetComponent<UITexture>();
			Texture2D profile = (Texture2D)Singleton<BattleDataController>.Instance.GetFriendTeamData().GetProfileTexture();
			Texture2D copy = ImageEffecter.CopyTexture(profile);
			Texture2D mask = Resources.Load<Texture2D>("Texture/circle");
			copy = ImageEffecter.AlphaStamp(copy, mask);

			texture.mainTexture = copy;
		}
	}

	void OnClick()
	{
		Singleton<PlayerController>.Instance.SpawnFriendTeam(Singleton<BattleDataController>.Instance.GetFriendTeamData());

		// FindChild returns null when there is no "Texture" child, so that case is checked
		// before GetComponent is called.
		UITexture texture = transform.FindChild("Texture") != null ? transform.FindChild("Texture").GetComponent<UITexture>() : null;

		if (texture != null)
		{
			texture.color = new Color(0.5f, 0.5f, 0.5f);
		}
        // The state, isEnabled and the collider are all changed, so the button both looks disabled
        // and stops taking clicks.
        GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
        gameObject.GetComponent<UIButton>().isEnabled = false;
		GetComponent<BoxCollider2D>().enabled = false;
	}
}
