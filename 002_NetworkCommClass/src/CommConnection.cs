/*
 * Sends one HTTP request through Unity's WWW as a component on a shared host object and hands the
 * finished WWW back. A caller sets the URL, body and optional headers, then calls Send, which
 * registers the connection in a static list, optionally shows a shared connecting view and starts
 * the Connecting coroutine. When the request ends or times out, the WWW goes to OnResponse_ and
 * then to the SendMessage target. After that only this component is removed, or the whole host
 * goes through CommRequest.Delete once no connection remains; the static list and view counter are
 * shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*******************************************************************************
// 通信クラス（単一オブジェクト用）
*******************************************************************************/
public class CommConnection : MonoBehaviour
{
	#region field
	// 通信先のURL
	[SerializeField] string url_;
	// POST用データ
	WWWForm postForm_ = null;
	// POST用バイトデータ
	byte[] postBytes_ = null;
	// 送信ヘッダー
	Hashtable header_ = null;
	// 接続中の表示
	bool viewVisible_ = false;
	// 終了後返信先
	GameObject responseObject_ = null;
	string responseFunction_ = "";

	// 接続中オブジェクト
	static List<CommConnection> allConnection_ = new List<CommConnection>();
	// 接続中の表示オブジェクト
	static GameObject viewObject_ = null;
	/// <summary>
	/// Counts live connections that asked for the view; the view object is destroyed only when this
	/// returns to zero, so overlapping requests share one view.
	/// </summary>
	static int viewCount_ = 0;
	#endregion

	// データ読み込み中のイベント
	public event System.Action<float> OnProgress_;
	// データ保存完了のイベント
	public event System.Action<WWW> OnResponse_;


	/// <summary>
	/// 端末保存対象外
	/// </summary>
	void Awake()
	{
		hideFlags = HideFlags.DontSave;
	}


	#region property
	/// <summary>
	/// 接続中かどうか
	/// </summary>
	public static bool IsConnecting
	{
		get{ return !(allConnection_.Count == 0); }
	}

	/// <summary>
	/// データの送信確認メッセージ表示中フラグ
	/// </summary>
	public static bool IsViewVisible
	{
		get{ return viewObject_ != null; }
	}


	/// <summary>
	/// リクエスト先の設定
	/// </summary>
	public string Url
	{
		get{ return url_; }
		set{ url_ = value; }
	}

	/// <summary>
	/// post方式の設定（UTF8）
	/// </summary>
	public WWWForm PostForm
	{
		get{ return postForm_; }
		// Form and byte body are mutually exclusive: setting one clears the other, so the last one
		// set decides how Connecting builds the request.
		set{ postForm_ = value; postBytes_ = null;}
	}

	/// <summary>
	/// post方式の設定（UTF8）
	/// </summary>
	public byte[] PostBytes
	{
		get{ return postBytes_; }
		set{ postBytes_ = value; postForm_ = null;}
	}

	/// <summary>
	/// その他ヘッダーの追加
	/// </summary>
	/// <param name="name">name</param>
	/// <param name="value">value</param>
	public void AddHeader(string name, string value)
	{
		if(header_ == null) header_ = new Hashtable();
		// Hashtable.Add throws on a duplicate name, unlike the dictionary overload below, which
		// overwrites existing entries.
		header_.Add(name, value);
	}

	/// <summary>
	/// その他ヘッダーの追加
	/// </summary>
	/// <param name="fields">name - value</param>
	public void AddHeader(Dictionary<string, string> fields)
	{
		if(header_ == null) header_ = new Hashtable();
		foreach(var key in fields.Keys)
		{
			if(!header_.ContainsKey(key))
				header_.Add(key, fields[key]);
			else
				header_[key] = fields[key];
		}
	}

	/// <summary>
	/// Keeps the caller's table instance itself, so later AddHeader calls also change that table.
	/// </summary>
	public void SetHeader(Hashtable header){ header_ = header; }
	#endregion

