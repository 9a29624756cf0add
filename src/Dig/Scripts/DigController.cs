/*
 * Builds and tears down the block grids of a digging round, and sets up the scene references,
 * sound lookup and GUI layout the rest of the controller relies on. Awake must run first: it fills
 * the sound dictionary from two parallel lists, locates lights, focus points and camera scripts,
 * and places the superstar rectangle. FindCorrectGround maps the current level, digMaterial and an
 * offset type to a block texture. ClearBlocks is a coroutine that shows four tap targets, waits
 * for playerClickToBreak to reach zero, then destroys the inner grid slice by slice. It then drops
 * reward coins and removes the outer, next and previous grids before resetting levelCreated and
 * clearingBlocks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public partial class DigController : MonoBehaviour {

	public GUISkin	customSkin			= null;

	public Transform emptyPrefab		= null;
	public Transform blockPrefab		= null;
	public Transform holePrefab			= null;
	public Transform foodPrefab			= null;
	public Transform hamsterPrefab		= null;
	public Transform chewEffectPrefab	= null;
	public Transform chestPrefab		= null;

	public Texture2D[] zenCoinTex;
	public Transform[] coinPrefab;
	public GameObject blockDestroyEffect;
	public GameObject blockTapEffect;
	public Transform smokeEffect;
	public Texture2D buyBox;
	public Texture2D pluppRing;

	public Vector3 blockSize;
	public Texture2D[] blockTextures;
	public Texture2D[] BGTex;

	public Texture2D[] scoreNumbersGreen = new Texture2D[10];
	public Texture2D starBar;
	public Texture2D depthMeter;
	public Texture2D numberFrame;
	public Texture2D[] starHamster = new Texture2D[3];
	public Texture2D hamsterDirt;

	/// <summary>
	/// Holds the four dig targets spawned by a non-instant ClearBlocks; that method replaces the
	/// array each round, so references from an earlier round are dropped rather than reused.
	/// </summary>
	private GameObject[] targetDigBlocks = new GameObject[4];

	public GameObject digBlock;

	public GameObject introObjectsParent		= null;

	private Vector2 zenTextPosition				= Vector2.zero;

	private string depthMeterText				= string.Empty;

	private float hamsterCurrentOffset			= 0.5f;
	private float hamsterHappyOffset			= 1f;
	private float hamsterSadOffset				= 0.6f;

	private bool hamstersReady					= false;

	public List<HamsterItem> bodyList			= new List<HamsterItem>();
	public List<HamsterItem> headList			= new List<HamsterItem>();
	public List<HamsterItem> faceList			= new List<HamsterItem>();

	//////////////////////////////////////////HAMSTER SPAWN

	private List<HamsterSpawn> spawns			= new List<HamsterSpawn>();

	private List<Transform> hamsters			= new List<Transform>();
	private List<Transform> holeList			= new List<Transform>();

	private bool ignoringRaycast				= false;

	public Font fontLarge						= null;
	public Material fontMaterialLarge			= null;


	////////////////////////////////////////////////CRACK

	public GameObject digCrack;
	public Texture[] crackTextures;
	private List<GameObject> crackList 			= new List<GameObject>();
	public GameObject digTool					= null;

	////////////////////////////////////////////////DOODADS

	public Transform groundPlaceHolder			= null;
	public GameObject[] wallDoodadsGrass;
	public GameObject[] wallDoodadsSand;
	public GameObject[] wallDoodadsDirt;
	public GameObject[] wallDoodadsGravel;
	public GameObject[] wallDoodadsRock;
	public GameObject[] wallDoodadsIron;
	public GameObject[] wallDoodadsDiamond;
	public GameObject[] doodadsGrass;
	public GameObject[] doodadsSand;
	public GameObject[] doodadsDirt;
	public GameObject[] doodadsGravel;
	public GameObject[] doodadsRock;
	public GameObject[] doodadsDiamond;
	public List<AudioClipPlayer> mAudioList = new List<AudioClipPlayer>();
	public GameObject soundClipPrefab = null;
	private AudioClip soundRegularCurrent;
	private bool regularSoundPlaying = false;
	private bool tutorialSoundPlaying = false;

	/// <summary>
	/// Filled in Awake by pairing soundStringList[i] with soundClipList[i], so both lists must line
	/// up by index; a repeated key makes Dictionary.Add throw.
	/// </summary>
	private Dictionary<string, AudioClip> soundDictionary 	= new Dictionary<string, AudioClip>();
	public List<string> soundStringList 					= new List<string>();
	public List<AudioClip> soundClipList 					= new List<AudioClip>();

	public GameObject musicPlayer = null;
	private MusicPlayer musicScript = null;


	public AudioClip[] introSounds;

	public List<DigDoodad> doodadList 		= new List<DigDoodad>();
	public GameObject digToolPrefab 		= null;
	private DigToolShower digToolShower 	= null;

	private List<GameObject> coinList 		= new List<GameObject>();

	private List<GuiObject> gui_objects 	= new List<GuiObject>();

	public Texture2D guiEmoteBad;
	public Texture2D guiEmoteBubble;
	private DigProgressionItem prevProgItem = null;
	private DigProgressionItem currentProgItem = null;
	private bool guiAlphaStart = false;
	private float progressionHamsterMoving = 0.0f;
	public Texture2D hamsterMarker;
	public int[] progressionLayerSizes;
	public Texture2D progressionStartLayer;
	public Texture2D[] progressionLayers;
	public List<DigProgressionItem> progressionItems = new List<DigProgressionItem>();
	private bool prevClickCheck = false;

	//////////////////////////////////////////GUI

	private DigGUIState GUIState		= DigGUIState.Menu;
	private DigGUIState previousGUIState;

	private int tempZen					= 0;

	private Transform dirLight			= null;
	private Transform spotLight			= null;
	private int coinsToPrint = 0;
	private int coinCounter = 0;

	////////////////////////////////////
	//GAME
	////////////////////////////////////

	private bool levelCreated 				= false;
	/// <summary>
	/// Indexed [row, column]; ClearBlocks picks rows 0 to 4 and columns 0 to 3 from it, so it needs
	/// at least 5 by 4 cells and non-null entries at the picked cells.
	/// </summary>
	private Transform[,] innerLevelArray;
	private Transform[,] outerLevelArray;
	private Transform[,] nextLevelArray;
	/// <summary>
	/// The third index is a vertical layer; ClearBlocks destroys only cells whose x or z lies on
	/// the grid border, across every layer.
	/// </summary>
	private Transform[,,] prevLevelArray;

	private bool outerLevelCreated 			= false;
	private bool prevLevelCreated 			= false;

	private Transform menuFocus				= null;
	private Transform shopFocus				= null;
	private Transform dressHamster 			= null;

	private HamsterItem currentBody			= null;
	private HamsterItem currentFace			= null;
	private HamsterItem currentHead			= null;

	private string currentShopSelection		= string.Empty;
	private int currentItemClicked			= -1;

	private Rect backButtonRect;
	private Rect shopButtonRect;
	private Rect numberTextRect;
	private Rect depthMeterRect;

	private bool depthMeterSpinning			= false;

	private string[] numberText				= { string.Empty, string.Empty };
	private int guiHamsterSize				= 96;

	private int roundsPerLevel				= 5;
	private int levelsPerNode				= 5;

	private Rect superstarRect;

	private bool showShopSelection					= false;
	private ScrollInput shopScroll					= new ScrollInput();
	private ScrollInput progressionScroll			= new ScrollInput();

	private int correctAnswer						= 0;
	private int[] multipliers;
	private List<int> numberList 					= new List<int>();
	private bool[] correctHit;
	private bool answeredCorrectly					= false;

	private bool gameInProgress						= false;

	private int difficulty							= 0;
	/// <summary>
	/// Number of coins ClearBlocks drops on a rewarded clear, indexed by difficulty, so difficulty
	/// must stay between 0 and 2.
	/// </summary>
	private int[] rewardAmount						= new int[3] {4, 8, 12};

	//INTRO STUFF

	private bool introFirstTime						= false;

	private Vector3 introMapRot						= new Vector3(0f, 0f, 0f);
	private Vector3 introMapPos;

	private string cinematicPlaying					= string.Empty;


	/////////////////////////////////////
	//DIGGING
	/////////////////////////////////////

	private int level								= 0;
	private int startLevel							= 0;		//player start level
	private int depth								= 0;

	private int comboStreak							= 0;
	private int hamstersHit							= 0;

	private RaycastHit hit;

	private TextMesh instructionText				= null;

	private Transform food							= null;
	private Plane plane;
	private Vector3 startPos;
	private Quaternion startRot;
	private bool throwing							= false;

	/// <summary>
	/// ClearBlocks sets this to 4 and then yields every frame until it falls to zero or below, so
	/// the coroutine stalls while it stays positive.
	/// </summary>
	private int playerClickToBreak					= 0;

	private float guiAlpha							= 1.0f;

	/// <summary>
	/// Reset to false by ClearBlocks both on its early exit and after a full clear.
	/// </summary>
	private bool clearingBlocks						= false;

	public DigMaterial digMaterial;

	private DigGameMode gameMode					= DigGameMode.Regular;

	private CameraControl cameraScript				= null;
	private float cameraDistance					= 3.1f;
	private float cameraHeight						= 5.5f;
	private Vector3 cameraRotation					= new Vector3(45, 180, 0);

	private TextManager textManager					= null;

	public GUIAnimations animationManager			= null;

	///////////////////////////////////PRACTICE

	public Texture2D	tutorialCloseButton			= null;

	private string[] practiceCategoryString			= new string[] {"Multi", "Divi"};
	private int digPracticeLevel					= 0;
	private int digMaxPracticeLevel					= 12;
	private int[] practiceNumber;

	private int[] practiceNumberMulti				= new int[] { 2, 4, 10, 3, 5, 6, 7, 8, 9, 11, 12, 100 };
	private int[] practiceNumberDivi				= new int[] { 2, 4, 10, 3, 5, 6, 7, 8, 9, 11, 12, 100 };
	public Texture2D[] practiceButtonMulti 			= new Texture2D[2];
	public Texture2D[] practiceButtonDivi 			= new Texture2D[2];

	///////////////////////////////////	TUTORIAL
	public int practiceCategoryInt					= 0;
	private bool displayGameTutorial=false;
	public Texture2D[] tutorialBox = new Texture2D[3];
	private float transitionColor=0;
	private bool displayCloseButton=false;
	private bool tutorialUserCanceled=false;
	private Rect tutRect;
	private Vector2 tutorialIndicator=Vector2.zero;
	private Vector2 tutorialIndicator2=Vector2.zero;
	private float tutorialPointWiggle;
	private bool tutorialShowFinger=false;
	private float tutorialTimer=0;
	public Texture2D guiTutorialRing;
	public Texture2D guiTutorialPoint;
	private Rect tutCloseButton=new Rect();



	///////////////////////////////////	MISSION

	public Mission currentMission					= null;
	public Texture2D missionCompleteStamp			= null;
	private float missionClearDelay					= 2.0f;
	private int missionLevelsPerNode;				//how many levels per node in a mission
	private int missionRoundsDone					= 0;	//how many rounds done during the whole game (for each new level)
	private bool showingResults						= false;
	private int missionAttempts 					= 0;
	private int missionCorrects						= 0;
	private DigNodeContent missionContent			= null;

	///////////////////////////////////

	private MenuController mc						= null;

	private GUISkin obranorGuiSkin					= null;
	private DigCountMode digCountMode;

	/// <summary>
	/// Exits at once when no object tagged StaticController exists, leaving every reference below
	/// unset.
	/// </summary>
	public virtual void Awake()
	{
		if( GameObject.FindWithTag("StaticController") == null) return;

		if( StaticController.instance.deviceQuality == DeviceQuality.LowEnd )
			DisableRimlight();

		QualitySettings.blendWeights = BlendWeights.TwoBones;

		textManager = StaticController.instance.textManager;

		soundDictionary.Clear();

		// Indexes soundClipList by the positions of soundStringList, so a shorter clip list throws
		// an out-of-range exception here.
		for( int i=0; i<soundStringList.Count; ++i)
		{
			soundDictionary.Add(soundStringList[i], soundClipList[i]);
		}

		musicScript					= musicPlayer.GetComponent("MusicPlayer") as MusicPlayer;

		// Centres the hamster rectangle horizontally in unscaled units and puts its top 72 units
		// above the bottom edge (0.75 × 96), so a quarter of its height lies below the screen; on
		// a 1024-unit width x is 512 − 48 = 464.
		superstarRect = new Rect(	StaticController.Unscale(StaticController.ScreenWidth()) / 2 - guiHamsterSize/2,
									StaticController.Unscale(StaticController.ScreenHeight()) - guiHamsterSize*0.75f,
									guiHamsterSize,
									guiHamsterSize);

		// Reuses an existing GUIAnimations component or adds one, so animationManager is never
		// left null after Awake.
		if (this.gameObject.GetComponent("GUIAnimations"))
			animationManager = this.gameObject.GetComponent("GUIAnimations") as GUIAnimations;
		else
			animationManager = this.gameObject.AddComponent<GUIAnimations>();

		digMaterial = DigMaterial.Sand;

		cameraScript			= Camera.main.GetComponent("CameraControl") as CameraControl;

		// GameObject.Find returns null for a missing name, so each of these objects must exist in
		// the scene or the .transform access throws.
		dirLight				= GameObject.Find("Directional light").transform;
		spotLight				= Camera.main.transform.Find("Spotlight");
		shopFocus				= GameObject.Find("ShopFocus").transform;
		menuFocus				= GameObject.Find("MenuFocus").transform;

		digCountMode			= DigCountMode.Divi;

		mc = this.GetComponent("MenuController") as MenuController;

		introObjectsParent.SetActive(false);
	}

	public virtual Vector2 GetZenTextPosition()
	{
		return zenTextPosition;
	}

	/// <summary>
	/// Ignores indices past the end of spawns and null entries instead of throwing.
	/// </summary>
	public virtual void SetSpawnBusy(int spawnPos, bool state)
	{
		if (spawns.Count > spawnPos)
		{
			if (spawns[spawnPos] != null)
			{
				spawns[spawnPos].m_busy = state;
			}
		}
	}

	public virtual void RemoveHamster(Transform t)
	{
		hamsters.Remove(t);
	}

	public virtual void RemoveGUIObject(GuiObject guiObject) => gui_objects.Remove(guiObject);

	public virtual void RemoveCoin(GameObject go) => coinList.Remove(go);
	public virtual void AddCoin(GameObject go) => coinList.Add(go);

	public virtual void SetCurrentProgItem(DigProgressionItem item) => currentProgItem = item;

	public virtual void SetPrevProgItem(DigProgressionItem item) => prevProgItem = item;



	/// <summary>
	/// Reading Renderer.material gives this block its own material instance, so setting the texture
	/// changes only the new block and not the prefab's shared material.
	/// </summary>
	public virtual Transform SpawnBlockWithTexture(Vector3 pos, Texture2D tex, Vector3 rot)
	{
	    Transform newBlock = Instantiate(blockPrefab, pos, Quaternion.Euler(rot)) as Transform;
	    Material mat = null;
		mat = newBlock.GetComponent<Renderer>().material;
		mat.mainTexture = tex;

		return newBlock;
	}

	/// <summary>
	/// Picks a texture index as (int)digMaterial plus a band offset, clamped to the last entry of
	/// blockTextures.
	/// </summary>
	public virtual Texture2D FindCorrectGround(string type)
	{
		int finder = 0;
		int addTo = 1;
		int[] materialStartLevels = new int[] { 0, 1, 15, 30, 45, 60, 75, 90 };

		// Outside practice, the second band starts at 15 and so merges with the third; at level 0
		// the next line lowers it back to 1, so a "next" lookup at level 0 lands in band 1.
		materialStartLevels[1] = (previousGUIState != DigGUIState.Practice) ? 15 : materialStartLevels[1];
		materialStartLevels[1] = (level == 0) ? 1 : materialStartLevels[1];

		// "ground" and "wall" look at the current level, "next" one level deeper, "previous" one
		// level up; any other string keeps the initial offset of 1.
		switch (type)
		{
			case "ground" : addTo = 0; break;
			case "wall" : addTo = 0; break;
			case "next" : addTo = 1; break;
			case "previous" : addTo = -1; break;
			default: break;
		}

		// Scans from the deepest band down and takes the first start level not above level +
		// addTo. Example outside practice: level 20 with "next" gives 21; 30 is too high and 15
		// fits, so finder is 2. With "previous" at level 0 the sum is −1, nothing matches and
		// finder stays 0.
		for (int i=materialStartLevels.Length-1; i>-1; --i)
		{
			if (level + addTo >= materialStartLevels[i])
			{
				finder = i;

				// In practice the band index is discarded: a band equal to the current material
				// gives 0, any other gives the type offset itself.
				if (previousGUIState == DigGUIState.Practice)
					finder = (i == (int)digMaterial) ? 0 : addTo;

				break;
			}
		}

		return blockTextures[Mathf.Min(blockTextures.Length - 1, (int)digMaterial + finder)];
	}

	public virtual void CreateDoodads()
	{
		int cols = 5;
		int rows = 5;

		GameObject go = null;
		// Corner of a 5 by 5 grid centred on startPos and raised 2.3 units, offset half a block so
		// positions land on cell centres.
		Vector3 startPos2 = this.startPos + new Vector3((-(cols*blockSize.x)/2)+(blockSize.x/2), 2.3f, (-(rows*blockSize.z)/2)+(blockSize.z/2));

		for (int i=0; i<5; ++i)
		{
			Vector2 positionTable = new Vector2(Random.Range(0, cols), Random.Range(0, rows));
			// Each pass drops the position one unit per level, plus one more per pass.
			Vector3 position = new Vector3(startPos2.x + positionTable.x * blockSize.x,
											startPos2.y - (level+i)*1f,
											startPos2.z + positionTable.y * blockSize.z - 0.5f);
			// The first pass replaces the random cell with column 2 of the front row, pushed 0.5
			// units forward onto the wall.
			if (i == 0)
			{
				position = new Vector3(startPos2.x + 2 * blockSize.x, startPos2.y - (level+i)*1f, startPos2.z - 0.5f);

				// Materials without a case here, and doodad arrays that are empty, leave go null,
				// so no doodad is registered.
				switch (digMaterial)
				{
					case DigMaterial.Dirt :
						go = Instantiate(wallDoodadsDirt[Random.Range(0, wallDoodadsDirt.Length)], position, Quaternion.identity) as GameObject;
						break;

					case DigMaterial.Sand :
						go = Instantiate(wallDoodadsSand[Random.Range(0, wallDoodadsSand.Length)], position, Quaternion.identity) as GameObject;
						break;

					case DigMaterial.Gravel :
						go = Instantiate(wallDoodadsGravel[Random.Range(0, wallDoodadsGravel.Length)], position, Quaternion.identity) as GameObject;
						break;

					case DigMaterial.Rock :
						go = Instantiate(wallDoodadsRock[Random.Range(0, wallDoodadsRock.Length)], position, Quaternion.identity) as GameObject;
						break;

					case DigMaterial.Iron :
						go = Instantiate(wallDoodadsIron[Random.Range(0, wallDoodadsIron.Length)], position, Quaternion.identity) as GameObject;
						break;

					case DigMaterial.Diamond :
						go = Instantiate(wallDoodadsDiamond[Random.Range(0, wallDoodadsDiamond.Length)], position, Quaternion.identity) as GameObject;
						break;

					default:
					break;
				}
				if (go != null)
				{
					go.AddComponent<DigDoodad>();

					DigDoodad doodad		= go.GetComponent("DigDoodad") as DigDoodad;
					// The doodad's exit level is set ten levels below where it was placed.
					doodad.SetExitLevel(level+i+10);
					doodad.destroyEffect	= smokeEffect;
					doodadList.Add(doodad);
				}
			}
		}
	}

	/// <summary>
	/// arg[0] chooses whether coins and the completion sound are given, arg[1] skips the tap
	/// targets and all waits; the array needs at least two elements.
	/// </summary>
	public virtual IEnumerator ClearBlocks(bool[] arg)
	{
		bool reward = arg[0];
		bool instant = arg[1];

		if( !levelCreated )
		{
			clearingBlocks = false;
			yield break;
		}

		// Hides the renderers of the remaining holes and forgets them before the grid goes away.
		for (int i=0; i<holeList.Count; ++i) if (holeList[i]) ((Renderer) holeList[i].GetComponentInChildren(typeof(Renderer))).enabled = false;

		holeList.Clear();


		if (!instant)
		{
			int[] rows = new int[4];
			int[] columns = new int[4];

			targetDigBlocks = new GameObject[4];

			for (int i=0; i<4; ++i)
			{
				// Redraws a cell until it differs from every earlier pick; 4 draws out of 20 cells
				// keep the retries few.
				for (;;)
				{
					bool unique = true;
					rows[i] = Random.Range(0, 5);
					columns[i] = Random.Range(0, 4);

					for (int ii=0; ii<i; ++ii)
						if (rows[i] == rows[ii] && columns[i] == columns[ii])	unique = false;

					if (unique) break;
				}
			}

			for (int i=0; i<4; ++i)
			{
				// Lifts each target slightly above the top of the block it sits on.
				Vector3 spawnPos = innerLevelArray[rows[i], columns[i]].position+ new Vector3(0, 0.02f, 0);

				GameObject newBlock = Instantiate(digBlock, spawnPos, Quaternion.identity) as GameObject;
				targetDigBlocks[i] = newBlock.gameObject;
			}

			playerClickToBreak = 4;

			// Shows the tool for the current material while the targets are up; −1 hides it once
			// all four are broken.
			StartCoroutine(digToolShower.SetTool((int)digMaterial));

			// Yielding 0 resumes on the next frame, so this loop checks the counter once per
			// frame.
			while (playerClickToBreak > 0)
				yield return 0;

			StartCoroutine(digToolShower.SetTool(-1));
		}

		if (StaticController.tutorialStage == TutorialStage.Quest2) NextTutorialStage(TutorialStage.HighscoreMode, false);

		if (!instant)
		{
			if (reward)
			{
				PlayRegularAudio("LevelComplete", false, 0.2f);
			}
		}

		// Destroys the inner grid one z slice at a time, with a short random pause between slices
		// unless instant, so the floor breaks away in stages.
		for (int z = 0; z < innerLevelArray.GetLength(1); z++)
		{
			for (int x = 0; x < innerLevelArray.GetLength(0); x++)
			{
				if (innerLevelArray[x, z] != null)
				{
					GameObject destroyEffect = Instantiate (blockDestroyEffect, innerLevelArray[x, z].position, Quaternion.identity) as GameObject;

					DigEffect effectScript = destroyEffect.GetComponent("DigEffect") as DigEffect;

					effectScript.Emit((int)digMaterial);

					Destroy(innerLevelArray[x,z].gameObject);
				}
			}

			if (!instant) yield return new WaitForSeconds(Random.Range(0.1f, 0.25f));

			// Cracks are removed along with the first slice, not at the end.
			if (z == 0)
			{
				for (int i=0; i<crackList.Count; ++i) Destroy(crackList[i]);

				crackList.Clear();
			}
		}

		if (reward)
		{
			// Each coin lands within ±0.8 units on x and z, at height 3.5 − (level + 1); at level
			// 2 that is 0.5. The integer Random.Range(0, 4) yields 0 to 3, so coinPrefab needs at
			// least four entries.
			for (int i=0; i<rewardAmount[difficulty]; ++i)
			{
				Transform coin = Instantiate(coinPrefab[Random.Range(0,4)],
				                             new Vector3(Random.Range(-0.8f, 0.8f), 3.5f-(level+1), Random.Range(-0.8f, 0.8f)),
				                             Quaternion.identity) as Transform;
				DigCoin coinScr = coin.GetComponent("DigCoin") as DigCoin;
				coinScr.onTimer = true;
				coinScr.StartCoroutine("Init", 0.0f);
				// Links each coin back to this controller before it is tracked in coinList.
				coinScr.digControllerScript = this;
				coinList.Add(coin.gameObject);
			}
		}
		// Waits one second after the coins appear before the surrounding grids are removed.
		if (!instant) yield return new WaitForSeconds(1.0f);
		if (outerLevelCreated)
		{
			for (int z = 0; z < outerLevelArray.GetLength(1); z++)
			{
				for (int x = 0; x < outerLevelArray.GetLength(0); x++)
				{
					// Only border cells of the outer grid are destroyed here.
					if (x == 0 || x == outerLevelArray.GetLength(0) - 1 || z == 0 || z == outerLevelArray.GetLength(1) - 1)
					{
						Destroy(outerLevelArray[x, z].gameObject);
					}
				}
			}
			outerLevelCreated = false;
		}

		// Every cell of the next grid is destroyed without a created flag, so each entry must be
		// set or .gameObject throws.
		for (int z = 0; z < nextLevelArray.GetLength(1); z++)
		{
			for (int x = 0; x < nextLevelArray.GetLength(0); x++)
			{
				Destroy(nextLevelArray[x, z].gameObject);
			}
		}

		if (prevLevelCreated)
		{
			for (int z = 0; z < prevLevelArray.GetLength(1); z++)
			{
				for (int x = 0; x < prevLevelArray.GetLength(0); x++)
				{
					for (int y = 0; y < prevLevelArray.GetLength(2); ++y)
					{
						if (x == 0 || x == prevLevelArray.GetLength(0) - 1 || z == 0 || z == prevLevelArray.GetLength(1) - 1)
						{
							Destroy(prevLevelArray[x, z, y].gameObject);
						}
					}
				}
			}
			prevLevelCreated = false;
		}

		// Clearing both flags lets a new level be built and a new clear be started.
		levelCreated = false;
		clearingBlocks = false;

		yield break;
	}

	public virtual void ClearBlockReminder() => PlayRegularAudio("Tutorial8", false);

	/// <summary>
	/// Only empties the tracking list; the coin objects themselves stay in the scene.
	/// </summary>
	public virtual void ClearCoinList()
	{
		coinList.Clear();
		Debug.Log("List cleared");
	}
}
