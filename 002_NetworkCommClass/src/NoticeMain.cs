/*
 * Runs the post-login sequence as a chain of steps: daily bonus check, the weekly bonus panel,
 * monthly ticket reward, special login rewards, then notices, and finally loads the lobby. Each
 * step sends a request through NetworkProcesser. Its response handler either shows UI whose
 * callback advances step_, or advances step_ itself and calls NowStepProc. Each step starts from
 * the previous step's response or dialog callback, so step_ is the shared state that records where
 * the chain stands. stepProcFunc_ is indexed by STEP, so its order must match the enum;
 * MAX_STEP_COUNT has no entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class NoticeMain : MonoBehaviour {
	private class ParticularReward{
		public int reward_count;
		public string message;
		public string reward_type;
		public int reward_id;
	}

	private enum STEP{
		REQUEST_DAILY_BONUS = 0,
		REQUEST_DAILY_BONUS_LIST,
		REQUEST_MONTHLY_REWARD,
		REQUEST_PARTICULARLOGIN_REWARD,

		SHOW_NOTICE,

		MAX_STEP_COUNT
	};

	private const int WEEK = 7;

	private delegate void StepProcFunc();
	private StepProcFunc[] stepProcFunc_;

	[SerializeField]
	private GameObject dailyBonusUI_;

	[SerializeField]
	private GameObject noticeUI_;

	/// <summary>
	/// One flag per day of the week, true where the server reports that day's reward as granted.
	/// </summary>
	private bool[] bGetDailyBonus_;

	/// <summary>
	/// Index of the day to award now, passed to DailyBonusPanel; it is never set when the first day
	/// is not granted.
	/// </summary>
	private int getIndex_;

	private STEP step_;

	private List<ParticularReward> particularRewardList_;

	void Awake () {
		step_ = STEP.REQUEST_DAILY_BONUS;

		// Entries follow STEP's order; reordering either one sends steps to the wrong handler.
		stepProcFunc_ = new StepProcFunc[]{RequestDailyBonus,
										   ReqeustDailyBonusList,
										   RequestMonthlyReward,
										   RequestParticularLoginReward,
										   ShowNextNotice};

		particularRewardList_ = new List<ParticularReward>();
	}

	void Start(){
		bGetDailyBonus_ = new bool[WEEK];

		NowStepProc();
	}
	
	private void NowStepProc(){
		stepProcFunc_[(int)step_]();
	}

	private void RequestDailyBonus(){
		APIPlayerDailyBonusReq req = new APIPlayerDailyBonusReq();

		NetworkProcesser.SendProcess("player_daily_bonus/", req, ResponsDailyBonus, false);
	}

	private void ResponsDailyBonus(WWW respons){
		ResponseCode[] allowErrorCode = new ResponseCode[]{ResponseCode.ALREADY_DAILY_BONUS};
		APIPlayerDailyBonusRes res = NetworkProcesser.RecvProcess<APIPlayerDailyBonusRes>(respons, allowErrorCode, true, true);
		if(res.result == 0){
			bGetDailyBonus_[0] = res.field[0].reward_1 > 0 ? true : false;
			bGetDailyBonus_[1] = res.field[0].reward_2 > 0 ? true : false;
			bGetDailyBonus_[2] = res.field[0].reward_3 > 0 ? true : false;
			bGetDailyBonus_[3] = res.field[0].reward_4 > 0 ? true : false;
			bGetDailyBonus_[4] = res.field[0].reward_5 > 0 ? true : false;
			bGetDailyBonus_[5] = res.field[0].reward_6 > 0 ? true : false;
			bGetDailyBonus_[6] = res.field[0].reward_7 > 0 ? true : false;

			// Finds the last day in the leading run of granted days: flags true, true, true,
			// false, ... give getIndex_ 2, and a false on the first day leaves it unchanged.
			for(int i = 0; i < bGetDailyBonus_.Length; ++i){
				if(!bGetDailyBonus_[i]){
					break;
				}
				getIndex_ = i;
			}

			step_++;
			NowStepProc();
		}else if(res.result == (int)ResponseCode.ALREADY_DAILY_BONUS){
			// ログインバッチを受ける前はデイリーボーナスは１回も受けていないはずなのでバッチ時間を過ぎてなかったら飛ぶ
			step_ = STEP.REQUEST_MONTHLY_REWARD;
			NowStepProc();
		}
	}

	private void ReqeustDailyBonusList(){
		APIDailyBonusAllReq req = new APIDailyBonusAllReq();
		
		NetworkProcesser.SendProcess("daily_bonus_all/", req, ResponsDailyBonusAll, false);
	}

	private void ResponsDailyBonusAll(WWW respons){
		APIDailyBonusAllRes res = NetworkProcesser.RecvProcess<APIDailyBonusAllRes>(respons, null, true, true);
		if(res.result == 0){
			// Builds the seven days' rewards in day order, matching the cells DailyBonusPanel
			// creates.
			List<DailyBonusItem> itemList = new List<DailyBonusItem>();
			
			DailyBonusItem item = new DailyBonusItem();
			item.id_ = res.field[0].reward_id_1;
			item.count_ = res.field[0].reward_count_1;
			item.itemType_ = res.field[0].reward_type_1;
			itemList.Add(item);
			
			item = new DailyBonusItem();
			item.id_ = res.field[0].reward_id_2;
			item.count_ = res.field[0].reward_count_2;
			item.itemType_ = res.field[0].reward_type_2;
			itemList.Add(item);
			
			item = new DailyBonusItem();
			item.id_ = res.field[0].reward_id_3;
			item.count_ = res.field[0].reward_count_3;
			item.itemType_ = res.field[0].reward_type_3;
			itemList.Add(item);
			
			item = new DailyBonusItem();
			item.id_ = res.field[0].reward_id_4;
			item.count_ = res.field[0].reward_count_4;
			item.itemType_ = res.field[0].reward_type_4;
			itemList.Add(item);
			
			item = new DailyBonusItem();
			item.id_ = res.field[0].reward_id_5;
			item.count_ = res.field[0].reward_count_5;
			item.itemType_ = res.field[0].reward_type_5;
			itemList.Add(item);
			
			item = new DailyBonusItem();
			item.id_ = res.field[0].reward_id_6;
			item.count_ = res.field[0].reward_count_6;
			item.itemType_ = res.field[0].reward_type_6;
			itemList.Add(item);
			
			item = new DailyBonusItem();
			item.id_ = res.field[0].reward_id_7;
			item.count_ = res.field[0].reward_count_7;
			item.itemType_ = res.field[0].reward_type_7;
			itemList.Add(item);

			// デイリーボーナス消滅時間(日数)
			float remainDay = res.field[0].remaining_time / 60L / 60L / 24L;
			// remaining_time is in seconds and is reduced to whole days, so 200000 seconds gives
			// 2.
			dailyBonusUI_.GetComponent<DailyBonusPanel>().SetRemindDay((int)remainDay);

			// The chain continues from DailyPanelEvent when the player clicks the panel.
			dailyBonusUI_.GetComponent<DailyBonusPanel>().ShowPanel(itemList, getIndex_, DailyPanelEvent);
		}
	}

	private void RequestMonthlyReward(){
		APIMonthlyTicketRewardReq req = new APIMonthlyTicketRewardReq();

		NetworkProcesser.SendProcess("monthly_ticket_reward/", req, ResponsMonthlyTicketReward, false);
	}

	private void ResponsMonthlyTicketReward(WWW respons){
		ResponseCode[] allowErrorCode = new ResponseCode[]{ResponseCode.EXPIRED_MONTHLY_TICKET, ResponseCode.ALREADY_GIVEN_MONTHLY};
		APIMonthlyTicketRewardRes res = NetworkProcesser.RecvProcess<APIMonthlyTicketRewardRes>(respons, allowErrorCode, true, true);
		// A granted reward waits for the dialog's Ok before advancing, while an expired or
		// already-given ticket skips the dialog and moves straight to the next step.
		if(res.result == 0){
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk"
														,"VIPクーポンボーナスをゲットしたゾ！"
														,MonthlyTicketMsgBoxCallback, Dialog.Option.NONE);
		}else{
			step_ = step_ + 1;
			NowStepProc();
		}
	}

	private void RequestParticularLoginReward(){
		APIParticularLoginRewardReq req = new APIParticularLoginRewardReq();

		NetworkProcesser.SendProcess("particular_login_reward/", req,  ResponsParticularLoginReward, false);

	}

	private void ResponsParticularLoginReward(WWW respons){
		APIParticularLoginRewardRes res = NetworkProcesser.RecvProcess<APIParticularLoginRewardRes>(respons, null, true, true);
		if(res.result == 0){
			// Queues every reward; ParticularRewardProc then shows them one dialog at a time.
			for(int i = 0; i < res.field.Count; ++i){
				ParticularReward reward = new ParticularReward();
				reward.message = res.field[i].message;
				reward.reward_count = res.field[i].reward_count;
				reward.reward_id = res.field[i].reward_id;
				reward.reward_type = res.field[i].reward_type;
				particularRewardList_.Add(reward);
			}
			ParticularRewardProc();
		}
	}

	/// <summary>
	/// Shows the head reward and drops it from the list. Each Ok calls back here for the next one,
	/// and an empty list advances to the notice step.
	/// </summary>
	private void ParticularRewardProc(){
		if(particularRewardList_.Count > 0){
			string message = string.Format("{0} " + "が届いたゾ。"+ "\n\n" + "プレゼントで確認してみれば？",
										   particularRewardList_[0].message);
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk"
													   ,message
													   ,ParticularRewardMsgBoxCallback, Dialog.Option.NONE);
			particularRewardList_.Remove(particularRewardList_[0]);
		}else{
			step_ = step_ + 1;
			NowStepProc();
		}
	}

	private void MonthlyTicketMsgBoxCallback(string buttonId){
		if(buttonId == "Ok"){
			step_ = step_ + 1;
			NowStepProc();
		}
	}

	private void ParticularRewardMsgBoxCallback(string buttonId){
		if(buttonId == "Ok"){
			ParticularRewardProc();
		}
	}

	/// <summary>
	/// Hides the weekly panel and moves on to the monthly reward step.
	/// </summary>
	private void DailyPanelEvent(string eventMsg){
		switch(eventMsg){
		case "OnClick":
			dailyBonusUI_.GetComponent<DailyBonusPanel>().HidePanel();
			step_ = step_ + 1;
			NowStepProc();
			break;
		}
	}

	/// <summary>
	/// Shows the first notice left in NoticeManager, or loads the lobby once none remain. The
	/// content button appears only for a non-empty content URL.
	/// </summary>
	private void ShowNextNotice(){
		NoticeData notice = Singleton<NoticeManager>.Instance.GetEffectiveHeadNotice();
		if(notice != null){
			noticeUI_.GetComponent<NoticePanel>().ShowNotice(notice.id_,
															 notice.image_,
															 notice.contentUrl_ == string.Empty ? false : true, 
															 NoticePanelEvent);
		}else{					
			MoveLobbyScene();
		}
	}

	/// <summary>
	/// Close removes the notice, saving a skip-for-today mark if the box is ticked, so the next
	/// call shows the following notice. GoContent opens the link but leaves the notice in place, so
	/// the same notice is shown again.
	/// </summary>
	private void NoticePanelEvent(int id, bool bNoSeeCheck, string eventMsg){
		NoticeData notice = Singleton<NoticeManager>.Instance.GetNotice(id);
		if(eventMsg == "Close"){
			if(bNoSeeCheck){
				Singleton<NoticeManager>.Instance.SetNoSeeToday(id);
			}
			Singleton<NoticeManager>.Instance.RemoveNotice(id);
		}else if(eventMsg == "GoContent"){
			Application.OpenURL(notice.contentUrl_);
		}

		ShowNextNotice();
	}

	private void MoveLobbyScene(){
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE, true, 0.3f, 0.0f);
	}
}