	/// <summary>
	/// 終了後返信先
	/// </summary>
	public void SetResponse(GameObject target, string functionName)
	{
		responseObject_ = target;
		responseFunction_ = functionName;
	}

	/// <summary>
	/// リクエスト送信
	/// </summary>
	/// <param name="show">接続中UIを表示するか</param>
	public void Send(bool show = false)
	{
		// Registered before the coroutine starts, so IsConnecting is already true by the time Send
		// returns.
		allConnection_.Add(this);

		viewVisible_ = show;
		if(viewVisible_) {
			viewCount_++;

			if( (viewObject_ == null) && (NetworkSetting.Instance.connectionView_ != null) ){
				viewObject_ = (GameObject)Instantiate(NetworkSetting.Instance.connectionView_);
				viewObject_.transform.parent = this.transform;
				viewObject_.transform.position = new Vector3(0f, 0f, -100);
			}
		}

		// Started by name so that Cancel can stop it with StopCoroutine("Connecting").
		StartCoroutine("Connecting");
	}


	/// <summary>
	/// 通信をキャンセル
	/// </summary>
	public void Cancel()
	{
		// Stopping the coroutine first means neither OnResponse_ nor the SendMessage target is
		// called for a cancelled request.
		StopCoroutine("Connecting");
		allConnection_.Remove(this);
		if(viewVisible_) {
			viewCount_--;
			if(viewCount_ == 0 && viewObject_ != null) {
				Destroy(viewObject_);
				viewObject_ = null;
			}
		}

		// When this was the last connection the whole host object goes, taking this component with
		// it; otherwise only this component is removed.
		if(allConnection_.Count == 0) {
			CommRequest.Delete();
		} else {
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// 通信中断
	/// </summary>
	public static void CancelAll()
	{
		// Iterates over a copy because each Cancel removes itself from allConnection_, and
		// changing a List during foreach throws.
		foreach(var connection in allConnection_.ToArray()) {
			connection.Cancel();
		}
	}

	/*******************************************************************************
	// 通信中の待ち
	*******************************************************************************/
	IEnumerator Connecting()
	{
		// Waiting one frame lets settings made just after Send, such as events or headers, apply
		// before the WWW is built.
		yield return 0;

		WWW www = null;
		if(postForm_ != null) {
			www = new WWW(url_, postForm_);
		} else if(postBytes_ != null) {
			if(header_ == null) {
				www = new WWW(url_, postBytes_);
			} else {
				// Headers take effect only with a byte body; form posts and plain GET requests
				// ignore header_.
				www = new WWW(url_, postBytes_, header_);
			}
		} else {
			www = new WWW(url_);
		}

		// 終了待ち
		float timeout = Time.realtimeSinceStartup;
		// Polls once per frame on real time, unaffected by time scale; a timeout_ of zero or less
		// disables the limit. With timeout_ 10 the loop breaks after 10 seconds with the WWW
		// unfinished, and CommResponse.GetResponse then reports result 12 for it.
		while(!www.isDone && www.error == null) {
			if(OnProgress_ != null) {
				OnProgress_(www.progress);
			}
			if(Time.realtimeSinceStartup - timeout >= NetworkSetting.Instance.timeout_ &&
			   NetworkSetting.Instance.timeout_ > 0) {
				break;
			}
			yield return 0;
		}

		// 通信終了時の処理をおくる
		allConnection_.Remove(this);
		if(OnResponse_ != null) {
			OnResponse_(www);
		}

		if(responseObject_ != null && !string.IsNullOrEmpty(responseFunction_)) {
			// DontRequireReceiver means a missing method on the target is silently ignored.
			responseObject_.SendMessage(responseFunction_, www, SendMessageOptions.DontRequireReceiver);
		}

		if(viewVisible_) {
			viewCount_--;
			if(viewCount_ == 0 && viewObject_ != null) {
				Destroy(viewObject_);
				viewObject_ = null;
			}
		}

		if(allConnection_.Count == 0) {
			CommRequest.Delete();
		} else {
			DestroyImmediate(this);
		}
	}
}
