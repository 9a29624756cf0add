// The shop's register and shelf minigames: from Hake's quests to their results, zen, highscore and cleared quest; from a practice start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class RegisterShelfTests
{
	// A player who has seen the intro and cleared these quests; the start goes through character creation into the shop
	static GamePlayer Player(params string[] clearedQuests)
	{
		GamePlayer game = new GamePlayer();
		File.WriteAllLines(game.PrefsFile, new[] { "s\tGuestID\tG1", "i\tG10StoryProgress\t1", "i\tG10PlayerZen\t0" }
			.Concat(clearedQuests.SelectMany(q => new[] { "i\tG10math_" + q + "_MiniGameScore\t5", "i\tG10math_" + q + "_MiniGameCleared\t1" })));
		return game;
	}

	// Into the shop, take Hake's quest with this chart icon and walk onto its trigger
	static string[] TakeQuest(string icon)
	{
		return new[] { "wait 3", "click Start", "wait 2", "click symbolPlay", "wait 2", "tap NPCHake", "wait 4", "click " + icon, "wait 1",
			"click symbolThumbUp", "wait 1", "tap VisibleTrigger(Clone)" };
	}

	// Wares (or coins) dragged from their creator onto a field of the counter
	static string[] Give(string creator, int count, string field = "Field_Shop")
	{
		// One drag per ware or coin, so count is the number of items put on the field.
		return Enumerable.Repeat("drag " + creator + "_Creator(Clone) " + field, count).ToArray();
	}

	static readonly string[] PullLever = { "wait 1", "tap spakbulle" };
	/// <summary>
	/// Unlike PullLever, this waits 12 seconds for the next customer to walk up before the next
	/// drags.
	/// </summary>
	static readonly string[] NextCustomer = { "wait 1", "tap spakbulle", "wait 12" };

	[Fact]
	public void TheRegisterQuestIsServedToItsResultsAndHakePaysItsZen()
	{
		// quest 1 (coin values, level 1): five customers borrow wares; with seed 1 the first wants 5 bananas and gets 2 at first
		GamePlayer game = Player();
		// Customer 1 gets 2 bananas and the lever is pulled too early, then gets 3 more for 5.
		// Five customers plus that wrong pull make tries = 6.
		game.Run("--game shop --seed 1", TakeQuest("progChartRegIcon1").Concat(new[] { "wait 14", "objects Game Object" })
			.Concat(Give("Item_Banana", 2)).Concat(PullLever).Concat(new[] { "wait 1", "screen" })
			.Concat(Give("Item_Banana", 3)).Concat(NextCustomer)
			.Concat(Give("Item_Cereal", 4)).Concat(NextCustomer)
			.Concat(Give("Item_Cereal", 4)).Concat(NextCustomer)
			.Concat(Give("Item_Carrot", 5)).Concat(NextCustomer)
			.Concat(Give("Item_Carrot", 4)).Concat(NextCustomer)
			.Concat(new[] { "screen", "click symbolThumbUp", "wait 2", "prefs", "tap NPCHake", "wait 5", "objects ZenCoin", "tap NPCHake", "wait 2", "screen",
				"click X", "wait 1", "tap ZenCoin(Clone)", "wait 2", "objects ZenCoin" }).ToArray());
		// screens[i] is the output before the (i+1)th "screen" command, so screens[0] covers the
		// wrong pull.
		string[] screens = game.Output.Split("> screen");
		Assert.Contains("text=\"I would like to borrow\n5 bananas \nplease?\"", game.Output);
		Assert.Contains("[audio] register_wrong_amount_wares", screens[0]);
		Assert.Contains("[minigameXbig]", screens[1]);
		// One GetStar per customer served, five in all.
		Assert.Equal(5, game.Output.Split("[audio] GetStar").Length - 1);
		Assert.Contains("\"Coin values - Level 1\"", screens[2]);
		Assert.Contains("\"Task completed!\"", screens[2]);
		Assert.Contains("Adding segment result for math_values01: levels = 5, tries = 6", game.Output);
		string prefs = game.After("prefs");
		Assert.Contains("G10PlayerZen = 5", prefs);
		Assert.Contains("G10math_values1_MiniGameScore = 5", prefs);
		Assert.Contains("G10math_values1_MiniGameCleared = 1", prefs);
		Assert.Contains("\"math_values1\":{\"questCleared\":true,\"questScore\":5}", prefs);
		// back at Hake one zen coin flies out for each zen; talking to him again opens the chart: the quest done, the next one
		// (patterns) open without a restart; walking to a coin picks up the coins on the way
		string[] coins = game.Output.Split("> objects ZenCoin");
		// coins[1] lies between the two coin listings: one coin per zen, 5 zen in all. coins[2]
		// comes after the tap on a single coin and must show none left.
		Assert.Equal(5, coins[1].Split("ZenCoin(Clone) tag=").Length - 1);
		Assert.Contains("[progChartRegIcon2]", game.After("screen"));
		Assert.Contains("[progChartShelfIcon1]", game.After("screen"));
		Assert.Equal(0, coins[2].Split("ZenCoin(Clone) tag=").Length - 1);
	}

	[Fact]
	public void TheShelfQuestsPatternIsContinuedToItsResults()
	{
		// quest 2 (patterns, level 1): two wares take turns, with no counting hint; the first try puts an apple in the last place
		GamePlayer game = Player("values1");
		// The first round puts an apple in Cube7. The apple is dragged back onto a creator, cheese
		// goes into Cube7 and the tray is called again. That one error plus five rounds gives
		// tries = 6.
		game.Run("--game shop --seed 1", TakeQuest("progChartShelfIcon1").Concat(new[] { "wait 8", "click X", "objects Item_" })
			.Concat(Shelf("Item_Cereal", "Item_Cheese", "Item_Apple"))
			.Concat(new[] { "screen", "drag Item_Apple(Clone) Item_Cereal_Creator(Clone)", "wait 3", "drag Item_Cheese_Creator(Clone) Cube7", "wait 1", "tap CallButton", "wait 3" })
			.Concat(Shelf("Item_Banana", "Item_Juice")).Concat(Shelf("Item_Apple", "Item_Cereal"))
			.Concat(Shelf("Item_Milk", "Item_Bread")).Concat(Shelf("Item_Carrot", "Item_Juice"))
			.Concat(new[] { "screen", "click symbolThumbUp", "wait 2", "prefs" }).ToArray());
		string[] screens = game.Output.Split("> screen");
		// Cube0 and Cube1 start the pattern
		Assert.Matches(@"Item_Cereal\(Clone\) tag=ShopItem .*\(9\.55, 3\.2, 2\.38\)", game.After("objects Item_"));
		Assert.Matches(@"Item_Cheese\(Clone\) tag=ShopItem .*\(9\.55, 3\.2, 3\.13\)", game.After("objects Item_"));
		Assert.Contains("[audio] shelf_one_error", screens[0]);
		Assert.Contains("[minigameXwrong]", screens[1]);
		Assert.Contains("\"Look at the pattern on the shelf.\\n \" style=whiteTextLabel", screens[1]);
		Assert.Equal(5, game.Output.Split("[audio] GetStar").Length - 1);
		Assert.Contains("\"Patterns - Level 1\"", screens[2]);
		Assert.Contains("\"Task completed!\"", screens[2]);
		Assert.Contains("Adding segment result for math_pattern01: levels = 5, tries = 6", game.Output);
		string prefs = game.After("prefs");
		Assert.Contains("G10PlayerZen = 5", prefs);
		Assert.Contains("G10math_pattern1_MiniGameScore = 5", prefs);
		Assert.Contains("G10math_pattern1_MiniGameCleared = 1", prefs);
	}

	// One shelf round: the pattern a, b, a, b... continued in Cube2-7 (the last one with the wrong ware if given), then the tray's button
	static string[] Shelf(string a, string b, string wrongLast = null)
	{
		// Cube0 holds a and Cube1 holds b, so even cubes take a and odd cubes take b. For example,
		// Cube7 takes b, or wrongLast when one is given.
		return Enumerable.Range(2, 6).SelectMany(i => new[] { "drag " + (i == 7 && wrongLast != null ? wrongLast : i % 2 == 0 ? a : b) + "_Creator(Clone) Cube" + i, "wait 1" })
			.Concat(new[] { "tap CallButton", "wait 3" }).ToArray();
	}

	[Fact]
	public void ReplayingAClearedQuestSavesTheBetterScoreButGivesZenOnlyAtTheNextStar()
	{
		// cleared at 5: the replay has no end but three mistakes; 6 rounds beat the highscore, the next zen is at 10
		GamePlayer game = Player("values1");
		game.Run("--game shop --seed 1", TakeQuest("progChartRegIcon2").Concat(new[] { "wait 14" })
			.Concat(Give("Item_Banana", 5)).Concat(NextCustomer).Concat(Give("Item_Juice", 1)).Concat(NextCustomer)
			.Concat(Give("Item_Cereal", 5)).Concat(NextCustomer).Concat(Give("Item_Banana", 2)).Concat(NextCustomer)
			.Concat(Give("Item_Apple", 2)).Concat(NextCustomer).Concat(Give("Item_Carrot", 1)).Concat(NextCustomer)
			.Concat(Give("Item_Apple", 1)).Concat(Give("Item_Juice", 1)).Concat(PullLever).Concat(PullLever).Concat(PullLever)
			.Concat(new[] { "wait 3", "screen", "click symbolDoor", "wait 2", "prefs" }).ToArray());
		Assert.Contains("\"Rounds completed\\n6\"", game.After("screen"));
		Assert.Contains("[scoreNumbersYellow6]", game.After("screen"));
		Assert.Contains("\"10\" style=largewhiteTextLabel", game.After("screen"));
		Assert.Contains("[symbolRepeat]", game.After("screen"));
		string prefs = game.After("prefs");
		Assert.Contains("G10math_values1_MiniGameScore = 6", prefs);
		Assert.Contains("G10PlayerZen = 0", prefs);
	}

	[Fact]
	public void PracticeHasHelpEndsAfterThreeWrongSumsAndRestarts()
	{
		GamePlayer game = Player();
		File.AppendAllLines(game.PrefsFile, new[] { "s\tG10PlayerAvatar\t0;0;0;0" });
		// the shopping game, level 1: the customer buys 1 juice at 3 crowns (seed 1)
		game.Run("--game shop --seed 1", new[] { "wait 4", "click Practice", "wait 3", "click progChartRegIcon2", "wait 2", "click Shopping",
			"wait 1", "click symbolThumbUp", "wait 1", "click symbolThumbUp", "wait 12", "click 533 30", "wait 1", "screen", "click symbolBack", "wait 1" }
			.Concat(Give("Item_Juice", 1)).Concat(Give("Coin_1", 3, "Field_Customer")).Concat(new[] { "wait 1", "objects display" }).Concat(NextCustomer)
			.Concat(Give("Item_Cereal", 1)).Concat(PullLever).Concat(PullLever).Concat(PullLever)
			.Concat(new[] { "wait 3", "screen", "click symbolRepeat", "wait 2", "screen", "prefs" }).ToArray());
		string[] screens = game.Output.Split("> screen");
		Assert.Contains("\"Give the customer the wares and take the money they cost.\"", screens[1]);
		Assert.Contains("[symbolBack]", screens[1]);
		Assert.Contains("text=\"3\"", game.After("objects display"));
		Assert.Equal(1, game.Output.Split("[audio] GetStar").Length - 1);
		// The newline keeps longer clip names that start with "Register" out of the count. Each of
		// the four pulls plays it once.
		Assert.Equal(4, game.Output.Split("[audio] Register\n").Length - 1);
		Assert.Contains("\"Shopping - Level 1\"", screens[2]);
		Assert.Contains("\"Rounds completed\\n1\"", screens[2]);
		Assert.Contains("[symbolDoor]", screens[2]);
		// restarted: no results, the score back at 0, and practice saves no zen
		Assert.DoesNotContain("Rounds completed", screens[3]);
		Assert.Contains("[scoreNumbersGreen0]", screens[3]);
		Assert.Contains("G10PlayerZen = 0", game.After("prefs"));
	}

	[Fact]
	public void TheChangeFromTheDrawerMakesUpWhatTheCustomerPaidOver()
	{
		GamePlayer game = Player();
		File.AppendAllLines(game.PrefsFile, new[] { "s\tG10PlayerAvatar\t0;0;0;0" });
		// change, level 1: 1 juice at 3 crowns paid with a 10 crown coin (seed 1); 5 back is too little, 5 + 1 + 1 is right
		game.Run("--game shop --seed 1", new[] { "wait 4", "click Practice", "wait 3", "click progChartRegIcon2", "wait 2", "click Change",
			"wait 1", "click symbolThumbUp", "wait 1", "click symbolThumbUp", "wait 12" }
			.Concat(Give("Item_Juice", 1)).Concat(Give("Coin_10", 1, "Field_Customer")).Concat(Give("Change_5", 1)).Concat(PullLever)
			.Concat(new[] { "wait 1", "objects display" }).Concat(Give("Change_1", 2)).Concat(new[] { "wait 1", "objects display" }).Concat(PullLever)
			.Concat(new[] { "wait 1" }).ToArray());
		string[] displays = game.Output.Split("> objects display");
		Assert.Contains("[audio] register_much_money", displays[0]);
		Assert.DoesNotContain("GetStar", displays[0] + displays[1]);
		// the register counts the money paid in, the counter beside it the change given
		Assert.Contains("text=\"10\"", displays[1]);
		Assert.Contains("text=\"5\"", displays[1]);
		Assert.Contains("text=\"7\"", displays[2]);
		Assert.Contains("[audio] GetStar", displays[2]);
	}

	[Fact]
	public void PracticeShelfStartsWithItsTrayAndTheExitLeavesItForThePracticeMenu()
	{
		GamePlayer game = Player();
		File.AppendAllLines(game.PrefsFile, new[] { "s\tG10PlayerAvatar\t0;0;0;0" });
		// level 4 (the level button three times) counts on from a start number: no times table to name
		game.Run("--game shop --seed 1", "wait 4", "click Practice", "wait 3", "click progChartShelfIcon2", "wait 2", "click Patterns", "wait 1",
			"click symbolThumbUp", "wait 1", "click 716 278", "click 716 278", "click 716 278", "click symbolThumbUp", "wait 8", "objects Tray", "objects Item_",
			"screen", "click symbolHome", "wait 2", "objects Tray", "screen");
		Assert.Contains("\"Continue the pattern!\\n \"", game.Output.Split("> screen")[1]);
		string[] objects = game.Output.Split("> objects Tray");
		Assert.Contains("Tray(Clone)", objects[1]);
		Assert.Matches(@"_Creator\(Clone\) tag=ShopCreator", objects[1]);
		// Only the listing before the next screen, after symbolHome, must have no tray.
		Assert.DoesNotContain("Tray(Clone)", game.After("objects Tray").Split("> screen")[0]);
		Assert.Contains("[progChartShelfIcon2]", game.After("screen"));
	}

	[Fact]
	public void ARegisterMissionIsServedToTheMissionResultsAndItsSegmentResultIsSent()
	{
		// A backend of its own for this test. The finally stops it even when an assert fails.
		BackendServer backend = BackendServer.Start(0);
		try
		{
			string args = "--game shop --edu --seed 1 --backend http://127.0.0.1:" + backend.Port;
			GamePlayer game = new GamePlayer();
			// The first run only signs in. The second run starts from the login it saved.
			game.Run(args, "wait 4", "type 5", "click 512 394", "type 1234", "click Sign in", "wait 5");
			// Ten friends 1: two wares that cost the customer's 5 crowns together, and the 5 crown coin in the register (seed 1)
			List<string> commands = new List<string> { "wait 6", "click 50 720", "wait 2", "click symbolPlay", "wait 16", "objects Game Object" };
			// With seed 1 each pair costs 5 crowns together and is paid with one 5 coin. Five
			// pairs with no mistakes give tries = 5.
			foreach (string[] pair in new[] { new[] { "Bread", "Milk" }, new[] { "Cereal", "Banana" }, new[] { "Banana", "Cheese" }, new[] { "Cheese", "Juice" }, new[] { "Milk", "Juice" } })
			{
				commands.AddRange(Give("Item_" + pair[0], 1).Concat(Give("Item_" + pair[1], 1)).Concat(Give("Coin_5", 1, "Field_Customer")));
				commands.AddRange(NextCustomer);
			}
			commands.AddRange(new[] { "screen", "click symbolPlay", "wait 3", "screen" });
			string output = game.Run(args, commands.ToArray());
			string[] screens = output.Split("> screen");
			Assert.Contains(" 5 crowns to buy", output);
			Assert.Equal(5, output.Split("[audio] GetStar").Length - 1);
			Assert.Contains("\"Mission completed!\"", screens[1]);
			Assert.Contains("\"Coin values 2\"", screens[1]);
			Assert.Contains("Adding segment result for math_tenfriends01: levels = 5, tries = 5", output);
			// the next mission starts straight away
			Assert.Contains("[minigameTaskUnLit]", game.After("screen"));
			Assert.DoesNotContain("Mission completed!", game.After("screen"));
			// The server's threads write the store, so reads take the same lock.
			lock (backend.Store)
			{
				Assert.Contains(backend.Store.SegmentResults, r => r.UserId == "42" && r.MissionId == "900" && r.SegmentTag == "math_tenfriends01");
			}
		}
		finally
		{
			backend.Stop();
		}
	}
}
