// Plain stand-in of the game's server: listens on 127.0.0.1, decodes the Base64 form, answers Base64 JSON, serves resource files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		public const int DefaultPort = 18420;

		HttpListener listener_;
		Thread thread_;
		readonly object lock_ = new object();
		JObject master_;
		JObject player_;
		JArray others_;
		string token_;
		Random random_;

		public int Port { get; private set; }
		// Switches for tests, cleared by Reset: under Maintenance every command but support_id answers NG_MAINTENANCE;
		// a RawBody is sent as it is instead of every answer; a Destination (REAL, STAGING, CLOSE) is answered
		// whatever the version; server_time answers a date DaysAhead days from today.
		public bool Maintenance;
		public string RawBody;
		public string Destination;
		public int DaysAhead;
		// buy_seal accepts a receipt only while a test sets AcceptReceipts (cleared by Reset).
		public bool AcceptReceipts;
		// For tests: the bundle files served since Reset, by path.
		readonly List<string> bundlesServed_ = new List<string>();
		public string[] BundlesServed { get { lock (lock_) { return bundlesServed_.ToArray(); } } }
		public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

		public static string DataFolder { get { return Path.Combine(AppContext.BaseDirectory, "GameServerData"); } }

		public Server()
		{
			Reset();
		}

		/// <summary>Puts the master and player data back to the data file.</summary>
		public void Reset()
		{
			lock (lock_)
			{
				JObject data = JObject.Parse(File.ReadAllText(Path.Combine(DataFolder, "server.json")));
				master_ = (JObject)data["master"];
				player_ = (JObject)data["player"];
				others_ = (JArray)data["others"];
				token_ = null;
				Maintenance = false;
				RawBody = null;
				Destination = null;
				DaysAhead = 0;
				AcceptReceipts = false;
				bundlesServed_.Clear();
				random_ = new Random(1);
				// The data file gives these times as seconds from now.
				player_["booster_end"] = Now + (long)player_["booster_end"];
				player_["monthly_ticket_end"] = Now + (long)player_["monthly_ticket_end"];
				foreach (JObject raid in player_["raids"]) { raid["end"] = Now + (long)raid["end"]; raid["rejoin_end"] = Now + (long)raid["rejoin_end"]; }
				foreach (JObject gift in player_["gifts"]) { gift["receive_date"] = Now + (long)gift["receive_date"]; }
			}
		}

		/// <summary>Gives a bundle of assetbundle_all a new version, as the operators would ship one.</summary>
		public void SetBundleVersion(string path, int version)
		{
			lock (lock_)
			{
				foreach (JObject bundle in master_["assetbundle_all"]) { if ((string)bundle["path"] == path) { bundle["version"] = version; } }
			}
		}

		/// <summary>The port of production_.appUrl_ in Resources/Setting/Network.json, looked for from here upwards.</summary>
		public static int SettingPort()
		{
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string path = Path.Combine(dir.FullName, "002_NetworkCommClass", "Resources", "Setting", "Network.json");
					if (!File.Exists(path)) { continue; }
					string url = (string)JObject.Parse(File.ReadAllText(path)).SelectToken("production_.appUrl_");
					Uri uri;
					if (Uri.TryCreate(url, UriKind.Absolute, out uri)) { return uri.Port; }
				}
			}
			return DefaultPort;
		}

		public void Start(int port)
		{
			Port = port;
			listener_ = new HttpListener();
			listener_.Prefixes.Add(BaseUrl);
			listener_.Start();
			thread_ = new Thread(Loop);
			thread_.IsBackground = true;
			thread_.Start();
		}

		public void Stop()
		{
			if (listener_ == null) { return; }
			listener_.Close();
			listener_ = null;
			thread_.Join(2000);
		}

		void Loop()
		{
			HttpListener listener = listener_;
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try
				{
					Handle(ctx);
					ctx.Response.Close();
				}
				catch (Exception e)
				{
					Console.WriteLine("GameServer: " + e.Message);
					try { ctx.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			string path = ctx.Request.Url.AbsolutePath.TrimStart('/');
			byte[] body;
			if (ctx.Request.HttpMethod == "GET")
			{
				body = ResourceFile(path);
				if (path.EndsWith(".unity3d")) { lock (lock_) { bundlesServed_.Add(path); } }
				ctx.Response.ContentType = path.EndsWith(".png") || path.EndsWith(".jpg") ? "image/png" : "application/octet-stream";
			}
			else
			{
				string text;
				using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) { text = reader.ReadToEnd(); }
				Req req = Req.Parse(text, ctx.Request.ContentType);
				JObject answer;
				lock (lock_) { answer = Answer(path.TrimEnd('/'), req); }
				Console.WriteLine("[Server] " + path + " -> " + answer["result"]);
				string json = answer.ToString(Formatting.None).Replace("{server}", BaseUrl);
				body = RawBody != null ? Encoding.UTF8.GetBytes(RawBody) : Encoding.ASCII.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(json)));
				ctx.Response.ContentType = "text/plain";
			}
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
		}

		/// <summary>Asset bundles (android/...) and images: the file under GameServerData/files if there is one, else a small body.</summary>
		static byte[] ResourceFile(string path)
		{
			path = path.TrimStart('/');
			string file = Path.Combine(DataFolder, "files", path.Replace('/', Path.DirectorySeparatorChar));
			if (!path.Contains("..") && File.Exists(file)) { return File.ReadAllBytes(file); }
			if (path.EndsWith(".png") || path.EndsWith(".jpg")) { return BlankPng; }
			return Encoding.UTF8.GetBytes("{\"bundle\":\"" + path + "\"}");
		}

		// A 1x1 transparent PNG.
		static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		JObject Answer(string command, Req req)
		{
			Func<Req, JObject> handler;
			bool open = Array.IndexOf(OpenCommands, command) >= 0;
			if (Maintenance && command != "support_id") { return Error(Code.NG_MAINTENANCE, "maintenance"); }
			if (!open && (token_ == null || req.Str("token") != token_))
			{
				return Error(Code.NO_RESULT_FIELD, "unknown token");
			}
			try
			{
				if (Handlers().TryGetValue(command, out handler)) { return handler(req); }
				if (master_[command] != null) { return Ok(master_[command]); }
				return Error(Code.FAILURE, "unknown command " + command);
			}
			catch (MissingField e)
			{
				return Error(Code.INVALID_PARAMETER, "missing " + e.Message);
			}
			catch (FormatException e)
			{
				return Error(Code.INVALID_PARAMETER, e.Message);
			}
			catch (Exception e)
			{
				return Error(Code.FAILURE, e.Message);
			}
		}

		static JObject Ok(JToken field)
		{
			JObject o = new JObject();
			o["result"] = Code.SUCCESS;
			o["result_message"] = "";
			if (field != null) { o["field"] = field.DeepClone(); }
			return o;
		}

		static JObject Ok1(JObject one)
		{
			return Ok(new JArray(one));
		}

		static JObject Error(int code, string message)
		{
			JObject o = new JObject();
			o["result"] = code;
			o["result_message"] = message;
			o["field"] = new JArray();
			return o;
		}

		class MissingField : Exception
		{
			public MissingField(string name) : base(name) { }
		}

		/// <summary>The decoded form: Base64 keys and values, lists under repeated "name[]" keys.</summary>
		public class Req
		{
			readonly Dictionary<string, List<string>> values_ = new Dictionary<string, List<string>>();

			public static Req Parse(string body, string contentType)
			{
				Req req = new Req();
				if (contentType != null && contentType.StartsWith("multipart/form-data"))
				{
					string boundary = "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
					foreach (string part in body.Split(boundary))
					{
						int nameAt = part.IndexOf("name=\"");
						int dataAt = part.IndexOf("\r\n\r\n");
						if (nameAt < 0 || dataAt < 0) { continue; }
						string name = part.Substring(nameAt + 6, part.IndexOf('"', nameAt + 6) - nameAt - 6);
						req.Add(name, part.Substring(dataAt + 4).TrimEnd('\r', '\n'));
					}
					return req;
				}
				foreach (string pair in body.Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq <= 0) { continue; }
					req.Add(Unescape(pair.Substring(0, eq)), Unescape(pair.Substring(eq + 1)));
				}
				return req;
			}

			static string Unescape(string part)
			{
				return Uri.UnescapeDataString(part.Replace("+", "%20")).Replace(' ', '+');
			}

			void Add(string base64Key, string base64Value)
			{
				string key = Decode(base64Key);
				string value = Decode(base64Value);
				if (key == null || value == null) { return; }
				List<string> list;
				if (!values_.TryGetValue(key, out list)) { values_[key] = list = new List<string>(); }
				list.Add(value);
			}

			static string Decode(string base64)
			{
				try
				{
					return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
				}
				catch (FormatException) { return null; }
			}

			public bool Has(string key) { return values_.ContainsKey(key); }

			public string Str(string key, bool required = false)
			{
				List<string> list;
				if (values_.TryGetValue(key, out list)) { return list[0]; }
				if (required) { throw new MissingField(key); }
				return null;
			}

			public long Long(string key)
			{
				long v;
				if (!long.TryParse(Str(key, true), out v)) { throw new MissingField(key); }
				return v;
			}

			public int Int(string key) { return (int)Long(key); }

			public int Int(string key, int fallback) { return Has(key) ? Int(key) : fallback; }

			public List<string> List(string key)
			{
				List<string> list;
				return values_.TryGetValue(key + "[]", out list) ? list : new List<string>();
			}
		}
	}
}
