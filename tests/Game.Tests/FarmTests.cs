// The farm flavour's jobs played through the start: chart, clock rounds, shop, practice, options and exit; then the rules they rest on.
// Runs use the start's fixed random seed, so the times the tasks ask for are the same each run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Every test builds its own GamePlayer, and each GamePlayer owns a fresh temporary prefs file, so
/// tests share no saved state. Several Run calls on one GamePlayer do share that file, which is how
/// a later start sees what an earlier one saved.
/// </summary>
public class FarmTests
{
	// First start: skip the intro, open the chart, choose Monday and play from its shop; the first task asks for ten o'clock
	static readonly string[] ToFirstTask = { "wait 3", "click X", "wait 4", "click Start", "wait 10", "click Monday", "wait 3", "click symbolThumbUp", "wait 6" };

	// Opens the clock in the corner and drags the long hand round the hour the given number of times
	static IEnumerable<string> Hours(int n)
	{
		yield return "click 128 640";
		yield return "wait 3";
		// One turn is four drags around the centre 512,256: top (512,130), right, bottom, left and
		// back to the top. Each n adds one full circle of the long hand, and Hours(0) only opens
		// the clock.
		for (int i = 0; i < n; i++)
		{
			yield return "drag 512,130 640,256";
			yield return "drag 640,256 512,380";
			yield return "drag 512,380 384,256";
			yield return "drag 384,256 512,130";
		}
	}

	/// <summary>
	/// Yields two commands per coin: a tap on a coin clone found by name, then a one-second wait.
	/// Coins(0) yields nothing.
	/// </summary>
	static IEnumerable<string> Coins(int n)
	{
		for (int i = 0; i < n; i++)
		{
			yield return "tap ZenCoin(Clone)";
			yield return "wait 1";
		}
	}

	// A right time: the thumb, then the three coins it pays
	static IEnumerable<string> Clock(int hours)
	{
		// Clock(1) yields 15 commands: 6 from Hours(1), 2 for the thumb and its wait, 6 for the
		// three coins, and a last wait.
		return Hours(hours).Concat(new[] { "click symbolThumbUp", "wait 3" }).Concat(Coins(3)).Concat(new[] { "wait 3" });
	}

	// Food dragged into the pen; the animal eats it and pays two coins
	static IEnumerable<string> Feed()
	{
		// The drag starts at a fixed screen point and ends on the pen object found by name.
		return new[] { "drag 524,672 PenGround0(Clone)", "wait 4" }.Concat(Coins(2)).Concat(new[] { "wait 4" });
	}

	static IEnumerable<string> Poo()
	{
		return new[] { "tap Poo(Clone)", "wait 2" }.Concat(Coins(2)).Concat(new[] { "wait 4" });
	}

	// Monday's five tasks: ten, two, six, eleven and three o'clock, feed and poo by turns
	static string[] MondayQuest()
	{
		// Feed and Poo alternate as feed, poo, feed, poo, feed, so the coins add up to 5×3 + 3×2 +
		// 2×2 = 25, the zen the round test expects. The trailing screen and prefs give After the
		// two echoes it reads.
		return ToFirstTask.Concat(Clock(1)).Concat(Feed()).Concat(Clock(2)).Concat(Poo()).Concat(Clock(1)).Concat(Feed())
			.Concat(Clock(2)).Concat(Poo()).Concat(Clock(1)).Concat(Feed()).Concat(new[] { "wait 5", "screen", "prefs" }).ToArray();
	}

	static void AssertClean(string output)
	{
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("keyMissing", output);
		// Any line starting with "! " fails the test. The leading newline means the very first
		// line of output is not checked by this rule.
		Assert.DoesNotContain("\n! ", output);
	}

