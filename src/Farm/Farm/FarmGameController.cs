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

    public bool[] usedFoodSpawns = new bool[3];

    public GameObject zoomObject;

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
    int timeMorning = 6;
    int timeEvening = 21;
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
    int[] foodStack = {1,1,1};
    int currentActivity = 0;
    private int mistakes = 0;
    int correctAnswers = 0;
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
    float sunPos = 64;
    float moonPos = 64;
    public Texture2D guiSun;
    public Texture2D guiMoon;

    bool guiAM;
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
    ScrollInput timeScroll = new ScrollInput(960);
    ScrollInput hTimeScroll = new ScrollInput(1920);
    float clockEditMaxAllowed = -1;
    bool editingClock = false;
    bool practiceClock = false;
    int clockEditMin = 0;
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
        sky = GameObject.Find("SkyPlane");
        nightSky = GameObject.Find("SkyPlaneNight");
        lampScript = (Streetlamp)streetlamp.GetComponent("Streetlamp");
        animationManager = this.gameObject.AddComponent<GUIAnimations>();
    }

	public virtual void Start ()
	{
        if (GameObject.FindWithTag("StaticController") == null)
            return;
		PlatformSpecificSettings();

        myInput = (MyInput)this.gameObject.GetComponent("MyInput");

        textManager = StaticController.instance.textManager;

        hamsterSpawns = GameObject.FindGameObjectsWithTag("FarmHamsterSpawn");
        appleSpawns = GameObject.FindGameObjectsWithTag("AppleSpawn");
        birdSpawns = GameObject.FindGameObjectsWithTag("BirdSpawn");

        cameraScript = (FarmCamera)Camera.main.GetComponent("FarmCamera");
        cameraScriptMenu = (FarmCameraMenu)cameraMenu.GetComponent("FarmCameraMenu");
        camTarget = GameObject.Find("CameraTarget");

        introTractor = GameObject.Find("IntroTraktor");
        introTractor.SetActive(false);

        StartCoroutine(SetDaytime(true, false));

        farmEventType = FarmEventType.Feed;
        cameraScript.SetClockState(false);

        cameraGame.enabled = false;
        cameraCin.enabled = false;

        mc = (MenuController)this.gameObject.GetComponent("MenuController");

        GUITransitionTopRect = new Rect(0, 0, 0, 0);
        GUITransitionBottomRect = new Rect(0, 0, 0, 0);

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
        if (introPlayed == false)
        {
            StartCoroutine(GUITransitionClose(0, (int)StaticController.Unscale(StaticController.ScreenWidth()), true));
            StartCoroutine("Intro");
        }
    }

    public virtual IEnumerator OnStart()
    {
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
            
            yield return StartCoroutine(PlayInstructionAudio("welcome"));
            float modMin = Mathf.Round((float)min / 5.0f);
            StartCoroutine(AudioClockString(hr, (int)modMin * 5, false));

            if (musicEnabled)
                musicScript.Play(musicMenu, true, false);
        }

        coinsToPrint = StaticController.instance.GetCurrentZen();
        coinCounter = StaticController.instance.GetCurrentZen();
    }

    public virtual void LoadLocalData()
    {
        for (int i = 0; i < quest_list.Count; i++)
            quest_list[i].m_unlocked = 0;

        quest_list.Clear();
        for (int i = 0; i < trophy_list.Count; i++)
        {
            Trophy temp = (Trophy)trophy_list[i].GetComponent("Trophy");
            temp.Deactivate();
        }
        PrepareQuests();
        PreparePractice();
        ClearSetupPens();
        SetAnimalData();

        StaticController.instance.SetGuestID("G1");

        PlayerPrefsHandle.MergeSavedFarmData();
        introPlayed = PlayerPrefsHandle.LoadFarmIntro();
        dataPenAmount = PlayerPrefsHandle.LoadFarmPenAmounts(dataPenAmount);
        dataPenLevel = PlayerPrefsHandle.LoadFarmPenLevels(dataPenLevel);

        PlayerPrefsHandle.LoadFarmProgress(quest_list);

        StaticController.tutorialStage = (TutorialStage)PlayerPrefsHandle.LoadFarmTutorial();
        if (quest_list[0].m_unlocked == 2)
            StaticController.tutorialStage = TutorialStage.Inactive;

        if (StaticController.instance.language == "eng")
            oclockMode = PlayerPrefsHandle.LoadFarmOclock();

        if (dataPenAmount[0] < 1)
            dataPenAmount[0] = 1;
    }

    public virtual IEnumerator Intro()
    {
        if (mc == null)
            mc = (MenuController)this.gameObject.GetComponent("MenuController");

        mc.GUIEnabled = false;
        mc.currentMenu = MenuType.MainMenu;

        doingIntro = true;
        introStage = 0;
        Transform[] waypoint = new Transform[5];

        yield return StartCoroutine(GUITransitionClose(0, (int)StaticController.Unscale(StaticController.ScreenWidth()), false));
        StartCoroutine(SetDaytime(false, false));

        currentActivity = 0;
        bigClockMode[0] = ClockType.AnalogueToAnalogue;
        guiBarRectLeft = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight()) - 262, 266, 262);
        clockRectAnalogue = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight()) - 256, 256, 256);

        float introMinutes = 0;
        int introStart = 5;
        current_time_hrs = (int)Mathf.Repeat(introStart + Mathf.Floor(introMinutes / 60f), 24);
        current_time_mins = (int)(introMinutes - (current_time_hrs - introStart) * 60);

        // Get CinematicCamera
        var cinScript = (CinematicCamera)cameraCin.GetComponent("CinematicCamera");
        cinScript.Reset();

        // Tractor prep
        var tractorScript = (Tractor)tractor.GetComponent("Tractor");
        tractorScript.SetMoving(false);
        tractorScript.gameObject.SetActive(false);

        introTractor.SetActive(true);

        gunnart = (GameObject)Instantiate(introGunnart, GameObject.Find("IntroGunnartStart").transform.position, Quaternion.identity);

        var gunnartScript = (IntroGunnart)gunnart.GetComponent("IntroGunnart");

        // Build demo pen
        pen_list.Clear();
        CreatePen(3, 4, 1, 1, 0, 0);
        pen_list[0].HideFront(false);
        pen_list[0].m_animal_list[0].ForceSleepCall(true);

        GameObject zoomer = GameObject.Find("PenZoomer(Clone)");
        cinScript.SetPosition(zoomer.transform.position + new Vector3(0, 15f, -11f), zoomer.transform.position - (zoomer.transform.position + new Vector3(0, 6f, -11f)));
        zoomer.GetComponent<MeshCollider>().enabled = false;

        // Create birds
        for (int i = 0; i < 3; i++)
        {
            GameObject bird = (GameObject)Instantiate( birdPrefab, birdSpawns[i].transform.position, Quaternion.identity);
            birdScr[i] = (Bird)bird.GetComponent("Bird");
        }

        cameraMenu.enabled = false;
        cameraCin.enabled = true;

        // Wait a little before fade in
        yield return new WaitForSeconds(1.5f);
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

        while (!cinScript.InPosition()) // Wait for camera
            yield return null;

        // Set evening
        Color targetCol = new Color(0.2f, 0.2f, 0.2f);
        float counter = 2f;

        float duration = 2.0f;
        float t = 0;
        while (counter > 0)
        {
            RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, targetCol, t);

            counter -= Time.deltaTime;
            if(t < 1)
                t += Time.deltaTime / duration;

            introMinutes = Mathf.Min(120f, introMinutes + 60 * Time.deltaTime);
            current_time_hrs = (int)Mathf.Repeat(introStart + Mathf.Floor((introMinutes)/60f), 24);
            current_time_mins = (int)(introMinutes - (current_time_hrs - introStart) * 60);

            yield return null;
        }
        StartCoroutine(SetDaytime(true, false));

        // Feed fake hamster
        StartCoroutine(gunnartScript.ThrowFood(pen_list[0].m_animal_list[0].transform.position - gunnart.transform.position, pen_list[0]));

        yield return new WaitForSeconds(4f);

        // Drop tractor
        waypoint[0] = GameObject.Find("IntroWaypointCorner").transform;
        waypoint[1] = GameObject.Find("IntroWaypointBoard").transform;
        yield return StartCoroutine(gunnartScript.Wander(new Transform[] { waypoint[0], waypoint[1] }));

        for (int i = 0; i < 3; i++)
            if (birdScr[i] != null)
                StartCoroutine(birdScr[i].FlyOff(true));

        yield return StartCoroutine(gunnartScript.LookAt(GameObject.Find("messageboard").transform));
        gunnartScript.Think();

        StartCoroutine(NextIntroStage(4f));
        cinScript.SetPanPosition(cinScript.GetPosition() + new Vector3(-5, 0, 8), cinScript.GetRotation(), 3);

        while (!cinScript.InPosition()) // Wait for camera
            yield return null;

        cinScript.SetPanPosition(gunnart.transform.position + new Vector3(1, 5, -6), cinScript.GetRotation(), 15);

        while (!cinScript.InPosition()) // Wait for camera
            yield return null;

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

        StartCoroutine(EndIntro());
    }

    public virtual IEnumerator EndIntro()
    {
        GetComponent<AudioSource>().Stop();
        tutorialSoundPlaying = false;
        yield return StartCoroutine(GUITransitionClose(0, (int)StaticController.Unscale(StaticController.ScreenWidth()), false));

        var tractorScript = (Tractor)tractor.GetComponent("Tractor");

        mc.InitMenuAnimation();
        mc.DownloadData();

        cameraMenu.enabled = true;
        cameraCin.enabled = false;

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

        doingIntro = false;
        StartCoroutine(SetDaytime(true, false));
        yield return new WaitForSeconds(0.8f);

        yield return StartCoroutine(GUITransitionOpen(0, (int)StaticController.Unscale(StaticController.ScreenWidth())));
        mc.GUIEnabled = true;
        introPlayed = true;
        PlayerPrefsHandle.SaveFarmData("Intro", 1);
        GameDataManager.FarmStoryProgressUpdate(introPlayed);

    }
}
