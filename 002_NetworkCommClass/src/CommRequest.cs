/*
 * Builds CommConnection instances for a command name appended to the configured application URL.
 * Key-value pairs and dictionaries become a JSON string, which becomes a UTF-8 byte body, while a
 * plain object is turned by reflection into a WWWForm with Base64-encoded keys and values. All
 * connections share one DontDestroyOnLoad host object, created on first use and destroyed by
 * Delete once CommConnection finds no connection left. The returned connection is not yet sent;
 * the caller still calls Send.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/*******************************************************************************
// 通信リクエストクラス（静的）
*******************************************************************************/
public class CommRequest
{
	/// <summary>
	/// A single shared host object that carries every live CommConnection component.
	/// </summary>
	static GameObject connection_ = null;

	/// <summary>
	/// コマンド指定で通信作成
	/// </summary>
	/// <param name="command">コマンド名（URLの後ろ）</param>
	/// <param name="param">リクエストデータ(key - value)</param>
	/// <returns>作成した通信</returns>
	public static CommConnection Create(string command, params object[] param)
	{
		var fields = new Dictionary<string, object>();
		// Reads param as alternating key, value pairs: ("stage_id", 3, "difficulty", 1) gives two
		// entries. An odd count reads past the end and throws, a repeated key makes Dictionary.Add
		// throw, and a null key throws on ToString.
		for(int i = 0, size = param.Length; i < size; i += 2) {
			fields.Add(param[i].ToString(), param[i+1]);
		}
		return Create(command, fields);
	}

	/// <summary>
	/// コマンド指定で通信作成
	/// </summary>
	/// <param name="command">コマンド名（URLの後ろ）</param>
	/// <param name="param">リクエストデータ(key, value)</param>
	/// <returns>作成した通信</returns>
	public static CommConnection Create(string command, Dictionary<string, object> param)
	{
		// mark is true only before the first pair, so commas fall between entries, as in
		// {"a":1,"b":"x"}.
		bool mark = true;

		System.Text.StringBuilder json = new System.Text.StringBuilder();
		json.Append("{");
		foreach(string key in param.Keys)
		{
			if(!mark)
				json.Append(",");
			else
				mark = false;

			json.Append("\"").Append(key).Append("\"");
			json.Append(":");

			// Strings are quoted and escaped, null is written as null, and other values use
			// invariant-culture formatting.
			if(param[key] is string)
			{
				json.Append("\"").Append(EscapeJson((string)param[key])).Append("\"");
			} else if(param[key] == null) {
				json.Append("null");
			} else {
				// For example 1.5f is written as 1.5 under every device locale.
				json.Append(System.Convert.ToString(param[key], System.Globalization.CultureInfo.InvariantCulture));
			}
		}
		json.Append("}");
		
		return Create(command, json.ToString());
	}


	/// <summary>
	/// WWWFormへのコンバータ
	/// </summary>
	public static CommConnection Create(string command, object obj)
	{
		WWWForm form = new WWWForm(); 

		// GetFields returns the public fields of the object's runtime type, inherited public ones
		// included; private fields and properties are not sent.
		var fields = obj.GetType().GetFields();

		for(int i = 0; i < fields.Length; i++)
		{
			string key = fields[i].Name;

			// Scalar fields become one form entry, with key and value both Base64 encoded from
			// UTF-8, so stage_id = 3 is sent under the encoded "stage_id" with value "Mw==". A
			// null string field is skipped.
			if(	 fields[i].FieldType == typeof(int) ||
			   fields[i].FieldType == typeof(long) ||
			   fields[i].FieldType == typeof(string) ||
			   fields[i].FieldType == typeof(float) ||
			   fields[i].FieldType == typeof(double) )
			{
				var value = fields[i].GetValue(obj);
				
				if(value != null)
				{
					var basekey = Base64Encode(key);
					var basevalue = Base64Encode(value.ToString());
					form.AddField(basekey, basevalue);

				}
			}
			else if(fields[i].FieldType == typeof(List<int>)) {
				List<int> list = fields[i].GetValue(obj) as List<int>;
				if(list == null) {
					CLog.Log("CommConnection Create Failed - List<int> null : " + fields[i].Name, CLog.LEVEL.ERROR);
				} else {
					for(int j = 0; j < list.Count; j++) {
						// Each element becomes its own entry under the encoded name plus "[]", so
						// [5, 7] adds two entries with the same key and an empty list adds none.
						var basekey = Base64Encode(key + "[]");
						var basevalue = Base64Encode(list[j].ToString());
						form.AddField(basekey, basevalue);
					}
				}
			}
			else if(fields[i].FieldType == typeof(List<long>)) {
				List<long> list = fields[i].GetValue(obj) as List<long>;
				if(list == null) {
					CLog.Log("CommConnection Create Failed - List<long> null : " + fields[i].Name, CLog.LEVEL.ERROR);
				} else {
					for(int j = 0; j < list.Count; j++) {
						var basekey = Base64Encode(key + "[]");
						var basevalue = Base64Encode(list[j].ToString());
						form.AddField(basekey, basevalue);
					}
				}
			}
			else if(fields[i].FieldType == typeof(List<string>)) {
				List<string> list = fields[i].GetValue(obj) as List<string>;
				if(list == null) {
					CLog.Log("CommConnection Create Failed - List<string> null : " + fields[i].Name, CLog.LEVEL.ERROR);
				} else {
					for(int j = 0; j < list.Count; j++) {
						var basekey = Base64Encode(key + "[]");
						var basevalue = Base64Encode(list[j].ToString());
						form.AddField(basekey, basevalue);
					}
				}
			} else {
				// Any other field type, such as bool, is logged and skipped; the form is still
				// built from the remaining fields.
				CLog.Log("CommConnection Create Failed - Unknown type", CLog.LEVEL.ERROR);
			}
		}

		return Create(command, form);
	}


