// The Shop world: character creation, walking to Hake and his quests, the reward shop, the story cinematics, the pet, shops 2 and 3.
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Every test seeds the player's state by writing the prefs file before the game starts.
/// </summary>
public class ShopTests
{
	// Shop 1's quests in chart order, as the saves name them
	static readonly string[] Shop1Quests =
	{
		"values1", "pattern1", "pattern2", "values2", "neighbours1", "steps1", "pattern3", "sort1", "normal1", "tenfriends1", "normal2",
		"tenfriends2", "steps2", "tenfriends3", "halfdouble1", "normal3", "evenodd1", "subtraction1", "normal4", "tenfriends4", "neighbours2",
		"normal5", "evenodd2", "subtraction2", "steps3", "steps4", "tenfriends5", "pattern4", "subtraction3"
	};

	/// <summary>
	/// The 28 quests of shop 2; clearing all of them at score 15 gives the 84 stars that one test
	/// expects.
	/// </summary>
	static readonly string[] Shop2Quests =
	{
		"normal6", "pattern5", "positionsystem1", "neighbours3", "pattern6", "subtraction4", "normal7", "evenodd3", "tenfriends6", "steps5",
		"subtraction5", "steps6", "positionsystem2", "sort3", "normal8", "normal9", "subtraction6", "subtraction7", "normal10", "pattern7",
		"subtraction8", "steps7", "steps8", "pattern8", "normal11", "steps9", "neighbours4", "normal12"
	};

	// A player who has seen the intro, with this much zen and the first quests cleared; no avatar yet, so the start goes
	// through character creation into the shop
	static GamePlayer Player(int zen, int clearedQuests, params string[] prefs)
	{
		// Player(100, 1), for example, writes GuestID, StoryProgress 1, values1 with score 5 and
		// cleared 1, and then G10PlayerZen 100 after any extra prefs.
		return Saved(1, Shop1Quests.Take(clearedQuests), 5, prefs.Concat(new[] { "i\tG10PlayerZen\t" + zen }).ToArray());
	}

	static GamePlayer Saved(int storyProgress, System.Collections.Generic.IEnumerable<string> clearedQuests, int score, params string[] prefs)
	{
		GamePlayer game = new GamePlayer();
		// Each cleared quest adds two int prefs, its score and a cleared flag of 1.
		var lines = new[] { "s\tGuestID\tG1", "i\tG10StoryProgress\t" + storyProgress }
			.Concat(clearedQuests.SelectMany(q => new[] { "i\tG10math_" + q + "_MiniGameScore\t" + score, "i\tG10math_" + q + "_MiniGameCleared\t1" }))
			.Concat(prefs);
		// Written before any Run, so the first start reads it.
		File.WriteAllLines(game.PrefsFile, lines);
		return game;
	}

	static readonly string[] EnterShop = { "wait 3", "click Start", "wait 2", "click symbolPlay", "wait 2" };

	static string[] Commands(params string[] commands)
	{
		// Every Shop test that uses a saved player starts with the same route into the shop.
		return EnterShop.Concat(commands).ToArray();
	}

	// Buying: the price tag, then yes, then the door closes the popup
	static readonly string[] Buy = { "click 512 460", "wait 1", "click Yes", "wait 1", "click symbolDoor", "wait 1" };

	[Fact]
	public void ANewPlayerCreatesACharacterThenTheIntroPlaysInTheShop()
	{
		GamePlayer game = new GamePlayer();
		// No prefs file is written, so this is a brand-new player who goes through character
		// creation.
		string output = game.Run("--game shop", "wait 3", "click Start", "wait 2", "screen", "click 664 200", "click symbolPlay", "wait 3",
			"click 500 400", "click X", "wait 6", "screen", "prefs");
		Assert.Contains("[scene] CharacterCreation", output);
		Assert.Contains("\"1/3\"", output);
		Assert.Contains("[scene] shop", output);
		Assert.Contains("[audio] partySong", output);
		Assert.Contains("ending cinematic", output);
		Assert.Contains("[zenIcon]", game.After("screen"));
		Assert.Contains("\"Hake needs help in his shop! Walk over to Hake and talk to him.\"", game.After("screen"));
		Assert.Contains("G10PlayerAvatar = 0;1;0;0", game.After("prefs"));
		Assert.Contains("G10StoryProgress = 1", game.After("prefs"));
	}

