// The Hamster (dig) flavour: the map from the save, a level played by the answers, the round threshold, the tutorial stages,
// the exit question, the chest node, practice (× and ÷), the shop, a teacher's mission and a cloud save.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using Live = GamePlayer.Live;

public class HamsterTests
{
	// Waits for the hamsters to show their numbers, works out the sum on screen ("7x2=" ?, or 8 over 2 = ?) and hits a hamster
	// whose number is (right) or is not the answer. A hamster's number is a TextMesh (with LookAt) on it, tapped where it shows.
	// The hit is done once the row of hit stars at the bottom shows one more right (starHamster1) or wrong (starHamster2) star.
	static void Hit(Live game, bool right)
	{
		// Polls up to 60 times with half-second waits, so a hamster must become hittable within
		// about 30 seconds of game time.
		for (int i = 0; i < 60; i++)
		{
			string screen = game.Do("screen");
			string[] sum = Regex.Matches(screen, "\"(.*)\" style=NumberText").Select(m => m.Groups[1].Value).ToArray();
			// Requiring "?" past the first label skips frames where the sum is not fully drawn
			// yet.
			if (Array.IndexOf(sum, "?") > 0)
			{
				// "7x2=" has its own label and splits into 7 and 2, giving 14. A division shows
				// its numbers as separate labels, so 8 and 2 give 4 by integer division.
				string[] ab = sum[0].Contains('x') ? sum[0].TrimEnd('=').Split('x') : sum;
				int answer = sum[0].Contains('x') ? int.Parse(ab[0]) * int.Parse(ab[1]) : int.Parse(ab[0]) / int.Parse(ab[1]);
				Match hamster = Regex.Matches(game.Do("objects Game Object"), "\\[TextMesh,MeshRenderer,LookAt\\] .* screen=(\\d+),(\\d+) text=\"(\\d+)\"")
					.FirstOrDefault(m => (m.Groups[3].Value == answer.ToString()) == right);
				string star = right ? "[starHamster1]" : "[starHamster2]";
				// The hit only counts once the star count grows; otherwise the loop waits and
				// tries again.
				if (hamster != null && Count(game.Do("click " + hamster.Groups[1] + " " + hamster.Groups[2], "wait 0.5", "screen"), star) > Count(screen, star)) return;
			}
			game.Do("wait 0.5");
		}
		throw new Exception("no hamster to hit:\n" + game.Do("screen", "objects Game Object"));
	}

	static int Count(string text, string part)
	{
		// Counts non-overlapping occurrences; for example "[a][a]" split on "[a]" gives three
		// pieces, so 2.
		return text.Split(part).Length - 1;
	}

	// Taps the dig blocks that open the next floor until none is left (a tap while a tutorial line shows does not dig).
	static void Dig(Live game)
	{
		bool seen = false;
		for (int i = 0; i < 60; i++)
		{
			bool none = game.Do("wait 0.5", "tap DigBlock(Clone)").Contains("! no active object");
			// A "none" before any block was dug does not end the loop, so calling Dig before the
			// blocks appear does not return early.
			if (seen && none) return;
			seen |= !none;
		}
		throw new Exception("no blocks dug:\n" + game.Do("screen"));
	}

	static GamePlayer Saved(params string[] prefs)
	{
		GamePlayer game = new GamePlayer();
		// Each prefs line is type, key and value separated by tabs; the PlayerID line always comes
		// before the caller's lines.
		File.WriteAllLines(game.PrefsFile, new[] { "i\tPlayerID\t0" }.Concat(prefs));
		return game;
	}

	static void AssertClean(string output)
	{
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("keyMissing", output);
	}

	[Fact]
	public void StartOpensTheMapWithTheNodesTheSaveCleared()
	{
		GamePlayer game = Saved("s\tDig0Progression\t1;2", "i\tDig0ProgressionCurrent\t2");
		string output = game.Run("--game hamster", "wait 4", "click Start", "wait 3", "screen");
		string map = game.After("screen");
		Assert.Contains("Button (448, 106.7, 128, 128) style=ProgressionQuest\n", map);
		Assert.Contains("Button (277.3, 448, 128, 128) style=ProgressionQuestNext", map);
		Assert.Contains("style=ProgressionChestLocked", map);
		AssertClean(output);
	}

