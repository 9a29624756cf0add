// Stand-in for the game's server: its data (schools, groups, pupils with PINs, parents, missions, game data, currencies, segment results, news and apps), seeded from seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;

public class Store
{
	public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

	public class School { public string Id, Name, District; public List<string> Games = new List<string>(); }
	public class Group { public string Id, SchoolId, Name; }
	public class Pupil { public string Id, GroupId, FirstName, LastName, Pin, UserName, Password; }
	public class Parent { public string Id, UserName, Password, FirstName; public List<string> Children = new List<string>(); }
	public class Mission { public string Id, GroupId, MetaName, SegmentTag, DisplayName; public DateTime Created; }
	public class GameSave { public string UserId, MetaName, DeviceToken; public DateTime Timestamp; public long Order; public JsonNode Data; }
	public class SegmentResult { public string UserId, MetaName, TransactionGuid, SegmentTag, MissionId; public long NumberOfLevels, NumberOfTries; public DateTime Received; }
	// A news piece, promo or app; Text holds per language [header, body] (news), [text] (promo) or [name, title, info] (apps)
	public class FeedItem { public string Id, Image, AppleId, PlayId; public bool Featured; public DateTime Posted; public Dictionary<string, string[]> Text = new Dictionary<string, string[]>(); }

	public List<School> Schools = new List<School>();
	public List<Group> Groups = new List<Group>();
	public List<Pupil> Pupils = new List<Pupil>();
	public List<Parent> Parents = new List<Parent>();
	public List<Mission> Missions = new List<Mission>();
	public List<GameSave> GameData = new List<GameSave>();
	public List<SegmentResult> SegmentResults = new List<SegmentResult>();
	public Dictionary<string, Dictionary<string, long>> Currencies = new Dictionary<string, Dictionary<string, long>>();
	public List<string> AppliedTransactions = new List<string>();
	public Dictionary<string, string> Tokens = new Dictionary<string, string>();
	public List<FeedItem> News = new List<FeedItem>();
	public List<FeedItem> Promos = new List<FeedItem>();
	public List<FeedItem> Apps = new List<FeedItem>();

	public static Store Load(string file)
	{
		JsonNode seed = JsonNode.Parse(File.ReadAllText(file));
		Store store = new Store();
		foreach (JsonNode s in Items(seed, "schools"))
		{
			School school = new School { Id = Str(s, "id"), Name = Str(s, "name"), District = Str(s, "district") };
			foreach (JsonNode g in Items(s, "games"))
			{
				school.Games.Add(g.GetValue<string>());
			}
			store.Schools.Add(school);
		}
		foreach (JsonNode g in Items(seed, "groups"))
		{
			store.Groups.Add(new Group { Id = Str(g, "id"), SchoolId = Str(g, "school"), Name = Str(g, "name") });
		}
		foreach (JsonNode p in Items(seed, "pupils"))
		{
			store.Pupils.Add(new Pupil { Id = Str(p, "id"), GroupId = Str(p, "group"), FirstName = Str(p, "firstName"), LastName = Str(p, "lastName"),
				Pin = Str(p, "pin"), UserName = Str(p, "username"), Password = Str(p, "password") });
		}
		foreach (JsonNode p in Items(seed, "parents"))
		{
			Parent parent = new Parent { Id = Str(p, "id"), UserName = Str(p, "username"), Password = Str(p, "password"), FirstName = Str(p, "firstName") };
			foreach (JsonNode c in Items(p, "children"))
			{
				parent.Children.Add(c.GetValue<string>());
			}
			store.Parents.Add(parent);
		}
		foreach (JsonNode m in Items(seed, "missions"))
		{
			store.Missions.Add(new Mission { Id = Str(m, "id"), GroupId = Str(m, "group"), MetaName = Str(m, "metaName"), SegmentTag = Str(m, "segmentTag"),
				DisplayName = Str(m, "displayName"), Created = Date(Str(m, "created")) });
		}
		foreach (JsonNode c in Items(seed, "currencies"))
		{
			store.Modify(Str(c, "user"), Str(c, "tag"), c["value"].GetValue<long>());
		}
		store.News = Feed(seed, "news");
		store.Promos = Feed(seed, "promo");
		store.Apps = Feed(seed, "apps");
		return store;
	}

