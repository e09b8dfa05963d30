/*
 * Runs a step-numbered tutorial from a scenario table loaded from the Text/Tutorial_Scenario
 * resource. StartToStep or NextStep sets step_ and calls Process, which runs step-specific setup
 * in ExceptionBeforeAction, hides the tutorial UI, optionally stops time, and shows the UI for the
 * step's action type. A step advances on a dialogue or focus touch, on per-frame checks in Update,
 * on a scene load seen by OnLevelWasLoaded, or on a server reply handled by NetworkAction. Step
 * reports go through SendStepToServer, which allows one request in flight at a time.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルマネージャー
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
	//
	// 会話等のUI
	//

	[SerializeField]
	private	UILabel		dialogueLabel_;
	/// <summary>
	/// ExceptionBeforeAction moves this object onto a named scene object at steps 26, 27, 52, 57
	/// and 69, before that step's UI is shown.
	/// </summary>
	[SerializeField]
	private	GameObject	tempTagObject_;

	//
	// チュートリアルUI
	//
	[SerializeField]
	private GameObject	speechUI_;			// 会話UI
	[SerializeField]
	private GameObject	standByUI_;			// ストップ時のマスクUI
	[SerializeField]
	private GameObject	waitTouchUI_;		// タッチ待ち時のマスクUI
	[SerializeField]
	private GameObject	recvRewardUI_;		// 報酬受け取りUI

	// タッチ待ち時のマスクUI
	[SerializeField]
	private UITexture[]	touchMask_;			// タッチ待ち時のマスク
	[SerializeField]
	private UITexture	touchFocus_;		// タッチ待ち時のフォーカス
	[SerializeField]
	private UISprite	arrowSprite_;		// タッチ待ち時フォーカス付近の指示矢印
	
	// スキップボタン
	[SerializeField]
	private GameObject	skipButton_;		// スキップボタン

	/// <summary>
	/// At step 2 ExceptionBeforeAction aims this at the "stage1" object, and at step 32 it aims the
	/// next field at "stage2". Both use the main and "TutorialCamera" cameras, then call Following
	/// to line the element up.
	/// </summary>
	[SerializeField]
	private FloatingElement stage1ObForNuiPosition_;
	[SerializeField]
	private FloatingElement stage2ObForNuiPosition_;
	//
	// エラー処理用の変数
	//
	private GameObject tempCloneObject_;
	/// <summary>
	/// The meteo button is captured when step 36's battle scene loads, then reactivated and clicked
	/// at step 44.
	/// </summary>
	private GameObject tempCloneObject2_;
	/// <summary>
	/// Set at step 34 when none of NPC4 down to NPC1 is usable. It decides which branch step 36
	/// takes when the battle scene loads.
	/// </summary>
	private bool	bNotSelectFriend_;			// マッチング不可
	/// <summary>
	/// Lets Update at step 60 tell the wait for the combine animation object to appear apart from
	/// the wait for it to disappear.
	/// </summary>
	private bool	combineAnimationFlag_;		// 複合演出フラグ
	/// <summary>
	/// Stops a second focus touch at step 4 or 36 from sending another OnClick to the battle start
	/// button. It is cleared on entering step 36 and in Stop.
	/// </summary>
	private bool	bBattleStartFlag_;			// バトル遷移フラグ
	/// <summary>
	/// True while a progress request is waiting for its reply. SendStepToServer drops any send made
	/// in the meantime and logs a warning.
	/// </summary>
	private bool	bSendServerFlag_;	// サーバー送信フラグ

	//
	// 内部用の変数
	//
	// シナリオテキストのリスト
	private Dictionary<int, TutorialScenario>	tutorialScenarioList_;
	private bool	bStart_;			// チュートリアルスタートフラグ
	private	int		step_;				// 現在のステップ
	/// <summary>
	/// Holds the Time.time at which the current STAND_BY step began. It is set only when that step
	/// has a positive standBySec_.
	/// </summary>
	private float	standBySecTimer_;	// ストップ時の経過タイマー
	private	int		nowDialogueLine_;	// 会話の現在の行
	/// <summary>
	/// The last level index handled by OnLevelWasLoaded, used to ignore a repeated load of the same
	/// level.
	/// </summary>
	private	Define.SceneIndex	oldSceneIndex_;	// 現在のシーンインデックス

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void OnAwake()
	{
		// The manager survives scene loads, and OnLevelWasLoaded relies on this to advance steps
		// that finish by changing scene.
		DontDestroyOnLoad(gameObject);
		LoadTutorialText();
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// チュートリアルがスタートしてないのなら処理しない
		if(!bStart_)
		{
			return;
		}

		// ステップの種類ごとに毎フレームする内容があるなら、処理する。
		switch(step_)
		{
		// Here tempCloneObject_ is the battle slot mask captured at step 4. Its deactivation moves
		// the tutorial on.
		case 6:
			// 戦闘開始したら
			if(!tempCloneObject_.activeSelf)
			{
				NextStep();
			}
			break;

		case 10:
			// 魔源のアップグレードが可能になったら次のステップへ
			if(Singleton<PlayerController>.Instance.GetSigenManager().IsSigenUpgradeable())
			{
				NextStep();
			}
			break;

		// This runs in two phases on tempCloneObject_, the combine animation object captured at
		// step 59. It first waits for that object to become active, then advances once it is
		// inactive again. Without the flag, an object not yet shown would advance the step at
		// once.
		case 60:
			// 演出開始まで待機
			if(!combineAnimationFlag_)
			{
				if(tempCloneObject_.activeSelf)
				{
					combineAnimationFlag_ = true;
				}
			}
			else
			{
				// 演出が終わるのを待機
				if(!tempCloneObject_.activeSelf)
				{
					NextStep();
				}
			}
			break;
		}

		// For a timed stand-by with standBySec_ 2.5 that started at Time.time 10.0, the step
		// advances on the first frame after 12.5. A stand-by of 0 never advances here and waits
		// for some other trigger.
		if(tutorialScenarioList_[step_].actionType_ == Tutorial.ActionType.STAND_BY)
		{
			if(tutorialScenarioList_[step_].standBySec_ > 0.0f)
			{
				if(Time.time - standBySecTimer_ > tutorialScenarioList_[step_].standBySec_)
				{
					// 時間になったら次のステップへ
					NextStep();
				}
			}
		}
	}

	// シーン遷移した時に呼ばれる関数
	private void OnLevelWasLoaded(int level)
	{
		if(!bStart_)
		{
			return;
		}

		// 最後呼ばれたシーンと一緒なら弾く
		if((int)oldSceneIndex_ == level)
		{
			return;
		}
		// level is the build index of the loaded scene. Remembering it makes a repeated load of
		// the same level do nothing.
		oldSceneIndex_ = (Define.SceneIndex)level;

		// Steps here finish by reaching a given scene. Most of them check the level index and stay
		// put otherwise, while steps 2 and 32 advance on any new scene.
		switch(step_)
		{
		case 2:
			NextStep();
			break;

		case 4:
			if(level == 4)
			{
				// 上部のボタンを消しておく
				GameObject rootButtons = GameObject.FindWithTag("battleTopButtonList");
				// The top button list and the slot mask are looked up only after the level-4 scene
				// has loaded. FindWithTag finds only active objects, so the lookup comes before
				// hiding.
				rootButtons.SetActive(false);

				tempCloneObject_ = GameObject.FindGameObjectWithTag("battleSlot0Mask");
				NextStep();
			}
			break;

		case 17:
			// 1部終了したら
			if(level == 9)
			{
				// Both step 17 and step 19 report step 19 and do not advance. ReceiveProcess
				// applies the reply's rewards under the current step_.
				SendStepToServer(19);
				CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_4");
				FiveRocksUnity.FiveRocks.TrackEvent("Tutorial", "Tutorial_4", 0L);
			}
			break;

		case 19:
			// 1部終了したら
			if(level == 9)
			{
				SendStepToServer(19);
				CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_4");
				FiveRocksUnity.FiveRocks.TrackEvent("Tutorial", "Tutorial_4", 0L);
			}
			break;

		case 22:
			// 編成シーンに遷移したら
			if(level == 5)
			{
				NextStep();
			}
			break;

		case 30:
			// ロビーに戻ったら
			if(level == 3)
			{
				NextStep();
			}
			break;

		case 32:
			NextStep();
			break;

		case 36:
			// バトルシーンに遷移したら
			if(level == 4)
			{
				// Normal path: a usable friend was picked at step 34 and a meteo item is owned.
				// Both buttons are found before the top-button children are deactivated, because
				// FindWithTag skips inactive objects. They are re-enabled one at a time at steps
				// 39 and 44. Any other combination, except one meteo item with no friend, jumps
				// step_ to 47 without calling Process, so nothing new is shown and the next
				// level-9 load is handled by case 47.
				if(!bNotSelectFriend_ && Singleton<UserInfoManager>.Instance.GetItemCount(Define.SkillItemIndex.METEO) > 0)
				{
					// 上部のボタンを消しておく	
					GameObject rootButtons = GameObject.FindWithTag("battleTopButtonList");
					tempCloneObject_  = GameObject.FindWithTag("battleFriendButton");
					tempCloneObject2_ = GameObject.FindWithTag("battleMeteoButton");

					for (int i = 0; i < rootButtons.transform.childCount; ++i) 
					{
						rootButtons.transform.GetChild (i).gameObject.SetActive (false);
					}
					NextStep();
				}else{
					if(bNotSelectFriend_ && Singleton<UserInfoManager>.Instance.GetItemCount(Define.SkillItemIndex.METEO) == 1){
						//友達を見つけられなかった上で新しいエリアのチュートリアルじゃないなら
						// 上部のボタンを消しておく	
						GameObject rootButtons = GameObject.FindWithTag("battleTopButtonList");
						// With no usable friend and exactly one meteo item, only the meteo button
						// is captured.
						tempCloneObject2_ = GameObject.FindWithTag("battleMeteoButton");
						
						for (int i = 0; i < rootButtons.transform.childCount; ++i) 
						{
							rootButtons.transform.GetChild (i).gameObject.SetActive (false);
						}
						//飛ばすと一個抜けるからなんちゃってで飛ばしてます
						step_=42;
						NextStep();
					}else{
					//それ以外なら
						//終了
						step_ = 47;
					}

				}
			}
			break;

		case 47:
			// 1部終了したら
			if(level == 9)
			{
				SendStepToServer(47);
				CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_6" );
				FiveRocksUnity.FiveRocks.TrackEvent("Tutorial", "Tutorial_6", 0L);
			}
			break;

		case 50:
			// 編成シーンに遷移したら
			if(level == 5)
			{
				NextStep();
			}
			break;

		case 55:
			// 新魔石を作るシーンに遷移したら
			if(level == 7)
			{
				NextStep();
			}
			break;
		// Step 60 can also advance from Update when the combine animation ends. Whichever happens
		// first moves the tutorial to step 61.
		case 60:
			// 合成シーンに遷移したら
			if(level == 7)
			{
				NextStep();
			}
			break;

		case 67:
			// ガシャシーンに遷移したら
			if(level == 10)
			{
				NextStep();
			}
			break;

		case 70:
			// ガシャシーンに遷移したら
			if(level == 10)
			{
				NextStep();
			}
			break;
		}
	}

	/// <summary>
	/// 指定したステップから開始
	/// </summary>
	public void StartToStep(int startStep)
	{
		// startStep must be a key in the scenario table. Its ExceptionBeforeAction setup also
		// runs, just as if the step had been reached by NextStep.
		bStart_ = true;
		step_	= startStep;

		Process();
	}

	/// <summary>
	/// チュートリアルを終了させる
	/// </summary>
	public void Stop()
	{
		// Clears every per-run flag so that a later StartToStep begins fresh. step_ itself is left
		// unchanged.
		bStart_ = false;
		bNotSelectFriend_ = false;
		combineAnimationFlag_ = false;
		bBattleStartFlag_ = false;
		bSendServerFlag_ = false;
		// 各UIを非表示
		speechUI_.SetActive(false);
		waitTouchUI_.SetActive(false);
		standByUI_.SetActive(false);
		recvRewardUI_.SetActive(false);
	}

	/// <summary>
	/// 次のステップに進める
	/// </summary>
	public void NextStep()
	{
		// Once step_ reaches the scenario count, NextStep stops the tutorial instead of
		// incrementing, which keeps step_ inside the loaded ids as long as they run from one
		// without gaps.
		if(step_ >= tutorialScenarioList_.Count)
		{
			// チュートリアルを終了する
			Stop();
			return;
		}

		step_++;
		Process();
	}

	/// <summary>
	/// 処理
	/// </summary>
	private void Process()
	{
		// 処理が無効になっていたら弾く
		if(!bStart_)
		{
			return;
		}

		// 各ボタンを非表示
		ExceptionBeforeAction();
		speechUI_.SetActive(false);
		waitTouchUI_.SetActive(false);
		standByUI_.SetActive(false);
		recvRewardUI_.SetActive(false);
		
		// 時間を止める場合
		if(tutorialScenarioList_[step_].bTimeStop_)
		{
			// Stopped time is undone only by RestoreTimeScale with the same "tutorial" key. That
			// call happens when the last dialogue line or the focus is touched.
			TimeScaleController.AddTimeScale("tutorial", 0.0f);
		}

		switch(tutorialScenarioList_[step_].actionType_)
		{
		case Tutorial.ActionType.SPEECH:
			speechUI_.SetActive(true);
			// Dialogue always starts at the first line, and OnSpeechTouch steps through the rest.
			nowDialogueLine_ = 0;
			dialogueLabel_.text = tutorialScenarioList_[step_].dialogue_[nowDialogueLine_];
			break;

		// No touch ends a STAND_BY step. It ends through the timer in Update or through one of the
		// other step triggers.
		case Tutorial.ActionType.STAND_BY:
			speechUI_.SetActive(false);
			waitTouchUI_.SetActive(false);
			if(tutorialScenarioList_[step_].bMaskStandBy_)
			{
				standByUI_.SetActive(true);
			}

			if(tutorialScenarioList_[step_].standBySec_ > 0.0f)
			{
				// 停止時間セット
				standBySecTimer_ = Time.time;
			}
			break;

		case Tutorial.ActionType.WAIT_TOUCH:
			touchFocus_.gameObject.SetActive(false);
			// Focus is delayed by standBySec_ seconds, so the hole, collider and arrow are laid
			// out only when the Invoke fires. Until then only the wait-touch mask shows.
			Invoke("Focus", tutorialScenarioList_[step_].standBySec_);
			waitTouchUI_.SetActive(true);
			break;

		case Tutorial.ActionType.REWARD:
			// OnRewardOk handles the confirm, and only step 64 acts on it.
			recvRewardUI_.SetActive(true);
			break;

		case Tutorial.ActionType.END:
			// The END step reports its own number and hides all UI but does not call Stop, so
			// bStart_ stays true.
			SendStepToServer(step_);
			speechUI_.SetActive(false);
			waitTouchUI_.SetActive(false);
			standByUI_.SetActive(false);
			recvRewardUI_.SetActive(false);
			CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_end" );
			FiveRocksUnity.FiveRocks.TrackEvent("Tutorial", "Tutorial_end", 0L);
			break;
		}
	}

	//
	// コールバック関数
	//

	/// <summary>
	/// ダイアログのタッチ時のコールバック
	/// </summary>
	public void OnSpeechTouch()
	{
		// 次の行がある場合は次の行を出して終了
		if(tutorialScenarioList_[step_].dialogue_.Length - 1 > nowDialogueLine_)
		{
			nowDialogueLine_++;
			dialogueLabel_.text = tutorialScenarioList_[step_].dialogue_[nowDialogueLine_];
			return;
		}

		// 終了ならタイムストップを直し、ステップを進める
		TimeScaleController.RestoreTimeScale("tutorial");
		NextStep();
	}

	/// <summary>
	/// フォーカス時のタッチコールバック
	/// </summary>
	public void OnFocusTouch()
	{
		// Steps without a case in ExceptionAction do nothing more on this touch. Steps such as 2,
		// 22 or 30 then wait for a scene load or a server reply.
		TimeScaleController.RestoreTimeScale("tutorial");
		ExceptionAction();
	}

	/// <summary>
	/// 報酬UIのやったー時のコールバック
	/// </summary>
	public void OnRewardOk()
	{
		// Only step 64 reports to the server here. It advances later, when NetworkAction sees the
		// reply for step 64.
		switch(step_)
		{
		case 64:
			SendStepToServer(64);
			break;
		}
	}

	/// <summary>
	/// テキストデータを読み込んで保存する
	/// </summary>
	private void LoadTutorialText()
	{
		// Each line holds eleven comma-separated columns: id, action type, dialogue lines joined
		// by ';', focus tag, focus width, focus height, focus y offset, arrow direction, mask
		// flag, stand-by seconds and time-stop flag. Rows are stored under their id, and step_ is
		// used directly as that key. A short row or a bad number throws and ends the load, and a
		// repeated id makes Dictionary.Add throw.
		tutorialScenarioList_ = new Dictionary<int, TutorialScenario>();

		TextAsset asset = Resources.Load("Text/Tutorial_Scenario") as TextAsset;

		if(asset == null)
		{
			// Without the asset the table stays empty.
			CLog.Log("Tutorial Text Not Found", CLog.LEVEL.ERROR);
			return;
		}

		// 配列に格納
		string[] textList = asset.text.Split('\n');

		// データ数回記録
		for(int i = 0; i < textList.Length; i++)
		{
			if(textList[i] == string.Empty)
			{
				// Parsing stops at the first empty line. A trailing newline is therefore harmless,
				// but any rows after a blank line are never loaded.
				break;
			}

			string[] data = textList[i].Split(',');

			// 構造体にデータを入れる
			TutorialScenario scenario = new TutorialScenario();
			scenario.id_					= int.Parse(data[0]);
			scenario.actionType_			= (Tutorial.ActionType)int.Parse(data[1]);
			// Rows are split on ',', so dialogue text cannot contain a comma. ';' separates its
			// lines.
			scenario.dialogue_				= data[2].Split(';');
			scenario.focusObjectTag_		= data[3];
			scenario.focusCx_				= int.Parse(data[4]);
			scenario.focusCy_				= int.Parse(data[5]);
			scenario.focusCyOffset_			= int.Parse(data[6]);
			scenario.arrowDirection_		= (Tutorial.ArrowDirection)int.Parse(data[7]);
			// Only the value 1 means true; any other number reads as false.
			scenario.bMaskStandBy_			= (int.Parse(data[8]) == 1) ? true : false;
			scenario.standBySec_			= float.Parse(data[9]);
			scenario.bTimeStop_				= (int.Parse(data[10]) == 1) ? true : false;
			
			tutorialScenarioList_.Add(scenario.id_, scenario);
		}
	}

	/// <summary>
	/// フォーカス(タッチ待ち時の穴付きマスク)処理
	/// </summary>
	private void Focus()
	{
		// 黒塗り画像の表示
		touchFocus_.gameObject.SetActive(true);

		// 透明描画エリアのサイズ指定
		touchFocus_.width	= tutorialScenarioList_[step_].focusCx_;
		// The hole takes the row's width and height, and the BoxCollider2D is resized to match so
		// touches register over the whole hole.
		touchFocus_.height	= tutorialScenarioList_[step_].focusCy_;
        // reset collider size
        touchFocus_.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(touchFocus_.width, touchFocus_.height);

		// フォーカスしたいオブジェクトの位置を取って来る
		GameObject obj = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
		// The tagged object must be active when the delayed call runs, because FindWithTag returns
		// only active objects.
		CLog.Log("pos : " + obj.transform.position);
		touchFocus_.transform.position = obj.transform.position;

		// アンカー調整
		int x	= (int)(touchFocus_.transform.localPosition.x - touchFocus_.width / 2);
		// Converts the centre to a bottom-left rect. For example, localPosition (100, 50) with
		// width 200, height 80 and offset 10 gives x 0, y 20 and a 200 by 80 rect. Odd sizes lose
		// half a unit to integer division.
		int y	= (int)(touchFocus_.transform.localPosition.y - touchFocus_.height / 2) + tutorialScenarioList_[step_].focusCyOffset_;
		int cx	= touchFocus_.width;
		int cy	= touchFocus_.height;
		touchFocus_.SetRect(x, y, cx, cy);

		// 透明描画エリアに合わせて周りの黒い画像の大きさを調整する
		touchMask_[3].topAnchor.absolute = (int)touchFocus_.bottomAnchor.absolute;
		touchMask_[1].bottomAnchor.absolute = (int)touchFocus_.topAnchor.absolute;
		touchMask_[0].rightAnchor.absolute = (int)touchFocus_.leftAnchor.absolute;
		touchMask_[0].topAnchor.absolute = (int)touchFocus_.topAnchor.absolute;
		touchMask_[0].bottomAnchor.absolute = (int)touchFocus_.bottomAnchor.absolute;
		touchMask_[2].leftAnchor.absolute = (int)touchFocus_.rightAnchor.absolute;
		touchMask_[2].topAnchor.absolute = (int)touchFocus_.topAnchor.absolute;
		touchMask_[2].bottomAnchor.absolute = (int)touchFocus_.bottomAnchor.absolute;
		
		// 描画エリアをアンカーに合わせる
		touchFocus_.leftAnchor.absolute = (int)touchMask_[0].rightAnchor.absolute;
		touchFocus_.topAnchor.absolute = (int)touchMask_[1].bottomAnchor.absolute;
		touchFocus_.rightAnchor.absolute = (int)touchMask_[2].leftAnchor.absolute;
		touchFocus_.bottomAnchor.absolute = (int)touchMask_[3].topAnchor.absolute;
		touchFocus_.UpdateAnchors();

		// 矢印の方向調整
		if(tutorialScenarioList_[step_].arrowDirection_ == Tutorial.ArrowDirection.UP)
		{
			// 上
			touchFocus_.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
		}
		else if(tutorialScenarioList_[step_].arrowDirection_ == Tutorial.ArrowDirection.DOWN)
		{
			// 下
			touchFocus_.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 180.0f));
		}

		// フォーカスの矢印アニメーション起動
		StartArrowAnimation();
	}

	/// <summary>
	/// 矢印のアニメーションを開始させる
	/// </summary>
	private void StartArrowAnimation()
	{
		// Bobs the arrow between half the focus height and 30 units higher, with each half-cycle
		// taking half a second. It ignores the time scale so it keeps moving while tutorial time
		// is stopped. For example, a height of 80 gives y 40 to 70.
		var	tween = arrowSprite_.GetComponent<TweenPosition>();
		tween.from	= new Vector3(0.0f, touchFocus_.height / 2, 0.0f);
		tween.to	= new Vector3(0.0f, touchFocus_.height / 2 + 30, 0.0f);
		tween.ignoreTimeScale = true;
		tween.duration	= 0.5f;
		tween.style = UITweener.Style.PingPong;
		tween.PlayForward();
	}

	/// <summary>
	/// 特別なアクションがある命令で最初に呼ばれる
	/// </summary>
	private void ExceptionBeforeAction()
	{
		// Setup for the step being entered, run at the start of Process before its UI appears.
		switch(step_)
		{
		case 2:
			// 浮動的に追加。
			stage1ObForNuiPosition_.worldCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
			stage1ObForNuiPosition_.guiCamera = GameObject.Find ("TutorialCamera").GetComponent<Camera>();

			stage1ObForNuiPosition_._target = GameObject.Find ("stage1");
			stage1ObForNuiPosition_.gameObject.GetComponent<FloatingElement>().Following(); // 座標を合わせる

			break;

		case 15:
			// スキルのクールタイムをクリア
			Singleton<PlayerController>.Instance.ClearLeaderSkillCooltime();
			break;

		// Steps 26 and 27 move tempTagObject_ onto the slot that ExceptionAction later clicks by
		// the same name.
		case 26:
			tempTagObject_.transform.position = GameObject.Find("team_edit_slot_2").transform.position;
			break;

		case 27:
			tempTagObject_.transform.position = GameObject.Find("team_edit_inventory_1_2").transform.position;
			break;

		case 32:
			// 浮動的に追加。
			stage2ObForNuiPosition_.worldCamera = GameObject.FindWithTag("MainCamera").GetComponent<Camera>();
			stage2ObForNuiPosition_.guiCamera = GameObject.Find ("TutorialCamera").GetComponent<Camera>();
			
			stage2ObForNuiPosition_._target = GameObject.Find ("stage2");
			stage2ObForNuiPosition_.gameObject.GetComponent<FloatingElement>().Following(); // 座標を合わせる
			break;

		case 34:
			// ここで初期化しないと進めない時がある。
			tempCloneObject_ = null;
			bool isEnableFriend = false;
			// Searches NPC4 down to NPC1 and tags the first usable one "friendSelect";
			// ExceptionAction at step 34 then sends SelectFriend to it. If none is usable, the
			// flag is set and the step is skipped at once.
			for(int i=4; i>0 ; i--){
				tempCloneObject_ = GameObject.Find("NPC"+i);
				if(tempCloneObject_ == null){
					continue;
				}
				//使用可能なら
				if(tempCloneObject_.GetComponent<FriendScrollItem>().IsEnableUse()){
					tempCloneObject_.gameObject.tag = "friendSelect";
					isEnableFriend = true;
					break;
				}
			}
			if(isEnableFriend == false){
				bNotSelectFriend_ = true;
				NextStep();
			}
			break;

		case 36:
			// Reset here so the battle start click at step 36 can fire once.
			bBattleStartFlag_ = false;
			break;

		case 39:
			// Reactivates the friend button that was hidden when step 36's battle scene loaded,
			// before the player is asked to touch it.
			tempCloneObject_.SetActive(true);
			break;

		case 44:
			tempCloneObject2_.SetActive(true);
			break;

		case 52:
			tempTagObject_.transform.position = GameObject.Find("lobby_unit_teamIndex_0_slot_0").GetComponent<TeamEditPlayerUnitItem>().infoButton.transform.position;
			break;

		case 57:
			tempTagObject_.transform.position = GameObject.Find("combine_not_equip_unit_slot_0").transform.position;
			break;

		case 69:
			tempTagObject_.transform.position = GameObject.Find("rare_gacha_button_0").transform.position;
			break;
		}
	}

	/// <summary>
	/// 特別なアクションがある命令で最後に呼ばれる
	/// </summary>
	private void ExceptionAction()
	{
		// Runs on a focus touch. Some cases click or message their target and then advance. Others
		// (2, 4, 22, 30, 32, 36, 50, 62, 67, 69, 72) leave advancing to a scene load or a server
		// reply.
		switch(step_)
		{
		case 2:
			Singleton<GlobalSceneDataManager>.Instance.selectStage = 1;
			Singleton<GlobalSceneDataManager>.Instance.currentBattleType = Define.BattleType.STAGE;
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOBBY_SCENE);
			Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.STAGE_PUSH);
			break;

		case 4:
			// コインがあったら戦闘開始
			if(Singleton<UserInfoManager>.Instance.Heart == 0)
			{
				// With zero Heart only a dialog is shown and the step stays, so a later touch
				// retries. The flag stops a second OnClick once the battle is starting.
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "クレヨンが足りないゾ", null);
			}
			else
			{
				if(!bBattleStartFlag_)
				{
					GameObject battleStartButton = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
					battleStartButton.SendMessage("OnClick");
					waitTouchUI_.SetActive(false);
					bBattleStartFlag_ = true;
				}
			}
			break;

		case 8:
			Singleton<PlayerController>.Instance.SpawnUnit(0);
			NextStep();
			break;

		case 12:
			Singleton<PlayerController>.Instance.SigenUpgrade();
			NextStep();
			break;

		case 16:
			// リーダースキルを発動する
			Singleton<PlayerController>.Instance.ActiveLeaderSkill();
			NextStep();
			break;

		case 21:
			GameObject okButton = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			okButton.SendMessage("OnClick");
			NextStep();
			break;

		case 22:
			GameObject backStageSelectButton = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			backStageSelectButton.SendMessage("OnClick");
			break;

		case 24:
			GameObject decideButton = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			decideButton.SendMessage("OnClick");
			NextStep();
			break;

		case 26:
			GameObject slot = GameObject.Find("team_edit_slot_2");
			slot.SendMessage("OnCharacterClick");
			NextStep();
			break;

		case 27:
			GameObject inventorySlot = GameObject.Find("team_edit_inventory_1_2");
			inventorySlot.SendMessage("OnClick");
			NextStep();
			break;

		case 29:
			GameObject closeButton = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			// Sends ClosePanel to the target of the button's first onClick delegate, so the button
			// needs at least one onClick entry.
			closeButton.GetComponent<UIButton>().onClick[0].target.SendMessage("ClosePanel");
			NextStep();
			break;

		case 30:
			// Advances later through the level-3 load. The server reply separately clicks the
			// focus target, and ReceiveProcess stores item rewards for step 30.
			SendStepToServer(30);
			CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_5" );
			FiveRocksUnity.FiveRocks.TrackEvent("Tutorial", "Tutorial_5", 0L);
			break;

		case 32:
			Singleton<GlobalSceneDataManager>.Instance.selectStage = 2;
			Singleton<GlobalSceneDataManager>.Instance.currentBattleType = Define.BattleType.STAGE;
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOBBY_SCENE);
			Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DEFAULT_TAB);
			break;
			
		case 34:
			tempCloneObject_.SendMessage("SelectFriend");
			NextStep();
			break;

		case 36:
			// コインがあったら戦闘開始
			if(Singleton<UserInfoManager>.Instance.Heart == 0)
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "クレヨンが足りないゾ", null);
			}
			else
			{
				if(!bBattleStartFlag_)
				{
					GameObject battleStartButton = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
					battleStartButton.SendMessage("OnClick");
					waitTouchUI_.SetActive(false);
					bBattleStartFlag_ = true;
				}
			}
			break;

		case 39:
			tempCloneObject_.SendMessage("OnClick");
			NextStep();
			break;

		case 44:
			tempCloneObject2_.SendMessage("OnClick");
			NextStep();
			break;

		case 49:
			GameObject nextFriend = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			nextFriend.SendMessage("OnClick");
			NextStep();
			break;

		case 50:
			GameObject backStageSelectButton2 = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			backStageSelectButton2.SendMessage("OnClick");
			break;

		case 52:
			//その場で選択する
			GameObject unitSelect = GameObject.Find("lobby_unit_teamIndex_0_slot_0");
			unitSelect.SendMessage("OnUnitInfoClick");
			GameObject unitInfoPanel = Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg");
			// The root layer is set here because ChangeLayersRecursively changes only descendants.
			unitInfoPanel.layer = LayerMask.NameToLayer( "TutorialUI" );
			ChangeLayersRecursively(unitInfoPanel.transform, "TutorialUI" );
			NextStep();
			break;

		case 54:
			GameObject unitInfoPanel2 = Singleton<DialogManager>.Instance.GetDialog("UnitInfoPanelDlg");
			unitInfoPanel2.GetComponent<UnitInfoPanel>().CombineUnit();
			NextStep();
			break;

		case 57:
			//合成するキャラを選択する。
			GameObject.Find("combine_not_equip_unit_slot_0").SendMessage("OnClick");
			NextStep();
			break;

		case 59:
			//完全なオートで合成する。
			GameObject.Find("MainPanel").GetComponent<CombineUnitMainPanel>().Combine();
			// The combine animation object becomes the object that Update watches at step 60.
			tempCloneObject_ = GameObject.Find("CombineUnitSceneManager").GetComponent<CombineUnitSceneManager>().combineAnimationController.gameObject;

			NextStep();
			break;

		case 62:
			SendStepToServer(62);
			CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_7" );
			FiveRocksUnity.FiveRocks.TrackEvent("Tutorial", "Tutorial_7", 0L);
			break;

		case 66:
			GameObject confirmCloseButton = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			confirmCloseButton.SendMessage("OnClick");
			NextStep();
			break;

		case 67:
			GameObject rareGachaBackButton = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			rareGachaBackButton.SendMessage("OnClick");
			break;

		case 69:
			// The gacha purchase happens only after the server accepts step 69, in NetworkAction.
			SendStepToServer(69);
			break;
		case 72:
			SendStepToServer(72);
			break;
		}
	}

	private void ChangeLayersRecursively(Transform tran, string name)
	{
		// Works depth-first: each child is set, then its own children, down the whole hierarchy.
		for ( int i = 0; i < tran.childCount; i ++ ) {
			tran.GetChild(i).gameObject.layer = LayerMask.NameToLayer(name);
			
			ChangeLayersRecursively(tran.GetChild(i), name);	//	再帰処理
		}
	}

	/// <summary>
	/// 特別なアクションがある命令でサーバーからのレスポンスを受け取った後に呼ばれる
	/// </summary>
	private void NetworkAction(int step)
	{
		// Switches on the step the server returned, not on step_. Case 30 still reads step_ to
		// find its tag.
		switch(step)
		{
		case 30:
			// ドロップで手紙がとれる予定
			GameObject nextFriend = GameObject.FindWithTag(tutorialScenarioList_[step_].focusObjectTag_);
			nextFriend.SendMessage("OnClick");
			break;


		case 62:
			// ロビーへ戻る
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE, false);
			break;

		case 64:
			NextStep();
			break;

		case 69:
			GameObject gachaShop = GameObject.Find("MainPanel");
			GameObject gachaButton = GameObject.Find("rare_gacha_button_0");
			gachaShop.GetComponent<GachaShopMainPanel>().OnDirectBuyGachaClickButton(gachaButton.GetComponent<GachaBuyButton>());
			CLog.Log("FiveRocksUnity.FiveRocks : Tutorial_8" );
			FiveRocksUnity.FiveRocks.TrackEvent("Tutorial", "Tutorial_8", 0L);
			NextStep();
			break;

		case 72:
			// ロビーへ戻る
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE, false);
			break;
		}
	}

	/// <summary>
	/// ステップをサーバーに送る。固有命令
	/// </summary>
	private void SendStepToServer(int step)
	{
		// A second report while one is in flight is dropped, not queued.
		if(bSendServerFlag_)
		{
			CLog.Log("TutorialManager - ReSend Step Server", CLog.LEVEL.WARNING);
			return;
		}

		bSendServerFlag_ = true;

		APIProgressTutorialStepReq req = new APIProgressTutorialStepReq();
		req.step = step;
		
		NetworkProcesser.SendProcess("progress_tutorial_step/", req, ResponsProgressTutorialStep);
	}

	/// <summary>
	/// ステップをサーバーに送るレスポンス受け取り関数
	/// </summary>
	private void ResponsProgressTutorialStep(WWW respons)
	{
		// Cleared before handling so that a report triggered by NetworkAction's follow-up steps is
		// not dropped.
		bSendServerFlag_ = false;
		
		APIProgressTutorialStepRes recvData = NetworkProcesser.RecvProcess<APIProgressTutorialStepRes>( respons, new ResponseCode[]{ ResponseCode.ALREADY_TUTORIAL_REWARD } );
		// ALREADY_TUTORIAL_REWARD is passed to RecvProcess as an accepted code. On that result
		// nothing is stored and no follow-up runs, and any other non-OK result also does nothing
		// here.
		if(recvData.result == (int)ResponseCode.OK)
		{
			// 保存
			Singleton<UserInfoManager>.Instance.TutorialStep = recvData.field[0].step;

			// 報酬を保存
			if(recvData.field[0].reward != null)
			{
				// Each reward goes to ReceiveProcess, which decides how to store it by the
				// client's step_.
				for ( int i = 0; i < recvData.field[0].reward.Count; i ++ )
				{
					ReceiveProcess( recvData.field[0].reward[i] );
				}
			}
			
			// 各ネットワーク関係の後処理
			NetworkAction(recvData.field[0].step);
		}
		else if(recvData.result == (int)ResponseCode.ALREADY_TUTORIAL_REWARD)
		{
			// 特にアラート出さずに進める
		}
	}

	private void ReceiveProcess(NetworkCommClass.Reward reward)
	{
		// Keyed by the client's step_ when the reply arrives. Steps 17, 19 and 47 add units, step
		// 30 sets an item count, and step 64 sets the free seal value; other steps ignore rewards.
		switch(step_)
		{
		case 17:
		case 19:
			Singleton<UserInfoManager>.Instance.AddUnit(new PlayerUnitData(reward.id, reward.unit_id, 0, reward.level, 0), true);
			break;

		case 30:
			Singleton<UserInfoManager>.Instance.SetItemsUser((Define.SkillItemIndex)reward.item_id, reward.count);
			break;
	
		case 47:
			Singleton<UserInfoManager>.Instance.AddUnit(new PlayerUnitData(reward.id, reward.unit_id, 0, reward.level, 0), true);
			break;

		case 64:
			Singleton<UserInfoManager>.Instance.FreeSeal = reward.android_seal_free;
			break;
		}
	}


	/// <summary>
	/// スキップ処理
	/// </summary>
	public void Skip()
	{
		
	}
}

/// <summary>
/// チュートリアルの構造体。
/// </summary>
public class TutorialScenario
{
	public int						id_;				// 命令のID
	public Tutorial.ActionType		actionType_;		// 行動の種類
	public string[]					dialogue_;			// 表示するセリフ
	public string					focusObjectTag_;	// フォーカスしたいオブジェクトのタグ
	public int						focusCx_;			// フォーカスUIの横幅
	public int						focusCy_;			// フォーカスUIの縦幅
	public int						focusCyOffset_;		// フォーカスUIの縦位置のオフセット
	public Tutorial.ArrowDirection	arrowDirection_;	// 矢印の向き
	public bool						bMaskStandBy_;		// 停止時にマスク処理をするかどうか
	public float					standBySec_;		// 停止時間
	public bool						bTimeStop_;			// 時間を止めるかどうか
}
