/*
 * Drives a slider that shows progress through the current level of an experience table. Entry L of
 * the table is the total experience needed to leave level L, and the level is the first index
 * whose entry exceeds the current experience. SetTable must be called first, and SetMaxLevel can
 * optionally cap the level. SetExp jumps the bar straight to a value. AddExpWithAnimation works
 * out how far the bar must travel, counting each whole level as 1.0, and hands that distance to
 * the ProgressAnimation coroutine, which fires per-level callbacks. SkipAddExpAnimation stops that
 * coroutine and jumps to the final state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーの経験値用プログレスバー
/// 
/// expTable_:呼び出す前にかならず経験値テーブルを設定してください
/// </summary>
public class ExperienceProgressBar : MonoBehaviour {
	// レベルアップコールバック
	public delegate void callbackFunc( int level );
	/// <summary>
	/// Kept in fields because the coroutine and SkipAddExpAnimation call them after
	/// AddExpWithAnimation has returned; each call to AddExpWithAnimation replaces both.
	/// </summary>
	callbackFunc levelupCallback_ = null;
	callbackFunc addExpCompleteCallback_ = null;
	
	UISlider uiProgressBar_ = null;			// プログレスバー
	List<int> expTable_ = null;				// 経験値テーブル
	int nowExp_;							// 現在経験値
	/// <summary>
	/// Zero means no cap; otherwise it is used as an index into the table, so it must be less than
	/// the table count.
	/// </summary>
	int maxLevel_;							// 最大レベル
	/// <summary>
	/// Level when the animation started; callbacks report this plus the number of bars filled.
	/// </summary>
	int levelAniBefore_;					// アニメーション開始前のレベル
	bool bPlayingAnimation_;				// アニメーション中フラグ
	
	void Start(){
		FindSlider();
	}
	
	/// 経験値テーブルを設定
	public void SetTable( List<int> table ){
		expTable_ = table;
	}
	
	/// 最大レベルを指定
	public void SetMaxLevel( int level ){
		maxLevel_ = level;
	}
	
	/// プログレスバーの値を超えるようなレベルアップにも対応する場合は
	/// AddExpWithAnimationを使用してください
	public void SetExp(int exp)
	{
		if( expTable_ == null ){
			CLog.Log("ExperienceProgressBar - SetExp : Table Not Set", CLog.LEVEL.WARNING);
			return;
		}
		
		// The slider is looked up again here in case SetExp runs before Start.
		if( uiProgressBar_ == null && FindSlider() == false ){
			CLog.Log("ExperienceProgressBar - SetExp : Not found Slider", CLog.LEVEL.WARNING);
			return;
		}

		nowExp_ = exp;
		
		// With maxLevel_ 2 and table {0,100,250,450}, exp is capped at 250, which GetLevel reads
		// as level 3, above the cap, so the bar is shown empty below.
		if( maxLevel_ != 0 ){
			if( nowExp_ > expTable_[maxLevel_] )
				nowExp_ = expTable_[maxLevel_];
		}
		
		if( nowExp_ > expTable_[expTable_.Count - 1] )
			nowExp_ = expTable_[expTable_.Count - 1];
		
		int nowLevel = GetLevel();
		if( nowLevel == 0 ){
			CLog.Log("ExperienceProgressBar - SetExp : Level Error", CLog.LEVEL.WARNING);
			return;
		}
		
		if( IsMaxLevel() ){
			uiProgressBar_.value = 0f;
			return;
		}
		
		int expBefore = expTable_[nowLevel - 1];
		int expNext = expTable_[nowLevel];
		
		// For table {0,100,250,450} and 120 exp the level is 2, so the bar shows
		// (120-100)/(250-100), about 0.13.
		uiProgressBar_.value = (float)(nowExp_ - expBefore) / (float)(expNext - expBefore);
	}
	
	/// プログレスバーの値を超えるようなレベルアップにも対応する場合
	/// レベルアップするごとに経験値が追加された瞬間レベルでコールバック
	/// addExp : 追加経験値
	/// levelupCallback : レベルアップコールバック
	/// completeCallback : アニメーション完了コールバック
	public void AddExpWithAnimation(int addExp, callbackFunc levelupCallback = null, callbackFunc completeCallback = null)
	{
		levelupCallback_ = levelupCallback;
		addExpCompleteCallback_ = completeCallback;
		
		int nowLevel = GetLevel();
		int nowExp = nowExp_;
		if( nowLevel == 0 ){
			CLog.Log("ExperienceProgressBar - SetExp : Level Error", CLog.LEVEL.WARNING);
			return;
		}
		
		levelAniBefore_ = nowLevel;
		
		if( IsMaxLevel() ){
			// At max level the coroutine still starts, with zero distance, so the complete
			// callback fires at once.
			StartCoroutine("ProgressAnimation", 0f);
			return;
		}
		
		// Example with table {0,100,250,450}, 80 exp and 200 added: level 1 fills 20/100 = 0.2,
		// level 2 fills 150/150 = 1.0, and 30/200 = 0.15 is left in level 3, giving 1.35. Starting
		// from a bar of 0.8, that crosses 1 twice and ends at 0.15 with nowExp_ 280.
		float plusValue = 0f;
		while(true){
			int tmp_exp_before = expTable_[nowLevel - 1];
			int tmp_exp_next = expTable_[nowLevel];
			
			// レベルアップ
			if( nowExp + addExp >= tmp_exp_next ){
				nowLevel+=1;
				int sub_exp = tmp_exp_next - nowExp;
				nowExp += sub_exp;
				addExp -= sub_exp;
				
				plusValue += ((float)sub_exp / (float)(tmp_exp_next - tmp_exp_before));
			}
			// 現在レベルに留まる
			else{
				plusValue += ((float)addExp / (float)(tmp_exp_next - tmp_exp_before));
				nowExp_ = nowExp + addExp;
				break;
			}
			
			// 最大レベル到達中断予防
			if( maxLevel_ != 0 ){
				if( nowLevel > maxLevel_ ){
					nowExp_ = expTable_[maxLevel_];
					break;
				}
			}
			// 経験値最大到達中断予防
			if( nowExp >= expTable_[expTable_.Count - 1] ){
				nowExp_ = expTable_[expTable_.Count - 1];
				break;
			}
		}
		
		StartCoroutine("ProgressAnimation", plusValue);
	}
	
	/// 経験値アニメーションのスキップ処理
	public void SkipAddExpAnimation(){
		if( !bPlayingAnimation_ )
			return;
		
		// Stopping by name works because the coroutine was started with its name string.
		StopCoroutine("ProgressAnimation");
		bPlayingAnimation_ = false;
		SetExp(nowExp_);
		
		// Skipping fires the level-up callback once with the final level, not once per level
		// gained.
		if( GetLevel() - levelAniBefore_ > 0 ){
			if( levelupCallback_ != null )
				levelupCallback_(GetLevel());
		}
		
		if( addExpCompleteCallback_ != null )
			addExpCompleteCallback_(GetLevel());
	}
	
	/// 単純に経験値を追加
	public void AddExp(int addExp)
	{
		SetExp(nowExp_ + addExp);
	}
	
	/// 現在のレベルを返す
	public int GetLevel(){
		if( expTable_ == null ){
			CLog.Log("ExperienceProgressBar - GetLevel : Table Not Set", CLog.LEVEL.WARNING);
			return 0;
		}
		
		int nowLevel = 0;
		
		for( int id=0; id < expTable_.Count; id++ ){
			if( expTable_[id] > nowExp_){
				nowLevel = id;
				break;
			}
		}
		
		// Experience below the first entry leaves the level at 0, which callers treat as an error;
		// at or above the last entry the level becomes the table count.
		if( nowExp_ >= expTable_[expTable_.Count - 1] )
			nowLevel = expTable_.Count;
		
		return nowLevel;
	}
	
	/// 最大レベルに到達しているかどうかを返す
	public bool IsMaxLevel(){
		int nowLevel = GetLevel();
		
		if( maxLevel_ != 0 ){
			if( nowLevel > maxLevel_ )
				return true;
		}
		else{
			if( nowLevel == expTable_.Count )
				return true;
		}
		
		return false;
	}
	
	/// アニメーション中かどうか
	public bool IsPlayingAnimation(){
		return bPlayingAnimation_;
	}
	
	/// プログレスバーオブジェクトを探す
	bool FindSlider(){
		uiProgressBar_ = GetComponent<UISlider>();
		if( uiProgressBar_ == null )
			return false;
		
		return true;
	}
	
	/// プログレスバーの値を返す
	public float GetProgressBarValue(){
		if( uiProgressBar_ == null )
			return 0f;
		
		return uiProgressBar_.value;
	}
	
	// プログレスバーをアニメーション
	IEnumerator ProgressAnimation(float plusValue){
		bPlayingAnimation_ = true;
		
		int levelupCount = 0;
		
		while( plusValue > 0f ){
			float progressVal = uiProgressBar_.value;
			
			// Advances 0.02 every 0.01 s, so one full level takes about 50 steps, with the last
			// step shortened to the remainder.
			float tVal = 0.02f;	// インクリメント値
			if( plusValue - 0.02f < 0f ){
				tVal = plusValue;
			}
			
			progressVal += tVal;
			plusValue -= tVal;
			
			// Rounding to 0.001 before the compare lets a sum such as 0.9999 from repeated 0.02
			// steps count as a full bar; the part above 1 is kept for the next level.
			if( Mathf.Round(progressVal / 0.001f) * 0.001f >= 1f ){
				progressVal -= 1f;
				levelupCount++;
				
				if( levelupCallback_ != null )
					levelupCallback_(levelAniBefore_ + levelupCount);
			}
			
			uiProgressBar_.value = progressVal;
			
			yield return new WaitForSeconds (0.01f);
		}
		
		if( addExpCompleteCallback_ != null )
			addExpCompleteCallback_(levelAniBefore_ + levelupCount);
		
		bPlayingAnimation_ = false;
	}
}
