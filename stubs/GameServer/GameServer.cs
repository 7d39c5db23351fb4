// Stand-in for the game's web server: HTTP on 127.0.0.1, the `datas` posts (AES through src's Encoder)
// and the version check. It keeps what the posts carry in memory; nothing is canned.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

/// <summary>One stored record of a post: the endpoint it came to, its "id" and the record's JSON.</summary>
public class Record
{
	public string Endpoint;
	public string UserId;
	public string Json;

	public override string ToString() { return Endpoint + " " + UserId + " " + Json; }
}

/// <summary>
/// The game server stand-in. Start(port) listens on http://127.0.0.1:port/ (port 0 or less: a free one,
/// then read Port); Stop() ends it. Records and Goods are locked while the server writes them: lock
/// them too when reading while requests are still arriving.
/// </summary>
public class GameServer
{
	public int Port;
	/// <summary>The version the check compares the client's with.</summary>
	public string Version = "1.0.0";
	/// <summary>Every record stored, in arrival order.</summary>
	public List<Record> Records = new List<Record>();
	/// <summary>Per user id: the totals {gold, blacksoul, redsoul} of the records that carried them.</summary>
	public Dictionary<string, int[]> Goods = new Dictionary<string, int[]>();
	/// <summary>Per endpoint ("purchaselog.php"): how many of its next posts are answered `fail` and not stored, as by a
	/// server that cannot store them just then. Counts down; lock it while requests are arriving.</summary>
	public Dictionary<string, int> Refuse = new Dictionary<string, int>();
	/// <summary>When set, one line per request goes to standard output.</summary>
	public bool Verbose;

	static readonly string[] GoodsFields = { "gold", "blacksoul", "redsoul" };

	HttpListener listener;
	Task loop;

	public static GameServer Start(int port)
	{
		GameServer server = new GameServer();
		server.Port = port > 0 ? port : FreePort();
		server.listener = new HttpListener();
		server.listener.Prefixes.Add("http://127.0.0.1:" + server.Port + "/");
		server.listener.Start();
		server.loop = Task.Run(server.Loop);
		return server;
	}

