// Stands in for UnityEngine.WWW (replacement: real HTTP through one shared HttpClient, run on a background task).
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Each constructor except the cached-bundle one sends its request at once on a thread-pool
	/// task through one shared HttpClient, counted by EngineLoop.RequestStarted and
	/// RequestFinished. That task sets isDone_, while isDone also waits for readyFrame_, which only
	/// the cached-bundle constructor moves past the current frame.
	/// </summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client_ = new HttpClient();

		readonly string url_;
		readonly CancellationTokenSource cancel_ = new CancellationTokenSource();
		volatile bool isDone_;
		volatile string error_;
		byte[] bytes_ = new byte[0];
		float progress_;
		AssetBundle assetBundle_;
		Action onSuccess_;
		int readyFrame_;

		public WWW(string url)
		{
			url_ = url;
			Start(new HttpRequestMessage(HttpMethod.Get, url), null);
		}

		public WWW(string url, WWWForm form)
		{
			url_ = url;
			HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
			if (form.binaryFields_.Count == 0) {
				ByteArrayContent body = new ByteArrayContent(form.data);
				body.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				request.Content = body;
			} else {
				MultipartFormDataContent body = new MultipartFormDataContent();
				foreach (var field in form.fields_) {
					body.Add(new StringContent(field.Value), field.Key);
				}
				foreach (WWWForm.BinaryField field in form.binaryFields_) {
					ByteArrayContent part = new ByteArrayContent(field.contents);
					part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
					body.Add(part, field.name, field.fileName ?? field.name + ".dat");
				}
				request.Content = body;
			}
			Start(request, null);
		}

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			url_ = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) {
				ByteArrayContent body = new ByteArrayContent(postData);
				body.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				request.Content = body;
			}
			Start(request, headers);
		}

		// A bundle that needs no download: it is read from Resources, done from the next frame on, as a load
		// in Unity never ends in the frame that starts it.
		WWW(string url, bool done)
		{
			url_ = url;
			progress_ = 1f;
			isDone_ = done;
			readyFrame_ = Time.frameCount + 1;
		}

		// A bundle download that is remembered by Caching when it succeeds.
		WWW(string url, int version)
		{
			url_ = url;
			onSuccess_ = () => Caching.MarkCached(url, version);
			Start(new HttpRequestMessage(HttpMethod.Get, url), null);
		}

		// A bundle already cached at this version, or given by a relative path, is not fetched
		// again; otherwise it is downloaded, then remembered by Caching.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			bool remote = url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
				url.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
			if (!remote || Caching.IsVersionCached(url, version)) {
				return new WWW(url, true);
			}
			return new WWW(url, version);
		}

		void Start(HttpRequestMessage request, Hashtable headers)
		{
			if (headers != null) {
				foreach (DictionaryEntry entry in headers) {
					string key = Convert.ToString(entry.Key);
					string value = Convert.ToString(entry.Value);
					if (!request.Headers.TryAddWithoutValidation(key, value) && request.Content != null) {
						request.Content.Headers.Remove(key);
						request.Content.Headers.TryAddWithoutValidation(key, value);
					}
				}
			}
			EngineLoop.RequestStarted();
			Task.Run(() => Run(request));
		}

		async Task Run(HttpRequestMessage request)
		{
			try {
				using (HttpResponseMessage response = await client_.SendAsync(request, cancel_.Token)) {
					// Progress jumps from 0 to 0.5 once the headers arrive and to 1 at the end,
					// where Unity reports gradual download progress.
					progress_ = 0.5f;
					bytes_ = await response.Content.ReadAsByteArrayAsync(cancel_.Token);
					if (!response.IsSuccessStatusCode) {
						error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
					} else if (onSuccess_ != null) {
						onSuccess_();
					}
				}
			} catch (Exception e) {
				error_ = e.Message;
			} finally {
				request.Dispose();
				progress_ = 1f;
				isDone_ = true;
				EngineLoop.RequestFinished();
			}
		}

		public string url { get { return url_; } }
		public bool isDone { get { return isDone_ && Time.frameCount >= readyFrame_; } }
		public string error { get { return error_; } }
		public float progress { get { return progress_; } }

		public byte[] bytes { get { return isDone_ ? bytes_ : new byte[0]; } }

		public string text
		{
			get
			{
				byte[] b = bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}

		// A new texture from the downloaded PNG, or a blank 8x8 texture when it cannot be decoded.
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(8, 8);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
			if (tex == null || !isDone_) return;
			tex.LoadImage(bytes_);
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (assetBundle_ == null) assetBundle_ = new AssetBundle(url_);
				return assetBundle_;
			}
		}

		public void Dispose()
		{
			if (!isDone_) cancel_.Cancel();
			assetBundle_ = null;
		}
	}
}
