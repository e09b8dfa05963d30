/*
 * Data model for unit records and their battle-time form. UnitInfo holds the raw per-unit values.
 * UnitInfoForBattle copies them, and SetUserData then derives level-scaled attack, HP and sigen
 * from the level, the compose count and a difficulty multiplier. UserAbillitySetting changes the
 * copied base fields in place. The SetBuff methods store separate deltas, which the getters add on
 * top of base or derived values. The derived values are zero until SetUserData has run.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * ユニット情報。XMLマスターを使用する
 */
[System.Serializable]
public class UnitInfoList{
	public List<UnitInfo> unitInfoList { get; set; }
}
[System.Serializable]
public class UnitInfo {
	public int unit_id;
	public string name;
	public int max_level ;

	public int rare ;
	public int type;
	public int grow_type;
	public int attack_power ;
	public int hp ;
	public int min_sigen ;
	public int max_sigen;
	public double attack_speed;
	public double attack_range;
	public double move_speed;
	public double cool_time;
	public int drop_sigen;
	public double stun_time;
	public double falldown_distance;
	public double splash_range;
	public int critical_hit;
	public string detail;

	public int leader_skill_id;
    public int attack_speed_per_sec;
    public int move_speed_ui;

	/// <summary>
	/// The constructor that copies from UnitInfo does not assign this field, so battle objects
	/// built from master data keep MAX_COUNT here.
	/// </summary>
	public Define.LeaderSkillType receiving_leader_skill_id =Define.LeaderSkillType.MAX_COUNT;
	
}


[System.Serializable]
public class UnitInfoForBattle : UnitInfo{//バトルで使用するステータス.
	/// <summary>
	/// Buffs are absolute deltas that the SetBuff methods compute from a rate. They all start at 0,
	/// and the getters add them to the base or level value.
	/// </summary>
	private int attackPowerBuff = 0;
	private int sigenBuff = 0;
	private double attackSpeedBuff = 0;
	private double attackRangeBuff = 0;
	private double moveSpeedBuff = 0;
	private double cooltimeBuff = 0 ;
	private int dropSigenBuff = 0;
	private double stunTimeBuff = 0;
	private double falldownDistanceBuff = 0;
	private double splashRangeBuff = 0;
	private int criticalHitBuff = 0;

	//SetUserDataで初期化する内容,初期化漏れるとエラー発生
	private int currentLevel_;
	/// <summary>
	/// The level-derived values stay 0 until SetUserData computes them from the fields copied by
	/// the constructor.
	/// </summary>
	private int currentLvAtk ;
	private int currentLvHp ;
	private int currentSigen;
	private int currentComposeCount;

	/// <summary>
	/// Copies only the master fields. Buffs and level-derived values stay zero until SetUserData
	/// and the SetBuff calls run.
	/// </summary>
	public UnitInfoForBattle(UnitInfo info){//dataに情報を投入する。
		unit_id = info.unit_id;
		name = info.name;
		max_level = info.max_level;
		rare = info.rare;
		type = info.type;
		grow_type= info.grow_type;
		attack_power = info.attack_power;
		hp = info.hp;
		min_sigen = info.min_sigen;
		max_sigen= info.max_sigen;
		attack_speed = info.attack_speed;
		attack_range= info.attack_range;
		move_speed = info.move_speed;
		cool_time= info.cool_time;
		drop_sigen = info.drop_sigen;
		stun_time= info.stun_time;
		falldown_distance = info.falldown_distance;
		splash_range= info.splash_range;
		critical_hit = info.critical_hit;
		detail = info.detail;
		leader_skill_id= info.leader_skill_id;
        attack_speed_per_sec = info.attack_speed_per_sec;
        move_speed_ui = info.move_speed_ui;
	}
	
	/// <summary>
	/// Full clone that also copies buffs, derived level stats and receiving_leader_skill_id, so the
	/// copy keeps the source's current battle state.
	/// </summary>
	public UnitInfoForBattle(UnitInfoForBattle info){//dataに情報を投入する。
		unit_id = info.unit_id;
		name = info.name;
		max_level = info.max_level;
		rare = info.rare;
		type = info.type;
		grow_type= info.grow_type;
		attack_power = info.attack_power;
		hp = info.hp;
		min_sigen = info.min_sigen;
		max_sigen= info.max_sigen;
		attack_speed = info.attack_speed;
		attack_range= info.attack_range;
		move_speed = info.move_speed;
		cool_time= info.cool_time;
		drop_sigen = info.drop_sigen;
		stun_time= info.stun_time;
		falldown_distance = info.falldown_distance;
		splash_range= info.splash_range;
		critical_hit = info.critical_hit;
		detail = info.detail;
		leader_skill_id= info.leader_skill_id;
        attack_speed_per_sec = info.attack_speed_per_sec;
        move_speed_ui = info.move_speed_ui;

		attackPowerBuff = info.attackPowerBuff;
		sigenBuff = info.sigenBuff;
		attackSpeedBuff = info.attackSpeedBuff;
		attackRangeBuff = info.attackRangeBuff;
		moveSpeedBuff = info.moveSpeedBuff;
		cooltimeBuff = info.cooltimeBuff ;
		dropSigenBuff = info.dropSigenBuff;
		stunTimeBuff = info.stunTimeBuff;
		falldownDistanceBuff = info.falldownDistanceBuff;
		splashRangeBuff = info.splashRangeBuff;
		criticalHitBuff = info.criticalHitBuff;
		
		currentLevel_ = info.currentLevel_;
		currentLvHp = info.currentLvHp;
		currentComposeCount = info.currentComposeCount;
		currentLvAtk = info.currentLvAtk;
		currentSigen = info.currentSigen;
		receiving_leader_skill_id = info.receiving_leader_skill_id;
	}

