// Stand-in for the Unity 4 engine: WWW and WWWForm over real HTTP (HttpClient), finishing asynchronously.
// GAME_SERVER (host:port) sends every request to that address in place of the URL's host, so the fixed
// address that the code names is never called; unset, a request to any other host than 127.0.0.1 fails at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		byte[] _bytes = new byte[0];
		string _error;

		public string url { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : new Hashtable(form.headers)) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string key = h.Key.ToString(), value = h.Value == null ? "" : h.Value.ToString();
					if (request.Content != null && key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						request.Content.Headers.Remove(key);
						request.Content.Headers.TryAddWithoutValidation(key, value);
					}
					else request.Headers.TryAddWithoutValidation(key, value);
				}
			if (request.RequestUri.IsLoopback) task = Send(request);
			else { _error = "not sent: only 127.0.0.1 is called here (set GAME_SERVER)"; task = Task.CompletedTask; }
		}

		/// <summary>The URL with its host and port replaced by GAME_SERVER, when that is set.</summary>
		public static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) return url;
			var b = new UriBuilder(url);
			string[] hostPort = server.Split(':');
			b.Host = hostPort[0];
			b.Port = hostPort.Length > 1 ? int.Parse(hostPort[1]) : 80;
			return b.Uri.ToString();
		}

		static int inFlight;
		/// <summary>Requests sent and not yet answered, for the Player to keep real time while the server answers.</summary>
		public static int InFlight { get { return inFlight; } }

		async Task Send(HttpRequestMessage request)
		{
			System.Threading.Interlocked.Increment(ref inFlight);
			try
			{
				HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
				_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				_error = e.GetBaseException().Message;
			}
			finally { System.Threading.Interlocked.Decrement(ref inFlight); }
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(_bytes) : ""; } }
		public int size { get { return bytes.Length; } }

		/// <summary>Blocks until the request has finished, for the Player and tests that wait on the server.</summary>

		public void Dispose() { }
	}
}