	// The first run plays node 2 by the answers: the intro, then five rounds of five right hits. On the way the tutorial's stage is
	// saved: 0 on the menu and through the intro (its first message drawn), 2 (MoveTo) after the first right hit, 7 (Quest2) while
	// the first blocks wait to be dug, 8 (HighscoreMode) once dug, 9 (StarLevel) after the second round, 3 (ClickToHear) on the map,
	// 4 (TasksToComplete) in the shop.
	[Fact]
	public void TheFirstLevelPlayedByTheAnswersClearsTheNodeAndWalksTheTutorial()
	{
		GamePlayer game = new GamePlayer();
		Live live = new Live(game, "--game hamster");
		var stages = new System.Collections.Generic.List<string>();
		Action step = () => stages.Add(Regex.Match(live.Do("prefs"), "Dig0TutorialStage = (\\d+)").Groups[1].Value);
		string map, prefs;
		using (live)
		{
			live.Do("wait 4");
			step();
			Assert.Contains("\"Tap the hamster that has the right answer!\"", live.Do("click Start", "wait 3", "click 512 170", "wait 20", "screen"));
			step();
			Hit(live, true);
			Assert.Contains("\"Right! Keep tapping the hamsters with the right answers.\"", live.Do("screen"));
			step();
			Match coin = Regex.Match(live.Do("wait 1", "objects ZenCoin"), "screen=(\\d+),(\\d+)");
			Assert.Contains("\"x5\" style=mediumZenTextLabel", live.Do("click " + coin.Groups[1] + " " + coin.Groups[2], "wait 1", "screen"));
			// Together with the hit above, this makes the round's five right hits.
			for (int hit = 1; hit < 5; hit++) Hit(live, true);
			live.Do("wait 8");
			step();
			Dig(live);
			step();
			for (int round = 2; round <= 5; round++)
			{
				for (int hit = 0; hit < 5; hit++) Hit(live, true);
				// No dig after the fifth round, since the level ends there.
				if (round < 5) Dig(live);
				if (round == 2) step();
			}
			map = live.Do("wait 14", "screen");
			prefs = live.Do("prefs");
			step();
			live.Do("click 964 708", "wait 2");
			step();
		}
		string output = live.Output.ToString();
		// Expects the last intro sound to have played before the fade to the game.
		Assert.True(output.IndexOf("[audio] introSounds7") < output.IndexOf("fade to game"));
		Assert.Contains("Adding segment result for hamster_multi01: levels = 25, tries = 25", output);
		Assert.Equal("0 0 2 7 8 9 3 4", string.Join(" ", stages));
		Assert.Contains("Button (448, 106.7, 128, 128) style=ProgressionQuest\n", map);
		Assert.Contains("Button (277.3, 448, 128, 128) style=ProgressionQuestNext", map);
		Assert.Contains("\"You can buy things for your hamster in the shop. Tap the shop button!\"", map);
		Assert.Contains("Dig0Progression = 2;1\n", prefs);
		Assert.Contains("\"questString\":\"2;1\"", prefs);
		Assert.Contains("Dig0PlayerZen = 5\n", prefs);
		AssertClean(output);
	}

	// A round is five hits: more than half right (3 of 5) digs on to the next floor, half or less (2 of 5) plays the floor again.
	// Node 3 is a division level, so the hits also check the quotients the level asks for.
	[Fact]
	public void ARoundWithTwoRightPlaysTheFloorAgainAndOneWithThreeRightDigsOn()
	{
		GamePlayer game = Saved("s\tDig0Progression\t1;2", "i\tDig0ProgressionCurrent\t2", "i\tDig0TutorialStage\t4");
		Live live = new Live(game, "--game hamster");
		string again, on;
		using (live)
		{
			live.Do("wait 4", "click Start", "wait 3", "click 341 512", "wait 8");
			// Two of five right (the third and fifth) must replay the floor: the round counter
			// stays at 1, the stars are cleared and no dig blocks appear.
			foreach (bool right in new[] { false, false, true, false, true }) Hit(live, right);
			again = live.Do("wait 3", "screen", "objects DigBlock(Clone)");
			// Three of five right must open the dig to floor 2.
			foreach (bool right in new[] { true, true, true, false, false }) Hit(live, right);
			Dig(live);
			on = live.Do("wait 8", "screen");
		}
		Assert.Contains("\"1 / 5\"", again);
		Assert.Equal(0, Count(again, "[starHamster1]") + Count(again, "[starHamster2]"));
		Assert.DoesNotContain("DigBlock(Clone) tag", again);
		Assert.Contains("\"2 / 5\"", on);
		AssertClean(live.Output.ToString());
	}

