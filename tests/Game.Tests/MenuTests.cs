// Each flavour starts from its menu scene, goes through loadingscene and comes back to its main menu.
using System;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The output must contain neither text, so any exception or missing key logged during the run
	/// fails the test.
	/// </summary>
	static void AssertClean(string output)
	{
		Assert.DoesNotContain("Exception", output);
		Assert.DoesNotContain("keyMissing", output);
	}

	[Fact]
	public void ShopStartsAtItsMainMenuAndCountsLaunches()
	{
		GamePlayer game = new GamePlayer();
		// The first run on a fresh player, so the launch count saved below is 1.
		string first = game.Run("--game shop", "wait 3", "screen", "prefs");
		Assert.Contains("[scene] loadingscene", first);
		Assert.Contains("\"Start\"", game.After("screen"));
		Assert.Contains("\"Practice\"", game.After("screen"));
		Assert.Contains("LaunchCount = 1", game.After("prefs"));
		Assert.Contains("GuestID = G1", game.After("prefs"));
		AssertClean(first);
		// A second run on the same player keeps its prefs, so the launch count goes from 1 to 2.
		game.Run("--game shop", "wait 1", "prefs");
		Assert.Contains("LaunchCount = 2", game.After("prefs"));
	}

	[Fact]
	public void HamsterStartsAtItsMainMenuWithTheDressedHamster()
	{
		GamePlayer game = new GamePlayer();
		string output = game.Run("--game hamster", "wait 4", "screen", "objects DigHamster");
		Assert.Contains("\"Start\"", game.After("screen"));
		Assert.Contains("DigHamster(Clone)", game.After("objects"));
		AssertClean(output);
	}

	[Fact]
	public void FarmPlaysItsIntroOnceThenStartsAtItsMainMenu()
	{
		GamePlayer game = new GamePlayer();
		// The click on X leaves the intro for the main menu, and the intro is then saved as seen.
		string first = game.Run("--game farm", "wait 3", "screen", "click X", "wait 5", "screen", "prefs");
		Assert.Contains("IUS presents", first);
		Assert.Contains("\"Start\"", game.After("screen"));
		Assert.Contains("G10Intro = 1", game.After("prefs"));
		AssertClean(first);
		// The same player starts again with G10Intro = 1 saved, so the intro text must not appear
		// and the menu shows straight away.
		string second = game.Run("--game farm", "wait 4", "screen");
		Assert.Contains("\"Start\"", game.After("screen"));
		Assert.DoesNotContain("IUS presents", second);
		AssertClean(second);
	}
}
