/*
 * Base response type holding the server result code, plus a factory that turns a finished WWW into
 * a typed response. GetResponse Base64-decodes the body, deserializes it with JsonFx and maps
 * failures to local codes: 11 when decoding or deserializing throws, 12 when the request failed or
 * never finished.
 */
using UnityEngine;

public class CommResponse
{
	public int request;
	/// <summary>
	/// Starts at -1 so a response that never receives a result counts as an error; only 0 is
	/// success.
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
	/// <typeparam name="T">CommResponseを継承したクラス</typeparam>
	/// <param name="response">WWW通信結果</param>
	/// <returns>レスポンスクラス</returns>
	public static T GetResponse<T>(WWW response) where T : CommResponse, new()
	{
		if(response.isDone && response.error == null)
		{
			try {
			// デーコード
			byte[] b = System.Convert.FromBase64String(response.text);
			string decode_text = System.Text.Encoding.UTF8.GetString(b);
			
			CLog.Log("受信：" + response.url + "\n " + decode_text, CLog.LEVEL.NORMAL);
				T res = JsonFx.Json.JsonReader.Deserialize<T>(decode_text);
				res.json_string = response.text;
				res.req_url = response.url;
				
				res.WriteError();
				return res;	
			}
			catch{
				T res = new T();
				res.result = 11;
				res.result_message = "Exception JsonMapper";
				res.json_string = response.text;
				res.req_url = response.url;
				
				res.WriteError();
				return res;				
			}
		}
		else
		{
			CLog.Log("受信：" + response.url + "\n " + response.error, CLog.LEVEL.NORMAL);
			T res = new T();
			// On this path json_string and req_url stay null.
			res.result = 12;
			res.result_message = "Not Connection";
			res.WriteError();
			return res;
		}
	}
}
