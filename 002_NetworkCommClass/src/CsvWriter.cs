using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Writes quoted CSV rows; every field is wrapped in double quotes.
/// </summary>
public class CsvWriter : IDisposable
{
	/// <summary>
	/// ファイルストリーム.
	/// </summary>
	private StreamWriter _writer;

	/// <summary>
	/// 解放処理が呼ばれたか.
	/// </summary>
	private bool _disposed;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="filePath"></param>
	public CsvWriter(string filePath)
	{
		this.Open(filePath, Encoding.UTF8);
	}


	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="filePath"></param>
	/// <param name="encoding"></param>
	public CsvWriter(string filePath, Encoding encoding)
	{
		this.Open(filePath, encoding);
	}


	/// <summary>
	/// デストラクタ.
	/// </summary>
	~CsvWriter()
	{
		this.Dispose(false);
	}



	/// <summary>
	/// CSVの行を書き込みます.
	/// </summary>
	/// <param name="values"></param>
	public void WriteLine(IEnumerable<string> values)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string value in values)
		{
			// Checking the builder length means a leading empty field gives just "" and the comma
			// still follows it correctly.
			if (0 < sb.Length)
			{
				sb.Append(",");
			}
			sb.Append(ToCsvValue(value));
		}

		this._writer.WriteLine(sb.ToString());
	}



	/// <summary>
	/// CSV出力用の値に整形します.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	private static string ToCsvValue(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			value = string.Empty;
		}

		// Embedded quotes are doubled, so a"b becomes "a""b"; null becomes "".
		return string.Format("\"{0}\"", value.Replace("\"", "\"\""));
	}


	/// <summary>
	/// ファイルを開きます.
	/// </summary>
	/// <param name="filePath"></param>
	/// <param name="encoding"></param>
	private void Open(string filePath, Encoding encoding)
	{
		if (this._writer != null)
		{
			return;
		}
		// append false truncates an existing file.
		this._writer = new StreamWriter(filePath, false, encoding);
	}


	/// <summary>
	/// ファイルを閉じます.
	/// </summary>
	private void Close()
	{
		if (this._writer == null)
		{
			return;
		}
		this._writer.Close();
		this._writer.Dispose();
		this._writer = null;
	}

	/// <summary>
	/// リソース開放処理.
	/// </summary>
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}



	/// <summary>
	/// リソース開放処理.
	/// </summary>
	/// <param name="disposing"></param>
	protected virtual void Dispose(bool disposing)
	{
		// The finalizer passes false and skips Close, so the stream is only closed through
		// Dispose().
		if (!this._disposed && disposing)
		{
			this.Close();
		}

		this._disposed = true;
	}
}
