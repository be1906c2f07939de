// Stand-in for the game's stages web server (the server_mr/*.php scripts; not rebuilt): an HttpListener on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

// Stages are kept in <folder>/stages.txt, one a line: "id<TAB>likes<TAB>dislikes<TAB>stage<TAB>solution".
// A stage entry in replies is "id|WxH/rows/solution|likes|dislikes"; lists join entries with ';'.
public class StagesServer
{
	public const string SecretKey = "YOUR_SECRET_KEY";
	const int RandomCount = 20;

	class Entry { public int id, likes, dislikes; public string stage, solution; }

	readonly string folder;
	readonly List<Entry> stages = new List<Entry>();
	HttpListener listener;
	Thread thread;

	public string Url { get; private set; }
	string FilePath { get { return Path.Combine(folder, "stages.txt"); } }

	public StagesServer(string folder)
	{
		this.folder = folder;
		Directory.CreateDirectory(folder);
		if (File.Exists(FilePath))
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t');
				if (p.Length == 5)
					stages.Add(new Entry { id = int.Parse(p[0]), likes = int.Parse(p[1]), dislikes = int.Parse(p[2]), stage = p[3], solution = p[4] });
			}
	}

	public string Start(int port)
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		HttpListener l = listener;
		thread = new Thread(() => Serve(l)) { IsBackground = true };
		thread.Start();
		Url = "http://127.0.0.1:" + port;
		return Url;
	}

	public void Stop()
	{
		if (listener == null)
			return;
		listener.Close();
		thread.Join(2000);
		listener = null;
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public static string Md5(string text)
	{
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}

	// Stores a level as if a player had uploaded it; returns its new id.
	public int AddStage(string stageString, string solution)
	{
		lock (stages)
		{
			// Ids start above the campaign's stage ids: both key the save's "Stg"+id flags.
			Entry e = new Entry { id = stages.Count == 0 ? 1000 : stages.Max(s => s.id) + 1, stage = stageString, solution = solution };
			stages.Add(e);
			Save();
			return e.id;
		}
	}

	void Save()
	{
		File.WriteAllLines(FilePath, stages.Select(s => s.id + "\t" + s.likes + "\t" + s.dislikes + "\t" + s.stage + "\t" + s.solution));
	}

	void Serve(HttpListener l)
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = l.GetContext(); }
			catch { return; }
			try
			{
				string reply = Answer(ctx.Request);
				byte[] body = Encoding.UTF8.GetBytes(reply ?? "not found");
				ctx.Response.StatusCode = reply == null ? 404 : 200;
				ctx.Response.ContentType = "text/plain; charset=utf-8";
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch
			{
				try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { }
			}
		}
	}

	string Answer(HttpListenerRequest request)
	{
		Dictionary<string, string> f = Form(request);
		lock (stages)
		{
			switch (request.Url.AbsolutePath)
			{
				case "/server_mr/SaveStage.php":
				{
					string stage = Field(f, "stringStage"), solution = Field(f, "solution");
					if (Field(f, "hash") != Md5(stage + SecretKey) || stage.Split('/').Length != 2 || solution.Contains('/')
						|| (stage + solution).IndexOfAny(new char[] { '|', ';', '\t', '\r', '\n' }) >= 0)
						return "error";
					return AddStage(stage, solution).ToString();
				}
				case "/server_mr/GetTop10_v2.php":
					return Join(stages.OrderByDescending(s => s.likes).ThenBy(s => s.id).Take(10));
				case "/server_mr/GetRandomStages_v2.php":
					return Join(stages.OrderBy(s => Random.Shared.Next()).Take(RandomCount));
				case "/server_mr/GetStageByID_v2.php":
					return Join(stages.Where(s => s.id.ToString() == Field(f, "idStage")));
				case "/server_mr/LikeStage.php":
				case "/server_mr/DislikeStage.php":
				{
					string id = Field(f, "idStage");
					Entry e = stages.Find(s => s.id.ToString() == id);
					if (e == null || Field(f, "hash") != Md5(id + SecretKey))
						return "error";
					if (request.Url.AbsolutePath == "/server_mr/LikeStage.php")
						e.likes++;
					else
						e.dislikes++;
					Save();
					return "ok";
				}
				case "/server_mr/GetLikesDislikes.php":
				{
					Entry e = stages.Find(s => s.id.ToString() == Field(f, "idStage"));
					return e == null ? "" : e.likes + "," + e.dislikes;
				}
				default:
					return null;
			}
		}
	}

	static string Join(IEnumerable<Entry> entries)
	{
		return string.Join(";", entries.Select(s => s.id + "|" + s.stage + "/" + s.solution + "|" + s.likes + "|" + s.dislikes));
	}

	static string Field(Dictionary<string, string> f, string name)
	{
		string v;
		return f.TryGetValue(name, out v) ? v : "";
	}

	// Query string and url-encoded form body fields.
	static Dictionary<string, string> Form(HttpListenerRequest r)
	{
		string body = "";
		if (r.HasEntityBody)
			using (StreamReader reader = new StreamReader(r.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
		Dictionary<string, string> f = new Dictionary<string, string>();
		foreach (string pair in (r.Url.Query.TrimStart('?') + "&" + body).Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			f[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return f;
	}
}
