/*
 * A step entry in the event stage list. InitItem stores the event and step ids and labels the
 * item, and OnMove raises OnMoveButton_ with those ids when a handler is attached.
 */
using UnityEngine;

public class EventStageScrollItem : MonoBehaviour {

	public System.Action<int, int> OnMoveButton_;
	private int eventId_;
	private int stepId_;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void InitItem(int eventId, int stepId) {
		eventId_ = eventId;
		stepId_ = stepId;
		transform.FindChild ("Label").GetComponent<UILabel> ().text = string.Format ("ステージ{0}", stepId);
	}

	public void OnMove () {
		if (OnMoveButton_ != null) {
			OnMoveButton_(eventId_, stepId_);
		}
	}
}
