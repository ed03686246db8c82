// Stand-in for the Unity engine: WWW, a real HTTP request (one shared HttpClient); it counts as done in the frame after it completes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		sealed class Response
		{
			internal byte[] body = new byte[0];
			internal string error;
			internal Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		// Requests not yet marked done; the frame loop waits for them.
		static readonly List<WWW> pending = new List<WWW>();

		readonly string requestUrl;
		readonly Task<Response> task;
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		Response response;
		int cacheVersion = -1;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			requestUrl = url;
			CancellationToken token = cancel.Token;
			task = Task.Run(() => Send(url, postData, headers, token));
			pending.Add(this);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW www = new WWW(url);
			www.cacheVersion = version;
			return www;
		}

		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			// The hash is ignored and no cache version is recorded in this stub, whereas Unity
			// uses the hash to find a cached bundle.
			return new WWW(url);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
		{
			// The crc is ignored here; Unity checks the downloaded bundle against a nonzero crc.
			return LoadFromCacheOrDownload(url, version);
		}

		public string url
		{
			get { return requestUrl; }
		}

		public bool isDone
		{
			get { return response != null; }
		}

		public float progress
		{
			// Only 0 or 1 here, unlike Unity, which reports the fraction downloaded so far.
			get { return isDone ? 1f : 0f; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		// Null when the request succeeded; "404 Not Found" and the like for an HTTP error.
		public string error
		{
			get { return response == null ? null : response.error; }
		}

		public byte[] bytes
		{
			get { return response == null ? new byte[0] : response.body; }
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return response == null ? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) : response.headers; }
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null)
					return null;
				if (bundle is null)
					bundle = new AssetBundle(Path.GetFileName(requestUrl.Split('?')[0]));
				return bundle;
			}
		}

		public Texture2D texture
		{
			// The downloaded bytes are not decoded here, unlike Unity, which builds the texture
			// from the downloaded image.
			get { return (Texture2D)Resources.Blank(typeof(Texture2D), Path.GetFileName(requestUrl)); }
		}

		public void Dispose()
		{
			cancel.Cancel();
			pending.Remove(this);
		}

		static async Task<Response> Send(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
		{
			Response r = new Response();
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					r.body = await File.ReadAllBytesAsync(new Uri(url).LocalPath, token).ConfigureAwait(false);
					return r;
				}
				using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
				{
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					}
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> header in headers)
						{
							if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
							{
								if (request.Content != null)
								{
									request.Content.Headers.Remove("Content-Type");
									request.Content.Headers.TryAddWithoutValidation("Content-Type", header.Value);
								}
							}
							else
								request.Headers.TryAddWithoutValidation(header.Key, header.Value);
						}
					}
					using (HttpResponseMessage answer = await client.SendAsync(request, token).ConfigureAwait(false))
					{
						r.body = await answer.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
						foreach (var header in answer.Headers)
							r.headers[header.Key] = string.Join(", ", header.Value);
						foreach (var header in answer.Content.Headers)
							r.headers[header.Key] = string.Join(", ", header.Value);
						int status = (int)answer.StatusCode;
						r.headers["STATUS"] = "HTTP/" + answer.Version + " " + status + " " + answer.ReasonPhrase;
						if (status >= 400)
							r.error = status + " " + answer.ReasonPhrase;
					}
				}
			}
			catch (TaskCanceledException)
			{
				r.error = token.IsCancellationRequested ? "Aborted" : "Request timeout";
			}
			catch (HttpRequestException)
			{
				r.error = "Cannot connect to destination host";
			}
			catch (Exception e)
			{
				r.error = e.Message;
			}
			return r;
		}

		// At the start of a frame: waits for the requests made before it, then marks the finished ones done.
		internal static void CompletePending()
		{
			if (pending.Count == 0)
				return;
			WWW[] requests = pending.ToArray();
			foreach (WWW www in requests)
				www.task.Wait(TimeSpan.FromSeconds(35));
			foreach (WWW www in requests)
			{
				if (!www.task.IsCompleted)
					continue;
				www.response = www.task.Result;
				pending.Remove(www);
				if (www.cacheVersion >= 0 && www.response.error == null)
					Caching.Add(www.requestUrl, www.cacheVersion);
			}
		}

		internal static void Reset()
		{
			foreach (WWW www in pending)
				www.cancel.Cancel();
			pending.Clear();
		}
	}
}