	public void Stop()
	{
		if (listener == null) return;
		try { listener.Stop(); listener.Close(); } catch (Exception) { }
		try { loop.Wait(2000); } catch (Exception) { }
		listener = null;
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	async Task Loop()
	{
		while (listener != null && listener.IsListening)
		{
			HttpListenerContext context;
			try { context = await listener.GetContextAsync().ConfigureAwait(false); }
			catch (Exception) { break; }
			_ = Task.Run(() => Serve(context));
		}
	}

	void Serve(HttpListenerContext context)
	{
		int status = 200;
		string body, contentType = "text/plain; charset=utf-8", note = "";
		HttpListenerRequest request = context.Request;
		string path = request.Url.AbsolutePath;
		try
		{
			Dictionary<string, string> form = request.HttpMethod == "POST" ? ReadForm(request) : new Dictionary<string, string>();
			string endpoint = path.Substring(path.LastIndexOf('/') + 1);
			string version;
			if (path.TrimEnd('/').EndsWith("/version", StringComparison.OrdinalIgnoreCase)
				|| (request.HttpMethod == "POST" && !form.ContainsKey("datas") && form.ContainsKey("version")))
			{
				if (!form.TryGetValue("version", out version) && !form.TryGetValue("v", out version))
					version = request.QueryString["v"] ?? request.QueryString["version"] ?? "";
				bool same = version == Version;
				body = same
					? "{\"responseCode\":0,\"responseMessage\":\"ok\"}"
					: "{\"responseCode\":1,\"responseMessage\":" + JsonSerializer.Serialize("version mismatch: server " + Version) + "}";
				contentType = "application/json; charset=utf-8";
				note = "version " + version + (same ? " ok" : " mismatch");
			}
			else if (request.HttpMethod == "POST" && endpoint.EndsWith(".php", StringComparison.OrdinalIgnoreCase))
			{
				string datas;
				form.TryGetValue("datas", out datas);
				lock (Refuse)
					if (Refuse.TryGetValue(endpoint, out int refused) && refused > 0) { Refuse[endpoint] = refused - 1; note = "refused"; }
				if (note.Length == 0) note = Store(endpoint, datas);
				body = Encoder.AES_encrypt(note == null ? "ok" : "fail");
				note = note == null ? "ok" : "fail (" + note + ")";
			}
			else
			{
				status = 404;
				body = "Not Found";
			}
		}
		catch (Exception e)
		{
			status = 500;
			body = e.Message;
		}

		if (Verbose)
			Console.WriteLine(request.HttpMethod + " " + path + " -> " + status + " " + note);
		try
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
		catch (Exception) { }
	}

	/// <summary>The fields of an application/x-www-form-urlencoded body.</summary>
	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		string text;
		using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			text = reader.ReadToEnd();
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0) continue;
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			form[key] = value;
		}
		return form;
	}

	/// <summary>Decrypts and stores the records of one post; null when stored, else why not.</summary>
	string Store(string endpoint, string datas)
	{
		if (string.IsNullOrEmpty(datas)) return "no datas";
		// A '+' of the Base64 that was sent without URL encoding arrives as a space.
		string json = Encoder.AES_decrypt(datas.Replace(' ', '+'));
		if (json.Length == 0) return "does not decrypt";

		List<Record> records = new List<Record>();
		List<KeyValuePair<string, int[]>> goods = new List<KeyValuePair<string, int[]>>();
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				List<JsonElement> items = new List<JsonElement>();
				if (doc.RootElement.ValueKind == JsonValueKind.Object)
					foreach (JsonProperty p in doc.RootElement.EnumerateObject()) items.Add(p.Value);
				else if (doc.RootElement.ValueKind == JsonValueKind.Array)
					foreach (JsonElement e in doc.RootElement.EnumerateArray()) items.Add(e);
				else
					return "not a JSON object";
				if (items.Count == 0) return "no records";

				foreach (JsonElement item in items)
				{
					if (item.ValueKind != JsonValueKind.Object) return "a record is not an object";
					string id = null;
					int[] amounts = new int[GoodsFields.Length];
					bool hasGoods = false;
					foreach (JsonProperty p in item.EnumerateObject())
					{
						if (p.Name == "id")
						{
							if (p.Value.ValueKind == JsonValueKind.String) id = p.Value.GetString();
							else if (p.Value.ValueKind == JsonValueKind.Number) id = p.Value.GetRawText();
							continue;
						}
						int g = Array.IndexOf(GoodsFields, p.Name.ToLowerInvariant());
						int amount;
						if (g >= 0 && Number(p.Value, out amount))
						{
							amounts[g] += amount;
							hasGoods = true;
						}
					}
					if (id == null) return "a record has no id";
					records.Add(new Record { Endpoint = endpoint, UserId = id, Json = item.GetRawText() });
					if (hasGoods) goods.Add(new KeyValuePair<string, int[]>(id, amounts));
				}
			}
		}
		catch (JsonException)
		{
			return "not JSON";
		}

		lock (Records)
			Records.AddRange(records);
		lock (Goods)
			foreach (KeyValuePair<string, int[]> g in goods)
			{
				int[] totals;
				if (!Goods.TryGetValue(g.Key, out totals))
					Goods[g.Key] = totals = new int[GoodsFields.Length];
				for (int i = 0; i < totals.Length; i++) totals[i] += g.Value[i];
			}
		return null;
	}

	/// <summary>A JSON number, or a string holding one, as an int (fractions cut).</summary>
	static bool Number(JsonElement value, out int result)
	{
		result = 0;
		double d;
		if (value.ValueKind == JsonValueKind.Number) d = value.GetDouble();
		else if (value.ValueKind != JsonValueKind.String
			|| !double.TryParse(value.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
			return false;
		if (double.IsNaN(d) || d > int.MaxValue || d < int.MinValue) return false;
		result = (int)d;
		return true;
	}

	static void Main(string[] args)
	{
		int port = 8080;
		if (args.Length > 0 && !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: GameServer [PORT]");
			Environment.Exit(2);
		}
		GameServer server = Start(port);
		server.Verbose = true;
		Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);

		ManualResetEventSlim done = new ManualResetEventSlim();
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
		Thread stdin = new Thread(() => { while (Console.In.ReadLine() != null) { } done.Set(); });
		stdin.IsBackground = true;
		stdin.Start();
		done.Wait();
		server.Stop();
		Console.WriteLine("GameServer stopped");
	}
}
