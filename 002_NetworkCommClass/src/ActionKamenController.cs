// The game's missing ActionKamenController, rewritten from its callers: a replacement.
using UnityEngine;

/// <summary>
/// The Action Kamen leader skill's cut-in. When it has shown, the hero (supaKamenEffectController)
/// enters the field and deals damageActionKamenDamageRate of each enemy's HP.
/// </summary>
public class ActionKamenController : MonoBehaviour
{
	public float damageActionKamenDamageRate;

	[SerializeField]
	private GameObject supaKamenPrefab_;
	[SerializeField]
	private float cutInTime_ = 1.0f;

	void Start()
	{
		Singleton<SoundManager>.Instance.PlayEffect( SoundManager.EFFECT_INDEX.ACTION_KAMEN_START, false );
		Invoke( "SpawnHero", cutInTime_ );
	}

	void SpawnHero()
	{
		if( supaKamenPrefab_ != null )
		{
			GameObject hero = Instantiate( supaKamenPrefab_ ) as GameObject;
			hero.GetComponent<supaKamenEffectController>().explosionDamagePerMaxHp = damageActionKamenDamageRate;
		}
		Destroy( gameObject );
	}
}
