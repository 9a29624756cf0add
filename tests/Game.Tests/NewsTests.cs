// The farm menu's news page: the backend's news and apps feeds, the parental gate before the store, and back to the menu.
using System;
using System.Linq;
using Xunit;

public class NewsTests : IDisposable
{
	const string RateBanner = "Do you like the game? Rate it in the store!";
	/// <summary>
	/// With port 0 the system picks a free port. Args reads the bound one back from backend.Port.
	/// </summary>
	readonly BackendServer backend = BackendServer.Start(0);
	readonly GamePlayer game = new GamePlayer();

	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own backend and player, and
	/// this stops that test's backend.
	/// </summary>
	public void Dispose()
	{
		backend.Stop();
	}

	string Args => "--game farm --backend http://127.0.0.1:" + backend.Port;

	// First start: skips the intro, opens the news page, then runs the commands
	string OpenNews(params string[] commands)
	{
		// "click X" skips the intro that plays on the first launch. The caller's commands are
		// spliced in after the page has opened.
		return game.Run(Args, ["wait 3", "click X", "wait 5", "click newsButton", "wait 1", .. commands]);
	}

	// Types a birth year into the open gate and presses its button
	static string[] Gate(int year)
	{
		// The first click puts focus on the year field so the typed digits land in it. The second
		// click is the gate's button.
		return ["click 512 360", "type " + year, "frames 2", "click 512 440", "wait 1"];
	}

	static string[] Urls(string output)
	{
		// Only "[url]" lines, the links the game tried to open. Assert.Equal on this list proves
		// exactly those links were opened and no others.
		return output.Split('\n').Where(l => l.StartsWith("[url]")).ToArray();
	}

	[Fact]
	public void NewsPageListsTheFeedAndShowsTheSelectedPiece()
	{
		string output = OpenNews("screen", "drag 512,700 512,300", "wait 2", "screen", "click 900 350", "wait 1", "screen", "prefs");
		Assert.Contains("[autumn-featured.png]", output);
		// Output from the first drag on, so these titles must come into view by scrolling, not be
		// on the first screen.
		string scrolled = output.Substring(output.IndexOf("> drag", StringComparison.Ordinal));
		Assert.Contains("\"Obranor Hamster\"", scrolled);
		Assert.Contains("\"Obranor Farm\"", scrolled);
		Assert.Contains("\"The farm is open\"", scrolled);
		Assert.Contains("\"Welcome\"", scrolled);
		Assert.Contains("\"News from Obranor shows here.\"", game.After("screen"));
		Assert.Contains("NewsPieces = {\"news_eng\":[{\"newsId\":\"3\"", game.After("prefs"));
		Assert.Contains("\"googleId\":\"com.obranor.hamster\"", game.After("prefs"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void GateOpensTheAppsStoreForAnAdultsYear()
	{
		string output = OpenNews(["click hamster-icon.png", "wait 1", "screen", .. Gate(1980)]);
		string gate = output.Substring(output.IndexOf("> screen", StringComparison.Ordinal));
		Assert.Contains("\"Open the store\"", gate);
		// Only the gate screen, up to the first click after it.
		Assert.DoesNotContain("updatedGreenButtonSharpSlice", gate.Substring(0, gate.IndexOf("> click", StringComparison.Ordinal)));
		Assert.Equal(new[] { "[url] https://play.google.com/store/apps/details?id=com.obranor.hamster" }, Urls(output));
	}

	[Fact]
	public void HomeButtonClosesThePageBackToTheMenu()
	{
		OpenNews("click symbolHome", "wait 1", "screen");
		Assert.Contains("\"Start\"", game.After("screen"));
		Assert.Contains("[promo.png]", game.After("screen"));
		Assert.DoesNotContain("Our other games", game.After("screen"));
	}

	// From the fifth launch the news button bounces and opens the page at the rating banner;
	// the gate takes a year from 1900 to this year less 18; rating marks HaveRated and the banner goes
	[Fact]
	public void GateTakesYearsFrom1900ToEighteenYearsAgoAndRatingIsKept()
	{
		int year = DateTime.Now.Year;
		// The first run skips the intro. Three short runs follow, which brings the launch count to
		// 4. The run below is launch 5, the first with the bouncing button.
		game.Run(Args, "wait 3", "click X", "wait 5");
		for (int i = 0; i < 3; i++)
			game.Run(Args, "wait 1");
		string[] rate = ["click " + RateBanner, "wait 1"];
		// Each refused year closes the gate, so the banner is clicked again before each try. 1899
		// is below the range, year - 17 is one year short, and year - 18 is the first accepted.
		string output = game.Run(Args, ["wait 3", "click newsButton", "wait 2", "screen", .. rate, .. Gate(1899), .. rate, .. Gate(year - 17),
			.. rate, .. Gate(year - 18), "screen", "prefs"]);
		Assert.Contains("\"" + RateBanner + "\"", output.Substring(output.IndexOf("> screen", StringComparison.Ordinal)));
		// Split count minus one is the number of times the log line appears: once for each of the
		// two refused years.
		Assert.Equal(2, output.Split("[log] Du e för ung/gammal!").Length - 1);
		// Only the accepted year opens the store, so exactly one URL is expected.
		Assert.Equal(new[] { "[url] https://play.google.com/store/apps/details?id=se.obranor.farmlite.eng" }, Urls(output));
		Assert.DoesNotContain(RateBanner, game.After("screen"));
		Assert.Contains("HaveRated = 1", game.After("prefs"));
		Assert.Contains("HaveAcknowledgedNewsBounce = 1", game.After("prefs"));
		Assert.Contains("LaunchCount = 5", game.After("prefs"));
	}
}
