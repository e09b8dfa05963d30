/*
 * Builds a scrolling list with one BigTreasureItem per treasure area, then plays a completion
 * effect on the item that the centering grid brings to the middle. Update compares the grid's
 * centered object with the last one seen, so the effect runs once each time the centered item
 * changes. Leaving the panel marks every treasure "new" entry as seen.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureMainPanel : MonoBehaviour {

	public GameObject bigTreasureItemPrefab_;
	public UIGrid itemGrid_;
	UICenterOnChild centerGrid_;


	GameObject centerOb_;

	void Start () {

		centerGrid_ = itemGrid_.gameObject.GetComponent<UICenterOnChild>(); 

		// リスト分作成
		for(int i = 0; i < TreasureMaster.TotalTreasureAreaCount(); i++){
			// 同じエリアの宝箱リスト取得
			List<int> list = new List<int>();
			// The list is built in NORMAL, HARD, VERY_HARD order, so InitItem receives the three
			// big treasures at indices 0, 1 and 2.
			list.Add(TreasureMaster.GetInAreaBigTreasure(i, Define.BattleDifficulty.NORMAL));
			list.Add(TreasureMaster.GetInAreaBigTreasure(i, Define.BattleDifficulty.HARD));
			list.Add(TreasureMaster.GetInAreaBigTreasure(i, Define.BattleDifficulty.VERY_HARD));

			// アイテム作る
			GameObject obj = NGUITools.AddChild(itemGrid_.gameObject, bigTreasureItemPrefab_);

			// 初期設定
			obj.GetComponent<BigTreasureItem>().InitItem(i, list);
		}
		
		// 並び順を明示的に確定して、リポジションする。
		itemGrid_.repositionNow = true;
	}

	void Update(){
		// 今のが前と違ったら
		if(centerGrid_.centeredObject != centerOb_){
			// 入れ替え
			centerOb_ = centerGrid_.centeredObject;

			//コンプリートしてない奴はエフェクトいれねー
			if(TreasureMaster.IsCollectComplete(centerOb_.GetComponent<BigTreasureItem>().GetBigTreasureIndex(), Singleton<UserInfoManager>.Instance.GetTreasureList()) == true){
				centerOb_.GetComponent<BigTreasureItem>().CollectCompleteAnimation();
			}


		}

	}

	void OnDestroy () {
		Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.TREASURE).IdentifyDataAll();
	}
}