	static List<FeedItem> Feed(JsonNode seed, string key)
	{
		List<FeedItem> list = new List<FeedItem>();
		foreach (JsonNode n in Items(seed, key))
		{
			FeedItem item = new FeedItem { Id = Str(n, "id"), Image = Str(n, "image"), AppleId = Str(n, "apple") ?? Str(n, "itunes"),
				PlayId = Str(n, "play") ?? Str(n, "google"), Featured = n["featured"] != null && n["featured"].GetValue<bool>() };
			if (n["posted"] != null)
			{
				item.Posted = Date(Str(n, "posted"));
			}
			foreach (KeyValuePair<string, JsonNode> t in n["text"].AsObject())
			{
				if (t.Value is JsonArray)
				{
					List<string> parts = new List<string>();
					foreach (JsonNode part in t.Value.AsArray())
					{
						parts.Add(part.GetValue<string>());
					}
					item.Text[t.Key] = parts.ToArray();
				}
				else
				{
					item.Text[t.Key] = new string[] { t.Value.GetValue<string>() };
				}
			}
			list.Add(item);
		}
		return list;
	}

	static IEnumerable<JsonNode> Items(JsonNode node, string key)
	{
		JsonArray array = node[key] as JsonArray;
		return array ?? new JsonArray();
	}

	static string Str(JsonNode node, string key)
	{
		JsonNode value = node[key];
		return value == null ? null : value.GetValue<string>();
	}

	static DateTime Date(string text)
	{
		return DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture);
	}

	#region Look-ups

	public Group FindGroup(string id)
	{
		return Groups.Find(g => g.Id == id);
	}

	public School SchoolOf(Pupil pupil)
	{
		Group group = FindGroup(pupil.GroupId);
		return group == null ? null : Schools.Find(s => s.Id == group.SchoolId);
	}

	public Pupil FindPupil(string id)
	{
		return Pupils.Find(p => p.Id == id);
	}

	public string FirstName(string userId)
	{
		Pupil pupil = FindPupil(userId);
		if (pupil != null)
		{
			return pupil.FirstName;
		}
		Parent parent = Parents.Find(p => p.Id == userId);
		return parent == null ? null : parent.FirstName;
	}

	// A new access token for the user; the user may hold several (one per device)
	public string IssueToken(string userId)
	{
		string token = Guid.NewGuid().ToString("N");
		Tokens[token] = userId;
		return token;
	}

	public bool TokenValid(string userId, string token)
	{
		string owner;
		return userId != null && token != null && Tokens.TryGetValue(token, out owner) && owner == userId;
	}

	// The missions the user's group has for this game, less those the user has sent a result for
	public List<Mission> OpenMissions(string userId, string metaName)
	{
		List<Mission> open = new List<Mission>();
		Pupil pupil = FindPupil(userId);
		if (pupil == null)
		{
			return open;
		}
		foreach (Mission m in Missions)
		{
			if (m.GroupId == pupil.GroupId && m.MetaName == metaName && !SegmentResults.Exists(r => r.UserId == userId && r.MissionId == m.Id))
			{
				open.Add(m);
			}
		}
		open.Sort((a, b) => a.Created.CompareTo(b.Created));
		return open;
	}

	public Dictionary<string, long> CurrenciesOf(string userId)
	{
		Dictionary<string, long> currencies;
		if (!Currencies.TryGetValue(userId, out currencies))
		{
			currencies = new Dictionary<string, long>();
			Currencies[userId] = currencies;
		}
		return currencies;
	}

	public void Modify(string userId, string tag, long amount)
	{
		Dictionary<string, long> currencies = CurrenciesOf(userId);
		long value;
		currencies.TryGetValue(tag, out value);
		currencies[tag] = value + amount;
	}

	// A transaction is applied once, however often the game sends it again
	public void ApplyTransaction(string userId, string guid, string tag, long amount)
	{
		string key = userId + "/" + guid;
		if (AppliedTransactions.Contains(key))
		{
			return;
		}
		AppliedTransactions.Add(key);
		Modify(userId, tag, amount);
	}

	// Keeps one save per device: the new one replaces that device's last one, and the saves the game merged are dropped
	public void SaveGameData(string userId, string metaName, string deviceToken, long order, JsonNode data, List<KeyValuePair<string, string>> merged)
	{
		GameData.RemoveAll(g => g.UserId == userId && g.MetaName == metaName
			&& (g.DeviceToken == deviceToken || merged.Exists(m => m.Key == g.Timestamp.ToString(DateFormat, CultureInfo.InvariantCulture) && m.Value == g.DeviceToken)));
		GameData.Add(new GameSave { UserId = userId, MetaName = metaName, DeviceToken = deviceToken, Order = order, Data = data, Timestamp = DateTime.Now });
	}

	#endregion
}
