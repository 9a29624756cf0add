/*
 * Runs the shared frame around a minigame: it draws the top bar with lives, progress slots or
 * score digits and stars, opens the settings, tutorial and results windows through Unity's
 * immediate-mode GUI, pans the camera, and saves highscores, rewards and mission results. Derived
 * classes plug in through the empty virtual hooks (OnAwake, OnSetupGame, RestartGame, OnEndGame)
 * and must update correctAnswers and mistakes themselves, since this class only reads them. Play
 * starts from DoSettings while round is 0, or from InstantStart, and both lead into the SetupGame
 * coroutine. ShowResults opens DoResults, whose buttons end in EndGame or in a restart through
 * SetRewardAndScore. OnGUI fills xSpotsOnBar each frame, and CreateErrorX reads it, so the bar
 * must be drawn once before a mistake is placed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MiniGame : MonoBehaviour
{
	public MiniGameMode miniGameMode = MiniGameMode.None;
	public GameType gameType = GameType.Adventure;
	/// <summary>
	/// Read by LateUpdate, CloseIphoneInfo and the base Update hook path; while true the camera
	/// follows the pointer, and while false it is steered back to centre.
	/// </summary>
	public bool roundStarted  = false;
	public Transform smokeEffect;
	/// <summary>
	/// While 0, OnGUI shows the settings window instead of results; DoSettings and InstantStart
	/// move it to 1.
	/// </summary>
	public int round = 0;
	public bool showResults  = false;
	public float showResultsDelay = 1.0f;
	/// <summary>
	/// Top-left corner of the animated big X, rewritten every frame by UpdateXpos and read by
	/// OnGUI.
	/// </summary>
	public Vector2 xDidWrong;
	/// <summary>
	/// Resting spots for the first and second mistake X; OnGUI draws only indices 0 and 1, and
	/// CreateErrorX may also write index 2.
	/// </summary>
	protected Vector2[] xFinalPos = new Vector2[3];
	/// <summary>
	/// Resting spots of the three star icons, set in Awake to match the star slots that OnGUI draws
	/// on the top bar.
	/// </summary>
	protected Vector2[] starFinalPos = new Vector2[3];
	public Vector2 starPos;
	public Vector2 starScale;
	public Vector2 xScale;
	/// <summary>
	/// When not empty, OnGUI draws it with myAdditionalInfo in a bubble left of the top bar;
	/// CloseIphoneInfo collapses that bubble.
	/// </summary>
	public string myIphoneInfo = string.Empty;
	public string myAdditionalInfo = string.Empty;
	
	// Animations var
	protected bool [] didWrong = new bool[3];
	/// <summary>
	/// Left edge of each progress slot, written by OnGUI for every round of the bar, so the bar can
	/// hold at most 100 rounds; CreateErrorX uses the slot at correctAnswers as the X target.
	/// </summary>
	private Vector2[] xSpotsOnBar = new Vector2[100];
	
	// HelpBoxes
	public bool showHelpBox  = false;
	public float helpBoxOffset = -50;
	/// <summary>
	/// Flipped on every close of the tutorial window in DoTutorial.
	/// </summary>
	public bool helpBoxBack  = false;
	public int infoLength  = 0;
	public bool showHelpText  = false;
	
	// MiniGame Framework
	protected TextManager textManager;
	/// <summary>
	/// Round target; -1 is used for practice, highscore, endless and restarted play, and in that
	/// case no progress slots are drawn.
	/// </summary>
	protected int maxRounds = 1;
	/// <summary>
	/// Never changed here; derived code raises it, and the bar, score digits, stars, results and
	/// rewards all read it.
	/// </summary>
	protected int correctAnswers = 0;
	protected int missionAttempts = 0;
	protected int missionCorrects = 0;
	/// <summary>
	/// Never changed here; CreateErrorX expects derived code to raise it before calling, because it
	/// indexes with mistakes-1.
	/// </summary>
	protected int mistakes = 0;
	protected int gameLevel = 1;
	/// <summary>
	/// Awake fills both entries with -1.
	/// </summary>
	protected int[] mistakePos = new int[2];
	
	/// <summary>
	/// toolbarStrings, modeList and maxLevels are parallel arrays: the index picked in the
	/// DoSettings selection grid reads all three, so they need the same order and length.
	/// </summary>
	protected string[] toolbarStrings;
	protected MiniGameMode[] modeList;
	protected int[] maxLevels;
	
	protected GUIAnimations animationManager;
	protected	CameraControl cameraScript;
	/// <summary>
	/// -2 turns camera handling off, because LateUpdate acts only above -2; the tilt code keeps it
	/// in -1, 0 or 1 for left, centre and right.
	/// </summary>
	protected int cameraPan  = -2; 
	
	/// <summary>
	/// Plain white, restored after each tinted draw so later GUI calls are not faded.
	/// </summary>
	private Color standardGUIColor = new Color(1.0f,1.0f,1.0f,1.0f);
	private Color xAnimColor = new Color(1.0f,1.0f,1.0f,1.0f);	
	private Color starAnimColor = new Color(1.0f,1.0f,1.0f,1.0f);	
	
	/// <summary>
	/// While true, OnGUI opens the tutorial window; the help button sets it and DoTutorial clears
	/// it.
	/// </summary>
	private bool tutImageShow  = false;
	/// <summary>
	/// Source of the tutorial image sets for most modes and of the dimming texture.
	/// </summary>
	private ShopGameController shopGameScript;
	
	// Star animation
	private int currentStars = 0;
	/// <summary>
	/// Per-slot flag for a running star fly-in; while set, OnGUI draws that top-bar slot as empty
	/// so the flying copy does not overlap a lit one.
	/// </summary>
	private bool[] starAnim = new bool[3];
	
	/// <summary>
	/// Set to correctAnswers in SetRewardAndScore and compared with the saved highscore.
	/// </summary>
	private int score = 0;
	/// <summary>
	/// Bounds of the level picker in DoSettings; SkipModeSelect and the mode grid change them.
	/// </summary>
	private int minLevel = 1;
	private int maxLevel = 8;
	/// <summary>
	/// Switches DoSettings from the mode grid to the level picker.
	/// </summary>
	private bool modeSelected  = false;
	
	private bool levelScrolling  = false;
	private float settingsAlpha = 0.0f;
	
	private bool showMenu  = false;
	/// <summary>
	/// -1 means no mode picked yet; GUI.SelectionGrid leaves it at -1 until one is clicked.
	/// </summary>
	private int modeSelectionInt = -1;
	
	private string gameModeString = string.Empty;
	/// <summary>
	/// When true, the start button in DoSettings sets maxRounds to -1.
	/// </summary>
	private bool endlessMode  = false;
	
	protected GameObject assetsObject;
	protected AssetScript shopAssets;
	
	//Mission stuff
	private float missionClearDelay = 2.0f;
	
	/// <summary>
	/// Colour index per progress slot into minigameTaskLit, read by OnGUI for lit slots; SetupGame
	/// resets all 20 entries to 0.
	/// </summary>
	private int[] taskColor = new int[20];
	private bool[] taskActive = new bool[20];
		
	//Awake function (Unity)
	public virtual void Awake()
	{
		// The text manager is fetched before anything else because later GUI code reads all labels
		// through it.
		textManager = StaticController.instance.textManager;
		
		
		// The animation helper is added at run time, so the prefab does not need to carry it.
		animationManager = gameObject.AddComponent<GUIAnimations>();
		cameraScript = (Camera.main.GetComponent("CameraControl")) as CameraControl;

		// Picks the asset holder by shop version: empty string for the first shop, "2" and "3" for
		// the others; any other value leaves assetsObject and shopAssets unset, and DoTutorial
		// reads shopAssets for some modes.
		if(StaticController.instance.shopVersion == string.Empty)
		{
			assetsObject = GameObject.Find("Shop1Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if(StaticController.instance.shopVersion == "2")
		{
			assetsObject = GameObject.Find("Shop2Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if(StaticController.instance.shopVersion == "3")
		{
			assetsObject = GameObject.Find("Shop3Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		
		// Marks both mistake positions as unused.
		for(int i = 0; i < mistakePos.Length; i++)
			mistakePos[i] = -1;
		
		// The mode is forced back to None, whatever the Inspector held, so DoSettings shows its
		// mode grid until a choice is made.
		miniGameMode = MiniGameMode.None;
			
		// This checks this component's own gameType field, while the star block below checks the
		// global gameType; both are in use.
		if(gameType == GameType.Practice || StaticController.instance.adventureHighscore)
			maxRounds = -1;

		
		// Animation start positions
		xFinalPos[0] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 36,3);
		// Fixed resting spots at the right edge for the two life X icons, 36 units in from the
		// edge and 36 units apart vertically, matching the rects OnGUI draws for the lives.
		xFinalPos[1] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 36,39);
		
		// IF practice mode these dont exist
		if(StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
		{		
			// Three star slots 64 units apart, starting 250 units into the 510-wide border at the
			// right, the same x positions OnGUI uses for the star slots.
			starFinalPos[0] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 510 + 250 + 0,8);
			starFinalPos[1] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 510 + 250 + 64,8);
			starFinalPos[2] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 510 + 250 + 128,8);
			
			// Star thresholds: the quest's round count, then 10 and 15 correct answers.
			int[] starGoal = new int[] {
				SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetMaxRounds(),
				10,
				15
			};

			// Local value, separate from the score field; correctAnswers is still 0 here, so in
			// practice the saved highscore decides.
			int score = Mathf.Max(correctAnswers, SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetHighscore());
		
			// Counts stars already owned so OnGUI will not replay their animation; for example, a
			// highscore of 12 with a quest of 5 rounds passes 5 and 10, giving 2 stars.
			for (int i = 0; i < 3; i++) {
				starAnim[i] = false;
				
				if(score >= starGoal[i])
					currentStars++;
			}	
		}
		
		// Finds the controller by its instantiated name; the "(Clone)" suffix is part of the name
		// Unity gives a spawned prefab.
		GameObject sGameScriptObject = GameObject.Find("ShopGame Controller(Clone)");
		shopGameScript = sGameScriptObject.GetComponent("ShopGameController") as ShopGameController;
		
		// In shop 3, until the reward at original position 40 is active, lighting is set to
		// "GhostLit" while the game runs; EndGame switches it to "Ghost".
		if(StaticController.instance.shopVersion == "3" && !StaticController.instance.GetRewardByOriginalPosition(40).m_activated)
		{
			StaticController.instance.SetLighting("GhostLit");
		}
		
		// The hook runs last, so derived code sees every field above already set.
		OnAwake();
	}
	
	//Start function (Unity)
	public virtual void Start()
	{
	}
	
	//OnStart function (rather than Unity Start function)
	public virtual void OnStart()
	{
	}
	
	//OnAwake function (rather than Unity Awake function)
	public virtual void OnAwake()
	{}
	
	//RestartGame function
	public virtual IEnumerator RestartGame()
	{
		yield break; // an empty iterator, in order to inherit the interface
	}
	
	//OnSetupGame function
	public virtual void OnSetupGame(MiniGameMode miniGameMode, int gameLevel)
	{}
	
	//IsHolding function
	public virtual bool IsHolding()
	{return false;}
	
	/// <summary>
	/// Empty hook; ShowResults calls it with 0 for the register game.
	/// </summary>
	public virtual void Zoom(int level)
	{}
	
	/// <summary>
	/// Empty hook called at the end of both EndGame and ForceEndGame.
	/// </summary>
	public virtual void OnEndGame()
	{}
	
	//Update function (Unity)
	public virtual void Update()
	{
	}
	
	/// <summary>
	/// Empty hook; OnGUI calls it only on the object named "RegisterGame Controller(Clone)".
	/// </summary>
	public virtual void AdditionalGUI()
	{}
	
	/// <summary>
	/// Starts play at once, without the settings window, by doing what the DoSettings start button
	/// does.
	/// </summary>
	public virtual void InstantStart(MiniGameMode mode, int level, int rounds)
	{		
		modeSelected = true;
		miniGameMode = mode;
		gameLevel = level;
		maxRounds = rounds;
		// Highscore play always overrides the given round count to -1.
		if(StaticController.instance.adventureHighscore)
			maxRounds = -1;
		// Setting round to 1 stops OnGUI from opening the settings window.
		round = 1;
		StartCoroutine(SetupGame(mode, level, maxRounds));
		return;
	}
	
	/// <summary>
	/// Fixes the level range and marks the mode as chosen, so DoSettings opens straight on the
	/// level picker, starting at defaultLevel.
	/// </summary>
	public virtual void SkipModeSelect(int lvl, int defaultLevel)
	{
		maxLevel = lvl;
		minLevel = defaultLevel;
		gameLevel = defaultLevel;
		modeSelected = true;
	}
	
	public virtual int GetGameLevel()
	{
		return gameLevel;
	}
	
	public virtual int GetRound()
	{
		return round;
	}
	
	//LateUpdate function (Unity)
	//Used to ensure that all frames have the base lighting on objects etc, mainly used to rotate cameras normally
	public virtual void LateUpdate()
	{
		//Tilt camera movement
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// Phone path: a tap in the left or right sixth of the screen steps the camera one
			// position, outside the band where y is at least three quarters of the screen height.
			if(cameraPan > -2 && roundStarted)
			{
				if(Input.GetMouseButton(0))
				{
					// From the centre, a tap in the left sixth tilts left to -1.
					if(cameraPan == 0 && !(StaticController.InputMousePosition().x >= (StaticController.ScreenWidth()/6)) && !(StaticController.InputMousePosition().y >= (StaticController.ScreenHeight()-StaticController.ScreenHeight()/4)))
					{
						// The isTilting check stops a second tilt from starting while one is still
						// running, and cameraPan changes only when a tilt really starts.
						if(!cameraScript.isTilting)
						{
							cameraPan--;
							StartCoroutine(cameraScript.TiltLeft(12.0f, 30.0f));
						}
					}
					else if(cameraPan == 0 && !(StaticController.InputMousePosition().x <= (StaticController.ScreenWidth()/6)*5) && !(StaticController.InputMousePosition().y >= (StaticController.ScreenHeight()-StaticController.ScreenHeight()/4)))
					{
						if(!cameraScript.isTilting)
						{
							cameraPan++;
							StartCoroutine(cameraScript.TiltRight(12.0f, 30.0f));
						}
					}
					
					else if(cameraPan == 1 && !(StaticController.InputMousePosition().x >= (StaticController.ScreenWidth()/6)) && !(StaticController.InputMousePosition().y >= (StaticController.ScreenHeight()-StaticController.ScreenHeight()/4)))
					{
						if(!cameraScript.isTilting)
						{
							cameraPan--;
							StartCoroutine(cameraScript.TiltLeft(12.0f, 30.0f));
						}
					}
					else if(cameraPan == -1 && !(StaticController.InputMousePosition().x <= (StaticController.ScreenWidth()/6)*5) && !(StaticController.InputMousePosition().y >= (StaticController.ScreenHeight()-StaticController.ScreenHeight()/4)) && !cameraScript.isTilting)
					{
						cameraPan++;
						StartCoroutine(cameraScript.TiltRight(12.0f, 30.0f));
					}
				}
			} 
			else if (cameraPan > -2 && !roundStarted)
			{
					if(cameraPan == 1)
					{
						if(!cameraScript.isTilting)
						{
							cameraPan--;
							StartCoroutine(cameraScript.TiltLeft(12.0f, 30.0f));
						}
					}
					else if(cameraPan == -1 && !cameraScript.isTilting)
					{
						cameraPan++;
						StartCoroutine(cameraScript.TiltRight(12.0f, 30.0f));
					}
			}

		} else {
		//Continuous camera pan
			
			if(cameraPan > -2 && roundStarted)
			{
				// Desktop path: the camera turns only while the pointer is in the left or right
				// sixth, outside the band at or above three quarters of the height.
				if((StaticController.InputMousePosition().x < (StaticController.ScreenWidth()/6) || !(StaticController.InputMousePosition().x <= (StaticController.ScreenWidth()/6)*5)) && !(StaticController.InputMousePosition().y >= (StaticController.ScreenHeight()-StaticController.ScreenHeight()/4)))
				{
					float x = StaticController.InputMousePosition().x;
					// The speed grows toward the screen edge. With a width of 1200, pointer x of
					// 1000 gives (800/1200)*3-2 = 0 and x of 1200 gives 0.5; on the left, x of 200
					// gives 0 and x of 0 gives -0.5.
					if(x >= (StaticController.ScreenWidth()/2))
						cameraScript.x = ((StaticController.InputMousePosition().x-(StaticController.ScreenWidth()/6))/StaticController.ScreenWidth()*3) - 2;
					else
						cameraScript.x = ((StaticController.InputMousePosition().x+(StaticController.ScreenWidth()/6))/StaticController.ScreenWidth()*3) - 1;

					// The speed is scaled by 100 degrees per second, so the turn runs at up to 50
					// degrees per second.
					Camera.main.transform.RotateAround(Camera.main.transform.position,Vector3.up,cameraScript.x*100 * Time.deltaTime);
				}
				
				//Clamp the pan to 20 degrees either side
				if (Camera.main.transform.rotation.eulerAngles.y < 180) {
					float rotationY = Mathf.Min (20,Camera.main.transform.rotation.eulerAngles.y);
					Quaternion eulerAng = Camera.main.transform.rotation;
					Vector3 eulerAng1 = eulerAng.eulerAngles;
					eulerAng1.y = rotationY;
					eulerAng.eulerAngles = eulerAng1;
					Camera.main.transform.rotation = eulerAng;

				} else {
					float rotationY = Mathf.Max (340,Camera.main.transform.rotation.eulerAngles.y);
					Quaternion eulerAng = Camera.main.transform.rotation;
					Vector3 eulerAng1 = eulerAng.eulerAngles;
					eulerAng1.y = rotationY;
					eulerAng.eulerAngles = eulerAng1;
					Camera.main.transform.rotation = eulerAng;

				}
				
			}
			else if(cameraPan > -2 && !roundStarted)
			{
				// Between rounds the camera turns back toward a yaw of 0 at 50 degrees per second
				// and stops within 1 degree, so it does not jitter around 0.
				if(Mathf.Abs(Mathf.DeltaAngle(0, Camera.main.transform.rotation.eulerAngles.y)) > 1.0f)
				{
					if (Camera.main.transform.rotation.eulerAngles.y < 180) {
						Camera.main.transform.RotateAround(Camera.main.transform.position,Vector3.up, -50 * Time.deltaTime);
					} else {
						Camera.main.transform.RotateAround(Camera.main.transform.position,Vector3.up, 50 * Time.deltaTime);
					}
				}
			}
			
		}
	}
	
	//Finish at any point - quit when player wants (for time out!)
	public virtual bool ForceEndGame()
	{
		
		// Tears down every visible quest trigger by calling its OnDestroy directly, then runs the
		// end hook; unlike EndGame, no quest status, score or mission result is written.
		GameObject[] triggerobjs = GameObject.FindGameObjectsWithTag("Trigger");
		foreach(GameObject go in triggerobjs) {
			if(go.name == "VisibleTrigger(Clone)")
			{
				TriggerScript triggerScript = go.GetComponent("TriggerScript") as TriggerScript;
				triggerScript.OnDestroy();
			}    
		}

		OnEndGame();

		return true;
	}
	
	/// <summary>
	/// Turns the renderers of visible quest triggers back on so the player can see the next quest
	/// point.
	/// </summary>
	public virtual void ShowQuestTrigger()
	{
		GameObject[] triggerobjs = GameObject.FindGameObjectsWithTag("Trigger");
		foreach(GameObject go in triggerobjs) {
			if(go.name == "VisibleTrigger(Clone)")
			{
				SceneController.instance.ToggleRendererInHierarchy(go.gameObject, true);
			}
		}
	}
	
	/// <summary>
	/// Sends an analytics event named after the quest index, with the score as a string with two
	/// decimals.
	/// </summary>
	public virtual void TrackingOnLevelCompleted(int level, float score)
	{
		Dictionary<string, string> eventValuesMap = new Dictionary<string, string>();
		eventValuesMap.Add("af_level", level.ToString());
		eventValuesMap.Add("af_score", score.ToString("F2"));
		
		StaticController.instance.TrackRichEvent("af_level_achieved_" + level, eventValuesMap);
		Debug.Log("Quest " + level + " first complete! (" + score + ") Send event");
	}
	
	//Finish successfully (all rounds done!)
	public virtual void EndGame()
	{
		// In mission mode the trigger is always shown, even if the adventure branch below is
		// taken.
		if(MissionManager.IsMissionMode())
			ShowQuestTrigger();
		
		// The adventure run counts as cleared only when correct answers reach the round target and
		// highscore play is off.
		if(correctAnswers >= maxRounds && gameType == GameType.Adventure && !StaticController.instance.adventureHighscore)
		{	
			SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].UpdateStatus(QuestState.Completed);
			
			if(StaticController.instance.useTracking)
			{
				// The score sent is the share of correct tries: for example, 5 correct with 1
				// mistake sends 5/6, shown as "0.83".
				TrackingOnLevelCompleted(SceneController.instance.currentNPC.GetQuestCurrent(), correctAnswers*1.0f / ( (correctAnswers+mistakes) * 1.0f));
			}
		}
		else if(StaticController.instance.adventureHighscore)
		{
			// Finishing highscore play marks the quest as Rewarded instead of Completed.
			SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].UpdateStatus(QuestState.Rewarded);
			ShowQuestTrigger();
		}
		else
			ShowQuestTrigger();

		if(StaticController.instance.shopVersion == "3" && !StaticController.instance.GetRewardByOriginalPosition(40).m_activated)
		{
			StaticController.instance.SetLighting("Ghost");
		}

		// Results are saved before OnEndGame and before the mission moves on, so derived cleanup
		// still sees the final counters.
		SetRewardAndScore(StaticController.instance.GetPlayerID(), false);
		OnEndGame();
		if(MissionManager.IsMissionMode())
			MissionManager.NextMission();
	
	}
	
	
	//SetupGame function (Coroutine)
	public virtual IEnumerator SetupGame(MiniGameMode miniGameMode, int gameLevel, int rounds)
	{
		
		// Any radio song is stopped before the round is set up.
		GameObject radio = GameObject.FindGameObjectWithTag("Radio");
		Radio radioScript = radio.GetComponent("Radio") as Radio;
		
		if(radioScript)
			StartCoroutine(radioScript.StopSong());
		
		CameraControl cameraScript = (Camera.main.GetComponent("CameraControl")) as CameraControl;
		// Setup waits, one frame at a time, until the camera has reached its position.
		while(!cameraScript.IsInPosition())
			yield return null;
		
		// Resets all 20 progress slot colours and flags for the new game.
		for(int i = 0; i < 20; i++)
		{
			taskColor[i] = 0;
			taskActive[i] = false;
		}
		
		StaticController.instance.LogGAEvent("StartMinigame", StaticController.instance.GetLoggedInUserType().ToString());
		
		// Mission counters start from zero for each setup.
		missionAttempts = 0;
		missionCorrects = 0;
		
		// The derived game builds its round only after the camera is in place and the counters are
		// reset.
		OnSetupGame(miniGameMode, gameLevel);
	}

	//SoundOnEndGame function
	public virtual void SoundOnEndGame()
	{

		// The saved highscore is read before SetRewardAndScore can overwrite it, so a new record
		// can still be detected.
		int saveScore = SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetHighscore();
			// A cleared adventure run plays the good-job clip.
			if(correctAnswers >= maxRounds && gameType == GameType.Adventure && !StaticController.instance.adventureHighscore)
		{
			StartCoroutine(AudioController.instance.PlayRegularAudio("prog_good_job"));
		} 
		else if(StaticController.instance.adventureHighscore)
		{
			// In highscore play only a strictly higher score counts as a new record; tying the old
			// highscore does not.
			if(correctAnswers > saveScore)
			StartCoroutine(AudioController.instance.PlayRegularAudio("prog_new_record"));
			
			else if((saveScore < 10 && correctAnswers >= 10) || (saveScore < 15 && correctAnswers >= 15))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("prog_good_job"));
			}
		}
	}
	//GetScoreLength function
	public virtual int GetScoreLength(int scr)
	{
		// Counts characters of the decimal form, so 407 gives 3 and a minus sign would count as
		// one more.
		string s = scr.ToString();
		return s.Length;
	}
	
	//GetScoreNumber function
	public virtual int GetScoreNumber(int scr, int pos)
	{
		// Returns the digit at pos counted from the left: for 407, pos 1 gives 0 and pos 2 gives
		// 7. A non-digit character gives 0, and a pos past the end makes Substring throw.
		string s = scr.ToString();
		int num = 0;
		string gs = s.Substring(pos, 1);
		
		if(!int.TryParse(gs, out num))
			return 0;
		else
			return num;
	}
	
	//GetCorrectAnswers function
	public virtual int GetCorrectAnswers()
	{
		return correctAnswers;
	}
	
	public virtual int GetMissionAttempts()
	{
		return missionAttempts;
	}

	//CreateErrorX function (starts coroutine)
	public virtual void CreateErrorX()
	{
		// The mistakes count is expected to be raised already and to be at least 1; above 3
		// nothing is drawn and no sound plays.
		if(mistakes > 3) 
			return;
		
		AudioController.instance.PlaySoundEffect("Fail");
		
		// In adventure play the X lands on the progress slot of the current round, and a second
		// mistake lands 36 units lower on the same kind of slot; otherwise it goes to the fixed
		// life spots at the right edge.
		if(gameType == GameType.Adventure && !StaticController.instance.adventureHighscore)
		{	
			xFinalPos[mistakes-1] = xSpotsOnBar[correctAnswers];
			if(mistakes > 1)
				xFinalPos[mistakes-1].y = xFinalPos[mistakes-1].y+36;
		}
		else
		{
			xFinalPos[0] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 36,3);
			xFinalPos[1] = new Vector2(StaticController.Unscale(StaticController.ScreenWidth()) - 36,39);
		}
		
		// Stopping by name works only because UpdateXpos is always started with its name as a
		// string below.
		StopCoroutine("UpdateXpos");
		
		// Clearing the first two flags makes OnGUI draw earlier X icons at rest, even if their
		// fly-in was cut short.
		for(int i = 0; i < 2; i++)
			if(didWrong[i])
				didWrong[i] = false;
		
		// The coroutine runs up to its first yield during this call; the flag is set right after
		// and stays set for the rest of the animation.
		StartCoroutine("UpdateXpos", mistakes-1);
		
		didWrong[mistakes-1] = true;
	}
	
	//UpdateXpos function (Coroutine)
	public virtual IEnumerator UpdateXpos(int i)
	{
		// Starting spot of the big X, near the top-centre; the loop below replaces it on every
		// frame.
		xDidWrong = new Vector2((StaticController.Unscale(StaticController.ScreenWidth())/2) - ((SceneController.instance.minigameXlife.width/4)*10),(StaticController.Unscale(StaticController.ScreenHeight())/10) - ((SceneController.instance.minigameXlife.height/4)*10));
		Vector2 xScaleSmall = new Vector2(171, 171);
		
		xScale = new Vector2((SceneController.instance.minigameXlife.width/2), (SceneController.instance.minigameXlife.height/2));
		xAnimColor.a = 1.0f;
		
		// Each frame moves a fixed share of the remaining gap toward 171 by 171, so the loop ends
		// once the size is within 0.1 of that target.
		while(Vector2.Distance(xScale, xScaleSmall) > 0.1f)
		{
			xScale = Vector2.Lerp(xScale, xScaleSmall, Time.deltaTime*20);
			xDidWrong = new Vector2((StaticController.Unscale(StaticController.ScreenWidth())/2)-(xScale.x/2),(StaticController.Unscale(StaticController.ScreenHeight())/10) - (xScale.y/2));
			yield return null;
		}
		
		// WaitForSeconds follows Time.timeScale, so the pause stops while the help window sets the
		// time scale to 0.
		yield return new WaitForSeconds(0.5f);
		
		// The third mistake, index 2, has no resting spot on the bar; its animation ends here and
		// the X simply disappears.
		if(i > 1)
		{
			didWrong[i] = false;
			yield break;
		}
		
		// Flies to the resting spot while shrinking back to half the texture size; the alpha drops
		// by 0.015 per frame, not per second.
		while(Vector2.Distance(xDidWrong, xFinalPos[i]) > 0.1f)
		{
			xDidWrong = Vector2.Lerp(xDidWrong, xFinalPos[i], Time.deltaTime*10);
			xScale = Vector2.Lerp(xScale, new Vector2((SceneController.instance.minigameXlife.width/2), (SceneController.instance.minigameXlife.height/2)), Time.deltaTime*10);
			xAnimColor.a -= 0.015f;
			yield return null;
		}
		
		// Clearing the flag lets OnGUI draw the static X at xFinalPos[i].
		didWrong[i] = false;
	}
	
	//CreateStar function (starts coroutine)
	public virtual void CreateStar()
	{
		// starAnim is created with the object, so the running star animation is always stopped
		// before a new one starts.
		if (starAnim != null)
			StopCoroutine ("UpdateStarPos");

		// Called by OnGUI before it raises currentStars, so this value is the index of the star
		// just earned; for example, 1 animates the second slot.
		StartCoroutine("UpdateStarPos", currentStars);
	}
	
	/// <summary>
	/// Grows the earned star from 128 to 256 at the top-centre, waits half a second, then flies it
	/// to its slot at 64 by 64.
	/// </summary>
	public virtual IEnumerator UpdateStarPos(int i)
	{
		// While set, OnGUI shows this slot as empty and draws the flying copy instead.
		starAnim[i] = true;
		
		starPos = new Vector2(StaticController.Unscale(StaticController.ScreenWidth())/2 - 64, StaticController.Unscale(StaticController.ScreenHeight())/8 - 64);
		Vector2 starScaleLarge = new Vector2(256, 256);
		
		starScale = new Vector2(128, 128);
		starAnimColor.a = 1.0f;
		
		while(Vector2.Distance(starScale, starScaleLarge) > 0.1f)
		{
			starScale = Vector2.Lerp(starScale, starScaleLarge, Time.deltaTime*20);
			starPos = new Vector2((StaticController.Unscale(StaticController.ScreenWidth())/2)-(starScale.x/2),(StaticController.Unscale(StaticController.ScreenHeight())/8) - (starScale.y/2));
			yield return null;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// Same easing as the X: a fixed share of the gap each frame, ending within 0.1 of the
		// slot.
		while(Vector2.Distance(starPos, starFinalPos[i]) > 0.1f)
		{
			starPos = Vector2.Lerp(starPos, starFinalPos[i], Time.deltaTime*10);
			starScale = Vector2.Lerp(starScale, new Vector2(64, 64), Time.deltaTime*10);
			starAnimColor.a -= 0.015f;
			yield return null;
		}
		
		starAnim[i] = false;
	}
	
	
	/// <summary>
	/// Shrinks the instructions popup toward zero height each frame, and stops once it is 1 or less
	/// or a round has begun.
	/// </summary>
	public virtual IEnumerator CloseIphoneInfo()
	{
		float height = StaticController.instance.GetPopupWindowHeight((int)PopupTypes.MiniGameInstructions);
		float newHeight = 0;
		
		while(height > 1 && !roundStarted)
		{
			// The height is read again each frame, so a change made elsewhere is picked up instead
			// of being overwritten with a stale value.
			height = StaticController.instance.GetPopupWindowHeight((int)PopupTypes.MiniGameInstructions);
			newHeight = Mathf.Lerp(height, 0, Time.deltaTime*20); 
			StaticController.instance.SetPopupWindowHeight((int)PopupTypes.MiniGameInstructions, newHeight);
			yield return null;
		}
	}
	
	//OnGUI function (Unity)
	public virtual void OnGUI()
	{
		if(StaticController.instance != null && StaticController.instance != null)
		{
			// Every GUI rect below is in unscaled layout units; this matrix maps them to the real
			// screen.
			GUI.matrix = StaticController.instance.GetGUIMatrix();			
			GUI.skin = StaticController.instance.customSkin;
		}
		
		// Layout width and height after undoing the GUI scale, used for all positions in this
		// method.
		float screenWidth = StaticController.Unscale(StaticController.ScreenWidth());
		float screenHeight = StaticController.Unscale(StaticController.ScreenHeight());
		
		// Draw Tutorial Image
		
		if(tutImageShow)
		{
			Rect menu1 = new Rect(0,0, screenWidth, screenHeight);
			menu1 = GUI.Window((int)Windowtypes.TutorialWindow, menu1, DoTutorial, string.Empty, GUI.skin.GetStyle("empty"));
			StaticController.windows[(int)Windowtypes.TutorialWindow].SetRect(menu1);
		}
		
		
		// Draw additional infos on help button press
		if(myIphoneInfo != string.Empty)
		{
			int popupType = (int)PopupTypes.MiniGameInstructions;			
			
			int width = (int)StaticController.instance.GetPopupWindowWidth(popupType);
			int height = (int)StaticController.instance.GetPopupWindowHeight(popupType);

			Rect bubbleWindow = new Rect();
			// The bubble sits 16 units left of the 510-wide top bar and is centred vertically on y
			// = 64, taking its size from the animated popup.
			bubbleWindow.xMax = screenWidth - 510 - 16;
			bubbleWindow.xMin = bubbleWindow.xMax - width;
			bubbleWindow.yMin = 64 - height/2;
			bubbleWindow.yMax = 64 + height/2;

			GUI.BeginGroup(bubbleWindow);
			// Text is drawn only above 10 units of height, so it is hidden while the bubble is
			// collapsing.
			if(height > 10)
			{
				string displayInfo = myIphoneInfo + "\n " + myAdditionalInfo;
				
				GUI.Label(new Rect(0, 0, width, height), string.Empty, GUI.skin.GetStyle("menuLabelXL"));
				GUI.Label(new Rect(0, 0, width, height), displayInfo, GUI.skin.GetStyle("whiteTextLabel"));
			}
			GUI.EndGroup();
		}
		
		// Border texture for the top bar: 510 by 93 units in the top-right corner, which the life,
		// score and star positions are laid out against.
		Rect borderRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())-510, 0, 510, 93);		
		GUI.DrawTexture(borderRect, SceneController.instance.minigameBorder, ScaleMode.StretchToFill);
		
		
		//Draw X on the top bar
		float scaleW = SceneController.instance.minigameXlife.width;
		float scaleH = SceneController.instance.minigameXlife.height;
		
		// Each life icon disappears once that many mistakes are made; practice and highscore play
		// always show both.
		if(mistakes < 1 || gameType == GameType.Practice || StaticController.instance.adventureHighscore)
		{
			Rect xRect = new Rect(screenWidth-36,3,scaleW/2,scaleH/2);
			GUI.DrawTexture(xRect, SceneController.instance.minigameXlife, ScaleMode.ScaleToFit, true);
		}
		if(mistakes < 2 || gameType == GameType.Practice || StaticController.instance.adventureHighscore)
		{
			Rect xRect = new Rect(screenWidth-36,39,scaleW/2,scaleH/2);
			GUI.DrawTexture(xRect, SceneController.instance.minigameXlife, ScaleMode.ScaleToFit, true);
		}
		
		// Practice and highscore play show the score as digit images, 48 units apart.
		if(gameType == GameType.Practice || StaticController.instance.adventureHighscore)
		{
			int scrLen = GetScoreLength(correctAnswers);
			for(int i = 0; i < scrLen; i++)
			{
				Rect numberRect = new Rect(screenWidth - 510 + 112 + 48*i, 8, 64, 64);
				int num = GetScoreNumber(correctAnswers, i);

				// The digit colour shows the score tier: below the quest's round count green,
				// below 10 yellow, below 15 red, below 100 purple, otherwise blue. For example, 12
				// with a 5-round quest draws "1" and "2" in red.
				if(correctAnswers < SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetMaxRounds())
			GUI.Label(numberRect, SceneController.instance.scoreNumbersGreen[num]);
				
				else if(correctAnswers < 10)
				GUI.Label(numberRect, SceneController.instance.scoreNumbersYellow[num]);
				
				else if(correctAnswers < 15)
				GUI.Label(numberRect, SceneController.instance.scoreNumbersRed[num]);
				
				else if(correctAnswers < 100)
				GUI.Label(numberRect, SceneController.instance.scoreNumbersPurple[num]);
				
				else
					GUI.Label(numberRect, SceneController.instance.scoreNumbersBlue[num]);

			}
		}
		else
		{
			// Mission play uses the quest's round count, other play uses maxRounds; at -1 the loop
			// draws no slots.
			int minGameMaxRounds = (!MissionManager.IsMissionMode()) ? maxRounds : SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetMaxRounds();
			
			float scX = screenWidth - 403;
			// 343 units are split evenly across the rounds: with 5 rounds each slot is 68.6 wide
			// and drawn 4 units narrower, which leaves a gap.
			float scXPos = 343.0f/minGameMaxRounds;
			
			for(int i = 0; i < minGameMaxRounds; i++)
			{
				// Records each slot's left edge for CreateErrorX before the slot is drawn.
				xSpotsOnBar[i] = new Vector2(scX + (i*scXPos)+2, 8);
				Rect taskRect1 = new Rect(scX + (i*scXPos)+2, 8, scXPos-4, SceneController.instance.minigameTaskLit[0].height/2);
				GUI.DrawTexture(taskRect1, SceneController.instance.minigameTaskUnLit, ScaleMode.StretchToFill);
			}	
			
			// One lit slot per correct answer, coloured by taskColor; the lit slots are drawn over
			// the unlit ones.
			for(int i = 0; i < correctAnswers; i++)
			{
				Rect taskRect1 = new Rect(scX + (i*scXPos)+2, 8, scXPos-4, SceneController.instance.minigameTaskLit[0].height/2);
				GUI.DrawTexture(taskRect1, SceneController.instance.minigameTaskLit[taskColor[i]], ScaleMode.StretchToFill);
			}	
		}
		
		if(StaticController.instance.adventureHighscore && StaticController.instance.gameType != GameType.Practice)
		{
			int[] starGoal = new int[] {
				SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetMaxRounds(),
				10,
				15
			};

			// Uses the higher of the current run and the saved highscore, so stars earned earlier
			// stay lit.
			int score = Mathf.Max(correctAnswers, SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetHighscore());
		
			for(int i = 0; i < 3; i++)
			{
				Rect starRect1 = new Rect(screenWidth - 510 + 250 + i*64, 8, 64, 64);
				if(score >= starGoal[i] && !starAnim[i])
				{
					// A star is animated only when its slot passes the count already owned;
					// raising currentStars right away stops the same star from starting again on
					// the next GUI event.
					if(i + 1 > currentStars)
					{
						CreateStar();
						currentStars++;
						// In the highscore tutorial stage, earning a star moves the tutorial on by
						// one stage.
						if(StaticController.tutorialStage == TutorialStage.HighscoreMode)
							SceneController.instance.NextTutorialStage(StaticController.tutorialStage + 1, true);
					}
					
					GUI.Label(starRect1, SceneController.instance.progIconStar[1]);
				}
				else
					GUI.Label(starRect1, SceneController.instance.progIconStar[0]);
			}
		}

		
		// Did wrong X
		if(didWrong[0] || didWrong[1] || didWrong[2])
		{
			// The big X is tinted with the fading alpha, then the standard colour is restored so
			// later draws are not faded.
			Rect xAnimRect = new Rect(xDidWrong.x, xDidWrong.y, xScale.x, xScale.y);
			GUI.color = xAnimColor;
			GUI.DrawTexture(xAnimRect, SceneController.instance.minigameXbig, ScaleMode.ScaleToFit, true);
			GUI.color = standardGUIColor;
		}
		
		// Draw X-es
		if(mistakes > 0 && !didWrong[0])
			GUI.DrawTexture(new Rect(xFinalPos[0].x, xFinalPos[0].y, scaleW/2, scaleH/2), SceneController.instance.minigameXwrong, ScaleMode.ScaleToFit, true);
		// Resting X icons are drawn only once their fly-in has finished.
		if(mistakes > 1 && !didWrong[1])
			GUI.DrawTexture(new Rect(xFinalPos[1].x, xFinalPos[1].y, scaleW/2, scaleH/2), SceneController.instance.minigameXwrong, ScaleMode.ScaleToFit, true);
		
		// Star Animation
		if(starAnim[0] || starAnim[1] || starAnim[2])
		{
			// Flying star, drawn with its fading alpha.
			Rect starAnimRect = new Rect(starPos.x, starPos.y, starScale.x, starScale.y);
			GUI.color = starAnimColor;
			GUI.DrawTexture(starAnimRect, SceneController.instance.progIconStar[1], ScaleMode.ScaleToFit, true);
			GUI.color = standardGUIColor;
		}

		// The help button sits 19 units into the top bar; on phones it is rescaled around its
		// centre.
		Rect helpRect = new Rect(19+screenWidth - 510, 5, 64, 64);

		if(StaticController.iPhoneCheck)
			helpRect = StaticController.RescaleButton(helpRect, AnchorPoint.CenterCenter);

		//Help button
		if(GUI.Button(helpRect, string.Empty, GUI.skin.GetStyle("updatedRedButtonRound")) && !StaticController.WindowOverlap())
		{

			tutImageShow = true;
			StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
			// Picks the spoken tutorial clip for the current mode; several modes share one clip,
			// and unknown modes fall back to the addition clip.
			switch(miniGameMode)
			{
				case MiniGameMode.Normal:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_addition"));
					break;
				case MiniGameMode.Values:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_values"));
					break;
				case MiniGameMode.Pattern:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_shelf"));
					break;
				case MiniGameMode.Subtraction:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_subtraction"));
					break;
				case MiniGameMode.Neighbours:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_neighbours"));
					break;
				case MiniGameMode.Sort:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_sort"));
					break;
				case MiniGameMode.EvenOdd:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_hamster"));
					break;
				case MiniGameMode.Steps:
					
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_hamster"));
					break;
				case MiniGameMode.PositionSystem:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_hamster"));
					break;
				case MiniGameMode.HalfDouble:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_values"));
					break;
				default:
					StartCoroutine(AudioController.instance.PlayRegularAudio("tut_addition"));
					break;
			}
			// A time scale of 0 pauses Time.deltaTime movement and WaitForSeconds waits until
			// DoTutorial sets it back to 1.
			Time.timeScale = 0;
			showHelpBox = true;
			helpBoxOffset = -50;
			// Reset so the help text animation starts from the beginning.
			infoLength = 0; // just for animation
		}
		
		// The question mark is drawn after the button, 12 units smaller and 4 lower, so it appears
		// on top of the button face.
		helpRect = StaticController.ScaleRect(helpRect, -12);
		helpRect.y = helpRect.y+4;
		GUI.DrawTexture(helpRect, SymbolAssets.SymbolQuestionmark(), ScaleMode.ScaleToFit);
		
		// Settings take priority over results: the results window can only open once a round has
		// started.
		if (round == 0)
	    {
	      Rect menu1 = new Rect(0,0, screenWidth, screenHeight);
	      menu1 = GUI.Window((int)Windowtypes.MiniGameSettings, menu1, DoSettings, string.Empty, GUI.skin.GetStyle("empty"));
	      StaticController.windows[(int)Windowtypes.MiniGameSettings].SetRect(menu1);
	    }
		else if(showResults)
		{
			Rect menu1 = new Rect(0,0, screenWidth, screenHeight);
	      	menu1 = GUI.Window((int)Windowtypes.MiniGameResults, menu1, DoResults, string.Empty, GUI.skin.GetStyle("empty"));
		    StaticController.windows[(int)Windowtypes.MiniGameResults].SetRect(menu1);
		}
	  
		// Only the object with this exact instantiated name gets the extra GUI pass.
		if(gameObject.transform.name == "RegisterGame Controller(Clone)")
			AdditionalGUI();
	}
	
	/// <summary>
	/// In mission mode, reports the finished mission with its attempt and correct counts and then
	/// clears both counters.
	/// </summary>
	public virtual void GameCompleted()
	{
		//primitive game completed
		if(MissionManager.IsMissionMode())
		{
			string missionId = MissionManager.GetCurrentMission().id;
			// The level is padded to two digits, so level 3 gives a segment name ending in "03".
			string playedMission = "math_"+StaticController.gameNames[miniGameMode] + gameLevel.ToString("00");
			MissionManager.MissionWasCompleted();
			GameDataManager.AddSegmentResult(playedMission, missionCorrects, missionAttempts, missionId);
			missionAttempts = 0;
			missionCorrects = 0;
		}
		
			
	}
	
	/// <summary>
	/// Opens the results popup once; repeat calls do nothing while it is shown.
	/// </summary>
	public virtual void ShowResults()
	{
		if(showResults)
			return;
		SceneController.instance.hideExitButton = true;
		showResults = true;
		if(gameObject.transform.name == "RegisterGame Controller(Clone)")
				Zoom(0);
		// Animates the results popup toward 400 by 500.
		StaticController.instance.SetWindowJiggle(400,500,(int)PopupTypes.MinigameResults);
	}
	
	/// <summary>
	/// Full-screen help window: dims the scene, shows the mode's tutorial images and text, and both
	/// the back and help buttons close it.
	/// </summary>
	public virtual void DoTutorial(int windowID)
	{
		StaticController.windows[windowID].SetActive();
		int screenWidth = (int)StaticController.Unscale(StaticController.ScreenWidth());
		int screenHeight = (int)StaticController.Unscale(StaticController.ScreenHeight());
		
		
		Texture2D[] tutImage = null;
		// Room for four images; only counts of two, three and four get a layout below.
		Rect [] tutRect = new Rect[4];
		
		// Addition and subtraction images come from the shop's asset holder and the rest from the
		// shop game controller; several modes share one set.
		switch(miniGameMode)
		{
			case MiniGameMode.Normal:
				tutImage = shopAssets.tutImageAddition;
				break;
			case MiniGameMode.Subtraction:
				tutImage = shopAssets.tutImageSubtraction;
				break;
			case MiniGameMode.Values:
				tutImage = shopGameScript.tutImageValues;
				break;
			case MiniGameMode.Pattern:
				tutImage = shopGameScript.tutImagePattern;
				break;
			case MiniGameMode.Neighbours:
				tutImage = shopGameScript.tutImageNeighbours;
				break;
			case MiniGameMode.Sort:
				tutImage = shopGameScript.tutImageNeighbours;
				break;
			case MiniGameMode.EvenOdd:
				tutImage = shopGameScript.tutImageHamster;
				break;
			case MiniGameMode.Steps:
				tutImage = shopGameScript.tutImageHamster;
				break;
			case MiniGameMode.PositionSystem:
				tutImage = shopGameScript.tutImageHamster;
				break;
			case MiniGameMode.HalfDouble:
				tutImage = shopGameScript.tutImageValues;
				break;
			default:
				tutImage = shopAssets.tutImageAddition;
				break;
		}
		
		Rect dimmer = new Rect(0,0, screenWidth, screenHeight);
		GUI.DrawTexture(dimmer, shopGameScript.blackScreen, ScaleMode.StretchToFill);
		
		int imageCount = tutImage.Length;
		// The images are centred as one row with 10-unit gaps: two at 460 wide, three at 306 and
		// four at 230, all 306 high.
		if(imageCount == 2)
		{
			tutRect[0] = new Rect(screenWidth/2-465, screenHeight/2-153, 460, 306);
			tutRect[1] = new Rect(screenWidth/2+5, screenHeight/2-153, 460, 306);
		}
		else if(imageCount == 3)
		{
			tutRect[0] = new Rect(screenWidth/2-469, screenHeight/2-153, 306, 306);
			tutRect[1] = new Rect(screenWidth/2-153, screenHeight/2-153, 306, 306);
			tutRect[2] = new Rect(screenWidth/2+163, screenHeight/2-153, 306, 306);
		}
		else if(imageCount == 4)
		{
			tutRect[0] = new Rect(screenWidth/2-475, screenHeight/2-153, 230, 306);
			tutRect[1] = new Rect(screenWidth/2-235, screenHeight/2-153, 230, 306);
			tutRect[2] = new Rect(screenWidth/2+5, screenHeight/2-153, 230, 306);
			tutRect[3] = new Rect(screenWidth/2+245, screenHeight/2-153, 230, 306);
		}
		
		for(int i = 0; i < tutImage.Length; i++)
			GUI.DrawTexture(tutRect[i], tutImage[i], ScaleMode.StretchToFill);
		
		Rect textNotice = new Rect(screenWidth / 2 - 400, screenHeight/2 +200, 800, 100);
		// The text key is built from the mode's enum name, so every mode needs a matching
		// MINIGAME_INFO_GENERAL_ entry.
		GUI.Label(textNotice, textManager.GetText("MINIGAME_INFO_GENERAL_" + miniGameMode.ToString()), GUI.skin.GetStyle("whiteTextLabel"));
		
		Rect backRect = new Rect(12, 12, 64, 64);
		if(StaticController.iPhoneCheck)
			backRect = StaticController.RescaleButton(backRect, AnchorPoint.TopLeft);

		// The help button is repeated at the same spot as in OnGUI, so a second press on it closes
		// the window.
		Rect helpRect = new Rect(19+screenWidth - 510, 5, 64, 64);

		if(StaticController.iPhoneCheck)
			helpRect = StaticController.RescaleButton(helpRect, AnchorPoint.CenterCenter);

		//Back Button
		if(GUI.Button(backRect, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")) || GUI.Button(helpRect, string.Empty, GUI.skin.GetStyle("updatedRedButtonRound")))
		{
			StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
			tutImageShow = false;
			AudioController.instance.GetComponent<AudioSource>().Stop();
			showHelpBox = false;
			Time.timeScale = 1.0f;
			infoLength = 0;
			showHelpText = false;
			// The flag flips on every close; the result is kept for the rest of the game to read.
			if(helpBoxBack)
				helpBoxBack = false;
			else
				helpBoxBack = true;
		}
		
		backRect = StaticController.ScaleRect(backRect, -8);
		backRect.y = backRect.y-4;
		GUI.DrawTexture(backRect, SymbolAssets.SymbolBack(), ScaleMode.ScaleToFit);
		
		helpRect = StaticController.ScaleRect(helpRect, -12);
		helpRect.y = helpRect.y+4;
		GUI.DrawTexture(helpRect, SymbolAssets.SymbolQuestionmark(), ScaleMode.ScaleToFit);
	}
	
	//DoSettings function
	public virtual void DoSettings(int windowID)
	{
		StaticController.windows[windowID].SetActive();
		
		int popupType = (int)PopupTypes.PracticeMode;			
		
		int width = (int)StaticController.instance.GetPopupWindowWidth(popupType);
		int height = (int)StaticController.instance.GetPopupWindowHeight(popupType);
		
		// Stays 0, so the star row in the level phase draws nothing.
		int highscore = 0;
		
		Rect menu10 = new Rect(width/2-160, height-104, 128, 72);

		if(StaticController.iPhoneCheck)
			menu10 = StaticController.RescaleButton(menu10, AnchorPoint.CenterCenter);

		Rect menu11 = new Rect(width/2+32, height-104, 128, 72);

		if(StaticController.iPhoneCheck)
			menu11 = StaticController.RescaleButton(menu11, AnchorPoint.CenterCenter);
		
		Rect menu8 = new Rect(width/2-300, height/2 - 0, 600, 128);
		
		GUI.Label (new Rect((StaticController.Unscale(StaticController.ScreenWidth())/2) - (width/2), (StaticController.Unscale(StaticController.ScreenHeight())/2) - (height/2), width, height), string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));
		// Everything below is placed inside the centred popup, so coordinates are relative to its
		// top-left corner.
		GUI.BeginGroup(new Rect((StaticController.Unscale(StaticController.ScreenWidth())/2) - (width/2), (StaticController.Unscale(StaticController.ScreenHeight())/2) - (height/2), width, height));
		
		
		//Draw additional infos on the first round
		if(!modeSelected)
		{
			//draw minigame info text
			GUI.Label(menu8, textManager.GetText("MINIGAME_SETTINGS_INFO_" + miniGameMode.ToString()),GUI.skin.GetStyle("whiteTextLabel"));
			
			// The level is reset to 1 on every GUI event of the mode phase, so the level picker
			// always opens at level 1 after a mode is picked.
			gameLevel = 1;
	         Rect menuLab2 = new Rect(width/2 - 200, 40, 400, 48);
	         GUI.Label(menuLab2, textManager.GetText("MINIGAME_SETTINGS"), GUI.skin.GetStyle("largewhiteTextLabel"));
			
			
	         // Three columns; the index selects the entry in toolbarStrings, modeList and
	         // maxLevels together.
	         modeSelectionInt = GUI.SelectionGrid(new Rect(width / 2 - 288, 100, 576, 128), modeSelectionInt, toolbarStrings, 3);
			if(modeSelectionInt > -1)
			{
				miniGameMode = modeList[modeSelectionInt];
				gameModeString = StaticController.gameNames[modeList[modeSelectionInt]];
				maxLevel = maxLevels[modeSelectionInt];
			}
			
			
	         // The confirm button appears only once a mode is set.
	         if(miniGameMode != MiniGameMode.None)
	         {
				if(GUI.Button(menu11, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
				{
					StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
					modeSelected = true;
					// Stops the popup jiggle at the current popup size.
					StartCoroutine(StaticController.instance.StopJiggle(width, height));
				}
				menu11 = StaticController.ScaleStandardWideButton(menu11);
				GUI.DrawTexture(menu11, SymbolAssets.SymbolThumbUp(), ScaleMode.ScaleToFit);
	         }
			
	         if (GUI.Button(menu10, string.Empty, GUI.skin.GetStyle("updatedRedButtonSharpSlice")))
	         {
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				// Declining here ends the game through the full EndGame path, saving results as
				// well.
				EndGame();
	         }
	         
			menu10 = StaticController.ScaleStandardWideButton(menu10);
	          	GUI.DrawTexture(menu10, SymbolAssets.SymbolThumbDown(), ScaleMode.ScaleToFit);
		}
		else
		{
			//draw minigame info text
			Rect ruleLab1 = new Rect(width / 2 - 400, 30, 800, 48);
			GUI.Label(ruleLab1, textManager.GetText("MINIGAME_SETTINGS_" + miniGameMode.ToString()),GUI.skin.GetStyle("largewhiteTextLabel"));	
			
	         Rect menuLab2 = new Rect(width/2 - 120, 108, 168, 32);
	         GUI.Label(menuLab2, textManager.GetText("MINIGAME_SETTINGS_DIFFICULTY"), GUI.skin.GetStyle("largewhiteTextLabel"));
			
			Rect difficultyLab = new Rect(width/2 - 20, 108, 168, 32);
			GUI.Label(difficultyLab, gameLevel.ToString(), GUI.skin.GetStyle("largewhiteTextLabel"));
 
 			Rect menu22;
			Rect menu21;
			
			#region leveldisplay
	         // With a single level there is nothing to pick, so both buttons are hidden.
	         if(maxLevel != 1)
			{
		        // The minus button shows above level 1 but lowers the level only down to minLevel;
		        // at the floor, shops 2 and 3 show a message instead.
		        if(gameLevel > 1)
					{
			         menu22 = new Rect(80, 108, 72, 72);
				
					if(StaticController.iPhoneCheck)
						menu22 = StaticController.RescaleButton(menu22, AnchorPoint.CenterCenter);

					if (GUI.Button(menu22, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
					{
						if(gameLevel > minLevel)
						{
							StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
							gameLevel--;
						}
						else if(StaticController.instance.shopVersion == "3" ||
	 							StaticController.instance.shopVersion == "2")
						{
							if(gameLevel > 1)
								StaticController.instance.DisplayMessageBox(textManager.GetText("PRACTICE_MIN_LEVEL_SHOP_" + StaticController.instance.shopVersion.ToString()), "whiteTextLabel");
						}
					}
	          		menu22 = StaticController.ScaleRect(menu22, -8);
	          		GUI.DrawTexture(menu22, SymbolAssets.SymbolMinus(), ScaleMode.ScaleToFit);					
					}
		        // The plus button is shown and works only below maxLevel, so the level never
		        // passes maxLevel.
		        if(gameLevel < maxLevel)
		        {
			         menu21 = new Rect(width-80-72, 108, 72, 72);
				
					if(StaticController.iPhoneCheck)
						menu21 = StaticController.RescaleButton(menu21, AnchorPoint.CenterCenter);

					if (GUI.Button(menu21, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")) && gameLevel < maxLevel)
					{
						StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
						gameLevel++;
					}
			          	menu21 = StaticController.ScaleRect(menu21, -8);
			          	GUI.DrawTexture(menu21, SymbolAssets.SymbolPlus(), ScaleMode.ScaleToFit);
				}
			}
			#endregion
			
			int sp = 0;
			
		   {
	         	Rect rule15 = new Rect(width/2 - 180, 160, 240, 32);
	         	GUI.Label(rule15, textManager.GetText("MINIGAME_SETTINGS_PROGRESS"), GUI.skin.GetStyle("mediumWhiteTextLabel"));
				
	          	Rect rule16 = new Rect(width/2 + 20, 160, 160, 32);
	          	GUI.Label(rule16, (sp).ToString(), GUI.skin.GetStyle("mediumWhiteTextLabel"));
			
		        for(int y = 0; y < highscore; y++)
		        {
					Rect rule17 = new Rect(width/2 + 32*y, 132, 32, 32);
		            GUI.Label(rule17, SceneController.instance.progIconStar[1]);
				}
				
				
				Rect rule8 = new Rect(width/2 - 300, 300, 600, 96);
	         	// Per-level info key, for example "MINIGAME_SETTINGS_INFO_" plus the mode name
	         	// plus "_2" at level 2.
	         	GUI.Label(rule8, textManager.GetText("MINIGAME_SETTINGS_INFO_" + miniGameMode.ToString() + "_" + gameLevel.ToString()),GUI.skin.GetStyle("mediumWhiteTextLabel"));
			}
			
#region gaD 2 Learning
	        
	        if (GUI.Button(menu10, string.Empty, GUI.skin.GetStyle("updatedRedButtonSharpSlice")))
	        {
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
					// In practice play, declining opens the practice menu and ends the game; in
					// every case the window goes back to the mode grid.
					if(gameType == GameType.Practice)
					{
						SceneController.instance.showPracticeMenu = true;
						EndGame();
					}
					modeSelected = false;
			}
	        menu10 = StaticController.ScaleStandardWideButton(menu10);
	        GUI.DrawTexture(menu10, SymbolAssets.SymbolThumbDown(), ScaleMode.ScaleToFit);
	        
	         if (GUI.Button(menu11, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
	         {
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				
				// The quest is looked up by name and made current before setup, so the later
				// highscore and reward code works on this level's quest. This name has no zero
				// padding, unlike the "00" format used for segment results.
				Quest quest = Quest.GetQuestByName(SceneController.instance.currentNPC.questList, "math_" + StaticController.gameNames[miniGameMode] + gameLevel);
				SceneController.instance.currentNPC.SetQuestCurrent(quest.GetListNumber());
				
				// Endless and practice play run without a round limit.
				if(endlessMode || gameType == GameType.Practice)
					maxRounds = -1;
			
				// Raising round from 0 closes this settings window on the next GUI event.
				round++;
				StartCoroutine(StaticController.instance.StopJiggle(width, height));
				StartCoroutine(SetupGame(miniGameMode, gameLevel, maxRounds));
				SceneController.instance.hideExitButton = false;
	         }
	         menu11 = StaticController.ScaleStandardWideButton(menu11);
	         GUI.DrawTexture(menu11, SymbolAssets.SymbolThumbUp(), ScaleMode.ScaleToFit);
		}
#endregion		

		GUI.EndGroup();
	}
	
	/// <summary>
	/// Mission-mode results: a completion title, up to three upcoming mission names with a count of
	/// the rest, and a play button that ends the game.
	/// </summary>
	public virtual void DoMissionResults(int width, int height)
	{
		GUI.BeginGroup(new Rect((StaticController.Unscale(StaticController.ScreenWidth())/2) - (width/2), (StaticController.Unscale(StaticController.ScreenHeight())/2) - (height/2), width, height));
		GUI.Label (new Rect(0, 0, width, height), string.Empty, GUI.skin.GetStyle("missionBoxSlice"));
		
        Rect menu1 = new Rect(width / 2 - width*0.45f, 32, width*0.9f, 48);
        GUI.Label(menu1, textManager.GetTextSchoolService("MISSION_COMPLETED_FULL"),GUI.skin.GetStyle("missionMenuTextLabelBig"));
		
		int drawn = 0;
		
		if(MissionManager.HaveMoreMissions())
		{
			//draw minigame info text
			menu1 = new Rect(width/2 - 128, 96, width*0.9f, 48);
			GUI.Label(menu1, textManager.GetTextSchoolService("MISSION_NEXT_MISSION"), GUI.skin.GetStyle("missionMenuTextLabel"));
			
			List<Mission> m = MissionManager.GetMissionList();
			// 3 Next missions
			string missionName = null;

			for(int i = 0; i < m.Count; i++)
			{	
				menu1 = new Rect(width/2 - 128, 160 + drawn*48, 400, 16);
				// The name falls back in order: display name, then segment title, then the
				// localized game title followed by the level.
				if(m[i].segmentDisplayName.ToString() != string.Empty)
					missionName = m[i].segmentDisplayName.ToString();
				else if(m[i].segmentTitle.ToString() != string.Empty)
					missionName = m[i].segmentTitle.ToString();
				else
					missionName = textManager.GetText("MISSION_TITLE_" + m[i].segmentGameName.ToString()) + " " + m[i].segmentGameLevel;
				
				GUI.Label(menu1, missionName, GUI.skin.GetStyle("missionMenuTextLabel"));
				
				
				menu1 = new Rect(width/2 - 160, 160 + drawn*48, 16, 16);
				GUI.Label(menu1, string.Empty, GUI.skin.GetStyle("missionMenuDot"));
				drawn++;
			
				// Stops after three rows; with five missions, three names are listed and "+2" is
				// shown below them.
				if(drawn >= 3)
					break;
			}
			
			if(m.Count > 3)
			{
				menu1 = new Rect(width/2 - 128, 160 + drawn*48, 400, 16);
				GUI.Label(menu1, "+"+(m.Count-3), GUI.skin.GetStyle("missionMenuTextLabel"));
			}
		}
		else
		{
			menu1 = new Rect(width / 2 - 200, 128, 400, 200);
			GUI.Label(menu1, textManager.GetTextSchoolService("MISSIONS_NO_MISSIONS"),GUI.skin.GetStyle("mediumBlackTextLabel"));
		}
		
		menu1 = new Rect(width/2 - 67, height - 148, 96, 96);
      
        if (GUI.Button(menu1, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
        {
			SceneController.instance.hideExitButton = false;
			// In mission mode, EndGame also moves on to the next mission.
			EndGame();
        }
        menu1 = StaticController.ScaleRect(menu1, -4);
        GUI.DrawTexture(menu1, SymbolAssets.SymbolPlay(), ScaleMode.ScaleToFit);
		
		GUI.EndGroup();
	}
	
	//DoResults function
	public virtual void DoResults(int windowID)
	{
		StaticController.windows[windowID].SetActive();

		int popupType = (int)PopupTypes.MinigameResults;			
		
		int width = (int)StaticController.instance.GetPopupWindowWidth(popupType);
		int height = (int)StaticController.instance.GetPopupWindowHeight(popupType);
		
		if(MissionManager.IsMissionMode())
		{
			// Missions use a fixed width of 768 with the popup's current height.
			DoMissionResults(768,height);
		}
		else
		{
			GUI.Label (new Rect((StaticController.Unscale(StaticController.ScreenWidth())/2) - (width/2), (StaticController.Unscale(StaticController.ScreenHeight())/2) - (height/2), width, height), string.Empty, GUI.skin.GetStyle("menuLabelXL"));
			GUI.BeginGroup(new Rect((StaticController.Unscale(StaticController.ScreenWidth())/2) - (width/2), (StaticController.Unscale(StaticController.ScreenHeight())/2) - (height/2), width, height));
			
			Rect ruleLab1 = new Rect(0, 20, width, 32);
			GUI.Label(ruleLab1, textManager.GetText("MINIGAME_SETTINGS_" + miniGameMode.ToString()) + " - " + textManager.GetText("MINIGAME_SETTINGS_DIFFICULTY") + " " + gameLevel, GUI.skin.GetStyle("whiteTextLabel"));
			
			Rect resultsLab = new Rect(0, 60, width, 32);
			string resultsStr = textManager.GetText("MINIGAME_RESULTS_NO_SCORE");
			// The no-score text is replaced once at least one answer was correct.
			if(correctAnswers > 0)
				resultsStr = textManager.GetText("MINIGAME_RESULTS_RESULTS");
			GUI.Label(resultsLab, resultsStr, GUI.skin.GetStyle("largewhiteTextLabel"));
			
			Rect resultLab2 = new Rect(0, 140, width, 32);
			
			string res2 = textManager.GetText("MINIGAME_RESULTS_ADVENTURE_COMPLETED");
			// Practice and highscore play show the number of rounds completed; adventure play
			// shows a completion line.
			if(gameType == GameType.Practice || StaticController.instance.adventureHighscore)
				res2 = textManager.GetText("MINIGAME_RESULTS_ROUNDS_COMPLETED") + "\n" + correctAnswers;
			
			GUI.Label(resultLab2, res2, GUI.skin.GetStyle("mediumWhiteTextLabel"));
			
			if(StaticController.instance.adventureHighscore && StaticController.instance.gameType != GameType.Practice)
			{
				
				for(int k = 0; k < 3; k++)
				{
					
					
					int[] starGoal = new int[] {
						SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetMaxRounds(),
						10,
						15
					};

					int score = Mathf.Max(correctAnswers, SceneController.instance.currentNPC.questList[SceneController.instance.currentNPC.GetQuestCurrent()].GetHighscore());
					
					// Each star is lit if the better of this run and the saved highscore reaches
					// its goal, and the goal number is drawn below the star.
					for(int i = 0; i < 3; i++)
					{
						Rect starRect = new Rect(width/2 - 150 + (i*96), 200, 96, 96);
						if(score >= starGoal[i])
						{
							GUI.Label(starRect, SceneController.instance.progIconStar[1]);
						}
						else
							GUI.Label(starRect, SceneController.instance.progIconStar[0]);
						
						Rect starRect1 = new Rect(width/2 - 150 + (i*96), 275, 96, 96);
						GUI.Label(starRect1, starGoal[i].ToString(), GUI.skin.GetStyle("largewhiteTextLabel"));
					}
				}

			}
			else if(!MissionManager.IsMissionMode())
			{
				// Outside highscore and mission play a single large star is shown.
				Rect starRect = new Rect(width/2 - 64, 200, 128, 128);
				GUI.Label(starRect, SceneController.instance.progIconStar[1]);
			}
			
			Rect menu10 = new Rect(width/2 - 160, height-104, 128, 72);
			if(StaticController.iPhoneCheck)
				menu10 = StaticController.RescaleButton(menu10, AnchorPoint.CenterCenter);
			
			Rect menu11 = new Rect(width/2 + 32, height-104, 128, 72);
			if(StaticController.iPhoneCheck)
				menu11 = StaticController.RescaleButton(menu11, AnchorPoint.CenterCenter);
			
			Rect menu12 = new Rect(width/2 - 64, height-104, 128, 72);
			if(StaticController.iPhoneCheck)
				menu12 = StaticController.RescaleButton(menu12, AnchorPoint.CenterCenter);
			
	        // An adventure run gets only a close button; other play gets a close button and a
	        // restart button.
	        if (gameType == GameType.Adventure && !StaticController.instance.adventureHighscore)
	        {
	          if (GUI.Button(menu12, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
			  	ResultCloseButton();

	          menu12 = StaticController.ScaleStandardWideButton(menu12);
	          GUI.DrawTexture(menu12, SymbolAssets.SymbolThumbUp(), ScaleMode.ScaleToFit);
	        }
	        else
	        {
	          if (GUI.Button(menu10, string.Empty, GUI.skin.GetStyle("updatedRedButtonSharpSlice")))
			  	ResultCloseButton();
	         
				menu10 = StaticController.ScaleStandardWideButton(menu10);
	          GUI.DrawTexture(menu10, SymbolAssets.SymbolDoor(), ScaleMode.ScaleToFit);
	          
	          if (GUI.Button(menu11, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
	            ResultRestartButton(width, height);
	          
				menu11 = StaticController.ScaleStandardWideButton(menu11);
	          GUI.DrawTexture(menu11, SymbolAssets.SymbolRepeat(), ScaleMode.ScaleToFit);
	        }

			GUI.EndGroup();
		}
	}
	
	//ResultCloseButton function
	public virtual void ResultCloseButton()
	{
		StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
		
		// This checks the global game type, not this component's field, to decide whether the
		// practice menu opens.
		if(StaticController.instance.gameType == GameType.Practice)
			SceneController.instance.showPracticeMenu = true;
		
		if(gameType == GameType.Adventure && !StaticController.instance.adventureHighscore)
		{
			// A cleared adventure run moves the tutorial on from the task stage, and past Quest2
			// the in-game tutorial is turned off.
			if(StaticController.tutorialStage == TutorialStage.TasksToComplete)
				SceneController.instance.NextTutorialStage(StaticController.tutorialStage + 1, true);
			else if((int)(StaticController.tutorialStage) > (int)TutorialStage.Quest2)
				SceneController.instance.displayGameTutorial = false;
		}
		else
		{
			// Leaving highscore play at the star stage ends the tutorial.
			if(StaticController.tutorialStage == TutorialStage.StarLevel && StaticController.instance.gameType != GameType.Practice)
				SceneController.instance.NextTutorialStage(TutorialStage.End, false);
			
			SceneController.instance.displayGameTutorial = false;
		}
		
		SceneController.instance.hideExitButton = false;
		// Flags are set before EndGame so its saving and mission steps run with the menu state
		// already in place.
		EndGame();
	}
	
	//ResultRestartButton function
	public virtual void ResultRestartButton(int width, int height)
	{
		// Restart hides the results, keeps the scene, and replays with no round limit.
		StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
		showResults = false;
		StartCoroutine(StaticController.instance.StopJiggle(width, height));
		
		maxRounds = -1;
		
		SceneController.instance.hideExitButton = false;
		
		// Saves this run first; the true flag then starts RestartGame and skips the segment result
		// report.
		SetRewardAndScore(StaticController.instance.GetPlayerID(), true);
	}
	
	//SetRewardAndScore function
	public virtual void SetRewardAndScore(int id, bool restart)
	{
		int quest = SceneController.instance.currentNPC.GetQuestCurrent();
		
		bool newHighscore = false;
		
		// The saved highscore is read before any overwrite so thresholds can be compared with the
		// old value.
		int current = SceneController.instance.currentNPC.questList[quest].GetHighscore();
		
		score = correctAnswers;
		
		if(!MissionManager.IsMissionMode())
		{
			int zen = 0;
			
			// bigger highscore
			if(gameType != GameType.Practice && score > current && !MissionManager.IsMissionMode())
			{
				newHighscore = true;
				zen = 0;
				
				// 5 points for each threshold crossed for the first time: the round target, 10 and
				// 15. For example, old 8, new 16 and target 5 gives 0 + 5 + 5 = 10. With a target
				// of -1 the first threshold never pays.
				if(current < maxRounds && score >= maxRounds)
					zen += 5;
				if(current < 10 && score >= 10)
					zen += 5;
				if(current < 15 && score >= 15)
					zen += 5;
				
				
				if(zen > 0)
				{
					// Points are added to the saved total and to the amount the NPC hands out, and
					// the NPC is flagged as having a reward.
					GameDataManager.ModZen(zen);
					SceneController.instance.zenToGet += zen;
					SceneController.instance.NPCHasReward = true;
				}
			}
			
			// Save highscore
			if(gameType != GameType.Practice)
			{
				
				// Only a strictly higher score is written to the quest.
				if(newHighscore &&!MissionManager.IsMissionMode())
					SceneController.instance.currentNPC.questList[quest].SetHighscore(correctAnswers);
			}
			
			// Segment name with a two-digit level, the same format GameCompleted uses.
			string missionName = "math_"+StaticController.gameNames[miniGameMode] + gameLevel.ToString("00");
			
			bool isHighScoreMode = false;

			if(StaticController.instance.adventureHighscore)
				isHighScoreMode = true;
			
			Quest q = SceneController.instance.currentNPC.questList[quest];
	        // Quest progress is saved only outside practice, and only once at least 5 answers were
	        // correct or 3 mistakes were made.
	        if (gameType != GameType.Practice)
				if(score >= 5 || mistakes >= 3)
				{
					PlayerPrefsHandle.SaveShopQuestUpdate(id, q, newHighscore, isHighScoreMode, score, correctAnswers, maxRounds);
					GameDataManager.ShopQuestUpdate(SceneController.instance.currentNPC.questList);
				}
			
			if(!restart)
			{
				// A segment result is sent when a run with a target reaches both 5 and its target,
				// when highscore play reaches 5, or after 3 mission attempts; the counters are
				// then cleared so they are not reported twice.
				if( (correctAnswers >= 5  && correctAnswers >= maxRounds)  || (isHighScoreMode && correctAnswers >= 5 ) || (missionAttempts >= 3))
				{	
					GameDataManager.AddSegmentResult(missionName, missionCorrects, missionAttempts, APIStrings.noMission.ToString());
					missionAttempts = 0;
					missionCorrects = 0;
				}
			}
		}
		
		
		// Restart runs after all saving, so the saves use this run's counts.
		if(restart)
			StartCoroutine(RestartGame());
	}
	
	
	
	//EarlyExit function (Coroutine)
	public virtual IEnumerator EarlyExit()
	{
		yield break; // an empty iterator, in order to inherit the interface
	}
	//Main function
	public virtual void Main()
	{}

}
