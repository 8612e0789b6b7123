// Stand-in for the game's server: serves http://127.0.0.1:PORT/adlobby1/rest/ on the loopback
// address only. One route per request class, at the class's url; bodies are the JSON that the
// request's Serialize writes. Every answer is computed from the state that earlier requests left.
// An error is answered as {"_t":"Error","error":"<code>"}, the one shape the game's decoder turns
// into ErrorException(error).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Boomlagoon.JSON;

public class GameServer
{
	public const string Path = "/adlobby1/rest/";

	/// One request as a route sees it: its body and its headers.
	public class Call
	{
		public JsonObject body;
		public string text;
		public NameValueCollectionView headers;
	}

	public class NameValueCollectionView
	{
		readonly System.Collections.Specialized.NameValueCollection values;
		public NameValueCollectionView(System.Collections.Specialized.NameValueCollection values) { this.values = values; }
		public string Get(string name) { return values == null ? null : values[name]; }
	}

	/// A route answers with the JSON text of its reply, or throws ServerError.
	public delegate string Route(Call call);

	public class ServerError : Exception
	{
		public readonly string code;
		public ServerError(string code) : base(code) { this.code = code; }
	}

	readonly Dictionary<string, Route> routes = new Dictionary<string, Route>();
	readonly HttpListener listener = new HttpListener();
	readonly object sync = new object();
	public int port;

	public GameServer(int port)
	{
		this.port = port;
	}

	public void Add(string url, Route route)
	{
		routes[url] = route;
	}

	public static string Error(string code)
	{
		JsonObject error = new JsonObject();
		error.Add("_t", "Error");
		error.Add("error", code);
		return error.ToString();
	}

	public void Start()
	{
		listener.Prefixes.Add("http://127.0.0.1:" + port + Path);
		listener.Start();
		listener.BeginGetContext(OnContext, null);
	}

	public void Stop()
	{
		listener.Close();
	}

	void OnContext(IAsyncResult result)
	{
		HttpListenerContext context;
		try
		{
			context = listener.EndGetContext(result);
		}
		catch (Exception)
		{
			return;
		}
		listener.BeginGetContext(OnContext, null);
		string answer;
		lock (sync)
		{
			answer = Answer(context.Request);
		}
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		context.Response.ContentType = "application/json";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	string Answer(HttpListenerRequest request)
	{
		string url = request.Url.AbsolutePath.Substring(Path.Length);
		string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
		Route route;
		if (!routes.TryGetValue(url, out route))
		{
			Console.WriteLine("unknown route: " + url);
			return Error("UnknownMethod");
		}
		Call call = new Call();
		call.text = text;
		call.body = JsonObject.Parse(text) ?? new JsonObject();
		call.headers = new NameValueCollectionView(request.Headers);
		try
		{
			string answer = route(call);
			Console.WriteLine(url + " <- " + Shorten(text) + " -> " + Shorten(answer));
			return answer;
		}
		catch (ServerError e)
		{
			Console.WriteLine(url + " <- " + Shorten(text) + " -> error " + e.code);
			return Error(e.code);
		}
	}

	static string Shorten(string s)
	{
		return s.Length > 300 ? s.Substring(0, 300) + "..." : s;
	}

	public static void Main(string[] args)
	{
		int port = 8123;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") port = int.Parse(args[i + 1]);
		}
		GameServer server = new GameServer(port);
		ServerState state = new ServerState();
		Routes.AddAll(server, state);
		server.Start();
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + Path);
		Console.Out.Flush();
		// The operator's lines, while standard input lasts; with none the server serves on.
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			lock (server.sync)
			{
				Console.WriteLine(Routes.Command(state, line));
			}
		}
		System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
	}
}
