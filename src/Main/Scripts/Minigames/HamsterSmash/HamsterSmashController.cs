/*
 * Runs a whack-a-hamster number minigame: hamsters pop up at six spawn slots with numbers, and
 * each click throws a carrot while checking the clicked hamster against the round's rule. OnAwake
 * sets up the camera, a click plane, the static carrot and one text label per slot, then
 * OnSetupGame starts the NewRound coroutine. NewRound counts down and either keeps spawning random
 * hamsters (even/odd mode) or places six numbered hamsters whose expected hit order is stored in
 * numberList. Update turns clicks into GotHamsterHit calls, which route to CorrectHit or WrongHit;
 * these either start the next NewRound, restart, or end the game through EarlyExit and OnEndGame.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HamsterSmashController : MiniGame{
	
	public Transform hammerPrefab;
	public Transform carrotPrefab;
	public Transform hamsterPrefab;
	public Transform chewEffectPrefab;
	/// <summary>
	/// Offset applied to a clicked point to get a hammer target; it is stored in newPos by Update.
	/// </summary>
	public Vector3 hammerOffset = new Vector3(0,1, 1.2f);
	
	/// <summary>
	/// One flag per spawn slot, indexed like hamsterSpawns; the spawn methods set a slot to true
	/// and skip busy slots, and RestartGame clears all six.
	/// </summary>
	public bool[] hamsterSpawnBusy = new bool[6];
	/// <summary>
	/// Floating number label for each spawn slot, created in OnAwake and rewritten whenever a
	/// hamster appears in that slot.
	/// </summary>
	public TextMesh[] spawnTexts = new TextMesh[6];
	
	private Transform hamstermachine;
	private Transform hammer;
	private Transform carrot;
	private RaycastHit hit;
	/// <summary>
	/// Tilted plane above the machine that Update intersects with the click ray to find where the
	/// carrot lands.
	/// </summary>
	private Plane plane;
	/// <summary>
	/// True while HammerTime or CarrotTime is animating; Update ignores clicks until it is cleared.
	/// </summary>
	private bool hammering;
	
	private Transform[] hamsterSpawns = new Transform[6];
	private int hamstersHit;
	
	private float cameraDistance = 2.9f;
	private float cameraHeight = 4.9f;
	private Vector3 cameraRotation = new Vector3(30,180,0);
	
	/// <summary>
	/// Even/odd round rule: true means even numbers are correct, false means odd ones are.
	/// </summary>
	private bool hittingEven;
	
	/// <summary>
	/// Index into numberList of the next number the player must hit in Steps and PositionSystem
	/// modes; it advances on each correct hit.
	/// </summary>
	private int stepCounter;
	/// <summary>
	/// Expected hit order for Steps and PositionSystem rounds, built and sorted in NewRound.
	/// </summary>
	private List<int> numberList = new List<int>();
	
	private Vector3 newPos;
	private TextMesh instructionText;
	
	/// <summary>
	/// Value range passed to UniqueNumberListAdvanced when spawning even/odd hamsters; set per
	/// level in NewRound.
	/// </summary>
	private int hamsterNumberStart;
	private int hamsterNumberEnd;
	
	/// <summary>
	/// Rotation saved by HammerTime and CarrotTime so the animation, or EarlyExit after stopping
	/// it, can restore it.
	/// </summary>
	private Quaternion startRot;
	
	/// <summary>
	/// Every hamster spawned by this controller, used only by DebugInput; destroyed hamsters stay
	/// in the list as null-like entries.
	/// </summary>
	private List<Transform> hamsters = new List<Transform>();
	
	/// <summary>
	/// When set, OnEndGame skips DestroyItems.
	/// </summary>
	public bool itemsDestroyed;
	
	
	/// <summary>
	/// Registers the three modes with their level counts, points the static camera at the machine,
	/// and builds the scene objects the rounds need. It depends on a scene object named
	/// "Hamstermachine" with an "instructionText" child, and on spawn children of this object named
	/// "hamsterSpawn".
	/// </summary>
	public override void OnAwake(){
		toolbarStrings = new string[]{textManager.GetText("MINIGAME_SETTINGS_EvenOdd"),textManager.GetText("MINIGAME_SETTINGS_Steps"),textManager.GetText("MINIGAME_SETTINGS_PositionSystem")};
		modeList = new MiniGameMode[]{MiniGameMode.EvenOdd,MiniGameMode.Steps,MiniGameMode.PositionSystem};
		maxLevels = new int[]{3,4,3};
		
		cameraScript = Camera.main.GetComponent("CameraControl") as CameraControl;
		hamstermachine = GameObject.Find("Hamstermachine").transform;
		cameraScript.SetCamera(CameraMode.Static,hamstermachine);
		cameraScript.SetCameraDist(cameraDistance);
		cameraScript.SetCameraHeight(cameraHeight);
		cameraScript.SetTargetOffset(new Vector3(0.1f,0,0));
		cameraScript.SetStaticRotation(cameraRotation);
		instructionText = hamstermachine.Find("instructionText").GetComponent(typeof(TextMesh)) as TextMesh;
		
		// Point 2.2 units above the machine; it anchors the click plane and the resting carrot.
		Vector3 v3 = new Vector3(hamstermachine.position.x, hamstermachine.position.y+2.2f ,hamstermachine.position.z);
		plane = new Plane(new Vector3(0,1,0.25f).normalized, v3);
		
		// The resting carrot is a display copy: cancelling its pending "Remove" call and making it
		// kinematic keeps it in place instead of letting the Carrot script or physics move it.
		carrot = Instantiate(carrotPrefab,v3+new Vector3(-0.3f,0.8f, 1.8f),Quaternion.Euler(0,-45,0)) as Transform;
		Carrot carrotScript = carrot.GetComponent("Carrot") as Carrot;
		carrotScript.CancelInvoke("Remove");
		carrot.GetComponent<Rigidbody>().isKinematic = true;
		
		// Collects spawn children in hierarchy order; the arrays hold six entries, so six spawn
		// children fill slots 0 to 5 with a label placed 0.5 units along z from each.
		Transform child = null;
		int j = 0;
		for(int i=0;i<transform.childCount;i++){
			child = transform.GetChild(i) as Transform;
			if(child.name == "hamsterSpawn"){
				hamsterSpawns[j] = child;
				spawnTexts[j] = Add3DText(child.position+new Vector3(0,0,0.5f));
				j++;
			}
		}
		
		//set the player behind the hamstermachine
		if(StaticController.instance.gameType == GameType.Practice){
			// In practice mode the player is disabled and moved onto the machine's x and to 2
			// units past its z, then turned below to face the machine at the player's own height.
			SceneController.instance.PlayerEnabled(false);
			Vector3 nPos = SceneController.instance.player.position;
			nPos.x = hamstermachine.position.x;
			SceneController.instance.player.position = nPos;
			Vector3 nPosz = SceneController.instance.player.position;
			nPosz.z = hamstermachine.position.z+2;
			SceneController.instance.player.position = nPosz;
		}
		
		SceneController.instance.player.LookAt(new Vector3(hamstermachine.position.x,SceneController.instance.player.position.y,hamstermachine.position.z));
		
		// hide NPC while playing
		if(StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
		SceneController.instance.ToggleRendererInHierarchy(SceneController.instance.currentNPC.gameObject,false);
		else {
			// Outside the first case the scene object named "NPCHake" is hidden instead of the
			// current NPC.
			GameObject hake = GameObject.Find("NPCHake");
			SceneController.instance.ToggleRendererInHierarchy(hake,false);
		}
	}
	
	/// <summary>
	/// Builds a standalone billboard label at pos: a new root GameObject with a TextMesh using the
	/// large font, a black material and a LookAt component aimed at the main camera. Because the
	/// object is not parented to this controller, it survives the controller's destruction unless
	/// DestroyItems removes it.
	/// </summary>
	public virtual TextMesh Add3DText (Vector3 pos){
		GameObject newText = new GameObject();
		newText.transform.position = pos;
		
		TextMesh textMesh = newText.AddComponent<TextMesh>();
		MeshRenderer meshRenderer = null;
		meshRenderer = newText.GetComponent("MeshRenderer") as MeshRenderer;
		// Adding a TextMesh may already bring a MeshRenderer, so one is added only if none exists.
		if(meshRenderer == null)meshRenderer = newText.AddComponent<MeshRenderer>();
		
		//add billboard script
		LookAt lookAt = newText.AddComponent<LookAt>();
		//set textMesh stuff
		textMesh.font = StaticController.instance.fontLarge;
		textMesh.characterSize = 0.06f;
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.alignment = TextAlignment.Left;
		textMesh.offsetZ = -0.01f;
		textMesh.lineSpacing = 1.2f;
		textMesh.text = string.Empty;
		meshRenderer.material = StaticController.instance.fontMaterialLarge;
		//set black color
		meshRenderer.material.SetColor("_Color",Color.black);
		
		// link to main camera
		lookAt.target = Camera.main.transform;
		lookAt.selectedAxis = new Vector3(0,1,1);
		
		return textMesh;
	}
	
	public virtual void OnDrawGizmos(){
	}
	
	
	/// <summary>
	/// Starts the first round by string name so EarlyExit can stop it with
	/// StopCoroutine("NewRound").
	/// </summary>
	public override void OnSetupGame(MiniGameMode mode,int level){
		StartCoroutine("NewRound");
	}
	
	/// <summary>
	/// Moves the hammer to newPos, swings it and moves it back, holding hammering true throughout.
	/// Each Lerp uses a growing fraction elapsed/lerpTime, so the hammer nears the target within
	/// 0.05 s and is then snapped exactly onto it.
	/// </summary>
	public virtual System.Collections.IEnumerator HammerTime(Vector3 newPos){
		hammering = true;
		float lerpTime = 0.05f;
		float smashTime = 0.2f;
		float elapsedTime = 0;
		startRot = hammer.rotation;
		Vector3 startPos = hammer.position;
		
		while(elapsedTime < lerpTime){
			hammer.position = Vector3.Lerp(hammer.position,newPos, elapsedTime*(1/lerpTime));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		hammer.position = newPos;
		
		elapsedTime = 0;
		while(elapsedTime < smashTime){
			// During the first third of the 0.2 s swing the hammer tilts at 750 degrees per
			// second, then returns at 500 degrees per second; the final rotation is reset to
			// startRot since frame timing leaves a remainder.
			if(elapsedTime <= smashTime/3)hammer.Rotate(Vector3.left,750*Time.deltaTime);else hammer.Rotate(Vector3.left,-500*Time.deltaTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		hammer.rotation = startRot;
		
		elapsedTime = 0;
		while(elapsedTime < lerpTime){
			hammer.position = Vector3.Lerp(hammer.position,startPos, elapsedTime*(1/lerpTime));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		hammer.position = startPos;
		
		hammering = false;
	}
	
	/// <summary>
	/// Plays one throw: a new carrot spawned 4 units above and 2.5 units behind the machine runs
	/// its own Throw coroutine toward newPos, while the resting carrot is hidden and spun to look
	/// as if it was thrown. Update starts this by name, which lets EarlyExit stop it and restore
	/// the renderer and rotation itself.
	/// </summary>
	public virtual System.Collections.IEnumerator CarrotTime(Vector3 newPos){
		hammering = true;
		
		Vector3 startPos = carrot.transform.position;
		startRot = carrot.transform.rotation;
		
		Transform newCarrot = Instantiate(carrotPrefab,new Vector3(hamstermachine.position.x,hamstermachine.position.y+4.0f,hamstermachine.position.z+2.5f),Quaternion.identity) as Transform;
		Carrot carrotScript = newCarrot.GetComponent("Carrot") as Carrot;
		carrotScript.StartCoroutine("Throw",newPos);
		
		
		
		(carrot.GetComponentInChildren(typeof(Renderer)) as Renderer).enabled = false;
		
		float elapsedTime = 0;
		// The timeScale check ends the loop when the game is paused; with deltaTime at zero
		// elapsedTime would never grow and hammering would stay set.
		while(elapsedTime < 0.1f && Time.timeScale > 0){
			carrot.Rotate(Vector3.up,500*Time.deltaTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		(carrot.GetComponentInChildren(typeof(Renderer)) as Renderer).enabled = true;
		elapsedTime = 0;
		while(elapsedTime < 0.1f && Time.timeScale > 0){
			carrot.Rotate(Vector3.up,-500*Time.deltaTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		carrot.rotation = startRot;
		
		hammering = false;
	}
	
	/// <summary>
	/// In even/odd mode, biases numbers toward the correct parity: a number of the wrong parity
	/// becomes nr+1 when Random.Range(0,10) gives 0 to 4, a 5 in 10 chance. Example: hitting even,
	/// nr 7 either stays 7 or becomes 8; a matching number is returned unchanged.
	/// </summary>
	public virtual int ManipulateRandomNumber(int nr){
		int manipNr = nr;
		if(nr%2 != 0 && hittingEven || nr%2 == 0 && !hittingEven){
			int rand2 = Random.Range(0,10);
			if(rand2 < 5)manipNr = nr+1;
		}
		
		return manipNr;
	}
	
	/// <summary>
	/// Spawns at most one hamster per call and then reschedules itself 1 to 1.5 seconds later, so
	/// the even/odd round keeps spawning until NewRound or EarlyExit cancels the Invoke. If every
	/// slot is busy, this call spawns nothing but still reschedules.
	/// </summary>
	public virtual void SpawnHamsterRandom(){
		
		List<int> nList = StaticController.UniqueNumberList(hamsterSpawns.Length);
		List<int> rList = StaticController.UniqueNumberListAdvanced(hamsterNumberStart,hamsterNumberEnd,hamsterSpawns.Length);
		
		for(int i=0;i<hamsterSpawns.Length;i++){
			// Slots are tried in the order nList gives; the first free slot gets a hamster whose
			// number is rList at the loop position i, passed through the parity bias, and the loop
			// stops there.
			if(!hamsterSpawnBusy[nList[i]]){
				Transform hamster = Instantiate(hamsterPrefab,hamsterSpawns[nList[i]].position,Quaternion.identity) as Transform;
				hamsters.Add(hamster.transform);
				hamsterSpawnBusy[nList[i]] = true;
				Hamster hamsterScript = hamster.GetComponent("Hamster") as Hamster;
				
				hamsterScript.spawnPos = nList[i];
				
				hamsterScript.numberValue = rList[i];
				hamsterScript.numberValue = ManipulateRandomNumber(hamsterScript.numberValue);
				spawnTexts[nList[i]].text = hamsterScript.numberValue+string.Empty;
				
				break;
			}
		}
		
		Invoke("SpawnHamsterRandom",Random.Range(1f,1.5f));
	}
	
	
	/// <summary>
	/// Places one hamster with a fixed number nr in the first free slot in rList order and disables
	/// its auto-return, so it stays up until hit. Returns that hamster's script, or null when all
	/// six slots are busy.
	/// </summary>
	public virtual Hamster SpawnHamsterSet(int nr, int hamsterID){
		List<int> rList = StaticController.UniqueNumberList(hamsterSpawns.Length);
		
		Hamster hamsterScript 	= default(Hamster);
		Transform hamster 		= default(Transform);
		
		for(int i=0;i<hamsterSpawns.Length;i++){
			if(!hamsterSpawnBusy[rList[i]]){
				 hamster = Instantiate(hamsterPrefab,hamsterSpawns[rList[i]].position,Quaternion.identity) as Transform;
				hamsters.Add(hamster.transform);
				hamsterSpawnBusy[rList[i]] = true;
				hamsterScript = hamster.GetComponent("Hamster") as Hamster;
				
				hamsterScript.spawnPos = rList[i];
				hamsterScript.numberValue = nr;
				hamsterScript.autoReturn = false;
				
				spawnTexts[rList[i]].text = nr+string.Empty;
				
				// In Steps mode the first hamster of the sequence (hamsterID 0) jumps eagerly to
				// show where counting starts.
				if(hamsterID == 0 && miniGameMode == MiniGameMode.Steps)hamsterScript.StartCoroutine("JumpEagerly");
				
				break;
			}
		}
		
		return hamsterScript;
	}
	
	/// <summary>
	/// Ascending comparison of two hamsters by their number, used to find the smallest hamster in
	/// PositionSystem rounds.
	/// </summary>
	public virtual int SortByValue(Hamster x,Hamster y) {
		int xValue = x.numberValue;
		int yValue = y.numberValue;
		return xValue.CompareTo(yValue);
	}
	
	/// <summary>
	/// Moves the instruction text 2 units along the line toward the camera over one second, then
	/// back over one second, snapping to the start position at the end.
	/// </summary>
	public virtual System.Collections.IEnumerator ZoomText(){
		float time = 1f;
		float elapsedTime = 0;
		
		Vector3 startPos = instructionText.transform.position;
		Ray ray = new Ray(startPos,(Camera.main.transform.position-startPos).normalized);
		Vector3 targetPoint = ray.GetPoint(2.0f);
		while(elapsedTime < time && Time.timeScale > 0){
			instructionText.transform.position = Vector3.Lerp(instructionText.transform.position,targetPoint, elapsedTime*(1/time));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		elapsedTime = 0;
		while(elapsedTime < time && Time.timeScale > 0){
			instructionText.transform.position = Vector3.Lerp(instructionText.transform.position,startPos, elapsedTime*(1/time));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		instructionText.transform.position = startPos;
	}
	
	
	
	/// <summary>
	/// Clears the previous round, then either sets up the next one or, once correctAnswers reaches
	/// maxRounds, shows results and completes the game. A negative maxRounds means rounds never run
	/// out.
	/// </summary>
	public virtual System.Collections.IEnumerator NewRound(){
		CancelInvoke("SpawnHamsterRandom");
		//kill old hamsters
		GameObject[] hamsterArray = GameObject.FindGameObjectsWithTag("Hamster");
		foreach(GameObject hamsterObj in hamsterArray){
			GameObject go = hamsterObj;
			Hamster hamsterScript = go.GetComponent("Hamster") as Hamster;
			// Existing hamsters are not destroyed directly; each runs its own LastFurballStanding
			// coroutine.
			hamsterScript.StartCoroutine("LastFurballStanding");
		}
		
		if(maxRounds < 0 || correctAnswers < maxRounds){
			round++;
			
			//delay
			yield return new WaitForSeconds(0.5f);
			// The 3-2-1 countdown uses larger characters, then the size drops back for the round.
			instructionText.characterSize = 0.15f;
			//starting
			instructionText.text = 3+string.Empty;
			yield return new WaitForSeconds(1f);
			
			instructionText.text = 2+string.Empty;
			yield return new WaitForSeconds(1f);
			
			instructionText.text = 1+string.Empty;
			yield return new WaitForSeconds(1f);
			
			instructionText.characterSize = 0.1f;
			
			switch(miniGameMode){
				case MiniGameMode.EvenOdd:
				switch(gameLevel){
					case 1:
					hamsterNumberStart = 0;
					hamsterNumberEnd = 10;
					break;
						
					case 2:
					hamsterNumberStart = 10;
					hamsterNumberEnd = 20;
					break;
					
					case 3:
					hamsterNumberStart = 0;
					hamsterNumberEnd = 100;
					break;
				}
				
				// Each even/odd round picks its parity rule anew with a 50/50 chance.
				hittingEven = (Random.value>0.5f)?true:false;
				
				if(hittingEven){
					AudioController.instance.PlaySoundEffect("HamsterInfoEven");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_EVEN");
					StaticController.instance.SetWindowJiggle(320,128,(int)PopupTypes.MiniGameInstructions);
					instructionText.text = string.Empty;
				}else{
					AudioController.instance.PlaySoundEffect("HamsterInfoOdd");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_ODD");
					StaticController.instance.SetWindowJiggle(320,128,(int)PopupTypes.MiniGameInstructions);
					instructionText.text = string.Empty;
				}
				
				roundStarted = true;
				// The first random hamster appears half a second after the instructions;
				// SpawnHamsterRandom then keeps rescheduling itself.
				Invoke("SpawnHamsterRandom",0.5f);
				break;
				
				
				//STEPS
				case MiniGameMode.Steps:
				roundStarted = true;
				
				// variables which cannot be assigned directly in a switchCase statement
				bool steping;
				int step = 0;
				int rand = 0;
				int stepMin = 0;
				int stepVariant = 0;
				int randMax = 0;
				
				
				myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_EVEN");
				myAdditionalInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_"+gameLevel);
				StaticController.instance.SetWindowJiggle(320,128,(int)PopupTypes.MiniGameInstructions);
				instructionText.text = string.Empty;
				
				if(gameLevel == 1){
					// Löwenzahn
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					steping = (Random.value>0.5f)?true:false;
					step = (steping)?1:1;
					// Random.Range with integers excludes the upper bound, so level 1 starts
					// between 1 and 3, e.g. rand 2 gives 2, 3, 4, 5, 6, 7.
					rand = Random.Range(1,4);
				}else if(gameLevel == 2){
					// Schneeball
					AudioController.instance.PlaySoundEffect("HamsterInfoHigh");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_BACK");
					steping = (Random.value>0.5f)?true:false;
					step = (steping)?-1:-1;
					rand = Random.Range(6,11);
				}
				
				if(gameLevel == 3){
					// Sumpfblume
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					steping = (Random.value>0.5f)?true:false;
					step = (steping)?1:2;
					// With step 1 the start is 1 to 13, with step 2 it is 1 to 7.
					randMax = (step == 1)?14:8;
					rand = Random.Range(1,randMax);
				}
				if(gameLevel == 4){
					// Eisblume
					AudioController.instance.PlaySoundEffect("HamsterInfoHigh");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_BACK");
					// Each descending step size has a matching minimum start, so the sixth value
					// stays non-negative: rand of at least 15 with step -3 gives 15, 12, 9, 6, 3,
					// 0 at the lowest.
					rand = Random.Range(0,3);
					if(rand == 0){
						step = -2;
						stepMin = 10;
					}else if(rand == 1){
						step = -3;
						stepMin = 15;
					}else if(rand == 2){
						step = -1;
						stepMin = 6;
					}
					rand = Random.Range(stepMin,20);
				}
				
				if(gameLevel == 5){
					// Tintling
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					stepVariant = Random.Range(0,3);
					if(stepVariant == 0){
						step = 5;
						rand = Random.Range(0,7)*10;
					}else if(stepVariant == 1){
						step = 10;
						rand = Random.Range(1,6)*10;
					}else if(stepVariant == 2){
						step = 20;
						rand = 0;
					}
				}
				
				if(gameLevel == 6){
					// Tintling higher
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					stepVariant = Random.Range(0,4);
					if(stepVariant == 0){
						step = 2;
						rand = 0;
					}else if(stepVariant == 1){
						step = 3;
						rand = 0;
					}else if(stepVariant == 2){
						step = 4;
						rand = 0;
					}else if(stepVariant == 3){
						step = 5;
						rand = 0;
					}
				}
				
				if(gameLevel == 7){
					// Alpenveilchen
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					stepVariant = Random.Range(0,3);
					if(stepVariant == 0){
						step = 4;
						rand = 0;
					}else if(stepVariant == 1){
						step = 5;
						rand = 0;
					}else if(stepVariant == 2){
						step = 6;
						rand = 0;
					}
				}
				
				if(gameLevel == 8){
					// Hundertschritt back
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					steping = (Random.value>0.5f)?true:false;
					step = (steping)?100:100;
					rand = Random.Range(1,6)*100;
				}
				
				if(gameLevel == 9){
					// Freischütz higher
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					stepVariant = Random.Range(0,2);
					if(stepVariant == 0)step = 10;
					if(stepVariant == 1)step = 10;
					rand = Random.Range(1,10)*100+Random.Range(1,6)*10;
				}
				
				if(gameLevel == 10){
					// Gänseblümchen
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					stepVariant = Random.Range(0,2);
					if(stepVariant == 0)step = 15;
					if(stepVariant == 1)step = 15;
					rand = Random.Range(0,4)*15;
				}
				
				if(gameLevel == 11){
					// Gänseblümchen Reverse
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					stepVariant = Random.Range(0,2);
					if(stepVariant == 0)step = 11;
					if(stepVariant == 1)step = 11;
					rand = Random.Range(0,4)*11;
				}
				
				if(gameLevel == 12){
					// Tausendschön
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					stepVariant = Random.Range(0,2);
					if(stepVariant == 0)step = 1000;
					if(stepVariant == 1)step = 1000;
					rand = Random.Range(1,4)*1000;
				}
				
				if(gameLevel == 13){
					// Siebenschläfer column
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					stepVariant = Random.Range(0,2);
					if(stepVariant == 0){
						step = 7;
						rand = Random.Range(0,5)*step;
					}else if(stepVariant == 1){
						step = 8;
						rand = Random.Range(0,5)*step;
					}
				}
				
				if(gameLevel == 14){
					// Siebenschläfer row
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					stepVariant = Random.Range(0,2);
					if(stepVariant == 0){
						step = 8;
						rand = Random.Range(0,5)*step;
					}else if(stepVariant == 1){
						step = 9;
						rand = Random.Range(0,5)*step;
					}
				}
				
				if(gameLevel == 15){
					// Sommerflieder column
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					stepVariant = Random.Range(0,4);
					if(stepVariant == 0)step = 2;
					if(stepVariant == 1)step = 3;
					if(stepVariant == 2)step = 4;
					if(stepVariant == 3)step = 5;
					rand = step*5;
				}
				
				if(gameLevel == 16){
					// Sommerflieder row
					AudioController.instance.PlaySoundEffect("HamsterInfoLow");
					myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_FOR");
					stepVariant = Random.Range(0,4);
					if(stepVariant == 0)step = 6;
					if(stepVariant == 1)step = 7;
					if(stepVariant == 2)step = 8;
					if(stepVariant == 3)step = 9;
					rand = step*5;
				}
				
				// When the level text lookup gave a non-empty string, it is replaced with a hint
				// naming the step size as a table.
				if(myAdditionalInfo != string.Empty)myAdditionalInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_ACCORDING")+" "+step+textManager.GetText("HAMSTERSMASH_INSTRUCTION_STEPS_TABLE");
				
				numberList.Clear();
				
				for(int i=0;i<hamsterSpawns.Length;i++){
					// Hamster i gets rand+i*step, and the same values fill numberList in spawn
					// order.
					SpawnHamsterSet(rand+i*step,i);
					numberList.Add(rand+i*step);
				}
				
				numberList.Sort();
				// Sorting puts values in ascending order; the descending levels 2 and 4 reverse it
				// so the hit order still follows the sequence, e.g. 8, 7, 6, 5, 4, 3 for level 2
				// with rand 8.
				if(gameLevel == 2 || gameLevel == 4)numberList.Reverse();
				
				break;
				
				
				//PositionSystem
				case MiniGameMode.PositionSystem:
				AudioController.instance.PlaySoundEffect("HamsterInfoLow");
				myIphoneInfo = textManager.GetText("HAMSTERSMASH_INSTRUCTION_POSITIONSYSTEM");
				StaticController.instance.SetWindowJiggle(320,128,(int)PopupTypes.MiniGameInstructions);
				instructionText.text = string.Empty;
				
				roundStarted = true;
				
				List<int> digits = new List<int>();
				List<int> rList = new List<int>();
				List<int> spawnNrs = new List<int>();
				
				int zeroStart = 0;
				
				// This list is replaced by every level case below.
				digits = StaticController.UniqueNumberList(10);
				
				switch(gameLevel){
					case 1:
					digits = StaticController.UniqueNumberListAdvanced(0,5,6);
					for(int i=0;i<hamsterSpawns.Length;i+=2){
						// For a pair a=digits[i], b=digits[i+1], levels 1 and 2 make b*100+a*10
						// and a*100+b*10; a=3, b=1 gives 130 and 310. The loop reads six digits,
						// so the digit list needs at least six entries.
						spawnNrs.Add(digits[i+1]*100+digits[i]*10);
						spawnNrs.Add(digits[i]*100+digits[i+1]*10);
					}
					break;
						
					case 2:
					digits = StaticController.UniqueNumberListAdvanced(1,9,6);
					for(int i=0;i<hamsterSpawns.Length;i+=2){
						spawnNrs.Add(digits[i+1]*100+digits[i]*10);
						spawnNrs.Add(digits[i]*100+digits[i+1]*10);
					}
					break;
						
					case 3:
					digits = StaticController.UniqueNumberListAdvanced(1,9,6);
					for(int i=0;i<hamsterSpawns.Length;i+=2){
						// Level 3 makes four-digit numbers sharing the thousands digit b: a=2, b=5
						// gives 5520 and 5250.
						spawnNrs.Add(digits[i+1]*1000+digits[i+1]*100+digits[i]*10);
						spawnNrs.Add(digits[i+1]*1000+digits[i]*100+digits[i+1]*10);
					}
					break;
						
					case 4:
					digits = StaticController.UniqueNumberListAdvanced(1,9,6);
					for(int i=0;i<hamsterSpawns.Length;i+=2){
						// Level 4 shares the thousands digit a: a=2, b=5 gives 2520 and 2250.
						spawnNrs.Add(digits[i]*1000+digits[i+1]*100+digits[i]*10);
						spawnNrs.Add(digits[i]*1000+digits[i]*100+digits[i+1]*10);
					}
					break;
				}
				
				numberList.Clear();
				List<Hamster> hamsterList = new List<Hamster>();
				for(int i=0;i<hamsterSpawns.Length;i++){
					hamsterList.Add(SpawnHamsterSet(spawnNrs[i],i));
					numberList.Add(spawnNrs[i]);
				}
				
				
				numberList.Sort();
				// The hamster list is sorted the same way as numberList, so its first entry is the
				// one to hit first and gets the jumping hint.
				hamsterList.Sort(delegate(Hamster x, Hamster y) {return SortByValue(x,y);});
				
				hamsterList[0].StartCoroutine("JumpEagerly");
				
				break;
			}
		}else{
			// All rounds won: the game finishes after a 1.5 second pause.
			instructionText.text = string.Empty;
			yield return new WaitForSeconds(1.5f);
			ShowResults();
			SoundOnEndGame();
			GameCompleted();
			yield break;
		}
	}
	
	/// <summary>
	/// Ends the game early: stops the round and spawner, waits showResultsDelay unless in mission
	/// mode, then stops any throw animation, restores the carrot, shows results and removes all
	/// hamsters.
	/// </summary>
	public override System.Collections.IEnumerator EarlyExit(){
		StopCoroutine("NewRound");
		CancelInvoke("SpawnHamsterRandom");
		
		//exception when in missionmode
		maxRounds = (MissionManager.IsMissionMode())?0:maxRounds;
		if(!MissionManager.IsMissionMode()){
			yield return new WaitForSeconds(showResultsDelay);
		}else{
			yield return null;
		}
		
		StopCoroutine("HammerTime");
		StopCoroutine("CarrotTime");
		(carrot.GetComponentInChildren(typeof(Renderer)) as Renderer).enabled = true;
		hammering = false;
		carrot.rotation = startRot;
		
		ShowResults();
		SoundOnEndGame();
		
		//destroy somehow not destroyable hamsters
		GameObject[] hamsterArray = null;
		hamsterArray = GameObject.FindGameObjectsWithTag("Hamster");
		foreach(GameObject cObj in hamsterArray){
			Hamster hScript = cObj.GetComponent("Hamster") as Hamster;
			hScript.StopAllCoroutines();
			hScript.DoDelayedDestroy();
		}
	}
	
	/// <summary>
	/// Undoes OnAwake's scene changes: re-enables the player, shows the NPC again, returns the
	/// camera to following the player, then removes the spawned objects and this controller.
	/// </summary>
	public override void OnEndGame(){
		SceneController.instance.PlayerEnabled(true);
		
		// unhide NPC
		if(StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
		SceneController.instance.ToggleRendererInHierarchy(SceneController.instance.currentNPC.gameObject,true);
		else {
			GameObject hake = GameObject.Find("NPCHake");
			SceneController.instance.ToggleRendererInHierarchy(hake,true);
		}
		
		cameraScript.SetCamera(CameraMode.Standard,SceneController.instance.player);
		if(instructionText)instructionText.text = string.Empty;
		
		if(!itemsDestroyed)DestroyItems();
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Removes everything spawned outside this object's hierarchy: hamsters found by the "Hamster"
	/// tag, the root-level slot labels from Add3DText, the resting carrot and the hammer if
	/// present.
	/// </summary>
	public virtual void DestroyItems(){
		
		GameObject[] hamsterPoints = null;
		hamsterPoints = GameObject.FindGameObjectsWithTag("Hamster");
		for(int i=0; i < hamsterPoints.Length; i++){
			GameObject go = hamsterPoints[i];
			Hamster hScript = go.GetComponent("Hamster") as Hamster;
			hScript.StopAllCoroutines();
			hScript.DoDelayedDestroy();
		}

		for(int i=0; i < spawnTexts.Length; i++){
			GameObject go = spawnTexts[i].gameObject;
			Destroy(go);
		}
		if(carrot)Destroy(carrot.gameObject);
		if(hammer)Destroy(hammer.gameObject);
	}
	
	public override bool IsHolding(){
		return false;
	}
	
	
	
	/// <summary>
	/// Counts one correct hit; the sixth correct hit in a round (hamstersHit above 5) scores the
	/// round, resets the mistake count and the per-round counters, and starts NewRound.
	/// </summary>
	public virtual void CorrectHit(){
		missionCorrects++;
		
		hamstersHit++;
		stepCounter++;
		if(hamstersHit > 5){
			correctAnswers++;
			mistakes=0;
			
			AudioController.instance.PlaySoundEffect("GetStar");
			
			hamstersHit = 0;
			
			stepCounter = 0;
			roundStarted = false;
			
			StartCoroutine("NewRound");
		}
	}
	
	/// <summary>
	/// In adventure and practice games mistakes accumulate; exceeding maxMistakes ends the game in
	/// practice or adventure-highscore play and restarts it otherwise. Below that limit, mistakePos
	/// records at which correctAnswers count the mistake happened. In other game types a single
	/// wrong hit ends the game.
	/// </summary>
	public virtual void WrongHit(){
		if(StaticController.instance.gameType == GameType.Adventure || StaticController.instance.gameType == GameType.Practice) {
			mistakes ++;
			CreateErrorX();
			
			if(mistakes > StaticController.instance.maxMistakes){
				if(StaticController.instance.gameType == GameType.Practice || StaticController.instance.adventureHighscore){
					StartCoroutine(EarlyExit());
				}else{
					StartCoroutine(RestartGame());
				}
			}else{
				mistakePos[mistakes-1] = correctAnswers;
			}
		}
		else {
			StartCoroutine(EarlyExit());
		}
	}
	
	/// <summary>
	/// Resets scores, mistake markers, all six slots and labels, and the round counters, then
	/// starts a fresh round.
	/// </summary>
	public override System.Collections.IEnumerator RestartGame(){
		correctAnswers = 0;
		mistakes = 0;
		for (int i = 0; i < mistakePos.Length; i++)
			mistakePos [i] = -1;
		for(int i=0;i<6;i++){
			hamsterSpawnBusy[i] = false;
			spawnTexts[i].text = string.Empty;
		}
		if(instructionText)instructionText.text = string.Empty;
		
		hamstersHit = 0;
		stepCounter = 0;
		roundStarted = false;
		
		StartCoroutine("NewRound");
		yield return null;
	}
	
	/// <summary>
	/// Scores a hit on one hamster; hits on a moving hamster are ignored and not counted as
	/// attempts. The hamster's Hit result is the number checked against the mode's rule: parity in
	/// even/odd mode, or the next entry of numberList in the ordered modes. The
	/// ignoreCorrectionCheck flag forces a correct result.
	/// </summary>
	public virtual void GotHamsterHit(Hamster hamsterScript,bool ignoreCorrectionCheck){
		if(hamsterScript.moving){
			return;
		}
		missionAttempts++;
		int hamsterNr = hamsterScript.Hit();
		
		bool isCorrect = false;
		bool showOops = false;
		
		switch(miniGameMode){
			case MiniGameMode.EvenOdd:
			if((hamsterNr%2==0 && hittingEven) || (hamsterNr%2==1 && !hittingEven)){
				isCorrect = true;
			}
			// Only even/odd mode asks the hamster to show its oops reaction on a wrong hit.
			showOops = true;
			break;
			
			case MiniGameMode.Steps:
			if(hamsterNr == numberList[stepCounter]){
				isCorrect = true;
			}
			break;
			
			case MiniGameMode.PositionSystem:
			if(hamsterNr == numberList[stepCounter]){
				isCorrect = true;
			}
			break;
		}
		
		if(ignoreCorrectionCheck)isCorrect = true;
		
		if(isCorrect){
			CorrectHit();
			StartCoroutine(hamsterScript.Die(0.15f));
		}else{
			WrongHit();
			StartCoroutine(hamsterScript.Mock(0.15f,showOops));
			AudioController.instance.AddErrorFeedback("hamster_wrong_hamster");
		}
	}
	
	/// <summary>
	/// Handles a click only while a round runs, no raycast blocking is active, no throw is
	/// animating and results are not shown; the physics ray must also hit some collider.
	/// </summary>
	public override void Update(){
		Ray ray = Camera.main.ScreenPointToRay(StaticController.InputMousePosition());
		
			if(roundStarted && Input.GetMouseButtonDown(0) && !SceneController.instance.ignoringRaycast && Physics.Raycast(Camera.main.transform.position,ray.direction,out hit,Mathf.Infinity) && !hammering && !showResults){
				Vector3 position = Vector3.zero;
				float dist = 0;
				
				// The carrot target is where the click ray crosses the tilted plane; if the ray
				// misses the plane the target stays at the world origin.
				if(plane.Raycast(ray, out dist)){
					position = ray.GetPoint(dist);
				}
				
				newPos = position+hammerOffset;
				
				
				StartCoroutine("CarrotTime",position+new Vector3(0,0,0));
				
				
				// A throw sound plays either way; only a collider tagged "Hamster" is scored.
				if(hit.transform.tag == "Hamster"){
					AudioController.instance.PlaySoundEffect("ThrowItem");
					Hamster hamsterScript = hit.transform.GetComponent("Hamster") as Hamster;
					GotHamsterHit(hamsterScript,false);
				}else {
					AudioController.instance.PlaySoundEffect("ThrowItem");
				}
			}
		DebugInput();
	}
	
	/// <summary>
	/// In debug builds the K key counts the first still-existing hamster in the list as a correct
	/// hit and drops it from the list; the break ends the enumeration right after the removal.
	/// </summary>
	public virtual void DebugInput(){
		if(StaticController.instance && StaticController.instance.debug &&Input.GetKeyDown("k") && hamstersHit < 6){
			
			foreach(Transform t in hamsters){
				if(t){
					Hamster hamsterScript = t.GetComponent("Hamster") as Hamster;
					GotHamsterHit(hamsterScript,true);
					hamsters.Remove(t);
					break;
				}
			}
			
		}
	}
}
