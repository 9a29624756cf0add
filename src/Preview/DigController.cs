/*
 * Builds and tears down a block-digging play field and runs the round loop of a hamster counting
 * minigame. InitPlayField lays out the block rings and camera for the current depth, and
 * SetupHamsterSpawns puts holes on the inner grid. NewRound, NewBatch and NewHamsters are chained
 * coroutines that clear blocks, rebuild the field one step deeper and fill the holes with numbered
 * hamsters. Several coroutines are started and stopped by string name, so EndGame can halt a round
 * midway. The level, startLevel and mission counters are shared across these methods and decide
 * when a node or mission ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public partial class DigController : MonoBehaviour {

	/// <summary>
	/// Builds the field for the current level: a 5x5 ground grid, a 7x7 ring of walls once level is
	/// above zero, a 7x7 "next" layer one unit lower, and stacked older walls once level is above
	/// one. Every layer is centred on startPos and lowered by level. The blockX and blockZ
	/// arguments are not read.
	/// </summary>
	public virtual void InitPlayField(int blockX, int blockZ) {
		
		int levelWidth = 5;
		int levelDepth = 5;
		
		//Create inner level array ---------
		Vector3 blockRotation;
		blockRotation = new Vector3();
		
		innerLevelArray = (System.Array.CreateInstance(typeof(Transform), new int[] {levelWidth, levelDepth}) as Transform[,]);
		// Centres the grid on startPos: with blockSize.x = 1 and width 5, the x offset is -2.5 +
		// 0.5 = -2, so columns sit at -2..2. The y of 1.8 - level drops the field one unit per
		// level.
		Vector3 thePos = startPos + new Vector3(-(levelWidth * blockSize.x)/2 + blockSize.x/2, 1.8f - level, -(levelDepth * blockSize.z)/2 + blockSize.z/2);
		
		for(var i = 0; i < levelWidth; i++) {
			for(var j = 0; j < levelDepth; j++) {
				Vector3 theBlockPos = new Vector3(thePos.x + i * blockSize.x, thePos.y, thePos.z + j * blockSize.z);
				innerLevelArray[i,j] = SpawnBlockWithTexture(theBlockPos, FindCorrectGround("ground"), new Vector3(0,0,0));
			}
		}
		
		// The rings around the inner grid are 7 wide, so their interior cells line up with the 5x5
		// grid above.
		levelWidth = 7;
		levelDepth = 7;
		
		//Create outer level array ---------
		if(level > 0) {
			outerLevelArray = (System.Array.CreateInstance(typeof(Transform), new int[] {levelWidth, levelDepth}) as Transform[,]);
			thePos = startPos + new Vector3(-(levelWidth * blockSize.x)/2 + blockSize.x/2, 1.8f - level, -(levelDepth * blockSize.z)/2 + blockSize.z/2);
			
			for(var i = 0; i < levelWidth; i++) {
				for(var j = 0; j < levelDepth; j++) {
					// Only border cells are filled here; interior cells of outerLevelArray stay
					// null.
					if(i == 0 || i == levelWidth - 1 || j == 0 || j == levelDepth - 1) {
						blockRotation = new Vector3(0,0,0);
						
						Vector3 theBlockPos = new Vector3(thePos.x + i * blockSize.x, thePos.y, thePos.z + j * blockSize.z );
						// Each edge block is stood up as a wall, rotated ±90 on x or z, and raised
						// by blockSize.x. The checks run in order j==0, i==0, j==last, i==last, so
						// a cell on two edges takes the first match.
						if(j == 0) {
							blockRotation.x = 90;
							
							theBlockPos.y += blockSize.x;
						}
						else if(i == 0) {
							blockRotation.z = -90;
							
							theBlockPos.y += blockSize.x;
						}
						else if(j == levelDepth - 1) {
							blockRotation.x = -90;
							
							theBlockPos.y += blockSize.x;
						}
						else if(i == levelWidth - 1) {
							blockRotation.z = 90;
							
							theBlockPos.y += blockSize.x;
						}
						
						// True for every border cell except the four corners. Corners get an empty
						// prefab instead of a wall block, so the array has no null gaps along the
						// border.
						if((i != 0 || j != 0) && (i != 0 || j != levelDepth - 1) && (i != levelWidth-1 || j != levelDepth - 1) && (i != levelWidth-1 || j != 0)) {
							outerLevelArray[i,j] = SpawnBlockWithTexture(theBlockPos, FindCorrectGround("wall"), blockRotation);
							
							// Layer 2 is Unity's built-in Ignore Raycast layer, so these walls
							// don't block clicks aimed at the ground.
							outerLevelArray[i,j].gameObject.layer = 2;
						}
						else {
							outerLevelArray[i,j] = Instantiate(emptyPrefab, theBlockPos, Quaternion.Euler(blockRotation));
						}
					}
				}
			}
			outerLevelCreated = true;
		}
		
		//Create next level array-------
		nextLevelArray = (System.Array.CreateInstance(typeof(Transform), new int[] {levelWidth, levelDepth}) as Transform[,]);
		// The next layer sits one unit below the inner grid (0.8 rather than 1.8). Its 5x5
		// interior lies flat under the ground blocks, while its border is turned into walls like
		// the outer ring.
		Vector3 nextPos = startPos + new Vector3(-(levelWidth * blockSize.x)/2 + blockSize.x/2, 0.8f - level, -(levelDepth * blockSize.z)/2 + blockSize.z/2);
		
		for(var i = 0; i < levelWidth; i++) {
			for(var j = 0; j < levelDepth; j++) {
				blockRotation = new Vector3(0,0,0);
				
				Vector3 theBlockPos = new Vector3(nextPos.x + i * blockSize.x, nextPos.y, nextPos.z + j * blockSize.z );
				if(j == 0) {
					blockRotation.x = 90;
					
					theBlockPos.y += blockSize.x;
				}
				else if(i == 0) {
					blockRotation.z = -90;
					
					theBlockPos.y += blockSize.x;
				}
				else if(j == levelDepth - 1) {
					blockRotation.x = -90;
					
					theBlockPos.y += blockSize.x;
				}
				else if(i == levelWidth - 1) {
					blockRotation.z = 90;
					
					theBlockPos.y += blockSize.x;
				}
				
				if((i != 0 || j != 0) && (i != 0 || j != levelDepth - 1) && (i != levelWidth-1 || j != levelDepth - 1) && (i != levelWidth-1 || j != 0)) {
					nextLevelArray[i,j] = SpawnBlockWithTexture(theBlockPos, FindCorrectGround("next"), blockRotation);
					
					// The tag marks these blocks as belonging to the layer the next round digs
					// into.
					nextLevelArray[i,j].tag = "DeletionBlock";
				}
				else {
					nextLevelArray[i,j] = Instantiate(emptyPrefab, theBlockPos, Quaternion.Euler(blockRotation));
				}
			}
		}
		
		//Create previous level array-----
		if(level > 1) {
			// The third dimension holds stacked wall layers, capped at 8. Example: level 3 gives 2
			// layers; level 12 gives 8.
			prevLevelArray = System.Array.CreateInstance(typeof(Transform), new int[] {levelWidth, levelDepth, Mathf.Min(level - 1, 8)}) as Transform[,,];
			
			int yStartOff = 0;
			// Past level 9 the stack start moves down with the level, so only the 8 most recent
			// layers are built. Example: level 12 gives yStartOff 3, so the top layer sits at 0.8
			// - 3 = -2.2 and each k steps down by blockSize.y.
			if(level > 9) {
				yStartOff = level - 9;
			}
			
			Vector3 prevPos = startPos + new Vector3(-(levelWidth * blockSize.x)/2 + blockSize.x/2, 0.8f - yStartOff, -(levelDepth * blockSize.z)/2 + blockSize.z/2);
			
			for(var i = 0; i < levelWidth; i++) {
				for(var j = 0; j < levelDepth; j++) {
					for(var k = 0; k < Mathf.Min(level - 1, 8); k++) {
						if(i == 0 || i == levelWidth - 1 || j == 0 || j == levelDepth - 1) {
							blockRotation = new Vector3(0,0,0);
							
							Vector3 theBlockPos = new Vector3(prevPos.x + i * blockSize.x, prevPos.y - k * blockSize.y, prevPos.z + j * blockSize.z );
							if(j == 0) {
								blockRotation.x = 90;
								
								theBlockPos.y += blockSize.x;
							}
							else if(i == 0) {
								blockRotation.z = -90;
								
								theBlockPos.y += blockSize.x;
							}
							else if(j == levelDepth - 1) {
								blockRotation.x = -90;
								
								theBlockPos.y += blockSize.x;
							}
							else if(i == levelWidth - 1) {
								blockRotation.z = 90;
								
								theBlockPos.y += blockSize.x;
							}
							
							if((i != 0 || j != 0) && (i != 0 || j != levelDepth - 1) && (i != levelWidth-1 || j != levelDepth - 1) && (i != levelWidth-1 || j != 0)) {
								prevLevelArray[i,j,k] = SpawnBlockWithTexture(theBlockPos, FindCorrectGround("previous"), blockRotation);
								
								prevLevelArray[i,j,k].gameObject.layer = 2; //ignore raycast
							}
							else {
								prevLevelArray[i,j,k] = Instantiate(emptyPrefab, theBlockPos, Quaternion.Euler(blockRotation));
							}
						}
					}
				}
			}
			
			prevLevelCreated = true;
		}
		
		// Create the chest
		if (currentProgItem.m_style == "ProgressionChest" && MissionManager.IsMissionMode() == false && gameMode != DigGameMode.Practice) {
			guiAlphaStart = true;
			Vector3 offsetPos = startPos + new Vector3(-(levelWidth * blockSize.x)/2 + blockSize.x/2, (2.3f ), -(levelDepth * blockSize.z)/2 + blockSize.z/2);
			// With blockSize.x = 1, offsetPos.x is 3 cells left of centre, so adding 3 cells
			// centres the chest in x. z ends 0.5 past the centre.
			Vector3 chestPos = new Vector3(offsetPos.x + 3*blockSize.x, offsetPos.y - level, (offsetPos.z + 3.5f));
			var chestTrans = Instantiate(chestPrefab, chestPos, Quaternion.identity);
		}
		
		cameraScript.SetCamera(CameraMode.Static, transform);
		cameraScript.SetCameraDist(cameraDistance);
		// Lowers the camera height by level so the view follows the field down.
		cameraScript.SetCameraHeight(cameraHeight - level);
		cameraScript.SetStaticRotation(cameraRotation);
		
		levelCreated = true;
	}
	
	/// <summary>
	/// Resets the spawn list and creates up to eight hole positions on the inner grid. The hamster
	/// count grows with depth and mission mode, and a shuffled index list means no cell is used
	/// twice.
	/// </summary>
	public virtual void SetupHamsterSpawns() {
		spawns.Clear();
		answeredCorrectly = false;
		
		Vector3 myPosition;
		myPosition = new Vector3();
		
		// Paired offsets from the grid centre. After adding 2 they address inner cells
		// (0,1),(2,1),(4,1),(1,2),(3,2),(0,3),(2,3),(4,3).
		int[] xPos = new int[] {-2,0,2,-1,1,-2,0,2};
		int[] yPos = new int[] {-1,-1,-1,0,0,1,1,1};
		
		int numberOfHamsters = 3;
		if(level > 5 || MissionManager.IsMissionMode()) {
			numberOfHamsters = 5;
		}
		// Eight wins over five when both apply. Example: a mission at level 2 gets 5, a mission at
		// level 3 gets 8, and normal play at level 11 gets 8.
		if(level > 10 || (level >= 3 && MissionManager.IsMissionMode())) {
			numberOfHamsters = 8;
		}
		
		List<int> randomList = new List<int>();
		for(var j = 0; j < 8; j++) {
			randomList.Add(j);
		}
		
		ShuffleNumberList(randomList);
		
		for(var i = 0; i < numberOfHamsters; i++) {
			if(innerLevelArray[(int)myPosition.x, (int)myPosition.z]) {
				var index = randomList[i];
				
				myPosition = new Vector3(xPos[randomList[i]] + 2, 0, yPos[randomList[i]] + 2);
				spawns.Add(new HamsterSpawn(innerLevelArray[(int)myPosition.x, (int)myPosition.z]));
				
				Transform myHole = (Transform)Instantiate(holePrefab, innerLevelArray[(int)myPosition.x, (int)myPosition.z].position, Quaternion.identity);
				// Parenting the hole to its block makes it move and go away together with that
				// block.
				myHole.parent = innerLevelArray[(int)myPosition.x, (int)myPosition.z];
				
				(myHole.GetComponentInChildren(typeof(Renderer)) as Renderer).enabled = false;
				holeList.Add(myHole);
			}
		}
	}
	
	public virtual DigGUIState GetGUIState() {
		return GUIState;
	}
	
	public virtual DigGUIState GetPreviousState() {
		return previousGUIState;
	}
	
	/// <summary>
	/// Resets per-game counters, fixes the field origin and the dig plane, attaches the dig tool to
	/// the camera, and starts the first round.
	/// </summary>
	public virtual void GameSetup() {	//sets the game to start in a default way
		gameInProgress = true;
		
		missionAttempts = 0;
		missionCorrects = 0;
		
		// One entry per round in a level.
		correctHit = new bool[roundsPerLevel];
		
		startPos = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
		
		// The plane is tilted by the 0.25 z component of its normal. NewRound and EndGame move it
		// down to the current level.
		plane = new Plane (new Vector3(0,1,0.25f).normalized, startPos);
		
		GameObject myTool;
		myTool = Instantiate(digToolPrefab, cameraScript.transform.position + new Vector3(0, -0.5f, -0.30f), Quaternion.identity) as GameObject;
		myTool.transform.parent = cameraScript.transform;
		digToolShower = myTool.GetComponent("DigToolShower") as DigToolShower;
		StartCoroutine(digToolShower.SetTool(-1));
		
		instructionText = (TextMesh) transform.Find("instructionText").GetComponent(typeof(TextMesh));
		
		// Practice shows the current level as the depth; other modes show the rounds left,
		// levelsPerNode - startLevel.
		depthMeterText = previousGUIState == DigGUIState.Practice ? level.ToString() + " m" : (levelsPerNode - startLevel).ToString() + " m";
		
		// Started by name so that EndGame's StopCoroutine("NewRound") can stop it; stopping by
		// string only affects coroutines started by string.
		StartCoroutine("NewRound");
	}
	
	public virtual void LevelOne() {
		SwitchMenu(DigGUIState.Cinematic);
		 
		StartCoroutine("Intro", true);
	}
	
	/// <summary>
	/// Picks a material layer from the node's y position using cumulative layer sizes. Example:
	/// sizes {3,4,5} and y = 5 gives 5 &gt; 3, then 5 &lt;= 7, so type 1. If y exceeds the total,
	/// type stays 0 and digCountMode is left unchanged.
	/// </summary>
	public virtual void StartLevel(DigProgressionItem node) {
		//Get node content type
		int type = 0;
		int yRange = 0;
		for(var i = 0 ; i < progressionLayerSizes.Length; i++) {
			yRange += progressionLayerSizes[i];
			if(node.m_pos.y <= yRange) {
				type = i;
				// The count mode is taken from currentProgItem, not from the node argument.
				digCountMode = (DigCountMode) currentProgItem.m_content.m_countMode;
				break;
			}
		}
		StaticController.instance.LogGAEvent("StartMinigame", StaticController.instance.GetLoggedInUserType().ToString());
		
		// The first layer starts at depth 0; every deeper layer starts at depth 5.
		level = 5;
		if(type == 0) {
			level = 0;
		}
		// Clamped so a layer index beyond the texture array reuses the last material.
		digMaterial = (DigMaterial)Mathf.Min(type, blockTextures.Length - 1);
			
		SwitchMenu(DigGUIState.Game);
		   
		StartCoroutine(FadeToGame(2, node));
	}
	
	/// <summary>
	/// Plays the intro cutscene. Each step waits for its voice clip's length, so the animations and
	/// camera moves stay in sync with the audio. EndIntro takes over when the clips run out.
	/// </summary>
	public virtual IEnumerator Intro(bool firstRun) {
		introObjectsParent.SetActive(true);
		introFirstTime = firstRun;
		cinematicPlaying = "Intro";
		
		GameObject introObj = GameObject.Find("IntroObject");
		GameObject introPirate = GameObject.Find("PirateHamster");
		IntroHamster pirateScript = introPirate.GetComponent("IntroHamster") as IntroHamster;
		
		GameObject map = GameObject.Find("map");
		// Saves the map's pose so EndIntro can put the map back after it has been moved into the
		// pirate's hands.
		introMapPos = map.transform.position;
		introMapRot = map.transform.rotation.eulerAngles;
		
		int soundCounter = 0;
		
		GameObject introHamster2 = GameObject.Find("Hamster2");
		IntroHamster hamsterScript2 = introHamster2.GetComponent("IntroHamster") as IntroHamster;
		GameObject introHamster3 = GameObject.Find("Hamster3");
		IntroHamster hamsterScript3 = introHamster3.GetComponent("IntroHamster") as IntroHamster;
		GameObject introHamster4 = GameObject.Find("Hamster4");
		IntroHamster hamsterScript4 = introHamster4.GetComponent("IntroHamster") as IntroHamster;
		
		//move cam to start
		cameraScript.SetCamera(CameraMode.Static, introObj.transform);
		
        cameraScript.SetCameraDist(0);
        cameraScript.SetCameraHeight(0.15f);
        cameraScript.SetStaticRotation(new Vector3(90, 180, 0));

        //fade in camera
        StartCoroutine(cameraScript.FadeIn(1));
        yield return new WaitForSeconds(1);
        
        StartCoroutine(musicScript.FadeOut(true));
        
        yield return new WaitForSeconds(1);
        
        //look at the pirate  
        cameraScript.SetTargetOffset(new Vector3(0,1.2f,0));
        
        GetComponent<AudioSource>().PlayOneShot(introSounds[soundCounter]);
        
        pirateScript.SetAnimation("digidle5", introSounds[soundCounter].length);
		
		yield return new WaitForSeconds(introSounds[soundCounter].length);
		soundCounter++;
		
		//Set the map
		Transform targetParent = introPirate.transform.Find("pelvis");
		
        // Places the map just in front of and above the pirate's pelvis bone.
        map.transform.position = targetParent.position + new Vector3(0, 0.4f, 0.5f);
        map.transform.localRotation = Quaternion.Euler(0, 270, 90);
        
        cameraScript.SetCameraDist(1.8f);
        cameraScript.SetCameraHeight(1.2f);
        cameraScript.SetStaticRotation(cameraRotation + new Vector3(-10, 0, 0));
        cameraScript.SetTargetOffset(new Vector3(0, 0, 0));
        
        // Starts at clip 1 because clip 0 was played above. The loop stops before the last clip.
        for (var i = 1; i < introSounds.Length - 1; i++)
        {
        	GetComponent<AudioSource>().PlayOneShot(introSounds[i]);
        	
        	if(i == 1 || i == 4) {
        		hamsterScript3.SetAnimation("digidle3", introSounds[i].length);
        	}
        	else if(i == 2) {
        		hamsterScript2.SetAnimation("digidle2", introSounds[i].length);
        	}
        	else if(i == 6) {
        		// At step 6 the next clip plays on top of the current one, and both hamsters share
        		// the animation.
        		GetComponent<AudioSource>().PlayOneShot(introSounds[i+1]);
        		hamsterScript2.SetAnimation("digidle5", introSounds[i].length);
        		hamsterScript3.SetAnimation("digidle5", introSounds[i].length);
        	}
        	else {
        		pirateScript.SetAnimation("digidle5", introSounds[i].length);
        	}
        	
        	yield return new WaitForSeconds(introSounds[i].length);
        }
		
		StartCoroutine(EndIntro());
	}
	
	/// <summary>
	/// Fades the music in and the screen out, and restores the map while the screen is dark. It
	/// then either starts the level (first run) or returns to the progression menu, and finally
	/// fades back in and hides the intro objects.
	/// </summary>
	public virtual IEnumerator EndIntro() {
		GameObject map = GameObject.Find("map");
		
		StartCoroutine(musicScript.FadeIn());
		
		guiAlphaStart = true;
		
		// Waiting for the fade-out hides the map reset and the scene switch behind a black screen.
		yield return StartCoroutine(cameraScript.FadeOut());
		
		if(map != null) {
			map.transform.position = introMapPos;
			map.transform.localRotation = Quaternion.Euler(introMapRot.x, introMapRot.y, introMapRot.z);
		}
		
		//start the game
		if(introFirstTime) {
			StartLevel(currentProgItem);
			
			AudioClip myClip1 = null;
			AudioClip myClip2 = null;
			soundDictionary.TryGetValue("BG1", out myClip1);
			soundDictionary.TryGetValue("BG2", out myClip2);
			StartCoroutine(musicScript.Play(new AudioClip[] {myClip1, myClip2}, true, true));
			
			// The first tutorial message is shown only when no tutorial stage has been reached
			// yet.
			if(StaticController.tutorialStage == TutorialStage.None) {
				ShowTutorialMessage(StaticController.tutorialStage);
			}
		}
		else {
			SwitchMenu(DigGUIState.Progression);
		}
		
		yield return StartCoroutine(cameraScript.FadeIn(2));
		
		introObjectsParent.SetActive(false);
		
		guiAlphaStart = false;
	}
	
	/// <summary>
	/// Creates a blank, camera-facing TextMesh at pos, using the large font and material. Callers
	/// fill in the text.
	/// </summary>
	public virtual TextMesh Add3DText(Vector3 pos) {
		GameObject myObj = new GameObject();
		myObj.transform.position = pos;
		
		TextMesh textMesh = myObj.AddComponent<TextMesh>();
		MeshRenderer myRenderer = null;
		myRenderer = myObj.GetComponent("MeshRenderer") as MeshRenderer;
		// A MeshRenderer is added only if one isn't already on the object, so there is never a
		// second one.
		if(myRenderer == null) {
			myRenderer = myObj.AddComponent<MeshRenderer>();
		}
		LookAt myLook = myObj.AddComponent<LookAt>();
		
		textMesh.font = fontLarge;
		textMesh.characterSize = 0.06f;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.alignment = TextAlignment.Left;
		textMesh.offsetZ = -0.01f;
		textMesh.lineSpacing = 1.2f;
		textMesh.text = string.Empty;
		
		myRenderer.material = fontMaterialLarge;
		myRenderer.material.SetColor("_Color", Color.white);
		myLook.target = Camera.main.transform;
		
		myLook.selectedAxis = new Vector3(0,1,1);
		
		return textMesh;
	}
	
	/// <summary>
	/// Fades the two lights over about one second toward targets set by depth. Example: lightLevel
	/// 6 gives directional max(1.6 - 0.6, 0) = 1.0 and spot min(4, 3) = 3. From level 16 the
	/// directional light is 0, and from level 8 the spot is capped at 4.
	/// </summary>
	public virtual IEnumerator ModLights(int lightLevel) {
		Light myDirLight = dirLight.GetComponent(typeof(Light)) as Light;
		Light mySpotLight = spotLight.GetComponent(typeof(Light)) as Light;
		
		float currentDirIntensity = myDirLight.intensity;
		float currentSpotIntensity = mySpotLight.intensity;
		
		float targetDirIntensity = Mathf.Max(1.6f - lightLevel/10f, 0);
		float targetSpotIntensity = Mathf.Min(4, 0.5f * lightLevel);
		
		float timer = 0;
		
		while (timer < 1) {
			myDirLight.intensity = Mathf.Lerp(currentDirIntensity, targetDirIntensity, timer);
			mySpotLight.intensity = Mathf.Lerp(currentSpotIntensity, targetSpotIntensity, timer);
			
			timer += Time.deltaTime;
			yield return null;
		}
		
		// The loop can stop short of timer 1, so the exact targets are set at the end.
		myDirLight.intensity = targetDirIntensity;
		mySpotLight.intensity = targetSpotIntensity;
	}
	
	/// <summary>
	/// Sends every current hamster off, clears gui_objects, waits the given seconds, then checks
	/// each frame until coinList is empty. The coroutine does not finish while any coin remains in
	/// the list.
	/// </summary>
	public virtual IEnumerator PrepareNewBatch(float wait) {
		for(var i = 0; i < hamsters.Count; i++) {
			DigHamster hamsterScript = (hamsters[i] as Transform).GetComponent("DigHamster") as DigHamster;
			StartCoroutine(hamsterScript.LastFurballStanding());
		}
		gui_objects.Clear();
		yield return new WaitForSeconds(wait);
		
		while(coinList.Count > 0) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Spawns one hamster per spawn point with a random delay under 0.1 s, taking the number at the
	/// same index from numberList. numberList must therefore have at least spawns.Count entries.
	/// hamstersReady stays false until every spawn has been tried.
	/// </summary>
	public virtual IEnumerator NewHamsters() {
		hamstersReady = false;
		for(var i = 0; i < spawns.Count; i++) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(0,0.1f));
			Transform myNewHamster;
			myNewHamster = SpawnHamster(numberList[i]);
			
			// SpawnHamster can return nothing; only real results are tracked.
			if(myNewHamster) {
				hamsters.Add(myNewHamster);
			}
		}
		hamstersReady = true;
	}
	
	/// <summary>
	/// Waits for the previous batch to leave, rebuilds the spawns, fills numberList for the game
	/// mode, then starts NewHamsters after a one-second pause.
	/// </summary>
	public virtual IEnumerator NewBatch() {
		yield return StartCoroutine(PrepareNewBatch(0));
		
		hamsters.Clear();
		SetupHamsterSpawns();
		
		numberText[0] = string.Empty;
		numberText[1] = string.Empty;
		
		for(var i = 0; i < hamsters.Count; i++) {
			DigHamster hamsterScript = (hamsters[i] as Transform).GetComponent("DigHamster") as DigHamster;
			hamsterScript.InstantDestroy();
		}
		
		switch(gameMode) {
			case DigGameMode.Mission:	numberList.Clear();
				SetupNumbers(missionContent);
				ShuffleNumberList(numberList);
				
				yield return new WaitForSeconds(1);
				StartCoroutine(NewHamsters());
				break;
			
			case DigGameMode.Normal:	numberList.Clear();
		    	SetupNumbers(currentProgItem.m_content);
				ShuffleNumberList(numberList);
				
				yield return new WaitForSeconds(1);
				// In normal mode, hamsters are held back while the progression menu is open.
				while(GUIState == DigGUIState.Progression) {
					yield return null;
				}
				
				StartCoroutine(NewHamsters());
				
				if(StaticController.tutorialStage == TutorialStage.HighscoreMode && tutorialTimer <= 0 && !tutorialUserCanceled) {
					ShowTutorialMessage(StaticController.tutorialStage);
				}
				break;
			
			// Practice builds a single times-table question from practiceNumber[0].
			case DigGameMode.Practice:	int choosenNumber = practiceNumber[0];
				multipliers = new int[10];
				
				for(var i = 1; i < 11; i++) {
					multipliers[i-1] = i * choosenNumber;
				}
				
				numberList.Clear();
				int nr = UnityEngine.Random.Range(0, multipliers.Length);
				int rand2 = multipliers[nr];
				
				// Example: chosen 4 and nr 6 give a product of 28. In Multi mode the answer is 28
				// and the text shows "7" and "4". Otherwise the answer is 7 and the text shows
				// "28" and "4".
				correctAnswer = digCountMode == DigCountMode.Multi ? rand2 : rand2 / choosenNumber;
				rand2 = digCountMode == DigCountMode.Multi ? correctAnswer / choosenNumber : rand2;
				int rand1 = choosenNumber;
				
				numberText[0] = rand2.ToString();
				numberText[1] = rand1.ToString();
				numberList.Add(correctAnswer);
				while(numberList.Count < spawns.Count) {
					// Random.Range with ints excludes 10, so distractors are 1..9, or 1..9 times
					// the chosen number in Multi mode. The Contains check keeps every value in
					// numberList distinct.
					rand2 = digCountMode == DigCountMode.Multi ? UnityEngine.Random.Range(1, 10) * choosenNumber : UnityEngine.Random.Range(1, 10);
					if(!numberList.Contains(rand2)) {
						numberList.Add(rand2);
					}
				}
				ShuffleNumberList(numberList);
				
				yield return new WaitForSeconds(1);
				StartCoroutine(NewHamsters());
				break;
			
			default:	break;
		}
	}
	
	/// <summary>
	/// Stops the named round coroutines, resets streak and text, and destroys coins,
	/// DigBlock-tagged objects, cracks and doodads. It sends hamsters back, clears all blocks at
	/// once without a reward, dims the lights and moves the text and dig plane back to level 0.
	/// </summary>
	public virtual void EndGame() {
		gameInProgress = false;
		// These stops only affect coroutines started by string name, which is how this code starts
		// NewRound, NewBatch and ClearBlocks.
		StopCoroutine("SwitchPlaces");
		StopCoroutine("NewBatch");
		StopCoroutine("NewRound");
		StopCoroutine("ClearBlocks");
		
		playerClickToBreak = 0;
		
		StartCoroutine(digToolShower.SetTool(-1));
		
		comboStreak = 0;
		numberText[0] = string.Empty;
		numberText[1] = string.Empty;
		answeredCorrectly = false;
		
		for(var i = 0; i < coinList.Count; i++) {
			DigCoin coinScr = (coinList[i] as GameObject).GetComponent("DigCoin") as DigCoin;
			coinScr.Kill();
		}
		
		coinList.Clear();
		
		GameObject[] digBlocks;
		digBlocks = null;
		digBlocks = GameObject.FindGameObjectsWithTag("DigBlock");
		
		for(var i = 0; i < digBlocks.Length; i++) {
			Destroy(digBlocks[i]);
		}
		
		for(var i = 0; i < crackList.Count; i++) {
			Destroy(crackList[i]);
		}
		crackList.Clear();
		
		for(var i = 0; i < hamsters.Count; i++) {
			DigHamster hamsterScript = (hamsters[i] as Transform).GetComponent("DigHamster") as DigHamster;
			StartCoroutine(hamsterScript.Return());
		}
		hamsters.Clear();
		
		for(var i = 0; i < doodadList.Count; i++) {
			DigDoodad myDood = doodadList[i];
			DigDoodad doodScript = myDood.GetComponent("DigDoodad") as DigDoodad;
			Destroy(doodScript.gameObject);
		}
		doodadList.Clear();
		
		StartCoroutine(ResetGuiHamsters(0));
		
	  	// level is saved before being zeroed because the text must be raised by the depth it had
	  	// reached.
	  	int digLevel = level;
	  	level = 0;
	  	
	  	bool reward = false;
		bool instant = true;
		
	  	// ClearBlocks receives {reward, instant} as one bool array because a string-started
	  	// coroutine takes a single argument.
	  	StartCoroutine("ClearBlocks", new bool[] {reward, instant});
	  	StartCoroutine(ModLights(0));
	  	Vector3 textPos = instructionText.transform.position;
	  	textPos.y += digLevel;
	  	instructionText.transform.position = textPos; //move up the y
	  	// With level now 0, this puts the dig plane back on startPos.
	  	plane.SetNormalAndPosition (new Vector3(0,1,0.25f).normalized, startPos - new Vector3(0, level, 0));
	  	
	  	GameObject[] zenCoins;
		zenCoins = null;
		zenCoins = GameObject.FindGameObjectsWithTag("ZenCoin");
		
		for(var i = 0; i < zenCoins.Length; i++) {
			Destroy(zenCoins[i]);
		}
	}
	
	/// <summary>
	/// Runs one round. It counts the round, awards a star when a combo is active, waits for the old
	/// batch to clear, and checks whether the mission or node is finished. Otherwise it clears
	/// blocks, rebuilds the field at the new level and starts NewBatch.
	/// </summary>
	public virtual IEnumerator NewRound() {
		// startLevel counts rounds in this node. ReturnToProgression sets it back to 0, so the
		// next first round reads 1.
		startLevel++;
		
		if(MissionManager.IsMissionMode()) {
			missionRoundsDone++;
		}
		
		instructionText.text = string.Empty;
		animationManager.DumpAnimationByName("StarRotate");
		
		if(comboStreak > 0) {
			//spawn star effect
			Vector3 starPos;
			// Places the star 100 px right of screen centre, 50 px up, just beyond the near clip
			// plane.
			starPos = Camera.main.ScreenToWorldPoint(new Vector3(StaticController.ScreenWidth()/2 + 100, 50, Camera.main.nearClipPlane + 1.1f));
			
			Transform coin = Instantiate(coinPrefab[4], starPos, Quaternion.identity);
			DigCoin coinScr = coin.GetComponent("DigCoin") as DigCoin;
			
			coinList.Add(coin.gameObject);
			coinScr.type = 1; //star
			coinScr.onTimer = true;
			coinScr.digControllerScript = this;
			
			coinScr.StartCoroutine("Init", 1.5f);
			
			Transform effect = Instantiate(coinScr.starEffect, starPos, transform.rotation);
			effect.parent = coin;
			
			PlayRegularAudio("BonusStar" + UnityEngine.Random.Range(1,4).ToString(), false);
		}
		
		float wait = 0;
		// The first round skips the two-second pause before the new batch.
		if(startLevel > 1) {
			wait = 2;
		}
		
		yield return StartCoroutine(PrepareNewBatch(wait));
		
		StartCoroutine(ResetGuiHamsters(1));
		
		if(StaticController.tutorialStage == TutorialStage.MoveTo) {
			NextTutorialStage(TutorialStage.Quest2, true);
		}
		
		// The mission ends once rounds done exceed missionLevelsPerNode. The coroutine then waits
		// until showingResults is cleared elsewhere and starts no new round.
		if(missionRoundsDone > missionLevelsPerNode && MissionManager.IsMissionMode()) {	//Last mission
			StartCoroutine(musicScript.FadeOut(true));

			PlayRegularAudio("FinishLevel" + UnityEngine.Random.Range(1,6).ToString(), false);
			
			showingResults = true;
			
			StaticController.instance.SetWindowJiggle(750, 500, (int)PopupTypes.MissionModeInfo);

			MissionManager.MissionWasCompleted();
			
			GameDataManager.AddSegmentResult(currentMission.segmentTag, missionCorrects, missionAttempts, currentMission.id);
			missionAttempts = 0;
			missionCorrects = 0;
			
			while(showingResults) {
				yield return null;
			}
			yield break;
		}
		else if(startLevel > levelsPerNode && previousGUIState != DigGUIState.Practice) {	//Last level (and not practice)
			if(GetSegmentNameFromId(currentProgItem.m_id) != "hamster_N/A") {
				// Tracking is sent only the first time a node is cleared, with the correct/attempt
				// ratio as its score.
				if(!currentProgItem.m_cleared && GetSegmentNameFromId(currentProgItem.m_id) != "hamster_N/A" && StaticController.instance.useTracking) {
					TrackingOnLevelCompleted(currentProgItem.m_id, (float) missionCorrects * 1.0f / ((float) missionAttempts * 1.0f));
				}
				
				GameDataManager.AddSegmentResult(GetSegmentNameFromId(currentProgItem.m_id), missionCorrects, missionAttempts, APIStrings.noMission.ToString());
				missionAttempts = 0;
				missionCorrects = 0;
			}
			
			StartCoroutine(musicScript.FadeOut(true));

			PlayRegularAudio("FinishLevel" + UnityEngine.Random.Range(1,6).ToString(), false);
			
			yield return StartCoroutine(ReturnToProgression(true));
			
			yield break;
		}
	  	
	  	bool reward = true;
	  	bool instant = false;
	  	
	  	// Keeps a reminder firing every 10 s while the player is still clearing blocks, and
	  	// cancels it as soon as ClearBlocks returns.
	  	clearingBlocks = true;
	  	InvokeRepeating("ClearBlockReminder", 10, 10); //InvokeRepeating(methodName:String, time:float, repeatRate:float)	<-- "Call a function continuously at a specific time interval."
		// Started by name so EndGame can stop it mid-clear.
		yield return StartCoroutine("ClearBlocks", new bool[] {reward, instant});
		CancelInvoke("ClearBlockReminder");	//CancelInvoke(methodName:String)	<-- "Cancels all Invoke calls on this MonoBehaviour whose methodName matches the name argument."
		
		depth = level;
		
		// In practice the block material steps up every 15 levels.
		if(previousGUIState == DigGUIState.Practice && level % 15 == 0 && level > 0) {
			digMaterial++;
		}
		
		// Doodads are created on every fifth level, level 0 included.
		if(level % 5 == 0) {
			CreateDoodads();
		}
		
		animationManager.DumpAnimationByName("SuperstarBreak");
		animationManager.DumpAnimationByName("SuperstarFall");
		
		comboStreak = 1;
		
	  	InitPlayField(5, 5);
	  	
	  	StartCoroutine(ModLights(level));
	  	
	  	StartCoroutine(SpinDepthMeter());
	  	Vector3 textPos = instructionText.transform.position;
	  	// Moves the instruction text down one unit to follow the field to the next level.
	  	textPos.y -= 1;
	  	instructionText.transform.position = textPos; //move down the y
	  	plane.SetNormalAndPosition (new Vector3(0,1,0.25f).normalized, startPos - new Vector3(0, level, 0));
	  	
		// Chest levels build the field but get no hamster batch.
		if(currentProgItem.m_style == "ProgressionChest" && MissionManager.IsMissionMode() == false && gameMode != DigGameMode.Practice) {
			yield break;
		}
	  	
	  	StartCoroutine("NewBatch");
	}
	
	/// <summary>
	/// Saves progress, marks the node cleared and refreshes progression items in normal play. It
	/// records a segment result when there are at least 3 attempts, fades out, then tears the game
	/// down behind the fade-in and opens the progression menu.
	/// </summary>
	public virtual IEnumerator ReturnToProgression(bool cleared) {
		ServerZenUpload();
		
		gameInProgress = false;
		
		guiAlphaStart = true;
		
		if(cleared && MissionManager.IsMissionMode() == false && gameMode != DigGameMode.Practice) {
			currentProgItem.m_cleared = true;
			UpdateProgressionItems(true, currentProgItem.m_id);
		}

		if(GetSegmentNameFromId(currentProgItem.m_id) != "hamster_N/A" && missionAttempts >= 3) {
			GameDataManager.AddSegmentResult(GetSegmentNameFromId(currentProgItem.m_id), missionCorrects, missionAttempts, APIStrings.noMission.ToString());
			missionAttempts = 0;
			missionCorrects = 0;
		}
		
		yield return StartCoroutine(cameraScript.FadeOut());
		
		guiAlphaStart = false;
		
		// The fade-in is started without waiting, so EndGame and the menu switch happen as it
		// begins.
		StartCoroutine(cameraScript.FadeIn(1));
		
		EndGame();
		SwitchMenu(DigGUIState.Progression);
		startLevel = 0;
	}
}