	/**
	 * ユーザのレベルを設定して情報を完成させる。
	 */
	public void SetUserData(int level, int composeCount = 0,float statusPowerForEnemyDifficulty = 1.0f){
		currentLevel_ = level;
		currentComposeCount = composeCount;
		// Growth exponent from UnitEtcInfoMaster; 0 when grow_type was never registered.
		float growValue = UnitEtcInfoMaster.GetGrowValue(grow_type) ;
		int bonus_lv = 20;
		// Stat equals (level / (max_level+20))^growValue times the master value. For example,
		// level 30, max_level 40, growValue 2 and attack_power 1000 give (30/60)^2 = 0.25, so 250.
		// Level 0 gives 0 here and is overridden below.
		currentLvAtk = (int)(Mathf.Pow((float)currentLevel_/ (float)(max_level+bonus_lv),growValue)*attack_power);
		currentLvHp = (int)(Mathf.Pow((float)currentLevel_/ (float)(max_level+bonus_lv),growValue)*hp);

		if(composeCount > 0){
			// The compose bonus is an integer percent of the level value: 250 attack at 10%
			// becomes 250 + 25 = 275. The fractional part is truncated.
			currentLvAtk = currentLvAtk + (int)((float)currentLvAtk*Singleton<UnitInfoManager>.Instance.GetScStatusUpPercent(composeCount) * 0.01f);
			currentLvHp = currentLvHp + (int)((float)currentLvHp*Singleton<UnitInfoManager>.Instance.GetScStatusUpPercent(composeCount) *0.01f);
		}

		//敵としてキャラクタを表示するばあい、
		if(currentLevel_ == 0){
			// At level 0 the scaled and compose-boosted values are discarded in favour of the raw
			// master attack and HP.
			currentLvAtk = attack_power;
			currentLvHp = hp;
		}

		//加算されたステータスを難易度で補正
		currentLvAtk = (int)(currentLvAtk * statusPowerForEnemyDifficulty);
		currentLvHp = (int)(currentLvHp * statusPowerForEnemyDifficulty);

		//現在レベルで丸める
		int fixLevel = currentLevel_ / 10 * 10;
		Debug.Log(fixLevel);
		Debug.Log((float)fixLevel/ (float)(max_level+20));
		// Interpolates from min_sigen toward max_sigen by fixLevel / (max_level+20): with min 100,
		// max 300, fixLevel 30 and max_level 40, the result is 100 + 200*0.5 = 200.
		currentSigen = (int)(min_sigen + (max_sigen - min_sigen)*((float)fixLevel / (float)(max_level+20)));
		// Rounds to the nearest ten, with a remainder of 5 going up: 203 becomes 200, 205 becomes
		// 210 and 207 becomes 210.
		int sigenSubtract = currentSigen%10;
		currentSigen =  currentSigen - sigenSubtract;
		if(sigenSubtract >= 5 ) currentSigen = currentSigen+10;
		Debug.Log("sigen " + currentSigen);
	}

	public bool IsMasterUnit(){
		// The threshold max_level+20 is the same denominator SetUserData uses, so a master unit
		// has a level factor of at least 1.
		if(currentLevel_ >= max_level+20){
			return true;
		}
		return false;
	}

