/*
 * Shows a random owned unit with its name, attack, HP, price, level and rarity. Awake finds the
 * labels by child name, picks the unit, works out its stats at its max level plus 20, and starts
 * an async prefab load. OnAssetLoaded then places the unit model and gives its AnimationController
 * to the LoadingTouchUnitController on unit_container, so clicks change the animation. It also
 * moves the model onto the UI layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingUnitInfoController : MonoBehaviour {

	Transform unitContainer_;
	UILabel attackLabel_;
	UILabel hpLabel_;
	UILabel priceLabel_;
	UILabel nameUnitLabel;
	public UILabel lvLabel_;

	RareGradeObject rareGradeObject;

	void Awake () {
		InitData ();
	}

	private void InitData () {
		var objectColider = MomoUtil.GetChildTransformResursive (gameObject, "nameUnit").GetComponent<UILabel> ();
		nameUnitLabel = objectColider;

		objectColider = MomoUtil.GetChildTransformResursive (gameObject, "valueAttack").GetComponent<UILabel> ();
		attackLabel_ = objectColider;

		objectColider = MomoUtil.GetChildTransformResursive (gameObject, "valueHp").GetComponent<UILabel> ();
		hpLabel_ = objectColider;

		objectColider = MomoUtil.GetChildTransformResursive (gameObject, "valuePrice").GetComponent<UILabel> ();
		priceLabel_ = objectColider;

		unitContainer_ = MomoUtil.GetChildTransformResursive (gameObject, "unit_container");

		var component = MomoUtil.GetChildTransformResursive (gameObject, "RareGrade").GetComponent<RareGradeObject>();
		rareGradeObject = component;

		Dictionary<long, PlayerUnitData> allUnitList = Singleton<UserInfoManager>.Instance. GetAllUnitList ();
		List<long> iniKeysList = new List<long> (allUnitList.Keys);
		// Random.Range with ints excludes the upper bound, so every key can be picked; with no
		// units the list is empty and index 0 throws.
		long key = iniKeysList [UnityEngine.Random.Range (0, iniKeysList.Count)];

		UnitInfo unitInfo = Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(key).GetUnitInfo();
		UnitInfoForBattle unitInfoForBattle = MomoUtil.CreateNewUnitInfo (unitInfo);
		// The level passed here, max_level + 20, is the value shown in lvLabel_; for example, a
		// max level of 40 shows 60.
		unitInfoForBattle.SetUserData (unitInfo.max_level + 20, 4, 1.0f);

		nameUnitLabel.text = unitInfo.name;
		attackLabel_.text = unitInfoForBattle.GetAttackPower ().ToString ();
		hpLabel_.text = unitInfoForBattle.GetHP ().ToString ();
		priceLabel_.text = unitInfoForBattle.GetSigen ().ToString ();
		lvLabel_.text = "Lv." + (unitInfo.max_level + 20);
		rareGradeObject.InitGrade (unitInfo.rare);

		Singleton<PrefabManager>.Instance.GetUnitPrefabAsyncLoad (unitInfo.unit_id, this.OnAssetLoaded);
	}

	private GameObject unitObject;
	
	private void OnAssetLoaded(List<Transform> prefabList)
	{
		// Only the first loaded prefab is used; an empty result logs an error and leaves the
		// container empty.
		if (prefabList.Count == 0) {
			Debug.LogError ("prefab not loaded. GetUnitPrefabAsyncLoad");
			return;
		}

		unitObject = NGUITools.AddChild (unitContainer_.gameObject, prefabList [0].gameObject);
		var unit_container = MomoUtil.GetChildTransformResursive(this.gameObject, "unit_container");
		unit_container.GetComponent<LoadingTouchUnitController>().animationController = unitObject.GetComponentInChildren<AnimationController> ();
		unitObject.GetComponent<BoxCollider2D> ().enabled = false;
		unitObject.GetComponent<MoveableUnit> ().SetExhibitionUnit (false,AnimationController.AnimationCharacter.run);
		unitObject.transform.localScale = new Vector3 (90f, 90f, 1);

		Transform position = MomoUtil.GetChildTransformResursive(this.gameObject, "posUnit");
		positionUnit_ = position;
		// The world position of the posUnit child is copied, so the unit sits there whatever its
		// parent's layout.
		unitObject.transform.position = positionUnit_.position;
		MomoUtil.ChangeLayersRecursively(unitObject.transform,"UI");
	}

	
	void OnDestroy(){
		this.unitObject = null;
		// Clearing the reference and unloading unused assets lets the unit's loaded resources be
		// freed when this object is destroyed.
		Resources.UnloadUnusedAssets ();
	}
	
	private Transform positionUnit_;
}
