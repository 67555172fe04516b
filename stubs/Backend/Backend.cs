// Stand-in for the game's servers: a small HTTP server on 127.0.0.1 that the WWW stand-in reaches as its
// proxy, so every request for the code's placeholder hosts arrives here. It answers the connectivity probe
// and each PHP endpoint the scripts call, from its own state (the other files of this folder); every other
// path (promo image, asset bundles) answers 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public partial class Backend
{
	readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

	public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	// The value for the proxy setting (EngineHost.HttpProxy) that sends the game's requests here.
	public string ProxyUrl { get { return "http://127.0.0.1:" + Port; } }

	public static Backend Start()
	{
		Backend b = new Backend();
		b.listener.Start();
		Thread t = new Thread(b.Serve) { IsBackground = true, Name = "Backend" };
		t.Start();
		return b;
	}

	public void Stop() { listener.Stop(); }

	void Serve()
	{
		while (true)
		{
			TcpClient client;
			try { client = listener.AcceptTcpClient(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Handle(client));
		}
	}

	void Handle(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			try
			{
				string head = ReadHead(stream);
				string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
				string[] requestLine = lines[0].Split(' ');
				int length = 0;
				foreach (string l in lines)
					if (l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						length = int.Parse(l.Substring(15).Trim());
				byte[] body = new byte[length];
				for (int read = 0; read < length; )
				{
					int n = stream.Read(body, read, length - read);
					if (n <= 0) break;
					read += n;
				}
				Uri url = new Uri(requestLine[1]);
				Dictionary<string, string> form = ParseForm(Encoding.UTF8.GetString(body));
				foreach (KeyValuePair<string, string> q in ParseForm(url.Query.TrimStart('?'))) form[q.Key] = q.Value;
				string reply;
				int status = Answer(requestLine[0], url, form, out reply) ? 200 : 404;
				byte[] data = Encoding.UTF8.GetBytes(reply ?? "");
				string header = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: text/plain\r\nContent-Length: "
					+ data.Length + "\r\nConnection: close\r\n\r\n";
				stream.Write(Encoding.ASCII.GetBytes(header));
				stream.Write(data);
			}
			catch (Exception e) { Console.Error.WriteLine("Backend: " + e.Message); }
		}
	}

	static string ReadHead(Stream s)
	{
		StringBuilder sb = new StringBuilder();
		while (!sb.ToString().EndsWith("\r\n\r\n"))
		{
			int b = s.ReadByte();
			if (b < 0) break;
			sb.Append((char)b);
		}
		return sb.ToString();
	}

	static Dictionary<string, string> ParseForm(string text)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0) continue;
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	// Every form received, by path, in order: what the log endpoints keep.
	readonly Dictionary<string, List<Dictionary<string, string>>> received = new Dictionary<string, List<Dictionary<string, string>>>();

	// The forms received at a path so far.
	public List<Dictionary<string, string>> Received(string path)
	{
		lock (this)
		{
			List<Dictionary<string, string>> forms;
			return received.TryGetValue(path, out forms) ? new List<Dictionary<string, string>>(forms) : new List<Dictionary<string, string>>();
		}
	}

	// The reply for one request; false for a path this server doesn't serve.
	bool Answer(string method, Uri url, Dictionary<string, string> form, out string reply)
	{
		lock (this)
		{
			reply = "";
			if (url.Host == "google.com")   // the connectivity probe: any 200 answer
			{
				reply = "OK";
				return true;
			}
			string path = url.AbsolutePath;
			if (!received.ContainsKey(path)) received[path] = new List<Dictionary<string, string>>();
			received[path].Add(form);
			switch (path)
			{
			case "/ranking/ranking.php": reply = Ranking(form); return true;
			case "/cron_push/android_token_manager1.php": reply = PushTokens(form); return true;
			case "/android_push_registration.php": reply = Field(form, "registration_id") != "" ? "OK" : "ERROR"; return true;
			case "/crons_push_notice_event_tank2.php": PushChallenge(); reply = "OK"; return true;
			case "/notifyUpdateVersion/notifyUpdateVersion.php": reply = publishedVersion; return true;
			case "/rewardv14.php": reply = AdReward(form); return true;
			case "/giab.php": reply = PurchaseCheck(form); return true;
			case "/transaction.php": reply = Commit(form); return true;
			case "/analysis.php": reply = Field(form, "action") == "commitbuy" && Field(form, "boughtstring") != "" ? "OK" : "ERROR"; return true;
			case "/userlog.php": reply = Field(form, "version") != "" ? "OK" : "ERROR"; return true;
			case "/transactionActivitiesLog.php": reply = Field(form, "deviceid") != "" ? "OK" : "ERROR"; return true;
			case "/changecontrol.php": reply = "OK"; return true;
			case "/usewebview.txt": reply = ""; return true;   // the store review hasn't passed: no offer wall
			}
			received[path].Remove(form);
			return false;
		}
	}

	static string Field(Dictionary<string, string> form, string name)
	{
		string v;
		return form.TryGetValue(name, out v) ? v : "";
	}
}