	[Fact]
	public void WalkingToHakeOpensHisQuestWhoseTriggerStartsTheMinigame()
	{
		GamePlayer game = Player(0, 0);
		// After walking to Hake and accepting the first quest, the trigger it spawns is tapped to
		// start the register minigame.
		game.Run("--game shop", Commands("tap NPCHake", "wait 4", "objects PlayerBody", "click progChartRegIcon1", "wait 1", "click symbolThumbUp",
			"wait 1", "objects VisibleTrigger", "tap VisibleTrigger(Clone)", "wait 4", "objects RegisterGame"));
		// Accepts a z coordinate starting with 8 or 9, so the exact stopping point near Hake may
		// vary.
		Assert.Matches(@"PlayerBody0\(Clone\) tag=Player .* \(0, 1, [89]", game.After("objects PlayerBody"));
		Assert.Contains("VisibleTrigger(Clone) tag=Trigger", game.After("objects VisibleTrigger"));
		Assert.Contains("RegisterGame Controller(Clone) tag=MiniGameController", game.After("objects RegisterGame"));
	}

	[Fact]
	public void BuyingAnUnlockedRewardTakesItsZenAndSavesIt()
	{
		GamePlayer game = Player(100, 1);
		game.Run("--game shop", Commands("tap NPCHake", "wait 4", "screen", "click progChartUnlockGroceries1Icon1", "wait 1")
			.Concat(Buy).Concat(new[] { "screen", "prefs" }).ToArray());
		// the reward of the cleared quest is for sale, the next one is still locked
		string chart = game.Output.Split("> screen")[1];
		// The first screen dump: icon 1 for the cleared quest's reward, which is for sale, and
		// icon 0 for the next reward, which is still locked.
		Assert.Contains("[progChartUnlockGroceries1Icon1]", chart);
		Assert.Contains("[progChartUnlockGroceries2Icon0]", chart);
		Assert.Contains("[progChartUnlockGroceries1Icon2]", game.After("screen"));
		// The reward costs 10 zen, so 100 becomes 90.
		Assert.Contains("G10PlayerZen = 90", game.After("prefs"));
		Assert.Contains("G10Groceries1 = 1", game.After("prefs"));
	}

	[Fact]
	public void TooLittleZenIsRefused()
	{
		// With 5 zen, less than the reward's 10, no Yes button appears and nothing is saved.
		GamePlayer game = Player(5, 1);
		string output = game.Run("--game shop", Commands("tap NPCHake", "wait 4", "click progChartUnlockGroceries1Icon1", "wait 1", "click 512 460",
			"wait 1", "screen", "prefs"));
		Assert.Contains("[audio] prog_cant_afford", output);
		Assert.DoesNotContain("\"Yes\"", game.After("screen"));
		Assert.Contains("G10PlayerZen = 5", game.After("prefs"));
		Assert.DoesNotContain("G10Groceries1", game.After("prefs"));
	}

	[Fact]
	public void ABoughtDecorRewardCanBeSwitchedOffAndOnAgain()
	{
		GamePlayer game = Player(100, 7);
		game.Run("--game shop", Commands("tap NPCHake", "wait 4", "click progChartUnlockHamsterMachineDesertIcon1", "wait 1")
			.Concat(Buy).Concat(new[] { "prefs",
			"click progChartUnlockHamsterMachineDesertIcon2", "wait 1", "click rewardImageHamsterMachineDesert0", "click symbolDoor", "wait 1", "prefs" }).ToArray());
		// Splitting on "> prefs" gives the output after the first prefs dump in element 1 and
		// after the second in element 2.
		string[] prefs = game.Output.Split("> prefs");
		Assert.Contains("G10HamsterMachineDesert = 1", prefs[1]);
		Assert.Contains("G10HamsterMachineDesert = 0", prefs[2]);
		// Switching the reward off costs nothing beyond the first 10.
		Assert.Contains("G10PlayerZen = 90", game.After("prefs"));
	}

	[Fact]
	public void AQuestOpensWhenTheQuestsAndTheRewardItDependsOnAreDone()
	{
		// quest 3 needs quest 2 and the reward Struts, which ends the first tier of the chart
		GamePlayer game = Player(100, 3);
		// Three quests are cleared, so the chart's first tier is only blocked by the Struts
		// reward.
		game.Run("--game shop", Commands("tap NPCHake", "wait 4", "screen", "click progChartUnlockStrutsIcon1", "wait 1")
			.Concat(Buy).Concat(new[] { "screen" }).ToArray());
		// Element 1 is the dump before buying and element 2 is the dump after it.
		string[] screens = game.Output.Split("> screen");
		Assert.DoesNotContain("[progChartPuzzleIcon", screens[1]);
		Assert.Contains("[progChartRegIcon1]", screens[2]);
		Assert.Contains("[progChartPuzzleIcon0]", game.After("screen"));
	}

