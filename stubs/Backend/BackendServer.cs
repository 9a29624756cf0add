// Stand-in for the game's server: answers DBHandle's requests, the news and apps feeds with their images, and the login page, over HTTP on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public class BackendServer
{
	const string NewsImages = "https://news.example/images/";

	public Store Store;
	public TextWriter Log;
	HttpListener listener;
	Thread thread;

	public int Port { get; private set; }

	public static int Main(string[] args)
	{
		int port = 5123;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port")
			{
				port = int.Parse(args[i + 1]);
			}
		}
		BackendServer server = Start(port);
		server.Log = Console.Out;
		Console.WriteLine("Backend listening on http://127.0.0.1:" + server.Port + "/");
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	// Port 0 picks a free port
	public static BackendServer Start(int port)
	{
		BackendServer server = new BackendServer();
		server.Store = Store.Load(Path.Combine(Path.GetDirectoryName(typeof(BackendServer).Assembly.Location), "seed.json"));
		server.listener = new HttpListener();
		server.Port = port == 0 ? FreePort() : port;
		server.listener.Prefixes.Add("http://127.0.0.1:" + server.Port + "/");
		server.listener.Start();
		server.thread = new Thread(server.Serve) { IsBackground = true, Name = "Backend" };
		server.thread.Start();
		return server;
	}

	public void Stop()
	{
		listener.Close();
		thread.Join(2000);
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			Handle(context);
		}
	}

	class Reply
	{
		public int Status = 200;
		public string Type = "application/json";
		public byte[] Body;
	}

	void Handle(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string host = request.Headers["X-Forwarded-Host"] ?? request.Url.Host;
		Reply reply;
		try
		{
			string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
			JsonNode body = text.Trim().Length > 0 ? JsonNode.Parse(text) : new JsonObject();
			lock (Store)
			{
				reply = Route(request.HttpMethod, host, request.Url.AbsolutePath, request.QueryString["school"], body);
			}
		}
		catch (Exception e)
		{
			reply = Error(400, "badRequest");
			if (Log != null)
			{
				Log.WriteLine(e.GetType().Name + ": " + e.Message);
			}
		}
		if (Log != null)
		{
			Log.WriteLine(request.HttpMethod + " " + host + request.Url.PathAndQuery + " -> " + reply.Status);
		}
		try
		{
			context.Response.StatusCode = reply.Status;
			context.Response.ContentType = reply.Type;
			context.Response.ContentLength64 = reply.Body.Length;
			context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
			context.Response.Close();
		}
		catch (HttpListenerException)
		{
		}
	}

	Reply Route(string method, string host, string path, string school, JsonNode body)
	{
		if (host == "login.example")
		{
			return new Reply { Type = "text/html", Body = Encoding.UTF8.GetBytes("<html><body><h1>Obranor sign-in</h1><p>Sign in from the game.</p></body></html>") };
		}
		switch (method + " " + path)
		{
			case "GET /schools": return Schools();
			case "GET /groups": return Groups(school);
			case "POST /login": return Login(body);
			case "POST /parent/login": return ParentLogin(body);
			case "POST /international/login": return InternationalLogin(body);
			case "POST /parent/groups": return ParentGroups(body);
			case "POST /international/session": return Session(body);
			case "POST /missions": return Missions(body);
			case "POST /gamedata": return GameData(body);
			case "POST /currencies": return Currencies(body);
			case "POST /upload": return Upload(body);
			case "GET /wp-json/news-feed/v2/news": return NewsFeed();
			case "GET /wp-json/news-feed/v2/apps": return AppsFeed();
		}
		if (method == "GET" && path.StartsWith("/images/") && path.EndsWith(".png") && ImageNames().Contains(path.Substring(8, path.Length - 12)))
		{
			return new Reply { Type = "image/png", Body = BlankPng(8, 8) };
		}
		return Error(404, "notFound");
	}

	#region Login

	Reply Schools()
	{
		JsonArray schools = new JsonArray();
		foreach (Store.School s in Store.Schools)
		{
			schools.Add(new JsonObject { ["id"] = s.Id, ["name"] = s.Name, ["district"] = s.District });
		}
		return Json(new JsonObject { ["schools"] = schools });
	}

	Reply Groups(string school)
	{
		if (!Store.Schools.Exists(s => s.Id == school))
		{
			return Error(404, "notFound");
		}
		JsonArray groups = new JsonArray();
		foreach (Store.Group g in Store.Groups.FindAll(g => g.SchoolId == school))
		{
			groups.Add(new JsonObject { ["id"] = g.Id, ["name"] = g.Name });
		}
		return Json(new JsonObject { ["groups"] = groups });
	}

	Reply Login(JsonNode body)
	{
		string groupId = Text(body["groupId"]), pin = Text(body["pin"]);
		Store.Pupil pupil = Store.Pupils.Find(p => p.GroupId == groupId && p.Pin == pin);
		if (pupil == null)
		{
			return Error(403, "credentials");
		}
		if (!Licensed(pupil, Text(body["metaName"])))
		{
			return Error(403, "badLicense");
		}
		return UserReply(pupil.Id, pupil.FirstName, false);
	}

	Reply ParentLogin(JsonNode body)
	{
		string userName = Text(body["username"]), password = Text(body["password"]);
		Store.Parent parent = Store.Parents.Find(p => p.UserName == userName && p.Password == password);
		if (parent == null)
		{
			return Error(403, "credentials");
		}
		return UserReply(parent.Id, parent.FirstName, true);
	}

	Reply UserReply(string userId, string firstName, bool isParent)
	{
		JsonObject user = new JsonObject { ["userID"] = userId, ["accessToken"] = Store.IssueToken(userId), ["firstName"] = firstName, ["isParent"] = isParent };
		return Json(new JsonObject { ["user"] = user });
	}

	Reply InternationalLogin(JsonNode body)
	{
		string userName = Text(body["username"]), password = Text(body["password"]);
		Store.Pupil pupil = Store.Pupils.Find(p => p.UserName != null && p.UserName == userName && p.Password == password);
		if (pupil == null)
		{
			return Error(403, "credentials");
		}
		if (!Licensed(pupil, Text(body["metaName"])))
		{
			return Error(403, "badLicense");
		}
		return Json(new JsonObject { ["userId"] = pupil.Id, ["token"] = Store.IssueToken(pupil.Id), ["name"] = pupil.FirstName });
	}

	bool Licensed(Store.Pupil pupil, string metaName)
	{
		Store.School school = Store.SchoolOf(pupil);
		return school != null && school.Games.Contains(metaName);
	}

	// The parent's children, all in the parent's one group (GotParentGroups keeps a single group's list); each child's "id" is its class's id
	// and "pc" its PIN, which the game signs in with
	Reply ParentGroups(JsonNode body)
	{
		string userId = User(body);
		Store.Parent parent = Store.Parents.Find(p => p.Id == userId);
		if (parent == null)
		{
			return Error(401, "token");
		}
		JsonArray students = new JsonArray();
		foreach (string childId in parent.Children)
		{
			Store.Pupil child = Store.FindPupil(childId);
			if (child != null)
			{
				students.Add(new JsonObject { ["id"] = child.GroupId, ["firstName"] = child.FirstName, ["lastName"] = child.LastName, ["pc"] = child.Pin });
			}
		}
		JsonObject groups = new JsonObject { [parent.Id] = new JsonObject { ["students"] = students } };
		return Json(new JsonObject { ["groups"] = groups });
	}

	// Checks the saved session and renews its token
	Reply Session(JsonNode body)
	{
		string userId = User(body);
		if (userId == null)
		{
			return Error(401, "token");
		}
		Store.Tokens.Remove(Text(body["accessToken"]));
		return Json(new JsonObject { ["userId"] = userId, ["token"] = Store.IssueToken(userId), ["name"] = Store.FirstName(userId) });
	}

	// The user the body's userId and accessToken name, or null when the token is not theirs
	string User(JsonNode body)
	{
		string userId = Text(body["userId"]);
		return Store.TokenValid(userId, Text(body["accessToken"])) ? userId : null;
	}

	#endregion

	#region Game

	Reply Missions(JsonNode body)
	{
		string userId = User(body);
		if (userId == null)
		{
			return Error(401, "token");
		}
		JsonArray missions = new JsonArray();
		foreach (Store.Mission m in Store.OpenMissions(userId, Text(body["metaName"])))
		{
			missions.Add(new JsonObject { ["id"] = m.Id, ["missionSegmentID"] = m.Id, ["segmentTag"] = m.SegmentTag, ["segmentName"] = m.SegmentTag,
				["segmentDisplayName"] = m.DisplayName, ["createdTime"] = m.Created.ToString(Store.DateFormat, CultureInfo.InvariantCulture) });
		}
		return Json(new JsonObject { ["missions"] = missions });
	}

	Reply GameData(JsonNode body)
	{
		string userId = User(body);
		if (userId == null)
		{
			return Error(401, "token");
		}
		string metaName = Text(body["metaName"]);
		JsonArray saves = new JsonArray();
		foreach (Store.GameSave g in Store.GameData.FindAll(g => g.UserId == userId && g.MetaName == metaName))
		{
			saves.Add(new JsonObject { ["timestamp"] = g.Timestamp.ToString(Store.DateFormat, CultureInfo.InvariantCulture), ["order"] = g.Order,
				["data"] = g.Data == null ? null : g.Data.DeepClone(), ["deviceToken"] = g.DeviceToken });
		}
		return Json(new JsonObject { ["gameData"] = saves });
	}

	Reply Currencies(JsonNode body)
	{
		string userId = User(body);
		if (userId == null)
		{
			return Error(401, "token");
		}
		JsonArray currencies = new JsonArray();
		foreach (KeyValuePair<string, long> c in Store.CurrenciesOf(userId))
		{
			currencies.Add(new JsonObject { ["tag"] = c.Key, ["value"] = c.Value.ToString(CultureInfo.InvariantCulture) });
		}
		return Json(new JsonObject { ["currencies"] = currencies });
	}

	// Segment results and currency changes are taken once per transaction GUID; the game data replaces the device's last save
	Reply Upload(JsonNode body)
	{
		string userId = User(body);
		if (userId == null)
		{
			return Error(401, "token");
		}
		string metaName = Text(body["metaName"]);
		foreach (JsonNode r in Items(body["segmentResults"]))
		{
			string guid = TransactionGuid(r);
			if (!Store.SegmentResults.Exists(s => s.UserId == userId && s.TransactionGuid == guid))
			{
				Store.SegmentResults.Add(new Store.SegmentResult { UserId = userId, MetaName = metaName, TransactionGuid = guid, SegmentTag = Text(r["segmentTag"]),
					NumberOfLevels = Number(r["numberOfLevels"]), NumberOfTries = Number(r["numberOfTries"]), MissionId = Text(r["missionId"]), Received = DateTime.Now });
			}
		}
		foreach (JsonNode c in Items(body["currencies"]))
		{
			Store.ApplyTransaction(userId, TransactionGuid(c), Text(c["currencyTag"]), Number(c["modification"]));
		}
		JsonNode gameData = body["gameData"];
		if (gameData != null)
		{
			List<KeyValuePair<string, string>> merged = new List<KeyValuePair<string, string>>();
			foreach (JsonNode m in Items(gameData["mergedGameDataToRemove"]))
			{
				merged.Add(new KeyValuePair<string, string>(Text(m["timestamp"]), Text(m["deviceToken"])));
			}
			JsonNode data = gameData["data"];
			Store.SaveGameData(userId, metaName, Text(gameData["deviceToken"]), Number(gameData["order"]), data == null ? null : data.DeepClone(), merged);
		}
		return Json(new JsonObject { ["ok"] = true });
	}

	// The old backend names the key transactionGUID, the new one transactionGuid
	static string TransactionGuid(JsonNode item)
	{
		return Text(item["transactionGUID"] ?? item["transactionGuid"]);
	}

	#endregion

	#region News

	// The languages that have any text in the feed items
	static List<string> Languages(List<Store.FeedItem> items)
	{
		List<string> languages = new List<string>();
		foreach (Store.FeedItem item in items)
		{
			foreach (string language in item.Text.Keys)
			{
				if (!languages.Contains(language))
				{
					languages.Add(language);
				}
			}
		}
		return languages;
	}

	Reply NewsFeed()
	{
		JsonObject feed = new JsonObject();
		List<Store.FeedItem> all = new List<Store.FeedItem>(Store.News);
		all.AddRange(Store.Promos);
		List<Store.FeedItem> news = new List<Store.FeedItem>(Store.News);
		news.Sort((a, b) => b.Posted.CompareTo(a.Posted));
		foreach (string language in Languages(all))
		{
			JsonArray pieces = new JsonArray();
			foreach (Store.FeedItem n in news.FindAll(n => n.Text.ContainsKey(language)))
			{
				bool isApp = n.AppleId != null || n.PlayId != null;
				JsonObject piece = new JsonObject { ["newsId"] = n.Id, ["headerText"] = n.Text[language][0], ["breadText"] = n.Text[language][1],
					["datePosted"] = n.Posted.ToString("yyyy:MM:dd HH*mm*ss", CultureInfo.InvariantCulture), ["newsImageUrl"] = NewsImages + n.Image + ".png",
					["selectedImageUrl"] = NewsImages + n.Image + "-selected.png", ["is_app"] = isApp };
				if (isApp)
				{
					piece["apple_id"] = n.AppleId ?? string.Empty;
					piece["play_id"] = n.PlayId ?? string.Empty;
				}
				// the game takes a piece as featured when the key is there at all
				if (n.Featured)
				{
					piece["featuredNews"] = true;
					piece["featuredImageUrl"] = NewsImages + n.Image + "-featured.png";
				}
				pieces.Add(piece);
			}
			JsonArray promos = new JsonArray();
			foreach (Store.FeedItem p in Store.Promos.FindAll(p => p.Text.ContainsKey(language)))
			{
				promos.Add(new JsonObject { ["breadText"] = p.Text[language][0], ["newsImageUrl"] = NewsImages + p.Image + ".png" });
			}
			feed["news_" + language] = pieces;
			feed["promo_" + language] = promos;
		}
		return Json(feed);
	}

	Reply AppsFeed()
	{
		JsonObject feed = new JsonObject();
		foreach (string language in Languages(Store.Apps))
		{
			JsonArray apps = new JsonArray();
			foreach (Store.FeedItem a in Store.Apps.FindAll(a => a.Text.ContainsKey(language)))
			{
				apps.Add(new JsonObject { ["appId"] = a.Id, ["nameText"] = a.Text[language][0], ["gameTitle"] = a.Text[language][1], ["infoText"] = a.Text[language][2],
					["itunesId"] = a.AppleId ?? "0", ["googleId"] = a.PlayId ?? "0", ["appImageUrl"] = NewsImages + a.Image + ".png" });
			}
			feed["apps_" + language] = apps;
		}
		return Json(feed);
	}

	// The names of the images that the feeds point at
	HashSet<string> ImageNames()
	{
		HashSet<string> names = new HashSet<string>();
		foreach (Store.FeedItem n in Store.News)
		{
			names.Add(n.Image);
			names.Add(n.Image + "-selected");
			if (n.Featured)
			{
				names.Add(n.Image + "-featured");
			}
		}
		foreach (Store.FeedItem p in Store.Promos)
		{
			names.Add(p.Image);
		}
		foreach (Store.FeedItem a in Store.Apps)
		{
			names.Add(a.Image);
		}
		return names;
	}

	// A white PNG: signature, IHDR (8-bit RGBA), one zlib IDAT of unfiltered rows, IEND
	static byte[] BlankPng(int width, int height)
	{
		MemoryStream raw = new MemoryStream();
		for (int y = 0; y < height; y++)
		{
			raw.WriteByte(0);
			for (int x = 0; x < width * 4; x++)
			{
				raw.WriteByte(255);
			}
		}
		MemoryStream packed = new MemoryStream();
		using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
		{
			raw.WriteTo(z);
		}
		MemoryStream png = new MemoryStream();
		png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
		byte[] header = new byte[13];
		BigEndian(header, 0, width);
		BigEndian(header, 4, height);
		header[8] = 8;
		header[9] = 6;
		Chunk(png, "IHDR", header);
		Chunk(png, "IDAT", packed.ToArray());
		Chunk(png, "IEND", new byte[0]);
		return png.ToArray();
	}

	static void Chunk(Stream png, string type, byte[] data)
	{
		byte[] chunk = new byte[data.Length + 12];
		BigEndian(chunk, 0, data.Length);
		Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
		Array.Copy(data, 0, chunk, 8, data.Length);
		uint crc = 0xFFFFFFFF;
		for (int i = 4; i < data.Length + 8; i++)
		{
			crc ^= chunk[i];
			for (int k = 0; k < 8; k++)
			{
				crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
		}
		BigEndian(chunk, data.Length + 8, (int)~crc);
		png.Write(chunk, 0, chunk.Length);
	}

	static void BigEndian(byte[] bytes, int at, int value)
	{
		bytes[at] = (byte)(value >> 24);
		bytes[at + 1] = (byte)(value >> 16);
		bytes[at + 2] = (byte)(value >> 8);
		bytes[at + 3] = (byte)value;
	}

	#endregion

	#region JSON

	static Reply Json(JsonNode node)
	{
		return new Reply { Body = Encoding.UTF8.GetBytes(node.ToJsonString()) };
	}

	static Reply Error(int status, string errorType)
	{
		return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(new JsonObject { ["errorType"] = errorType }.ToJsonString()) };
	}

	// A string or number as text (the game sends ids both ways)
	static string Text(JsonNode node)
	{
		if (node == null)
		{
			return null;
		}
		return node.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
	}

	static long Number(JsonNode node)
	{
		return long.Parse(Text(node), CultureInfo.InvariantCulture);
	}

	static IEnumerable<JsonNode> Items(JsonNode node)
	{
		return node as JsonArray ?? new JsonArray();
	}

	#endregion
}
