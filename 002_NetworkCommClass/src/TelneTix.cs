using UnityEngine;

/// <summary>
/// Base class for responses. result 0 means success; 11 is a decode failure and 12 a transport
/// failure, both set locally.
/// </summary>
public class TelneTix
{
	public int request;
	/// <summary>
	/// Starts at -1 so that a response without a result field still counts as an error.
	/// </summary>
	public int result = -1;
	public string result_message;
	
	public string json_string;
	public string req_url;
	
	/// <summary>
	/// エラーかどうか
	/// </summary>
	public bool IsError
	{
		get{ return result != 0; }
	}
	
	/// <summary>
	/// エラーメッセージを出力
	/// </summary>
	public void WriteError()
	{
		if(IsError) {
			CLog.Log("Response Error: " + result + " (" + result_message + ")\n " + req_url + "\n " + json_string, CLog.LEVEL.WARNING);
		}
	}
	
	
	/// <summary>
	/// レスポンスデータからレスポンスクラスを作成
	/// </summary>
	/// <typeparam name="T">TelneTixを継承したクラス</typeparam>
	/// <param name="response">WWW通信結果</param>
	/// <returns>レスポンスクラス</returns>
	public static T GetResponse<T>(WWW response) where T : TelneTix, new()
	{
		if(response.isDone && response.error == null)
		{
			try {
			// デーコード
			byte[] b = System.Convert.FromBase64String(response.text);
			string decode_text = System.Text.Encoding.UTF8.GetString(b);
			
			CLog.Log("受信：" + response.url + "\n " + decode_text, CLog.LEVEL.NORMAL);
				T todd = JsonFx.Json.JsonReader.Deserialize<T>(decode_text);
				// json_string keeps the raw Base64 body, not the decoded text.
				todd.json_string = response.text;
				todd.req_url = response.url;
				
				todd.WriteError();
				return todd;	
			}
			catch{
				T todd = new T();
				todd.result = 11;
				todd.result_message = "Exception JsonMapper";
				todd.json_string = response.text;
				todd.req_url = response.url;
				
				todd.WriteError();
				return todd;				
			}
		}
		else
		{
			CLog.Log("受信：" + response.url + "\n " + response.error, CLog.LEVEL.NORMAL);
			T todd = new T();
			todd.result = 12;
			todd.result_message = "Not Connection";
			todd.WriteError();
			return todd;
		}
	}
}
