/*
 * Plays a lightning skill across the span from just behind the closest unit of the side opposite
 * the player to the enemy tower, and spreads damage over several staggered strikes.
 * ActivateLightningSkill loads the prefabs, measures the span, scales one effect object along x to
 * cover it, starts one DelayLightning coroutine per strike and schedules InvokeDestroy after 2
 * seconds. Each coroutine places one strike inside its own slot of the span, then calls
 * DealDamageAllEnemies with that strike's share of totalDamage. The coroutines read the fields set
 * by ActivateLightningSkill, so that method must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderSkillMeteteoInstantiations : Singleton<LeaderSkillMeteteoInstantiations>
{
	GameObject prefabEffectLightningSkill;
	GameObject prefabLightning;

	GameObject effectLightningSkill;
	GameObject lightning;

	float sizeSmallArea;
	int numLightnings;

	int totalDamage;
	float distance;
	public GameObject ActivateLightningSkill(int damage)
	{
		this.totalDamage = damage;
		prefabEffectLightningSkill = (Singleton<PrefabManager>.Instance.GetGeneralPrefab("lightningSkill") as Component).gameObject;
		prefabLightning = (Singleton<PrefabManager>.Instance.GetGeneralPrefab("lightning") as Component).gameObject;

		sizeSmallArea = 2f;
		float oldDistance = 2f;

		Vector3 closestPlayerPos = Singleton<GameManager>.Instance.GetAnotherUnitManager(Singleton<GameManager>.Instance.GetPlayerUnitManager()).GetClosestUnit().GetPosition();
		Vector3 oldPosition = new Vector3(closestPlayerPos.x-oldDistance, closestPlayerPos.y, closestPlayerPos.z);
		Vector3 newPosition = Singleton<GameManager>.Instance.enemyUnitManager_.GetTowerUnit().GetPosition();
		distance = Vector3.Distance(oldPosition,newPosition);
		// One strike per 2-unit slot, for example a span of 10 gives 5 strikes; a span under 1
		// rounds to 0, so no coroutine starts and no damage is dealt.
		numLightnings = Mathf.RoundToInt(distance / sizeSmallArea);

		// The effect is centred on the span's midpoint in x, at height 5, so half the span lies on
		// each side of it.
		Vector3 instantiatePosition = new Vector3(oldPosition.x+(distance * 0.5f), 5f, 0f);
		ParticleSystem particleSystem = prefabEffectLightningSkill.GetComponent<ParticleSystem>();
		Debug.Log(prefabEffectLightningSkill);
		effectLightningSkill = Instantiate(prefabEffectLightningSkill, instantiatePosition , Quaternion.identity) as GameObject;;
		effectLightningSkill.transform.localScale = new Vector3(distance,1f,1f);
		for (int i = 0; i < numLightnings; i++)
		{
			StartCoroutine("DelayLightning" , i);
		}
		// Strikes appear at most 0.5 s and deal damage at most 0.8 s after activation, both before
		// this 2 s cleanup destroys the effect and this object.
		Invoke("InvokeDestroy",2f);
		return effectLightningSkill;
	}

	void InvokeDestroy()
	{
		Destroy(effectLightningSkill);
		Destroy(gameObject);
	}

	IEnumerator DelayLightning(int position)
	{
		float randomValue = Random.Range(0,0.5f);
		yield return new WaitForSeconds(randomValue);
		Debug.Log(effectLightningSkill);
		// Strike number position lands at a random x between 2·position+0.2 and 2·position+1.8
		// from the span's left edge, so neighbouring strikes never share a slot.
		Vector3 positionLightning = new Vector3(sizeSmallArea*position + Random.Range(0.2f,sizeSmallArea - 0.2f), 0 , 0);

		GameObject lightningGameObject = Instantiate(prefabLightning) as GameObject;
		lightningGameObject.transform.parent = effectLightningSkill.transform;
		lightningGameObject.transform.position = Vector3.zero;
		// The effect's centre minus half the span is the left edge (oldPosition.x), and the slot
		// offset is added to it; for strike 1 the x lies between 2.2 and 3.8 past that edge.
		lightningGameObject.transform.position = new Vector3(effectLightningSkill.transform.position.x - (distance * 0.5f),
															  effectLightningSkill.transform.position.y,  
															  effectLightningSkill.transform.position.z) + positionLightning;
		yield return new WaitForSeconds(0.3f);
		// Rounded division: 100 damage over 3 strikes gives 33 per strike, and 2 over 3 gives 1,
		// so a small skill value still deals damage.
		DealDamageAllEnemies(Mathf.RoundToInt((float)totalDamage/numLightnings));	
	}

	void DealDamageAllEnemies(int damage)
	{
        // The divisor counts every enemy unit, towers included, but towers are skipped: 33 over 4
        // units where one is a tower gives 8 to each of the other 3.
        List<Unit> unitList = Singleton<GameManager>.Instance.enemyUnitManager_.GetUnitList();
        for (int i = 0; i < unitList.Count; i++)
        {
            if (!unitList[i].isTower())
                unitList[i].Damage(Mathf.RoundToInt((float)damage / unitList.Count));
        }
	}
}