	[Fact]
	public void TheRewardThatEndsAChapterPlaysItsPartyAndSavesTheStory()
	{
		// 29 is every quest in Shop1Quests, so the whole first chart is cleared.
		GamePlayer game = Player(100, 29);
		string output = game.Run("--game shop", Commands("tap NPCHake", "wait 4", "click progChartUnlockPlushyRobotIcon1", "wait 1", "click 512 460",
			"wait 1", "click Yes", "wait 3", "click 500 400", "click X", "wait 16", "screen", "prefs"));
		Assert.Contains("[audio] malteCheer", output);
		Assert.Contains("[zenIcon]", game.After("screen"));
		Assert.Contains("G10PlushyRobot = 1", game.After("prefs"));
		Assert.Contains("G10StoryProgress = 2", game.After("prefs"));
		// shop 3's end, the royal counter: Hake's and Gunnart's outro, their materials changed on the way, then the HUD again
		GamePlayer royal = Saved(8, new[] { "positionsystem4" }, 5, "i\tG10PlayerZen\t100");
		// A shop 3 player at story progress 8, with only positionsystem4 cleared, buys the royal
		// counter.
		string ending = royal.Run("--game shop --shop 3", Commands("tap NPCHake", "wait 4", "click progChartUnlockCounterRoyalIcon1", "wait 1",
			"click 512 460", "wait 1", "click Yes", "wait 30", "screen", "prefs"));
		Assert.Contains("[audio] hakeShop3Outro2", ending);
		Assert.Contains("[audio] gunnartShop3Outro1", ending);
		Assert.Contains("[zenIcon]", royal.After("screen"));
		// The outro moves story progress from 8 to 9.
		Assert.Contains("G10StoryProgress = 9", royal.After("prefs"));
	}

	[Fact]
	public void AllTheStarsOfShopTwoBuyThePlayersHatAndTheChaptersFinalCinematic()
	{
		// chapter 2 with every quest of shop 2 cleared at 15: 84 of 84 stars
		GamePlayer game = Saved(4, Shop2Quests, 15);
		string output = game.Run("--game shop --shop 2", Commands("tap NPCHake", "wait 4", "screen", "click progChartUnlockHakeHatIcon1", "wait 1",
			"click 512 460", "wait 2", "objects IndianaHat", "wait 30", "screen", "prefs"));
		// 28 quests with 3 stars each give 84 stars.
		Assert.Contains("\"84/84\"", output);
		Assert.Contains("[audio] ghostSinisterLaugh", output);
		Assert.Matches(@"IndianaHat\(Clone\) .* \(0, 1, [89]", game.After("objects IndianaHat"));
		Assert.Contains("[zenIcon]", game.After("screen"));
		Assert.Contains("G10HakeHat = 1", game.After("prefs"));
		Assert.Contains("G10StoryProgress = 6", game.After("prefs"));
	}

	[Fact]
	public void TheBoughtPetFetchesWhatThePlayerThrows()
	{
		// The pet is already bought through the G10PetHamster pref.
		GamePlayer game = Player(0, 0, "i\tG10PetHamster\t1");
		game.Run("--game shop --seed 1", Commands("click progChartUnlockPetHamsterIcon2", "wait 0.5", "click 900 250", "wait 3", "objects Fetch",
			"objects PlayerPet(Clone)", "wait 6", "objects PlayerPet(Clone)", "objects Fetch"));
		// The output before "> wait 6" covers the two object dumps taken while the thrown object
		// is still out.
		string thrown = game.Output.Split("> wait 6")[0];
		Assert.Contains("FetchObject(Clone)", thrown);
		Assert.Matches(@"PlayerPet\(Clone\) .* \(-1[0-9]\.", thrown);
		// After the wait, the pet's x has come back to between 0 and -5 and the thrown object is
		// gone.
		Assert.Matches(@"PlayerPet\(Clone\) .* \(-[0-4]\.", game.After("objects PlayerPet(Clone)"));
		Assert.DoesNotContain("FetchObject(Clone)", game.After("objects Fetch"));
	}

	[Fact]
	public void ShopsTwoAndThreeStartWithTheirOwnChapterFirstQuestAndProps()
	{
		// The same new-player route into each shop, up to Hake's chart and the object and prefs
		// dumps.
		string[] play = { "wait 3", "click Start", "wait 2", "click symbolPlay", "wait 3", "click 500 400", "click X", "wait 8", "tap NPCHake", "wait 4",
			"screen", "objects DinoPit", "objects GhostChest", "prefs" };
		GamePlayer dino = new GamePlayer();
		dino.Run("--game shop --shop 2", play);
		Assert.Contains("[scene] shop2", dino.Output);
		Assert.Contains("[progChartRegIcon1]", dino.After("screen"));
		Assert.Contains("DinoPit0(Clone)", dino.After("objects DinoPit"));
		// Starting shop 2 sets story progress 4, and starting shop 3 sets 8.
		Assert.Contains("G10StoryProgress = 4", dino.After("prefs"));
		GamePlayer ghost = new GamePlayer();
		ghost.Run("--game shop --shop 3", play);
		Assert.Contains("[scene] shop3", ghost.Output);
		Assert.Contains("[progChartRegIcon1]", ghost.After("screen"));
		Assert.Contains("GhostChest tag=", ghost.After("objects GhostChest"));
		Assert.Contains("G10StoryProgress = 8", ghost.After("prefs"));
	}
}
