/*
 * Runs a shelf pattern mini-game: an eight-compartment shelf shows the start of a pattern, and the
 * player drags items or number boxes from a tray into the remaining compartments, then presses a
 * button to have the answer checked. OnAwake sets up the camera and finds the compartments, and
 * OnSetupGame spawns the tray and starts the first round. Each NewRound clears the shared lists,
 * CreatePattern fills correctList and availableList, and two coroutines then place the given items
 * on the shelf and the choices above the tray. Update handles the drag-and-drop, and
 * RegisterAttempt sends ComparePattern's verdict to CorrectAnswer or WrongAnswer, which either
 * start a new round or end the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// MiniGame subclass for the Pattern mode. Rounds repeat until correctAnswers reaches maxRounds,
/// unless maxRounds is negative. The lists below are rebuilt each round by NewRound and
/// CreatePattern, and every spawned piece is found again by its tag rather than kept in a field.
/// </summary>
[Serializable]
public class ShelfGameController : MiniGame {

    public Transform shelfPrefab;
    public Transform trayPrefab;

    /// <summary>
    /// One flag per compartment. Inside this class the flags are only cleared, in NewRound;
    /// UpdateButtonState enables the done button only while all eight are true, and a click on a
    /// compartment only looks for an item when its flag is set.
    /// </summary>
    public bool[] shelfCompartmentBusy = new bool[8];
    /// <summary>
    /// Filled in OnAwake from the BaseShelf children named Cube0 to Cube7. Index i is the pattern
    /// position i, and all loops over compartments use this array's length of 8.
    /// </summary>
    private Transform[] shelfCompartments = new Transform[8];
    /// <summary>
    /// Candidate items for the round, shuffled. For non-number levels the pattern values are
    /// indexes into this list.
    /// </summary>
    private List<ShopItemContainer> itemList = new List<ShopItemContainer>();
    private List<ShopItemContainer> correctList = new List<ShopItemContainer>(); //Corresponds to the compartments, right answer if order needs to be exact
    /// <summary>
    /// The pieces spawned above the tray for the player to choose from. CreatePattern brings it to
    /// eight entries in every level.
    /// </summary>
    private List<ShopItemContainer> availableList = new List<ShopItemContainer>();
    private List<ShopItemContainer> randomSelectionList = new List<ShopItemContainer>(); //Used to fill out rest of holes
    private Transform baseShelf;
    /// <summary>
    /// Set by CreatePattern for the arithmetic levels, where the pattern values are the printed
    /// numbers themselves rather than item indexes.
    /// </summary>
    private bool usingNumbers = false;

	private Transform tray;	
	/// <summary>
	/// Reused by every Update raycast, so it only holds meaningful data right after a successful
	/// Physics.Raycast.
	/// </summary>
	private RaycastHit hit;
    /// <summary>
    /// Drag plane set by SetItemPlane on each click; held items are moved along it.
    /// </summary>
    private Plane plane;
    /// <summary>
    /// Camera distance, height and base rotation for the static shelf view. cameraRotation is also
    /// the base that the phone zoom code adds its tilt to.
    /// </summary>
    private float cameraDistance = 6.2f;
    private float cameraHeight = 3.25f;
    private Vector3 cameraRotation = new Vector3(30f, 270f, 0f);
    
    /// <summary>
    /// gotItem and currentItem together describe the item being dragged; they are set on pickup and
    /// cleared on release.
    /// </summary>
    private bool gotItem = false;
    private Transform currentItem;
    /// <summary>
    /// Offset from the cursor's plane point to the item position. Its x and z components are used
    /// while dragging so the item keeps the spot where it was grabbed.
    /// </summary>
    private Vector3 itemOffset;
    /// <summary>
    /// Offset from the collider's bounds center to the item position. Only its y component is used
    /// while dragging, which keeps the item's center at the plane height.
    /// </summary>
    private Vector3 itemCenterOffset;
    
    /// <summary>
    /// Distance by which the drag point is pulled back along the camera ray from the plane hit,
    /// keeping dragged items in front of the plane.
    /// </summary>
    private float planePickUpOffset = 0.5f;

    private Transform doneButton;
    private CallButton buttonScript;
   
    private int zoomLevel;
    /// <summary>
    /// Phone-only camera offset and extra tilt. They are assigned only when iPhoneCheck is true and
    /// are later reused by ShelfZoom and ZoomToPhone.
    /// </summary>
    private Vector3 iphoneCameraOffsetDefault;
    private Vector3 iphoneCameraRotationDefault;

    public Transform goodParticle;
    public Transform badParticle;
    public TextMesh spawnText;

    /// <summary>
    /// Configures the mode list, which has a single Pattern mode with 6 levels, points the static
    /// camera at BaseShelf, finds the compartments, positions the player and hides an NPC. Finally,
    /// it destroys any ShopItem-tagged objects already in the scene.
    /// </summary>
    public override void OnAwake() {

        toolbarStrings = new string[1] {textManager.GetText("MINIGAME_SETTINGS_Pattern")};
        modeList = new MiniGameMode[1] {MiniGameMode.Pattern};
        maxLevels = new int[1] {6};

        cameraScript = Camera.main.GetComponent("CameraControl") as CameraControl; 

		baseShelf = GameObject.Find("BaseShelf").transform;
		cameraScript.SetCamera(CameraMode.Static, baseShelf); 
        cameraScript.SetCameraDist(cameraDistance);
        cameraScript.SetCameraHeight(cameraHeight);

        // On phones the camera is offset differently and tilted 9 degrees more. The gentler
        // 8-degree default is stored for the zoom calls made after setup.
        if (StaticController.iPhoneCheck) {
            cameraScript.SetTargetOffset(new Vector3(6f, 0.75f, -6.5f));
            cameraScript.SetStaticRotation(cameraRotation + new Vector3(9f, 0f, 0f));
            iphoneCameraOffsetDefault = new Vector3(5.5f, -0.25f, -6.5f);
            iphoneCameraRotationDefault = new Vector3(8f, 0f, 0f);
        } 
        else {
            cameraScript.SetTargetOffset(new Vector3(6.5f, 0f, -6.5f));
            cameraScript.SetStaticRotation(cameraRotation);
        }

        // The compartments are found by name, so the shelf's children must be named Cube0 to Cube7
        // for the array to be filled.
        for (int i = 0; i < shelfCompartments.Length; i++) {
            shelfCompartments[i] = baseShelf.Find("Cube" + i);
        }

        // In practice the player is disabled and moved 6 units along x and 2 units back along z
        // from the shelf.
        if (StaticController.instance.gameType == GameType.Practice) {
            SceneController.instance.PlayerEnabled(false);
            SceneController.instance.player.position = 
                new Vector3(baseShelf.position.x + 6, SceneController.instance.player.position.y, baseShelf.position.z - 2);
        }
        
        // The target keeps the player's own y, so the player turns only around the vertical axis
        // to face the shelf.
        SceneController.instance.player.LookAt(new Vector3(baseShelf.position.x, 
            SceneController.instance.player.position.y, baseShelf.position.z));

        // Outside practice and mission mode the current NPC is hidden; otherwise the object named
        // NPCHake is hidden. OnEndGame shows the same object again under the same test.
        if (StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
            SceneController.instance.ToggleRendererInHierarchy(SceneController.instance.currentNPC.gameObject, false);
        else {
            GameObject hakeNPC = GameObject.Find("NPCHake");
            SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
        }
        
        //Fixes item duplicate bug, as some items got left in the scene
        GameObject[] allItems = null;
        allItems = GameObject.FindGameObjectsWithTag("ShopItem");
        foreach (GameObject shopObject in allItems) {
            Destroy(shopObject);
        }
    }

    /// <summary>
    /// Builds a standalone 3D text object at pos, with a fixed instruction string, the large font,
    /// black color and a LookAt component aimed at the main camera. The caller keeps the returned
    /// TextMesh; nothing here assigns spawnText.
    /// </summary>
    public virtual TextMesh Add3DText(Vector3 pos) {
        GameObject go = new GameObject();
        go.transform.position = pos;
        TextMesh text = go.AddComponent<TextMesh>();

        MeshRenderer textRenderer = null;
        textRenderer = go.GetComponent("MeshRenderer") as MeshRenderer;
        // A MeshRenderer is added only when the new object does not already have one, so the
        // material below always has a renderer to go on.
        if (textRenderer == null) textRenderer = go.AddComponent<MeshRenderer>();
        LookAt lookat = go.AddComponent<LookAt>();

        text.font = StaticController.instance.fontLarge;
        text.characterSize = 0.13f;
        text.anchor = TextAnchor.MiddleCenter;
        text.alignment = TextAlignment.Left;
        text.offsetZ = -0.01f;
        text.lineSpacing = 1.2f;
        // The text is a fixed literal rather than a textManager lookup, so it does not follow the
        // language setting.
        text.text = "Fortsätt det påbörjade mönstret";

        textRenderer.material = StaticController.instance.fontMaterialLarge;
        textRenderer.material.SetColor("_Color", Color.black);

        // Aimed at the camera transform as it is at creation time.
        lookat.target = Camera.main.transform;
        lookat.selectedAxis = new Vector3(1, 1, 0);

        return text;
    }

    /// <summary>
    /// Moves spawnText toward the camera and back, taking about one second each way. spawnText must
    /// be assigned before this starts.
    /// </summary>
    public virtual IEnumerator ZoomText() {
        float time = 1f;
        float elapsedTime = 0;
        Vector3 startPos = spawnText.transform.position;
        Ray ray = new Ray(startPos, (Camera.main.transform.position - startPos).normalized);
        // The target is 2 units from the start point along the direction to the camera.
        Vector3 targetPoint = ray.GetPoint(2);

        // Each frame lerps from the current position with t = elapsed / time, so the motion eases
        // in and t reaches 1 near the end. Both loops stop as soon as Time.timeScale is 0, leaving
        // the text wherever it was.
        while (elapsedTime < time && Time.timeScale > 0) {
            spawnText.transform.position = Vector3.Lerp(spawnText.transform.position, targetPoint, elapsedTime * (1 / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        elapsedTime = 0;

        while (elapsedTime < time && Time.timeScale > 0) {
            spawnText.transform.position = Vector3.Lerp(spawnText.transform.position, startPos, elapsedTime * (1 / time));
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Spawns the tray 7.5 units in front of the camera and somewhat below its view direction,
    /// caches the done button, and starts the first round. The mode and level arguments are not
    /// read here; CreatePattern and NewRound use the gameLevel and miniGameMode fields.
    /// </summary>
    public override void OnSetupGame(MiniGameMode mode, int level) {
        //Spawn tray
        Vector3 offset = new Vector3(0, -1.3f, 0);
        float distance = 7.5f;
        // The ray points along camera forward plus (0, -1.3, 0), so the tray ends up below the
        // center of the view.
        Ray r = new Ray(Camera.main.transform.position, Camera.main.transform.forward + offset);
        Vector3 trayPos = r.GetPoint(distance);

		tray = Instantiate(trayPrefab, trayPos, Camera.main.transform.rotation) as Transform; 
		// Keeps only the camera's yaw and roll, so the tray faces the camera without pitching
		// toward it.
		tray.rotation = Quaternion.Euler(0, tray.rotation.eulerAngles.y, tray.rotation.eulerAngles.z);

        // The button must be found before NewRound runs, because NewRound calls
        // buttonScript.ToggleActive right away.
        doneButton = tray.Find("CallButton/CallButton");
        buttonScript = doneButton.GetComponent("CallButton") as CallButton;  

        StartCoroutine(AudioController.instance.PlayRegularAudio("shelf_start"));  

        StartCoroutine(NewRound());
        // Invoke calls ZoomToPhone by name after 1.5 seconds, so renaming that method would
        // silently stop this zoom.
        if (StaticController.iPhoneCheck) Invoke("ZoomToPhone", 1.5f);
    }

    /// <summary>
    /// Fills itemList, correctList and availableList for gameLevel and picks one pattern at random
    /// from the level's pool. amountToSpawn is the number of leading compartments pre-filled for
    /// the player; it decides which number boxes go to the tray. The lists must be empty on entry,
    /// because everything here appends; NewRound clears them first.
    /// </summary>
    public virtual void CreatePattern(int amountToSpawn) {
        AudioController.instance.PlaySoundEffect("RemoveItems");
        int i = 0;
        ShelfGamePattern currentPattern = null;

        List<ShelfGamePattern> patternPool = new List<ShelfGamePattern>();
        bool sequence = false;
        usingNumbers = false;
        int randomNumber = 0;
        // Holds the per-level instruction text. If the lookup is non-empty, the block after the
        // switch replaces it.
        myAdditionalInfo = textManager.GetText("SHELF_INSTRUCTION_PATTERN_" + gameLevel);

        switch (gameLevel) {
        case 1:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);

            // ShelfGamePattern takes eight item indexes plus the count of distinct items used;
            // here {0,1,0,1,...} alternates two items. Number levels pass 0 as that count because
            // their values are not indexes.
            patternPool.Add(new ShelfGamePattern(new int[] { 0, 1, 0, 1, 0, 1, 0, 1 }, 2));
            break;
        case 2:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);

            patternPool.Add(new ShelfGamePattern(new int[] { 0, 1, 2, 0, 1, 2, 0, 1 }, 3));
            patternPool.Add(new ShelfGamePattern(new int[] { 0, 0, 1, 0, 0, 1, 0, 0 }, 2));
            patternPool.Add(new ShelfGamePattern(new int[] { 0, 1, 1, 0, 1, 1, 0, 1 }, 2));
            break;
        case 3:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);

            patternPool.Add(new ShelfGamePattern(new int[] { 0, 1, 2, 3, 0, 1, 2, 3 }, 4));
            patternPool.Add(new ShelfGamePattern(new int[] { 0, 1, 2, 2, 0, 1, 2, 2 }, 3));
            patternPool.Add(new ShelfGamePattern(new int[] { 0, 0, 1, 2, 0, 0, 1, 2 }, 3));
            break;
        case 4:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);
            usingNumbers = true;

            // Random.Range with ints excludes the upper bound, so the start is 1, 2 or 3. For
            // example, a start of 2 gives 2,4,...,16 for the step-2 pattern or 2,5,...,23 for the
            // step-3 pattern.
            int randomNumber1 = UnityEngine.Random.Range(1, 4);
            randomNumber = randomNumber1;
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber1, randomNumber1 + 2, randomNumber1 + 4, randomNumber1 + 6, randomNumber1 + 8, randomNumber1 + 10, randomNumber1 + 12, randomNumber1 + 14 }, 0));
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber1, randomNumber1 + 3, randomNumber1 + 6, randomNumber1 + 9, randomNumber1 + 12, randomNumber1 + 15, randomNumber1 + 18, randomNumber1 + 21 }, 0));
            break;
        case 5:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);
            usingNumbers = true;

            int randomNumber2 = UnityEngine.Random.Range(1, 4);
            randomNumber = randomNumber2;
            // With randomNumber2 = 2 these patterns are 10,15,...,45 and 20,30,...,90.
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber2 * 5, randomNumber2 * 5 + 5, randomNumber2 * 5 + 10, randomNumber2 * 5 + 15, randomNumber2 * 5 + 20, randomNumber2 * 5 + 25, randomNumber2 * 5 + 30, randomNumber2 * 5 + 35 }, 0));
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber2 * 10, (randomNumber2 + 1) * 10, (randomNumber2 + 2) * 10, (randomNumber2 + 3) * 10, (randomNumber2 + 4) * 10, (randomNumber2 + 5) * 10, (randomNumber2 + 6) * 10, (randomNumber2 + 7) * 10 }, 0));

            // Four extra decoy boxes are added here, with values 15 to 90 in steps of 15. Because
            // sequence is set, the generic decoys below are skipped.
            for (i = 0; i < 4; i++) {
                availableList.Add(new ShopItemContainer(ShopList.instance.numberBoxCreator, 0, -1, UnityEngine.Random.Range(1, 7) * 15));
            }

            sequence = true;
            break;
        case 6:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);
            // Keeps exactly four shuffled items. The loop then inserts four number boxes at index
            // 2, each in front of the one before it, so the list becomes item, item, n3, n2, n1,
            // n0, item, item. Pattern indexes 0 to 3 therefore pick two items and two number
            // boxes.
            itemList.RemoveRange(4, itemList.Count - 4);

            List<int> randomNumberPool = StaticController.UniqueNumberList(100);

            for (i = 0; i < 4; i++) {
                itemList.Insert(2, new ShopItemContainer(ShopList.instance.numberBoxCreator, 0, -1, randomNumberPool[i]));
            }

            patternPool.Add(new ShelfGamePattern(new int[] { 0, 1, 2, 3, 0, 1, 2, 3 }, 4));
            patternPool.Add(new ShelfGamePattern(new int[] { 0, 1, 2, 2, 0, 1, 2, 2 }, 3));
            patternPool.Add(new ShelfGamePattern(new int[] { 0, 0, 1, 2, 0, 0, 1, 2 }, 3));
            break;
        case 7:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);
            usingNumbers = true;

            int randomNumber3 = UnityEngine.Random.Range(2, 6);
            randomNumber = randomNumber3;
            // The start is 2 to 5 and each pattern is a run of multiples. With randomNumber3 = 3
            // the three options begin at 3, 6 and 9 and step by 3.
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber3, randomNumber3 * 2, randomNumber3 * 3, randomNumber3 * 4, randomNumber3 * 5, randomNumber3 * 6, randomNumber3 * 7, randomNumber3 * 8 }, 0));
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber3 * 2, randomNumber3 * 3, randomNumber3 * 4, randomNumber3 * 5, randomNumber3 * 6, randomNumber3 * 7, randomNumber3 * 8, randomNumber3 * 9 }, 0));
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber3 * 3, randomNumber3 * 4, randomNumber3 * 5, randomNumber3 * 6, randomNumber3 * 7, randomNumber3 * 8, randomNumber3 * 9, randomNumber3 * 10 }, 0));
            break;
        case 8:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);
            usingNumbers = true;

            // Same multiple runs as level 7, with the base drawn from 6 or 7 here and from 8 or 9
            // in level 9.
            int randomNumber4 = UnityEngine.Random.Range(6, 8);
            randomNumber = randomNumber4;
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber4, randomNumber4 * 2, randomNumber4 * 3, randomNumber4 * 4, randomNumber4 * 5, randomNumber4 * 6, randomNumber4 * 7, randomNumber4 * 8 }, 0));
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber4 * 2, randomNumber4 * 3, randomNumber4 * 4, randomNumber4 * 5, randomNumber4 * 6, randomNumber4 * 7, randomNumber4 * 8, randomNumber4 * 9 }, 0));
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber4 * 3, randomNumber4 * 4, randomNumber4 * 5, randomNumber4 * 6, randomNumber4 * 7, randomNumber4 * 8, randomNumber4 * 9, randomNumber4 * 10 }, 0));
            break;
        case 9:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);
            usingNumbers = true;

            int randomNumber5 = UnityEngine.Random.Range(8, 10);
            randomNumber = randomNumber5;
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber5, randomNumber5 * 2, randomNumber5 * 3, randomNumber5 * 4, randomNumber5 * 5, randomNumber5 * 6, randomNumber5 * 7, randomNumber5 * 8 }, 0));
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber5 * 2, randomNumber5 * 3, randomNumber5 * 4, randomNumber5 * 5, randomNumber5 * 6, randomNumber5 * 7, randomNumber5 * 8, randomNumber5 * 9 }, 0));
            patternPool.Add(new ShelfGamePattern(new int[] { randomNumber5 * 3, randomNumber5 * 4, randomNumber5 * 5, randomNumber5 * 6, randomNumber5 * 7, randomNumber5 * 8, randomNumber5 * 9, randomNumber5 * 10 }, 0));
            break;
        case 10:
            ShopList.instance.AddItemsWithRandomValue(itemList, 0, 0);
            StaticController.ShuffleItemList(itemList);
            usingNumbers = true;

            // The start is 1000 to 5000. With 3000, the pattern runs 3000, 4000, ..., 10000.
            int randomNumber6 = UnityEngine.Random.Range(1, 6) * 1000;
            randomNumber = randomNumber6;
            patternPool.Add(new ShelfGamePattern(new int[] {randomNumber6, randomNumber6 + 1000, randomNumber6 + 2000, randomNumber6 + 3000, randomNumber6 + 4000, randomNumber6 + 5000, randomNumber6 + 6000, randomNumber6 + 7000}, 0));

            for (i = 0; i < 4; i++) {
                // The four decoys range from 1000 to 14000, so they can repeat values that are in
                // the pattern.
                availableList.Add(new ShopItemContainer(ShopList.instance.numberBoxCreator, 0, -1, UnityEngine.Random.Range(1, 15) * 1000));
            }

            sequence = true;
            break;
        default:
            break;
        }

        // Whenever the level text exists, it is replaced by a step sentence containing
        // randomNumber, which stays 0 in levels that never set it.
        if (myAdditionalInfo != String.Empty) {
            myAdditionalInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_ACCORDING") + " " +
            randomNumber + textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_TABLE");
        }

        // Picks an index from 0 to Count-1. A level value outside 1 to 10 leaves the pool empty
        // and makes this indexing fail.
        int index = UnityEngine.Random.Range(0, patternPool.Count);
        currentPattern = patternPool[index];

        // correctList always gets eight entries: shared items from itemList by pattern index, or
        // new number boxes carrying the pattern values.
        for (i = 0; i < shelfCompartments.Length; i++) {
            if (!usingNumbers) {
                correctList.Add(itemList[currentPattern.m_pattern[i]]);
            }
            else {
                correctList.Add(new ShopItemContainer(ShopList.instance.numberBoxCreator, 0, -1, currentPattern.m_pattern[i]));
            }
        }

        // Everything past the first m_uniqueAmount items becomes filler. For number levels the
        // amount is 0, so this copies all of itemList.
        for (i = currentPattern.m_uniqueAmount; i < itemList.Count; i++) {
            randomSelectionList.Add(itemList[i]);
        }

        // The distinct pattern items are found by comparing item name plus value, and each goes to
        // the tray once. Filler from randomSelectionList then brings the count to eight. For level
        // 1, that is 2 distinct items plus 6 filler items, read from itemList[2..7].
        if (!usingNumbers) {
            List<string> uniqueItemInLists = new List<string>();

            for (i = 0; i < correctList.Count; i++) {
                ShopItemContainer container = correctList[i];

                if (!uniqueItemInLists.Contains(container.m_item.name + container.m_itemValue)) {
                    uniqueItemInLists.Add(container.m_item.name + container.m_itemValue);
                    availableList.Add(container);
                }
            }

            int amountUniqueItems = availableList.Count;
            for (i = 0; i < (8 - amountUniqueItems); i++) {
                availableList.Add(randomSelectionList[i]);
            }
        }
        else {
            // The tray gets the correct boxes for the empty compartments amountToSpawn to 7. With
            // amountToSpawn 4, that is pattern values 4 to 7.
            for (i = amountToSpawn; i < correctList.Count; i++) {
                availableList.Add(new ShopItemContainer(ShopList.instance.numberBoxCreator, 0, -1, currentPattern.m_pattern[i]));
            }

            // Non-sequence number levels add 8 - amountToSpawn decoys, drawn between the first
            // pattern value and just below the last one.
            if (!sequence) {
                for (i = 0; i < correctList.Count - amountToSpawn; i++) {
                    availableList.Add(new ShopItemContainer(ShopList.instance.numberBoxCreator, 0, -1,
                        UnityEngine.Random.Range(currentPattern.m_pattern[0], currentPattern.m_pattern[7])));
                }
            }
        }

        // Shuffled here, but SpawnAboveObject sorts the list by size again before laying it out.
        StaticController.ShuffleItemList(availableList);
    }

    /// <summary>
    /// Places the first amount correct pieces on the shelf one by one, 0.2 s apart. Creator boxes
    /// are swapped for the item they produce, and every placed item is locked so the player cannot
    /// move it.
    /// </summary>
    public virtual IEnumerator SpawnToShelf(int amount, int randomMat) {
        ShopCreator shopCreatorScript = null;
        ShopItem shopItemScript = null;

        for (int i = 0; i < amount; i++) {
            // Spawned 0.5 units above the compartment and turned 270 degrees about y relative to
            // the prefab, so it falls into place.
            GameObject item = Instantiate(correctList[i].m_item, shelfCompartments[i].position + new Vector3(0, 0.5f, 0),
                correctList[i].m_item.transform.rotation *
                    Quaternion.Euler(0, 270, 0)) as GameObject;

            // A creator box spawns its item with the round's value, and the box itself is removed,
            // leaving only the item on the shelf. Plushy creators also get the reward-dependent
            // material.
            if (item.CompareTag("ShopCreator")) {
                shopCreatorScript = item.GetComponent("ShopCreator") as ShopCreator;
                shopCreatorScript.itemValue = correctList[i].m_itemValue;
                shopCreatorScript.SetQuantity(1);
                if (shopCreatorScript.name == "Item_Plushy_Creator(Clone)") shopCreatorScript.SetMaterial(randomMat);
                item = shopCreatorScript.SpawnItem();
                Destroy(shopCreatorScript.gameObject);
            }

            shopItemScript = item.GetComponent("ShopItem") as ShopItem;
            // canBePickedUp false marks these as the given part of the pattern. StopFalling is
            // invoked by name after 1 s.
            shopItemScript.canBePickedUp = false;
            shopItemScript.falling = true;
            shopItemScript.pickedUp = false;
            shopItemScript.Invoke("StopFalling", 1f);
            yield return new WaitForSeconds(0.2f);
        }
    }

    ///<summary>Spawns items above an object, and sorts them based on their height</summary>
    public virtual IEnumerator SpawnAboveObject(Transform givenObject, int randomMat) {
        // The existing summary's "sorts them based on their height" refers to SortBySize, which
        // orders availableList by collider height, shortest first. The pieces are then laid out in
        // rows of four, 0.05 s apart. Creator boxes stay in place with their quantity, and the
        // player spawns items by clicking them.
        ShopCreator shopCreatorScript = null;
        ShopItem shopItemScript = null;

        // j is the row offset along x and k is the slot within a row along z. count is the number
        // of pieces placed so far.
        int j = 0, k = 0;
        int count = 0;

        availableList.Sort(SortBySize);

        for (int n = 0; n < availableList.Count; n++) {
            ShopItemContainer container = availableList[n];
            // The grid origin is taken from the tray renderer's bounds: 0.5 along x from the
            // center, 0.3 above the top, and 1.8 back along z. Each slot then adds j units along x
            // and 0.9 * k along z.
            GameObject item = Instantiate(container.m_item, new Vector3(givenObject.GetComponent<Renderer>().bounds.center.x + 0.5f, 
                givenObject.GetComponent<Renderer>().bounds.max.y + 0.3f, givenObject.GetComponent<Renderer>().bounds.center.z - 1.8f)
                    + new Vector3(j * 1 * 1f, 0 * 1f, k * 1f * 0.9f), container.m_item.transform.rotation *
                    Quaternion.Euler(0, 270, 0)) as GameObject;

            // Quantity comes from the container. In number levels a plushy creator is cut to 1 and
            // takes the reward-dependent material.
            if (item.CompareTag("ShopCreator")) {
                shopCreatorScript = item.GetComponent("ShopCreator") as ShopCreator;
                shopCreatorScript.itemValue = container.m_itemValue;
                shopCreatorScript.SetQuantity(container.m_itemAmount);
                if (shopCreatorScript.name == "Item_Plushy_Creator(Clone)") {
                    if (usingNumbers == true) shopCreatorScript.SetQuantity(1);
                    shopCreatorScript.SetMaterial(randomMat);
                }
            }

            count++;
            k++;

            // After each piece, j = -floor(count / 4), and k resets every fourth piece. So pieces
            // 0 to 3 sit at j = 0 with k = 0..3, and pieces 4 to 7 sit at j = -1 with k = 0..3.
            j = (int)-Mathf.Floor(1f * count / 4f);

            if (count % 4 == 0) k = 0;
            yield return new WaitForSeconds(0.05f);
        }
    }


    /// <summary>
    /// Starts the next round, or ends the game when the round limit is reached. The lists, the busy
    /// flags and the done button are reset before either path.
    /// </summary>
    public virtual IEnumerator NewRound() {
        int randomMat;

        // The material index depends on rewards 12 and 13: 2 if reward 12 is active, otherwise 3
        // if reward 13 is, otherwise 1. It is only used for plushy creators.
        if (StaticController.instance.GetRewardByOriginalPosition(12).m_activated == true)
            randomMat = 2;
        else if (StaticController.instance.GetRewardByOriginalPosition(13).m_activated == true)
            randomMat = 3;
        else
            randomMat = 1;

        // Must run before CreatePattern, which appends to all four lists.
        correctList.Clear();
        itemList.Clear();
        availableList.Clear();
        randomSelectionList.Clear();

        buttonScript.ToggleActive(false);

        for (int i = 0; i < shelfCompartments.Length; i++) {
            shelfCompartmentBusy[i] = false;
        }

        // A negative maxRounds means no limit. EarlyExit sets maxRounds to 0 outside mission mode,
        // which sends the next call down the ending branch.
        if (maxRounds < 0 || correctAnswers < maxRounds) {
            roundStarted = true;
            int amountToSpawn = 4;
            yield return new WaitForSeconds(0.55f);

            switch (miniGameMode) {
                case MiniGameMode.Pattern:
                // Level 1 pre-fills 2 compartments, level 2 pre-fills 3, and all other levels
                // pre-fill 4. CreatePattern uses the same number to choose which values go to the
                // tray.
                if (gameLevel == 1) amountToSpawn = 2;
                else if (gameLevel == 2) amountToSpawn = 3;

                CreatePattern(amountToSpawn);
                // CreatePattern runs synchronously first, so both spawning coroutines read
                // completed lists while running side by side.
                StartCoroutine(SpawnToShelf(amountToSpawn, randomMat));
                StartCoroutine(SpawnAboveObject(tray, randomMat));
                break;
                default:
                break;
            }

            // Number levels get the "continue the pattern" audio and instruction text; item levels
            // get the start versions. Both show the instruction popup.
            if (!usingNumbers) {
                StartCoroutine(AudioController.instance.PlayRegularAudio("shelf_start"));
                myIphoneInfo = textManager.GetText("SHELF_INSTRUCTION_PATTERN");
                StaticController.instance.SetWindowJiggle(320, 128, (int)PopupTypes.MiniGameInstructions);
            }
            else {
                StartCoroutine(AudioController.instance.PlayRegularAudio("shelf_continue"));  
                myIphoneInfo = textManager.GetText("SHELF_INSTRUCTION_PATTERN_CONTINUE");
                StaticController.instance.SetWindowJiggle(320, 128, (int)PopupTypes.MiniGameInstructions);
            }
        }
        else {
            // Ending branch: after 1.5 s it shows results, plays the end sound and completes the
            // game.
            yield return new WaitForSeconds(1.5f);
            ShowResults();
            SoundOnEndGame();
            GameCompleted();
        }
    }


    /// <summary>
    /// Tears the game down: re-enables the player, shows the hidden NPC, returns the camera to the
    /// player, removes spawned pieces and the tray, and destroys this controller's object.
    /// </summary>
    public override void OnEndGame() {
        SceneController.instance.PlayerEnabled(true);

        if (StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
            SceneController.instance.ToggleRendererInHierarchy(SceneController.instance.currentNPC.gameObject, true);
        else {
            GameObject hakeNPC = GameObject.Find("NPCHake");
            SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
        }

        cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);

        DestroyItems();

        // The tray exists only after OnSetupGame, hence the check.
        if (tray) Destroy(tray.gameObject);
        Destroy(this.gameObject);
    }


    /// <summary>
    /// Spawns smoke at every ShopItem- and ShopCreator-tagged object, stops its coroutines and
    /// hands it to its own delayed destroy. Each tagged object must carry the matching component,
    /// or the cast here fails.
    /// </summary>
    public virtual void DestroyItems() {
        GameObject[] allItems = null;
        allItems = GameObject.FindGameObjectsWithTag("ShopItem");

        foreach (GameObject shopObject in allItems) {
            Instantiate(smokeEffect, shopObject.transform.position, Quaternion.identity);
            ShopItem thisItem = (ShopItem)shopObject.GetComponent("ShopItem");
            thisItem.StopAllCoroutines();
            thisItem.DoDelayedDestroy();
        }

        allItems = null;
        allItems = GameObject.FindGameObjectsWithTag("ShopCreator");

        foreach (GameObject box in allItems) {
            Instantiate(smokeEffect, box.transform.position, Quaternion.identity);
            ShopCreator boxScript = (ShopCreator)box.GetComponent("ShopCreator");
            boxScript.StopAllCoroutines();
            boxScript.DoDelayedDestroy();
        }
    }

    /// <summary>
    /// Reports whether an item is currently being dragged.
    /// </summary>
    public override bool IsHolding() {
        return gotItem;
    }


    /// <summary>
    /// The plane passes through the tray's x and the shelf's y and z, with a normal tilted between
    /// +x and up. Without a tray, the previous plane stays in use.
    /// </summary>
    public virtual void SetItemPlane() {
        if (tray)
            plane = new Plane(new Vector3(0.85f, 1, 0).normalized, new Vector3(tray.position.x, baseShelf.position.y, baseShelf.position.z));
    }


    /// <summary>
    /// Phone camera presets. Level 0 applies the default offset and tilt at once, level 1 does the
    /// same after 0.2 s, and level 2 sets an absolute 60-degree rotation instead of adding to
    /// cameraRotation.
    /// </summary>
    public virtual IEnumerator ShelfZoom(int level) {
        zoomLevel = level;

        switch (level) {
            case 0:
            cameraScript.SetTargetOffset(iphoneCameraOffsetDefault);
            cameraScript.SetStaticRotation(cameraRotation + iphoneCameraRotationDefault);
            break;
            case 1:
            yield return new WaitForSeconds(0.2f);
            cameraScript.SetTargetOffset(iphoneCameraOffsetDefault);
            cameraScript.SetStaticRotation(cameraRotation + iphoneCameraRotationDefault);
            break;
            case 2:
            cameraScript.SetTargetOffset(iphoneCameraOffsetDefault);
            cameraScript.SetStaticRotation(new Vector3(60, 0, 0));
            break;
            default:
            break;
        }
    }

    /// <summary>
    /// Applies the phone default view; it is called by name through Invoke from OnSetupGame.
    /// </summary>
    public virtual void ZoomToPhone() {
        cameraScript.SetTargetOffset(iphoneCameraOffsetDefault);
        cameraScript.SetStaticRotation(cameraRotation + iphoneCameraRotationDefault);
    }


    /// <summary>
    /// Pans the phone camera while an item is held near the screen edges. Below a tenth of the
    /// screen height, offset x grows by 10 units per second until it passes 5.5. Above nine tenths,
    /// it shrinks until it drops below 4.5. The checks run before each step, so one frame can
    /// overshoot the limit.
    /// </summary>
    public virtual void ZoomPan() {
        Vector3 offset = new Vector3();
        if (StaticController.InputMousePosition().y < StaticController.ScreenHeight() / 10) {
            if (cameraScript.GetTargetOffset().x < 5.5f) {
                offset = cameraScript.GetTargetOffset();
                cameraScript.SetTargetOffset(new Vector3(offset.x + 10 * Time.deltaTime, offset.y, offset.z));
            }
        }
        else if (StaticController.InputMousePosition().y > StaticController.ScreenHeight() / 10 * 9) {
            if (cameraScript.GetTargetOffset().x > 4.5f) {
                offset = cameraScript.GetTargetOffset();
                cameraScript.SetTargetOffset(new Vector3(offset.x - 10 * Time.deltaTime, offset.y, offset.z));        
            }
        }
    }

    /// <summary>
    /// Counts an attempt only when the button is active, or when forced by the debug key. It also
    /// requires that results are not showing and that fewer than 3 mistakes have been made.
    /// </summary>
    public virtual void RegisterAttempt(bool ignoreCorrectionCheck) {
        if (buttonScript.activated || ignoreCorrectionCheck) {
            if (!showResults && mistakes < 3) {
                StartCoroutine(buttonScript.PressButton());
                missionAttempts++;
                // ComparePattern is evaluated first, so even a forced attempt runs the check and
                // can spawn wrong-spot particles and queue error audio before counting as correct.
                if (ComparePattern() || ignoreCorrectionCheck) CorrectAnswer();
                else WrongAnswer();
            }
        }
    }

    /// <summary>
    /// Handles one frame of input: pickup on press, release on button-up, drag while holding, and
    /// tutorial and debug checks. The ray is built from StaticController.InputMousePosition rather
    /// than Input.mousePosition directly.
    /// </summary>
    public override void Update() {
        Ray ray = Camera.main.ScreenPointToRay(StaticController.InputMousePosition());

        ShopItem itemScript = null;
        ShopCreator creatorScript = null;

        //Ray pick up
        if (Input.GetMouseButtonDown(0) && !SceneController.instance.ignoringRaycast && !gotItem) {
            // The raycast starts at the camera along the cursor ray. SetItemPlane refreshes the
            // drag plane on any hit, before the tag is examined.
            if (Physics.Raycast(Camera.main.transform.position, ray.direction, out hit, Mathf.Infinity)) {
                SetItemPlane();

                // Coins are expected to carry a ShopItem component too. A pickup cancels falling,
                // snapping and return-to-spawn, stopping the coroutines by their string names.
                if (hit.transform.CompareTag("ShopItem") || hit.transform.CompareTag("ShopCoin")) {
                    itemScript = hit.transform.GetComponent("ShopItem") as ShopItem;

                    if (itemScript.canBePickedUp) {     
                        AudioController.instance.PlaySoundEffect("GrabItem");
                        itemScript.pickedUp = true;
                        itemScript.falling = false;
                        itemScript.CancelInvoke("StopFalling");
                        itemScript.StopCoroutine("ReturnToSpawn");
                        itemScript.StopCoroutine("SnapTo");
                        itemScript.snapping = false;
                        itemScript.movingBack = false;
                        gotItem = true;
                        currentItem = hit.transform;
                        // itemOffset keeps the grab point under the cursor, and itemCenterOffset
                        // records how far the pivot is from the collider's center.
                        itemOffset = hit.transform.position - hit.point;
                        itemCenterOffset = hit.transform.position - itemScript.itemCollider.bounds.center;
                    }
                    else if (itemScript.name == "Item_Plushy(Clone)") {
                        itemScript.itemAnimator.GetComponent<Animation>().CrossFade("tickled", 0.2f);
                        itemScript.itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
                        itemScript.idleSpecial = 10f;
                    }
                    
                }
                //Spawn item from shopcreator box
                else if (hit.transform.CompareTag("ShopCreator")) {
                    // Clicking a creator box with stock spawns a fresh item and grabs it at once.
                    // Both offsets are measured from the collider center.
                    creatorScript = hit.transform.GetComponent("ShopCreator") as ShopCreator;
                    if (creatorScript.GetQuantity() > 0) {
                        AudioController.instance.PlaySoundEffect("GrabItem");
                        GameObject item = creatorScript.SpawnItem();
                        itemScript = item.GetComponent("ShopItem") as ShopItem;
                        gotItem = true;
                        currentItem = item.transform;
                        itemOffset = item.transform.position - itemScript.itemCollider.bounds.center;
                        itemCenterOffset = itemOffset;
                    }
                }

                else if (hit.transform == doneButton) {
                    // Clicking the done button submits the current arrangement.
                    RegisterAttempt(false);
                }

                else if (hit.transform.CompareTag("ItemPlacement")) {
                    // Clicking a compartment finds the item placed there, but only if the
                    // compartment's busy flag is set. The item is grabbed with zero offsets, so it
                    // jumps to the cursor's plane point.
                    for (int i = 0; i < shelfCompartments.Length; i++) {
                        if (hit.transform.name == shelfCompartments[i].name && shelfCompartmentBusy[i] == true) {
                            itemScript = GetShelfItem(i);
                            Debug.Log("Got " + itemScript.transform.name + " from " + shelfCompartments[i]);
                        }
                    }


                    // Items pre-placed by SpawnToShelf have canBePickedUp false, so they cannot be
                    // lifted out this way.
                    if (itemScript != null && itemScript.canBePickedUp) {     
                        AudioController.instance.PlaySoundEffect("GrabItem");
                        itemScript.pickedUp = true;
                        itemScript.falling = false;
                        itemScript.CancelInvoke("StopFalling");
                        itemScript.StopCoroutine("ReturnToSpawn");
                        itemScript.StopCoroutine("SnapTo");
                        itemScript.snapping = false;
                        itemScript.movingBack = false;
                        gotItem = true;
                        currentItem = itemScript.transform;
                        itemOffset = Vector3.zero;
                        itemCenterOffset = Vector3.zero;
                    }
                }
            }
        }

        //Ray drop
        else if (Input.GetMouseButtonUp(0) && gotItem) {        
            // On phones, releasing an item restores the default zoom after 0.2 s.
            if (StaticController.iPhoneCheck) StartCoroutine(ShelfZoom(1));
            itemScript = currentItem.transform.GetComponent("ShopItem") as ShopItem;
            // What happens to the item on release, such as snapping or returning, is left to
            // ShopItem.Dropped; this class only clears its hold state.
            itemScript.Dropped();           
            gotItem = false;
            currentItem = null;  
        }

        //Item movement
        if (gotItem) {
            // The drag also runs in the frame the item was picked up.
            if (StaticController.iPhoneCheck) ZoomPan();

            Vector3 collisionDetection = new Vector3();

            float distance;

            // The hit point is pulled back 0.5 units toward the camera. If the ray runs parallel
            // to the plane or points away from it, collisionDetection stays at Vector3.zero.
            if (plane.Raycast(ray, out distance)) collisionDetection = ray.GetPoint(distance - planePickUpOffset);


            // Horizontal placement follows the grab offset, and vertical placement follows the
            // center offset.
            Vector3 newPosition = collisionDetection + new Vector3(itemOffset.x, itemCenterOffset.y, itemOffset.z);
            currentItem.position = newPosition;
        }

        // During the Shelf tutorial stage, an active done button in a running round moves the
        // tutorial on to Shelf2.
        if (roundStarted && buttonScript.activated && StaticController.tutorialStage == TutorialStage.Shelf)
            SceneController.instance.NextTutorialStage(TutorialStage.Shelf2, true);
        
        DebugInput();
    }

    /// <summary>
    /// In debug builds, pressing K during a round forces a correct answer through RegisterAttempt.
    /// </summary>
    public virtual void DebugInput() {
        if (StaticController.instance) {
            if (StaticController.instance.debug && Input.GetKeyDown("k") && roundStarted == true) {
                RegisterAttempt(true);
            }
        }
    }

    /// <summary>
    /// Counts the success, clears the round's pieces and starts the next round. NewRound then ends
    /// the game if correctAnswers has reached maxRounds.
    /// </summary>
    public virtual void CorrectAnswer() {
        missionCorrects++;
        correctAnswers++;
        AudioController.instance.PlaySoundEffect("GetStar");
        roundStarted = false;
        if (StaticController.iPhoneCheck) StartCoroutine(CloseIphoneInfo());
        DestroyItems();
        StartCoroutine(NewRound());
    }

    /// <summary>
    /// In Adventure and Practice, a mistake costs one of three tries; in any other game type the
    /// first mistake ends the game. On the third mistake, Practice or an adventure highscore run
    /// exits, while any other case restarts. Mistakes one and two store the current correctAnswers
    /// in mistakePos[0] or mistakePos[1].
    /// </summary>
    public virtual void WrongAnswer() {
        AudioController.instance.PlaySoundEffect("Fail");
        if (StaticController.instance.gameType == GameType.Adventure || StaticController.instance.gameType == GameType.Practice) {
            mistakes++;
            CreateErrorX();
            if (mistakes > 2) { 
                if (StaticController.instance.gameType == GameType.Practice || StaticController.instance.adventureHighscore) {
                    StartCoroutine(EarlyExit());
                }
                else {
                    StartCoroutine(RestartGame());
                }
            }
            else  mistakePos[mistakes - 1] = correctAnswers;
        }
        else {
            StartCoroutine(EarlyExit());
        }
    }

    /// <summary>
    /// Resets the score, the mistakes and every mistakePos entry to -1, then starts a fresh round.
    /// The coroutine yields once so it satisfies the override.
    /// </summary>
    public override IEnumerator RestartGame() {
        correctAnswers = 0;
        mistakes = 0;
        for (int i = 0; i < mistakePos.Length; i++) {
            mistakePos[i] = -1;
        }
        roundStarted = false;
        DestroyItems();
        StartCoroutine(NewRound());

        yield return null;
    }

    public override IEnumerator EarlyExit() {
        // A zero round limit makes any later NewRound take the ending branch; mission mode keeps
        // its limit.
        maxRounds = !MissionManager.IsMissionMode() ? 0 : maxRounds;
        yield return new WaitForSeconds(1f);
        ShowResults();
        SoundOnEndGame();
        roundStarted = false;
        DestroyItems();
    }

    /// <summary>
    /// Enables the done button only if every compartment is marked busy; a single free compartment
    /// disables it.
    /// </summary>
    public virtual void UpdateButtonState() {
        foreach (bool state in shelfCompartmentBusy) {
            if (state == false) {
                buttonScript.ToggleActive(false);
                return;
            }
        }

        buttonScript.ToggleActive(true);
    }

    /// <summary>
    /// Returns true only when exactly eight correctly placed items match the pattern spot by spot.
    /// Each key is the spot digit, then the object name, then the value. The player's keys are
    /// sorted so that both lists are in spot order. Mismatched spots get a bad particle, and error
    /// audio reflects how many spots were wrong.
    /// </summary>
    public virtual bool ComparePattern() {
        ShopItem itemScript = null;
        ShopCreator creatorScript = null;
        List<string> objectToCompare = null;
        objectToCompare = new List<string>();

        List<string> playerAnswer = null;
        playerAnswer = new List<string>();

        GameObject[] shopItems = null;
        shopItems = GameObject.FindGameObjectsWithTag("ShopItem");

        for (int i = 0; i < shelfCompartments.Length; i++) {
            // Every correctList entry must carry a ShopCreator. "(Clone)" is appended to the
            // produced item's name to match Unity's naming of instantiated copies. For example,
            // spot 3 with item X and value 5 gives "3X(Clone)5".
            creatorScript = correctList[i].m_item.GetComponent("ShopCreator") as ShopCreator;
            objectToCompare.Add(i + creatorScript.item.name + "(Clone)" + correctList[i].m_itemValue);
        }

        foreach (var shopItem in shopItems) {
            itemScript = shopItem.GetComponent("ShopItem") as ShopItem;

            // Only items flagged placedCorrectly are counted, keyed by shelfSpot plus the object's
            // own name and value.
            if (itemScript.placedCorrectly) 
                playerAnswer.Add(itemScript.shelfSpot.ToString() + shopItem.name + itemScript.itemValue);
        }

        // Spots 0 to 7 are single digits, so sorting by the leading character puts the keys in
        // spot order, matching objectToCompare.
        playerAnswer.Sort();

        // Fewer or more than eight placed items fail silently, with no particles or error audio.
        if (playerAnswer.Count == shelfCompartments.Length) {
            for (int i = 0; i < playerAnswer.Count; i++) {
                string s = playerAnswer[i].Substring(0, 1);
                int shelfIndex;

                // Matching pairs are removed from both lists together and i steps back, so the
                // remaining entries stay aligned. A mismatch uses the key's first character as the
                // compartment index for the particle.
                if (objectToCompare[i] == playerAnswer[i]) {
                    objectToCompare.RemoveAt(i);
                    playerAnswer.RemoveAt(i);
                    i--;
                }
                else if (int.TryParse(s, out shelfIndex)) {
                    Instantiate(badParticle, shelfCompartments[shelfIndex].transform.position + new Vector3(0.5f, 0, 0), Quaternion.identity);
                }
            }

            // Both lists empty means all eight spots matched.
            if (objectToCompare.Count == 0 && playerAnswer.Count == 0) {
                return true;
            }

            // The remaining count equals the number of wrong spots, choosing between the one-error
            // and multiple-errors feedback.
            if (playerAnswer.Count < 2) AudioController.instance.AddErrorFeedback("shelf_one_error");
            else AudioController.instance.AddErrorFeedback("shelf_multiple_errors");
            return false;
        }
        return false;
    }

    /// <summary>
    /// Orders containers by box collider height, shortest first. If the prefab root has no
    /// BoxCollider, the loop keeps the lookup from the last child, so a prefab with several
    /// children is measured by its last child's collider.
    /// </summary>
    public virtual int SortBySize(ShopItemContainer x, ShopItemContainer y) {
        Transform childItem = null;

        BoxCollider xCollider = (BoxCollider) x.m_item.transform.GetComponent(typeof(BoxCollider));
        if (xCollider == null) {
            int count = x.m_item.transform.childCount;

            for (int i = 0; i < count; i++) {
                childItem = x.m_item.transform.GetChild(i) as Transform;
                xCollider = (BoxCollider) childItem.GetComponent(typeof(BoxCollider)); 
            }
        }

        // Height is collider size.y times the root's local y scale. For example, a size.y of 0.5
        // at scale 2 gives 1.0.
        float xItem = xCollider.size.y * (x.m_item.transform.localScale.y);

        BoxCollider yCollider = (BoxCollider) y.m_item.transform.GetComponent(typeof(BoxCollider));
        if (yCollider == null) {
            int count = y.m_item.transform.childCount;

            for (int i = 0; i < count; i++) {
                childItem = y.m_item.transform.GetChild(i) as Transform;
                yCollider = (BoxCollider) childItem.GetComponent(typeof(BoxCollider));
            }
        }
        float yItem = yCollider.size.y * (y.m_item.transform.localScale.y);

        // A negative, zero or positive result follows float.CompareTo, giving ascending order for
        // List.Sort.
        return xItem.CompareTo(yItem);
    }

    //If item exists on shelfcompartment ('spot'), return it.
    public virtual ShopItem GetShelfItem(int spot) {
        // Scans all ShopItem-tagged objects and returns the first one that is placed correctly
        // with a matching shelfSpot, or null if none matches.
        GameObject[] items = null;
        ShopItem thisItem = null;

        items = GameObject.FindGameObjectsWithTag("ShopItem");

        foreach (GameObject item in items) {
            thisItem = item.GetComponent("ShopItem") as ShopItem;
            if (thisItem.placedCorrectly && thisItem.shelfSpot == spot) return thisItem;
        }

        return null;
    }
}
