/*
 * On click, copies the target label's text to the clipboard, then shows a DefaultOk dialog with a
 * fixed message.
 */
using UnityEngine;

public class UITextClipCopyButton : MonoBehaviour {
	public UILabel targetUilabel;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick(){
		UniClipboard.value = targetUilabel.text;
		Singleton<DialogManager>.Instance.AddDialog("DefaultOk","コピーしました。",null,Dialog.Option.NONE);
	}
}
