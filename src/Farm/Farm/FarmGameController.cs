/*
 * Runs a Unity farm game for learning to read clocks. Awake and Start find scene objects, and
 * Start also builds the sound lookup. OnStart loads saved progress, then either plays the scripted
 * intro or plays a welcome clip and speaks the current time. Intro builds a demo pen, steers the
 * cinematic camera and the gunnart character, then hands over to EndIntro, which removes the demo
 * scene and saves that the intro was seen. The audio coroutines and the curtain coroutines
 * (GUITransitionClose/Open) are shared by these flows, and the curtains keep their progress in
 * GUITransitionTopRect, GUITransitionBottomRect and GUITransitionState. PracticeClock keeps a
 * draggable analogue hand and two digital rollers showing the same time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public partial class FarmGameController : MonoBehaviour
{
	public GameObject[] myFence = new GameObject[3];
	public List<Pen> pen_list = new List<Pen>();
	public List<string> feed_times = new List<string>();
	
	public List<GuiObject> gui_objects = new List<GuiObject>();
    public List<FarmQuest> quest_list = new List<FarmQuest>();
    public List<GameObject> trophy_list = new List<GameObject>();

    /// <summary>
    /// Three flags, one per food spawn point; EndIntro sets all of them back to false after
    /// removing the demo pen.
    /// </summary>
    public bool[] usedFoodSpawns = new bool[3];

    public GameObject zoomObject;

    /// <summary>
    /// Game clock as whole hours and minutes; Intro advances these from 05:00 to 07:00 while the
    /// evening light is faded in.
    /// </summary>
    public int current_time_hrs;
    public int current_time_mins;
    public float[] animalSpeed = new float[7];
    public int[] animalFoodType = new int[7];

    public TextAsset questFile;

    public Camera cameraMenu;
    public Camera cameraGame;
    public Camera cameraCin;
    public GameObject[] coinPrefab = new GameObject[2];

    public Texture2D BGTex;
    public Texture2D practiceBGTex;
    public Transform smokePoof;
    public GameObject animalHeart;
    public GameObject sleepEffect;
    public GameObject farmHamster;
    public GameObject farmApple;
    public Material[] boardMaterial = new Material[10];

    public GameObject miniHearts;

    public GameObject introGunnart;
    public GameObject birdPrefab;
    public Texture2D gunnartWins;
    public GameObject poo;
    public GUISkin guiSkin;
    public bool ignoringRaycast;

    GUISkin obranorGuiSkin;
    GameObject heldItem;
    Food heldItemScript;
    FarmCamera cameraScript;
    FarmCameraMenu cameraScriptMenu;
    GameObject camTarget;
    int zoomLevel = 0;
    bool sceneStarted = false;
    int startTime = 7;
    int dayDuration = 3;
    /// <summary>
    /// Hours from timeMorning (6) up to but not including timeEvening (21) count as day: a clock
    /// face drawn for 06:00 uses texture index 1, one drawn for 21:00 uses index 0.
    /// </summary>
    int timeMorning = 6;
    int timeEvening = 21;
    /// <summary>
    /// Hours in [timeAM, timePM), i.e. 0 to 11, count as AM for the English icons in PracticeClock;
    /// 12 to 23 count as PM.
    /// </summary>
    int timeAM = 0;
    int timePM = 12;
    float clockSpeedPressed = 4.5f;
    int feedClockPrecision = 15;
    public Vector2[] time_keeper;
    public Vector2[] start_time_keeper;
    ClockType[] bigClockMode = new ClockType[6];
    int[] presetTimeJump = new int[5];
    bool soundEnabled = true;
    bool musicEnabled = true;
    int feeding_times = 5;

    public Pen currentPen;
    bool setupGame = false;
    bool practiceMenu = false;
    bool progressionChart = false;
    bool progressionChartSettings = false;
    bool shopping = false;
    int pens_out = 0;

    private bool action_made_on_round = false;
    private float action_timer = 0;
    int[] setupAnimalType = new int[3];
    MyInput myInput;

    TextManager textManager;
    bool canInteract = true;

    bool rebuildingShop = false;
    float backActive = 0;

    public Vector2 zenTextPosition;
    public List<GameObject> coinList = new List<GameObject>();
    int coinCounter = 0;
    int coinsToPrint = 0;

    private int foodSpawned = 0;
    /// <summary>
    /// One entry per food spawn.
    /// </summary>
    int[] foodStack = {1,1,1};
    int currentActivity = 0;
    private int mistakes = 0;
    int correctAnswers = 0;
    /// <summary>
    /// One flag per on-screen error X: CreateErrorX raises the flag for the newest mistake and
    /// UpdateXpos lowers it when that X's animation ends.
    /// </summary>
    bool[] didWrong = new bool[3];
    int collectedZenThisRound = 0;

    private float cSize = 0;

    private bool outsideTime = false;
    private string practiceTimeString = string.Empty;

    bool showClockGfx = true;

    int coinFeedValue = 1;
    int coinClockValue = 1;

    private float nextEventTimer = 0;

    private GameObject[] hamsterSpawns;
    private GameObject[] appleSpawns;
    private GameObject[] birdSpawns;

    private Bird[] birdScr = new Bird[3];

    bool showHelp = false;
    bool showGUI = true; // Hides buttons and what not
    bool hasClosedClock = false;
    int newDayStart = 0;

    float notesToShow = 0;

    bool oclockMode = false;

    public GameObject movePosSphere;
    public GameObject tractor;
    public GameObject streetlamp;
    Streetlamp lampScript;
	public FarmEventType farmEventType;
    public FarmGameState gameState;
    MenuController mc;

    bool displayGameTutorial = false;
    public Texture2D tutorialCloseButton;
    public Texture2D[] tutorialBox = new Texture2D[3];
    float transitionColor = 0;
    bool displayCloseButton = false;
    bool tutorialUserCanceled = false;
    Rect tutRect;
    Vector2 tutorialIndicator = Vector2.zero;
    Vector2 tutorialIndicator2 = Vector2.zero;
    float tutorialPointWiggle;
    bool tutorialShowFinger = false;
    float tutorialTimer = 0;
    public Texture2D guiTutorialRing;
    public Texture2D guiTutorialPoint;

    bool daytime;
    GameObject sky;
    GameObject nightSky;
    bool dayTransition = false;

    public Rect scheduleRect;
    public Rect crossLineRect = new Rect(0, 0, 0, 64);
    int animatingSchedule = 0;

    public Rect backRect;
    public Rect daytimeRect;
    public Rect[] foodRect = new Rect[3];
    public Rect helpRect;
    public Rect guiHideRect;
    public Rect[] penBarRect = new Rect[3];
    public Rect[] penEventRect = new Rect[3];
    public Rect clockSpeedRect;
    public Rect clockRectAnalogue;
    public Rect guiBarRectLeft;
    public Rect guiBarRectRight;
    float guiAlpha;
    int guiZenCounter = 0;
    public Texture2D progressBar;
    /// <summary>
    /// Bar positions indexed by the number of correct answers, so a mistake's X lands where the bar
    /// currently ends.
    /// </summary>
    Vector2[] xSpotsOnBar = new Vector2[100];
    Vector2 xDidWrong;
    Vector2[] xFinalPos = new Vector2[3];
    Vector2 xScale;
    Color standardGUIColor = new Color(1,1,1,1);
    Color xAnimColor = new Color(1,1,1,1);
    public Texture2D minigameXlife;
    public Texture2D minigameXwrong;
    public Texture2D minigameXbig;
    public Texture2D taskLit;
    public Texture2D taskRed;
    public Texture2D taskUnlit;

    public Texture2D guiGunnartApproves;
    public Texture2D guiReplayIntro;
    public Texture2D[] soundButton = new Texture2D[2];
    public Texture2D[] musicButton = new Texture2D[2];
    Rect gunnartApprovesRect;
    float gunnartApprovesOffset = 0;
    int gunnartApprovesState = 0;

    int GUITransitionState = 0;
    Rect GUITransitionTopRect;
    Rect GUITransitionBottomRect;

    GUIAnimations animationManager;

    public Texture2D guiBackArrow;
    public Texture2D guiHelpArrow;
    public Texture2D[] guiHelpButton = new Texture2D[2];
    public Texture2D guiBarLeft;
    public Texture2D guiBarRight;
    public Texture2D guiBarTop;
    public Texture2D[] guiClockAnalogue = new Texture2D[2];
    public Texture2D[] guiClockDigital = new Texture2D[2];
    public Texture2D[] guiPenClock = new Texture2D[2];
    public Texture2D guiClockMinuter;
    public Texture2D guiClockHours;
    public Texture2D guiClockHoursBig;
    public Texture2D guiClockMinuterBig;
    public Texture2D guiClockMiddle;
    public Texture2D guiClockText;
    public Texture2D[] guiClockDisplay = new Texture2D[3];
    public Texture2D[] scoreNumbersBlue = new Texture2D[10];
    public Texture2D guiPopupBar;
    public Texture2D[] guiSetupPen = new Texture2D[2];
    public Texture2D[] guiAnimalAvatar = new Texture2D[6];
    public Texture2D[] guiFood = new Texture2D[6];
    public Texture2D guiClearStamp;
    public Texture2D guiEmoteBubble;
    public Texture2D[] guiEmoteFood = new Texture2D[6];
    public Texture2D[] guiEmoteMood = new Texture2D[5];
    public Texture2D[] guiEmoteAttention = new Texture2D[1];
    public Texture2D guiEmoteGood;
    public Texture2D guiEmoteBad;
    public int[] eventMissed = new int[3];
    public GameObject guiModelBugs;
    public GameObject modelBugs;

    bool guiDaytime;
    /// <summary>
    /// Vertical offsets of the moon and sun icons in PracticeClock; the icons are also shrunk by
    /// half this value, so a larger offset draws a smaller icon.
    /// </summary>
    float sunPos = 64;
    float moonPos = 64;
    public Texture2D guiSun;
    public Texture2D guiMoon;

    bool guiAM;
    /// <summary>
    /// Vertical offsets of the AM and PM icons in PracticeClock, used the same way as sunPos and
    /// moonPos.
    /// </summary>
    float amPos = 64;
    float pmPos = 64;
    public Texture2D guiAm;
    public Texture2D guiPm;

    public Texture2D[] progChartBG = new Texture2D[1];
    public Texture2D[] progChartDay = new Texture2D[4];
    public Texture2D[] guiPin = new Texture2D[3];
    public Texture2D zenCoinText;
    public Texture2D[] progIconTimeBig = new Texture2D[5];
    public Texture2D[] progIconTimeSmall = new Texture2D[5];
    public Texture2D progTutorialButton;
    public Texture2D[] progScrollButton = new Texture2D[2];
    bool prevClickCheck = false;
    int progCurrentQuest;
    bool progFirstDraw = true;
    int progTier;

    int[] dataPenAmount = new int[9];
    string[,] dataPenNames = new string[9,3];
    int[] dataPenLevel = new int[9];
    int dataPens = 1;

    bool is_down = false;
    bool is_pressed = false;
    bool is_released = false;

    int farmPracticeLevel = 0;
    int practiceCategoryInt = 0;
    int[] farmMaxPracticeLevel = new int[7];
    bool practicing = false;

    public Texture2D[] practiceButtonTex = new Texture2D[12];
    int practiceCounter = 0;

	public Texture2D[] digitalRoller = new Texture2D[2];

    bool introPlayed = false;

    float clockEditStart = 0;
    /// <summary>
    /// The constructor sizes match the segment sizes set in PracticeClock: 960 = 12 five-minute
    /// steps of 80 px for the minute roller, 1920 = 24 hours of 80 px for the hour roller.
    /// </summary>
    ScrollInput timeScroll = new ScrollInput(960);
    ScrollInput hTimeScroll = new ScrollInput(1920);
    float clockEditMaxAllowed = -1;
    bool editingClock = false;
    bool practiceClock = false;
    int clockEditMin = 0;
    /// <summary>
    /// Minute-hand angle in degrees, kept unwrapped so it also carries the hours: minutes = (angle
    /// + 90) / 6, so -90 (hand straight up) is 00:00 and 810 is 150 minutes, 02:30.
    /// </summary>
    float editClockTilt = -90;

    bool holdingPointer = false;
    bool pointerWiggling = false;
    float pointerMarkerSize = 1;

    int digitalStartH = 0;
    int digitalStartM = 0;

    bool takingInput = false;
    int clockDisplay = 0;

    bool doingIntro = false;
    float introAlpha = 0;
    int introStage = 0;
    GameObject gunnart;
    GameObject introTractor;

    public Mission currentMission = null;
    public bool showMissionResults = false;

    float missionClearDelay = 2f;
    int missionAttempts = 0;
    int missionCorrects = 0;

    public Texture2D missionCompleteStamp;

    public AudioClip soundRegularCurrent;
    public bool regularSoundPlaying = false;
    public bool tutorialSoundPlaying = false;
    bool instructionAudioPlaying = false;

    /// <summary>
    /// Filled in Start from the parallel lists soundStringList and soundClipList; it is the only
    /// source PlayRegularAudio and PlayInstructionAudio look clips up in.
    /// </summary>
    Dictionary<string, AudioClip> soundDictionary = new Dictionary<string, AudioClip>();
    public List<string> soundStringList = new List<string>();
    public List<AudioClip> soundClipList = new List<AudioClip>();

    public GameObject musicPlayer;
    public MusicPlayer musicScript;
    public AudioClip musicMenu;

    public Texture[] shopBkg;
    public Texture2D guiButtonShop;
	int shopSelectionAnimal = 0;
    int shopSelectionAmount = 0;
    int shopSelectionLevel = 0;
    /// <summary>
    /// Nine entries, one per line below, each holding a three-value array followed by a two-value
    /// array.
    /// </summary>
    int[][][] shopPrices = new int[][][] {
    new int[][] {new int[]{ 25,  25,  25}, new int[]{ 25,  75}}, //Hamster
	new int[][] {new int[]{ 50,  25,  25}, new int[]{ 50,  75}}, //Parakit
    new int[][] {new int[]{150,  100, 100},new int[]{ 75,  100}}, //Duva
    new int[][] {new int[]{200,  100, 100},new int[]{ 75,  100}}, //Villfågel
	new int[][] {new int[]{300,  200, 200},new int[]{100,  125}}, //Palmspett
	new int[][] {new int[]{ 75,  75,  75}, new int[]{ 75,  100}}, //Groda
    new int[][] {new int[]{250, 150, 150}, new int[]{ 75,  100}},  //Chihuahua
    new int[][] {new int[]{100, 75, 75}, new int[]{ 50,  75}}, //Kanin
    new int[][] {new int[]{150, 75, 75}, new int[]{ 75, 125}}}; //Lemur
	public Texture2D purchaseLock;
    public Texture2D progressLock;
    public Texture2D progressLockSmall;

    bool strippedGUI = false;

    TouchScreenKeyboard keyboard;
    string[] animalNameField = { string.Empty, "Namn" };

    public virtual void Awake ()
    {
        // GameObject.Find returns null when no active object has the name, so either sky field can
        // end up null.
        sky = GameObject.Find("SkyPlane");
        nightSky = GameObject.Find("SkyPlaneNight");
        // Needs streetlamp assigned in the inspector, or the GetComponent call throws.
        lampScript = (Streetlamp)streetlamp.GetComponent("Streetlamp");
        // The GUIAnimations component is added at runtime, so each controller gets its own
        // instance.
        animationManager = this.gameObject.AddComponent<GUIAnimations>();
    }

	public virtual void Start ()
	{
        // Without an object tagged StaticController, none of the setup below runs and the fields
        // it sets stay unset.
        if (GameObject.FindWithTag("StaticController") == null)
            return;
		PlatformSpecificSettings();

        myInput = (MyInput)this.gameObject.GetComponent("MyInput");

        textManager = StaticController.instance.textManager;

        // The spawn arrays are read by RandomEvent, SpawnAllCollectibles, SpawnBird and Intro;
        // Intro indexes three bird spawns directly, so the scene needs at least three.
        hamsterSpawns = GameObject.FindGameObjectsWithTag("FarmHamsterSpawn");
        appleSpawns = GameObject.FindGameObjectsWithTag("AppleSpawn");
        birdSpawns = GameObject.FindGameObjectsWithTag("BirdSpawn");

        // The FarmCamera script is taken from whichever camera is tagged main.
        cameraScript = (FarmCamera)Camera.main.GetComponent("FarmCamera");
        cameraScriptMenu = (FarmCameraMenu)cameraMenu.GetComponent("FarmCameraMenu");
        camTarget = GameObject.Find("CameraTarget");

        introTractor = GameObject.Find("IntroTraktor");
        // The intro tractor stays hidden until Intro shows it; EndIntro hides it again.
        introTractor.SetActive(false);

        StartCoroutine(SetDaytime(true, false));

        farmEventType = FarmEventType.Feed;
        cameraScript.SetClockState(false);

        // Of the three cameras only the menu camera stays enabled; Intro switches to the cinematic
        // one and EndIntro switches back.
        cameraGame.enabled = false;
        cameraCin.enabled = false;

        mc = (MenuController)this.gameObject.GetComponent("MenuController");

        GUITransitionTopRect = new Rect(0, 0, 0, 0);
        GUITransitionBottomRect = new Rect(0, 0, 0, 0);

        // Dictionary.Add throws on a duplicate key, and soundClipList must have at least as many
        // entries as soundStringList or indexing it fails.
        soundDictionary.Clear();
        for(int i = 0; i < soundStringList.Count; i++)
        {
            soundDictionary.Add(soundStringList[i], soundClipList[i]);
        }

        musicScript = (MusicPlayer)musicPlayer.GetComponent("MusicPlayer");

    }

    public virtual void PlayIntroAfterLogin()
    {
        Debug.Log("Has intro been played? " + introPlayed);
        // Starts the intro only once per run, with the curtain closed instantly first so the scene
        // rebuild isn't visible.
        if (introPlayed == false)
        {
            StartCoroutine(GUITransitionClose(0, (int)StaticController.Unscale(StaticController.ScreenWidth()), true));
            StartCoroutine("Intro");
        }
    }

    public virtual IEnumerator OnStart()
    {
        // Progress must be loaded before FindCorrectTier, because the tier is derived from the
        // quests' unlock states.
        LoadLocalData();
        FindCorrectTier();

        System.DateTime dt = new System.DateTime();
        int hr = System.DateTime.Now.Hour;
        int min = System.DateTime.Now.Minute;

        // If Mission mode is enabled, skip Intro scene
        if (introPlayed == false && MissionManager.IsMissionMode() == false && StaticController.instance.eduVersion == false)
        {
            StartCoroutine(GUITransitionClose(0, (int)StaticController.Unscale(StaticController.ScreenWidth()), true));
            StartCoroutine("Intro");
        }
        else
        {
            
            // Waits for the welcome clip to finish before the time is spoken; if sound is off or
            // an instruction is already playing, this returns at once.
            yield return StartCoroutine(PlayInstructionAudio("welcome"));
            // Rounds the minutes to the nearest five: 14:37 gives 37 / 5 = 7.4, rounded to 7, so
            // 35 is spoken; at 14:58 the value is 11.6, rounded to 12, so 60 is passed with the
            // hour unchanged.
            float modMin = Mathf.Round((float)min / 5.0f);
            StartCoroutine(AudioClockString(hr, (int)modMin * 5, false));

            if (musicEnabled)
                musicScript.Play(musicMenu, true, false);
        }

        // Both coin counters start at the player's current zen.
        coinsToPrint = StaticController.instance.GetCurrentZen();
        coinCounter = StaticController.instance.GetCurrentZen();
    }

    public virtual void LoadLocalData()
    {
        // Resets the unlock state on the quest objects already in the list before they are
        // dropped, so those objects don't keep old progress.
        for (int i = 0; i < quest_list.Count; i++)
            quest_list[i].m_unlocked = 0;

        quest_list.Clear();
        // Trophies are switched off here; the saved progress loaded below is what decides their
        // state.
        for (int i = 0; i < trophy_list.Count; i++)
        {
            Trophy temp = (Trophy)trophy_list[i].GetComponent("Trophy");
            temp.Deactivate();
        }
        // The quest, practice, pen and animal data are rebuilt from scratch before the saved
        // values are applied over them.
        PrepareQuests();
        PreparePractice();
        ClearSetupPens();
        SetAnimalData();

        StaticController.instance.SetGuestID("G1");

        // Saved farm data is merged first, so the loads that follow read the merged values.
        PlayerPrefsHandle.MergeSavedFarmData();
        introPlayed = PlayerPrefsHandle.LoadFarmIntro();
        dataPenAmount = PlayerPrefsHandle.LoadFarmPenAmounts(dataPenAmount);
        dataPenLevel = PlayerPrefsHandle.LoadFarmPenLevels(dataPenLevel);

        PlayerPrefsHandle.LoadFarmProgress(quest_list);

        // The saved tutorial stage is overridden to Inactive once the first quest has m_unlocked
        // == 2; quest_list must not be empty here.
        StaticController.tutorialStage = (TutorialStage)PlayerPrefsHandle.LoadFarmTutorial();
        if (quest_list[0].m_unlocked == 2)
            StaticController.tutorialStage = TutorialStage.Inactive;

        // The o'clock setting is loaded only for English; other languages keep the current value.
        if (StaticController.instance.language == "eng")
            oclockMode = PlayerPrefsHandle.LoadFarmOclock();

        // Animal 0 always has at least one pen, which StartMission falls back on when the selected
        // animal has none.
        if (dataPenAmount[0] < 1)
            dataPenAmount[0] = 1;
    }

    public virtual IEnumerator Intro()
    {
        // mc is fetched here if Start has not set it yet.
        if (mc == null)
            mc = (MenuController)this.gameObject.GetComponent("MenuController");

        // The menu GUI is turned off for the whole intro; EndIntro turns it back on.
        mc.GUIEnabled = false;
        mc.currentMenu = MenuType.MainMenu;

        doingIntro = true;
        introStage = 0;
        Transform[] waypoint = new Transform[5];

        // Waits until the curtain is fully closed before the scene is rebuilt behind it.
        yield return StartCoroutine(GUITransitionClose(0, (int)StaticController.Unscale(StaticController.ScreenWidth()), false));
        StartCoroutine(SetDaytime(false, false));

        currentActivity = 0;
        // Intro sets up the first big clock and the bottom-left clock panel for its own display.
        bigClockMode[0] = ClockType.AnalogueToAnalogue;
        guiBarRectLeft = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight()) - 262, 266, 262);
        clockRectAnalogue = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight()) - 256, 256, 256);

        float introMinutes = 0;
        int introStart = 5;
        // With introMinutes 0 and introStart 5, this gives 05:00; the same formula is reused in
        // the lighting loop below.
        current_time_hrs = (int)Mathf.Repeat(introStart + Mathf.Floor(introMinutes / 60f), 24);
        current_time_mins = (int)(introMinutes - (current_time_hrs - introStart) * 60);

        // Get CinematicCamera
        var cinScript = (CinematicCamera)cameraCin.GetComponent("CinematicCamera");
        // The cinematic camera starts from its reset state on every intro, including a replay from
        // the options.
        cinScript.Reset();

        // Tractor prep
        var tractorScript = (Tractor)tractor.GetComponent("Tractor");
        // The gameplay tractor is stopped and hidden; introTractor stands in for it until EndIntro
        // restores it.
        tractorScript.SetMoving(false);
        tractorScript.gameObject.SetActive(false);

        introTractor.SetActive(true);

        gunnart = (GameObject)Instantiate(introGunnart, GameObject.Find("IntroGunnartStart").transform.position, Quaternion.identity);

        var gunnartScript = (IntroGunnart)gunnart.GetComponent("IntroGunnart");

        // Build demo pen
        pen_list.Clear();
        CreatePen(3, 4, 1, 1, 0, 0);
        // The demo pen is drawn with its front visible and its first animal asleep, ready for the
        // feeding scene.
        pen_list[0].HideFront(false);
        pen_list[0].m_animal_list[0].ForceSleepCall(true);

        // Instantiated prefabs get the "(Clone)" suffix, so this finds the zoomer of a created
        // pen; its collider is disabled so it takes no raycast hits during the intro.
        GameObject zoomer = GameObject.Find("PenZoomer(Clone)");
        // Camera goes 15 up and 11 back from the zoomer and looks along (0, -6, 11), i.e. down and
        // forward onto the pen.
        cinScript.SetPosition(zoomer.transform.position + new Vector3(0, 15f, -11f), zoomer.transform.position - (zoomer.transform.position + new Vector3(0, 6f, -11f)));
        zoomer.GetComponent<MeshCollider>().enabled = false;

        // Create birds
        for (int i = 0; i < 3; i++)
        {
            // Birds are made at the first three bird spawns and kept in birdScr so they can fly
            // off later and be destroyed in EndIntro.
            GameObject bird = (GameObject)Instantiate( birdPrefab, birdSpawns[i].transform.position, Quaternion.identity);
            birdScr[i] = (Bird)bird.GetComponent("Bird");
        }

        // From here on the cinematic camera is the one rendering.
        cameraMenu.enabled = false;
        cameraCin.enabled = true;

        // Wait a little before fade in
        yield return new WaitForSeconds(1.5f);
        // The curtain opens only after the one-and-a-half-second pause above.
        yield return StartCoroutine(GUITransitionOpen(0, (int)StaticController.Unscale(StaticController.ScreenWidth())));

        // Start music
        Debug.Log("intro");
        if (musicEnabled)
            musicScript.Play(musicMenu, true, false);

        // Sit gunnart down
        StartCoroutine(NextIntroStage(4f));
        cinScript.SetPanPosition(cinScript.GetPosition() - new Vector3(0, 12, 0), cinScript.GetRotation(), 2);
        waypoint[0] = GameObject.Find("IntroWaypointPen").transform;
        yield return StartCoroutine(gunnartScript.Wander(new Transform[] { waypoint[0] }));
        yield return StartCoroutine(gunnartScript.LookAt(pen_list[0].m_animal_list[0].transform));

        // Blocks the intro until the camera pan started above has finished.
        while (!cinScript.InPosition()) // Wait for camera
            yield return null;

        // Set evening
        Color targetCol = new Color(0.2f, 0.2f, 0.2f);
        float counter = 2f;

        float duration = 2.0f;
        float t = 0;
        while (counter > 0)
        {
            // t grows by deltaTime / 2 each frame and the lerp starts from the current colour, so
            // the light keeps closing in on the target within the two seconds.
            RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, targetCol, t);

            counter -= Time.deltaTime;
            if(t < 1)
                t += Time.deltaTime / duration;

            // Minutes rise at 60 per second, capped at 120: at 90 minutes, Floor(1.5) = 1 gives
            // 06:30, and at the cap the clock reads 07:00.
            introMinutes = Mathf.Min(120f, introMinutes + 60 * Time.deltaTime);
            current_time_hrs = (int)Mathf.Repeat(introStart + Mathf.Floor((introMinutes)/60f), 24);
            current_time_mins = (int)(introMinutes - (current_time_hrs - introStart) * 60);

            yield return null;
        }
        // Switches back to daytime once the evening fade has run its two seconds.
        StartCoroutine(SetDaytime(true, false));

        // Feed fake hamster
        StartCoroutine(gunnartScript.ThrowFood(pen_list[0].m_animal_list[0].transform.position - gunnart.transform.position, pen_list[0]));

        yield return new WaitForSeconds(4f);

        // Drop tractor
        waypoint[0] = GameObject.Find("IntroWaypointCorner").transform;
        waypoint[1] = GameObject.Find("IntroWaypointBoard").transform;
        yield return StartCoroutine(gunnartScript.Wander(new Transform[] { waypoint[0], waypoint[1] }));

        // Every bird still held in birdScr is told to fly off.
        for (int i = 0; i < 3; i++)
            if (birdScr[i] != null)
                StartCoroutine(birdScr[i].FlyOff(true));

        yield return StartCoroutine(gunnartScript.LookAt(GameObject.Find("messageboard").transform));
        gunnartScript.Think();

        StartCoroutine(NextIntroStage(4f));
        cinScript.SetPanPosition(cinScript.GetPosition() + new Vector3(-5, 0, 8), cinScript.GetRotation(), 3);

        while (!cinScript.InPosition()) // Wait for camera
            yield return null;

        // After the pan toward the board, a second pan closes in on gunnart himself.
        cinScript.SetPanPosition(gunnart.transform.position + new Vector3(1, 5, -6), cinScript.GetRotation(), 15);

        while (!cinScript.InPosition()) // Wait for camera
            yield return null;

        // Music fades out while gunnart speaks and fades back in once his second line is done.
        StartCoroutine(musicScript.FadeOut(false));
        gunnartScript.SetState("idle");
        yield return StartCoroutine(gunnartScript.LookAt(cinScript.transform));
        gunnartScript.Chat();

        // Gunnart talks about mission
        yield return StartCoroutine(PlayRegularAudio("intro_1", true));

        gunnartScript.SetState("idle");
        yield return new WaitForSeconds(0.5f);
        waypoint[0] = GameObject.Find("IntroWaypointDoor").transform;
        StartCoroutine(gunnartScript.Wander(new Transform[] { waypoint[0] }));

        // The pan target is set again every frame until gunnart reaches the door, so the camera
        // keeps following him.
        while(!gunnartScript.GetInPosition())
        {
            cinScript.SetPanPosition(waypoint[0].position + new Vector3(-4, 6, -11), cinScript.GetRotation(), 5);
            yield return null;
        }

        yield return StartCoroutine(gunnartScript.LookAt(cinScript.transform));
        gunnartScript.Chat();

        yield return StartCoroutine(PlayRegularAudio("intro_2", true));

        gunnartScript.SetState("idle");
        StartCoroutine(musicScript.FadeIn());
        StartCoroutine(NextIntroStage(15f));

        cinScript.SetPanPosition(cinScript.GetPosition() + new Vector3(0, 15f, -30), cinScript.GetRotation(), 5);
        while (!cinScript.InPosition()) // Wait for camera
            yield return null;

        // EndIntro is started rather than awaited, so Intro itself finishes here.
        StartCoroutine(EndIntro());
    }

    public virtual IEnumerator EndIntro()
    {
        // Stops anything still playing on the controller's audio source, including a spoken intro
        // line.
        GetComponent<AudioSource>().Stop();
        tutorialSoundPlaying = false;
        // The curtain closes before teardown so the demo scene is never seen disappearing.
        yield return StartCoroutine(GUITransitionClose(0, (int)StaticController.Unscale(StaticController.ScreenWidth()), false));

        var tractorScript = (Tractor)tractor.GetComponent("Tractor");

        mc.InitMenuAnimation();
        mc.DownloadData();

        cameraMenu.enabled = true;
        cameraCin.enabled = false;

        // The gameplay tractor comes back from its reset state and starts moving again.
        tractorScript.gameObject.SetActive(true);
        tractorScript.Reset();
        tractorScript.SetMoving(true);

        Destroy(gunnart);
        introTractor.SetActive(false);

        // Remove demo pen
        for (int i = 0; i < pen_list.Count; i++)
        {
            Pen tempPen = pen_list[i];
            tempPen.DeleteMe();
        }
        pen_list.Clear();
        feed_times.Clear();
        // Reset foodspawns
        for (int i = 0; i < usedFoodSpawns.Length; i++)
            usedFoodSpawns[i] = false;

        // Remove birds
        for (int i = 0; i < 3; i++)
            if (birdScr[i] != null)
                Destroy(birdScr[i].gameObject);

        // doingIntro is cleared before daytime is set again, and the GUI comes back only after the
        // curtain has opened.
        doingIntro = false;
        StartCoroutine(SetDaytime(true, false));
        yield return new WaitForSeconds(0.8f);

        yield return StartCoroutine(GUITransitionOpen(0, (int)StaticController.Unscale(StaticController.ScreenWidth())));
        mc.GUIEnabled = true;
        introPlayed = true;
        // The flag is saved as 1 and reported, so later starts skip the intro unless it is
        // replayed from the options.
        PlayerPrefsHandle.SaveFarmData("Intro", 1);
        GameDataManager.FarmStoryProgressUpdate(introPlayed);

    }

    // Plays a sound from the sound list; tutorial sounds mark tutorialSoundPlaying while they last
    public virtual IEnumerator PlayRegularAudio(string type, bool tut = false)
    {
        AudioClip clip = null;
        // With sound off or an unknown key, nothing plays and neither flag is touched.
        if (!soundEnabled || !soundDictionary.TryGetValue(type, out clip))
            yield break;

        // A new regular sound stops the audio source first, which cuts off every clip playing on
        // it, not just the previous regular one.
        if (regularSoundPlaying)
            GetComponent<AudioSource>().Stop();

        soundRegularCurrent = clip;
        regularSoundPlaying = true;
        if (tut)
            tutorialSoundPlaying = true;

        GetComponent<AudioSource>().PlayOneShot(soundRegularCurrent);
        yield return new WaitForSeconds(clip.length);

        // The flag is cleared only if no newer call has replaced soundRegularCurrent in the
        // meantime.
        if (soundRegularCurrent == clip)
            regularSoundPlaying = false;
        if (tut)
            tutorialSoundPlaying = false;
    }

    // Plays a spoken instruction, one at a time; waits until it has been said
    public virtual IEnumerator PlayInstructionAudio(string type)
    {
        AudioClip clip = null;
        // A second request while an instruction plays is dropped, not queued.
        if (!soundEnabled || instructionAudioPlaying || !soundDictionary.TryGetValue(type, out clip))
            yield break;

        instructionAudioPlaying = true;
        GetComponent<AudioSource>().PlayOneShot(clip);
        // The flag stays up for the clip's length, which is what blocks overlapping instructions.
        yield return new WaitForSeconds(clip.length);
        instructionAudioPlaying = false;
    }

    // Curtain: the top and bottom halves close over the area from x to x + w
    public virtual IEnumerator GUITransitionClose(int x, int w, bool instant)
    {
        // Each curtain half covers half the unscaled screen height; on a 768-high screen, half is
        // 384.
        float half = StaticController.Unscale(StaticController.ScreenHeight()) / 2;
        // Starts from the current top height, so a close that follows a partly finished open
        // carries on from there; instant starts fully closed.
        float covered = instant ? half : Mathf.Min(GUITransitionTopRect.height, half);

        // GUITransitionState is 1 while a curtain moves, 2 when closed and 0 when open.
        GUITransitionState = 1;
        while (covered < half)
        {
            // Speed is three halves per second: with half = 384, 1152 units per second, so a full
            // close takes one third of a second.
            covered = Mathf.MoveTowards(covered, half, half * 3 * Time.deltaTime);
            GUITransitionTopRect = new Rect(x, 0, w, covered);
            GUITransitionBottomRect = new Rect(x, half * 2 - covered, w, covered);
            yield return null;
        }

        // The final rects are set exactly, so the halves meet even if the last step fell short of
        // half.
        GUITransitionTopRect = new Rect(x, 0, w, half);
        GUITransitionBottomRect = new Rect(x, half, w, half);
        GUITransitionState = 2;
    }

    public virtual IEnumerator GUITransitionOpen(int x, int w)
    {
        float half = StaticController.Unscale(StaticController.ScreenHeight()) / 2;
        float covered = Mathf.Min(GUITransitionTopRect.height, half);

        // If the curtain is already open, the state is not set to moving; it goes straight to the
        // final open values below.
        if (covered > 0)
            GUITransitionState = 1;
        while (covered > 0)
        {
            covered = Mathf.MoveTowards(covered, 0, half * 3 * Time.deltaTime);
            GUITransitionTopRect = new Rect(x, 0, w, covered);
            GUITransitionBottomRect = new Rect(x, half * 2 - covered, w, covered);
            yield return null;
        }

        GUITransitionTopRect = new Rect(x, 0, w, 0);
        // When open, the bottom half sits at the bottom edge with zero height.
        GUITransitionBottomRect = new Rect(x, half * 2, w, 0);
        GUITransitionState = 0;
    }

    public virtual void AddZen(int val)
    {
        // Goes straight to the saved zen total, unlike AddTempZen.
        GameDataManager.ModZen(val);
    }

    // Zen picked up during a round, banked by RemoveSceneStuff
    public virtual void AddTempZen(int val)
    {
        collectedZenThisRound += val;
    }

    public virtual void SpawnCoins(int amount, Vector3 pos, int val, int type)
    {
        for (int i = 0; i < amount; i++)
        {
            Vector3 spawnPos = pos;
            // A single coin lands exactly at pos; several coins are scattered up to one unit
            // either way on x and z.
            if (amount > 1)
                spawnPos += new Vector3(Random.Range(-1.0f, 1.0f), 0, Random.Range(-1.0f, 1.0f));

            // type indexes coinPrefab, which has two entries, so it must be 0 or 1.
            GameObject coin = (GameObject)Instantiate(coinPrefab[type], spawnPos, Quaternion.identity);
            RewardCoin coinScr = (RewardCoin)coin.GetComponent("RewardCoin");
            coinScr.value = val;
            coinScr.controller = this;
            // Coins are kept in coinList so they can be found again after spawning.
            coinList.Add(coin);
        }
    }

    // Big X for a wrong answer, flies to its place on the bar (or the lives when practicing)
    public virtual void CreateErrorX()
    {
        // Beyond three mistakes no X is shown; the code indexes mistakes - 1, so mistakes is
        // expected to be incremented to 1 to 3 before this call.
        if (mistakes > 3)
            return;

        StartCoroutine(PlayRegularAudio("Fail"));

        if (!practicing)
        {
            // Outside practice, the X heads for the bar spot at the current correct count; the
            // second and third X on that spot are drawn 36 lower.
            xFinalPos[mistakes - 1] = xSpotsOnBar[correctAnswers];
            if (mistakes > 1)
                xFinalPos[mistakes - 1].y = xFinalPos[mistakes - 1].y + 36;
        }
        else
        {
            // In practice mode only the first two targets are set, at the right edge; the third X
            // never flies, because UpdateXpos stops after shrinking when i > 1.
            xFinalPos[0] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 36, 3);
            xFinalPos[1] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 36, 39);
        }

        // Only one X animates at a time: the running animation is stopped by name, and the flags
        // for the first two Xs are lowered before the new one starts.
        StopCoroutine("UpdateXpos");

        for (int i = 0; i < 2; i++)
            if (didWrong[i])
                didWrong[i] = false;

        // Started by name so the StopCoroutine("UpdateXpos") above can find it.
        StartCoroutine("UpdateXpos", mistakes - 1);

        didWrong[mistakes - 1] = true;
    }

    public virtual IEnumerator UpdateXpos(int i)
    {
        // Starts centred near the top tenth of the screen; (width / 4) * 10 is integer arithmetic,
        // so the offset is a multiple of 10.
        xDidWrong = new Vector2((StaticController.Unscale(StaticController.ScreenWidth()) / 2) - ((minigameXlife.width / 4) * 10), (StaticController.Unscale(StaticController.ScreenHeight()) / 10) - ((minigameXlife.height / 4) * 10));
        Vector2 xScaleSmall = new Vector2(171, 171);

        // The X starts at half the texture's size and eases toward 171 x 171 at rate 20, staying
        // centred while it shrinks.
        xScale = new Vector2(minigameXlife.width / 2, minigameXlife.height / 2);
        xAnimColor.a = 1.0f;

        while (Vector2.Distance(xScale, xScaleSmall) > 0.1f)
        {
            xScale = Vector2.Lerp(xScale, xScaleSmall, Time.deltaTime * 20);
            xDidWrong = new Vector2((StaticController.Unscale(StaticController.ScreenWidth()) / 2) - (xScale.x / 2), (StaticController.Unscale(StaticController.ScreenHeight()) / 10) - (xScale.y / 2));
            yield return null;
        }

        // The X holds still for half a second before moving.
        yield return new WaitForSeconds(0.5f);

        // The third mistake's X ends here, after shrinking; it has no spot to fly to.
        if (i > 1)
        {
            didWrong[i] = false;
            yield break;
        }

        // Flies to its target while growing back to half texture size; the alpha drops 0.015 per
        // frame, so the fade depends on frame rate.
        while (Vector2.Distance(xDidWrong, xFinalPos[i]) > 0.1f)
        {
            xDidWrong = Vector2.Lerp(xDidWrong, xFinalPos[i], Time.deltaTime * 10);
            xScale = Vector2.Lerp(xScale, new Vector2(minigameXlife.width / 2, minigameXlife.height / 2), Time.deltaTime * 10);
            xAnimColor.a -= 0.015f;
            yield return null;
        }

        didWrong[i] = false;
    }

    // Week of the progression chart that holds the latest unlocked day; the message board shows that week
    public virtual int FindCorrectTier()
    {
        // Integer division puts quest indices 0 to 6 in tier 0 and 7 to 13 in tier 1; the last
        // unlocked quest in list order wins, so the highest unlocked index 9 gives tier 1.
        int tier = 0;
        for (int i = 0; i < quest_list.Count; i++)
        {
            if (quest_list[i].m_unlocked > 0)
                tier = i / 7;
        }

        // The lite version only has the first week
        if (StaticController.instance.liteVersion)
            tier = 0;

        // Renderer.materials returns an array copy, so the slot is changed in the copy and the
        // array is assigned back; boardMaterial has 10 entries, so the tier must be under 10.
        Renderer re = GameObject.Find("messageboard").GetComponent(typeof(Renderer)) as Renderer;
        Material[] m = re.materials;
        m[1] = boardMaterial[tier];
        re.materials = m;

        return tier;
    }

    // After a correct clock a hamster or an apple may pop up to be clicked for coins
    public virtual void RandomEvent()
    {
        // Random.Range with ints excludes the maximum, so 0 to 3: a hamster in a quarter of calls,
        // an apple in another quarter, and nothing in the rest.
        switch (Random.Range(0, 4))
        {
            case 0:
                // A collectible is added only when none of its tag exists, so at most one hamster
                // and one apple are out at a time.
                if (hamsterSpawns.Length > 0 && GameObject.FindWithTag("FarmHamster") == null)
                    Instantiate(farmHamster, hamsterSpawns[Random.Range(0, hamsterSpawns.Length)].transform.position, Quaternion.identity);
                break;
            case 1:
                if (appleSpawns.Length > 0 && GameObject.FindWithTag("Apple") == null)
                    Instantiate(farmApple, appleSpawns[Random.Range(0, appleSpawns.Length)].transform.position, Quaternion.identity);
                break;
            default:
                break;
        }
    }

    public virtual void SpawnAllCollectibles()
    {
        // Puts one hamster and one apple on every spawn point, without checking for ones already
        // there.
        for (int i = 0; i < hamsterSpawns.Length; i++)
            Instantiate(farmHamster, hamsterSpawns[i].transform.position, Quaternion.identity);

        for (int i = 0; i < appleSpawns.Length; i++)
            Instantiate(farmApple, appleSpawns[i].transform.position, Quaternion.identity);
    }

    // Whether the schedule shows the target time as a small clock
    public virtual bool ShowHelpClock()
    {
        return showClockGfx;
    }

    // The animals of the pen make their noise now and then during a round
    public virtual void AnimalNoise()
    {
        // The clip key is built from the animal type plus one: type 0 plays "animal_noise1".
        if (sceneStarted && currentPen != null && currentPen.m_animal_list.Count > 0)
            StartCoroutine(PlayRegularAudio("animal_noise" + (currentPen.GetAnimalType() + 1).ToString()));

        // The method schedules itself again whether or not a noise played, so once started it
        // keeps running every 10 to 20 seconds.
        Invoke("AnimalNoise", Random.Range(10.0f, 20.0f));
    }

    public virtual void SpawnBird()
    {
        if (sceneStarted && birdSpawns.Length > 0)
            Instantiate(birdPrefab, birdSpawns[Random.Range(0, birdSpawns.Length)].transform.position, Quaternion.identity);

        // Integer Random.Range gives whole seconds from 15 to 29, and the method reschedules
        // itself the same way as AnimalNoise.
        Invoke("SpawnBird", Random.Range(15, 30));
    }

    // Free practice clock: analogue, digital or both, shows and tells the time that is set
    public virtual void PracticeClock()
    {
        int scrW = (int)StaticController.Unscale(StaticController.ScreenWidth());
        int scrH = (int)StaticController.Unscale(StaticController.ScreenHeight());
        Vector2 clockCheckpointSize = new Vector2(140, 80);

        // On low-end devices the background is tiled; scrW / 256 is integer division, so the
        // texture repeats once per full 256 pixels.
        if (StaticController.instance.deviceQuality == DeviceQuality.LowEnd) GUI.DrawTextureWithTexCoords(new Rect(0, 0, scrW, scrH),
            practiceBGTex, new Rect(0, 0, scrW / 256, scrH / 256));

        // Derives the time from the hand angle: angle 1710 gives 1800 / 6 = 300 minutes, so h = 5
        // and m = 0; hours wrap after 24 via Repeat.
        int totalMins = Mathf.RoundToInt((editClockTilt + 90) / 6);
        int h = (int)Mathf.Repeat(Mathf.Floor(totalMins / 60f), 24);
        int m = (int)Mathf.Repeat(totalMins, 60);
        bool timeChanged = false;

        // With both clocks shown (clockDisplay 2), the analogue clock sits at a quarter of the
        // width and the digital one at three quarters; otherwise each is centred.
        float analogueCenter = (clockDisplay == 2) ? scrW * 0.25f : scrW * 0.5f;
        float digitalCenter = (clockDisplay == 2) ? scrW * 0.75f : scrW * 0.5f;

        // Day and night symbols
        float r = -6 + Mathf.PingPong(Time.time * 8, 12);
        r = StaticController.Rescale(r);

        Rect iPosition = new Rect(scrW / 2 - 192 - 128 + moonPos * .5f, moonPos, 192, 192);
        iPosition = StaticController.ScaleRect(iPosition, (int)-(moonPos * .5f));
        // Each rotation is followed by the inverse one so the GUI matrix is back to normal for the
        // next draw.
        GUIUtility.RotateAroundPivot(r, new Vector2(StaticController.Rescale(iPosition.center.x), StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff()));
        GUI.DrawTexture(iPosition, guiMoon);
        GUIUtility.RotateAroundPivot(-r, new Vector2(StaticController.Rescale(iPosition.center.x), StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff()));

        iPosition = new Rect(scrW / 2 + 128 - sunPos * .5f, sunPos, 192, 192);
        iPosition = StaticController.ScaleRect(iPosition, (int)-(sunPos * .5f));
        GUIUtility.RotateAroundPivot(r, new Vector2(StaticController.Rescale(iPosition.center.x), StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff()));
        GUI.DrawTexture(iPosition, guiSun);
        GUIUtility.RotateAroundPivot(-r, new Vector2(StaticController.Rescale(iPosition.center.x), StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff()));

        // PM/AM icons
        if (StaticController.instance.language == "eng")
        {
            // In English the AM and PM icons are placed by clockDisplay and slide with their pos
            // values.
            if (clockDisplay == 2) iPosition = new Rect(scrW * .25f - 192 - 184 + pmPos * .9f + scrW / 2, 324 - pmPos, 192, 192);
            else iPosition = new Rect(scrW * .5f + 184 - (pmPos * .9f), 324 - pmPos, 192, 192);
            iPosition = StaticController.ScaleRect(iPosition, (int)-(pmPos * .5f));
            GUIUtility.RotateAroundPivot(r, new Vector2(StaticController.Rescale(iPosition.center.x), StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff()));
            GUI.DrawTexture(iPosition, guiPm);
            GUIUtility.RotateAroundPivot(-r, new Vector2(StaticController.Rescale(iPosition.center.x), StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff()));

            if (clockDisplay == 2) iPosition = new Rect(scrW * .25f + 184 - (amPos * .9f), 324 - amPos, 192, 192);
            else iPosition = new Rect(scrW * .5f + 184 - (amPos * .9f), 324 - amPos, 192, 192);
            iPosition = StaticController.ScaleRect(iPosition, (int)-(amPos * .5f));
            GUIUtility.RotateAroundPivot(r, new Vector2(StaticController.Rescale(iPosition.center.x), StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff()));
            GUI.DrawTexture(iPosition, guiAm);
            GUIUtility.RotateAroundPivot(-r, new Vector2(StaticController.Rescale(iPosition.center.x), StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff()));
        }

        // Analogue clock
        if (clockDisplay != 1)
        {
            Rect clockPos = new Rect(analogueCenter - 256, scrH / 2 - 384, 512, 512);
            clockPos = StaticController.ScaleRect(clockPos, (int)-cSize);
            // Night face (index 0) before 06:00 or from 21:00, day face otherwise.
            GUI.DrawTexture(clockPos, guiClockAnalogue[h < timeMorning || h >= timeEvening ? 0 : 1]);

            // Layout uses an unscaled 768-high space; cval turns the clock centre into screen
            // pixels for the rotation pivot.
            float cval = StaticController.ScreenHeight() / 768f;
            Vector2 clockMainPos = clockPos.center;
            float cw = clockPos.width / 4;
            float ch = 32f;

            // The wiggle coroutine is started only when it isn't already running.
            if (!pointerWiggling) StartCoroutine(ClockPointerWiggle());
            // On release the hand snaps to 30 degrees, i.e. five minutes: angle 100 gives
            // Round(3.33) = 3, so 90 degrees, 180 / 6 = 30 minutes past.
            if (myInput.GetReleased() && holdingPointer)
            {
                holdingPointer = false;
                editClockTilt = Mathf.RoundToInt(editClockTilt / 30) * 30;
                totalMins = Mathf.RoundToInt((editClockTilt + 90) / 6);
                h = (int)Mathf.Repeat(Mathf.Floor(totalMins / 60f), 24);
                m = (int)Mathf.Repeat(totalMins, 60);

                // The digital clock follows the hands
                hTimeScroll.m_position.y = h * clockCheckpointSize.y + clockCheckpointSize.y * 24;
                hTimeScroll.m_setPosition = hTimeScroll.m_position.y;
                timeScroll.m_position.y = (m / 5) * clockCheckpointSize.y + clockCheckpointSize.y * 12;
                timeScroll.m_setPosition = timeScroll.m_position.y;
                hTimeScroll.StopScrollVelocity();
                timeScroll.StopScrollVelocity();
                timeChanged = true;
            }
            if (holdingPointer)
            {
                // Angle in degrees from the clock centre to the pointer, in the same convention as
                // editClockTilt.
                float angle = Mathf.Atan2(Event.current.mousePosition.y - clockMainPos.y, Event.current.mousePosition.x - clockMainPos.x) * 180 / 3.1415927f;
                // The hand moves only on Repaint, so it is updated once per frame rather than once
                // per GUI event.
                if (Event.current.type == EventType.Repaint)
                    editClockTilt = MoveTowardsAngle(editClockTilt, angle);
            }
            // The hour hand turns at a twelfth of the minute hand's speed: at 03:00 the angle is
            // 990, so 82.5 + 7 - 90 = -0.5, which is about pointing at three.
            float residual = editClockTilt / 12 + 7 - 90;

            // Clock pointers
            GUIUtility.RotateAroundPivot(editClockTilt, new Vector2(clockMainPos.x * cval, clockMainPos.y * cval + StaticController.LetterBoxHeightDiff()));
            // The hand's size follows pointerMarkerSize, and it is drawn at a fixed larger size
            // while held.
            Rect cP = new Rect(clockMainPos.x, clockMainPos.y - ch / 2 * pointerMarkerSize, cw * 1.3f * (1 + ((pointerMarkerSize - 1) / 2)), ch * pointerMarkerSize);
            if (holdingPointer) cP = new Rect(clockMainPos.x, clockMainPos.y - ch, cw * 1.3f + ch * 2, ch * 2);
            GUI.DrawTexture(cP, guiClockMinuterBig, ScaleMode.StretchToFill, true);

            // The grab area is the hand's rect extended 64 above and 64 below, tested while the
            // hand's rotation is still applied.
            if (myInput.GetDown())
            {
                Rect bounds = cP;
                bounds.y -= 64;
                bounds.height += 64 + 64;
                if (bounds.Contains(Event.current.mousePosition)) holdingPointer = true;
            }

            GUIUtility.RotateAroundPivot(-editClockTilt, new Vector2(clockMainPos.x * cval, clockMainPos.y * cval + StaticController.LetterBoxHeightDiff()));
            GUIUtility.RotateAroundPivot(residual, new Vector2(clockMainPos.x * cval, clockMainPos.y * cval + StaticController.LetterBoxHeightDiff()));
            GUI.DrawTexture(new Rect(clockMainPos.x, clockMainPos.y - ch / 2, cw, ch), guiClockHoursBig, ScaleMode.StretchToFill, true);
            GUIUtility.RotateAroundPivot(-residual, new Vector2(clockMainPos.x * cval, clockMainPos.y * cval + StaticController.LetterBoxHeightDiff()));
            GUI.DrawTexture(new Rect(clockMainPos.x - ch / 2, clockMainPos.y - ch / 2, ch, ch), guiClockMiddle, ScaleMode.StretchToFill, true);
        }

        // Digital clock
        if (clockDisplay != 0)
        {
            Rect clockPos = new Rect(digitalCenter - 256, scrH / 2 - 384, 512, 512);
            clockPos = StaticController.ScaleRect(clockPos, (int)-cSize);
            GUI.DrawTexture(clockPos, guiClockDigital[h < timeMorning || h >= timeEvening ? 0 : 1]);

            // The colon sits in the middle of the face; the minute roller is placed to its right
            // and the hour roller to its left.
            Rect clockLabelPos = new Rect(clockPos.center.x - clockPos.width / 2, clockPos.center.y - (clockPos.height / 4), clockPos.width, clockPos.height / 2);
            GUI.Label(clockLabelPos, ":", GUI.skin.GetStyle("largeDigitalClockTextLabel"));

            Rect scrolRect = new Rect(clockLabelPos.center.x, clockLabelPos.y + (clockLabelPos.height * 0.05f), clockLabelPos.width / 4 + 20, clockLabelPos.height * 0.9f);
            // Padding above and below, so the first and last labels can still scroll into the
            // centre.
            int hiddenAmountHeight = (int)((clockLabelPos.height - clockCheckpointSize.y) / 2);

            timeScroll.SetRect(scrolRect);
            timeScroll.SetCheckPoints((int)clockCheckpointSize.y);
            timeScroll.m_repeating = true;
            timeScroll.m_segmentSize = (int)(clockCheckpointSize.y * 12);
            // Content is three copies of the 12 five-minute labels (3 * 960) plus padding;
            // repeating scroll with a 960 segment lets it wrap.
            int amount = (int)(3 * (clockCheckpointSize.y * 12) + (hiddenAmountHeight * 2));
            timeScroll.m_position = GUI.BeginScrollView(scrolRect, timeScroll.m_position, new Rect(0, 0, scrolRect.width - 20, amount));
            int cPass = 0;
            // 36 labels, 00 to 55 three times; cPass starts again at each block.
            for (int i = 0; i < 3 * 12; i++)
            {
                if (i == 12 || i == 24) cPass = 0;
                string digMins = (cPass * 5).ToString();
                if (digMins.Length < 2) digMins = "0" + (cPass * 5).ToString();
                GUI.Label(new Rect(0, clockCheckpointSize.y * i + hiddenAmountHeight - 12, clockCheckpointSize.x, clockCheckpointSize.y), digMins, GUI.skin.GetStyle("largeDigitalClockTextLabel"));
                cPass++;
            }
            GUI.EndScrollView();

            Rect clockHourPos = new Rect(clockLabelPos.center.x - clockLabelPos.width / 4, clockLabelPos.y + (clockLabelPos.height * 0.05f), clockLabelPos.width / 4 + 20, clockLabelPos.height * 0.9f);
            hTimeScroll.SetRect(clockHourPos);
            hTimeScroll.SetCheckPoints((int)clockCheckpointSize.y);
            hTimeScroll.m_repeating = true;
            hTimeScroll.m_segmentSize = (int)(clockCheckpointSize.y * 24);
            amount = (int)(3 * (clockCheckpointSize.y * 24) + (hiddenAmountHeight * 2));
            hTimeScroll.m_position = GUI.BeginScrollView(clockHourPos, hTimeScroll.m_position, new Rect(0, 0, clockHourPos.width - 20, amount));
            cPass = 0;
            for (int i = 0; i < 3 * 24; i++)
            {
                // Swedish shows 00 to 23 three times; English starts again at 1 after each 12, and
                // its "00" label is shown as 12, so hours run 12, 01 to 12, 01, and so on.
                if (StaticController.instance.language == "swe")
                {
                    if (i == 24 || i == 24 * 2) cPass = 0;
                }
                else if (StaticController.instance.language == "eng")
                {
                    if (i == 13 || i == 25 || i == 37 || i == 49 || i == 61) cPass = 1;
                }

                string digHours = cPass.ToString();
                if (digHours.Length < 2) digHours = "0" + cPass.ToString();
                if (StaticController.instance.language == "eng" && digHours == "00") digHours = "12";
                GUI.Label(new Rect(0, clockCheckpointSize.y * i + hiddenAmountHeight - 12, clockCheckpointSize.x, clockCheckpointSize.y), digHours, GUI.skin.GetStyle("largeDigitalClockTextLabel"));
                cPass++;
            }
            GUI.EndScrollView();

            // The hands follow the digital clock once both rollers have stopped
            bool rollersStill = hTimeScroll.GetScrollVelocity() == 0 && timeScroll.GetScrollVelocity() == 0 && !hTimeScroll.GetHeld() && !timeScroll.GetHeld()
                && Mathf.Abs(hTimeScroll.m_position.y - hTimeScroll.m_setPosition) < clockCheckpointSize.y / 2
                && Mathf.Abs(timeScroll.m_position.y - timeScroll.m_setPosition) < clockCheckpointSize.y / 2;
            if (rollersStill && !holdingPointer)
            {
                // Snap positions become a time: 2320 / 80 = 29, wrapped to 5 hours; 1440 / 80 =
                // 18, wrapped to 6 steps, so 30 minutes.
                int dh = (int)Mathf.Repeat(Mathf.Round(hTimeScroll.m_setPosition / clockCheckpointSize.y), 24);
                int dm = (int)Mathf.Repeat(Mathf.Round(timeScroll.m_setPosition / clockCheckpointSize.y), 12) * 5;
                if (dh != h || dm != m)
                {
                    h = dh;
                    m = dm;
                    // The angle is rebuilt from the time, the inverse of the minutes = (angle +
                    // 90) / 6 mapping: 05:30 gives 330 * 6 - 90 = 1890.
                    editClockTilt = (h * 60 + m) * 6 - 90;
                    timeChanged = true;
                }
            }

            // The roller frame is drawn over the scroll views, in the day or night version.
            GUI.DrawTexture(new Rect(clockPos.x, clockPos.y, clockPos.width, clockPos.height), digitalRoller[h < timeMorning || h >= timeEvening ? 0 : 1], ScaleMode.StretchToFill, true);
        }

        // Day/night and am/pm icons follow the time
        if (!guiDaytime && h >= timeMorning && h < timeEvening)
        {
            StopCoroutine("ChangeDayIcon");
            StartCoroutine("ChangeDayIcon", true);
        }
        else if (guiDaytime && (h < timeMorning || h >= timeEvening))
        {
            StopCoroutine("ChangeDayIcon");
            StartCoroutine("ChangeDayIcon", false);
        }
        if (StaticController.instance.language == "eng")
        {
            if (!guiAM && h >= timeAM && h < timePM)
            {
                StopCoroutine("ChangeEnglishIcon");
                StartCoroutine("ChangeEnglishIcon", true);
            }
            else if (guiAM && (h < timeAM || h >= timePM))
            {
                StopCoroutine("ChangeEnglishIcon");
                StartCoroutine("ChangeEnglishIcon", false);
            }
        }

        // The line of text is rebuilt only when the time changed by a snap or the rollers
        // settling; otherwise the earlier text stays.
        if (timeChanged)
            practiceTimeString = textManager.GetText("FARM_CLOCK_PRACTICE_INFO") + " " + ClockString(h, m);

        // Time as text
        Rect textRect = new Rect(scrW / 2 - 320, scrH - 240, 640, 64);
        GUI.Label(textRect, string.Empty, obranorGuiSkin.GetStyle("updatedBlueBoxSlice"));
        GUI.Label(StaticController.ScaleRect(textRect, -8), practiceTimeString, GUI.skin.GetStyle("mediumWhiteTextLabel"));

        // Analogue, digital, both, and tell the time
        Texture2D[] displayIcons = { SymbolAssets.SymbolClockPracticeAnalogue(), SymbolAssets.SymbolClockPracticeDigital(), SymbolAssets.SymbolClockPracticeCombined() };
        // Buttons 0 to 2 choose analogue, digital or both (clockDisplay 0, 1, 2) and are
        // highlighted when active; button 3 speaks the time.
        for (int i = 0; i < 4; i++)
        {
            Rect buttonRect = new Rect(scrW / 2 - 208 + i * 112, scrH - 152, 96, 96);
            if (StaticController.iPhoneCheck)
                buttonRect = StaticController.RescaleButton(buttonRect, AnchorPoint.BottomCenter);

            string style = (i < 3 && clockDisplay == i) ? "updatedYellowButtonSlice" : "updatedGreenButtonSharpSlice";
            // Clicks are ignored while the hand is being dragged.
            if (GUI.Button(buttonRect, string.Empty, obranorGuiSkin.GetStyle(style)) && !holdingPointer)
            {
                StartCoroutine(PlayRegularAudio("buttonPress", false));
                if (i < 3)
                {
                    clockDisplay = i;
                }
                else
                {
                    StartCoroutine(AudioClockString(h, m, false));
                }
            }
            buttonRect = StaticController.ScaleRect(buttonRect, -8);
            GUI.DrawTexture(buttonRect, i < 3 ? displayIcons[i] : SymbolAssets.SymbolClockPracticeTellTime(), ScaleMode.StretchToFill);
        }

        // Back to the practice menu
        Rect backButton = new Rect(12f, 12f, 64f, 64f);
        // The back button is drawn with obranorGuiSkin; guiSkin is restored after the button.
        GUI.skin = obranorGuiSkin;
        if (StaticController.iPhoneCheck)
            backButton = StaticController.RescaleButton(backButton, AnchorPoint.TopLeft);

        if (GUI.Button(backButton, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")))
        {
            StartCoroutine(PlayRegularAudio("buttonPress", false));
            holdingPointer = false;
            TogglePracticeClock(false, 0, 0);
        }
        GUI.skin = guiSkin;
        backButton = StaticController.ScaleRect(backButton, -8);
        backButton.y -= 4;
        GUI.DrawTexture(backButton, SymbolAssets.SymbolBack(), ScaleMode.StretchToFill);
    }

    public virtual void DoMissionResults(int windowID)
    {
        // When MissionManager.DoMissionResults returns true, the results window closes and the
        // next mission is selected.
        if (MissionManager.DoMissionResults(windowID, textManager, obranorGuiSkin))
        {
            StartCoroutine(PlayRegularAudio("buttonPress", false));
            showMissionResults = false;

            // No missions left: back to the main menu
            if (!MissionManager.HaveMoreMissions())
            {
                mc.GUIEnabled = true;
                mc.InitMenuAnimation();
                mc.DownloadData();
            }
            MissionManager.NextMission();
        }
    }

    // Small clock in the main menu showing the real time
    public virtual void DrawMenuClock(int hrs, int mins, int secs)
    {
        GUI.DrawTexture(guiBarRectLeft, guiBarLeft, ScaleMode.StretchToFill);
        GUI.DrawTexture(clockRectAnalogue, guiClockAnalogue[(hrs < timeMorning || hrs >= timeEvening) ? 0 : 1], ScaleMode.StretchToFill);

        float multiplier = StaticController.ScreenHeight() / 768f;
        Vector2 clockcenter = clockRectAnalogue.center;
        float clockWidth = clockRectAnalogue.width / 4;

        // 30 degrees per hour plus half a degree per minute, and 6 per minute plus a tenth per
        // second; -90 because angle 0 points right. At 3:30:00 the hour hand is at 15 and the
        // minute hand at 90 (pointing down).
        float rot = hrs * 30 + mins / 2f - 90;
        float rot2 = mins * 6 + secs / 10f - 90;

        GUIUtility.RotateAroundPivot(rot2, new Vector2(clockcenter.x * multiplier, clockcenter.y * multiplier + StaticController.LetterBoxHeightDiff()));
        GUI.DrawTexture(new Rect(clockcenter.x, clockcenter.y - 8, clockWidth, 16), guiClockMinuter, ScaleMode.StretchToFill, true);
        GUIUtility.RotateAroundPivot(-rot2, new Vector2(clockcenter.x * multiplier, clockcenter.y * multiplier + StaticController.LetterBoxHeightDiff()));
        GUIUtility.RotateAroundPivot(rot, new Vector2(clockcenter.x * multiplier, clockcenter.y * multiplier + StaticController.LetterBoxHeightDiff()));
        GUI.DrawTexture(new Rect(clockcenter.x, clockcenter.y - 8, clockWidth * 0.75f, 16), guiClockHours, ScaleMode.StretchToFill, true);
        GUIUtility.RotateAroundPivot(-rot, new Vector2(clockcenter.x * multiplier, clockcenter.y * multiplier + StaticController.LetterBoxHeightDiff()));
    }

    public virtual void SetStrippedGUI(bool val)
    {
        strippedGUI = val;
        // The GUI rects are recomputed whenever the stripped setting changes.
        SetGuiRects();
    }

    public virtual bool StrippedGUI()
    {
        return strippedGUI;
    }

    // Farm options (drawn by the menu): replay the intro, sound, music and, in English, "o'clock"
    public virtual void DoOptions()
    {
        int dw = (int)StaticController.Unscale(StaticController.ScreenWidth());
        int dh = (int)StaticController.Unscale(StaticController.ScreenHeight());
        // English gets a fourth button for the o'clock setting.
        int buttons = (StaticController.instance.language == "eng") ? 4 : 3;

        // Box and buttons are centred: with 3 buttons on a 1024-wide layout, the box starts at 512
        // - 240 - 32 = 240 and is 544 wide, with buttons 160 apart.
        Rect boxRect = new Rect(dw / 2 - buttons * 80 - 32, dh / 2 - 128, buttons * 160 + 64, 256);
        GUI.Label(boxRect, string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));

        for (int i = 0; i < buttons; i++)
        {
            Rect buttonRect = new Rect(dw / 2 - buttons * 80 + i * 160 + 16, dh / 2 - 96, 128, 128);
            Rect textRect = new Rect(buttonRect.x - 16, buttonRect.yMax + 8, 160, 48);
            if (StaticController.iPhoneCheck)
                buttonRect = StaticController.RescaleButton(buttonRect, AnchorPoint.CenterCenter);

            Texture2D icon = null;
            string text = null;
            switch (i)
            {
                case 0:
                    icon = guiReplayIntro;
                    text = textManager.GetText("FARM_OPTIONS_INTRO");
                    break;
                case 1:
                    icon = soundButton[soundEnabled ? 0 : 1];
                    text = textManager.GetText("FARM_OPTIONS_SOUND");
                    break;
                case 2:
                    icon = musicButton[musicEnabled ? 0 : 1];
                    text = textManager.GetText("FARM_OPTIONS_MUSIC");
                    break;
                default:
                    icon = oclockMode ? SymbolAssets.SymbolClockToggleOn() : SymbolAssets.SymbolClockToggleOff();
                    text = textManager.GetText("FARM_OPTIONS_OCLOCK");
                    break;
            }

            // Clicks that land while another window overlaps are ignored.
            if (GUI.Button(buttonRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")) && !StaticController.WindowOverlap())
            {
                StartCoroutine(PlayRegularAudio("buttonPress", false));
                switch (i)
                {
                    case 0:
                        // Replaying the intro runs the full Intro coroutine, including its own
                        // curtain close.
                        StartCoroutine("Intro");
                        break;
                    case 1:
                        // Sound and music toggles apply for this run only; only the o'clock
                        // setting is saved here.
                        soundEnabled = !soundEnabled;
                        mc.SetSoundState(soundEnabled);
                        if (!soundEnabled)
                            GetComponent<AudioSource>().Stop();
                        break;
                    case 2:
                        musicEnabled = !musicEnabled;
                        if (musicEnabled)
                            musicScript.Play(musicMenu, true, true);
                        else
                            musicScript.Stop();
                        break;
                    default:
                        oclockMode = !oclockMode;
                        PlayerPrefsHandle.SaveFarmData("Oclock", oclockMode ? 1 : 0);
                        break;
                }
            }
            buttonRect = StaticController.ScaleRect(buttonRect, -12);
            GUI.DrawTexture(buttonRect, icon, ScaleMode.StretchToFill);
            GUI.Label(textRect, text, GUI.skin.GetStyle("smallWhiteTextLabel"));
        }
    }

    // Leaves chart, practice, shop and any running round (a mission is about to start)
    public virtual void CloseAnyMenus()
    {
        progressionChart = false;
        setupGame = false;
        showMissionResults = false;
        ToggleTutorialDisplay(false);
        // The menu camera's height is put back to 9.62, keeping its x and z.
        cameraScriptMenu.transform.position = new Vector3(cameraScriptMenu.transform.position.x, 9.62f, cameraScriptMenu.transform.position.z);

        // The practice clock is closed first if open, then practice mode and any running round are
        // ended.
        if (practiceClock)
            TogglePracticeClock(false, 0, 0);
        SetPracticeMode(false);

        LeaveRound();
    }

    // Mission from the school: the quest's farm mode and level give the day to play
    public virtual void StartMission(Mission mission)
    {
        missionAttempts = 0;
        missionCorrects = 0;

        currentMission = mission;

        MissionManager.ActivateMissionMode();

        Quest quest = currentMission.associatedQuest;

        MissionManager.DebugLog();
        Debug.Log(quest);

        // The mission's quest is marked unlocked so its day can be played.
        quest.m_unlocked = 1;

        // Day index from mode and level: farm mode 2, level 3 gives 2 * 11 + 3 = 25.
        progCurrentQuest = quest.m_farmMode * 11 + quest.m_gameLevel;
        practicing = false;
        practiceMenu = false;
        progressionChart = false;
        mc.GUIEnabled = false;

        // Play with an animal the player has
        if (dataPenAmount[shopSelectionAnimal] < 1)
            shopSelectionAnimal = 0;

        // The day and the animal are set before StartGameSession, which starts the round.
        SetDayCurrent(progCurrentQuest);
        setupAnimalType[0] = shopSelectionAnimal;
        StartGameSession();
    }
}
