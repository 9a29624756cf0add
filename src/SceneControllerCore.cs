/*
 * Runs the shop scene. Awake publishes the instance. Start finds or spawns the shop game
 * controller, loads saved story and rewards, builds the quests, lays out the progression chart and
 * spawns the player at the Respawn object. OnGUI draws the HUD and opens the chart, practice and
 * in-game-menu windows, and their window functions change the flags OnGUI reads on the next pass.
 * Update hit-tests the HUD rects from the latest OnGUI pass so world clicks can be ignored. Start
 * calls SetupProgChartLines before any tier lookup, because every tier, quest and reward index is
 * summed from chartTierSize and chartTierRewards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SceneController : MonoBehaviour
{
	/// <summary>
	/// Static handle set in Awake; a later Awake overwrites it.
	/// </summary>
	public static SceneController instance;

	// Shop game (prefab "ShopGame Controller": the quests and the shop's art)
	public Transform shopGameController;
	/// <summary>
	/// Found or created in Start; the quests, chart textures and minigame prefabs used below are
	/// read from it, so it has to be set before OnGUI runs.
	/// </summary>
	private ShopGameController shopScript;
	private TextManager textManager;
	private GUIAnimations animationManager;

	// Player
	public Transform player;
	/// <summary>
	/// Avatar choices pick from these lists through Mathf.Repeat, so an out-of-range index wraps
	/// around instead of failing; each list needs at least one entry.
	/// </summary>
	public List<Transform> playerBodyList = new List<Transform>();
	public List<Transform> playerHeadList = new List<Transform>();
	public List<Transform> playerHairList = new List<Transform>();
	/// <summary>
	/// Cloned behind each playable player as its child and handed to the pet as the point it
	/// follows.
	/// </summary>
	public Transform hamsterFollowCube;
	public GameObject myPlayerPet;

	// NPC and rewards in the world
	public NPC currentNPC;
	public bool NPCHasReward = false;
	public bool questTriggerActive = false;
	/// <summary>
	/// Reset to 0 whenever CreateZenReward starts spawning coins.
	/// </summary>
	public int zenToGet = 0;
	public Transform zenCoinPrefab;
	public Transform bigSmoke;
	public Material plushyMatWhite;
	public Material plushyMatPink;
	public Material plushyMatRobot;

	// HUD
	public bool HUDActive = true;
	public bool hideExitButton = false;
	/// <summary>
	/// Recomputed every Update: true while the chart or in-game menu is open, while the pointer is
	/// on a HUD button or the tutorial box, or while a window overlaps.
	/// </summary>
	public bool ignoringRaycast = false;
	public bool bsodActive = false;
	public bool showPracticeMenu = false;
	public Texture2D zenIcon;
	private bool showInGameMenu = false;
	/// <summary>
	/// These four rects are cleared at the top of each OnGUI pass and only set for buttons actually
	/// drawn, so Update hit-tests just the controls that were visible.
	/// </summary>
	private Rect exitButtonRect;
	private Rect chartButtonRect;
	private Rect throwButtonRect;
	private Rect tutorialRect;

	// Minigame HUD art (drawn by MiniGame)
	public Texture2D minigameXlife;
	public Texture2D minigameBorder;
	public Texture2D minigameXbig;
	public Texture2D minigameXwrong;
	public Texture2D minigameTaskUnLit;
	public Texture2D[] minigameTaskLit;
	public Texture2D[] scoreNumbersGreen;
	public Texture2D[] scoreNumbersYellow;
	public Texture2D[] scoreNumbersRed;
	public Texture2D[] scoreNumbersPurple;
	public Texture2D[] scoreNumbersBlue;

	// Tutorial
	public bool displayGameTutorial = false;
	public bool tutorialUserCanceled = false;
	private bool displayCloseButton = false;
	/// <summary>
	/// Stage whose text the tutorial box shows; Inactive hides the box even when
	/// displayGameTutorial is true.
	/// </summary>
	private TutorialStage tutorialMessageStage = TutorialStage.Inactive;

	// Progression chart
	public bool progressionChart = false;
	/// <summary>
	/// Tier index across all three shops (0-18), not counted within the current shop; set by
	/// SetCurrentTier.
	/// </summary>
	public int progressionChartTier = 0;
	public bool progChartRewardSettings = false;
	public Texture2D[] progIconStar;
	public Texture2D progChartLineTexture;
	public Texture2D progChartDotTexture;
	private bool progChartSettings = false;
	/// <summary>
	/// Cleared on each MouseDown in OnGUI and set when a chart icon is clicked, so it tells whether
	/// the latest click hit an icon.
	/// </summary>
	private bool prevClickCheck = false;
	private bool progButtonEngaged = false;
	private bool changesMade = false;
	private MiniGameMode progChartQuestMode = MiniGameMode.None;
	private int progChartQuestLevel = 0;
	private int progChartQuestSelected = 0;
	private float progChartIconID = 0;
	private int progChartRewardSelected = 0;
	private int progChartRewardPosition = 0;
	/// <summary>
	/// Offset from progressionChartTier chosen with the chart arrows; reset to 0 on opening, and
	/// ChartTierShown clamps the sum to this shop's tiers.
	/// </summary>
	private int progChartTierOffset = 0;
	/// <summary>
	/// Index in rewardList right after this shop's last tier rewards; for example, if tiers 0-5
	/// held 12 rewards, shop 1's star reward would be 12.
	/// </summary>
	private int starRewardID = -1;
	private int totalStars = 0;
	private int totalStarsMax = 0;

	// Chart layout: tiers 0-5 are shop 1, 6-10 shop 2, 11-18 shop 3 (filled by SetupProgChartLines)
	private int[] chartTierSize = new int[19];
	private int[] chartTierRewards = new int[19];
	/// <summary>
	/// chartIconPositions is indexed by the global quest number and chartRewardPositions by the
	/// global reward number, so their lengths cap what the tier sizes may sum to.
	/// </summary>
	private Vector3[] chartIconPositions = new Vector3[95];
	private Vector3[] chartRewardPositions = new Vector3[47];
	private List<GUILine> progChartLines = new List<GUILine>();

	/*============================================================================================================*/

	public virtual void Awake()
	{
		// Published in Awake so that other objects' Start methods already find it.
		instance = this;
		textManager = StaticController.instance.textManager;
		animationManager = gameObject.AddComponent<GUIAnimations>();
	}

	// Sets the shop up: quests, saved progress, the chart, the player and the story
	public virtual void Start()
	{
		// Looks for an existing clone by its Unity-generated name and spawns the prefab only when
		// none exists, so at most one is made here.
		GameObject shopGame = GameObject.Find("ShopGame Controller(Clone)");
		if (shopGame == null)
		{
			Transform shopGameInstance = (Transform)Instantiate(shopGameController);
			shopGame = shopGameInstance.gameObject;
		}
		shopScript = shopGame.GetComponent("ShopGameController") as ShopGameController;

		// The scene needs an object named NPCHake; its NPC becomes currentNPC, whose questList the
		// chart reads.
		GameObject npc = GameObject.Find("NPCHake");
		NPC npcScript = npc.GetComponent("NPC") as NPC;
		SetCurrentNPC(npcScript);

		// Saved story and rewards of this player
		shopScript.CreateRewardList();
		GameDataManager.LoadShopStoryProgress();
		GameDataManager.LoadShopRewards();

		// Quests are created, initialised and then reloaded for Hake in this order, after the
		// saved story and rewards above have been loaded.
		shopScript.CreateQuestList();
		shopScript.InitQuests();
		shopScript.ReloadQuests(npcScript);

		if (StaticController.instance.shopVersion == "3")
			shopScript.Store3Settings();

		// ShopIndex gives 0-2, so the lines for shop 1, 2 or 3 are set up; this has to come before
		// the next lines, which sum chartTierSize and chartTierRewards.
		SetupProgChartLines(ShopIndex() + 1);
		starRewardID = TierFirstReward(ShopLastTier() + 1);
		// Both read currentNPC.questList, so SetCurrentNPC and the quest setup above have to run
		// first.
		SetCurrentTier();
		CalculateTotalStars();

		// Spawned as the controlled player, with its pet when that has been bought.
		Transform spawn = GameObject.FindWithTag("Respawn").transform;
		InstantiatePlayer(true, spawn.position, spawn.rotation, true);

		if (StaticController.instance.gameType == GameType.Practice)
			showPracticeMenu = true;

		shopScript.CheckTutorialStage(npcScript);

		// The story goes on with Hake when a shop is visited for the first time
		if (StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
		{
			// Start and Chapter2Start place the Hake cinematic at the NPC, Chapter3Start places it
			// 3 units lower, and other stages spawn none.
			if (StaticController.cinematicStage == CinematicStage.Start || StaticController.cinematicStage == CinematicStage.Chapter2Start)
				Instantiate(shopScript.hakeCinematic, npc.transform.position, npc.transform.rotation);
			else if (StaticController.cinematicStage == CinematicStage.Chapter3Start)
				Instantiate(shopScript.hakeCinematic, npc.transform.position + new Vector3(0, -3, 0), npc.transform.rotation); // rises from the floor as a ghost
		}
	}

	/// <summary>
	/// Uses the rects set by the most recent OnGUI pass.
	/// </summary>
	public virtual void Update()
	{
		// Clicks on the GUI must not reach the world
		Vector2 mouse = StaticController.GUIMousePosition();
		// Unscaled into the coordinate space the HUD rects are laid out in, since OnGUI draws them
		// under a scaling GUI.matrix.
		mouse = new Vector2(StaticController.Unscale(mouse.x), StaticController.Unscale(mouse.y));

		bool overHUD = exitButtonRect.Contains(mouse) || chartButtonRect.Contains(mouse) || throwButtonRect.Contains(mouse) || tutorialRect.Contains(mouse);

		ignoringRaycast = progressionChart || showInGameMenu || overHUD || StaticController.WindowOverlap();
	}

	/*============================================================================================================*/
	// GUI

	public virtual void OnGUI()
	{
		// Every rect below is in unscaled units; this matrix maps them to the screen.
		GUI.matrix = StaticController.instance.GetGUIMatrix();
		GUI.skin = StaticController.instance.customSkin;

		if (Event.current.type == EventType.MouseDown)
			prevClickCheck = false;

		float screenWidth = StaticController.Unscale(StaticController.ScreenWidth());
		float screenHeight = StaticController.Unscale(StaticController.ScreenHeight());

		exitButtonRect = new Rect();
		chartButtonRect = new Rect();
		throwButtonRect = new Rect();
		tutorialRect = new Rect();

		if (HUDActive && !progressionChart)
		{
			DrawZenIndicator();

			// Exit: leaves a running minigame, otherwise asks to leave the shop
			if (!hideExitButton)
			{
				exitButtonRect = new Rect(12, 12, 64, 64);
				if (StaticController.iPhoneCheck)
					exitButtonRect = StaticController.RescaleButton(exitButtonRect, AnchorPoint.TopLeft);

				// A click counts only when no other window overlaps, so buttons under popups don't
				// fire.
				if (GUI.Button(exitButtonRect, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")) && !StaticController.WindowOverlap())
				{
					StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
					ExitButton();
				}

				// The symbol sits 8 units inside the button and 4 units higher.
				Rect symbolRect = StaticController.ScaleRect(exitButtonRect, -8);
				symbolRect.y = symbolRect.y - 4;
				GUI.DrawTexture(symbolRect, SymbolAssets.SymbolHome(), ScaleMode.StretchToFill);
			}

			// Progression chart button
			if (StaticController.instance.gameType != GameType.Practice && !StaticController.instance.MiniGameExists())
			{
				// Anchored bottom-left: 88 up leaves a 12-unit margin below the 76-unit button.
				chartButtonRect = new Rect(12, screenHeight - 88, 76, 76);
				if (StaticController.iPhoneCheck)
					chartButtonRect = StaticController.RescaleButton(chartButtonRect, AnchorPoint.BottomLeft);

				if (GUI.Button(chartButtonRect, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")) && !StaticController.WindowOverlap())
				{
					StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
					// Tier and stars are recomputed before opening, so the chart reflects quests
					// finished since Start.
					progButtonEngaged = true;
					SetCurrentTier();
					CalculateTotalStars();
					OpenProgressionChart();
				}

				GUI.DrawTexture(StaticController.ScaleRect(chartButtonRect, -8), shopScript.progChartCalendarTexture, ScaleMode.ScaleToFit);
			}

			// With the pet bought, the next click on the ground throws it something to fetch
			if (player != null && StaticController.instance.rewardList[47].m_activated && !StaticController.instance.MiniGameExists())
			{
				// One button slot (88 units) above the chart button.
				throwButtonRect = new Rect(12, screenHeight - 176, 76, 76);
				if (StaticController.iPhoneCheck)
					throwButtonRect = StaticController.RescaleButton(throwButtonRect, AnchorPoint.BottomLeft);

				if (GUI.Button(throwButtonRect, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")) && !StaticController.WindowOverlap())
				{
					StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
					MainChar mainChar = player.GetComponent("MainChar") as MainChar;
					mainChar.throwing = true;
				}

				GUI.DrawTexture(StaticController.ScaleRect(throwButtonRect, -8), shopScript.progChartUnlockPetHamsterIcon[2], ScaleMode.ScaleToFit);
			}

			if (displayGameTutorial && tutorialMessageStage != TutorialStage.Inactive)
				DrawTutorialMessage(screenWidth, screenHeight);
		}

		if (progressionChart)
		{
			Rect chartRect = new Rect(0, 0, screenWidth, screenHeight);
			// GUI.Window returns the window's rect, which is stored in StaticController.windows
			// under the same id.
			chartRect = GUI.Window((int)Windowtypes.ProgChart, chartRect, DoProgressionChart, string.Empty, GUI.skin.GetStyle("empty"));
			StaticController.windows[(int)Windowtypes.ProgChart].SetRect(chartRect);

			// Settings take precedence, so at most one of the two popups is drawn over the chart.
			if (progChartSettings)
			{
				Rect settingsRect = new Rect(0, 0, screenWidth, screenHeight);
				settingsRect = GUI.Window((int)Windowtypes.ProgChartSettings, settingsRect, DoChartSettings, string.Empty, GUI.skin.GetStyle("empty"));
				StaticController.windows[(int)Windowtypes.ProgChartSettings].SetRect(settingsRect);
			}
			else if (progChartRewardSettings)
			{
				Rect rewardRect = new Rect(0, 0, screenWidth, screenHeight);
				rewardRect = GUI.Window((int)Windowtypes.ProgChartReward, rewardRect, DoChartRewardSettings, string.Empty, GUI.skin.GetStyle("empty"));
				StaticController.windows[(int)Windowtypes.ProgChartReward].SetRect(rewardRect);
			}
		}

		if (showPracticeMenu && StaticController.instance.gameType == GameType.Practice && !StaticController.instance.MiniGameExists())
		{
			int width = 720;
			int height = 400;
			// Centres the 720x400 window; on a 1024x768 virtual screen, for example, it would
			// start at (152, 184).
			Rect practiceRect = new Rect(screenWidth / 2 - width / 2, screenHeight / 2 - height / 2, width, height);
			practiceRect = GUI.Window((int)Windowtypes.PracticeGameWindow, practiceRect, DoPracticeMenu, string.Empty, GUI.skin.GetStyle("empty"));
			StaticController.windows[(int)Windowtypes.PracticeGameWindow].SetRect(practiceRect);
		}

		if (showInGameMenu)
		{
			Rect menuRect = new Rect(0, 0, screenWidth, screenHeight);
			menuRect = GUI.Window((int)Windowtypes.InGameMenu, menuRect, DoInGameMenu, string.Empty, GUI.skin.GetStyle("empty"));
			StaticController.windows[(int)Windowtypes.InGameMenu].SetRect(menuRect);
		}
	}

	public virtual void DrawZenIndicator()
	{
		Rect zenCoinRect = new Rect(96, 12, 64, 64);
		if (StaticController.iPhoneCheck)
		{
			zenCoinRect = StaticController.RescaleButton(zenCoinRect, AnchorPoint.TopLeft);
			// After rescaling, the coin is moved a further 32 units right.
			zenCoinRect.x += 32;
		}

		GUI.DrawTexture(zenCoinRect, zenIcon, ScaleMode.ScaleToFit, true);

		// The count label starts at the coin's right edge and shares its top and height.
		Rect coinTextRect = new Rect(zenCoinRect.xMax, zenCoinRect.y, 192, zenCoinRect.height);
		GUI.Label(coinTextRect, "x" + StaticController.instance.GetCurrentZen().ToString(), GUI.skin.GetStyle("mediumZenTextLabel"));
	}

	public virtual void ExitButton()
	{
		// A running minigame is ended where it stands
		if (StaticController.instance.MiniGameExists())
		{
			GameObject miniGame = GameObject.FindGameObjectWithTag("MiniGameController");
			MiniGame script = miniGame.GetComponent(typeof(MiniGame)) as MiniGame;
			script.ForceEndGame();

			// Ending a practice game brings the practice menu back so another game can be picked.
			if (StaticController.instance.gameType == GameType.Practice)
				showPracticeMenu = true;
		}
		else
		{
			OpenInGameMenu();
		}
	}

	/*============================================================================================================*/
	// In-game menu

	public virtual void OpenInGameMenu()
	{
		// The chart is closed first so it and the menu aren't open together.
		CloseProgressionChart();
		showInGameMenu = true;
		// bsodActive follows showInGameMenu; CloseInGameMenu clears both.
		bsodActive = true;
		StaticController.instance.SetWindowJiggle(480, 320, (int)PopupTypes.InGameMenu);
	}

	public virtual void CloseInGameMenu()
	{
		showInGameMenu = false;
		bsodActive = false;
	}

	public virtual void DoInGameMenu(int windowID) // Asks if the player wants to leave the shop
	{
		StaticController.windows[windowID].SetActive();

		int type = (int)PopupTypes.InGameMenu;
		int windowWidth = (int)StaticController.instance.GetPopupWindowWidth(type);
		int windowHeight = (int)StaticController.instance.GetPopupWindowHeight(type);
		// Centres the popup using the size StaticController reports for this popup type.
		Rect box = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - windowWidth / 2, StaticController.Unscale(StaticController.ScreenHeight()) / 2 - windowHeight / 2, windowWidth, windowHeight);

		GUI.Label(box, string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));
		GUI.BeginGroup(box);

			GUI.Label(new Rect(24, 24, windowWidth - 48, windowHeight - 152), textManager.GetText("MENU_EXIT"), GUI.skin.GetStyle("whiteTextLabel"));

			// Two 128-wide buttons 64 units apart around the centre: stay spans centre-160 to
			// centre-32, leave centre+32 to centre+160.
			Rect stayRect = new Rect(windowWidth / 2 - 160, windowHeight - 104, 128, 72);
			Rect leaveRect = new Rect(windowWidth / 2 + 32, windowHeight - 104, 128, 72);
			if (StaticController.iPhoneCheck) stayRect = StaticController.RescaleButton(stayRect, AnchorPoint.CenterCenter);
			if (StaticController.iPhoneCheck) leaveRect = StaticController.RescaleButton(leaveRect, AnchorPoint.CenterCenter);

			// Thumb-down closes the menu, stays in the shop and stops the popup's jiggle.
			if (GUI.Button(stayRect, string.Empty, GUI.skin.GetStyle("updatedRedButtonSharpSlice")))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				CloseInGameMenu();
				StartCoroutine(StaticController.instance.StopJiggle(windowWidth, windowHeight));
			}
			stayRect = StaticController.ScaleStandardWideButton(stayRect);
			GUI.DrawTexture(stayRect, SymbolAssets.SymbolThumbDown(), ScaleMode.StretchToFill);

			if (GUI.Button(leaveRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				CloseInGameMenu();
				// Mission mode is reset before the scene change to the main menu.
				if (MissionManager.IsMissionMode())
					MissionManager.ResetMissionMode();
				StaticController.ChangeScene("MainMenu", false);
			}
			leaveRect = StaticController.ScaleStandardWideButton(leaveRect);
			GUI.DrawTexture(leaveRect, SymbolAssets.SymbolThumbUp(), ScaleMode.StretchToFill);

		GUI.EndGroup();
	}

	/*============================================================================================================*/
	// Practice: pick a minigame to play without quests

	public virtual void DoPracticeMenu(int windowID)
	{
		StaticController.windows[windowID].SetActive();

		Rect box = new Rect(0, 0, 720, 400);
		GUI.Label(box, string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));
		GUI.Label(new Rect(24, 24, box.width - 48, 48), textManager.GetText("STARTMENU_PRACTICE"), GUI.skin.GetStyle("largewhiteTextLabel"));

		// Order matters: index i draws icon kind (i+1)*100, so the shelf game at index 2 gets 300,
		// matching the game kinds the chart stores in z.
		Transform[] games = new Transform[] {shopScript.registerGame, shopScript.hamsterGame, shopScript.shelfGame, shopScript.puzzleGame};
		for (int i = 0; i < games.Length; i++)
		{
			// 136-wide buttons on a 168 step from x=40; the fourth ends at 40+3*168+136 = 680, 40
			// short of the 720 box.
			Rect gameRect = new Rect(40 + i * 168, 120, 136, 136);
			if (StaticController.iPhoneCheck)
				gameRect = StaticController.RescaleButton(gameRect, AnchorPoint.CenterCenter);

			if (GUI.Button(gameRect, GetIcon((i + 1) * 100, 2), GUI.skin.GetStyle("chartIcon")))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				StartPracticeGame(games[i]);
			}
		}
	}

	public virtual void StartPracticeGame(Transform game)
	{
		showPracticeMenu = false;

		// Spawns the minigame prefab directly and marks it as a practice game.
		Transform gameInstance = (Transform)Instantiate(game);
		MiniGame script = gameInstance.GetComponent(typeof(MiniGame)) as MiniGame;
		script.gameType = GameType.Practice;
	}

	/*============================================================================================================*/
	// Tutorial

	public virtual void NextTutorialStage(TutorialStage newStage, bool visible)
	{
		// The stage is stored globally even when hidden; the message only shows if visible, and
		// any earlier dismissal is cleared.
		StaticController.tutorialStage = newStage;
		displayGameTutorial = visible;
		tutorialUserCanceled = false;

		if (visible)
			ShowTutorialMessage(newStage);
	}

	public virtual void ShowTutorialMessage(TutorialStage tutStage)
	{
		tutorialMessageStage = tutStage;
		displayGameTutorial = true;
		displayCloseButton = false;

		// Restarts the 2-second delay, so each new message hides its close button again; the stop
		// uses the coroutine's name because Unity only stops a coroutine by name when it was
		// started by name.
		StopCoroutine("WaitForCloseButton");
		StartCoroutine("WaitForCloseButton");

		StaticController.instance.SetWindowJiggle(384, 192, (int)PopupTypes.TutorialMessage);
	}

	public virtual IEnumerator WaitForCloseButton()
	{
		yield return new WaitForSeconds(2);
		displayCloseButton = true;
	}

	public virtual void DrawTutorialMessage(float screenWidth, float screenHeight)
	{
		int type = (int)PopupTypes.TutorialMessage;
		float width = StaticController.instance.GetPopupWindowWidth(type);
		float height = StaticController.instance.GetPopupWindowHeight(type);

		tutorialRect = new Rect(screenWidth / 2 - width / 2, screenHeight - height - 12, width, height);

		GUI.BeginGroup(tutorialRect, GUI.skin.GetStyle("updatedBlueBoxSlice"));
			// The text key counts stages from 1: a stage whose enum value is 0 reads TUTORIAL_1.
			GUI.Label(new Rect(16, 16, width - 32, height - 32), textManager.GetText("TUTORIAL_" + ((int)tutorialMessageStage + 1)), GUI.skin.GetStyle("tutorialBox"));
		GUI.EndGroup();

		if (displayCloseButton)
		{
			// The close button overlaps the box's top-right corner, 48 in from the right edge and
			// 16 above the top.
			Rect closeRect = new Rect(tutorialRect.xMax - 48, tutorialRect.yMin - 16, 64, 64);
			if (StaticController.iPhoneCheck)
				closeRect = StaticController.RescaleButton(closeRect, AnchorPoint.CenterCenter);

			if (GUI.Button(closeRect, "X", GUI.skin.GetStyle("updatedRedButtonRound")))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				// Records the dismissal; NextTutorialStage clears it again.
				displayGameTutorial = false;
				tutorialUserCanceled = true;
			}
		}
	}

	/*============================================================================================================*/
	// Progression chart

	public virtual void OpenProgressionChart()
	{
		// The HUD doesn't draw the chart button in practice either.
		if (StaticController.instance.gameType == GameType.Practice)
			return;

		progressionChart = true;
		progChartSettings = false;
		progChartRewardSettings = false;
		// Offset 0 makes the chart open on the player's current tier.
		progChartTierOffset = 0;

		// The tutorial goes on when the chart is opened
		if (StaticController.tutorialStage == TutorialStage.Interact)
			NextTutorialStage(TutorialStage.Quest1, true);
		else if (StaticController.tutorialStage == TutorialStage.Click)
			NextTutorialStage(TutorialStage.Quest2, true);
	}

	public virtual void CloseProgressionChart()
	{
		progressionChart = false;
		progChartSettings = false;
		progChartRewardSettings = false;
		progButtonEngaged = false;
	}

	public virtual void DoProgressionChart(int windowID)
	{
		StaticController.windows[windowID].SetActive();

		float screenWidth = StaticController.Unscale(StaticController.ScreenWidth());
		float screenHeight = StaticController.Unscale(StaticController.ScreenHeight());
		// Kept within this shop's tiers; the lines count them from 1, so shop 2's tier 8 is drawn
		// as line tier 8-6+1 = 3.
		int tier = ChartTierShown();

		GUI.DrawTexture(new Rect(0, 0, screenWidth, screenHeight), shopScript.blackScreen, ScaleMode.StretchToFill);
		GUI.Label(new Rect(16, 88, screenWidth - 32, screenHeight - 104), string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));

		// Lines of the tier shown (the lines count the tiers of this shop from 1)
		for (int i = 0; i < progChartLines.Count; i++)
			progChartLines[i].Draw(tier - ShopFirstTier() + 1, 0, false);

		// The chart can't be used under its popups
		GUI.enabled = !progChartSettings && !progChartRewardSettings;

		// Quests: the z of a position is the kind of game (100 register, 200 hamster, 300 shelf, 400 puzzle)
		int quest = TierFirstQuest(tier);
		// quest walks the global quest index from the tier's first quest, so questList and
		// chartIconPositions share that index.
		for (int i = 0; i < chartTierSize[tier]; i++, quest++)
		{
			Quest q = currentNPC.questList[quest];
			Rect iconRect = ChartRect(chartIconPositions[quest], 80);

			if (GUI.Button(iconRect, GetIcon((int)chartIconPositions[quest].z, q.m_unlocked), GUI.skin.GetStyle("chartIcon")))
			{
				prevClickCheck = true;
				string sound = q.Clicked();
				if (sound != string.Empty)
					StartCoroutine(AudioController.instance.PlayRegularAudio(sound));
				// The icon's z, the kind of game, goes along with the quest index.
				SetQuestCurrent(quest, chartIconPositions[quest].z);
			}

			// Stars won in the quest
			if (q.m_unlocked == 2)
			{
				// Goals are the quest's max rounds, then 10, then 15; with max rounds 5 and
				// highscore 12 the first two stars are lit. Stars are 24 wide at centre-36, -12
				// and +12.
				int[] starScore = new int[] {q.GetMaxRounds(), 10, 15};
				for (int y = 0; y < 3; y++)
				{
					Rect starRect = new Rect(iconRect.center.x - 36 + y * 24, iconRect.yMax - 8, 24, 24);
					GUI.DrawTexture(starRect, progIconStar[q.GetHighscore() >= starScore[y] ? 1 : 0], ScaleMode.ScaleToFit);
				}
			}
		}

		// Rewards of the tier
		int reward = TierFirstReward(tier);
		// reward walks the global reward index the same way, sharing it with chartRewardPositions.
		for (int i = 0; i < chartTierRewards[tier]; i++, reward++)
		{
			Reward r = StaticController.instance.rewardList[reward];
			Rect iconRect = ChartRect(chartRewardPositions[reward], 80);

			if (GUI.Button(iconRect, GetIcon(r.GetListNumber(), r.m_unlocked), GUI.skin.GetStyle("chartIcon")))
			{
				prevClickCheck = true;
				PlayRewardSound(r);
				SetRewardCurrent(reward);
			}
		}

		// The secret star reward of the shop, bought with the stars of all its quests
		Reward starReward = StaticController.instance.rewardList[starRewardID];
		Rect starRewardRect = new Rect(screenWidth - 160, screenHeight - 184, 128, 128);
		Texture2D starIcon = shopScript.rewardImageSecret;
		// Stays the secret image until the reward is bought or every star is won, e.g. 17/18 still
		// shows it; then the second argument is 2 if bought, otherwise 1.
		if (starReward.m_purchased || totalStars >= totalStarsMax)
			starIcon = GetIcon(starReward.GetListNumber(), starReward.m_purchased ? 2 : 1);

		if (GUI.Button(starRewardRect, starIcon, GUI.skin.GetStyle("chartIcon")))
		{
			prevClickCheck = true;
			PlayRewardSound(starReward);
			SetRewardCurrent(starRewardID);
		}
		GUI.DrawTexture(new Rect(starRewardRect.x - 40, starRewardRect.yMax - 8, 40, 40), progIconStar[1], ScaleMode.ScaleToFit);
		GUI.Label(new Rect(starRewardRect.x, starRewardRect.yMax - 8, starRewardRect.width, 40), totalStars.ToString() + "/" + totalStarsMax.ToString(), GUI.skin.GetStyle("mediumwhiteTextLabel"));

		// Earlier and later tiers, up to the tier the player has reached
		Rect backwardsButtonRect = new Rect(32, screenHeight / 2 - 32, 64, 64);
		Rect forwardsButtonRect = new Rect(screenWidth - 96, screenHeight / 2 - 32, 64, 64);
		if (StaticController.iPhoneCheck) backwardsButtonRect = StaticController.RescaleButton(backwardsButtonRect, AnchorPoint.CenterCenter);
		if (StaticController.iPhoneCheck) forwardsButtonRect = StaticController.RescaleButton(forwardsButtonRect, AnchorPoint.CenterCenter);

		if (tier > ShopFirstTier())
		{
			if (GUI.Button(backwardsButtonRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				// The target is stored as an offset from the player's tier: with the player on 9
				// and 9 shown, the offset becomes -1 and the next pass shows 8.
				progChartTierOffset = tier - 1 - progressionChartTier;
			}
			GUI.DrawTexture(StaticController.ScaleRect(backwardsButtonRect, -8), SymbolAssets.SymbolDirLeft(), ScaleMode.StretchToFill);
		}

		// Forward browsing stops at the player's tier, and Min also caps it at the shop's last
		// tier.
		if (tier < Mathf.Min(progressionChartTier, ShopLastTier()))
		{
			if (GUI.Button(forwardsButtonRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				progChartTierOffset = tier + 1 - progressionChartTier;
			}
			GUI.DrawTexture(StaticController.ScaleRect(forwardsButtonRect, -8), SymbolAssets.SymbolDirRight(), ScaleMode.StretchToFill);
		}

		Rect closeRect = new Rect(screenWidth - 80, 16, 64, 64);
		if (StaticController.iPhoneCheck)
			closeRect = StaticController.RescaleButton(closeRect, AnchorPoint.TopRight);

		if (GUI.Button(closeRect, "X", GUI.skin.GetStyle("updatedRedButtonRound")))
		{
			StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
			CloseProgressionChart();
		}

		// Restores GUI.enabled so later GUI code isn't left disabled by the popup check.
		GUI.enabled = true;
	}

	// The tier the chart shows: the player's tier, or one browsed to with the arrows
	public virtual int ChartTierShown()
	{
		// For example, in shop 2 (tiers 6-10), player tier 9 with offset 3 gives 12, clamped to
		// 10.
		return Mathf.Clamp(progressionChartTier + progChartTierOffset, ShopFirstTier(), ShopLastTier());
	}

	// Icon rect around a chart position, placed as GUILine places the ends of its lines
	public virtual Rect ChartRect(Vector3 position, int size)
	{
		// x takes 128 units per step from 128 on a 1024-wide layout and scales by the real width;
		// y takes 64 per step from 384, so position y -1 gives 320 and, with size 80, a rect top
		// of 280.
		float x = StaticController.ScreenWidth() / 1024f * StaticController.Unscale((int)(128 + 128 * position.x));
		float y = 384 + position.y * 64;
		return new Rect(x - size / 2, y - size / 2, size, size);
	}

	public virtual void PlayRewardSound(Reward reward)
	{
		string sound = reward.Clicked();
		// Unlike the quest click, a null sound is also skipped here.
		if (sound != null && sound != string.Empty)
			StartCoroutine(AudioController.instance.PlayRegularAudio(sound));
	}

	// The chart moves on to the last tier of the shop that has an open quest
	public virtual void SetCurrentTier()
	{
		// Starts at the shop's first tier, so with no unlocked quest the chart shows tier 0, 6 or
		// 11.
		int tier = ShopFirstTier();
		int quest = TierFirstQuest(tier);

		// quest keeps counting across tiers; a tier is picked whenever any of its quests has
		// m_unlocked above 0, and the last such tier wins.
		for (int t = ShopFirstTier(); t <= ShopLastTier(); t++)
		{
			for (int i = 0; i < chartTierSize[t]; i++, quest++)
			{
				if (currentNPC.questList[quest].m_unlocked > 0)
					tier = t;
			}
		}

		progressionChartTier = tier;
	}

	// Stars of the shop's quests: one for each goal (the quest's rounds, 10 and 15) the highscore reached
	public virtual void CalculateTotalStars()
	{
		// For example, a quest with max rounds 8 and highscore 12 adds 2 stars (8 and 10) and 3 to
		// the maximum.
		totalStars = 0;
		totalStarsMax = 0;

		// The range runs from the shop's first quest up to, not including, the first quest after
		// its last tier.
		int lastQuest = TierFirstQuest(ShopLastTier() + 1);
		for (int i = TierFirstQuest(ShopFirstTier()); i < lastQuest; i++)
		{
			Quest q = currentNPC.questList[i];
			int[] starScore = new int[] {q.GetMaxRounds(), 10, 15};

			for (int y = 0; y < 3; y++)
			{
				if (q.GetHighscore() >= starScore[y])
					totalStars++;
			}
			totalStarsMax += 3;
		}
	}

	/// <summary>
	/// Any shopVersion other than "2" or "3" counts as shop 1.
	/// </summary>
	private int ShopIndex()
	{
		if (StaticController.instance.shopVersion == "2")
			return 1;
		if (StaticController.instance.shopVersion == "3")
			return 2;
		return 0;
	}

	private int ShopFirstTier()
	{
		// Tier bounds per shop index, matching the layout noted at chartTierSize.
		int[] firstTier = new int[] {0, 6, 11};
		return firstTier[ShopIndex()];
	}

	private int ShopLastTier()
	{
		int[] lastTier = new int[] {5, 10, 18};
		return lastTier[ShopIndex()];
	}

	// First quest of a tier (the quests of the chart follow each other tier by tier)
	private int TierFirstQuest(int tier)
	{
		// For example, with tier sizes 3 and 4, tier 2 starts at quest 7.
		int quest = 0;
		for (int i = 0; i < tier; i++)
			quest += chartTierSize[i];
		return quest;
	}

	// First reward of a tier; every earlier shop ends with its star reward
	private int TierFirstReward(int tier)
	{
		int reward = 0;
		for (int i = 0; i < tier; i++)
			reward += chartTierRewards[i];
		// For example, with 12 rewards in tiers 0-5, shop 2's tier 6 starts at 12+1 = 13.
		return reward + ShopIndex();
	}

	/*============================================================================================================*/
	// NPC, zen and the player

	public virtual void SetCurrentNPC(NPC npc)
	{
		currentNPC = npc;
	}

	// Zen coins fly out of the NPC for the player to pick up
	public virtual IEnumerator CreateZenReward(int zen, Vector3 position, Quaternion rotation, Vector3 force)
	{
		zenToGet = 0;

		for (int i = 0; i < zen; i++)
		{
			// One coin every 0.1 s, each pushed by force plus a random horizontal spread of up to
			// 2 on x and z; zen of 0 or less spawns nothing.
			Transform coin = (Transform)Instantiate(zenCoinPrefab, position, rotation);
			Vector3 spread = new Vector3(Random.Range(-2.0f, 2.0f), 0, Random.Range(-2.0f, 2.0f));
			coin.GetComponent<Rigidbody>().AddForce(force + spread, ForceMode.Impulse);
			yield return new WaitForSeconds(0.1f);
		}
	}

	public virtual void ToggleRendererInHierarchy(GameObject obj, bool show)
	{
		// Includes the object's own renderers; GetComponentsInChildren(Type) leaves out inactive
		// children by default.
		Component[] renderers = obj.GetComponentsInChildren(typeof(Renderer));
		foreach (Component rend in renderers)
			((Renderer)rend).enabled = show;
	}

	// The player as dressed in the character creation; only a playable one is controlled, followed by the pet
	public virtual Transform InstantiatePlayer(bool playable, Vector3 position, Quaternion rotation, bool withPet)
	{
		ZAvatar avatar = StaticController.instance.currentAvatar;
		// A missing avatar falls back to a new ZAvatar, so the prefab lists are still indexed.
		if (avatar == null)
			avatar = new ZAvatar();

		// Mathf.Repeat wraps the index, e.g. body 5 with 3 bodies picks prefab 2.
		Transform newPlayer = (Transform)Instantiate(playerBodyList[(int)Mathf.Repeat(avatar.m_body, playerBodyList.Count)], position, rotation);

		// The body prefab needs this bone path; head and hair are parented to it so they follow
		// the animation.
		Transform headAttach = newPlayer.Find("Player/Pelvis/Spine/Neck/Head_Attach");
		Transform head = (Transform)Instantiate(playerHeadList[(int)Mathf.Repeat(avatar.m_head, playerHeadList.Count)], headAttach.position, headAttach.rotation);
		head.parent = headAttach;
		Transform hair = (Transform)Instantiate(playerHairList[(int)Mathf.Repeat(avatar.m_hair, playerHairList.Count)], headAttach.position, headAttach.rotation);
		hair.parent = headAttach;

		if (playable)
		{
			player = newPlayer;

			// Placed 2 units behind the player and parented to it so it moves along.
			Transform followCube = (Transform)Instantiate(hamsterFollowCube, newPlayer.position - newPlayer.forward * 2, newPlayer.rotation);
			followCube.parent = newPlayer;

			if (withPet && StaticController.instance.rewardList[47].m_purchased)
			{
				// The clone stays active and follows followCube, while SetPetActive(false) below
				// hides the myPlayerPet object itself.
				GameObject playerPetInstance = (GameObject)Instantiate(myPlayerPet, newPlayer.position + new Vector3(0, 0.5f, 1.5f), Quaternion.identity);
				PlayerPet petScript = playerPetInstance.GetComponent("PlayerPet") as PlayerPet;
				petScript.can_move = true;
				petScript.gotoObject = followCube;
				petScript.playerObject = newPlayer;
				SetPetActive(false);
			}
		}
		else
		{
			// A non-playable copy loses MainChar, its AudioListener and its tag, so it takes no
			// input, adds no listener and isn't found by tag.
			Destroy(newPlayer.GetComponent("MainChar"));
			Destroy(newPlayer.GetComponent("AudioListener"));
			newPlayer.gameObject.tag = "Untagged";
		}

		return newPlayer;
	}

	// The pet in the shop, that the player can buy
	public virtual void SetPetActive(bool active)
	{
		myPlayerPet.SetActive(active);
	}

	public virtual void PlayerEnabled(bool enabled)
	{
		// Both methods need the playable player from InstantiatePlayer; enabling also clears the
		// talking flags first.
		MainChar mainChar = player.GetComponent("MainChar") as MainChar;
		mainChar.talking = false;
		mainChar.pauseTalking = false;
		PlayerMoveable(enabled);
	}

	public virtual void PlayerMoveable(bool moveable)
	{
		MainChar mainChar = player.GetComponent("MainChar") as MainChar;
		// Pausing also stops current movement; unpausing leaves move as it is.
		mainChar.paused = !moveable;
		if (!moveable)
			mainChar.move = false;
	}
}
