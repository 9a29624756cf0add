// Hamster smash and puzzle: reached from Hake's quests and from practice, played by reading the hamsters' and pieces' numbers
// off the objects on screen, as a player reads them, and hitting or placing by the game's rule.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class SmashPuzzleTests
{
	// The start, fed one command at a time, from a prefs file that holds the player's state
	class Session : IDisposable
	{
		readonly GamePlayer.Live live;

		public Session(string args, params string[] prefs)
		{
			GamePlayer game = new GamePlayer();
			File.WriteAllLines(game.PrefsFile, new[] { "s\tGuestID\tG1", "i\tG10StoryProgress\t1" }.Concat(prefs));
			live = new GamePlayer.Live(game, args);
		}

		public StringBuilder Output
		{
			get { return live.Output; }
		}

		public string Do(params string[] commands)
		{
			return live.Do(commands);
		}

		// The active objects whose name starts so: name, position, screen point, text
		public List<Thing> Objects(string name)
		{
			var things = new List<Thing>();
			// One object per line: name, tag, bracketed field, position, screen point and an
			// optional quoted text. Only names that begin with the query are kept.
			foreach (Match m in Regex.Matches(Do("objects " + name), @"^(.+?) tag=\S+ \[.*?\] \((\S+), (\S+), (\S+)\) screen=(-?\d+),(-?\d+)(?: text=""(.*)"")?$", RegexOptions.Multiline))
			{
				if (m.Groups[1].Value.StartsWith(name))
					things.Add(new Thing(m.Groups[1].Value, F(m.Groups[2].Value), F(m.Groups[3].Value), F(m.Groups[4].Value),
						m.Groups[5].Value + "," + m.Groups[6].Value, m.Groups[7].Value));
			}
			return things;
		}

		/// <summary>
		/// Invariant culture, so "1.5" parses the same on any machine locale.
		/// </summary>
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		public void Dispose()
		{
			live.Dispose();
		}
	}

	record Thing(string Name, float X, float Y, float Z, string Screen, string Text)
	{
		/// <summary>
		/// Throws when the text is not an integer, or when it is null.
		/// </summary>
		public int Number => int.Parse(Text);
		public string Click => "click " + Screen.Replace(',', ' ');
	}

	static readonly string[] Shop1Quests = { "values1", "pattern1", "pattern2", "values2", "neighbours1" };

	// A player of chapter 1 with the first quests cleared
	static Session Player(int clearedQuests)
	{
		return new Session("--game shop --seed 1", Shop1Quests.Take(clearedQuests)
			.SelectMany(q => new[] { "i\tG10math_" + q + "_MiniGameScore\t5", "i\tG10math_" + q + "_MiniGameCleared\t1" }).ToArray());
	}

	// Hake's quest of this icon, accepted, and its trigger walked into; the tutorial hint is closed
	static void StartQuest(Session game, string icon)
	{
		game.Do("wait 3", "click Start", "wait 2", "click symbolPlay", "wait 2", "tap NPCHake", "wait 4", "click " + icon, "wait 1",
			"click symbolThumbUp", "wait 1", "tap VisibleTrigger(Clone)", "wait 6", "click X");
	}

	static void StartPractice(Session game, string icon, string mode)
	{
		game.Do("wait 3", "click Practice", "wait 3", "click " + icon, "wait 1", "click " + mode, "click symbolThumbUp", "wait 1",
			"click symbolThumbUp", "wait 5");
	}

	// The hamsters all the way up out of their holes, each with the number shown before its hole
	static List<Thing> Hamsters(Session game, int count)
	{
		for (int tries = 0; ; tries++)
		{
			List<Thing> texts = game.Objects("New Game Object").Where(t => t.Text != "").ToList();
			// A label belongs to a hamster that is fully up when X matches, the label's Z is 0.5
			// more and the hamster's Y is 0.3 above it, within 0.01. Hamsters with no label are
			// dropped.
			List<Thing> hamsters = game.Objects("Hamster(Clone)")
				.Select(h => h with { Text = texts.FirstOrDefault(t => Math.Abs(t.X - h.X) < 0.01f && Math.Abs(t.Z - h.Z - 0.5f) < 0.01f && Math.Abs(h.Y - t.Y - 0.3f) < 0.01f)?.Text })
				.Where(h => h.Text != null).ToList();
			// At most 21 polls a quarter second apart; fewer than count may come back.
			if (hamsters.Count >= count || tries == 20) return hamsters;
			game.Do("wait 0.25");
		}
	}

	// Steps 1's five rounds: six hamsters counting up by one, hit in order; the first round starts with a wrong one
	static void HitInSteps(Session game)
	{
		for (int round = 0; round < 5; round++)
		{
			List<Thing> order = Hamsters(game, 6).OrderBy(h => h.Number).ToList();
			Assert.Equal(6, order.Count);
			// The six numbers must run up by one from the smallest.
			Assert.Equal(Enumerable.Range(order[0].Number, 6), order.Select(h => h.Number));
			if (round == 0)
				Assert.Contains("[audio] Fail", game.Do(order[1].Click, "wait 1"));
			foreach (Thing h in order)
				game.Do(h.Click, "wait 0.5");
			game.Do("wait 4");
		}
	}

	[Fact]
	public void HamsterQuestHitInStepsOrderEndsWithZenHighscoreAndTheQuestCleared()
	{
		using Session game = Player(5);
		StartQuest(game, "progChartHamsterIcon1");
		// counting on by one is no times table: no counting hint
		Hamsters(game, 6);
		Assert.Contains("\"forwards\\n \" style=whiteTextLabel", game.Do("screen"));
		HitInSteps(game);
		string results = game.Do("screen");
		Assert.Contains("\"Task completed!\"", results);
		game.Do("click symbolThumbUp", "wait 2");
		Assert.Contains("\"x5\"", game.Do("screen"));
		string prefs = game.Do("prefs");
		Assert.Contains("G10PlayerZen = 5", prefs);
		Assert.Contains("G10math_steps1_MiniGameScore = 5", prefs);
		Assert.Contains("G10math_steps1_MiniGameCleared = 1", prefs);
		// 5 rounds of 6 hits make 30 levels; the one wrong hit in round 0 adds a try, giving 31.
		Assert.Contains("Adding segment result for math_steps01: levels = 30, tries = 31", game.Output.ToString());
		// Hake's chart: the quest cleared, with its star
		string chart = game.Do("click 50 718", "wait 2", "screen");
		Assert.Contains("[progChartHamsterIcon2]", chart);
		// Six quests cleared at score 5, one star each. Shop 1's 29 quests hold 3 stars each: 87.
		Assert.Contains("\"6/87\"", chart);
	}

	// The puzzle's three spots: left, middle, right
	static List<Thing> Spots(Session game)
	{
		// Largest X first gives left, middle, right.
		return game.Objects("PuzzleSpot(Clone)").OrderByDescending(s => s.X).ToList();
	}

	// The pieces on the tray of one type (0 left, 1 middle, 2 right) with the number they show
	static List<Thing> OnTray(Session game, int type)
	{
		List<Thing> texts = game.Objects("New Game Object").Where(t => t.Text != "").ToList();
		string name = "PuzzlePiece" + new[] { "Left", "Middle", "Right" }[type];
		// Only pieces with z above -9 count as on the tray. Each must have a label at its exact
		// position, or First throws.
		return game.Objects(name).Where(p => p.Z > -9f).Select(p => p with { Text = texts.First(t => t.X == p.X && t.Y == p.Y && t.Z == p.Z).Text }).ToList();
	}

	static readonly string[] PressDone = { "tap Tray(Clone)/CallButton/CallButton", "wait 0.5" };

	[Fact]
	public void PuzzleQuestNeighboursAroundThePlacedPieceEndsWithZenHighscoreAndTheQuestCleared()
	{
		using Session game = Player(4);
		StartQuest(game, "progChartPuzzleIcon1");
		bool mistake = false;
		for (int round = 0; round < 5; round++)
		{
			List<Thing> spots = Spots(game);
			List<Thing> texts = game.Objects("New Game Object");
			// the piece the game put on a spot; the other spots take its neighbours, in order
			int placed = spots.FindIndex(s => texts.Any(t => t.Text != "" && t.X == s.X && t.Z == s.Z));
			int value = texts.First(t => t.Text != "" && t.X == spots[placed].X && t.Z == spots[placed].Z).Number;
			int[] free = new[] { 0, 1, 2 }.Where(s => s != placed).ToArray();
			// A free spot wants value + spot - placed. E.g. a 7 placed in the middle (1) wants 6
			// on the left and 8 on the right. Passing right=false picks a piece that breaks this.
			Func<int, bool, string> place = (spot, right) =>
				"drag " + OnTray(game, spot).First(p => (p.Number == value + spot - placed) == right).Screen + " " + spots[spot].Screen;
			// Only one mistake per quest: the first round whose tray offers a wrong piece for a
			// free spot. -1 when none does.
			int wrongSpot = mistake ? -1 : free.Where(s => OnTray(game, s).Any(p => p.Number != value + s - placed)).DefaultIfEmpty(-1).First();
			if (wrongSpot >= 0)
			{
				game.Do(place(wrongSpot, false), "wait 2", place(free.First(s => s != wrongSpot), true), "wait 2");
				Assert.Contains("[audio] Fail", game.Do(PressDone));
				// The wrong piece is dragged off its spot before the right one goes there.
				game.Do("drag " + spots[wrongSpot].Screen + " 100,245", "wait 3", place(wrongSpot, true), "wait 2");
				mistake = true;
			}
			else
				game.Do(place(free[0], true), "wait 2", place(free[1], true), "wait 2");
			Assert.Contains("[audio] GetStar", game.Do(PressDone));
			game.Do("wait 4");
		}
		// The quest must have held at least one round with a wrong piece on offer, or no mistake
		// was tried.
		Assert.True(mistake);
		Assert.Contains("\"Task completed!\"", game.Do("screen"));
		game.Do("click symbolThumbUp", "wait 2");
		Assert.Contains("\"x5\"", game.Do("screen"));
		string prefs = game.Do("prefs");
		Assert.Contains("G10PlayerZen = 5", prefs);
		Assert.Contains("G10math_neighbours1_MiniGameScore = 5", prefs);
		Assert.Contains("G10math_neighbours1_MiniGameCleared = 1", prefs);
		// 5 rounds plus the one rejected check give 6 tries.
		Assert.Contains("Adding segment result for math_neighbours01: levels = 5, tries = 6", game.Output.ToString());
	}

	[Fact]
	public void HamsterPracticeEvenOddCountsOnlyTheRightKindAndThreeWrongHitsEndIt()
	{
		using Session game = new Session("--game shop --seed 1");
		StartPractice(game, "progChartHamsterIcon2", "Even and odd");
		Assert.Contains("[tutImageHamster0]", game.Do("click symbolQuestionmark", "wait 1", "screen"));
		game.Do("click symbolBack", "wait 1");
		// even or odd, as the instruction says; six right hits are a round
		Func<bool, Thing> hamster = right =>
		{
			// 0 asks for even, 1 for odd. Math.Abs below is needed because a negative number's
			// remainder is negative: -3 % 2 is -1.
			int rule = game.Do("screen").Contains("even numbers") ? 0 : 1;
			// Polls at most 40 times. A null result makes the caller's Click throw, failing the
			// test.
			for (int tries = 0; tries < 40; tries++, game.Do("wait 0.25"))
			{
				Thing h = Hamsters(game, 1).FirstOrDefault(t => (Math.Abs(t.Number % 2) == rule) == right);
				if (h != null) return h;
			}
			return null;
		};
		int hits = 0;
		// Only hits that play HamsterChew count. Six make a round, and at most 30 hits are tried.
		for (int tries = 0; hits < 6 && tries < 30; tries++)
		{
			if (game.Do(hamster(true).Click, "wait 1.2").Contains("[audio] HamsterChew"))
				hits++;
		}
		Assert.Contains("[audio] GetStar", game.Output.ToString());
		// the next round's count-down: the old hamsters go and none comes up before it ends
		game.Do("wait 2");
		Assert.Empty(game.Objects("Hamster(Clone)").Select(h => h.Name));
		game.Do("wait 3");
		for (int wrong = 0; wrong < 3; wrong++)
			Assert.Contains("[audio] Fail", game.Do(hamster(false).Click, "wait 1"));
		string results = game.Do("wait 2", "screen");
		Assert.Contains("\"Rounds completed\\n1\"", results);
		// again: the rounds start over
		Assert.Contains("[audio] HamsterInfo", game.Do("click symbolRepeat", "wait 5"));
		Assert.DoesNotContain("Rounds completed", game.Do("screen"));
	}

	[Fact]
	public void PuzzlePracticeSortWantsRisingNumbersAndAWrongOrderIsAMistake()
	{
		using Session game = new Session("--game shop --seed 1");
		StartPractice(game, "progChartPuzzleIcon2", "Sorting");
		game.Do("wait 1");
		// every left, middle and right piece on the tray put together
		Func<IEnumerable<Thing[]>> sets = () =>
		{
			List<Thing>[] tray = { OnTray(game, 0), OnTray(game, 1), OnTray(game, 2) };
			// Every left, middle and right combination.
			return from l in tray[0] from m in tray[1] from r in tray[2] select new[] { l, m, r };
		};
		Func<Thing[], string[]> place = set => Spots(game).SelectMany((spot, i) => new[] { "drag " + set[i].Screen + " " + spot.Screen, "wait 2" }).ToArray();
		game.Do(place(sets().First(set => set[0].Number < set[1].Number && set[1].Number < set[2].Number)));
		Assert.Contains("[audio] GetStar", game.Do(PressDone));
		game.Do("wait 4");
		// Equal neighbours count as a wrong order, as does falling.
		game.Do(place(sets().First(set => set[0].Number >= set[1].Number || set[1].Number >= set[2].Number)));
		for (int wrong = 0; wrong < 3; wrong++)
			Assert.Contains("[audio] Fail", game.Do(PressDone.Concat(new[] { "wait 2" }).ToArray()));
		Assert.Contains("\"Rounds completed\\n1\"", game.Do("wait 1", "screen"));
		// closing goes back to the practice menu
		Assert.Contains("\"Practice\"", game.Do("click symbolDoor", "wait 2", "screen"));
	}

	[Fact]
	public void ATeachersHamsterMissionStartsItsGameAndTheResultIsSentWithTheMission()
	{
		BackendServer backend = BackendServer.Start(0);
		try
		{
			// Only mission 950 is offered, so its game starts straight away.
			backend.Store.Missions.Clear();
			backend.Store.Missions.Add(new Store.Mission { Id = "950", GroupId = "5", MetaName = "shop1-en", SegmentTag = "math_steps01", DisplayName = "Hamster steps", Created = new DateTime(2024, 9, 1) });
			using Session game = new Session("--game shop --edu --seed 1 --backend http://127.0.0.1:" + backend.Port);
			// The group typed here, 5, is the mission's GroupId.
			game.Do("wait 4", "type 5", "click 512 394", "type 1234", "click Sign in", "wait 6", "click 50 720", "wait 1");
			Assert.Contains("\"Hamster steps\"", game.Do("screen"));
			game.Do("click 493 624", "wait 8");
			HitInSteps(game);
			Assert.Contains("\"Mission completed!\"", game.Do("screen"));
			// no missions left: back to the menu
			Assert.Contains("[scene] MainMenu", game.Do("click symbolPlay", "wait 5"));
			// The result arrives from the game apart from the UI. This polls up to 50 × 100 ms, 5
			// seconds.
			for (int i = 0; i < 50 && !backend.Store.SegmentResults.Any(r => r.MissionId == "950"); i++)
				System.Threading.Thread.Sleep(100);
			Store.SegmentResult sent = backend.Store.SegmentResults.Single(r => r.MissionId == "950");
			Assert.Equal("math_steps01", sent.SegmentTag);
			// The same 30 levels and 31 tries as the quest, since HitInSteps makes one wrong hit.
			Assert.Equal(30, sent.NumberOfLevels);
			Assert.Equal(31, sent.NumberOfTries);
		}
		finally
		{
			backend.Stop();
		}
	}
}
