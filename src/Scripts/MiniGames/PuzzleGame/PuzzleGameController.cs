/*
 * Runs a number-puzzle minigame: the player drags numbered pieces from a tray onto three board
 * spots so their values rise from left to right. In Sort mode any increasing answer values work;
 * in Neighbours mode the answers are three consecutive values and one of them starts on the board.
 * OnAwake sets up the camera, player and NPC, OnSetupGame spawns the tray and its done button, and
 * each NewRound builds the spots, three answer pieces and five distractors from a level-based
 * value range. Update handles picking up, dragging along a plane over the tray and dropping, and
 * enables the done button only while all three spots hold a piece. Pressing it calls
 * RegisterAttempt, which leads to CorrectPuzzle (next round) or WrongPuzzle (mistake count,
 * restart or early exit).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic; 

[Serializable]
public class PuzzleGameController : MiniGame {
  public Transform shelfPrefab;
  public Transform trayPrefab;
  public Transform[] puzzlePrefab = new Transform[3];
  public Transform puzzleSpot;
  public bool[] shelfCompartmentBusy = new bool[8];
  public TextMesh[] spotTexts = new TextMesh[3];
  public Transform[] puzzleSpots = new Transform[3];
  /// <summary>
  /// World coordinates of each board spot, filled by NewRound: spot i sits at the board's x + 1.5 -
  /// 1.5*i, so spot 0 is at +1.5 and spot 2 at -1.5, and 0.1 along z from the board.
  /// </summary>
  public float[] spotOriginX = new float[3];
  public float[] spotOriginY = new float[3];
  public float[] spotOriginZ = new float[3];
  public PuzzleSpotScript[] puzzleSpotScript = new PuzzleSpotScript[3];
  public TextMesh spawnText;
  
  /// <summary>
  /// Number of tray slots; NewRound fills each of them every round (three answer pieces plus five
  /// distractors), and the slot pickers keep drawing until they find a free slot, so this must
  /// match the eight-entry slot arrays and the number of pieces created.
  /// </summary>
  private int puzzleSpawnPoints = 8;
  /// <summary>
  /// Slot offsets relative to the tray spawn point, built by SetupStartPosArray.
  /// </summary>
  private Vector3[] puzzleSpawn = new Vector3[8];
  /// <summary>
  /// Marks slots taken in the current round; NewRound clears it before spawning.
  /// </summary>
  private bool[] puzzleSpawnBusy = new bool[8];
  /// <summary>
  /// Nonzero means Neighbours mode and zero means Sort mode; NewRound sets it from the game mode at
  /// the start of each round.
  /// </summary>
  public int preplacing = 1;
  /// <summary>
  /// Indexed by board position (0 left, 1 middle, 2 right): preplacedPos holds 1 for the single
  /// position whose piece starts on the board, preplacedVal the answer value and preplacedReq the
  /// value that spot demands; both values are equal and only set in Neighbours mode.
  /// </summary>
  public int[] preplacedPos = new int[3];
  public int[] preplacedVal = new int[3];
  public int[] preplacedReq = new int[3];
  /// <summary>
  /// Mirrors the done button's state, which Update ties to all three spots being filled.
  /// </summary>
  public bool buttonActive = false;
  /// <summary>
  /// While true, Update refuses pickups; NewRound sets it and clears it one second later through
  /// ResetPuzzling, and each pickup sets it again.
  /// </summary>
  public bool alreadyPuzzling = false;
  public CallButton doneButtonScript;

  /// <summary>
  /// Answer value bounds, used with Random.Range so the maximum is exclusive; NewRound recomputes
  /// both pairs each round.
  /// </summary>
  private int rangeMin = 1;
  private int rangeMax = 10;
  /// <summary>
  /// Bounds passed to CreateRandomPuzzlePiece for distractor values.
  /// </summary>
  private int randomRangeMin = 1;
  private int randomRangeMax = 10;
  /// <summary>
  /// Sort-mode answer values per position, reset to -1 by NewRound before drawing; distractors may
  /// reuse their digits reversed.
  /// </summary>
  private int[] prevNumbers = new int[3];
  
  private List<ShopItemContainer> itemList = new List<ShopItemContainer>();
  private Transform puzzleStart;
  private Transform tray;

  //Item Holding
  private RaycastHit hit;
  /// <summary>
  /// Slanted plane over the tray onto which the cursor ray is projected while dragging;
  /// SetItemPlane rebuilds it on each click that hits something.
  /// </summary>
  private Plane plane;
  private MiniGameMode gameMode;
  private float cameraDistance = 5f;
  private float cameraHeight = 0.5f;
  private Vector3 cameraRotation = new Vector3(15,180,0);
  private Transform doneButton;

  /// <summary>
  /// Set while a piece is dragged; DestroyItems and CorrectPuzzle clear it so no drag outlives the
  /// removed pieces.
  /// </summary>
  private bool gotItem = false;
  private Transform currentItem;
  private Vector3 itemOffset = new Vector3(0,0,0);
  private Vector3 itemCenterOffset;
  private float planePickUpOffset = 0.5f;

  /// <summary>
  /// Registers the two modes with seven levels each, fixes the camera on the PuzzleStart object,
  /// places the player, hides the NPC that OnEndGame shows again, and removes any pieces still
  /// tagged PuzzleItem.
  /// </summary>
  public override void OnAwake() {
    modeList =  new MiniGameMode[] {MiniGameMode.Sort, MiniGameMode.Neighbours};
    // Labels come from text keys built from the mode names, so their order follows modeList.
    toolbarStrings = new string[] { textManager.GetText ("MINIGAME_SETTINGS_" + modeList[0].ToString()), textManager.GetText ("MINIGAME_SETTINGS_" + modeList[1].ToString())};
    maxLevels = new int[] {7, 7};

    //PUZZLE
    cameraScript = Camera.main.GetComponent("CameraControl") as CameraControl;
    puzzleStart = GameObject.Find("PuzzleStart").transform;
    cameraScript.SetCamera(CameraMode.Static, puzzleStart);
    cameraScript.SetCameraDist(cameraDistance);
    cameraScript.SetCameraHeight(cameraHeight);
    // On iPhone the camera target offset is raised and shortened.
    if (StaticController.iPhoneCheck) {
      cameraScript.SetTargetOffset(new Vector3(0,0.75f, 2));
      cameraScript.SetStaticRotation(cameraRotation + new Vector3(0,0,0));
    }
    else {
      cameraScript.SetTargetOffset(new Vector3(0,0,4));
      cameraScript.SetStaticRotation(cameraRotation);
    }

    //Move the player
    if (StaticController.instance.gameType == GameType.Practice) {
      SceneController.instance.PlayerEnabled(false);
      // In Practice the player is moved 2 units along z from the board, keeping its own height.
      float newX = puzzleStart.position.x;
      SceneController.instance.player.position = new Vector3(newX, SceneController.instance.player.position.y, puzzleStart.position.z + 2);
    }
    // Targets the board at the player's own height so the player turns only around the vertical
    // axis.
    SceneController.instance.player.LookAt(new Vector3(puzzleStart.position.x, SceneController.instance.player.position.y, puzzleStart.position.z));
    
    // The hidden NPC is the current one in normal play and the object named NPCHake in Practice or
    // mission mode; OnEndGame repeats this test to show it again.
    if (StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
      SceneController.instance.ToggleRendererInHierarchy(SceneController.instance.currentNPC.gameObject, false);
    else
    {
      GameObject hake = GameObject.Find("NPCHake");
      SceneController.instance.ToggleRendererInHierarchy(hake, false);
    }
    
    // Slot offsets must exist before NewRound spawns pieces.
    SetupStartPosArray();

    GameObject[] pieces = null;
    pieces = GameObject.FindGameObjectsWithTag("PuzzleItem");
    foreach (GameObject item in pieces) {
      Destroy(item);
    }
  }

  /// <summary>
  /// Creates a standalone text object at pos with the large game font in black and a LookAt aimed
  /// at the main camera, and returns its TextMesh; a MeshRenderer is added only if none is already
  /// present.
  /// </summary>
  public virtual TextMesh Add3DText (Vector3 pos) {
    GameObject go = new GameObject();
    go.transform.position = pos;
    TextMesh t = go.AddComponent<TextMesh>();
    MeshRenderer mr = null;
    mr = go.GetComponent("MeshRenderer") as MeshRenderer;
    if (mr == null)
      mr = go.AddComponent<MeshRenderer>();
    LookAt look = go.AddComponent<LookAt>();
    t.font = StaticController.instance.fontLarge;
    t.characterSize = 0.13f;
    t.anchor = TextAnchor.MiddleCenter;
    t.alignment = TextAlignment.Left;
    t.offsetZ = -0.01f;
    t.lineSpacing = 1.2f;
    t.text = "Pussla från liten till stor";
    
    mr.material = StaticController.instance.fontMaterialLarge;
    mr.material.SetColor("_Color", Color.black);
    look.target = Camera.main.transform;
    look.selectedAxis = new Vector3(0, 1, 1);
    return t;
  }

  /// <summary>
  /// Moves spawnText 2 units toward the camera over one second, then back to its start. Each frame
  /// lerps from the current position with a growing factor, so motion eases in and ends near the
  /// target; while timeScale is 0 the loops end at once, leaving the text where it is.
  /// </summary>
  public virtual IEnumerator ZoomText() {
    float time = 1.0f;
    float elapsedTime = 0;
    Vector3 startPos = spawnText.transform.position;
    Ray ray = new Ray (startPos, (Camera.main.transform.position    - startPos).normalized);
    Vector3 targetPoint = ray.GetPoint (2);
    
    while (elapsedTime < time && Time.timeScale > 0) {
      spawnText.transform.position = Vector3.Lerp(spawnText.transform.position, targetPoint, (elapsedTime * (1.0f/time)));
      elapsedTime += Time.deltaTime;
      yield return null;
    }
    elapsedTime = 0;
    while (elapsedTime < time && Time.timeScale > 0) {
      spawnText.transform.position = Vector3.Lerp(spawnText.transform.position, startPos, (elapsedTime * (1.0f/time)));
      elapsedTime += Time.deltaTime;
      yield return null;
    }
  }

  /// <summary>
  /// Places the tray 7 units along a ray aimed below the camera's forward direction, stores mode
  /// for NewRound, finds the done button inside the tray and starts the first round.
  /// </summary>
  public override void OnSetupGame(MiniGameMode mode, int level) {
    
    Vector3 castOffset = new Vector3(0,-1.2f,0);
    float castDistance = 7f;
    
    Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward + castOffset);
    
    Vector3 spawnPos = ray.GetPoint(castDistance);
    
    tray = Instantiate(trayPrefab, spawnPos, Camera.main.transform.rotation);
    // Zeroes the tray's x angle, dropping the camera's pitch while keeping its yaw and roll.
    tray.rotation = Quaternion.Euler(0, tray.rotation.eulerAngles.y, tray.rotation.eulerAngles.z);
    
    gameMode = mode;
    
    //Done button
    doneButton = tray.Find("CallButton/CallButton");
    doneButtonScript = doneButton.GetComponent("CallButton") as CallButton;
    
    StartCoroutine(NewRound());
  }

  public virtual void DestroyText() { 
    Destroy(spawnText);
  }

  /// <summary>
  /// Builds two rows of four slots: even i gives x = -1 + 0.5i at z -0.5, odd i gives x = -1.5 +
  /// 0.5i at z 0.5, so both rows sit at x = -1, 0, 1, 2 (i=4 and i=5 both give x=1), all 0.6 above
  /// the spawn point.
  /// </summary>
  public virtual void SetupStartPosArray() {
    
    for (int i = 0; i < puzzleSpawnPoints; i++) {
      if (i % 2 == 0) //Even
        puzzleSpawn[i] = new Vector3(-1 + i*0.5f, 0.6f, -0.5f);
      else            //Odd
        puzzleSpawn[i] = new Vector3(-1.5f + i*0.5f, 0.6f, 0.5f);
    }
    
  }

  /// <summary>
  /// Spawns one answer piece of the given type (0 left, 1 middle, 2 right) in a random free tray
  /// slot. Sort mode shows val; Neighbours mode shows preplacedVal[type], and the piece for the
  /// pre-placed position is snapped onto its spot, scaled to 2, made kinematic without gravity and
  /// marked stuck, which Update treats as not pickable.
  /// </summary>
  public virtual void CreatePuzzlePiece(int type, Vector3 spawn, int val) {
    // Draws slots until a free one appears; NewRound clears every slot and creates exactly eight
    // pieces, one per slot.
    int pos = UnityEngine.Random.Range(0, puzzleSpawnPoints);
    
    
    while (puzzleSpawnBusy[pos] == true) 
      pos = UnityEngine.Random.Range(0, puzzleSpawnPoints);
    puzzleSpawnBusy[pos] = true;
    Transform newPiece = Instantiate(puzzlePrefab[type], spawn + (puzzleSpawn[pos]), Quaternion.identity);
    
    PuzzleItem pItem = null;
    pItem = newPiece.gameObject.GetComponent("PuzzleItem") as PuzzleItem;

    pItem.zStart = (int)(spawn.z + 1);

    pItem.myPieceType = type;
    
    if (preplacing == 0)
      pItem.myValue = val;
    else
      pItem.myValue = preplacedVal[type];
      
    pItem.valueText.text = pItem.myValue.ToString();
    
    switch (type) {
    case 0:
      pItem.puzzlePosition = PuzzlePart.Left;
      break;
    case 1:
      pItem.puzzlePosition = PuzzlePart.Middle;
      break;
    case 2:
      pItem.puzzlePosition = PuzzlePart.Right;
      break;
    default:
      break;
    }

    if (preplacing != 0 && preplacedPos[type] == 1) {
      pItem.preplaced = true;
      pItem.transform.position = puzzleSpotScript[type].transform.position + new Vector3(0,0,0);
      pItem.transform.rotation = puzzleSpotScript[type].transform.rotation;
      pItem.transform.localScale = new Vector3(2f,2f,2f);
      pItem.GetComponent<Rigidbody>().isKinematic = true;
      pItem.GetComponent<Rigidbody>().useGravity= false;
      pItem.ChangeFace("Pickup");
      pItem.stuckAtWall = true;
    }
  }

  /// <summary>
  /// Spawns a distractor of random type in a free slot with a value from [min, max). From level 2
  /// up the value is reshaped to resemble an answer: reversed answer digits, a neighbour-like
  /// ending, or a round middle value.
  /// </summary>
  public virtual void CreateRandomPuzzlePiece(int min, int max, Vector3 spawn, int offset) {
    int pos = UnityEngine.Random.Range(0, puzzleSpawnPoints);

    while (puzzleSpawnBusy[pos] == true) 
      pos = UnityEngine.Random.Range(0, puzzleSpawnPoints);

    puzzleSpawnBusy[pos] = true;
    int type = UnityEngine.Random.Range(0, 3);
    Transform newPiece = Instantiate(puzzlePrefab[type], spawn + (puzzleSpawn[pos]), Quaternion.identity);
    
    PuzzleItem pItem = null;
    pItem = newPiece.gameObject.GetComponent("PuzzleItem") as PuzzleItem;

    pItem.zStart = (int)(spawn.z + 1);
    
    pItem.myPieceType = type;

    pItem.myValue = UnityEngine.Random.Range(min, max);

    pItem.valueText.text = pItem.myValue.ToString();
    
    // split repeats the per-level step chosen in NewRound; offset is the value NewRound passes in
    // for this round.
    if (gameLevel > 1 && type != -1) {
      string digits = null;
      string clippedString = string.Empty;
      int split = 0;
      switch (gameLevel) {
      case 2:
        split = 1;
        break;
      case 3:
        split = 10;
        break;
      case 4:
        split = 10;
        break;
      case 5:
        split = 100;
        break;
      case 6:
        split = 1000;
        break;
      case 7:
        split = 100;
        break;
      default:
        break;
      }
      
      // In Sort mode every type enters this branch, and when no reversal is drawn the value from
      // [min, max) is kept.
      if (type != 1 || preplacing == 0) { //Not for middle tile if step 2, create tiles with varying digits
        // 20% chance, never on level 4: reverses the answer's digit string, e.g. 123 becomes 321
        // and 120 becomes "021", which parses to 21.
        if (UnityEngine.Random.Range(0,10) < 2 && gameLevel != 4) {                //step 3 -> Randomly when there is a range, take the integer from preplaced value and reorder its digits
          if (preplacing != 0)
            digits = preplacedVal[type].ToString();
          else
            digits = prevNumbers[type].ToString();
          
          for (int i = digits.Length - 1; i > -1; i--) {                    
            clippedString += digits[i];
          }
          
          int.TryParse (clippedString, out pItem.myValue);
        }
        else if (preplacing != 0) {                                                        //step 1 and 2 -> set it to be within range of preplaced value
          // reqOffset makes the value end just below or just above a multiple of split: on level 3
          // (split 10, offset 0) a left piece gets 9, 19 ... 99 and a right piece 1, 11 ... 91.
          int reqOffset = 0;
          switch (type) {
          case 0:
            reqOffset = split-1;
            break;
          case 2:
            reqOffset = 1;
            break;
          default:
            break;
          }
          pItem.myValue = reqOffset + (UnityEngine.Random.Range(0, 10) * split) + offset;
        }
      }
      else {                                                                            //step 3 -> preplace middle tile
        // Same form as the round's centre value tempSlump (1 to 9 times split plus offset), so it
        // looks like a plausible middle.
        pItem.myValue = (UnityEngine.Random.Range(1, 10) * split) + offset;
      }
      
      pItem.valueText.text = pItem.myValue.ToString();
    }
    
    switch (type) {
    case 0:
      pItem.puzzlePosition = PuzzlePart.Left;
      break;
    case 1:
      pItem.puzzlePosition = PuzzlePart.Middle;
      break;
    case 2:
      pItem.puzzlePosition = PuzzlePart.Right;
      break;
    default:
      break;
    }
  }
  
  /// <summary>
  /// Ends the game after one second; outside mission mode maxRounds becomes 0, so any later
  /// NewRound goes straight to the results branch.
  /// </summary>
  public override IEnumerator EarlyExit() {
    roundStarted = false;
    yield return new WaitForSeconds(1);
    ShowResults();
    DestroyItems();
    maxRounds = MissionManager.IsMissionMode() ? maxRounds : 0;
    SoundOnEndGame();
  }
  
  
  /// <summary>
  /// Invoked one second after a round starts to allow pickups again.
  /// </summary>
  public virtual void ResetPuzzling() {
    alreadyPuzzling = false;
  }

  /// <summary>
  /// Starts the next round while rounds remain (a negative maxRounds means no limit); otherwise,
  /// after 1.5 seconds, shows results and completes the game. A round sets the mode, derives value
  /// ranges from the level, chooses the answers, builds the three spots and fills every tray slot.
  /// </summary>
  public virtual IEnumerator NewRound() {
    if ((maxRounds < 0) || (correctAnswers < maxRounds)) {
      // Twenty smoke puffs at random points just above the tray's collider.
      for (int i = 0; i < 20; i++) {
        Transform smoke = Instantiate (SceneController.instance.bigSmoke, new Vector3(UnityEngine.Random.Range(tray.GetComponent<Collider>().bounds.min.x, tray.GetComponent<Collider>().bounds.max.x), tray.GetComponent<Collider>().bounds.max.y + UnityEngine.Random.Range(0.1f, 0.3f), UnityEngine.Random.Range(tray.GetComponent<Collider>().bounds.min.z, tray.GetComponent<Collider>().bounds.max.z)), Quaternion.identity);
      }
      AudioController.instance.PlaySoundEffect("RemoveItems");
      buttonActive = false;
      roundStarted = true;
      alreadyPuzzling = true;
      // Blocks pickups for the first second of the round.
      Invoke("ResetPuzzling", 1.0f);
      if (gameMode == MiniGameMode.Sort) {
        StartCoroutine(AudioController.instance.PlayRegularAudio("puzzle_start_sort"));
        preplacing = 0;
      }
      else if (gameMode == MiniGameMode.Neighbours) {
        StartCoroutine(AudioController.instance.PlayRegularAudio("puzzle_start_neighbours"));
        preplacing = 1;
      }
      
      if (preplacing != 0) {
        myIphoneInfo = textManager.GetText ("PUZZLE_INSTRUCTION_NEIGHBOURS");
        StaticController.instance.SetWindowJiggle(320, 128, (int)PopupTypes.MiniGameInstructions);
      }
      else {
        myIphoneInfo = textManager.GetText ("PUZZLE_INSTRUCTION_SORT");
        StaticController.instance.SetWindowJiggle(320, 128, (int)PopupTypes.MiniGameInstructions);
      }
      
      int tempSlump = 0;
      int offset = 0;
      
      if (gameLevel == 1) {
        rangeMin = 1;
        rangeMax = 10;
        randomRangeMin = 1;
        randomRangeMax = 10;
      }
      else {
        int split = 0;
        switch (gameLevel) {
        case 2:
          split = 1;
          offset = 10;
          break;
        case 3:
          split = 10;
          break;
        case 4:
          split = 10;
          // Level 4 shifts the whole range by 100 to 400 in steps of 100.
          offset = UnityEngine.Random.Range(1, 5) * 100;
          break;
        case 5:
          split = 100;
          break;
        case 6:
          split = 1000;
          break;
        case 7:
          split = 100;
          offset = 1000;
          break;
        default:
          break;
        }
        
        // Example, level 3 with a draw of 4: tempSlump is 40; Sort answers come from [30, 50),
        // Neighbours answers become 39, 40 and 41, and distractors use [30, 50).
        tempSlump = (UnityEngine.Random.Range(1, 10) * split) + offset;  // Give it a random [X]0 / 1000
        if (preplacing != 0) {      //shorter range for tougher game
          rangeMin = tempSlump - 1;
          rangeMax = tempSlump + 1;
        }
        else {                    //otherwise wide range for easier game
          rangeMin = tempSlump - split;
          rangeMax = tempSlump + split;
        }
        randomRangeMin = tempSlump - split;  // Give it a random [X]0 / 1000
        randomRangeMax = tempSlump + split;
      }
      
      if (preplacing != 0) {
        // Above level 1, rangeMax - 2 equals rangeMin and Random.Range returns that bound, so the
        // answers are tempSlump - 1, tempSlump and tempSlump + 1; on level 1 the start is 1 to 7,
        // keeping values at most 9.
        int preplacedValueStart = UnityEngine.Random.Range (rangeMin, rangeMax - 2); // Divide in range
        for (int i = 0; i < 3; i++) {
          preplacedVal[i] = preplacedValueStart + i;
          preplacedReq[i] = preplacedVal[i];
        }
        
        for (int i = 0; i < 3; i++) {
          preplacedPos[i] = 0;
        }
        // Exactly one position starts with its piece on the board.
        int preplacedPosition = UnityEngine.Random.Range(0,3);
        preplacedPos[preplacedPosition] = 1;
      }
      
      //Setup the 3 spots for the things to go into
      Transform puzzleBoard = GameObject.Find("PuzzleStart").transform;
      for (int i = 0; i < 3; i++) {
        spotOriginX[i] = puzzleBoard.transform.position.x + 1.5f - i * 1.5f;
        spotOriginY[i] = puzzleBoard.transform.position.y;
        spotOriginZ[i] = puzzleBoard.transform.position.z + 0.1f;
        
        // New spots are created every round and their scripts cached for IsPuzzleFilled and the
        // pre-placed piece.
        puzzleSpots[i] = Instantiate(puzzleSpot, new Vector3(spotOriginX[i], spotOriginY[i], spotOriginZ[i]), Quaternion.Euler(0,0,0));
        
        puzzleSpotScript[i] = puzzleSpots[i].gameObject.GetComponent("PuzzleSpotScript") as PuzzleSpotScript;
        
        puzzleSpotScript[i].myId = i;
        // In Neighbours mode each spot demands its exact consecutive value; Sort mode leaves
        // reqValue as the prefab sets it.
        if (preplacing != 0) {
          puzzleSpotScript[i].reqValue = preplacedReq[i];
          puzzleSpotScript[i].myHeldPieceType = puzzleSpotScript[i].myId;
        }
        switch (i) {
        case 0:
          puzzleSpotScript[i].puzzlePosition = PuzzlePart.Left;
          break;
        case 1:
          puzzleSpotScript[i].puzzlePosition = PuzzlePart.Middle;
          break;
        case 2:
          puzzleSpotScript[i].puzzlePosition = PuzzlePart.Right;
          break;
        default:
          break;
        }
      }
      
      for (int i = 0; i < puzzleSpawnPoints; i++) {
        puzzleSpawnBusy[i] = false;
      }
      
      for (int i = 0; i < 3; i++) {
        prevNumbers[i] = -1;
      }
      for (int i = 0; i < 3; i++) {
        int min = 0;
        int max = 0;
        int val = 0;
        if (preplacing == 0) { //Only use dynamic ranges for the old puzzle
          // Sort answers strictly increase: each minimum is one above the previous answer and each
          // maximum leaves room for those still to come. Level 1 example: left from [1, 8) gives
          // 3, middle from [4, 9) gives 6, right from [7, 10) gives 8.
          if (i == 0)
            min = rangeMin;
          else
            min = prevNumbers[i-1] + 1;
          max = rangeMax - (2-i);
          
          val = UnityEngine.Random.Range(min, max);
          prevNumbers[i] = val;
        }
        // Pieces spawn at the tray's centre, 0.2 below the top of its collider, shifted by their
        // slot offset.
        CreatePuzzlePiece(i, new Vector3(tray.position.x, tray.GetComponent<Collider>().bounds.max.y - 0.2f, tray.position.z), val);
      }
      
      // The remaining five slots get distractors.
      for (int i = 0; i < puzzleSpawnPoints-3; i++) {
        CreateRandomPuzzlePiece(randomRangeMin, randomRangeMax, new Vector3(tray.position.x, tray.GetComponent<Collider>().bounds.max.y - 0.2f, tray.position.z), offset);
      }
    }
    else {
      yield return new WaitForSeconds(1.5f);
      ShowResults();
      SoundOnEndGame();
      GameCompleted();
    }
  }
  
  /// <summary>
  /// A spot value of -1 means empty; all three must be filled for the done button.
  /// </summary>
  public virtual bool IsPuzzleFilled() {
    for (int i = 0; i < 3; i++) {
      if (puzzleSpotScript[i].myValue == -1)
        return false;
    }
    return true;
  }
  
  /// <summary>
  /// Undoes OnAwake: re-enables the player, shows the NPC hidden there, returns the camera to
  /// following the player, and removes pieces, spots, this controller and the tray.
  /// </summary>
  public override void OnEndGame() {
    SceneController.instance.PlayerEnabled(true);
    if (StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
      SceneController.instance.ToggleRendererInHierarchy(SceneController.instance.currentNPC.gameObject, true);
    else
    {
      GameObject hake = GameObject.Find("NPCHake");
      SceneController.instance.ToggleRendererInHierarchy(hake, true);
    }
    cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
    DestroyItems();
    Destroy(this.gameObject);
    if (tray)
      Destroy(tray.gameObject);
  }

  /// <summary>
  /// Each adjacent pair of filled spots must strictly increase; a pair with an empty spot is
  /// skipped, so 5 and 5 fail while 5 and -1 pass.
  /// </summary>
  public virtual bool CheckPuzzleState() {
    for (int i = 0; i < 2; i++) {
      PuzzleSpotScript pScript = null;
      pScript = puzzleSpots[i].gameObject.GetComponent("PuzzleSpotScript") as PuzzleSpotScript;
      
      PuzzleSpotScript otherPScript = null;
      otherPScript = puzzleSpots[i + 1].gameObject.GetComponent("PuzzleSpotScript") as PuzzleSpotScript;
      
      if (pScript.myValue >= otherPScript.myValue && pScript.myValue != -1 && otherPScript.myValue != -1) {
        Debug.Log("Pusselbitarna sitter i fel ordning");
        AudioController.instance.AddErrorFeedback("puzzle_wrong_order");
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Counts the win, freezes the pieces with happy faces, and after two one-second pauses (pieces
  /// removed in between) starts NewRound, which ends the game instead once correctAnswers reaches
  /// maxRounds.
  /// </summary>
  public virtual IEnumerator CorrectPuzzle() {
    missionCorrects++;
    correctAnswers += 1;
    roundStarted = false;

    AudioController.instance.PlaySoundEffect("GetStar");
    
    GameObject[] pieces = GameObject.FindGameObjectsWithTag("PuzzleItem");
    foreach (GameObject item in pieces) {
      PuzzleItem pieceScript = item.gameObject.GetComponent("PuzzleItem") as PuzzleItem;
      pieceScript.ChangeFace("Happy");
      pieceScript.cantPickup = true;
    }
    if (StaticController.iPhoneCheck)
      StartCoroutine(CloseIphoneInfo());
    yield return new WaitForSeconds(1.0f);
    DestroyItems();
    gotItem = false;
    yield return new WaitForSeconds(1.0f);
    
    StartCoroutine(NewRound());
  }
  
  /// <summary>
  /// Pieces sitting in spots turn angry, then neutral. In Adventure and Practice the third mistake
  /// ends the game (Practice or adventure highscore) or restarts it, and the first two record how
  /// many correct answers preceded them; in other game types any wrong attempt ends the game.
  /// </summary>
  public virtual void WrongPuzzle() {
    GameObject[] pieces = GameObject.FindGameObjectsWithTag("PuzzleItem");
    foreach (GameObject item in pieces) {
      PuzzleItem pieceScript = item.gameObject.GetComponent("PuzzleItem") as PuzzleItem;
      if (pieceScript.stuckAtWall) {
        pieceScript.ChangeFace("Angry");
        pieceScript.DoChangeToNeutral();
      }
      
    }

    if (StaticController.instance.gameType == GameType.Adventure || StaticController.instance.gameType == GameType.Practice) {
      mistakes++;
      CreateErrorX ();
      if (mistakes > 2) {
        if (StaticController.instance.gameType == GameType.Practice || StaticController.instance.adventureHighscore)
          StartCoroutine(EarlyExit());
        else
          StartCoroutine(RestartGame());
      }
      else
        mistakePos[mistakes - 1] = correctAnswers;
    }
    else {
      StartCoroutine(EarlyExit());
    }
  }

  /// <summary>
  /// Clears the score and mistake markers, then after pauses removes the pieces and starts a new
  /// round.
  /// </summary>
  public override IEnumerator RestartGame() {
    correctAnswers = 0;
    mistakes = 0;
    for (int i = 0; i < mistakePos.Length; i++)
      mistakePos[i] = -1;
    roundStarted = false;
    
    yield return new WaitForSeconds(2);
    DestroyItems();		
    yield return new WaitForSeconds(1);
    StartCoroutine(NewRound());
  }

  /// <summary>
  /// Each piece leaves a smoke effect; clearing gotItem stops Update from moving a destroyed piece.
  /// </summary>
  public virtual void DestroyItems() {
    GameObject[] puzzlePieces = null;
    puzzlePieces = GameObject.FindGameObjectsWithTag("PuzzleItem");
    foreach (GameObject item in puzzlePieces) {
      Instantiate(smokeEffect, item.transform.position, Quaternion.identity);
      Destroy(item);
    }
    
    gotItem = false;
    
    GameObject[] puzzleSpots = GameObject.FindGameObjectsWithTag("PuzzleSpot");
    foreach (GameObject item in puzzleSpots) {
      Destroy(item);
    }
    
    AudioController.instance.PlaySoundEffect("RemoveItems");


  }
  
  /// <summary>
  /// The normalised normal (0, 0.5, 1) makes the plane slanted; it passes through the top centre of
  /// the tray's collider and is built only while a tray exists.
  /// </summary>
  public virtual void SetItemPlane() {
    if (tray)
      plane = new Plane (new Vector3 (0, 0.5f, 1).normalized, new Vector3(tray.GetComponent<Collider>().bounds.center.x, tray.GetComponent<Collider>().bounds.max.y, tray.GetComponent<Collider>().bounds.center.z));
  }
  
  public override bool IsHolding() {
    return gotItem;
  }
  
  /// <summary>
  /// Checks every PuzzleSpot-tagged object without stopping early, so each failing spot adds its
  /// own feedback: a spot fails if empty, if it has a required value other than -1 that its piece
  /// does not match, or if the piece type it holds differs from its id.
  /// </summary>
  public virtual bool VictoryCondition() {
    bool victoryFlag = true;
    GameObject[] spots = GameObject.FindGameObjectsWithTag("PuzzleSpot");
    foreach (GameObject item in spots) {
      PuzzleSpotScript puzzleSpotScript = item.gameObject.GetComponent("PuzzleSpotScript") as PuzzleSpotScript;
      if (puzzleSpotScript.myValue == -1)
        victoryFlag = false;
      
      if (puzzleSpotScript.myValue != puzzleSpotScript.reqValue && puzzleSpotScript.reqValue != -1) {
        victoryFlag = false;
        AudioController.instance.AddErrorFeedback("puzzle_piece_error");
      }
      
      if (puzzleSpotScript.myId != puzzleSpotScript.myHeldPieceType) {
        victoryFlag = false;
        AudioController.instance.AddErrorFeedback("puzzle_piece_error");
      }
    }
    return victoryFlag;
  }
  
  /// <summary>
  /// A press while not dragging picks up a piece or hits the done button; a release while dragging
  /// drops the piece. Then it moves the held piece, syncs the done button with IsPuzzleFilled and
  /// advances the puzzle tutorial.
  /// </summary>
  public override void Update() {
    Ray ray = Camera.main.ScreenPointToRay(StaticController.InputMousePosition());
    
    PuzzleItem pItem = null;
    ShopCreator returnedItem = null;
    
    // Big if for click
    if (Input.GetMouseButtonDown (0) && !SceneController.instance.ignoringRaycast && gotItem == false) {
      // Cast from the camera position along the cursor direction; any hit refreshes the drag
      // plane.
      if (Physics.Raycast(Camera.main.transform.position, ray.direction, out hit, Mathf.Infinity)) {
        SetItemPlane();
        if(hit.transform.CompareTag("PuzzleItem") && !alreadyPuzzling) {
          
          pItem = hit.transform.GetComponent("PuzzleItem") as PuzzleItem;
          
          if (!pItem.preplaced && !pItem.cantPickup) {

            // The start pose is stored only on the first pickup, keeping the piece's tray
            // position.
            if (pItem.hasBeenPickedUp == false) {
              pItem.posStart = pItem.transform.position;
              pItem.rotStart = pItem.transform.rotation;
            }

            // Lifting a piece out of a spot empties that spot via mySpotId, so the done button
            // turns off later in this same Update.
            if (pItem.stuckAtWall == true) {
              PuzzleSpotScript spotScript;
              Transform space;
              space = puzzleSpots[pItem.mySpotId];
              spotScript = space.gameObject.GetComponent("PuzzleSpotScript") as PuzzleSpotScript;
              spotScript.myValue = -1;
            }
            
            AudioController.instance.PlaySoundEffect("GrabItem");

            pItem.ChangeFace("Pickup");
            pItem.hasBeenPickedUp = true;
            pItem.pickedUp = true;
            pItem.pSpot2 = GameObject.FindGameObjectWithTag("PuzzleSpot");
            pItem.basket = tray;
            pItem.spotFound = false;
            pItem.insidePuzzle = false;
            pItem.StopCoroutine("Freeze");
            pItem.StopCoroutine("Dropped");
            gotItem = true;
            alreadyPuzzling = true;
            currentItem = hit.transform;
          }
        } else if (hit.transform == doneButton) {
          RegisterAttempt(false);
        }
      }
    }
    else if (Input.GetMouseButtonUp (0) && gotItem == true) { // MouseUp
      
      AudioController.instance.PlaySoundEffect("ThrowItem");

      pItem = (currentItem.transform.GetComponent("PuzzleItem") as PuzzleItem);
      
      // The piece's own drop handling takes over and the drag ends.
      pItem.DoDropped();
      
      gotItem = false;
      currentItem = null;
    }
    
    
    //gotItem
    if (gotItem == true) {
      float distance = 0.0f;
      Vector3 point = Vector3.zero;
      // The held piece follows the cursor's hit point on the drag plane.
      if (plane.Raycast (ray, out distance)) point = ray.GetPoint(distance);
      currentItem.position = point;
    }
    
    if (roundStarted) {
      if (IsPuzzleFilled()) {
        doneButtonScript.ToggleActive(true);
        buttonActive = true;
      }
      else {
        doneButtonScript.ToggleActive(false);
        buttonActive = false;
      }
    }

    // Reaching an active button during the puzzle tutorial stage moves the tutorial to its next
    // stage.
    if (buttonActive && StaticController.tutorialStage == TutorialStage.Puzzle)
      SceneController.instance.NextTutorialStage(TutorialStage.Puzzle2, true);

    //Debugging
    DebugInput();
  }
  
  /// <summary>
  /// Runs only while the round is on and the button is active or the check is skipped; true counts
  /// as correct unchecked. Because of &amp;&amp;, VictoryCondition runs only when the order is
  /// right, so a wrong order gives only the order feedback.
  /// </summary>
  public virtual void RegisterAttempt (bool ignoreCorrectionCheck) {
    if (roundStarted && (buttonActive || ignoreCorrectionCheck)) {
      missionAttempts++;
      if ((CheckPuzzleState() && VictoryCondition()) || ignoreCorrectionCheck)
        StartCoroutine(CorrectPuzzle());
      else
        WrongPuzzle();
      StartCoroutine(doneButtonScript.PressButton());
    }
  }
    
  /// <summary>
  /// With StaticController's debug flag on, pressing K submits a forced correct attempt.
  /// </summary>
  public virtual void DebugInput () {
    //DEBUGGING
    if (StaticController.instance && StaticController.instance.debug && Input.GetKeyDown("k")) {
      RegisterAttempt(true);
    }
  }
  

}