	/// <summary>
	/// コマンド指定で通信作成
	/// </summary>
	/// <param name="command">コマンド名（URLの後ろ）</param>
	/// <param name="json">リクエストデータ</param>
	/// <returns>作成した通信</returns>
	public static CommConnection Create(string command, string json)
	{
		byte[] data = System.Text.Encoding.UTF8.GetBytes(json);

		// The JSON text is sent as the raw UTF-8 body with no headers.
		return Create(command, data, null, json);
	}


	/// <summary>
	/// WWWFormでのコンバータ
	/// </summary>
	public static CommConnection Create(string command, WWWForm from)
	{
		// Creates the shared host lazily; DontDestroyOnLoad keeps it, and every pending connection
		// on it, alive across scene loads.
		if(connection_ == null) {
			connection_ = new GameObject("Connection");
			GameObject.DontDestroyOnLoad(connection_);
		}
		// Each call adds a fresh component, so several requests can run at once on one host.
		CommConnection connection = connection_.AddComponent<CommConnection>();
		// Plain concatenation, so any separator between appUrl_ and command has to come from one
		// of the two strings.
		connection.Url = NetworkSetting.Data.appUrl_ + command;
		connection.PostForm = from;

		return connection;
	}


	/// <summary>
	/// コマンド指定で通信作成
	/// </summary>
	/// <param name="command">コマンド名（URLの後ろ）</param>
	/// <param name="data">リクエストデータ</param>
	/// <returns>作成した通信</returns>
	public static CommConnection Create(string command, byte[] data, Hashtable header, string message = "")
	{
		if(connection_ == null)
		{
			connection_ = new GameObject("Connection");
			GameObject.DontDestroyOnLoad(connection_);
		}

		CommConnection connection = connection_.AddComponent<CommConnection>();
		connection.Url = NetworkSetting.Data.appUrl_ + command;
		connection.PostBytes = data;
		// With a null header the connection's header_ stays unset, and Connecting then uses the
		// two-argument WWW constructor.
		if(header != null) connection.SetHeader(header);

		return connection;
	}


	/// <summary>
	/// 通信情報削除
	/// </summary>
	public static void Delete()
	{
		if(connection_ != null)
		{
			// Destroying the host also destroys every CommConnection component on it.
			GameObject.Destroy(connection_);
			connection_ = null;
		}
	}


	/*******************************************************************************
	// Base64エンコードトライ
	*******************************************************************************/
	public static string Base64Encode(string str)
	{
		// Encodes UTF-8 bytes, so non-ASCII text survives; "a" becomes "YQ==".
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
		string result = System.Convert.ToBase64String(bytes);
		return result;
	}

	private static string EscapeJson(string s)
	{
		var sb = new System.Text.StringBuilder();
		foreach(char c in s) {
			if(c == '"' || c == '\\') sb.Append('\\').Append(c);
			else if(c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		return sb.ToString();
	}
}
