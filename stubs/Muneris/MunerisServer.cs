// Stand-in for the Muneris server (not this project's code): an HTTP server on the loopback
// address that answers the library's requests from two files. A request is a POST of
// {"method", "header", "data"}; the answer is {"header": {"method"}, "data"}.
//   getEnvars    -> {"envars": the envars file's object}; 500 while that file can't be read.
//   readMessages -> {"messages": [...]}: the queued messages of the asked types (data.types, bits of
//                   1 credit "ty":"c" and 2 text; -1 all), at most data.maxCount (-1: no limit).
//                   Each is handed out once: it leaves the messages file.
// A queued message looks like {"id": "m1", "ty": "c", "subj": "Points", "body": {"credits": 100}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public static class MunerisServer
{
	static HttpListener listener;
	static string envarsFile;
	static string messagesFile;
	static readonly List<string> received = new List<string>();

	/// <summary>Serves the two files on a free loopback port; returns the address to post to.</summary>
	public static string Start(string envarsFile, string messagesFile)
	{
		Stop();
		MunerisServer.envarsFile = envarsFile;
		MunerisServer.messagesFile = messagesFile;
		lock (received) received.Clear();
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string url = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		HttpListener server = listener;
		Task.Run(() => Serve(server));
		return url;
	}

	public static void Stop()
	{
		if (listener == null) return;
		listener.Close();
		listener = null;
	}

	/// <summary>The methods asked for since Start, in order, answered or not.</summary>
	public static string[] Received
	{
		get { lock (received) return received.ToArray(); }
	}

	/// <summary>One request at a time, until the listener is closed.</summary>
	static async Task Serve(HttpListener server)
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = await server.GetContextAsync().ConfigureAwait(false); }
			catch (Exception) { return; }
			Answer(context);
		}
	}

	static void Answer(HttpListenerContext context)
	{
		int status = 200;
		string text;
		try
		{
			JsonNode request = JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
			string method = (string)request["method"];
			lock (received) received.Add(method);
			JsonObject data = new JsonObject();
			if (method == "getEnvars") data["envars"] = JsonNode.Parse(File.ReadAllText(envarsFile));
			else if (method == "readMessages") data["messages"] = HandOut(request["data"]);
			else status = 404;
			text = new JsonObject { ["header"] = new JsonObject { ["method"] = method }, ["data"] = data }.ToJsonString();
		}
		catch (Exception e)
		{
			status = 500;
			text = e.Message;
		}
		byte[] body = Encoding.UTF8.GetBytes(text);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	static JsonArray HandOut(JsonNode asked)
	{
		int types = asked?["types"] == null ? -1 : (int)asked["types"];
		int maxCount = asked?["maxCount"] == null ? -1 : (int)asked["maxCount"];
		JsonArray queued = JsonNode.Parse(File.ReadAllText(messagesFile)).AsArray();
		JsonArray handed = new JsonArray();
		JsonArray kept = new JsonArray();
		foreach (JsonNode message in queued)
		{
			int type = (string)message["ty"] == "c" ? 1 : 2;
			bool wanted = (type & types) != 0 && (maxCount < 0 || handed.Count < maxCount);
			(wanted ? handed : kept).Add(message.DeepClone());
		}
		File.WriteAllText(messagesFile, kept.ToJsonString());
		return handed;
	}
}
