// Stands in for UnityEngine.WWWForm (replacement: collects the fields that WWW posts).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only collects fields for WWW: unlike Unity's WWWForm, data never becomes a multipart body
	/// once binary fields are added, so WWW builds that body itself.
	/// </summary>
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields_ = new List<KeyValuePair<string, string>>();
		internal readonly List<BinaryField> binaryFields_ = new List<BinaryField>();

		internal class BinaryField
		{
			public string name;
			public byte[] contents;
			public string fileName;
		}

		public void AddField(string fieldName, string value)
		{
			fields_.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
		}

		// The body of a form without binary fields: application/x-www-form-urlencoded, UTF-8.
		public byte[] data
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				foreach (KeyValuePair<string, string> field in fields_) {
					if (sb.Length > 0) sb.Append('&');
					sb.Append(System.Net.WebUtility.UrlEncode(field.Key)).Append('=').Append(System.Net.WebUtility.UrlEncode(field.Value));
				}
				return System.Text.Encoding.UTF8.GetBytes(sb.ToString());
			}
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			binaryFields_.Add(new BinaryField { name = fieldName, contents = contents ?? new byte[0], fileName = fileName });
		}
	}
}
