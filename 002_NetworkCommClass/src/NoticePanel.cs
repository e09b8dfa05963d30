/*
 * Displays one notice image with a close button, an optional content button and a skip-today
 * toggle. It reports the player's choice to NoticeMain through callback_, together with the notice
 * id.
 */
using UnityEngine;

public class NoticePanel : MonoBehaviour {
	public delegate void NoticeCallback( int id, bool bCheck, string eventMng);

	[SerializeField]
	private UIButton goContentButton_;
	[SerializeField]
	private UIButton closetButton_;
	[SerializeField]
	private UITexture noticeImage_;
	[SerializeField]
	private UIToggle checkNoSee_;

	private NoticeCallback callback_;

	private int noticeId_;

	public void ShowNotice(int id, Texture image, bool bGoContent, NoticeCallback callback){
		checkNoSee_.value = false;

		noticeId_ = id;
		noticeImage_.mainTexture = image;
		noticeImage_.MakePixelPerfect();

		// The notice being shown is still in NoticeManager's list, so a count above 1 means
		// another notice follows, and the close button gets different caption art.
		if(Singleton<NoticeManager>.Instance.GetNoticeCount() > 1){
			closetButton_.transform.FindChild("text").GetComponent<UISprite>().spriteName = "10_button_02_text";
			closetButton_.transform.FindChild("text").GetComponent<UISprite>().MakePixelPerfect();
		}else{
			closetButton_.transform.FindChild("text").GetComponent<UISprite>().spriteName = "10_button_03_text";
			closetButton_.transform.FindChild("text").GetComponent<UISprite>().MakePixelPerfect();
		}

		if(bGoContent){
			goContentButton_.gameObject.SetActive(true);
		}else{
			goContentButton_.gameObject.SetActive(false);
		}

		callback_ = callback;

		gameObject.SetActive(true);
	}

	public void OnGo(){
		callback_(noticeId_, false, "GoContent");
	}

	public void OnClose(){
		// The panel is hidden before the callback because the callback may show the next notice on
		// this same panel; hiding it afterwards would hide that notice.
		gameObject.SetActive(false);
		callback_(noticeId_, checkNoSee_.value, "Close");
	}
}