	/**
	 * Userのユニット限定の基本数値計算。レアもある。
	 */
	public void UserAbillitySetting(Define.TreasureFuncType funcType,List<int> treasureList)
	{
		/*
		 * バトルパートの初期化時にアビリティの取得をこちらで行う。
		 */
		float value = 0;
		// Each case fetches the treasure value for its own type and scales the base field in
		// place, so repeating a type compounds the increase. Types without a case leave the unit
		// unchanged. The attack_power and hp changes reach GetAttackPower and GetHP only when
		// SetUserData runs afterwards.
		switch (funcType) {
		case Define.TreasureFuncType.UNIT_ATTACK_SPEED_UP:
			value = TreasureMaster.GetFuncValuse(Define.TreasureFuncType.UNIT_ATTACK_SPEED_UP,treasureList);
			attack_speed += attack_speed * value * 0.01f;
			break;
		case Define.TreasureFuncType.UNIT_COOL_TIME_DOWN:
			value = TreasureMaster.GetFuncValuse(Define.TreasureFuncType.UNIT_COOL_TIME_DOWN,treasureList);
			// This case reduces the cool time: 10.0 with a value of 20 becomes 8.0.
			cool_time -= cool_time * value * 0.01f; //0%以上で指定する。
			break;
		case Define.TreasureFuncType.UNIT_HP_UP:
			Debug.Log(Define.TreasureFuncType.UNIT_HP_UP);
			Debug.Log(hp);
			value = TreasureMaster.GetFuncValuse(Define.TreasureFuncType.UNIT_HP_UP,treasureList);
			// The result is truncated: 1000 HP at 15 becomes 1150, while a small HP with a small
			// percent may gain nothing.
			hp += (int)(hp * value *0.01f);
			Debug.Log(hp);
			break;
		case Define.TreasureFuncType.UNIT_MOVE_SPEED_UP:
			value = TreasureMaster.GetFuncValuse(Define.TreasureFuncType.UNIT_MOVE_SPEED_UP,treasureList);
			move_speed += move_speed * value * 0.01f;
			break;
		case Define.TreasureFuncType.UNIT_POWER_UP:
			value = TreasureMaster.GetFuncValuse(Define.TreasureFuncType.UNIT_POWER_UP,treasureList);
			attack_power += (int)(attack_power * value * 0.01f);
			break;
		case Define.TreasureFuncType.UNIT_RANGE_UP:
			value = TreasureMaster.GetFuncValuse(Define.TreasureFuncType.UNIT_RANGE_UP,treasureList);
			attack_range+= attack_range * value * 0.01f;
			break;

		}
		Debug.Log(funcType);
		if(value > 0)
			Debug.Log(funcType + " " + value);
	}
	//*取得関数
	public int GetLevel(){
		return currentLevel_;
	}
	public int GetComposeCount(){
		return currentComposeCount;
	}
	public int GetAttackPower(){
		// Attack includes its buff, whereas GetHP returns the level value with no buff term.
		return currentLvAtk + attackPowerBuff;
	}
	/// <summary>
	/// Overwrites the derived level attack; an existing attackPowerBuff is kept as it was and not
	/// recomputed.
	/// </summary>
	public void SetAttackPower(int attackPower){
		currentLvAtk = attackPower;
	}
	public int GetHP(){
		return currentLvHp;
	}
	/// <summary>
	/// Sigen is the rounded level sigen plus its buff.
	/// </summary>
	public int GetSigen(){
		return currentSigen + sigenBuff;
	}
	public double GetAttackRange(){
		return attack_range + attackRangeBuff;
	}
	public double GetAttackSpeed(){
		return attack_speed + attackSpeedBuff;
	}
	public double GetMoveSpeed(){
		return move_speed + moveSpeedBuff;
	}
	public double GetCoolTime(){
		return cool_time + cooltimeBuff;
	}
	public int GetDropSigen(){
		return drop_sigen + dropSigenBuff;
	}
	public double GetStunTime(){
		return stun_time + stunTimeBuff;
	}
	public double GetFalldownDistance(){
		return falldown_distance + falldownDistanceBuff;
	}
	public double GetSplashRange(){
		return splash_range + splashRangeBuff;
	}
	public int GetCriticalHit(){
		return critical_hit + criticalHitBuff;
	}
    /// <summary>
    /// Returns only the buff delta, not the total speed.
    /// </summary>
    public double GetBuffMoveSpeed(){
        return moveSpeedBuff;
    }

	//*BUFF : 基本値からの割合そのものを指定
	public void SetBuffSigen(float buffRate){
		// Each SetBuff replaces the previous buff instead of adding to it. The rate is a fraction
		// of the current value: 0.2 on a sigen of 200 gives +40, and a negative rate gives a
		// reduction.
		sigenBuff = (int)((float)currentSigen*buffRate);
	}
	public void SetBuffAttackPower(float buffRate){
		// The buff is computed from currentLvAtk, so it depends on SetUserData having run first.
		attackPowerBuff = (int)((float)currentLvAtk*buffRate);
	}
	public void SetBuffAttackRange(float buffRate){
		attackRangeBuff = attack_range * buffRate;
	}
	public void SetBuffAttackSpeed(float buffRate){
		attackSpeedBuff = attack_speed * buffRate;
	}
	public void SetBuffMoveSpeed(float buffRate){
		moveSpeedBuff = move_speed * buffRate;
	}
	public void SetBuffCoolTime(float buffRate){
		cooltimeBuff = cool_time * buffRate;
	}
	public void SetBuffDropSigen(float buffRate){
		dropSigenBuff = (int)((float)drop_sigen * buffRate);
	}
	public void SetBuffStunTime(float buffRate){
		stunTimeBuff = stun_time * buffRate;
	}
	public void SetBuffFalldownDistance(float buffRate){
		falldownDistanceBuff = falldown_distance * buffRate;
	}
	public void SetBuffSplashRange(float buffRate){
		splashRangeBuff = splash_range * buffRate;
	}
	public void SetBuffCriticalHit(float buffRate){
		criticalHitBuff = (int)((float)critical_hit * buffRate);
	}
}
