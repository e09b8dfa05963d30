/*
 * Drives one stage button on the stage map: InitButton shows clear-grade marks, picks sprite and
 * glow by stage state, and stores the stage id and unlock flag. Touch handlers tell a tap from a
 * drag, and a tap on an unlocked stage, while the camera flag allows it, records the stage and
 * loads the battle lobby scene. StagesMapManager creates these buttons and later finds them by
 * idStage_.
 */
using UnityEngine;
using DaikonForge.Tween;

public class StageIconController : MonoBehaviour {

	/// <summary>
	/// SetStageState indexes 0 to 5: NORMAL uses 0 unlocked, 1 locked, 2 current; BOSS uses 3
	/// unlocked, 4 locked, 5 current.
	/// </summary>
	[SerializeField] private Sprite[] spriteReference_;
	[SerializeField] private GameObject eventGameObject_;

	[SerializeField] private Animator animator;

	private SpriteRenderer spriteRender_;

	private float countMovement;

	public System.Collections.Generic.List<string> friendsList {get;set;}

	public int idStage_{get;set;}

	public StageStateMaster.State buttonState_{get;set;}

	public bool isUnLocked_{get;set;}

	public bool isStageSelected_{get;set;}

	Vector2 touchPos_;

	bool bTouchMove_;

	//音符番号
	public UnitySpriteNumberUtil stagenumberUtil;
	//光演出
	public GameObject normalLight;
	public GameObject bossLight;


	/*!
 	 * \brief Initialize the button basic information.
 	 * \param id＝ステージｉｄ number is number, st is the state of the stage and Unlock the condition
 	 * \return nothing
 	 */
	public void InitButton(int id, StageStateMaster.State state, bool unlocked) {

		//光を非表示に
		normalLight.SetActive(false);
		bossLight.SetActive(false);

		//名前を変更
		this.gameObject.name = "stage" + id;

		//クリア誘導の表示切り替え

		Transform transform = this.transform.FindChild("clear_grade");

		// The local transform here is the clear_grade child, not this object's own; every mark
		// starts hidden before the right ones are shown.
		for(int i = 0; i < transform.childCount; i++){
			transform.GetChild(i).gameObject.SetActive( false );
		}

		//ゲット記録
		Define.BattleDifficulty clear = UserInfoManager.Instance.GetStageClearInfo(id);

		// Marks accumulate with difficulty: NORMAL shows "1", HARD shows "1" and "2", VERY_HARD
		// all three; any other value leaves them all hidden.
		switch( clear ){
			case Define.BattleDifficulty.NORMAL:
				transform.FindChild("1").gameObject.SetActive( true );
				break;
			case Define.BattleDifficulty.HARD:
				transform.FindChild("1").gameObject.SetActive( true );
				transform.FindChild("2").gameObject.SetActive( true );
				break;
			case Define.BattleDifficulty.VERY_HARD:
				transform.FindChild("1").gameObject.SetActive( true );
				transform.FindChild("2").gameObject.SetActive( true );
				transform.FindChild("3").gameObject.SetActive( true );
				break;
		}



		//通信用リストの初期化
		this.friendsList = new System.Collections.Generic.List<string>();

		//ステージ情報登録
		idStage_ = id;
		isUnLocked_ = unlocked;

		// Runs last because SetStageState reads idStage_ and isUnLocked_, set just above.
		SetStageState(state);
	}

