// The school edition (--edu) against the backend stand-in, started in this process: sign-in, auto sign-in, parent sign-in,
// log out and cloud save (the missions are played in each game's own tests). The seed has class code 5 / PIN 1234 = pupil Alva (id 42).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class SchoolTests : IDisposable
{
	/// <summary>
	/// Starts a fresh backend for every test, since xUnit builds a new instance of the class per
	/// test; the port it listens on is read back from Port when Args builds the command line.
	/// </summary>
	readonly BackendServer backend = BackendServer.Start(0);
	readonly StringWriter requests = new StringWriter();

	public SchoolTests()
	{
		// TextWriter.Synchronized serialises each write, so the test can call requests.ToString()
		// while the backend is still logging.
		backend.Log = TextWriter.Synchronized(requests);
	}

	public void Dispose()
	{
		// xUnit calls Dispose after each test, so every backend started in the field is stopped
		// again.
		backend.Stop();
	}

	string Args(string game)
	{
		return "--game " + game + " --edu --backend http://127.0.0.1:" + backend.Port;
	}

	// The web sign-in form: class code, then the PIN field, then the button
	static readonly string[] SignIn = { "wait 4", "type 5", "click 512 394", "type 1234", "click Sign in", "wait 3" };

	static string[] Then(string[] first, params string[] more)
	{
		// Returns a new array and leaves the shared sequence unchanged; Then(SignIn, "screen") is
		// the six sign-in steps followed by "screen".
		return first.Concat(more).ToArray();
	}

	static void AssertClean(string output)
	{
		// Every test ends with this check on the whole run's output.
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("keyMissing", output);
	}

	[Fact]
	public void APupilIsRefusedAWrongPinThenSignsInWithTheRightOne()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run(Args("hamster"), "wait 4", "type 5", "click 512 394", "type 9999", "click Sign in", "wait 2", "screen",
			"click 512 394", "type 1234", "click Sign in", "wait 3", "screen", "prefs");
		// Takes the output from the first screen dump onward, which is the dump taken after the
		// wrong PIN.
		string refused = output.Substring(output.IndexOf("> screen", StringComparison.Ordinal));
		// Cutting at the next "> click" keeps only that first dump, so the error message is
		// checked before the retry with the right PIN.
		Assert.Contains("\"Wrong class code or PIN.\"", refused.Substring(0, refused.IndexOf("> click", StringComparison.Ordinal)));
		Assert.Contains("\"Alva\"", game.After("screen"));
		Assert.Contains("\"Start\"", game.After("screen"));
		Assert.DoesNotContain("\"Sign in\"", game.After("screen"));
		Assert.Contains("PlayerID = 42", game.After("prefs"));
		Assert.Contains("UserFirstName = Alva", game.After("prefs"));
		// Signing in must lead to a successful missions request on the backend.
		Assert.Contains("POST 127.0.0.1/missions -> 200", requests.ToString());
		AssertClean(output);
	}

	[Fact]
	public void TheNextStartSignsInFromTheSavedLogin()
	{
		GamePlayer game = new GamePlayer();
		game.Run(Args("hamster"), SignIn);
		// Runs again on the same GamePlayer, so it starts from the prefs that the first run saved;
		// no sign-in commands are given.
		string output = game.Run(Args("hamster"), "wait 6", "screen");
		Assert.Contains("\"Alva\"", game.After("screen"));
		Assert.DoesNotContain("\"Sign in\"", game.After("screen"));
		Assert.Contains("LoggedIn", output);
		AssertClean(output);
	}

	[Fact]
	public void AParentSignsInAndPicksTheChildWhoPlays()
	{
		GamePlayer game = new GamePlayer();
		// After "click Parent", the user name and password are typed into two fields before the
		// sign-in button; the child is then chosen by name.
		string output = game.Run(Args("hamster"), "wait 4", "click Parent", "click 512 334", "type maria.berg", "click 512 394", "type garden7",
			"click Sign in", "wait 2", "screen", "click Alva", "wait 3", "screen", "prefs");
		// The child picker is checked against the whole output, because it is only in the first
		// screen dump.
		Assert.Contains("\"Who is playing?\"", output);
		Assert.Contains("\"Lina\"", output);
		Assert.Contains("\"Alva\"", game.After("screen"));
		Assert.Contains("\"Start\"", game.After("screen"));
		Assert.Contains("PlayerID = 42", game.After("prefs"));
		// Once a child is picked, the saved login is that child's rather than the parent's.
		Assert.Contains("LoggedInUserType = Child", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void ASavedParentGetsTheChildrenOnTheNextStartAndTheChosenChildSignsIn()
	{
		// A parent saved by an earlier sign-in: the start fetches the parent's groups and draws the game's own parent menu
		string token;
		// Every access to Store in these tests is made under this lock, including this token for
		// parent id "70".
		lock (backend.Store)
		{
			token = backend.Store.IssueToken("70");
		}
		GamePlayer game = new GamePlayer();
		// Each prefs line is type tag, key and value separated by tabs, with i for int and s for
		// string, so the start finds a parent already signed in.
		File.WriteAllText(game.PrefsFile, "i\tParentID\t70\ns\tParentAccessToken\t" + token + "\ns\tParentUserName\tMaria\n");
		string output = game.Run(Args("hamster"), "wait 4", "screen", "click Alva", "wait 3", "screen", "prefs");
		// Everything from the first screen dump on, which shows the game's own parent menu with
		// the children.
		string menu = output.Substring(output.IndexOf("> screen", StringComparison.Ordinal));
		Assert.Contains("\"Förälder\"", menu);
		Assert.Contains("\"Lina\"", menu);
		Assert.Contains("\"Start\"", game.After("screen"));
		Assert.Contains("PlayerID = 42", game.After("prefs"));
		Assert.Contains("LoggedInUserType = Child", game.After("prefs"));
		// The start must have fetched the saved parent's groups from the backend.
		Assert.Contains("POST 127.0.0.1/parent/groups -> 200", requests.ToString());
		AssertClean(output);
	}

	[Fact]
	public void LoggingOutClearsTheSavedLoginAndOpensTheSignInForm()
	{
		GamePlayer game = new GamePlayer();
		// After signing in, the commands open the log-out question, answer Yes and then dump the
		// screen and the prefs.
		string output = game.Run(Args("hamster"), Then(SignIn, "click 982 42", "wait 1", "screen", "click Yes", "wait 2", "screen", "prefs"));
		Assert.Contains("\"Do you want to log out?\"", output);
		Assert.Contains("\"Class code\"", game.After("screen"));
		Assert.Contains("PlayerID = 0", game.After("prefs"));
		// The Replace strips carriage returns, so an empty UserFirstName matches as "= \n"
		// whatever the line endings are.
		Assert.Contains("UserFirstName = \n", game.After("prefs").Replace("\r", ""));
		// A third start on the same prefs must show the form again, because the saved login is
		// gone.
		game.Run(Args("hamster"), "wait 5", "screen");
		Assert.Contains("\"Class code\"", game.After("screen"));
		AssertClean(output);
	}

	[Fact]
	public void AZenAndSaveFromTheCloudReachANewDeviceAndItsProgressIsUploaded()
	{
		// The first device skips the farm intro: its story progress is queued and uploaded
		GamePlayer first = new GamePlayer();
		// Skipping the intro with X queues the story progress; an empty queue afterwards means the
		// upload went through.
		string output = first.Run(Args("farm"), Then(SignIn, "click X", "wait 4", "prefs"));
		Assert.Contains("G142_UploadQueue = \n", first.After("prefs").Replace("\r", ""));
		lock (backend.Store)
		{
			// Single fails unless the backend holds exactly one farm save for the pupil.
			Store.GameSave save = backend.Store.GameData.Single(s => s.UserId == "42" && s.MetaName == "farm-en");
			Assert.Equal("{\"storyProgress\":true}", save.Data.ToJsonString());
		}
		AssertClean(output);

		// A second device gets the seeded zen and the saved progress, so it plays no intro
		GamePlayer second = new GamePlayer();
		// A new GamePlayer has its own prefs file, so the intro flag and the zen below can only
		// come from the cloud.
		output = second.Run(Args("farm"), Then(SignIn, "screen", "prefs"));
		Assert.Contains("Merge saves", output);
		Assert.DoesNotContain("IUS presents", output);
		Assert.Contains("\"Start\"", second.After("screen"));
		Assert.Contains("G142Intro = 1", second.After("prefs"));
		Assert.Contains("G142PlayerZen = 120", second.After("prefs"));
		AssertClean(output);

		// The shop's save as another device uploaded it (values1 cleared, the groceries bought and switched on): a new device's
		// chart shows the quest cleared, the next one open and the groceries on
		lock (backend.Store)
		{
			// A save as another device (a different DeviceToken) would upload it, put straight
			// into the store for the shop game.
			backend.Store.GameData.Add(new Store.GameSave { UserId = "42", MetaName = "shop1-en", DeviceToken = "tablet-2", Order = 5, Timestamp = DateTime.Now,
				Data = System.Text.Json.Nodes.JsonNode.Parse("{\"avatar\":\"0;0;0;0\",\"storyProgress\":1,"
					+ "\"progression\":{\"math_values1\":{\"questCleared\":true,\"questScore\":5}},\"rewards\":{\"Groceries1\":1}}") });
		}
		GamePlayer shop = new GamePlayer();
		output = shop.Run(Args("shop"), Then(SignIn, "wait 2", "click Start", "wait 3", "tap NPCHake", "wait 4", "screen",
			"click progChartUnlockGroceries1Icon2", "wait 1", "screen"));
		// Split's element 1 is the first screen dump, the chart before the reward icon is clicked.
		string chart = output.Split("> screen")[1];
		Assert.Contains("[progChartRegIcon2]", chart);
		Assert.Contains("[progChartShelfIcon1]", chart);
		Assert.Contains("Label (384, 245, 256, 256) [rewardImageGroceries11]", shop.After("screen"));
		AssertClean(output);
	}

	[Fact]
	public void AnUploadTheServerRefusesStaysQueuedAndGoesWithTheNextOne()
	{
		// The skipped intro's story progress is refused (the session's tokens are gone), then sent with the next start's pen upgrade
		GamePlayer game = new GamePlayer();
		Dictionary<string, string> tokens;
		// Live keeps one game running across several Do calls, so the tokens can be taken away in
		// the middle of the session.
		using (GamePlayer.Live live = new GamePlayer.Live(game, Args("farm")))
		{
			live.Do(SignIn);
			lock (backend.Store)
			{
				// The tokens are copied before Clear, so they can be put back after the game
				// stops.
				tokens = new Dictionary<string, string>(backend.Store.Tokens);
				backend.Store.Tokens.Clear();
			}
			Assert.Contains("Upload failed", live.Do("click X", "wait 4"));
			// The refused upload stays in the queue.
			Assert.DoesNotContain("G142_UploadQueue = \n", live.Do("prefs").Replace("\r", ""));
		}
		lock (backend.Store)
		{
			// The refused upload stored nothing for the pupil.
			Assert.DoesNotContain(backend.Store.GameData, s => s.UserId == "42");
			foreach (KeyValuePair<string, string> token in tokens)
			{
				// Restoring the same tokens makes the next start's saved login valid again.
				backend.Store.Tokens[token.Key] = token.Value;
			}
		}
		// The pen upgrade makes a new upload, and the queued story progress goes with it.
		string output = game.Run(Args("farm"), "wait 6", "click Start", "wait 10", "click Monday", "wait 3", "click symbolUpgradePen", "wait 2", "click Yes",
			"wait 4", "prefs");
		Assert.Contains("G142_UploadQueue = \n", game.After("prefs").Replace("\r", ""));
		lock (backend.Store)
		{
			Store.GameSave save = backend.Store.GameData.Single(s => s.UserId == "42" && s.MetaName == "farm-en");
			Assert.Contains("\"storyProgress\":true", save.Data.ToJsonString());
			Assert.Contains("\"penLevels\":1", save.Data.ToJsonString());
		}
		AssertClean(output);
	}

	[Fact]
	public void TheLocalSaveIsMergedWithAnotherDevicesCloudSave()
	{
		// This device has seen the intro; another device has got further in the quests and the tutorial
		GamePlayer game = new GamePlayer();
		// Makes this device's own first upload.
		game.Run(Args("farm"), Then(SignIn, "click X", "wait 4"));
		lock (backend.Store)
		{
			// Order 7 and a different DeviceToken stand for another device's later save, which has
			// storyProgress false.
			backend.Store.GameData.Add(new Store.GameSave { UserId = "42", MetaName = "farm-en", DeviceToken = "tablet-2", Order = 7, Timestamp = DateTime.Now,
				Data = System.Text.Json.Nodes.JsonNode.Parse("{\"progression\":2,\"tutorialStage\":3,\"storyProgress\":false}") });
		}
		string output = game.Run(Args("farm"), "wait 6", "prefs");
		Assert.Contains("Merge saves", output);
		Assert.Contains("G142Tutorial = 3", game.After("prefs"));
		Assert.Contains("G142Intro = 1", game.After("prefs"));
		// The local storyProgress true is kept over the cloud's false, while progression and
		// tutorialStage come from the cloud: {"storyProgress":true} merged with
		// {"progression":2,"tutorialStage":3,"storyProgress":false} gives the string shown.
		Assert.Contains("42GameDataCurrent = {\"storyProgress\":true,\"progression\":2,\"tutorialStage\":3}", game.After("prefs"));
		Assert.Contains("tablet-2", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void ThisDevicesOwnCloudSaveIsMergedOnlyWhenNewerThanItsLastUpload()
	{
		GamePlayer game = new GamePlayer();
		game.Run(Args("farm"), Then(SignIn, "click X", "wait 4"));
		Store.GameSave own;
		lock (backend.Store)
		{
			// The device's own save has Order 1 after its single upload.
			own = backend.Store.GameData.Single(s => s.UserId == "42" && s.MetaName == "farm-en");
			Assert.Equal(1, own.Order);
			// Changes the data in place but keeps Order 1, which equals the device's last upload.
			own.Data = System.Text.Json.Nodes.JsonNode.Parse("{\"storyProgress\":true,\"tutorialStage\":4}");
		}
		string output = game.Run(Args("farm"), "wait 6", "prefs");
		Assert.DoesNotContain("Merge saves", output);
		// With no merge, the tutorialStage of 4 in the cloud does not reach the prefs.
		Assert.Contains("G142Tutorial = 0", game.After("prefs"));
		lock (backend.Store)
		{
			// Order 2 is above the last upload's 1, so the next start merges and records 2 as the
			// upload order.
			own.Order = 2;
		}
		output = game.Run(Args("farm"), "wait 6", "prefs");
		Assert.Contains("Merge saves", output);
		Assert.Contains("G142Tutorial = 4", game.After("prefs"));
		Assert.Contains("42GameDataUploadOrder = 2", game.After("prefs"));
		AssertClean(output);
	}
}