	[Fact]
	public void ExitQuestionLeavesADivisionLevelForTheMapUncleared()
	{
		GamePlayer game = Saved("s\tDig0Progression\t1;2", "i\tDig0ProgressionCurrent\t2");
		string output = game.Run("--game hamster", "wait 4", "click Start", "wait 3", "click 341 512", "wait 8",
			"click symbolBack", "wait 1", "screen", "click Yes", "wait 4", "screen", "prefs");
		Assert.Contains("\"Do you want to quit the game?\"", output);
		Assert.Contains("Button (277.3, 448, 128, 128) style=ProgressionQuestNext", game.After("screen"));
		Assert.Contains("Dig0Progression = 1;2\n", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void ChestNodeGivesTreasureZenAndClearsTheNode()
	{
		GamePlayer game = Saved("s\tDig0Progression\t1;2", "i\tDig0ProgressionCurrent\t2");
		string output = game.Run("--game hamster", "wait 4", "click Start", "wait 3", "click 682 512", "wait 6", "tap DigChest(Clone)", "wait 8", "screen", "prefs");
		Assert.Contains("style=ProgressionChest\n", game.After("screen"));
		string prefs = game.After("prefs");
		Assert.Contains("Dig0PlayerZen = 500", prefs);
		Assert.Contains("Dig0Progression = 7;2;1", prefs);
		AssertClean(output);
	}

	[Fact]
	public void PracticeExitAsksAndLogsTheResultOfThreeAttempts()
	{
		GamePlayer game = new GamePlayer();
		Live live = new Live(game, "--game hamster");
		string screen;
		using (live)
		{
			live.Do("wait 4", "click Practice", "wait 2", "click symbolThumbUp", "wait 4");
			Hit(live, true);
			Hit(live, false);
			Hit(live, true);
			screen = live.Do("click symbolBack", "wait 1", "screen", "click Yes", "wait 3", "screen");
		}
		Assert.Contains("\"Do you want to quit the game?\"", screen);
		Assert.Contains("Adding segment result for hamster_multi01: levels = 2, tries = 3", screen);
		Assert.Contains("\"The 2 times table\"", screen.Substring(screen.LastIndexOf("> screen")));
		AssertClean(live.Output.ToString());
	}

	// Hit finds the hamster holding the quotient (8 over 2 = 4) or fails.
	[Fact]
	public void PracticeDivisionAsksForTheQuotient()
	{
		GamePlayer game = new GamePlayer();
		Live live = new Live(game, "--game hamster");
		using (live)
		{
			live.Do("wait 4", "click Practice", "wait 2", "click /", "wait 1", "click symbolThumbUp", "wait 4");
			Hit(live, true);
			Hit(live, true);
		}
		AssertClean(live.Output.ToString());
	}

	[Fact]
	public void ShopRefusesTooLittleZenBuysAndTheHamsterWearsItOnTheNextStart()
	{
		// Starts with 150 zen. The pirate head is bought, leaving 50, and then the gold body is
		// refused.
		GamePlayer game = Saved("i\tDig0PlayerZen\t150");
		string output = game.Run("--game hamster", "wait 4", "click Start", "wait 3", "click 964 708", "wait 2",
			"click 256 384", "wait 1", "click DIG_ITEM_HEAD_PIRATE_icon", "wait 1", "click symbolThumbUp", "wait 1",
			"click 256 192", "wait 1", "click DIG_ITEM_BODY_GOLD_icon", "wait 1", "screen", "click symbolThumbDown", "wait 1",
			"click symbolBack", "wait 1", "click symbolBack", "wait 2", "prefs");
		Assert.Contains("\"You don't have enough coins.\"", output);
		Assert.Contains("[audio] ShopCantAfford", output);
		string prefs = game.After("prefs");
		Assert.Contains("Dig0PlayerZen = 50", prefs);
		Assert.Contains("Dig0Items = 3\n", prefs);
		Assert.Contains("Dig0HamsterSetupHead = 3", prefs);
		AssertClean(output);
		game.Run("--game hamster", "wait 4", "objects DIG_ITEM_HEAD");
		Assert.Contains("DIG_ITEM_HEAD_PIRATE(Clone) tag=AccessoryHead", game.After("objects"));
	}

	// The teacher's mission for group 5 (903, hamster_multi01) started from the Missions menu and played by the answers to its results.
	[Fact]
	public void AMissionFromTheMissionsMenuIsPlayedToItsResultsAndRecordedUnderItsId()
	{
		BackendServer backend = BackendServer.Start(0);
		try
		{
			GamePlayer game = new GamePlayer();
			Live live = new Live(game, "--game hamster --edu --backend http://127.0.0.1:" + backend.Port);
			string results = "", list, start, after;
			using (live)
			{
				list = live.Do("wait 4", "type 5", "click 512 394", "type 1234", "click Sign in", "wait 6", "click 50 720", "wait 1", "screen");
				start = live.Do("click 493 624", "wait 4", "screen");
				// Caps the mission at ten rounds so a missing "Mission completed!" ends the loop;
				// the asserts still expect 25 tries, five rounds of five.
				for (int round = 0; round < 10 && !results.Contains("Mission completed!"); round++)
				{
					for (int hit = 0; hit < 5; hit++) Hit(live, true);
					results = live.Do("wait 8", "screen");
					if (!results.Contains("Mission completed!")) Dig(live);
				}
				after = live.Do("click symbolPlay", "wait 6", "screen");
			}
			Assert.Contains("\"Times tables 1\"", list);
			Assert.Contains("\"1 / 5\"", start);
			Assert.Contains("StartMinigame", start);
			Assert.Contains("\"5 / 5\"", results);
			Assert.Contains("\"You have done all your missions. Well done!\"", results);
			Assert.Contains("\"Missions\" style=missionMenuTextLabelBig", after);
			lock (backend.Store)
			{
				Store.SegmentResult result = backend.Store.SegmentResults.Single(r => r.UserId == "42");
				Assert.Equal("903", result.MissionId);
				Assert.Equal("hamster_multi01", result.SegmentTag);
				Assert.Equal(25, result.NumberOfTries);
			}
			AssertClean(live.Output.ToString());
		}
		finally
		{
			backend.Stop();
		}
	}

	[Fact]
	public void ACloudSaveFromAnotherDeviceClearsNodesAndDressesTheHamster()
	{
		BackendServer backend = BackendServer.Start(0);
		try
		{
			// A save from another device, with questString 7;2;1 and a pirate head. After sign-in
			// the game must merge it into player 42's prefs and dress the hamster.
			backend.Store.GameData.Add(new Store.GameSave { UserId = "42", MetaName = "hamster-en", DeviceToken = "tablet-2", Order = 7, Timestamp = DateTime.Now,
				Data = System.Text.Json.Nodes.JsonNode.Parse("{\"progression\":{\"questString\":\"7;2;1\",\"questCurrent\":7},\"tutorialStage\":3,"
					+ "\"rewards\":{\"purchased\":\"3;4\",\"equippedBody\":2,\"equippedFace\":4,\"equippedHead\":3}}") });
			GamePlayer game = new GamePlayer();
			string output = game.Run("--game hamster --edu --backend http://127.0.0.1:" + backend.Port, "wait 4", "type 5", "click 512 394", "type 1234",
				"click Sign in", "wait 4", "objects DIG_ITEM", "click Start", "wait 3", "screen", "prefs");
			Assert.Contains("Merge saves", output);
			Assert.Contains("DIG_ITEM_HEAD_PIRATE(Clone)", output);
			Assert.Contains("DIG_ITEM_FACE_GLASSES(Clone)", output);
			Assert.Contains("style=ProgressionChest\n", game.After("screen"));
			Assert.Contains("Dig42Progression = 7;2;1", game.After("prefs"));
			Assert.Contains("Dig42Items = 3;4", game.After("prefs"));
			AssertClean(output);
		}
		finally
		{
			backend.Stop();
		}
	}
}