	private void SetStageState(StageStateMaster.State state) {
		buttonState_ = state;
		switch (buttonState_) {
		case StageStateMaster.State.NORMAL:
			// The current stage takes priority over the unlock flag and gets a looping glow: alpha
			// tweens to 0.7 over one second and ping-pongs.
			if(UserInfoManager.Instance.CurrentStage == idStage_){
				this.gameObject.GetComponent<SpriteRenderer>().sprite = spriteReference_[2];

				//光演出表示
				normalLight.SetActive(true);
				normalLight.GetComponent<SpriteRenderer>().TweenAlpha()
					.SetEndValue(0.7f)
						.SetDuration(1.0f)
						.SetEasing(TweenEasingFunctions.Bounce)
						.SetLoopType(TweenLoopType.PingPong)
						.Play();

			}
			else if(isUnLocked_)
					this.gameObject.GetComponent<SpriteRenderer>().sprite = spriteReference_[0];
			else
				this.gameObject.GetComponent<SpriteRenderer>().sprite = spriteReference_[1];

			// Only unlocked NORMAL stages get a number; BOSS stages never call InitNumber.
			if(isUnLocked_ == true){
				stagenumberUtil.InitNumber(idStage_, "Background",1);
			}

			break;
		case StageStateMaster.State.BOSS:
			if(UserInfoManager.Instance.CurrentStage == idStage_){
				bossLight.SetActive(true);
				this.gameObject.GetComponent<SpriteRenderer>().sprite = spriteReference_[5];
				//光演出
				bossLight.GetComponent<SpriteRenderer>().TweenAlpha()
					.SetEndValue(0.7f)
						.SetDuration(1.0f)
						.SetEasing(TweenEasingFunctions.Bounce)
						.SetLoopType(TweenLoopType.PingPong)
						.Play();

			}
			else if(isUnLocked_)
					this.gameObject.GetComponent<SpriteRenderer>().sprite = spriteReference_[3];
			else
				this.gameObject.GetComponent<SpriteRenderer>().sprite = spriteReference_[4];
			break;

		// Any other state keeps the prefab's sprite and shows no glow.
		default:
			break;
		}
	}

	#region touch event
	private void OnMouseDown(){
		if (Input.touchCount == 1)
		{
			// Only a single-finger touch records a start point; otherwise touchPos_ keeps its
			// previous value.
			touchPos_ = Input.touches[0].position;
		}

		bTouchMove_ = false;
		
	}
	private void OnMouseDrag(){
		
		Vector2 touchPosNow = new Vector2();
		
		int tmpXpos = 0;
		int tmpYpos = 0;
		if (Input.touchCount == 1)
		{
			touchPosNow = Input.touches[0].position;
		}

		// Distance is the sum of the truncated x and y differences: moving 15 by 10 pixels gives
		// 25, over 20, so the press counts as a drag.
		tmpXpos = (int)Mathf.Abs(touchPos_.x - touchPosNow.x);
		tmpYpos = (int)Mathf.Abs(touchPos_.y - touchPosNow.y);
		
		if ((tmpXpos+tmpYpos) > 20)
		{
			bTouchMove_ = true;
		}
	}

	/// <summary>
	/// Unity calls this only when the press is released over the same collider; a drag in between
	/// suppresses the action.
	/// </summary>
	private void OnMouseUpAsButton(){
		//ドラッグしていないとき
		if(!bTouchMove_)
		{
			ActionsToDo();
		}

	}
	#endregion

	private void ActionsToDo() {
		// Found by name on each tap, so an object called CameraController with that component must
		// exist or this throws.
		CameraController cameraController = GameObject.Find("CameraController").GetComponent<CameraController>();


		// stopForceMovement_ is written by TouchPanelController from its press state; when it is
		// false neither branch runs and the tap does nothing, while locked stages only get the
		// error sound.
		if (isUnLocked_ && cameraController.stopForceMovement_) {//アンロック＆背景がドラッグされていないとき（背景停止中）

			animator.Play ("touchStage");

			GlobalSceneDataManager.Instance.selectStage = idStage_;
			//戦闘画面へ
			GlobalSceneDataManager.Instance.currentBattleType = Define.BattleType.STAGE;
			SceneManager.Instance.LoadScene (Define.SceneIndex.BATTLE_LOBBY_SCENE, true, 0.3f, 0.0f);


			SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.STAGE_PUSH);

		} 
		else if(cameraController.stopForceMovement_){

			//再生
			SoundManager.Instance.PlayEffect(SoundManager.EFFECT_INDEX.STAGE_ERROR);
			
		}
	}

	//完全制覇演出
	public void PlayCompleteStageEffect(){
		// Only plays the clearStage animation state; no stage data changes here.
		animator.Play ("clearStage");
	}
}
