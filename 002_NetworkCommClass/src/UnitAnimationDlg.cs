/*
 * Shows a unit in a dialog. SetUnit sets the name and starts an async prefab load, and
 * OnAssetLoaded places the loaded unit at the foot marker in idle. The change button cycles its
 * animations, which needs the load to have finished, since unitObject is set only there.
 */
using UnityEngine;
using System;

public class UnitAnimationDlg : DialogBase
{
	/// ユニットの親transform
	public Transform unitParentTrans;
	
	/// ユニットの名前ラベル
	public UILabel nameLabel;
	
	/// ユニットオブジェクト
	private Unit unitObject;
	
	/// アニメーションの選択番号
	private int animationIndex;
	
	// マスターユニットフラグ
	private bool bMasterUnit_;
	
	/// ユニットをセットする
	public void SetUnit( int unitId, bool bMasterUnit = false )
	{
		bMasterUnit_ = bMasterUnit;
		
		// ユニットプレハブを生成する
		Singleton<PrefabManager>.Instance.GetUnitPrefabAsyncLoad( unitId, OnAssetLoaded );
		
		// 名前ラベルをセットする
		nameLabel.text = Singleton<UnitInfoManager>.Instance.GetUnitInfo( unitId ).name;
	}
	
	/// アセットの読み込みが完了した時に呼ばれるコールバック
	void OnAssetLoaded( System.Collections.Generic.List<Transform> prefabList )
	{
		if( prefabList.Count == 0 ){
			Debug.LogError( "prefab not loaded. GetUnitPrefabAsyncLoad" );
			return;
		}
		
		// ユニットを生成する
		Transform unitObject = Instantiate(prefabList[0]) as Transform;
		unitObject.parent = unitParentTrans;
		// Scaled 60 times under the parent; all of its children are then moved to the Dialog layer
		// below.
		unitObject.localScale = Vector3.one * 60.0f;
		unitObject.localPosition = unitParentTrans.FindChild( "unitFootPos" ).localPosition;
		
		this.unitObject = unitObject.GetComponent<Unit>();
		this.unitObject.SetExhibitionUnit(bMasterUnit_, AnimationController.AnimationCharacter.idle);
		
		MomoUtil.ChangeLayersRecursively( unitObject, "Dialog" );
	}
	
	/// 「アニメーション変更」ボタンの処理
	public void OnChangeUnitAnimation()
	{
		animationIndex++;		// アニメーションの選択番号を更新
		
		// アニメーションの数以上になったら戻す
		if( animationIndex >= Enum.GetNames( typeof(AnimationController.AnimationCharacter) ).Length - 1 ){
			animationIndex = 1;
		}
		
		// ユニットのアニメーションを変更する
		unitObject.unitController_.SelectAnimation( (AnimationController.AnimationCharacter)animationIndex );
	}
}
