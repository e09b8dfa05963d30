/*
 * Plays a special attack: it places a hero near the front line, sweeps a laser along the ground
 * toward the opposing tower and sets off explosions that damage non-tower enemies. Start reads
 * both towers and the playing side, mirrors the hero for the right side, positions it and fires
 * the "shot" trigger. StartAnimation then lets Update stretch and rotate the laser each frame.
 * CallShowExplosion starts the explosion and damage coroutines, and CleanMemory destroys the
 * object. Both public calls rely on state set in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class supaKamenEffectController : MonoBehaviour {
	/// <summary>
	/// Fraction of each target's GetHP() value dealt as damage; 0.3 on 200 HP deals 60.
	/// </summary>
	public float explosionDamagePerMaxHp;
	[SerializeField] Animator anim;
	Vector3 positionClosesUnit;
	/// <summary>
	/// Fraction of the gap between the closest opposing unit and the own tower at which the hero is
	/// placed.
	/// </summary>
	[SerializeField]  float percentageDistance;
	[SerializeField]  float maxAngle = 45;
	[SerializeField]  int idEffect;
	[SerializeField]  float explosionRange;
	[SerializeField]  GameObject initLaser;
	[SerializeField]  GameObject laserMiddle;
	[SerializeField]  GameObject laserEnd;
	[SerializeField] SpriteRenderer supaKamenSprite;
	/// <summary>
	/// Distance from the laser origin to the opposing tower, measured after the hero is placed; it
	/// sets the explosion count and spread.
	/// </summary>
	float distanceTower;
	PlayingSide playingSide;
	/// <summary>
	/// World width of the middle laser sprite at scale 1, used to turn a distance into an x scale.
	/// </summary>
	float sizeImageMiddleLaser;
	[SerializeField] Transform laserEndPoint;
	Unit towerPlayer;
	Unit towerEnemy;
	bool startAnimation;
	float minAngle;
	float timeAnimation;
	Vector3 posLaserGround;
	Vector3 tempLaserGrounPos;
	Vector3 tempTargetDirection;
	float tempAngle;
	float tempDistance;
	float scaleTime;
	int numExplosion;
	float timeBetweenExplosions;
	// Use this for initialization
	void Start () {
		startAnimation = false;
		towerPlayer = Singleton<GameManager>.Instance.playerUnitManager_.GetTowerUnit ();
		towerEnemy = Singleton<GameManager>.Instance.enemyUnitManager_.GetTowerUnit ();
		playingSide = Singleton<GlobalSceneDataManager>.Instance.playingSide;
		sizeImageMiddleLaser = CalculateUnitSizeLaser ();
		if (playingSide == PlayingSide.RIGHT) {
			gameObject.transform.localScale = new Vector3(-gameObject.transform.localScale.x,gameObject.transform.localScale.y,gameObject.transform.localScale.z);
		}

		AnimateCharacter ();
		Singleton<SoundManager>.Instance.PlayEffect (36, false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (startAnimation == true) {
			// StartAnimation(0.5) gives scaleTime 2, so the ground point reaches the tower after
			// 0.5 s; Lerp clamps t above 1, so the point then stays on the tower.
			timeAnimation += Time.deltaTime * scaleTime;
			if (playingSide == PlayingSide.LEFT) {
				tempLaserGrounPos = Vector3.Lerp (posLaserGround, towerEnemy.GetPosition (), timeAnimation);
				tempTargetDirection = tempLaserGrounPos - initLaser.transform.position;
				// Vector3.Angle returns 0 to 180 with no sign; rotating by its negative turns the
				// beam clockwise from +x toward a ground point below the origin.
				tempAngle = Vector3.Angle (tempTargetDirection, Vector3.right);
				laserMiddle.transform.rotation = Quaternion.Euler (0, 0, -tempAngle);
			} else {
				tempLaserGrounPos = Vector3.Lerp (posLaserGround, towerPlayer.GetPosition (), timeAnimation);
				tempTargetDirection = tempLaserGrounPos - initLaser.transform.position;
				// On the right side the angle is measured from -x; Start negated the object's x
				// scale, which mirrors the child beam.
				tempAngle = Vector3.Angle (Vector3.left, tempTargetDirection);
				laserMiddle.transform.rotation = Quaternion.Euler (0, 0, -tempAngle);
			}
			tempDistance = Vector3.Distance (initLaser.transform.position, tempLaserGrounPos);
			// Stretches the beam to span the distance exactly: a sprite width of 2 and a distance
			// of 6 give an x scale of 3.
			laserMiddle.transform.localScale = new Vector3 (tempDistance / sizeImageMiddleLaser, 0.8f, 1f);
			laserEnd.transform.position = laserEndPoint.position;
		}

	}

	public void StartAnimation(float time){
		// time must be nonzero; timeAnimation then goes from 0 to 1 over that many seconds.
		scaleTime = 1 / time;
		startAnimation = true;
	}

	float CalculateUnitSizeLaser ()
	{
		float finalSize = 0;
		SpriteRenderer imageLaser = laserMiddle.GetComponent<SpriteRenderer>();
		Vector3 previousScale = laserMiddle.transform.localScale;
		// Sprite bounds are in world space, so the scale is set to one for the measurement and
		// restored afterwards; scaling from parents still counts.
		laserMiddle.transform.localScale = Vector3.one;
		finalSize = imageLaser.bounds.size.x;
		laserMiddle.transform.localScale = previousScale;
		return finalSize;
	}

	void AnimateCharacter ()
	{
		Unit closestUnit;
		float distanceBetweenClosestUnitAndTower;
		float heroPositionX;
		float characterScaleOffset = supaKamenSprite.bounds.size.y * 0.5f;
		Vector3 closesUnitPosition;
		Vector3 heroPosition;

		if (playingSide == PlayingSide.LEFT) {
			closestUnit = Singleton<GameManager>.Instance.enemyUnitManager_.GetClosestUnit ();
			distanceBetweenClosestUnitAndTower = Vector3.Distance (closestUnit.GetPosition (), towerPlayer.GetPosition ());
			closesUnitPosition = closestUnit.GetPosition ();
			// Example: own tower at x -8, closest enemy 10 away and percentageDistance 0.5 put the
			// hero at x -3.
			heroPositionX = towerPlayer.GetPosition ().x + distanceBetweenClosestUnitAndTower * percentageDistance;
			// Uses the hero's position before it moves. Within 4 units of its own tower the hero
			// gets layer order 4 on "Units0" and y -1. Otherwise it stands at the closest unit's y
			// plus half its own height, less 0.1.
			float distanceHeroTower = Mathf.Abs (Vector3.Distance (gameObject.transform.position, towerPlayer.GetPosition ()));
			if (distanceHeroTower < 4) {
				MomoUtil.SetChildsLayerOrder (gameObject, 4, "Units0");
				heroPosition = new Vector3 (heroPositionX, -1, gameObject.transform.position.z);
			} else {
				heroPosition = new Vector3 (heroPositionX, closesUnitPosition.y + characterScaleOffset - 0.1f, 0f);
			}
			gameObject.transform.position = heroPosition;
			distanceTower = Vector3.Distance (initLaser.transform.position, towerEnemy.GetPosition ());
		} else {
			closestUnit = Singleton<GameManager>.Instance.playerUnitManager_.GetClosestUnit ();
			distanceBetweenClosestUnitAndTower = Vector3.Distance (closestUnit.GetPosition (), towerEnemy.GetPosition ());
			closesUnitPosition = closestUnit.GetPosition ();
			// Mirror of the left case: the hero is placed measuring from the enemy tower toward
			// the player side.
			heroPositionX = towerEnemy.GetPosition ().x - distanceBetweenClosestUnitAndTower * percentageDistance;
			float distanceHeroTower = Mathf.Abs (Vector3.Distance (gameObject.transform.position, towerEnemy.GetPosition ()));
			if (distanceHeroTower < 4) {
				MomoUtil.SetChildsLayerOrder (gameObject, 4, "Units0");
				heroPosition = new Vector3 (heroPositionX, -1, gameObject.transform.position.z);
			} else {
				heroPosition = new Vector3 (heroPositionX, closesUnitPosition.y + characterScaleOffset - 0.1f, 0f);

			}
			gameObject.transform.position = heroPosition;

			distanceTower = Vector3.Distance (initLaser.transform.position, towerPlayer.GetPosition ());
		}

		// The sweep starts 2 units in front of the hero, toward the opposing tower, at the enemy
		// tower's height.
		posLaserGround = new Vector3 (gameObject.transform.position.x + (playingSide == PlayingSide.RIGHT ? -2 : 2), towerEnemy.GetPosition ().y, 0f);
		anim.SetTrigger ("shot");
	}

	IEnumerator ShowExplosions(){
		for (int i = 0; i < numExplosion; i++) {
			Vector3 destExplostion;
			if (playingSide == PlayingSide.LEFT) {
				// Each explosion lands 2 units below the hero at a random distance ahead, from 1.5
				// (1 on the right side) up to distanceTower - 0.5.
				destExplostion = new Vector3 (gameObject.transform.position.x + Random.Range (1.5f, distanceTower - 0.5f), gameObject.transform.position.y - 2, 0);
			} else {
				destExplostion = new Vector3 (gameObject.transform.position.x - Random.Range (1f, distanceTower - 0.5f), gameObject.transform.position.y - 2, 0);
			}
			// Spawned from the "OtherPool" pool and drawn on "Units2" with order 1000.
			var clone = PathologicalGames.PoolManager.Pools ["OtherPool"].Spawn (Singleton<PrefabManager>.Instance.GetEffectPrefab
			                                                                     (idEffect), destExplostion, Quaternion.identity);
			clone.GetComponent<EffectBase>().SetSpecificLayerData("Units2",1000);
			yield return new WaitForSeconds(timeBetweenExplosions);
		}
	}

	IEnumerator DealDamageAllEnemies(float timeDelay){
		List<Unit> targetUnits;
		if (playingSide == PlayingSide.LEFT) {
			// The target list is fetched before the delay, and the loop reads its Count on each
			// pass.
			targetUnits = Singleton<GameManager>.Instance.enemyUnitManager_.GetUnitList ();	
		} else {
			targetUnits = Singleton<GameManager>.Instance.playerUnitManager_.GetUnitList ();
		}
		yield return new WaitForSeconds(timeDelay);
		for (int i = 0; i < targetUnits.Count; i++) {
			if(!targetUnits[i].isTower()){
				// Damage is truncated to int, so 3 HP at 0.3 deals 0.
				targetUnits[i].Damage((int)(targetUnits[i].GetUnitInfo().GetHP() * explosionDamagePerMaxHp));
			}

		}
	}

	public void CallShowExplosion(){
		// Example: distanceTower 10 gives 16 explosions 0.0625 s apart, about 1 s in all. With 0
		// explosions the float division yields infinity and the explosion loop does not run.
		numExplosion = Mathf.RoundToInt (distanceTower * 1.6f);
		timeBetweenExplosions = 1f / numExplosion;
		Debug.Log ("NUM_EXPLOSIONS: " + numExplosion);
		// Damage lands 0.25 s after the call while explosions are still spawning.
		StartCoroutine (DealDamageAllEnemies(0.25f));
		StartCoroutine (ShowExplosions());
	}

	public void CleanMemory(){
		Destroy (gameObject);
	}
}
