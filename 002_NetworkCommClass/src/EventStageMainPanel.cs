/*
 * Fetches the steps of the event whose id is stored in GlobalSceneDataManager and builds one
 * scroll item per step. Start sends the request, and the response fills the grid and the event
 * title. Each item's move event calls OnMoveEventStageBattleLobby, which stores the chosen event,
 * step and battle type globally and then loads the battle lobby scene.
 */
using UnityEngine;

public class EventStageMainPanel : MonoBehaviour {

	[SerializeField] private GameObject stepItemOrigin_;
	[SerializeField] private GameObject stepItemGridOb_;
	[SerializeField] private UILabel eventLabel_;

	// Use this for initialization
	void Start () {
		RequestEventStageDetail (Singleton<GlobalSceneDataManager>.Instance.selectEventId_);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void RequestEventStageDetail(int eventId) {
		APIEventStageDetailReq req = new APIEventStageDetailReq ();
		req.event_id = eventId;
		NetworkProcesser.SendProcess ("event_stage_detail/", req, ResponsEventStageDetail);
	}

	void ResponsEventStageDetail(WWW respons) {
		APIEventStageDetailRes res = NetworkProcesser.RecvProcess<APIEventStageDetailRes> (respons);
		// Only the first entry of field is read, for both the step list and the event name; on any
		// result other than NONE nothing is built.
		if (res.result == (int)ResponseCode.NONE) {
			for(int i=0; i<res.field[0].step_info.Count;i++){
				var ob = NGUITools.AddChild(stepItemGridOb_.gameObject, stepItemOrigin_);
				ob.GetComponent<EventStageScrollItem>().InitItem(res.field[0].step_info[i].event_id, res.field[0].step_info[i].step_id);
				ob.GetComponent<EventStageScrollItem>().OnMoveButton_ += OnMoveEventStageBattleLobby;
			}
			eventLabel_.text = res.field[0].detail_info[0].event_name;
			stepItemGridOb_.GetComponent<UIGrid>().Reposition();
		}
	}

	private void OnMoveEventStageBattleLobby(int eventId, int stepId) {
		// These three values are written before the scene load so the battle lobby scene can read
		// the chosen event, step and battle type.
		Singleton<GlobalSceneDataManager>.Instance.selectEventId_ = eventId;
		Singleton<GlobalSceneDataManager>.Instance.selectEventStep_ = stepId;
		Singleton<GlobalSceneDataManager>.Instance.currentBattleType = Define.BattleType.EVENT;
		Singleton<SceneManager>.Instance.LoadScene (Define.SceneIndex.BATTLE_LOBBY_SCENE, true, 0.3f, 0f);
	}
}