	[Fact]
	public void ChartShowsTheDaysAndTheCurrentNoteStartsItsRound()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run("--game farm", "wait 3", "click X", "wait 4", "click Start", "wait 10", "click Tuesday", "wait 2", "screen",
			"click Monday", "wait 3", "screen", "click symbolThumbUp", "wait 6", "screen");
		// chart runs from the first screen echo to the end, so it spans all three screens. The
		// check on Tuesday below cuts it at the Monday click, so it looks only at the Tuesday
		// screen.
		string chart = output.Substring(output.IndexOf("> screen", StringComparison.Ordinal));
		Assert.Contains("\"Monday\"", chart);
		Assert.Contains("\"Sunday\" style=smallWhiteTextLabel alpha=", chart);
		Assert.Contains("\"Week 1 / 10\"", chart);
		Assert.DoesNotContain("[shopBkg0]", chart.Substring(0, chart.IndexOf("> click Monday", StringComparison.Ordinal)));
		// After gives the text from the last screen echo, which is the one taken once the Monday
		// round has started.
		Assert.Contains("Set the clock to ten o'clock", game.After("screen"));
		Assert.Contains("[taskUnlit]", game.After("screen"));
		AssertClean(output);
	}

	[Fact]
	public void ClockRoundOfFiveTasksClearsTheQuestBanksZenAndMovesTheChartOn()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run("--game farm", MondayQuest());
		// The run submits each of the five tasks exactly once, which matches levels = 5 and tries
		// = 5.
		Assert.Contains("Adding segment result for farm_analogueToAnalogue01: levels = 5, tries = 5", output);
		string screen = game.After("screen");
		Assert.Contains("[guiClearStamp]", screen);
		Assert.Contains("The day is done!", screen);
		// Carriage returns are stripped so that the \n match also holds with Windows line ends.
		// The newline straight after the style means the Tuesday label now carries no alpha,
		// unlike Sunday in the chart test.
		Assert.Contains("\"Tuesday\" style=smallWhiteTextLabel\n", screen.Replace("\r", ""));
		Assert.Contains("G10PlayerProgress = 1", game.After("prefs"));
		Assert.Contains("G10PlayerZen = 25", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void ShopUpgradePaidWithZenIsSaved()
	{
		GamePlayer game = new GamePlayer();
		game.Run("--game farm", MondayQuest());
		// This second start uses the same prefs file. It sends no click X, because the tests
		// expect the intro only on a first start, and it goes to Tuesday, the day the chart moved
		// on to.
		string buy = game.Run("--game farm", "wait 4", "click Start", "wait 10", "click Tuesday", "wait 3", "click symbolUpgradePen", "wait 2",
			"click Yes", "wait 3", "screen", "prefs");
		Assert.Contains("[audio] buy", buy);
		Assert.Contains("[audio] upgrade", buy);
		Assert.Contains("\"x0\"", game.After("screen"));
		Assert.Contains("\"75\" style=updatedPriceTag", game.After("screen"));
		Assert.Contains("G10PenUpgrades = 1", game.After("prefs"));
		// Zen drops from 25 to 0, so the first pen upgrade cost all 25 coins. The price tag now
		// shows 75 for the next upgrade.
		Assert.Contains("G10PlayerZen = 0", game.After("prefs"));
		AssertClean(buy);
	}

	[Fact]
	public void PracticePlaysRoundsWithoutTouchingProgress()
	{
		GamePlayer game = new GamePlayer();
		List<string> commands = new List<string> { "wait 3", "click X", "wait 4", "click Practice", "wait 4", "screen", "click symbolThumbUp", "wait 4",
			"click symbolThumbUp", "wait 6", "screen" };
		// Clock(2) collects three coins here too, yet the prefs checked below keep both zen and
		// progress at 0.
		commands.AddRange(Clock(2));
		commands.Add("screen");
		commands.Add("prefs");
		string output = game.Run("--game farm", commands.ToArray());
		Assert.Contains("\"- Analogue to analogue -\"", output);
		Assert.Contains("Feeding time! Set the clock to nine am", output);
		Assert.Contains("[scoreNumbersBlue1]", game.After("screen"));
		Assert.Contains("[guiFood0]", game.After("screen"));
		Assert.Contains("G10PlayerProgress = 0", game.After("prefs"));
		Assert.Contains("G10PlayerZen = 0", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void OptionsSaveOclockAndReplayTheIntro()
	{
		GamePlayer game = new GamePlayer();
		// Each of the three buttons is clicked once, so each image flips: sound and music go to 1,
		// and the clock toggle goes from Off to On, which is saved as G10Oclock = 1.
		string output = game.Run("--game farm", "wait 3", "click X", "wait 4", "click symbolOptions", "wait 2", "click soundButton0", "click musicButton0",
			"click symbolClockToggleOff", "wait 1", "screen", "prefs", "click guiReplayIntro", "wait 3", "screen");
		string options = output.Substring(output.IndexOf("> screen", StringComparison.Ordinal));
		Assert.Contains("[soundButton1]", options);
		Assert.Contains("[musicButton1]", options);
		Assert.Contains("[symbolClockToggleOn]", options);
		Assert.Contains("G10Oclock = 1", game.After("prefs"));
		Assert.Contains("IUS presents", game.After("screen"));
		AssertClean(output);
		// A new process on the same prefs file still shows the toggle On, so the setting outlives
		// the run that changed it.
		string next = game.Run("--game farm", "wait 4", "click symbolOptions", "wait 2", "screen");
		Assert.Contains("[symbolClockToggleOn]", game.After("screen"));
		AssertClean(next);
	}

	[Fact]
	public void ExitQuestionEndsTheRoundBackToTheChart()
	{
		GamePlayer game = new GamePlayer();
		// symbolBack is pressed during the first task, then Yes answers the quit question. The
		// round ends with progress unchanged, and the task marker is gone from the chart.
		string output = game.Run("--game farm", ToFirstTask.Concat(new[] { "click symbolBack", "wait 2", "screen", "click Yes", "wait 8", "screen", "prefs" }).ToArray());
		Assert.Contains("Do you want to quit the game?", output);
		Assert.Contains("\"Monday\"", game.After("screen"));
		Assert.DoesNotContain("[taskUnlit]", game.After("screen"));
		Assert.Contains("G10PlayerProgress = 0", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void AFarmMissionFromTheMissionsMenuPlaysItsQuestAndShowsTheResults()
	{
		// The try/finally stops the server even when an assertion throws. Its port goes into the
		// --backend argument.
		BackendServer backend = BackendServer.Start(0);
		try
		{
			string args = "--game farm --edu --backend http://127.0.0.1:" + backend.Port;
			GamePlayer game = new GamePlayer();
			// The first run signs in and skips the intro. The mission run below is a new process
			// on the same GamePlayer and therefore the same prefs file.
			game.Run(args, "wait 4", "type 5", "click 512 394", "type 1234", "click Sign in", "wait 5", "click X", "wait 5");
			// Clock to digits: each task rolls the hour reel on by one to four rows (40, 80, 100, 120 points)
			List<string> commands = new List<string> { "wait 6", "click 50 720", "wait 2", "screen", "click symbolPlay", "wait 8" };
			// Each roll drags up from 454,300 by that many points. For example, 40 ends at
			// 454,260, which is one row, and 120 ends at 454,180, which is four rows.
			foreach (int roll in new[] { 40, 100, 100, 120, 80 })
			{
				commands.AddRange(new[] { "click 128 640", "wait 3", "drag 454,300 454," + (300 - roll), "wait 2", "click symbolThumbUp", "wait 3" });
				commands.AddRange(Coins(3));
				commands.Add("wait 3");
				// Counting the feed drags and poo taps already queued picks the chore. Equal
				// counts (0 and 0 the first time) give Feed, otherwise Poo, so the five tasks get
				// feed, poo, feed, poo, feed.
				commands.AddRange(commands.Count(c => c == "drag 524,672 PenGround0(Clone)") == commands.Count(c => c == "tap Poo(Clone)") ? Feed() : Poo());
			}
			commands.AddRange(new[] { "wait 5", "screen" });
			string output = game.Run(args, commands.ToArray());
			Assert.Contains("\"Clock to digits 2\"", output);
			Assert.Contains("Adding segment result for farm-en_analogueToDigital02: levels = 5, tries = 5", output);
			Assert.Contains("You have done all your missions. Well done!", game.After("screen"));
			Assert.DoesNotContain("Exception", output);
			Assert.DoesNotContain("\n! ", output);
			lock (backend.Store)
			{
				// Besides the printed log, the server's own store must hold the segment result for
				// this user, mission and tag.
				Assert.Contains(backend.Store.SegmentResults, r => r.UserId == "42" && r.MissionId == "902" && r.SegmentTag == "farm-en_analogueToDigital02");
			}
		}
		finally
		{
			backend.Stop();
		}
	}

	// Rules

	// Monday asks for whole hours: half past nine is not ten o'clock; the clock opens again at the round's time
	[Fact]
	public void OnlyTheAskedTimeIsRightAWrongOneShowsTheErrorX()
	{
		GamePlayer game = new GamePlayer();
		List<string> commands = ToFirstTask.ToList();
		commands.AddRange(Hours(0));
		// From where the clock opens, two quarter drags turn the long hand half a circle, giving
		// half past nine instead of ten. frames 2 captures the screen at once with the big X, and
		// symbolBack then shows the wrong X with no lit task.
		commands.AddRange(new[] { "drag 512,130 640,256", "drag 640,256 512,380", "click symbolThumbUp", "frames 2", "screen", "click symbolBack", "wait 2", "screen" });
		commands.AddRange(Hours(1));
		commands.AddRange(new[] { "click symbolThumbUp", "wait 3", "screen" });
		string output = game.Run("--game farm", commands.ToArray());
		// Splitting on the screen echo leaves the text before the first screen in screens[0], so
		// screens[1] to screens[3] are the three screens in order.
		string[] screens = output.Split("> screen");
		Assert.Contains("[minigameXbig]", screens[1]);
		Assert.Contains("[minigameXwrong]", screens[2]);
		Assert.DoesNotContain("[taskLit]", screens[2]);
		Assert.Contains("[taskLit]", screens[3]);
		AssertClean(output);
	}

	[Fact]
	public void ThreeErrorsRestartTheRound()
	{
		GamePlayer game = new GamePlayer();
		List<string> commands = ToFirstTask.Concat(Clock(1)).Concat(Feed()).ToList();
		// After the first task and a feed, the clock is opened and the thumb pressed three times
		// without moving a hand. Two wrong answers leave the two o'clock task in place, and the
		// third sends the round back to ten o'clock.
		commands.AddRange(new[] { "screen", "click 128 640", "wait 3", "click symbolThumbUp", "wait 2", "click symbolThumbUp", "wait 2", "screen", "click symbolThumbUp", "wait 6", "screen" });
		string output = game.Run("--game farm", commands.ToArray());
		string[] screens = output.Split("> screen");
		Assert.Contains("[taskLit]", screens[1]);
		Assert.Contains("Set the clock to two o'clock", screens[1]);
		Assert.Contains("Set the clock to two o'clock", screens[2]);
		Assert.DoesNotContain("[taskLit]", screens[3]);
		Assert.Contains("Set the clock to ten o'clock", screens[3]);
		// Splitting on the marker and subtracting one counts its occurrences; the screen after the
		// restart must show exactly two.
		Assert.Equal(2, screens[3].Split("[minigameXlife]").Length - 1);
		AssertClean(output);
	}

	[Fact]
	public void ShopRefusesWhenZenIsTooLittle()
	{
		GamePlayer game = new GamePlayer();
		// A first start has zero zen, so the upgrade is refused with a message that OK closes, and
		// the upgrade question never appears.
		string output = game.Run("--game farm", "wait 3", "click X", "wait 4", "click Start", "wait 10", "click Monday", "wait 3", "click symbolUpgradePen", "wait 2",
			"screen", "click OK", "wait 1", "prefs");
		Assert.Contains("[audio] cantAfford", output);
		Assert.Contains("You don't have enough zen coins yet.", game.After("screen"));
		Assert.DoesNotContain("Upgrade the pen?", output);
		Assert.Contains("G10PenUpgrades = 0", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void PenAmountAndLevelAreSavedAsPackedValuesAndRebuilt()
	{
		BackendServer backend = BackendServer.Start(0);
		try
		{
			// The pupil's zen (120) comes from the server
			string args = "--game farm --edu --backend http://127.0.0.1:" + backend.Port;
			GamePlayer game = new GamePlayer();
			game.Run(args, "wait 4", "type 5", "click 512 394", "type 1234", "click Sign in", "wait 5", "click X", "wait 5");
			string buy = game.Run(args, "wait 6", "click Start", "wait 10", "click Monday", "wait 3", "click symbolUpgradePen", "wait 2", "click Yes", "wait 3",
				"click symbolAddAnimal", "wait 2", "click Yes", "wait 3", "prefs");
			Assert.Contains("[audio] upgrade", buy);
			Assert.Contains("G142PenAmounts = 2", game.After("prefs"));
			Assert.Contains("G142PenUpgrades = 1", game.After("prefs"));
			// The pupil starts with 120 zen from the server and 70 is left, so the upgrade and the
			// added animal together cost 50.
			Assert.Contains("G142PlayerZen = 70", game.After("prefs"));
			// The same two values also appear in the rewards object that the prefs command prints.
			Assert.Contains("\"rewards\":{\"penAmounts\":2,\"penLevels\":1}", game.After("prefs"));
			string next = game.Run(args, "wait 6", "click Start", "wait 10", "click Monday", "wait 3", "objects Clone");
			// Two Animal0 clones match the two saved pen amounts, and the upgraded ground object
			// matches pen level 1.
			Assert.Equal(2, game.After("objects").Split("Animal0(Clone)").Length - 1);
			Assert.Contains("PenGroundUpg1_0(Clone)", game.After("objects"));
			Assert.DoesNotContain("Exception", buy + next);
		}
		finally
		{
			backend.Stop();
		}
	}

	[Fact]
	public void TheFirstStartMergesEarlierPlayersIntoTheGuestAndKeepsTheGuestsOwnProgressAndPens()
	{
		GamePlayer game = new GamePlayer();
		// Each line is a type tag, a key and a value, separated by tabs. The G15 zen of 10 is
		// merged into the guest's G10 keys, while the guest's own progress of 3 wins over the G15
		// progress of 1.
		File.WriteAllLines(game.PrefsFile, new[] { "i\tG10PlayerProgress\t3", "i\tG10PenAmounts\t2", "i\tG10PenUpgrades\t1", "i\tG15PlayerZen\t10",
			"i\tG15PlayerProgress\t1" });
		string output = game.Run("--game farm", "wait 3", "prefs");
		Assert.Contains("G10PlayerProgress = 3", game.After("prefs"));
		Assert.Contains("G10PenAmounts = 2", game.After("prefs"));
		Assert.Contains("G10PenUpgrades = 1", game.After("prefs"));
		Assert.Contains("G10PlayerZen = 10", game.After("prefs"));
		AssertClean(output);
	}

	[Fact]
	public void LiteVersionLocksPracticeCategoriesBeyondTheFirst()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run("--game farm", "wait 3", "click X", "wait 4", "click Practice", "wait 4", "click 108 255", "wait 2", "screen",
			"click Free practice", "wait 2", "screen");
		Assert.Contains("\"- Digital to digital -\"", output);
		Assert.Contains("This is the free version.", output);
		// Nothing from the category click onward contains a thumb-up, so no round could start in
		// the locked category.
		Assert.DoesNotContain("symbolThumbUp", output.Substring(output.IndexOf("> click 108 255", StringComparison.Ordinal)));
		Assert.Contains("[progressLock]", game.After("screen"));
		AssertClean(output);
	}
}
