// The Hamster (dig) flavour: the map from the save, a level played through, the exit question, the chest node, practice (× and ÷), the shop, the tutorial stage.
using System;
using System.IO;
using System.Linq;
using Xunit;

public class HamsterTests
{
	// The eight spawn spots of the 5x5 floor as the level camera sees them; clicking them all hits every hamster up.
	static readonly string[] Sweep =
	{
		"click 626 387", "click 513 387", "click 400 387", "click 570 427", "click 456 427", "click 612 467", "click 513 467", "click 410 467", "wait 8"
	};

	// A sweep, then the four dig blocks that open the next floor; enough of these play a node through.
	static readonly string[] Dig = Sweep.Concat(Enumerable.Repeat("tap DigBlock(Clone)", 4)).Concat(new[] { "wait 4" }).ToArray();

	static GamePlayer Saved(params string[] prefs)
	{
		GamePlayer game = new GamePlayer();
		File.WriteAllLines(game.PrefsFile, new[] { "i\tPlayerID\t0" }.Concat(prefs));
		return game;
	}

	static string[] Commands(params object[] parts)
	{
		return parts.SelectMany(p => p is string s ? new[] { s } : (string[])p).ToArray();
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

	[Fact]
	public void FirstLevelPlaysTheIntroThenARightHitCountsAndMovesTheTutorialOn()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run("--game hamster", Commands("wait 4", "click Start", "wait 3", "click 512 170", "wait 20", "screen", Sweep, "screen", "prefs"));
		Assert.True(output.IndexOf("[audio] introSounds7") < output.IndexOf("fade to game"));
		string before = output.Substring(output.IndexOf("> screen"));
		Assert.Contains("x2=\" style=NumberText", before);
		Assert.Contains("\"1 / 5\"", before);
		Assert.Contains("[starHamster1]", game.After("screen"));
		Assert.Contains("\"Right! Keep tapping the hamsters with the right answers.\"", game.After("screen"));
		Assert.Contains("Dig0TutorialStage = 2", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void FiveRoundsClearTheNodeRecordTheResultAndOpenTheNext()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run("--game hamster", Commands("wait 4", "click Start", "wait 3", "click 512 170", "wait 20",
			Enumerable.Repeat(Dig, 100).SelectMany(d => d).ToArray(), "prefs"));
		Assert.Matches("Adding segment result for hamster_multi01: levels = \\d+, tries = \\d+", output);
		string prefs = game.After("prefs");
		Assert.Contains("Dig0Progression = 2;1\n", prefs);
		Assert.Contains("\"questString\":\"2;1\"", prefs);
		Assert.DoesNotContain("Dig0PlayerZen = 0", prefs);
		Assert.Contains("Dig0TutorialStage = 3", prefs);
		AssertClean(output);
		game.Run("--game hamster", "wait 4", "click Start", "wait 3", "screen");
		Assert.Contains("Button (448, 106.7, 128, 128) style=ProgressionQuest\n", game.After("screen"));
		Assert.Contains("Button (277.3, 448, 128, 128) style=ProgressionQuestNext", game.After("screen"));
	}

	[Fact]
	public void ExitQuestionLeavesADivisionLevelForTheMapUncleared()
	{
		GamePlayer game = Saved("s\tDig0Progression\t1;2", "i\tDig0ProgressionCurrent\t2");
		string output = game.Run("--game hamster", "wait 4", "click Start", "wait 3", "click 341 512", "wait 8", "screen",
			"click symbolBack", "wait 1", "screen", "click Yes", "wait 4", "screen", "prefs");
		string[] numbers = output.Substring(output.IndexOf("> screen")).Split('\n').Where(l => l.Contains("style=NumberText")).ToArray();
		Assert.Equal(0, int.Parse(numbers[0].Split('"')[1]) % 2);
		Assert.Equal("2", numbers[1].Split('"')[1]);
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
	public void PracticeExitAsksAndLogsTheResultAfterThreeAttempts()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run("--game hamster", Commands("wait 4", "click Practice", "wait 2", "click symbolThumbUp", "wait 4", Sweep, Sweep,
			"click symbolBack", "wait 1", "screen", "click Yes", "wait 3", "screen"));
		Assert.Contains("\"Do you want to quit the game?\"", output);
		Assert.Matches("Adding segment result for hamster_multi01: levels = \\d, tries = [3-9]", output);
		Assert.Contains("\"The 2 times table\"", game.After("screen"));
		AssertClean(output);
	}

	[Fact]
	public void PracticeDivisionAsksForTheQuotient()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run("--game hamster", Commands("wait 4", "click Practice", "wait 2", "click /", "wait 1", "click symbolThumbUp", "wait 4", "screen", Sweep));
		string[] numbers = game.After("screen").Split('\n').Where(l => l.Contains("style=NumberText")).ToArray();
		Assert.Equal(0, int.Parse(numbers[0].Split('"')[1]) % 2);
		Assert.Equal("2", numbers[1].Split('"')[1]);
		Assert.Contains("[audio] Right", game.After("screen"));
		AssertClean(output);
	}

	[Fact]
	public void ShopRefusesTooLittleZenBuysAndTheHamsterWearsItOnTheNextStart()
	{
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

	[Fact]
	public void ACloudSaveFromAnotherDeviceClearsNodesAndDressesTheHamster()
	{
		BackendServer backend = BackendServer.Start(0);
		try
		{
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
