/*
 * Runs the start menu for several game variants chosen by StaticController.instance.obranorGame:
 * it plays an intro animation, restores a stored login or falls back to a guest, and draws the
 * panel chosen by currentMenu with immediate-mode OnGUI. Start runs AutoLogin and then GameStart,
 * which hands control to the dig or farm controller or downloads shop data. Each OnGUI call
 * advances the fade stages in Transitioning, draws the title, then draws the login, main, account,
 * options, missions or news panel for currentMenu. Button handlers change currentMenu and call
 * StartMenuJiggle, so the panel size animates toward the new menu's target. Coroutines write
 * shared fields such as transitionColor, logoYpos, titleWidth/titleHeight and
 * menuWidth/menuHeight, and the drawing code reads them every frame; every login path ends in
 * PostLoginSequence.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MenuController : MonoBehaviour {
	public TextManager textManager;
	public GUIAnimations animationManager;
	public Rect menuRect;
	public Texture menuBackgroundTexture;
	public Texture menuTitleTexture;
	public Texture2D menuHamsterTexture;
	public Texture2D speechBubbleTexture;
	public Texture2D logoIus;
	public Texture2D logoObranor;
	/// <summary>
	/// Selects which panel OnGUI draws; prevMenu is only read by AccountInfoMenuUI's exit button,
	/// while the options and missions exits always return to MainMenu.
	/// </summary>
	public MenuType currentMenu = MenuType.MainMenu;
	public MenuType prevMenu = MenuType.MainMenu;
	public Texture2D menuBGNumber2;
	public AudioClip soundPressButton;
	public AudioClip logoAppearSound;
	/// <summary>
	/// When false, OnGUI returns at once and draws nothing. The farm practice button clears it.
	/// Update also reads it to decide whether mission polling runs while the farm controller is
	/// present.
	/// </summary>
	public bool GUIEnabled = true;
	/// <summary>
	/// Set to 0 until the mission list is opened for the current player ID. While it is 0 and
	/// missions exist, MainMenuUI shows an info bubble beside the mission button.
	/// </summary>
	public int hasViewMissions;
	public Texture2D newsButton;
	public Texture2D newsButtonNoPromo;
	private bool hasPromo;
	private string newsButtonText = "News";
	public Texture2D newsIconMask;
	public Texture2D defaultNewsIcon;
	/// <summary>
	/// Set in Start after five or more launches if the bounce was never acknowledged. Cleared, and
	/// stored as acknowledged, when the news button is pressed.
	/// </summary>
	private bool newsButtonBounce;
	private float newsButtonBounceValue;
	private string nameField = string.Empty;
	private string passField = string.Empty;
	private string passField2 = string.Empty;
	private bool playAnimation;
	private float[] transitionColor = new float[4]; //To determine the different entrance sequences in main menu
	private bool logoInPosition;
	/// <summary>
	/// Vertical offset of the title. On a first launch it starts at half the unscaled screen height
	/// minus 256, and Transitioning eases it to 0 once logoWait is cleared.
	/// </summary>
	private float logoYpos;
	/// <summary>
	/// logoWait holds the title in place until WaitForLogo finishes. logoWaiting records that
	/// WaitForLogo has already been started, so Transitioning starts it only once.
	/// </summary>
	private bool logoWait;
	private bool logoWaiting;
	private float hamsterPos;
	/// <summary>
	/// Base title size; Shromp and Jiggle oscillate around 700 x 353, and MainMenuBackground
	/// divides by these same numbers to get the title scale.
	/// </summary>
	private float titleHeight = 353f;
	private float titleWidth = 700f;
	private float hamsterHeight = 256f;
	private float hamsterWidth = 256f;
	private float titleScaleX;
	private float titleScaleY;
	private float menuWidth = 530f;
	private float menuHeight = 340f;
	/// <summary>
	/// StartCoroutine with a method name accepts a single argument, so width and height travel in
	/// this reused array. MenuJiggle copies both into locals on its first step.
	/// </summary>
	private int[] coroutineArgs = new int[2];
	private float iOffset = 1200;
	/// <summary>
	/// These rectangles are rebuilt at the top of every OnGUI call for a 530-wide dialog, so a
	/// change made to them during a frame does not carry into the next call.
	/// </summary>
	private Rect yesButton;
	private Rect noButton;
	private Rect exitButton;
	private Rect helpButton;
	private Rect centerButton;
	private Rect schoolSelection;
	private Rect classSelection;
	private string selectedSchool = string.Empty;
	private string selectedClass = string.Empty;
	private bool schoolSelectionLocked;
	private LoginManager loginManager;
	private NewsManager newsManager;
	private Texture2D defaultNewsIconMasked;
	/// <summary>
	/// At 256 or more, MainMenuUI hides the news button. UpdateNewsButton sets it to 255, which
	/// lets MainMenuUI show the button and ease the value to 0.
	/// </summary>
	private float newsButtonOffset = 256f;
	/// <summary>
	/// Seconds left to show the practice clock hint. A tap sets it to 10, and FarmClock counts it
	/// down by Time.deltaTime.
	/// </summary>
	private float showPracticeClockInfo;
	private bool userInputStarted;
	private bool soundEnabled = true;
	/// <summary>
	/// The clip last started by PlayRegularAudio; the flag below stays true until that clip's
	/// length has elapsed.
	/// </summary>
	private AudioClip soundRegularCurrent;
	private bool regularSoundPlaying;
	private bool showSchoolScroll;
	private ScrollInput schoolScroll = new ScrollInput();
	private bool showClassScroll;
	private ScrollInput classScroll = new ScrollInput();
	/// <summary>
	/// Maps from school or class name to numeric id, rebuilt from server responses by
	/// OnSchoolsLoaded and OnClassesLoaded.
	/// </summary>
	private Dictionary<string, int> schools = new Dictionary<string, int>();
	private Dictionary<string, int> classes = new Dictionary<string, int>();
	private int currentMissionPage;
	DigController dc;
	FarmGameController fc;
	/// <summary>
	/// Seconds since the last mission poll; Update resets it after each 5-second interval, whether
	/// or not a download is started.
	/// </summary>
	private float missionDownloadTimer;
	public bool localWebGL = true;

	/// <summary>
	/// Only PlayRegularAudio checks this flag; the logo sound in InitMenuAnimation plays
	/// regardless.
	/// </summary>
	public void SetSoundState(bool val)
		{
			soundEnabled = val;
		}

	/// <summary>
	/// Looks up the two components by type name on this same object. If either is absent, the
	/// as-cast leaves the field null, and later login or news calls will throw.
	/// </summary>
	public void Awake()
		{
			loginManager = gameObject.GetComponent("LoginManager") as LoginManager;
			newsManager = gameObject.GetComponent("NewsManager") as NewsManager;
		}

	public void Start()
		{
			// Everything below reads StaticController.instance. Without the tagged object, the
			// loading scene is loaded instead and the rest of Start is skipped.
			if (GameObject.FindWithTag("StaticController") == null)
			{
				SceneManager.LoadScene("loadingscene");
				return;
			}
			textManager = StaticController.instance.textManager;
			// Reuses an existing GUIAnimations component and adds one only when none is attached.
			// The bool cast uses Unity's object truthiness.
			if ((bool)(gameObject.GetComponent("GUIAnimations") as GUIAnimations))
			{
				animationManager = gameObject.GetComponent("GUIAnimations") as GUIAnimations;
			}
			else
			{
				animationManager = (gameObject.AddComponent<GUIAnimations>());
			}
			// Add3DText builds a text object with the large font and material. It is queued for
			// destruction at once, and this class keeps no reference to it.
			GameObject warmupText = Add3DText();
			Destroy(warmupText);
			if (PlayerPrefsHandle.LoadLaunchCount() >= 5 && !PlayerPrefsHandle.LoadHaveAcknowledgedNewsBounce())
			{
				newsButtonBounce = true;
			}
			InitMenuAnimation();
			// AutoLogin yields only inside its new-backend branch. On the old backend it runs to
			// completion inside StartCoroutine, so GameStart still sees its results. With the new
			// backend, GameStart must wait for the nested coroutine instead.
			if (StaticController.instance.usingNewBackend)
			{
				StartCoroutine(WaitForTokenThenStart());
			}
			else
			{
				StartCoroutine(AutoLogin());
				GameStart();
			}
		}

	/// <summary>
	/// Yielding on the nested coroutine delays GameStart until AutoLogin, including
	/// DB.AutoLoginOnStartup, has finished.
	/// </summary>
	public virtual IEnumerator WaitForTokenThenStart()
		{
			yield return StartCoroutine(AutoLogin());
			GameStart();
		}

	/// <summary>
	/// Fills dc or fc only while the field is still null. The dig controller is found by GameObject
	/// name, and the farm controller sits on this object. Shop games set neither. PostLoginSequence
	/// calls this before it touches either field.
	/// </summary>
	public virtual void SetupControllers()
		{
			if (StaticController.instance.obranorGame == ObranorGame.Hamster && dc == null)
			{
				dc = GameObject.Find("DigController").GetComponent("DigController") as DigController;
			}
			else
			{
				if (StaticController.instance.obranorGame == ObranorGame.Farm && fc == null)
				{
					fc = (gameObject.GetComponent("FarmGameController") as FarmGameController);
				}
			}
		}

	/// <summary>
	/// Hamster outside mission mode opens the dig menu. Farm downloads data and starts the farm
	/// controller's OnStart coroutine. Shop downloads data and merges saved avatars. Hamster in
	/// mission mode matches none of these branches. Every path ends by stopping the jiggle through
	/// StaticController.
	/// </summary>
	public virtual void GameStart()
		{
			if (StaticController.instance.obranorGame == ObranorGame.Hamster && !MissionManager.IsMissionMode())
			{
				dc = GameObject.Find("DigController").GetComponent("DigController") as DigController;
				dc.SwitchMenu(DigGUIState.Menu);
			}
			else
			{
				if (StaticController.instance.obranorGame == ObranorGame.Farm)
				{
					DownloadData();
					fc = (gameObject.GetComponent("FarmGameController") as FarmGameController);
					StartCoroutine(fc.OnStart());
				}
				else
				{
					if (StaticController.instance.obranorGame == ObranorGame.Shop)
					{
						DownloadData();
						PlayerPrefsHandle.MergeSavedAvatars();
					}
				}
			}
			StartCoroutine(StaticController.instance.StopJiggle(0, 0));
		}

	/// <summary>
	/// On the edu build, the web player or WebGL, the login menu is shown first and a stored login
	/// is restored if one exists. Every other platform goes straight to GuestLogin.
	/// </summary>
	public virtual IEnumerator AutoLogin()
		{
			if (StaticController.instance.eduVersion || Application.isWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer)
			{
				currentMenu = MenuType.Login;
				StartMenuJiggle(currentMenu);
				// The LoggedIn analytics event is skipped when a player ID was already set before
				// the stored login is loaded.
				bool sendLoggedInEvent = true;
				if (StaticController.instance.GetPlayerID() > 0)
				{
					sendLoggedInEvent = false;
				}
				Debug.Log("AutoLogin at startup");
				PlayerPrefsHandle.LoadLogin();
				bool parentLoggedIn = false;
				string parentJSON = PlayerPrefsHandle.LoadParent();
				// A non-empty stored parent record restores the parent session. The switch to
				// LoginState.Parent happens after the branches below, so it is the last state set.
				if (parentJSON != string.Empty)
				{
					parentLoggedIn = true;
					loginManager.ParentAutoLogin((Dictionary<string, object>) StaticController.DeserializeJSON(parentJSON));
					Debug.Log("Parent retrieved!");
				}
				// The player ID is read again after LoadLogin. A positive ID at this point
				// switches to the main menu, restores the user type and enables server use.
				if (StaticController.instance.GetPlayerID() > 0)
				{
					LoggedInUserType loggedInUserType = PlayerPrefsHandle.LoadLoggedInUserType();
					StaticController.instance.SetLoggedInUserType(loggedInUserType);
					currentMenu = MenuType.MainMenu;
					StartMenuJiggle(currentMenu);
					StaticController.instance.SetServerUse(true);
					if (sendLoggedInEvent)
					{
						StaticController.instance.LogGAEvent("LoggedIn", StaticController.instance.GetLoggedInUserType().ToString());
					}
					if (StaticController.instance.usingNewBackend)
					{
						yield return StartCoroutine(StaticController.DB.AutoLoginOnStartup());
					}
				}
				else
				{
					if (StaticController.instance != null)
					{
						loginManager.CheckConnectionAndLaunchWebLoginRoutine();
					}
				}
				if (parentLoggedIn)
				{
					loginManager.SwitchLoginState(LoginState.Parent);
				}
				// Loaded for the current ID, which is 0 or less when nobody has logged in.
				hasViewMissions = PlayerPrefsHandle.LoadHasViewedMissions(StaticController.instance.GetPlayerID());
			}
			else
			{
				GuestLogin();
			}
		}

	/// <summary>
	/// Zen is always reset and reloaded from local prefs. Currency, game data and mission downloads
	/// happen only in the edu version.
	/// </summary>
	public virtual void DownloadData()
		{
			MenuController menu = this;
			menu.LocalLoadZen();
			if (!StaticController.instance.eduVersion)
			{
				return;
			}
			GameDataManager.DownloadCurrencies();
			GameDataManager.DownloadGameData();
			MissionManager.ResetMissionMode();
			MissionManager.DownloadMissions();
		}

	/// <summary>
	/// There are two entry modes. On a first launch (gameStarted false), the title starts low and
	/// waits, and all fade stages start at 0. On a return, everything is placed at once, the stages
	/// are set to 1, and the hamster and menu jiggles start. With an unscaled height of 768,
	/// logoYpos is 384 - 256 = 128 on a first launch and hamsterPos is 768 - 256 = 512 on a return.
	/// </summary>
	public virtual void InitMenuAnimation()
		{
			int i;
			GetComponent<AudioSource>().PlayOneShot(logoAppearSound, 0.2f);
			if (!StaticController.gameStarted)
			{
				logoYpos = ((float)(StaticController.Unscale((float)StaticController.ScreenHeight())) / 2 - 256);
				logoWait = true;
				logoWaiting = false;
				// AnimationControl runs first after 2 s and then every 5 s in both modes.
				InvokeRepeating("AnimationControl", 2f, 5f);
				hamsterPos = 1500f;
				for (i = 0; i < 4; i++)
				{
					transitionColor[i] = 0;
				}
			}
			else
			{
				logoYpos = 0;
				logoWait = false;
				logoWaiting = false;
				InvokeRepeating("AnimationControl", 2f, 5f);
				hamsterPos = ((float)(StaticController.Unscale((float)StaticController.ScreenHeight())) - 256);
				StopCoroutine("HamsterJiggle");
				StartCoroutine(HamsterJiggle());
				StartMenuJiggle(currentMenu);
				for (i = 0; i < 4; i++)
				{
					transitionColor[i] = 1f;
				}
			}
		}

	/// <summary>
	/// Keys the map by school name. Entries whose id string does not parse as an int are skipped. A
	/// repeated name overwrites the earlier id through the indexer.
	/// </summary>
	public virtual void OnSchoolsLoaded(Dictionary<string, object> response)
		{
			schools.Clear();
			List<object> schoolList = response["schools"] as List<object>;
			for (int i = 0; i < schoolList.Count; i++)
			{
				Dictionary<string, object> school = schoolList[i] as Dictionary<string, object>;
				int uid = -1;
				if (int.TryParse(((string) school["id"]), out uid))
				{
					schools[school["name"] as string] = uid;
				}
			}
		}

	/// <summary>
	/// Same parsing as OnSchoolsLoaded, but Dictionary.Add throws on a repeated class name, which
	/// ends the loop at that entry.
	/// </summary>
	public virtual void OnClassesLoaded(Dictionary<string, object> response)
		{
			classes.Clear();
			List<object> classList = response["groups"] as List<object>;
			for (int i = 0; i < classList.Count; i++)
			{
				Dictionary<string, object> @class = classList[i] as Dictionary<string, object>;
				int uid = -1;
				if (int.TryParse(((string) @class["id"]), out uid))
				{
					classes.Add(@class["name"] as string, uid);
				}
			}
		}

	/// <summary>
	/// Target panel sizes are 530 x 340 for MainMenu, 530 x 280 for Login and ForgotPass (280
	/// becomes 400 on the iPhone layout), and 612 x 424 for Missions. Any other menu gets 0 x 0.
	/// </summary>
	public virtual void StartMenuJiggle(MenuType menu)
		{
			int width = 0;
			int height = 0;
			MenuType menuType= menu;
			if (menuType == MenuType.MainMenu)
			{
				width = 530;
				height = 340;
			}
			else
			{
				if (menuType == MenuType.Login || menuType == MenuType.ForgotPass)
				{
					width = 530;
					height = 280;
					if (StaticController.iPhoneCheck)
					{
						height = 400;
					}
				}
				else
				{
					if (menuType == MenuType.Missions)
					{
						width = 612;
						height = 424;
					}
				}
			}
			// Stopping by name only affects runs started by name, which is why MenuJiggle is also
			// started by name below.
			StopCoroutine("MenuJiggle");
			coroutineArgs[0] = width;
			coroutineArgs[1] = height;
			StartCoroutine("MenuJiggle", coroutineArgs);
		}

	/// <summary>
	/// Returns at once when sound is disabled. If the flag says a clip is still playing, the
	/// AudioSource is stopped first. The new clip's length is then awaited before the flag is
	/// cleared.
	/// </summary>
	public virtual IEnumerator PlayRegularAudio(AudioClip clip)
		{
			if (!soundEnabled)
			{
				yield break;
			}
			if (regularSoundPlaying)
			{
				GetComponent<AudioSource>().Stop();
			}
			soundRegularCurrent = clip;
			regularSoundPlaying = true;
			GetComponent<AudioSource>().PlayOneShot(soundRegularCurrent);
			yield return (new WaitForSeconds(soundRegularCurrent.length));
			regularSoundPlaying = false;
		}

	/// <summary>
	/// Hamster opens the progression menu. Farm resets the camera, leaves practice mode and
	/// advances an active tutorial. Any other game loads the shop avatar. It then opens "shop" plus
	/// shopVersion (for example "shop2" when shopVersion is "2") if the player has an avatar or is
	/// in practice, and CharacterCreation otherwise.
	/// </summary>
	public virtual void SelectScene()
		{
			if (StaticController.instance.obranorGame == ObranorGame.Hamster)
			{
				dc.SwitchMenu(DigGUIState.Progression);
			}
			else
			{
				if (StaticController.instance.obranorGame == ObranorGame.Farm)
				{
					StartCoroutine(fc.InitMenuCamera(true));
					fc.SetPracticeMode(false);
					if (StaticController.tutorialStage != TutorialStage.Inactive)
					{
						fc.NextTutorialStage(TutorialStage.Interact, true);
					}
				}
				else
				{
					GameDataManager.LoadShopAvatar();
					if (StaticController.instance.PlayerGotAvatar() || StaticController.instance.gameType == GameType.Practice)
					{
						StaticController.ChangeScene("shop" + StaticController.instance.shopVersion, true);
					}
					else
					{
						StaticController.ChangeScene("CharacterCreation", false);
					}
				}
			}
		}

	/// <summary>
	/// Waits for the yes/no dialog; returnMsg 1 means yes. It then logs out, clears the stored
	/// login, shows the login menu and reloads the school list for the login manager. It also
	/// resets the active game controller and relaunches the web login routine.
	/// </summary>
	public virtual IEnumerator LogoutCheck()
		{
			yield return (StartCoroutine(StaticController.instance.DisplayQuestion(textManager.GetText("STARTMENU_LOGOUT_CHECK"), (int)Windowtypes.DialogueMenu)) as Coroutine);
			if (StaticController.instance.returnMsg == 1)
			{
				StaticController.instance.LogOut();
				ClearLogin();
				currentMenu = MenuType.Login;
				StartCoroutine(StaticController.DB.DownloadSchools(loginManager));
				if (StaticController.instance.obranorGame == ObranorGame.Hamster)
				{
					dc.SwitchMenu(DigGUIState.Menu);
				}
				else
				{
					if (StaticController.instance.obranorGame == ObranorGame.Farm)
					{
						fc.LoadLocalData();
					}
				}
				if ((bool)(StaticController.instance))
				{
					loginManager.CheckConnectionAndLaunchWebLoginRoutine();
				}
			}
		}
	
	/// <summary>
	/// Runs on the InvokeRepeating timer. It sets playAnimation, which switches MainMenuBackground
	/// from the still icon to the IconMenu2 animation, and AnimationDelay turns it off 2 s later.
	/// </summary>
	public virtual void AnimationControl()
		{
			playAnimation = true;
			StartCoroutine(AnimationDelay());
		}

	public virtual IEnumerator AnimationDelay()
		{
			// After the 2-second play window, the flag is cleared and the animation frames are
			// dumped.
			yield return new WaitForSeconds(2f);
			playAnimation = false;
			animationManager.DumpAnimation("IconMenu2", 126);
		}

	/// <summary>
	/// Transitioning starts this once, when the first fade stage is full. After the wait, clearing
	/// logoWait lets the title slide up. Shromp squashes the title during the slide, and the
	/// hamster jiggle is restarted.
	/// </summary>
	public virtual IEnumerator WaitForLogo(float wait)
		{
			logoWaiting = true;
			yield return new WaitForSeconds(wait);
			logoWait = false;
			StartCoroutine(Shromp());
			StopCoroutine("HamsterJiggle");
			StartCoroutine(HamsterJiggle());
		}

	/// <summary>
	/// The title squash-and-stretch runs in phases. Mathf.Lerp only approaches its target, so each
	/// phase aims slightly past its exit threshold; for example, the second phase aims at 780 but
	/// ends once the width reaches 760. The first phase lasts while Transitioning is still sliding
	/// logoYpos toward 0. The final assignment snaps the title back to exactly 700 x 353.
	/// </summary>
	public virtual IEnumerator Shromp()
		{
			while (logoYpos > 1)
			{
				titleWidth = Mathf.Lerp(titleWidth, 400, 2 * Time.deltaTime);
				titleHeight = Mathf.Lerp(titleHeight, 450, 2 * Time.deltaTime);
				yield return null;
			}
			while (titleWidth < 760)
			{
				titleWidth = Mathf.Lerp(titleWidth, 780, 8 * Time.deltaTime);
				titleHeight = Mathf.Lerp(titleHeight, 275, 8 * Time.deltaTime);
				yield return null;
			}
			while (titleWidth > 702)
			{
				titleWidth = Mathf.Lerp(titleWidth, 700, 5 * Time.deltaTime);
				titleHeight = Mathf.Lerp(titleHeight, 353, 5 * Time.deltaTime);
				yield return null;
			}
			while (titleWidth < 715)
			{
				titleWidth = Mathf.Lerp(titleWidth, 716, 8 * Time.deltaTime);
				titleHeight = Mathf.Lerp(titleHeight, 340, 8 * Time.deltaTime);
				yield return null;
			}
			// Both conditions must still hold to continue, so this phase ends as soon as the width
			// falls to 701 or the height reaches 352.
			while (titleWidth > 701 && titleHeight < 352)
			{
				titleWidth = Mathf.Lerp(titleWidth, 700, 7 * Time.deltaTime);
				titleHeight = Mathf.Lerp(titleHeight, 353, 7 * Time.deltaTime);
				yield return null;
			}
			while (titleWidth < 710)
			{
				titleWidth = Mathf.Lerp(titleWidth, 711, 8 * Time.deltaTime);
				titleHeight = Mathf.Lerp(titleHeight, 345, 8 * Time.deltaTime);
				yield return null;
			}
			while (titleWidth > 701 && titleHeight < 352)
			{
				titleWidth = Mathf.Lerp(titleWidth, 700, 7 * Time.deltaTime);
				titleHeight = Mathf.Lerp(titleHeight, 353, 7 * Time.deltaTime);
				yield return null;
			}
			titleWidth = 700;
			titleHeight = 353;
		}

	/// <summary>
	/// Pulses the title toward 728 x 345 and back to 700 x 353 in an endless loop. The jiggle flag
	/// is never cleared, so the loop ends only when the coroutine is stopped.
	/// </summary>
	public virtual IEnumerator Jiggle()
		{
			bool jiggle = true;
			while (jiggle)
			{
				while (titleWidth < 725)
				{
					titleWidth = Mathf.Lerp(titleWidth, 728, 6 * Time.deltaTime);
					titleHeight = Mathf.Lerp(titleHeight, 345, 6 * Time.deltaTime);
					yield return null;
				}
				while (titleWidth > 701 && titleHeight < 352)
				{
					titleWidth = Mathf.Lerp(titleWidth, 700, 5 * Time.deltaTime);
					titleHeight = Mathf.Lerp(titleHeight, 353, 5 * Time.deltaTime);
					yield return null;
				}
				titleWidth = 700;
				titleHeight = 353;
			}
		}

	/// <summary>
	/// Pulses the hamster to about 240 x 272 and back to 256 x 256, forever, until stopped by name
	/// or with the object.
	/// </summary>
	public virtual IEnumerator HamsterJiggle()
		{
			bool jiggle = true;
			while (jiggle)
			{
				while (hamsterHeight < 270)
				{
					hamsterWidth = Mathf.Lerp(hamsterWidth, 240, 5 * Time.deltaTime);
					hamsterHeight = Mathf.Lerp(hamsterHeight, 272, 5 * Time.deltaTime);
					yield return null;
				}
				while (hamsterHeight > 257)
				{
					hamsterWidth = Mathf.Lerp(hamsterWidth, 256, 4 * Time.deltaTime);
					hamsterHeight = Mathf.Lerp(hamsterHeight, 256, 4 * Time.deltaTime);
					yield return null;
				}
				hamsterWidth = 256;
				hamsterHeight = 256;
			}
		}

	/// <summary>
	/// The width is set straight to its target, while the height grows from 0 to the target plus 30
	/// and then settles back. Each loop exits within 1 pixel, and the end snaps to exact values.
	/// For MainMenu, the height rises until it reaches 369 (target 370), falls until it reaches 341
	/// (target 340), then snaps to 340. At 60 fps, the factor Time.deltaTime * 12 moves about 20%
	/// of the remaining distance per frame.
	/// </summary>
	public virtual IEnumerator MenuJiggle(int[] args)
		{
			int offsetW = 0;
			int offsetH = 30;
			int width = args[0];
			int height = args[1];
			menuWidth = width;
			menuHeight = 0;
			while (menuWidth < width + offsetW - 1 || menuHeight < height + offsetH - 1)
			{
				menuWidth = Mathf.Lerp(menuWidth, (float)(width + offsetW), Time.deltaTime*12);
				menuHeight = Mathf.Lerp(menuHeight, (float)(height + offsetH), Time.deltaTime*12);
				yield return null;
			}
			while (menuWidth > width + 1 || menuHeight > height + 1)
			{
				menuWidth = Mathf.Lerp(menuWidth, (float)(width), Time.deltaTime*10);
				menuHeight = Mathf.Lerp(menuHeight, (float)(height), Time.deltaTime*10);
				yield return null;
			}
			menuWidth = width;
			menuHeight = height;
		}

	/// <summary>
	/// Drives the intro from OnGUI. Stage 0 of transitionColor rises at 1 per second to 1 and gates
	/// WaitForLogo. Once the logo is in position, stage 1 rises at 3 per second up to 2. Stage 2
	/// starts when stage 1 reaches 2, and stage 3 starts when stage 2 reaches 0.5. So stage 2
	/// begins about 0.67 s after stage 1 starts, even though the drawn alpha, clamped with
	/// Mathf.Min, is already full after 0.33 s.
	/// </summary>
	public virtual void Transitioning(float width, float height)
		{
			if (logoWait && !logoWaiting && !(transitionColor[0] < 1f))
			{
				StartCoroutine(WaitForLogo(0.5f));
			}
			else
			{
				// While WaitForLogo is pending, hamsterPos eases toward height - 256, which is 512
				// with the 768 that OnGUI passes in.
				if (logoWait && logoWaiting && !(transitionColor[0] < 1f))
				{
					hamsterPos = Mathf.Lerp(hamsterPos, height - 256, 5 * Time.deltaTime);
				}
			}
			// The slide waits for logoWait to clear. Once logoYpos is 1 or less, logoInPosition
			// latches true and unblocks stage 1.
			if (!(logoYpos <= 1f) && !logoWait)
			{
				logoYpos = Mathf.Lerp(logoYpos, 0f, 5 * Time.deltaTime);
			}
			else
			{
				if (!(logoYpos > 1f) && !logoInPosition)
				{
					logoInPosition = true;
				}
			}
			for (int i = 0; i < 4; i++)
			{
				if (i == 0)
				{
					if (!(transitionColor[i] >= 1f))
					{
						// Each stage grows only while below its cap, so one frame's step can
						// overshoot slightly. Every reader clamps the alpha with Mathf.Min(1,
						// ...).
						transitionColor[i] = transitionColor[i] + 1f*Time.deltaTime;
					}
				}
				else
				{
					if (i == 1 && !(transitionColor[i - 1] < 1f) && logoInPosition)
					{
						if (!(transitionColor[i] >= 2f))
						{
							transitionColor[i] = transitionColor[i] + 3f*Time.deltaTime;
						}
					}
					else
					{
						if (i == 2 && !(transitionColor[i - 1] < 2f))
						{
							if (!(transitionColor[i] >= 1f))
							{
								transitionColor[i] = transitionColor[i] + 3f*Time.deltaTime;
							}
						}
						else
						{
							if (i == 3 && !(transitionColor[i - 1] < 0.5f))
							{
								// Marks the intro as seen, so the next InitMenuAnimation takes the
								// returning branch and skips the slide and fades.
								StaticController.gameStarted = true;
								if (!(transitionColor[i] >= 1f))
								{
									transitionColor[i] = transitionColor[i] + 3f*Time.deltaTime;
								}
							}
						}
					}
				}
			}
		}

	/// <summary>
	/// Scroll inputs update every frame. Missions are polled every 5 s while the server is in use,
	/// but only when the farm GUI is visible, the dig controller is in its Menu state, or the game
	/// is the shop.
	/// </summary>
	public virtual void Update()
		{
			schoolScroll.DoUpdate(true);
			classScroll.DoUpdate(true);
			missionDownloadTimer = missionDownloadTimer + Time.deltaTime;
			if (missionDownloadTimer > 5f && StaticController.useServer)
			{
				if ((fc != null && GUIEnabled) || dc != null && dc.GetGUIState() == DigGUIState.Menu || StaticController.instance.obranorGame == ObranorGame.Shop)
				{
					StartCoroutine(StaticController.DB.DownloadUserMissions());
				}
				missionDownloadTimer = 0;
			}
		}

	/// <summary>
	/// Debug-only overlay. Clear Save logs out and deletes all prefs. The toggle writes testMode
	/// straight to the shared controller.
	/// </summary>
	public virtual void DebugGUI()
		{
			GUI.Label(new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - 320, 0f, 640, 96), string.Empty, GUI.skin.GetStyle("menuLabelS"));
			GUI.Label(new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - 320, 0f, 640, 32), "Debug functions, use with caution!", GUI.skin.GetStyle("whiteTextLabel"));
			if (GUI.Button(new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - 160, 32f, 160, 32), "Clear Save", GUI.skin.GetStyle("greenButton")) && !StaticController.WindowOverlap())
			{
				StartCoroutine(PlayRegularAudio(soundPressButton));
				StaticController.instance.LogOut();
				PlayerPrefsHandle.DeleteAll();
			}
			StaticController.instance.testMode = GUI.Toggle(new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2, 32f, 160, 32), StaticController.instance.testMode, "TestMode", GUI.skin.GetStyle("greenButton"));
			GUI.Label(new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - 320, 64f, 640, 32), "SRC string: " + Application.srcValue, GUI.skin.GetStyle("smallwhiteTextLabel"));
			if (GUI.Button(new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - 320, 96f, 640, 32), "API: " + StaticController.URL))
			{
				// Cycles to the next APIType by index and wraps to 0 after the last name; with
				// three names, index 2 goes to 3, which wraps to 0. This assumes the enum values
				// run 0, 1, 2 and so on without gaps.
				int newAPI = System.Convert.ToInt32(StaticController.instance.api) + 1;
				if (newAPI >= ((System.Array)System.Enum.GetNames(typeof(APIType))).Length)
				{
					newAPI = 0;
				}
				StaticController.instance.ChangeAPI((APIType) newAPI);
			}
		}

	/// <summary>
	/// Draws the farm clock with the device's local time. A tap on the bottom-left 256 x 256 square
	/// shows the practice hint for 10 seconds above that square.
	/// </summary>
	public virtual void FarmClock()
		{
			fc.SetGuiRects();
			int hour = System.DateTime.Now.Hour;
			int minute = System.DateTime.Now.Minute;
			int second = System.DateTime.Now.Second;
			fc.DrawMenuClock(hour, minute, second);
			if (GUI.Button(new Rect(0, StaticController.Unscale((float)StaticController.ScreenHeight()) - 256, 256, 256), string.Empty, GUI.skin.GetStyle("empty")) && !StaticController.WindowOverlap())
			{
				showPracticeClockInfo = 10f;
			}
			if (showPracticeClockInfo > 0)
			{
				showPracticeClockInfo = showPracticeClockInfo - Time.deltaTime;
				Rect tutorialText = new Rect(0, StaticController.Unscale((float)StaticController.ScreenHeight()) - 256 - 192, 256, 192);
				GUI.Label(tutorialText, string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));
				GUI.Label(StaticController.ScaleRect(tutorialText, -8), textManager.GetText("FARM_PRACTICE_CLOCK_INFO"), GUI.skin.GetStyle("smallWhiteTextLabel"));
			}
		}

	/// <summary>
	/// Every game except Hamster first sets the guest ID to "G1"; Hamster keeps whatever guest ID
	/// is already set. The login is then stored with player id 0 and the empty-token constant.
	/// </summary>
	public virtual void GuestLogin()
		{
			if (StaticController.instance.obranorGame != ObranorGame.Hamster)
			{
				StaticController.instance.SetGuestID("G1");
			}
			PlayerPrefsHandle.SaveLogin(0, StaticController.instance.GetGuestID(), DBHandle.EMPTY_ACCESS_TOKEN, string.Empty);
		}

	public virtual void ClearLogin()
		{
			PlayerPrefsHandle.ClearUserLoginDetails();
		}

	/// <summary>
	/// Both branches start an adventure; the only difference is that a player without an ID is
	/// first stored as a guest.
	/// </summary>
	public virtual void OnStartButtonClick()
		{
			StartCoroutine(PlayRegularAudio(soundPressButton));
			if (StaticController.instance.GetPlayerID() > 0)
			{
				StaticController.instance.gameType = GameType.Adventure;
				SelectScene();
			}
			else
			{
				GuestLogin();
				StaticController.instance.gameType = GameType.Adventure;
				SelectScene();
			}
		}
	
	/// <summary>
	/// A guest login is stored when no player ID is set. Hamster switches to the practice state
	/// without setting gameType. Shop sets Practice, so SelectScene opens the shop even without an
	/// avatar. Farm hides this menu's GUI and enters practice mode.
	/// </summary>
	public virtual void OnPracticeButtonClick()
		{
			StartCoroutine(PlayRegularAudio(soundPressButton));
			if (StaticController.instance.GetPlayerID() > 0)
			{
			}
			else
			{
				GuestLogin();
			}
			if (StaticController.instance.obranorGame == ObranorGame.Hamster)
			{
				dc.SwitchMenu(DigGUIState.Practice);
			}
			else
			{
				if (StaticController.instance.obranorGame == ObranorGame.Shop)
				{
					StaticController.instance.gameType = GameType.Practice;
					SelectScene();
				}
				else
				{
					if (StaticController.instance.obranorGame == ObranorGame.Farm)
					{
						GUIEnabled = false;
						fc.SetPracticeMode(true);
					}
				}
			}
		}

	/// <summary>
	/// A null texture keeps the previous masked icon but marks the button as having no promo.
	/// Setting the offset to 255 starts the reveal in MainMenuUI.
	/// </summary>
	public virtual void UpdateNewsButton(Texture2D button, string buttonText)
		{
			newsButtonText = buttonText;
			hasPromo = false;
			if (button != null)
			{
				defaultNewsIconMasked = button;
				hasPromo = true;
			}
			newsButtonOffset = 255f;
		}

	/// <summary>
	/// Refreshes the mission list and opens it. Marking it viewed in prefs for this player hides
	/// the first-time info bubble from then on.
	/// </summary>
	public virtual void OnMissionButtonClick()
		{
			StartCoroutine(PlayRegularAudio(soundPressButton));
			MissionManager.DownloadMissions();
			currentMenu = MenuType.Missions;
			StartMenuJiggle(currentMenu);
			hasViewMissions = 1;
			PlayerPrefsHandle.SaveHasViewedMissions(StaticController.instance.GetPlayerID(), hasViewMissions);
		}

	/// <summary>
	/// Draws the main menu's surrounding elements around the central group. These are the edu-only
	/// login bar and mission button, the version label, the farm options button, the sliding news
	/// button and the debug buttons.
	/// </summary>
	public virtual void MainMenuUI(float width, float height)
		{
			Color col = GUI.color;
			if (StaticController.instance.eduVersion)
			{
				MainMenuLoginButton();
			}
			
			Rect missionButton = new Rect(0, 0, 0, 0); // Dummy value
			if (StaticController.instance.eduVersion)
			{
				missionButton = new Rect(0, StaticController.Unscale((float)StaticController.ScreenHeight()) - 96, 103, 96);
				if(MissionManager.UserHasMissions())
				{
					if(GUI.Button(missionButton, string.Empty, GUI.skin.GetStyle("missionMenuButtonActive")) && !StaticController.WindowOverlap())
					{
						OnMissionButtonClick();
					}
				}
				else
				{
					GUI.Label(missionButton, string.Empty, GUI.skin.GetStyle("missionMenuButton"));	
				}
				
				if(MissionManager.UserHasMissions() && hasViewMissions == 0)
				{
					Rect missionBox = new Rect(missionButton.x + 112, missionButton.y - 64, 300, 160);
					Rect missionText = new Rect(missionButton.x + 112 + 20, missionButton.y - 64, 260, 160);
					GUI.Label(missionBox, string.Empty, GUI.skin.GetStyle("missionBoxSlice"));
					GUI.Label(missionText, textManager.GetTextSchoolService("MISSIONS_BUTTON_INFO"), GUI.skin.GetStyle("smallBlackTextLabel"));
				}
			}
			Rect versionNumber = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - 256, StaticController.Unscale((float)StaticController.ScreenHeight()) - 40, 512, 40);
			string @string = "v. " + StaticController.instance.appVersionNumber;
			if (StaticController.instance.api == APIType.Staging)
			{
				@string = @string + ", Environment: STAGING";
			}
			// The label is drawn twice, black then white one pixel up and to the left, which gives
			// the white text a black edge.
			GUI.Label(versionNumber, @string, GUI.skin.GetStyle("versionNumberTextBlack"));
			versionNumber.x = versionNumber.x - 1;
			versionNumber.y = versionNumber.y - 1;
			GUI.Label(versionNumber, @string, GUI.skin.GetStyle("versionNumberTextWhite"));
			if (StaticController.instance.obranorGame == ObranorGame.Farm)
			{
				Rect optionsButton = new Rect(12, 12, 64, 64);
				if (StaticController.iPhoneCheck)
				{
					optionsButton = StaticController.RescaleButton(optionsButton, AnchorPoint.TopLeft);
				}
				if (GUI.Button(optionsButton, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")) && !StaticController.WindowOverlap())
				{
					prevMenu = MenuType.MainMenu;
					currentMenu = MenuType.Options;
				}
				optionsButton = StaticController.ScaleRect(optionsButton, -8);
				optionsButton.y = optionsButton.y - 4;
				GUI.DrawTexture(optionsButton, SymbolAssets.SymbolOptions());
			}
			// The news button stays hidden until UpdateNewsButton lowers the offset below 256. The
			// offset then eases toward 0 and snaps to 0 once it reaches 0 or less.
			if (!(newsButtonOffset >= 256f))
			{
				if (!(newsButtonOffset <= 0))
				{
					newsButtonOffset = Mathf.Lerp(newsButtonOffset, 0f, Time.deltaTime*5f);
				}
				else
				{
					newsButtonOffset = 0;
				}
				Rect newsButtonRect = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) - 256, StaticController.Unscale((float)StaticController.ScreenHeight()) - 256, 256, 256);
				if (GUI.Button(newsButtonRect, string.Empty, GUI.skin.GetStyle("empty")))
				{
					currentMenu = MenuType.News;
					newsManager.OpenNewsPage(newsButtonBounce);
					if (newsButtonBounce)
					{
						PlayerPrefsHandle.SaveHaveAcknowledgedNewsBounce(true);
						newsButtonBounce = false;
					}
				}
				GUI.DrawTexture(newsButtonRect, hasPromo ? newsButton : newsButtonNoPromo, ScaleMode.ScaleToFit);
				float val;
				if (newsButtonBounce)
				{
					// Mathf.Repeat(Time.time * 0.5, 1) repeats every 2 seconds. The negative scale
					// turns positive bounce values into upward movement of the icon.
					val = Mathf.Repeat(Time.time * 0.5f, 1f);
					newsButtonBounceValue = Mathfx.Bounce(val) * -32f;
				}
				else
				{
					newsButtonBounceValue = 0f;
				}
				Rect defaultIconNews = new Rect(newsButtonRect.xMax - 104, newsButtonRect.yMax - 104 + newsButtonBounceValue, 96, 96);
				if (defaultNewsIconMasked != null)
				{
					GUI.DrawTexture(defaultIconNews, defaultNewsIconMasked, ScaleMode.ScaleToFit);
				}
			}
			// The central panel fades with stage 2. It is centred horizontally and placed with its
			// middle at two thirds of the screen height; with height 768 and panel height 340, its
			// top sits at 512 - 170 = 342.
			GUI.color = new Color(1f, 1f, 1f, Mathf.Min(1f, transitionColor[2]));
			menuRect = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - width / 2, StaticController.Unscale((float)StaticController.ScreenHeight()) / 1.5f - height / 2, width, height);
			GUI.BeginGroup(menuRect);
			MainMenuBaseUI(width, height);
			GUI.EndGroup();
			GUI.color = col;
			if (StaticController.instance.debug)
			{
				Rect guiToggleButton = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) - 128, StaticController.Unscale((float)StaticController.ScreenHeight()) / 2 - 128, 128, 128);
				if (GUI.Button(guiToggleButton, "GUI", GUI.skin.GetStyle("greenButton")) && !StaticController.WindowOverlap())
				{
					fc.SetStrippedGUI(!fc.StrippedGUI());
				}
				Rect zenButton = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) - 128, StaticController.Unscale((float)StaticController.ScreenHeight()) / 2, 128, 128);
				if (GUI.Button(zenButton, "Zen", GUI.skin.GetStyle("greenButton")) && !StaticController.WindowOverlap())
				{
					StaticController.instance.TheLazyQA("Zen");
				}
			}
		}

	/// <summary>
	/// The title's scale is its current size over the 700 x 353 base. The menu icon grows by the
	/// same factor and shifts by the extra size; at width 728, scale 1.04 gives a 133.1-wide icon
	/// moved 5.1 to the right. The title's y is logoYpos + (353 - titleHeight), so its bottom edge
	/// stays fixed and squashes show at the top.
	/// </summary>
	public virtual void MainMenuBackground()
		{
			Color col = GUI.color;
			titleScaleX = titleWidth / 700f;
			titleScaleY = titleHeight / 353f;
			Rect menuIconRect = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 + 224 + (128f*titleScaleX - 128f), StaticController.Unscale((float)StaticController.ScreenHeight()) / 2 - 316 + (128f*titleScaleY - 128f), 128*titleScaleX, 128*titleScaleY);
			if (StaticController.instance.obranorGame == ObranorGame.Shop)
			{
				// Tiles the shop background using 512-pixel texture coordinates across the whole
				// unscaled screen; for example, a 1024-wide screen repeats the texture twice
				// across.
				GUI.DrawTextureWithTexCoords(new Rect(0, 0, StaticController.Unscale((float)StaticController.ScreenWidth()), StaticController.Unscale((float)StaticController.ScreenHeight())), menuBackgroundTexture, new Rect(0, 0, StaticController.Unscale((float)StaticController.ScreenWidth()) / 512, StaticController.Unscale((float)StaticController.ScreenHeight()) / 512));
			}
			GUI.color = new Color(1f, 1f, 1f, Mathf.Min(1f, transitionColor[0]));
			GUI.DrawTexture(new Rect((StaticController.Unscale((float)StaticController.ScreenWidth())) / 2 - titleWidth / 2, logoYpos + (353 - titleHeight), titleWidth, titleHeight), menuTitleTexture, ScaleMode.StretchToFill, true, 0f);
			GUI.color = col;
			if (StaticController.instance.shopVersion == "2" || StaticController.instance.shopVersion == "3")
			{
				if (StaticController.instance.obranorGame == ObranorGame.Shop)
				{
					GUI.color = new Color(1f, 1f, 1f, Mathf.Min(1f, transitionColor[1]));
					if (playAnimation)
					{
						animationManager.PlayAnimation(menuIconRect, "IconMenu2", 126, true, 2);
					}
					else
					{
						GUI.DrawTexture(menuIconRect, menuBGNumber2, ScaleMode.StretchToFill, true, 0f);
					}
					GUI.color = col;
				}
			}
		}

	/// <summary>
	/// Shown only when a player ID is set, and faded in with stage 3. The round logout button
	/// overlaps the name bar's right end by 32 pixels. Pressing it opens the confirmation in
	/// LogoutCheck.
	/// </summary>
	public virtual void MainMenuLoginButton()
		{
			Color col = GUI.color;
			GUI.color = new Color(1f, 1f, 1f, Mathf.Min(1f, transitionColor[3]));
			if (StaticController.instance.GetPlayerID() > 0)
			{
				Rect nameBar = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) - 342, 10, 300, 64);
				GUI.Label(nameBar, StaticController.instance.GetUserFirstName(), GUI.skin.GetStyle("newsWhiteBoxSlice"));
				Rect logoutButton = new Rect(nameBar.xMax - 32, nameBar.y, 64, 64);
				if (StaticController.iPhoneCheck)
				{
					logoutButton = StaticController.RescaleButton(logoutButton, AnchorPoint.CenterCenter);
				}
				if (GUI.Button(logoutButton, "X", GUI.skin.GetStyle("updatedRedButtonRound")) && !StaticController.WindowOverlap())
				{
					StartCoroutine(PlayRegularAudio(soundPressButton));
					StartCoroutine(LogoutCheck());
				}
			}
			GUI.color = col;
		}

	/// <summary>
	/// Coordinates are relative to the group opened in MainMenuUI. The start label leaves 80 pixels
	/// on the right for the play icon. The practice button sits 16 pixels below, at y = 12 + 120 +
	/// 16 = 148, and its label is raised 8 pixels.
	/// </summary>
	public virtual void MainMenuBaseUI(float width, float height)
		{
			Rect startButton = new Rect(width / 2 - 140, 12, 280, 120);
			if (StaticController.iPhoneCheck)
			{
				startButton = StaticController.RescaleButton(startButton, AnchorPoint.CenterCenter);
			}
			if (GUI.Button(startButton, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")) && !StaticController.WindowOverlap())
			{
				OnStartButtonClick();
			}
			GUI.Label(new Rect(startButton.x, startButton.y - 8, startButton.width - 80, startButton.height), textManager.GetText("STARTMENU_START"), GUI.skin.GetStyle("largeBlackTextLabel"));
			Rect playIconRect = new Rect(startButton.x + startButton.width - 80, startButton.y + startButton.height / 2 - 32 - 8, 64, 64);
			GUI.DrawTexture(playIconRect, SymbolAssets.SymbolPlay());
			Rect practiceButton = new Rect(width / 2 - 120, 12 + startButton.height + 16, 240, 72);
			if (StaticController.iPhoneCheck)
			{
				practiceButton = StaticController.RescaleButton(practiceButton, AnchorPoint.CenterCenter);
			}
			if (GUI.Button(practiceButton, string.Empty, GUI.skin.GetStyle("updatedRedButtonSlice")) && !StaticController.WindowOverlap())
			{
				OnPracticeButtonClick();
			}
			practiceButton.y = practiceButton.y - 8;
			GUI.Label(practiceButton, textManager.GetText("STARTMENU_PRACTICE"), GUI.skin.GetStyle("mediumBlackTextLabel"));
		}

	/// <summary>
	/// Normally centres an 800 x 500 box. The iPhone layout uses the full unscaled width and a
	/// height of 676 from the top of the screen. The exit button from OnGUI returns to prevMenu.
	/// </summary>
	public virtual void AccountInfoMenuUI(float width, float height)
		{
			menuRect = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - width / 2, StaticController.Unscale((float)StaticController.ScreenHeight()) / 2 - height / 2, width, height);
			if (StaticController.iPhoneCheck)
			{
				width = StaticController.Unscale((float)StaticController.ScreenWidth());
				height = 676f;
				menuRect = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - width / 2, 0f, width, height);
			}
			GUI.BeginGroup(menuRect);
			if (!StaticController.iPhoneCheck)
			{
				GUI.Label(new Rect(0, 0, width, height), string.Empty, GUI.skin.GetStyle("menuLabelM"));
				GUI.Label(new Rect(10, 10, width - 20, height), textManager.GetText("LOGINMENU_INFO_1") + "\n\n" + textManager.GetText("LOGINMENU_INFO_3") + "\n\n" + textManager.GetText("LOGINMENU_INFO_4") + "\n\n" + textManager.GetText("LOGINMENU_INFO_5"), GUI.skin.GetStyle("infoTextLabel"));
			}
			else
			{
				GUI.Label(new Rect(0, 0, width, height), string.Empty, GUI.skin.GetStyle("menuLabelL"));
				GUI.Label(new Rect(10, 5, width - 20, height), textManager.GetText("LOGINMENU_INFO_1") + "\n\n" + textManager.GetText("LOGINMENU_INFO_3") + "\n" + textManager.GetText("LOGINMENU_INFO_4") + "\n\n" + textManager.GetText("LOGINMENU_INFO_5"), GUI.skin.GetStyle("mediumWhiteTextLabel"));
			}
			GUI.EndGroup();
			if (GUI.Button(exitButton, string.Empty, GUI.skin.GetStyle("exitButton")))
			{
				StartCoroutine(PlayRegularAudio(soundPressButton));
				currentMenu = prevMenu;
			}
		}

	/// <summary>
	/// Draws the options for the farm or the shop. The local exitButton hides the field of the same
	/// name.
	/// </summary>
	public virtual void OptionsMenuUI()
		{
			if (StaticController.instance.obranorGame == ObranorGame.Farm)
			{
				fc.DoOptions();
			}
			else
			{
				if (StaticController.instance.obranorGame == ObranorGame.Shop)
				{
					StaticController.instance.DoOptions();
				}
			}
			Rect exitButton = new Rect(12, 12, 64, 64);
			if (StaticController.iPhoneCheck)
			{
				exitButton = StaticController.RescaleButton(exitButton, AnchorPoint.TopLeft);
			}
			if (GUI.Button(exitButton, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")))
			{
				StartCoroutine(PlayRegularAudio(soundPressButton));
				currentMenu = MenuType.MainMenu;
				StartMenuJiggle(currentMenu);
				// Leaving options in the English farm game also stores 0 under the "Oclock" farm
				// key.
				if (StaticController.instance.language == "eng" && StaticController.instance.obranorGame == ObranorGame.Farm)
				{
					PlayerPrefsHandle.SaveFarmData("Oclock", 0);
				}
			}
			exitButton = StaticController.ScaleRect(exitButton, -8);
			exitButton.y = exitButton.y - 4;
			GUI.DrawTexture(exitButton, SymbolAssets.SymbolHome());
		}

	/// <summary>
	/// Lists up to three incomplete missions in list order, 48 pixels apart from y = 96. A "+N"
	/// line shows the rest; with 5 incomplete missions, 3 rows are drawn and "+2" appears at y = 96
	/// + 3 * 48 = 240. An empty or fully completed list shows the no-missions text and hides the
	/// play button.
	/// </summary>
	public virtual void MissionMenuUI(float width, float height)
		{
			menuRect = new Rect(StaticController.Unscale((float)StaticController.ScreenWidth()) / 2 - width / 2, StaticController.Unscale((float)StaticController.ScreenHeight()) / 1.5f - height / 2, width, height);
			List<Mission> missionList = MissionManager.GetMissionList();
			GUI.BeginGroup(menuRect);
			GUI.Label(new Rect(0, 0, width, height), string.Empty, GUI.skin.GetStyle("missionBoxSlice"));
			
			Rect closeButton = new Rect(width - 64 - 4, 4, 64, 64);
			if (StaticController.iPhoneCheck)
			{
				closeButton = StaticController.RescaleButton(closeButton, AnchorPoint.CenterCenter);
			}
			if (GUI.Button(closeButton, "X", GUI.skin.GetStyle("updatedRedButtonRound")) && !StaticController.WindowOverlap())
			{
				StartCoroutine(PlayRegularAudio(soundPressButton));
				currentMenu = MenuType.MainMenu;
				StartMenuJiggle(currentMenu);
				currentMissionPage = 0;
			}	
						
			Rect missionHeaderText = new Rect(width / 2 - 200, 22, 400, 32);
			GUI.Label(missionHeaderText, textManager.GetTextSchoolService("MISSION_HEADER"), GUI.skin.GetStyle("missionMenuTextLabelBig"));
			
			int missionsPerPage = 3;
			int i;
			int complete = 0;
			for( i = 0; i < missionList.Count; i++)
			{
				if(missionList[i].completed)
					complete++;
			}
			int j = 0;
		
			if( complete < missionList.Count )
			{
				for( i = 0; i < missionList.Count; i++)
				{
					if(!missionList[i].completed)
					{
						missionHeaderText = new Rect(width / 2 - 220, 96 + j*(16+32), 512, 16);
	
	
						// Name priority is display name, then title, then the localised game name
						// plus level.
						string missionName = null;
						if(missionList[i].segmentDisplayName.ToString() != string.Empty)
						{
							missionName = missionList[i].segmentDisplayName.ToString();
						}
						else if(missionList[i].segmentTitle.ToString() != string.Empty)
						{
							missionName = missionList[i].segmentTitle.ToString();
						}
						else
						{
							missionName = textManager.GetTextSchoolService("MISSION_TITLE_" + missionList[i].segmentGameName.ToString()) + " " + missionList[i].segmentGameLevel;
						}					
						
						// A name at least as wide as the 512-pixel row is cut to its first 30
						// characters plus "...".
						if(GUI.skin.GetStyle("missionMenuTextLabel").CalcSize(new GUIContent(missionName)).x >= missionHeaderText.width)
						{
							missionName = missionName.Substring(0, 30) + "...";
						}
							
						GUI.Label(missionHeaderText, missionName, GUI.skin.GetStyle("missionMenuTextLabel"));
						
						missionHeaderText = new Rect(width / 2 - 258, 96 + j*(16+32), 16, 16);
						
						GUI.Label(missionHeaderText, string.Empty, GUI.skin.GetStyle("missionMenuDot"));
						
						j++;
						if(j >= missionsPerPage)
						{
							break;
						}	
					}
				}
				
				if(missionList.Count - complete > missionsPerPage)
				{
					missionHeaderText = new Rect(width / 2 - 128, 96 + j*(16+32), 400, 16);
					GUI.Label(missionHeaderText, "+" + (missionList.Count - complete - missionsPerPage), GUI.skin.GetStyle("missionMenuTextLabel"));
				}

			}
			else
			{
				missionHeaderText = new Rect(width / 2 - 200, 128, 400, 200);
				GUI.Label(missionHeaderText, textManager.GetTextSchoolService("MISSIONS_NO_MISSIONS"), GUI.skin.GetStyle("mediumBlackTextLabel"));
			}
			
			if(complete < missionList.Count)
			{
				Rect playButton = new Rect(width / 2 - 67, height - 148, 96, 96);
				if (GUI.Button(playButton, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")) && !StaticController.WindowOverlap())
				{
					StaticController.instance.adventureHighscore = false;
					MissionManager.InitMission();
				}
				playButton = StaticController.ScaleRect(playButton, -4);
				GUI.DrawTexture(playButton, SymbolAssets.SymbolPlay());
			}
			GUI.EndGroup();

			if (GUI.Button(exitButton, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")) && !StaticController.WindowOverlap())
			{
				StartCoroutine(PlayRegularAudio(soundPressButton));
				currentMenu = MenuType.MainMenu;
				StartMenuJiggle(currentMenu);
				currentMissionPage = 0;
			}
			// This shrinks the shared exitButton in place. It does not build up over time because
			// OnGUI rebuilds the field before each call.
			exitButton = StaticController.ScaleRect(exitButton, -8);
			exitButton.y = exitButton.y - 4;
			GUI.DrawTexture(exitButton, SymbolAssets.SymbolHome());
		}

	/// <summary>
	/// Draws this controller's GUI. The matrix and skin come from StaticController, so every
	/// rectangle here is in the unscaled reference space. The button rectangles are rebuilt before
	/// the menu is chosen.
	/// </summary>
	public virtual void OnGUI()
		{
			if (!GUIEnabled)
			{
				return;
			}
			if (StaticController.instance != null)
			{
				GUI.matrix = StaticController.instance.GetGUIMatrix();
				GUI.skin = StaticController.instance.customSkin;
			}
			float width = 1024f;
			float height = 768f;
			Transitioning(width, height);
			MainMenuBackground();
			if (StaticController.instance.debug)
			{
				DebugGUI();
			}
			float dialogWidth = 530f;
			// On the standard layout, the login panel is shifted by yOffset -50 and the help
			// button by -16; the iPhone layout uses taller dialogs and no shifts. With width 530
			// and height 280, the yes button is at x = 345 and y = 200.
			int yOffset = -50;
			int helpOffsetY = -16;
			float dialogHeight = 280;
			if (currentMenu == MenuType.NewUser)
			{
				dialogHeight = 360;
			}
			if (StaticController.iPhoneCheck)
			{
				yOffset = 0;
				helpOffsetY = 0;
				dialogHeight = 400;
				if (currentMenu == MenuType.NewUser)
				{
					dialogHeight = 490;
				}
			}
			yesButton = new Rect(dialogWidth / 2 + 80f, dialogHeight - 80, 140, 60);
			noButton = new Rect(dialogWidth / 2 - 220f, dialogHeight - 80, 140, 60);
			exitButton = new Rect(12, 12, 64, 64);
			helpButton = new Rect(dialogWidth - 84, 32 + helpOffsetY, 48, 48);
			centerButton = new Rect(dialogWidth / 2 - 70, dialogHeight - 80, 140, 60);
			schoolSelection = new Rect(dialogWidth / 2 - 140, dialogHeight - 250, 280, 50);
			classSelection = new Rect(dialogWidth / 2 - 140, dialogHeight - 180, 280, 50);
			if (StaticController.iPhoneCheck)
			{
				yesButton = StaticController.RescaleButton(yesButton, AnchorPoint.BottomRight);
				noButton = StaticController.RescaleButton(noButton, AnchorPoint.BottomLeft);
				exitButton = StaticController.RescaleButton(exitButton, AnchorPoint.TopLeft);
				helpButton = StaticController.RescaleButton(helpButton, AnchorPoint.CenterCenter);
				centerButton = StaticController.RescaleButton(centerButton, AnchorPoint.BottomCenter);
				schoolSelection = StaticController.RescaleButton(schoolSelection, AnchorPoint.CenterCenter);
				classSelection = StaticController.RescaleButton(classSelection, AnchorPoint.CenterCenter);
			}
			// Login and News receive the full unscaled screen size. MainMenu and Missions use the
			// animated menuWidth/menuHeight from MenuJiggle. AccountInfo uses a fixed 800 x 500,
			// and Options takes no size.
			MenuType menuType= currentMenu;
			if (menuType == MenuType.Login)
			{
				width = menuWidth;
				height = menuHeight;
				width = StaticController.Unscale((float)StaticController.ScreenWidth());
				height = StaticController.Unscale((float)StaticController.ScreenHeight());
				loginManager.LoginMenuUI(width, height, yOffset, this);
			}
			else
			{
				if (menuType == MenuType.MainMenu)
				{
					width = menuWidth;
					height = StaticController.instance.obranorGame != ObranorGame.Farm ? menuHeight : menuHeight * 1.0f;
					MainMenuUI(width, height);
				}
				else
				{
					if (menuType == MenuType.AccountInfo)
					{
						width = 800f;
						height = 500f;
						AccountInfoMenuUI(width, height);
					}
					else
					{
						if (menuType == MenuType.Options)
						{
							OptionsMenuUI();
						}
						else
						{
							if (menuType == MenuType.Missions)
							{
								width = menuWidth;
								height = menuHeight;
								MissionMenuUI(width, height);
							}
							else
							{
								if (menuType == MenuType.News)
								{
									width = menuWidth;
									height = menuHeight;
									width = StaticController.Unscale((float)StaticController.ScreenWidth());
									height = StaticController.Unscale((float)StaticController.ScreenHeight());
									newsManager.NewsMainUI(width, height);
								}
							}
						}
					}
				}
			}
		}

	/// <summary>
	/// Returns to the main menu without calling StartMenuJiggle, so the panel keeps whatever size
	/// MenuJiggle last left.
	/// </summary>
	public virtual void ReturnFromNews()
		{
			currentMenu = MenuType.MainMenu;
		}

	/// <summary>
	/// Logs out the current session before reading the new one. If userId does not parse as an int,
	/// it returns while still logged out. Otherwise it stores the id, token and name, clears the
	/// guest ID, logs the LoggedIn event, saves the login and runs PostLoginSequence.
	/// </summary>
	public virtual void SuccessfulLoginNewBackend(Dictionary<string, object> response)
		{
			StaticController.instance.LogOut();
			string userID = response["userId"] as string;
			string accessToken = response["token"] as string;
			string firstName = response["name"] as string;
			int userIDInt = default(int);
			if (!int.TryParse(userID, out userIDInt))
			{
				Debug.Log("Could not parse userID, login aborted.");
				return;
			}
			StaticController.instance.SetPlayerID(userIDInt);
			StaticController.instance.SetAccessToken(accessToken);
			StaticController.instance.SetUserFirstName(firstName);
			StaticController.instance.SetGuestID(string.Empty);
			StaticController.instance.SetServerUse(true);
			StaticController.instance.LogGAEvent("LoggedIn", StaticController.instance.GetLoggedInUserType().ToString());
			PlayerPrefsHandle.SaveLogin(userIDInt, string.Empty, accessToken, firstName);
			PostLoginSequence();
		}

	/// <summary>
	/// Reads the nested "user" record. A parent is only saved to prefs, and the player fields are
	/// left as LogOut left them. A child becomes the active player. PostLoginSequence runs in both
	/// cases.
	/// </summary>
	public virtual void SuccessfulLogin(Dictionary<string, object> response)
		{
			StaticController.instance.LogOut();
			Dictionary<string, object> user = response["user"] as Dictionary<string, object>;
			string userID = user["userID"] as string;
			string accessToken = user["accessToken"] as string;
			string firstName = user["firstName"] as string;
			int userIDInt = default(int);
			if (!int.TryParse(userID, out userIDInt))
			{
				Debug.Log("Could not parse userID, login aborted.");
				return;
			}
			bool isParent = false;
			if (user.ContainsKey("isParent"))
			{
				// The cast requires the stored value to be a boxed bool; a missing key leaves
				// isParent false.
				isParent = (System.Boolean) (user["isParent"]);
			}
			if (isParent)
			{
				PlayerPrefsHandle.SaveParent(userIDInt, accessToken, firstName);
			}
			else
			{
				StaticController.instance.SetPlayerID(userIDInt);
				StaticController.instance.SetAccessToken(accessToken);
				StaticController.instance.SetUserFirstName(firstName);
				StaticController.instance.SetGuestID(string.Empty);
				StaticController.instance.SetServerUse(true);
				PlayerPrefsHandle.SaveLogin(userIDInt, string.Empty, accessToken, firstName);
				StaticController.instance.LogGAEvent("LoggedIn", StaticController.instance.GetLoggedInUserType().ToString());
			}
			PostLoginSequence();
		}

	/// <summary>
	/// Takes the fields from a flat string map. The indexer throws if a key is missing. Unlike the
	/// other login paths, this one has no parent handling and logs no LoggedIn event.
	/// </summary>
	public virtual void SuccessfulLogin(Dictionary<string, string> user)
		{
			StaticController.instance.LogOut();
			string userID = user["userID"];
			string accessToken = user["accessToken"];
			string firstName = user["firstName"];
			int userIDInt = default(int);
			if (!int.TryParse(userID, out userIDInt))
			{
				Debug.Log("Could not parse userID, login aborted.");
				return;
			}
			StaticController.instance.SetPlayerID(userIDInt);
			StaticController.instance.SetAccessToken(accessToken);
			StaticController.instance.SetUserFirstName(firstName);
			StaticController.instance.SetGuestID(string.Empty);
			StaticController.instance.SetServerUse(true);
			PlayerPrefsHandle.SaveLogin(userIDInt, string.Empty, accessToken, firstName);
			PostLoginSequence();
		}

	/// <summary>
	/// Shared tail of every login path. SetupControllers runs first because dc or fc may still be
	/// null here. The rest reloads the viewed-missions flag for the new ID and clears the password.
	/// It returns to the main menu and resets the active game controller. Last come the data
	/// reloads and the farm intro.
	/// </summary>
	public virtual void PostLoginSequence()
		{
			MenuController menu = this;
			SetupControllers();
			hasViewMissions = PlayerPrefsHandle.LoadHasViewedMissions(StaticController.instance.GetPlayerID());
			passField = string.Empty;
			currentMenu = MenuType.MainMenu;
			StartMenuJiggle(currentMenu);
			GameDataManager.ClearCurrentSaves();
			if (StaticController.instance.obranorGame == ObranorGame.Hamster)
			{
				dc.SwitchMenu(DigGUIState.Menu);
			}
			else
			{
				if (StaticController.instance.obranorGame == ObranorGame.Farm)
				{
					fc.LoadLocalData();
				}
			}
			menu.LocalLoadZen();
			GameDataManager.DownloadGameData();
			GameDataManager.DownloadCurrencies();
			MissionManager.DownloadMissions();
			if (StaticController.instance.obranorGame == ObranorGame.Farm)
			{
				fc.PlayIntroAfterLogin();
			}
		}

	/// <summary>
	/// Accepts "name", "pass" or "pass2"; any other value changes nothing.
	/// </summary>
	public virtual void ClearField(string field)
		{
			string @string = field;
			if (@string == "name")
			{
				nameField = string.Empty;
			}
			else
			{
				if (@string == "pass")
				{
					passField = string.Empty;
				}
				else
				{
					if (@string == "pass2")
					{
						passField2 = string.Empty;
					}
				}
			}
		}

	/// <summary>
	/// A yes answer (returnMsg 1) calls Application.Quit, which does nothing inside the Unity
	/// editor.
	/// </summary>
	public virtual IEnumerator ConfirmExit()
		{
			yield return (StartCoroutine(StaticController.instance.DisplayQuestion(textManager.GetText("MENU_EXIT"), (int)Windowtypes.DialogueMenu)) as Coroutine);
			if (StaticController.instance.returnMsg == 1)
			{
				Debug.Log("close application");
				Application.Quit();
			}
		}

	/// <summary>
	/// After confirmation, logs out, deletes all prefs and resets the dig menu or reloads local
	/// farm data.
	/// </summary>
	public virtual IEnumerator ConfirmClearData()
		{
			yield return (StartCoroutine(StaticController.instance.DisplayQuestion(textManager.GetText("MENU_CLEAR_DATA"), (int)Windowtypes.DialogueMenu)) as Coroutine);
			if (StaticController.instance.returnMsg == 1)
			{
				Debug.Log("Clear data");
				StaticController.instance.LogOut();
				PlayerPrefsHandle.DeleteAll();
				if (StaticController.instance.obranorGame == ObranorGame.Hamster)
				{
					dc.SwitchMenu(DigGUIState.Menu);
				}
				else
				{
					if (StaticController.instance.obranorGame == ObranorGame.Farm)
					{
						fc.LoadLocalData();
					}
				}
			}
		}
	
	/// <summary>
	/// Zeroes the current zen before loading the player's stored value.
	/// </summary>
	private void LocalLoadZen()
		{
			StaticController.instance.SetCurrentZen(0);
			PlayerPrefsHandle.LoadZen(StaticController.instance.GetPlayerID());
		}

	/// <summary>
	/// The local gameObject hides the component's own gameObject property, so everything below acts
	/// on the new object at (100, 100, 100). The MeshRenderer is added only if none is found. The
	/// renderer gets the large font material, which is then set to black.
	/// </summary>
	public virtual GameObject Add3DText()
		{
			GameObject gameObject = new GameObject();
			gameObject.transform.position = new Vector3(100, 100, 100);
			TextMesh textMesh3D = (gameObject.AddComponent<TextMesh>());
			MeshRenderer meshR = null;
			meshR = (gameObject.GetComponent("MeshRenderer") as MeshRenderer);
			if (meshR == null)
			{
				meshR = (gameObject.AddComponent<MeshRenderer>());
			}
			textMesh3D.font = StaticController.instance.fontLarge;
			textMesh3D.characterSize = 0.05f;
			textMesh3D.anchor = TextAnchor.MiddleCenter;
			textMesh3D.alignment = TextAlignment.Center;
			textMesh3D.offsetZ = -0.05f;
			textMesh3D.lineSpacing = 1;
			meshR.material = StaticController.instance.fontMaterialLarge;
			meshR.material.SetColor("_Color", Color.black);
			return gameObject;
		}

	public virtual void Main()
		{
		}
}
