/*
 * Static lookup tables for unit data: growth exponents keyed by grow type, special compose
 * percentages, and sale prices keyed by rarity and level. Init must run before any Add or Get
 * call, because the collections start out null. Calling Init again empties the tables so that a
 * fresh load can refill them.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UnitEtcInfoMaster {
	public class UnitPrice {
		public int rare_;
		public int level_;
		public int price_;
	}

	//各形質の補正値
	private static Dictionary<int,float> growValue_ ;
	//スペシャル錬成数(SC)に応じて、ステータスに割増する度合い。
	private static Dictionary<int,int> scCountPercent_;
	//ユニットレアリティとレベルに応じて、売却時のコインが決まる
	//計算式ではこの係数を使用する
	private static List<UnitPrice> unitPriceList_;

	//対象テーブルテキストの初期化
	public static void Init(){
		if(growValue_ == null) growValue_ = new Dictionary<int, float>();
		else  growValue_.Clear();
		if(scCountPercent_ == null) scCountPercent_ = new Dictionary<int, int>();
		else  scCountPercent_.Clear();
		if(unitPriceList_ == null) unitPriceList_ = new List<UnitPrice>();
		else  unitPriceList_.Clear();
	}

	public static void AddGrowType(int index,float value){
		// The first value added for an index is kept; later duplicates are ignored rather than
		// overwriting it.
		if(!growValue_.ContainsKey(index)){
			growValue_[index] = value;
		}
	}

	public static float GetGrowValue(int index){
		if(growValue_.ContainsKey(index)){
			return growValue_[index];
		}else{
			// An unregistered grow type yields 0, and as an exponent in SetUserData that makes the
			// level factor 1, so the full master stat is used.
			return 0.0f;
		}
	}

	public static void AddUnitPrice(int rare , int level ,int price){
		UnitPrice price_ = new UnitPrice();
		price_.rare_ = rare;
		price_.level_ = level;
		price_.price_ = price;
		unitPriceList_.Add(price_);
	}

	public static int GetUnitPrice(int rare , int level){
		// Linear scan; if a rare/level pair was added more than once, the earliest entry is
		// returned.
		for(int i = 0; i < unitPriceList_.Count; i++){
			if(unitPriceList_[i].rare_ == rare && unitPriceList_[i].level_ == level){
				return unitPriceList_[i].price_;
			}
		}
		// -1 marks a missing rare/level pair, so callers can tell it apart from a real price.
		return -1;
	}
}
