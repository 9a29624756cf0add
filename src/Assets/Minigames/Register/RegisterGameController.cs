/*
 * Runs a cash-register shop minigame: customers arrive one at a time, the player drags wanted
 * wares onto the shop field and coins onto the customer tray, and pulling the register lever
 * checks both the wares and the money. OnAwake sets up the camera, particles and register
 * references, and OnSetupGame starts the first NewCustomerCheck. The spawned customer is expected
 * to call NewRound, which lays out items, change and coins. Update drives picking, dragging and
 * lever clicks each frame. PullLever compares the desk against the customer's wants, and
 * EndRoundSuccess, WrongAnswer and EarlyExit decide whether the next customer is queued or the
 * game ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class RegisterGameController : MiniGame {
	/// <summary>
	/// Customer prefabs; NewCustomerCheck picks one at random for each round.
	/// </summary>
	public List<Transform> shopNPCList = new List<Transform>();
	public Texture2D dialogueTexture;
	public Texture2D arrowTexture;
	public Texture2D counterGUITexture;
	public ShopNPC customerScript;
	public GameObject textBox;
	public GameObject changeCounterPrefab;
	/// <summary>
	/// Created only in Subtraction mode by OnSetupGame; when set, UpdateCounter also shows the
	/// summed value of placed change items on it.
	/// </summary>
	public GameObject myChangeCounter;
	public GameObject dialogueBox;
	/// <summary>
	/// Built by SetDialogueText as newline-separated lines; AdditionalGUI skips the first line when
	/// drawing the zoomed dialogue panel.
	/// </summary>
	public string dialogueText;
	public Transform scannerPrefab;
	public Transform clearButtonPrefab;
	public Transform starfieldPrefab;
	public Transform starfieldTrayPrefab;
	public Transform coinParticles;
	public Material counterTexture;
	public Material counterTextureSelected;
	private Transform starfieldEffect;
	private Transform starfieldEffectTray;
	/// <summary>
	/// Incremented per spawned customer and decremented when a customer is sent away from EarlyExit
	/// or OnEndGame.
	/// </summary>
	private int activeCustomers = 0;
	/// <summary>
	/// Last total written by UpdateCounter, shown by the zoomed GUI counter.
	/// </summary>
	private int currentMoney = 0;
	/// <summary>
	/// These four camera values match what Zoom(0) restores, so the unzoomed view is the same as
	/// the opening view.
	/// </summary>
	private Vector3 cameraTargetOffset = new Vector3(-0.5f, 0, 0);
	private float cameraDistance = -3.5f;
	private float cameraHeight = 7.5f;
	private Vector3 cameraRotation = new Vector3(38,0,0);
	public GameObject register;
	private GameObject lever;
	private Register compScript;
	private RaycastHit hit;
	/// <summary>
	/// True while an item or coin follows the pointer; currentItem holds that transform and the two
	/// are cleared together.
	/// </summary>
	private bool gotItem = false;
	private Transform currentItem;
	private Transform currentCustomer;
	private GameObject shopField;
	private GameObject customerField;
	/// <summary>
	/// Horizontal drag plane built in NewRound just above the table top; HoldingItem raycasts onto
	/// it.
	/// </summary>
	private Plane deskPlane;
	/// <summary>
	/// Lift added to the table renderer's top when building deskPlane.
	/// </summary>
	private float planeOffsetY = 0.1f;
	/// <summary>
	/// Distance the drag point is pulled back along the pointer ray toward the camera, keeping the
	/// held object in front of the table surface.
	/// </summary>
	private float planePickUpOffset = 0.5f;
	/// <summary>
	/// Both offsets are set on pickup and added back each frame in HoldingItem, so the object keeps
	/// its grab point instead of snapping its pivot to the pointer.
	/// </summary>
	private Vector3 itemOffset;
	private Vector3 itemCenterOffset;
	private Transform scanEffect;
	private Transform clearButton;
	private Transform nextButton;
	private CallButton leverScript;
	/// <summary>
	/// Extra money from CashInCheck, added to both the counter and the paid total in CompareValue;
	/// DestroyItems resets it to zero.
	/// </summary>
	private int checkValue = 0;
	/// <summary>
	/// True while at least one ShopItem is placed correctly; it gates lever clicks and selects the
	/// lit lever button.
	/// </summary>
	private bool showLeverHelp = false;
	/// <summary>
	/// Animated by the JiggleLever coroutine and used as the rect of the lit lever button.
	/// </summary>
	private Rect jiggleLeverRect;
	/// <summary>
	/// 0 is the overview camera, 1 the zoomed view set by Zoom.
	/// </summary>
	public int zoomLevel = 0;
	private bool displayMissionErrorReminder = false;
	public bool activateCounter = true;
	
	/// <summary>
	/// Picks the shop asset set from StaticController's shopVersion, then reads the lever and
	/// compartment from it. If shopVersion matches none of the three branches, shopAssets keeps its
	/// earlier value and the lever lookup below depends on it.
	/// </summary>
	public override void OnAwake() {
		if(StaticController.instance) {
			if(StaticController.instance.shopVersion == string.Empty) {
				assetsObject = GameObject.Find("Shop1Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			}
			else if(StaticController.instance.shopVersion == "2") {
				assetsObject = GameObject.Find("Shop2Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			}
			else if(StaticController.instance.shopVersion == "3") {
				assetsObject = GameObject.Find("Shop3Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			}
		}
		shopField = GameObject.Find("Field_Shop");
		customerField = GameObject.Find("Field_Customer");
		// particles
		// shop 
		starfieldEffect = (Transform)Instantiate(starfieldPrefab,shopField.transform.position,Quaternion.identity);
		Component[]cmpnts = null;
		
		cmpnts = starfieldEffect.gameObject.GetComponentsInChildren(typeof(ParticleSystem));
		foreach(Component cmpnt in cmpnts) {
			ParticleSystem particles = cmpnt as ParticleSystem;
			ParticleSystem.EmissionModule emission = particles.emission;
			 emission.enabled = false;
		}	
		// customer
		starfieldEffectTray = (Transform)Instantiate(starfieldTrayPrefab,customerField.transform.position,Quaternion.identity);
		Component[]cmpnts2 = null;
		cmpnts2 = starfieldEffectTray.gameObject.GetComponentsInChildren(typeof(ParticleSystem));
		foreach(Component cmpnt in cmpnts2) {
			ParticleSystem particles = cmpnt as ParticleSystem;
			ParticleSystem.EmissionModule emission = particles.emission;
			emission.enabled = false;
		}	
		// toolbarStrings, modeList and maxLevels are index-aligned with five entries each, so
		// entry 0 is TenFriends with 6 levels and entry 4 is Subtraction with 3.
		toolbarStrings = new string[]{textManager.GetText("MINIGAME_SETTINGS_TenFriends"), textManager.GetText("MINIGAME_SETTINGS_Normal"),textManager.GetText("MINIGAME_SETTINGS_HalfDouble"),textManager.GetText("MINIGAME_SETTINGS_Values"),textManager.GetText("MINIGAME_SETTINGS_Subtraction")};
		modeList = new MiniGameMode[]{MiniGameMode.TenFriends, MiniGameMode.Normal, MiniGameMode.HalfDouble,MiniGameMode.Values, MiniGameMode.Subtraction};
		maxLevels = new int[]{6,5,1,2,3};
		cameraScript = Camera.main.GetComponent("CameraControl") as CameraControl;
		Transform target = GameObject.FindWithTag("ShopTable").transform;
		cameraScript.SetCamera(CameraMode.Static, target);
		cameraScript.SetTargetOffset(cameraTargetOffset);
		cameraScript.SetCameraDist(cameraDistance);
		cameraScript.SetCameraHeight(cameraHeight);
		cameraScript.SetStaticRotation(cameraRotation);
		register = GameObject.Find("OptimizedRegister/Register");
		lever = shopAssets.registerLever;
		compScript = shopAssets.compartmentScript;
		leverScript = lever.GetComponent("CallButton") as CallButton;
		// Started once here and runs endlessly; UpdateLeverGlow restarts it when the lever first
		// lights up.
		StartCoroutine("JiggleLever");
		// player
		if(StaticController.instance.gameType == GameType.Practice) {
			SceneController.instance.PlayerEnabled(false);
			SceneController.instance.player.position = SceneController.instance.player.position = new Vector3(target.position.x, SceneController.instance.player.position.y, target.position.z-3);
		}
		SceneController.instance.player.LookAt(new Vector3(target.position.x, SceneController.instance.player.position.y, target.position.z));
		// Hides the current NPC in normal play, or NPCHake in Practice or mission mode; OnEndGame
		// applies the same test to show it again.
		if(StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
			SceneController.instance.ToggleRendererInHierarchy(SceneController.instance.currentNPC.gameObject, false);
		else {
			GameObject NPCHake = GameObject.Find("NPCHake");
			SceneController.instance.ToggleRendererInHierarchy(NPCHake, false);
		}
	}
	
	/// <summary>
	/// Stored value is added to the money total by UpdateCounter and CompareValue until
	/// DestroyItems clears it.
	/// </summary>
	public virtual void CashInCheck(int val) {
		checkValue = val;
	}
	
	/// <summary>
	/// 1 targets the shop-field starfield and 2 the customer-tray starfield; any other value does
	/// nothing. Emission modules are views onto the native system, so setting enabled on the local
	/// copy changes the live particles.
	/// </summary>
	public virtual void ToggleParticles(int partSys, bool on) {
		int switchValue = partSys;
		if(switchValue == 1) {
			Component[]cmpnts = null;
			cmpnts = starfieldEffect.gameObject.GetComponentsInChildren(typeof(ParticleSystem));
			foreach(Component cmpnt in cmpnts) {
				ParticleSystem particles = cmpnt as ParticleSystem;
				ParticleSystem.EmissionModule emission = particles.emission;
				if(on)
					emission.enabled = true;
				else
					emission.enabled = false;
			}	
		}
		else if(switchValue == 2) {
			Component[]cmpnts = null;
			cmpnts = starfieldEffectTray.gameObject.GetComponentsInChildren(typeof(ParticleSystem));
			foreach(Component cmpnt in cmpnts) {
				ParticleSystem particles = cmpnt as ParticleSystem;
				ParticleSystem.EmissionModule emission = particles.emission;
				 if(on)
					emission.enabled = true;
				else
					emission.enabled = false;
			}	
		}
		else {
		}
	}

	
	/// <summary>
	/// Subtraction mode gets an extra change counter next to the coin start, using material slot 1
	/// of the table's first renderer so it matches the table. Every mode then asks for the first
	/// customer.
	/// </summary>
	public override void OnSetupGame(MiniGameMode mode, int level) {
		if(mode == MiniGameMode.Subtraction) {
			Material[] temp = new Material[5];
			Renderer rend = null;
			GameObject curTable = GameObject.FindGameObjectWithTag("ShopTable");
			rend = (Renderer)curTable.GetComponentInChildren(typeof(Renderer));
			temp = rend.materials;
			GameObject coinStart = GameObject.FindGameObjectWithTag("ShopCoinStart");
			Material mat = null;
			Renderer rend2 = null;
			myChangeCounter = (GameObject)Instantiate(changeCounterPrefab, coinStart.transform.position - new Vector3(1.6f,-0.2f,-0.2f), Quaternion.identity);
			rend2 = (Renderer)myChangeCounter.GetComponentInChildren(typeof(Renderer));
			mat = rend2.material;
			rend2.material = temp[1];
		}
		NewCustomerCheck();
	}
	
	/// <summary>
	/// Acts only between rounds. A negative maxRounds means no round limit; otherwise once
	/// correctAnswers reaches maxRounds the game ends with results instead of a new customer.
	/// </summary>
	public virtual void NewCustomerCheck() {
		if(!roundStarted) {
			if(maxRounds < 0 || correctAnswers < maxRounds) {
				Transform CustomerSpawn = GameObject.FindWithTag("Respawn").transform;
				int rIndex = Random.Range(0,shopNPCList.Count);
				// Rerolls while the picked prefab's clone name equals the current customer's name,
				// so the same customer does not appear twice in a row.
				if(currentCustomer != null)
					while(shopNPCList[rIndex].name+"(Clone)" == currentCustomer.name)
						rIndex = Random.Range(0,shopNPCList.Count);
				Transform curCustomer = (Transform)Instantiate(shopNPCList[rIndex],CustomerSpawn.transform.position,Quaternion.identity);
				currentCustomer = curCustomer;
				ShopNPC customerScript = curCustomer.GetComponent("ShopNPC") as ShopNPC;
				// The customer is set up with the current mode, level and round; its own code is
				// then expected to call NewRound.
				customerScript.SetupRound(miniGameMode, gameLevel, round);
				activeCustomers++;
				AudioController.instance.PlaySoundEffect("Customer");	
			}
			else {
				ShowResults();
				SoundOnEndGame();
				GameCompleted();
			}
		}
		
	}
	
	/// <summary>
	/// Comparison for List.Sort that orders items by height: the collider size is turned into world
	/// axes by the inverse of the collider's rotation, and its y is scaled by the item's local y
	/// scale. With no BoxCollider on the root, the loop leaves the last child's BoxCollider in
	/// place. Sort then puts the shortest item first.
	/// </summary>
	public virtual int SortBySize(ShopItemContainer a, ShopItemContainer b) {
		Transform t1 = null;
		BoxCollider box1 = a.m_item.transform.GetComponent(typeof(BoxCollider)) as BoxCollider;
		if(box1 == null) {
			Transform tA = a.m_item.transform;
			int amount = tA.childCount;
			for(int i =0; i < amount; i++) {
				t1 = a.m_item.transform.GetChild(i) as Transform;
				box1 = t1.GetComponent(typeof(BoxCollider)) as BoxCollider;
			}
		}
		Vector3 boxSize1 = box1.size;
		float size1 = (Quaternion.Inverse(box1.transform.rotation)*boxSize1).y * a.m_item.transform.localScale.y;
		BoxCollider box2 = b.m_item.transform.GetComponent(typeof(BoxCollider)) as BoxCollider;
		if(box2 == null) {
			Transform tB = b.m_item.transform;
			int amount = tB.childCount;
			for(int i =0; i < amount; i++) {
				t1 = b.m_item.transform.GetChild(i) as Transform;
				box2 = t1.GetComponent(typeof(BoxCollider)) as BoxCollider;
			}
		}
		Vector3 boxSize2 = box2.size;
		Vector3 tempVec = Quaternion.Inverse(box2.transform.rotation)*boxSize2;
		float size2 = tempVec.y * b.m_item.transform.localScale.y;
		return size1.CompareTo(size2);
	}
	
	/// <summary>
	/// Outside mission mode, maxRounds = 0 makes the next NewCustomerCheck take its end-of-game
	/// branch. Between rounds the results appear at once and the waiting customer is sent away;
	/// during a round it waits one second and ends the round as failed without queuing a new
	/// customer.
	/// </summary>
	public override IEnumerator EarlyExit() {
	    if(!MissionManager.IsMissionMode())
			maxRounds = 0;
		
		if(!roundStarted) {
			ShowResults();
			SoundOnEndGame();
			if(currentCustomer) {
				ShopNPC customerScript = currentCustomer.GetComponent("ShopNPC") as ShopNPC;
				if(!customerScript.leaving) {
					activeCustomers--;
					customerScript.Leave();
				}
			}
		}
		else {
			yield return new WaitForSeconds(1f);
			ShowResults();
			SoundOnEndGame();
			StartCoroutine(EndRoundSuccess(false, false));
		}
	}
	
	/// <summary>
	/// Lays out one round. Change items are moved out of the customer's availableItems list (the
	/// same list object, so the customer's list changes too), wares are capped at seven, sorted by
	/// height and placed in a grid, change goes into register compartment slots, and coins go in
	/// rows on the tray.
	/// </summary>
	public virtual void NewRound(Transform customer) {
		roundStarted = true;
		AudioController.instance.PlaySoundEffect("RemoveItems");
		GameObject itemStart = GameObject.FindGameObjectWithTag("ShopItemStart");
		GameObject coinStart = GameObject.FindGameObjectWithTag("ShopCoinStart");
		GameObject changeStart = GameObject.FindGameObjectWithTag("ShopChangeStart");
		Transform curTable= GameObject.FindWithTag("ShopTable").transform;
		Renderer rend = null;
		rend = (Renderer)curTable.GetComponentInChildren(typeof(Renderer));
		customerScript = customer.GetComponent("ShopNPC") as ShopNPC;
		
		List<ShopItemContainer> customerItems = customerScript.availableItems;
		List<ShopItemContainer> customerCoins = customerScript.availableCoins;
		List<ShopItemContainer> changeItems = new List<ShopItemContainer>();
		for(int i= 0;i<customerItems.Count;i++) {
			ShopCreator script = customerItems[i].m_item.GetComponent("ShopCreator") as ShopCreator;
			if(script.isChange) {
				changeItems.Add(customerItems[i]);
				// After RemoveAt the next element moves into index i, so i is decremented to check
				// it too.
				customerItems.RemoveAt(i);
				i--;
			}
		}
		// The grid below has seven slots, so extra wares are dropped from the end of the list.
		while(customerItems.Count > 7)
			customerItems.RemoveAt(customerItems.Count-1);
		SetDialogueText(customerScript);
		customerItems.Sort(SortBySize);
		scanEffect = (Transform)Instantiate(scannerPrefab, shopField.transform.position + new Vector3(-0.2f,0,0), Quaternion.identity);
		float maxHeight = rend.bounds.max.y + planeOffsetY;
		Vector3 shopArea = new Vector3(shopField.transform.position.x, maxHeight, shopField.transform.position.z);
		// The plane sits 0.3 above shopArea, which is already 0.1 above the table renderer's top,
		// at the shop field's x and z.
		deskPlane = new Plane(Vector3.up, shopArea + new Vector3(0,0.3f,0));
		int xx = 0;
		int yy = 0;
		int zz = 0;
		int jj = 0;
		// Grid of three per row: yy is the column step (0.8 along x) and zz the row step (0.8
		// along z). Tracing xx gives slots (0,0),(0,1),(0,2),(-1,0),(-1,1),(-1,2), and the seventh
		// item at (-2,2) because xx == 6 pulls zz back from 3 to 2.
		for(int i=0; i<customerItems.Count;i++) {
			ShopItemContainer item = customerItems[i];
			GameObject itemObject = (GameObject)Instantiate(item.m_item,new Vector3(itemStart.transform.position.x,shopArea.y,itemStart.transform.position.z)+new Vector3(yy*0.8f,0,zz*0.8f), item.m_item.transform.rotation);
			if(itemObject.CompareTag("ShopCreator")) {
				ShopCreator script = itemObject.GetComponent("ShopCreator") as ShopCreator;
				script.itemValue = item.m_itemValue;
				script.SetQuantity(item.m_itemAmount);
				// Both creators and plain wares get AnimationStopOnDestroy.
				itemObject.AddComponent(typeof(AnimationStopOnDestroy));
			}
			else if(itemObject.CompareTag("ShopItem"))
				itemObject.AddComponent(typeof(AnimationStopOnDestroy));
			xx++;
			zz++;
			yy = (int)-Mathf.Floor((1.0f*xx)/3.0f);
			if(xx == 6)
				zz--;
			else if(xx % 3 == 0)
				zz = 0;
		}
		int it = 0;
		// Change slots use the register compartment's bottom collider for height and are parented
		// to the compartment so they move with it.
		Transform compartment = GameObject.Find("OptimizedRegister/Register/compartment").transform;
		Transform bottom = GameObject.Find("OptimizedRegister/Register/compartment/bottom").transform;
		Vector3 compartArea = new Vector3(shopField.transform.position.x, bottom.GetComponent<Collider>().bounds.center.y, shopField.transform.position.z);
		// `it` counts change items: slots 0-2 form a front row 0.5 apart, and slots 3-6 a row 0.6
		// back, turned 90 degrees and raised step by step. Change items after the seventh fall
		// into the empty branch and are not spawned.
		for(int i=0; i<changeItems.Count;i++) {
			ShopItemContainer change = changeItems[i]; 
			int which = it;
			if(which == 0) {
				// Translate runs in local space while the object still has changeStart's rotation,
				// so the slot offsets follow the spawn point's orientation; the prefab rotation is
				// applied only afterwards.
				GameObject changeObject = (GameObject)Instantiate(change.m_item,new Vector3(changeStart.transform.position.x, compartArea.y+0.1f, changeStart.transform.position.z), changeStart.transform.rotation);
				changeObject.transform.parent = compartment;
				changeObject.transform.Translate(0,0,0);
				changeObject.transform.rotation = change.m_item.transform.rotation;
			}
			else if(which	== 1) {
				GameObject changeObject = (GameObject)Instantiate(change.m_item,new Vector3(changeStart.transform.position.x, compartArea.y+0.1f, changeStart.transform.position.z), changeStart.transform.rotation);
				changeObject.transform.parent = compartment;
				changeObject.transform.Translate(Vector3.right*0.5f);
				changeObject.transform.rotation = change.m_item.transform.rotation;
			}
			else if(which	== 2) {
				GameObject changeObject = (GameObject)Instantiate(change.m_item,new Vector3(changeStart.transform.position.x, compartArea.y+0.1f, changeStart.transform.position.z), changeStart.transform.rotation);
				changeObject.transform.parent = compartment;
				changeObject.transform.Translate(Vector3.right*1.0f);
				changeObject.transform.rotation = change.m_item.transform.rotation;
			}
			else if(which	== 3) {
				GameObject changeObject = (GameObject)Instantiate(change.m_item,new Vector3(changeStart.transform.position.x, compartArea.y+0.1f, changeStart.transform.position.z), changeStart.transform.rotation);
				changeObject.transform.parent = compartment;
				changeObject.transform.Translate(0,0,0);
				changeObject.transform.Translate(Vector3.back*0.6f);
				changeObject.transform.rotation = change.m_item.transform.rotation * Quaternion.Euler(0,90,0);
			}
			else if(which	== 4) {
				GameObject changeObject = (GameObject)Instantiate(change.m_item,new Vector3(changeStart.transform.position.x, compartArea.y+0.1f, changeStart.transform.position.z), changeStart.transform.rotation);
				changeObject.transform.parent = compartment;
				changeObject.transform.Translate(Vector3.right*0.35f);
				changeObject.transform.Translate(Vector3.back*0.6f);
				changeObject.transform.Translate(Vector3.up*0.05f);
				changeObject.transform.rotation = change.m_item.transform.rotation * Quaternion.Euler(0,90,0);
			}
			else if(which	== 5) {
				GameObject changeObject = (GameObject)Instantiate(change.m_item,new Vector3(changeStart.transform.position.x, compartArea.y+0.1f, changeStart.transform.position.z), changeStart.transform.rotation);
				changeObject.transform.parent = compartment;
				changeObject.transform.Translate(Vector3.right*0.7f);
				changeObject.transform.Translate(Vector3.back*0.6f);
				changeObject.transform.Translate(Vector3.up*0.1f);
				changeObject.transform.rotation = change.m_item.transform.rotation * Quaternion.Euler(0,90,0);
			}
			else if(which	== 6) {
				GameObject changeObject = (GameObject)Instantiate(change.m_item,new Vector3(changeStart.transform.position.x, compartArea.y+0.1f, changeStart.transform.position.z), changeStart.transform.rotation);
				changeObject.transform.parent = compartment;
				changeObject.transform.Translate(Vector3.right*1.05f);
				changeObject.transform.Translate(Vector3.back*0.6f);
				changeObject.transform.Translate(Vector3.up*0.15f);
				changeObject.transform.rotation = change.m_item.transform.rotation * Quaternion.Euler(0,90,0);
			}
			else {
			}
			it++;
		}
		xx = 0;
		yy = 0;
		zz = 0;
		jj = 0;
		// Coins are laid out four per row: yy steps 0.9 along -x per coin and resets every fourth,
		// while zz = floor(xx/4) moves each new row 0.5 along z. So coin 4 starts the second row
		// at (0,1).
		for(int i=0;i<customerCoins.Count;i++) {
			ShopItemContainer coinContainer = customerCoins[i];
			GameObject coinObject = (GameObject)Instantiate(coinContainer.m_item,new Vector3(coinStart.transform.position.x, shopArea.y, coinStart.transform.position.z)+new Vector3(yy*0.9f,0,zz*0.5f), coinContainer.m_item.transform.rotation);
			if(coinObject.CompareTag("ShopCreator")) {
				ShopCreator script = coinObject.GetComponent("ShopCreator") as ShopCreator;
				script.itemValue = coinContainer.m_itemValue;
				script.SetQuantity(coinContainer.m_itemAmount);
				// Only creator coins get particles, using the coinParticles prefab.
				script.CreateParticles(coinParticles);
			}
			xx++;
			yy--;
			zz = (int)Mathf.Floor((1.0f*xx)/4.0f);
			if(xx % 4 == 0) {
				yy = 0;
				jj = 1;
			}
		}
	}
	
	/// <summary>
	/// Runs every frame while activateCounter is set. The register shows the sum of correctly
	/// placed coins plus checkValue, for example coins 5 and 2 with a check of 10 show 17.
	/// </summary>
	public virtual void UpdateCounter() {
		int val = 0;
		GameObject[] deskCoins = null; 
		deskCoins = GameObject.FindGameObjectsWithTag("ShopCoin");
		foreach(GameObject c in deskCoins) {
			ShopItem coinScript = c.GetComponent("ShopItem") as ShopItem;
			if(coinScript.placedCorrectly)
				val += coinScript.itemValue;
		}
		val += checkValue;

		TextMesh txt = register.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
		txt.text = val.ToString();
		currentMoney = val;
		
		// The change counter exists only in Subtraction mode; it sums placed items flagged
		// isChange, which carry the ShopItem tag rather than ShopCoin.
		if(myChangeCounter)
		{
			GameObject[] desk = null;
			int val2 = 0;
			ShopItem sItem = null;
			desk = GameObject.FindGameObjectsWithTag("ShopItem");
			foreach(GameObject c in desk) {
				sItem = c.GetComponent("ShopItem") as ShopItem;
				if(sItem.placedCorrectly && sItem.isChange)
					val2 += sItem.itemValue;
			}
			
			TextMesh txt2 = myChangeCounter.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
			txt2.text = val2.ToString();
		}
	}
	
	/// <summary>
	/// Builds the request as text keys joined by newlines. The first line is a header, and
	/// AdditionalGUI leaves it out of the zoomed panel. In TenFriends the coin budget is the sum of
	/// value times amount, for example two 5-coins and one 10-coin give 20; English puts it before
	/// the wares, other languages after.
	/// </summary>
	public virtual void SetDialogueText(ShopNPC customerScript) {
		dialogueText = string.Empty;
		List<ShopItemContainer> wants = customerScript.wants;
		if(miniGameMode == MiniGameMode.TenFriends && StaticController.instance.language == "eng") {
			dialogueText += textManager.GetText("SHOP_CUSTOMER_I_SPEND");
			dialogueText += "\n";
			int realCoinValue = 0;
			for(int i=0; i<customerScript.availableCoins.Count; i++) {
				ShopItemContainer item = customerScript.availableCoins[i];
				realCoinValue += item.m_itemValue * item.m_itemAmount;
			}
			dialogueText += " "+realCoinValue+" "+ textManager.GetText("SHOP_CROWNS")+" ";
			dialogueText += textManager.GetText("SHOP_CUSTOMER_TO_BUY");
			dialogueText += "\n";
		}
		else if(miniGameMode == MiniGameMode.Values || miniGameMode == MiniGameMode.HalfDouble)
			 dialogueText += textManager.GetText("SHOP_CUSTOMER_WANT_BORROW")+"\n";
		else
            dialogueText += textManager.GetText("SHOP_CUSTOMER_WANT_BUY")+"\n";
		
		for(int i=0; i<wants.Count; i++) {
			// In HalfDouble every want after the first is phrased as double or half of the
			// previous want's amount, and no number is printed for it.
			if(miniGameMode == MiniGameMode.HalfDouble && i > 0) {
				if(wants[i].m_itemWantAmount > wants[i-1].m_itemWantAmount)
					dialogueText += textManager.GetText("SHOP_CUSTOMER_DOUBLE")+"\n";
				else
					dialogueText += textManager.GetText("SHOP_CUSTOMER_HALF")+"\n";
				// A later "any" want uses the _OTHER_ key variant.
				if(i > 0 && wants[i].m_item.name == "Item_Any_Creator")
					dialogueText += textManager.GetText(wants[i].m_item.name+"_OTHER_MULTI")+" ";
				else 
					dialogueText += textManager.GetText(wants[i].m_item.name+"_MULTI")+" ";
			}
			else if(wants[i].m_itemWantAmount > 1) {
				dialogueText += wants[i].m_itemWantAmount+" ";
				if(i > 0 && wants[i].m_item.name == "Item_Any_Creator")
					dialogueText += textManager.GetText(wants[i].m_item.name+"_OTHER_MULTI")+" ";
				else 
					dialogueText += textManager.GetText(wants[i].m_item.name+"_MULTI")+" ";
			}
			else {
				if(i > 0 && wants[i].m_item.name == "Item_Any_Creator")
					dialogueText += textManager.GetText(wants[i].m_item.name+"_OTHER_SINGLE")+" ";
				else {
					dialogueText += wants[i].m_itemWantAmount+" ";
					dialogueText += textManager.GetText(wants[i].m_item.name+"_SINGLE")+" ";
				}
			}
			// Adds the joining word and a newline after every want except the last.
			if(customerScript.wants.Count-i > 1) {
				dialogueText += textManager.GetText("SHOP_AND");
				dialogueText += "\n";
			}
		}
		if(miniGameMode == MiniGameMode.TenFriends && StaticController.instance.language != "eng") {
			dialogueText += "\n";
			dialogueText += textManager.GetText("SHOP_CUSTOMER_FOR_MY")+" ";
			int realCoinValue = 0;
			for(int i=0; i<customerScript.availableCoins.Count; i++) {
				ShopItemContainer item = customerScript.availableCoins[i];
				realCoinValue += item.m_itemValue * item.m_itemAmount;
			}
			dialogueText += realCoinValue+" ";
			dialogueText += textManager.GetText("SHOP_CROWNS");
		}
		// English adds a closing line; the extra newline is left out for TenFriends and
		// HalfDouble, and only TenFriends ends without a question mark.
		if(StaticController.instance.language == "eng") {
			if(miniGameMode != MiniGameMode.TenFriends && miniGameMode != MiniGameMode.HalfDouble)
				dialogueText += "\n";
			dialogueText += textManager.GetText("SHOP_CUSTOMER_PLEASE");
			if(miniGameMode != MiniGameMode.TenFriends)
				dialogueText += "?";
		}
	}
	
	/// <summary>
	/// Clears the whole desk between rounds and at game end: wares and creators get delayed
	/// destroys, coins, price tags and coin particles are destroyed at once, the hold state is
	/// cleared, both starfields are switched off and the scanner is removed.
	/// </summary>
	public virtual void DestroyItems() {
		checkValue = 0;
		GameObject[] Desk = null; 
		Desk = GameObject.FindGameObjectsWithTag("ShopItem");
		foreach(GameObject c in Desk) {
			ShopItem script = c.GetComponent("ShopItem") as ShopItem;
			script.StopAllCoroutines();
			script.DoDelayedDestroy();
		}
		GameObject[] Coins = null; 
		Coins = GameObject.FindGameObjectsWithTag("ShopCoin");
		foreach(GameObject c in Coins) {
			Instantiate(smokeEffect, c.transform.position, Quaternion.identity);
			Destroy(c);
		}
		GameObject[] Creators = null; 
		Creators = GameObject.FindGameObjectsWithTag("ShopCreator");
		foreach(GameObject c in Creators) {
			Instantiate(smokeEffect, c.transform.position, Quaternion.identity);
			ShopCreator script = c.GetComponent("ShopCreator") as ShopCreator;
			if(script!=null) {
				script.StopAllCoroutines();
				script.DoDelayedDestroy();
			}
		}
		GameObject[] PriceTags = null; 
		PriceTags = GameObject.FindGameObjectsWithTag("ShopPriceTag");
		foreach(GameObject c in PriceTags) {
			Destroy(c);
		}
		GameObject[] CoinParts = null; 
		CoinParts = GameObject.FindGameObjectsWithTag("CoinParts");
		foreach(GameObject c in CoinParts) {
			Destroy(c);
		}
		gotItem = false;
		currentItem = null;
		ToggleParticles(1,false);
		ToggleParticles(2,false);
		if(scanEffect)
			Destroy(scanEffect.gameObject);
	}
	
	/// <summary>
	/// Invoked one second after a successful lever pull. A held coin is released first so
	/// HoldingItem and DropItem do not use a destroyed transform.
	/// </summary>
	public virtual void DestroyCoins() {
		if(currentItem && currentItem.tag == "ShopCoin") {
			currentItem = null;
			gotItem = false;
		}
		GameObject[] Coins = null; 
		Coins = GameObject.FindGameObjectsWithTag("ShopCoin");
		foreach(GameObject c in Coins) {
			Instantiate(smokeEffect, c.transform.position, Quaternion.identity);
			Destroy(c);
		}
	}
	
	/// <summary>
	/// Adventure and Practice allow two mistakes and record in mistakePos how many correct answers
	/// came before each one. The third ends the game in Practice or with adventureHighscore, and
	/// restarts it otherwise. Every other game type exits on the first wrong answer.
	/// </summary>
	public virtual void WrongAnswer() {
		if(StaticController.instance.gameType == GameType.Adventure || StaticController.instance.gameType == GameType.Practice) {
			mistakes++;
			CreateErrorX();
			if(mistakes > 2) {
				if(StaticController.instance.gameType == GameType.Practice || StaticController.instance.adventureHighscore)
					StartCoroutine(EarlyExit());
				else
					StartCoroutine(RestartGame());
			}
			else
				mistakePos[mistakes-1] = correctAnswers;
		}
		else
			StartCoroutine(EarlyExit());
	}
	
	/// <summary>
	/// Clears score and mistake markers, then ends the current round as failed and queues a fresh
	/// customer.
	/// </summary>
	public override IEnumerator RestartGame() {
		correctAnswers = 0;
		mistakes = 0;
		for(int i=0; i<mistakePos.Length; i++)
			mistakePos[i] = -1;
		StartCoroutine(EndRoundSuccess(false, true));
		yield return null;
	}
	
	/// <summary>
	/// cleared chooses the happy path, and invokeNew whether another customer is queued.
	/// roundStarted drops to false at once to stop desk input. Leave and the next NewCustomerCheck
	/// are timed to the reaction animation, plus the collect animation on success. Items are
	/// cleared only after these waits.
	/// </summary>
	public virtual IEnumerator EndRoundSuccess(bool cleared, bool invokeNew) {
		// With no customer set up yet there is nothing to animate, so only the round counter and
		// optional new customer are handled.
		if(customerScript == null) {
			if(invokeNew)
				StartCoroutine("NewCustomerCheck");
			round++;
			yield break;
		}
		string anim = "shophappy";
		float animTime = customerScript.animator[anim].length;
		AudioClip sound = customerScript.happyAudio;
		if(cleared) {
			missionCorrects++;
			compScript.DoAccept();
			// Coins vanish after one second while the bought wares fly to the customer once the
			// happy animation has played.
			Invoke("DestroyCoins", 1);
			GameObject[] itemArray = null;
			itemArray = GameObject.FindGameObjectsWithTag("ShopItem");
			foreach(GameObject g in itemArray) {
				ShopItem itemScript = g.GetComponent("ShopItem") as ShopItem;
				itemScript.buyer = currentCustomer;
				itemScript.StartCoroutine("GoToCustomer", animTime);
			}
			animTime += customerScript.animator["shopcollect"].length;
			customerScript.PlaySound(sound);
			correctAnswers++;
			AudioController.instance.PlaySoundEffect("GetStar");
			if(StaticController.tutorialStage == TutorialStage.ClickToHear)
				SceneController.instance.NextTutorialStage(TutorialStage.ClickToHear+1, false);
		}
		else {
			anim = "shopsad";
			animTime = customerScript.animator[anim].length;
		}
		customerScript.animator.CrossFade(anim, 0.2f);
		Destroy(customerScript.dialogueBox);
		dialogueText = string.Empty;
		roundStarted = false;
		
		customerScript.Invoke("Leave", animTime);
		float invokeTime = customerScript.animator[anim].length;
		if(cleared)
			invokeTime += customerScript.animator["shopcollect"].length;
		// The IsInvoking check stops a second queued NewCustomerCheck when this runs twice in
		// quick succession.
		if(invokeNew && !IsInvoking("NewCustomerCheck"))
			Invoke("NewCustomerCheck", invokeTime);
		yield return new WaitForSeconds(customerScript.animator[anim].length);
		if(cleared) {
			customerScript.animator.CrossFade("shopcollect", 0.2f);
			yield return new WaitForSeconds(customerScript.animator["shopcollect"].length);
		}
		else
			compScript.DoAccept();
		round++;
		DestroyItems();
	}
	
	public override bool IsHolding() {
		return gotItem;
	}

	/// <summary>
	/// Runs every frame. The lever lights when any ware is correctly placed, and the jiggle
	/// restarts only on the frame the lever changes from dark to lit.
	/// </summary>
	public virtual void UpdateLeverGlow() {
		ShopItem script = null;
		int neededItems = 0;
		GameObject[] Desk = null; 
		Desk = GameObject.FindGameObjectsWithTag("ShopItem");
		foreach(GameObject c in Desk) {
			script = c.GetComponent("ShopItem") as ShopItem;
			if(script.placedCorrectly)
				neededItems++;
		}
		if(neededItems > 0) {
			if(!showLeverHelp) {
				StopCoroutine("JiggleLever");
				StartCoroutine("JiggleLever");
			}
			leverScript.ToggleActive(true);
			showLeverHelp = true;
		}
		else {
			leverScript.ToggleActive(false);
			showLeverHelp = false;
		}
	}
	
	/// <summary>
	/// Restores the player, hidden NPC and standard camera, clears the desk, sends the customer
	/// away unless already leaving, removes the change counter and both starfield clones by name,
	/// then destroys this controller.
	/// </summary>
	public override void OnEndGame() {
		compScript.DoAccept();
		TextMesh txt = register.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
		txt.text = string.Empty;
		SceneController.instance.PlayerEnabled(true);
		if(StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode())
			SceneController.instance.ToggleRendererInHierarchy(SceneController.instance.currentNPC.gameObject, true);
		else {
			GameObject NPCHake = GameObject.Find("NPCHake");
			SceneController.instance.ToggleRendererInHierarchy(NPCHake, true);
		}
		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		DestroyItems();
		if(currentCustomer) {
			ShopNPC customerScript = currentCustomer.GetComponent("ShopNPC") as ShopNPC;
			if(!customerScript.leaving) {
				activeCustomers--;
				customerScript.Leave();
			}
			
		}
		
		if(myChangeCounter) Destroy(myChangeCounter);
		
		GameObject starTemp = GameObject.Find("StarfieldParticles(Clone)");
		Destroy(starTemp);
		GameObject trayStarfield = GameObject.Find("TrayStarfield(Clone)");
		Destroy(trayStarfield);
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Both comparisons always run so each can queue its own error feedback; ignoreCorrectionCheck,
	/// used by the debug key, forces success. Any failure plays the sad animation, starts the
	/// compartment deny animation if none is running, and counts a mistake.
	/// </summary>
	public virtual void PullLever(bool ignoreCorrectionCheck) {
		AudioController.instance.PlaySoundEffect("Register");
		missionAttempts++;
		if(customerScript != null) {
			customerScript.GetComponent<AudioSource>().Stop();
			customerScript.StopCoroutine("PlayCombinedPhrase");
			customerScript.talking = false;
		}
		bool itemsMatch = CompareWithWantedItems();
		bool valueMatches = CompareValue();
		if(ignoreCorrectionCheck) {
			itemsMatch = true;
			valueMatches = true;
		}
		if(itemsMatch && valueMatches != false) {
			StartCoroutine(EndRoundSuccess(true, true));
		}
		else {
			customerScript.animator.CrossFade("shopsad", 0.2f);
			if(!compScript.isAnimating)
				compScript.DoDeny();
			WrongAnswer();
		}
	}
	
	/// <summary>
	/// Level 1 picks a horizontal camera offset from the pointer's x. pos spans 0-3 across the
	/// screen and shift = pos - 2: at 20% width, shift -1.4 becomes -2.3 (left); at 50%, -0.5 stays
	/// (centre); at 90%, 0.7 becomes 1.3 (right). Level 0 restores the overview and drops any held
	/// item.
	/// </summary>
	public override void Zoom(int level) {
		zoomLevel = level;
		GameObject[] PriceTags = null; 
		PriceTags = GameObject.FindGameObjectsWithTag("ShopPriceTag");
		float pos = (StaticController.InputMousePosition().x / StaticController.ScreenWidth()) * 3.0f;
		float shift = pos - 2;
		if(shift > -2.0f && shift < -1.0f)
			shift = -2.3f;
		else if(shift > 0 && shift < 1)
			shift = 1.3f;
		int switchValue = level;
		if(switchValue == 0) {
			cameraScript.SetTargetOffset(new Vector3(-0.5f,0,0));
			cameraScript.SetStaticRotation(new Vector3(38,0,0));
			foreach(GameObject ptag in PriceTags) {
				ShopTextBox script = ptag.GetComponent("ShopTextBox") as ShopTextBox;
				script.ScaleOnZoom(new Vector3(1,1,1));	
			}
			if(gotItem)
				DropItem();
		}
		else if(switchValue == 1) {
			cameraScript.SetTargetOffset(new Vector3(shift,-2,2));
			cameraScript.SetStaticRotation(new Vector3(60,0,0));
			foreach(GameObject ptag in PriceTags) {
				ShopTextBox script = ptag.GetComponent("ShopTextBox") as ShopTextBox;
				script.ScaleOnZoom(new Vector3(0.75f,0.75f,0.75f));
			}
		}
		else {
		}
	}

	/// <summary>
	/// Panning is clamped between -2.3 and 1.3. While holding, the pointer in the outer tenth of
	/// either screen edge scrolls at 5 units per second. Without holding, swipes step between the
	/// three stops -2.3, -0.5 and 1.3: -0.5 minus 1.8 gives -2.3, and 1.3 minus 1.8 gives -0.5. A
	/// pinch distance above 100 zooms out.
	/// </summary>
	public virtual void ZoomPan() {
		Vector3 offs = cameraScript.GetTargetOffset();
		
		if(StaticController.InputMousePosition().x < StaticController.ScreenWidth()/10 && offs.x > -2.3f && gotItem)
			cameraScript.SetTargetOffset(new Vector3(offs.x - 5 * Time.deltaTime, offs.y, offs.z));
		else if(StaticController.InputMousePosition().x > (StaticController.ScreenWidth()/10)*9 && offs.x < 1.3f && gotItem)
			cameraScript.SetTargetOffset(new Vector3(offs.x + 5 * Time.deltaTime, offs.y, offs.z));
			
		if(TouchInput.swipe && TouchInput.swipeDirection > 0 && offs.x > -2.3f && !gotItem) {
			if(offs.x < -0.5f)
				cameraScript.SetTargetOffset(new Vector3(-2.3f, offs.y, offs.z));
			else
				cameraScript.SetTargetOffset(new Vector3(offs.x - 1.8f, offs.y, offs.z));
		}
		if(TouchInput.swipe && TouchInput.swipeDirection < 0 && offs.x < 1.3f && !gotItem) {
			if(offs.x > -0.5f)
				cameraScript.SetTargetOffset(new Vector3(1.3f, offs.y, offs.z));
			else
				cameraScript.SetTargetOffset(new Vector3(offs.x + 1.8f, offs.y, offs.z));
		}
		// back
		if(TouchInput.zooming && TouchInput.zoomDistance > 100) 
			Zoom(0);
	}

	/// <summary>
	/// The dialogue box jiggles only while the customer is silent; the talk animation and phrase
	/// restart on each click.
	/// </summary>
	public virtual void ClickCustomer() {
		if(customerScript.dialogueBoxScript != null && !customerScript.talking)
			StartCoroutine(customerScript.dialogueBoxScript.Jiggle());
		customerScript.animator.CrossFade("shoptalk", 0.2f);
		customerScript.StartCoroutine("PlayCombinedPhrase");
	}
	
	/// <summary>
	/// Stops any fall or return-to-spawn on the item. itemOffset keeps the grab point relative to
	/// the pivot, and itemCenterOffset the height of the pivot above the collider centre.
	/// </summary>
	public virtual void ClickItem(RaycastHit thisHit) {
		ShopItem item = thisHit.transform.GetComponent("ShopItem") as ShopItem;
		item.pickedUp = true;
		item.falling = false;
		item.CancelInvoke("StopFalling");
		item.StopCoroutine("ReturnToSpawn");
		item.movingBack = false;
		gotItem = true;
		currentItem = thisHit.transform;
		
		
		if(item.tag == "ShopItem")
			AudioController.instance.PlaySoundEffect("GrabItem");
		else if(item.tag == "ShopCoin")
			AudioController.instance.PlaySoundEffect("PickCoin");
		
		itemOffset = thisHit.transform.position - thisHit.point;
		itemCenterOffset = thisHit.transform.position - item.itemCollider.bounds.center;
	}
	
	/// <summary>
	/// Taking a coin from a creator with stock opens the register compartment; Coin_Check opens the
	/// small compartment instead. Picking a ware lights the shop starfield and swaps material slot
	/// 2 of the table mesh (or the table itself if that child is missing) to the selected texture;
	/// DropItem swaps it back.
	/// </summary>
	public virtual void ClickCreator(RaycastHit thisHit) {
		Material[] temp = null;
		ShopCreator script = thisHit.transform.GetComponent("ShopCreator") as ShopCreator;
		if(script.item.transform.CompareTag("ShopCoin") && script.GetQuantity() > 0) {
			if(script.item.name == "Coin_Check" && !compScript.smallOpened)
				compScript.DoOpenSmall();
			else if(script.item.name != "Coin_Check" && !compScript.opened)
				compScript.DoOpen();
		}
		GameObject item = script.SpawnItem();
		if(item) {
			ShopItem newItem = item.GetComponent("ShopItem") as ShopItem;
			gotItem = true;
			currentItem = item.transform;
			itemOffset = item.transform.position - newItem.itemCollider.bounds.center;
			itemCenterOffset = itemOffset;
			
			if(currentItem.tag == "ShopItem") {
				AudioController.instance.PlaySoundEffect("GrabItem");
				ToggleParticles(1,true);
				Transform table = GameObject.FindWithTag("ShopTable").transform;
				Transform mesh = table.Find("polySurface1_polySurface4");
				if(!mesh)
					mesh = table;
				temp = mesh.GetComponent<Renderer>().materials;
				temp[2] = counterTextureSelected;
				mesh.GetComponent<Renderer>().materials = temp;
			}
			else if(currentItem.tag == "ShopCoin") {
				AudioController.instance.PlaySoundEffect("PickCoin");
				ToggleParticles(2,true);
			}
		}
	}
	
	/// <summary>
	/// Releases the held object to its own Dropped handling, turns off the matching starfield and,
	/// for wares, restores the table's material slot 2.
	/// </summary>
	public virtual void DropItem() {
		Material[] temp = null;
		ShopItem script = currentItem.transform.GetComponent("ShopItem") as ShopItem;
		script.Dropped();
		gotItem = false;
		if(currentItem.tag == "ShopCoin")
			ToggleParticles(2,false);
		else if(currentItem.tag == "ShopItem") {
			ToggleParticles(1,false);
		Transform table = GameObject.FindWithTag("ShopTable").transform;
		Transform mesh = table.Find("polySurface1_polySurface4");
		if(!mesh)
			mesh = table;
		temp = mesh.GetComponent<Renderer>().materials;
		temp[2] = counterTexture;
		mesh.GetComponent<Renderer>().materials = temp;
		}
		currentItem = null;
	}
	
	/// <summary>
	/// The pointer ray hits deskPlane and the held object follows that point plus the grab offsets;
	/// if the ray misses, the base point stays at the origin. On iPhone the z offset becomes a
	/// size-based nudge: with bounds 1x1x1, mySize = 1 + 0.5 + 0.5 = 2 and 1/2/4 = 0.125, so the
	/// nudge is 0.125 x 0.75 = 0.094.
	/// </summary>
	public virtual void HoldingItem() {
		Ray rayA = Camera.main.ScreenPointToRay(StaticController.InputMousePosition ());
		Vector3 planeHit = Vector3.zero;
		float distance;
		if(deskPlane.Raycast(rayA, out distance))
			planeHit = rayA.GetPoint(distance-planePickUpOffset);
		Vector3 allNewPos = planeHit + new Vector3(itemOffset.x,itemCenterOffset.y,itemOffset.z);
		if(Application.platform == RuntimePlatform.IPhonePlayer || StaticController.iPhoneCheck) {
			ShopItem newItem = currentItem.transform.GetComponent("ShopItem") as ShopItem;
			float mySize = (newItem.itemRenderer.bounds.size.z + newItem.itemRenderer.bounds.size.y/2 + newItem.itemRenderer.bounds.size.x/2);
			float myFixed = Mathf.Clamp(1.0f/mySize/4,0.1f, 0.4f) * 0.75f;
			allNewPos = planeHit + new Vector3(itemOffset.x,itemCenterOffset.y,0) + new Vector3(0,0,myFixed);
			}
		currentItem.position = allNewPos;

		// Dragging a ware keeps the scanner animation running, starting it again whenever the
		// previous run has ended.
		if(currentItem.CompareTag("ShopItem")) {
			Scanner script = scanEffect.GetComponent("Scanner") as Scanner;
			if(!script.isAnimating)
				StartCoroutine(script.Anim());
		}
	}
	
	/// <summary>
	/// At zoom 0 only the customer and the lever (object named spakbulle) react, and an iPhone tap
	/// below half screen height zooms in. Zoomed, the desk can be picked from and dragged. On
	/// non-iPhone builds the pick/drag block runs at every zoom level. Raycasts start at the camera
	/// position along the pointer ray.
	/// </summary>
	public override void Update() {
		if(activateCounter)
			UpdateCounter();
		UpdateLeverGlow();
		Ray ray = Camera.main.ScreenPointToRay (StaticController.InputMousePosition ());
		if(zoomLevel==0) {
			if(Input.GetMouseButtonDown (0) && !SceneController.instance.ignoringRaycast && roundStarted) {
				if(StaticController.iPhoneCheck) {
					if(StaticController.InputMousePosition().y < Screen.height*0.5f)
						Zoom(1);	
				}
				if (Physics.Raycast (Camera.main.transform.position, ray.direction, out hit)) {
					if(hit.transform.CompareTag("ShopNPC") || hit.transform.name == "Shop_DialogueBox(Clone)")
						ClickCustomer();
					else if(!hit.transform.CompareTag("ShopCreator")) {
						if(hit.transform.name == "spakbulle" && showLeverHelp && !showResults && mistakes < 3)
							PullLever(false);
					}
				}
			}
		}
		else {
			ZoomPan();
			if(Input.GetMouseButtonDown (0) && !SceneController.instance.ignoringRaycast && !gotItem && roundStarted) {
				if (Physics.Raycast (Camera.main.transform.position, ray.direction, out hit)) {
					if(hit.transform.CompareTag("ShopItem") || hit.transform.CompareTag("ShopCoin"))
						ClickItem(hit);
					else if(hit.transform.CompareTag("ShopCreator"))
						ClickCreator(hit);
				}
			}
			else if(Input.GetMouseButtonUp (0) && gotItem)
				DropItem();
			if(gotItem)
				HoldingItem();
		}
		if(!StaticController.iPhoneCheck) {
			if(Input.GetMouseButtonDown (0) && !SceneController.instance.ignoringRaycast && !gotItem && roundStarted) {
				if (Physics.Raycast (Camera.main.transform.position, ray.direction, out hit)) {
					if(hit.transform.CompareTag("ShopItem") || hit.transform.CompareTag("ShopCoin"))
						ClickItem(hit);
					else if(hit.transform.CompareTag("ShopCreator"))
						ClickCreator(hit);
				}
			}
			else if(Input.GetMouseButtonUp (0) && gotItem)
				DropItem();
			if(gotItem)
				HoldingItem();
		}
		
		// tutorial
		if(roundStarted && customerScript != null && !SceneController.instance.tutorialUserCanceled
			&& StaticController.tutorialStage == TutorialStage.ClickToHear && !customerScript.talking
			&& !SceneController.instance.displayGameTutorial)
			SceneController.instance.ShowTutorialMessage(StaticController.tutorialStage);
		
		DebugInput();
	}
	
	/// <summary>
	/// With debug enabled, the k key passes the current round without checks.
	/// </summary>
	public virtual void DebugInput() {
		if(StaticController.instance && StaticController.instance.debug && Input.GetKeyDown("k") && roundStarted)
			PullLever(true);	
	}
	
	
	/// <summary>
	/// myDeltaTime is read once, so each frame moves the rect by the same fraction. The grow phase
	/// aims at yMin 95 to pass its exit test of 96, and the shrink phase aims at 105 to pass 104;
	/// Lerp only approaches its target, so without these overshoots a phase would never end.
	/// </summary>
	public virtual IEnumerator JiggleLever() {
		bool loop = true;
		float myDeltaTime = Time.deltaTime;
		jiggleLeverRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())-136,104,128,128);
		while(loop) {
			while(jiggleLeverRect.yMin > 96) {
				jiggleLeverRect.xMin = Mathf.Lerp(jiggleLeverRect.xMin, StaticController.Unscale(StaticController.ScreenWidth())-145, myDeltaTime * 4);
				jiggleLeverRect.xMax = Mathf.Lerp(jiggleLeverRect.xMax, StaticController.Unscale(StaticController.ScreenWidth()), myDeltaTime * 4);
				jiggleLeverRect.yMin = Mathf.Lerp(jiggleLeverRect.yMin, 96-1, myDeltaTime * 4);
				jiggleLeverRect.yMax = Mathf.Lerp(jiggleLeverRect.yMax, 241, myDeltaTime * 4);
				yield return null;
			}
			while(jiggleLeverRect.yMin < 104) {
				jiggleLeverRect.xMin = Mathf.Lerp(jiggleLeverRect.xMin, StaticController.Unscale(StaticController.ScreenWidth())-135, myDeltaTime * 4);
				jiggleLeverRect.xMax = Mathf.Lerp(jiggleLeverRect.xMax, StaticController.Unscale(StaticController.ScreenWidth())-8, myDeltaTime * 4);
				jiggleLeverRect.yMin = Mathf.Lerp(jiggleLeverRect.yMin, 104+1, myDeltaTime * 4);
				jiggleLeverRect.yMax = Mathf.Lerp(jiggleLeverRect.yMax, 241-8, myDeltaTime * 4);
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// The counter, lever button and dialogue panel appear only when zoomed. The lever button
	/// accepts clicks only when lit, before results are shown and with fewer than three mistakes.
	/// The hint arrow is drawn at any zoom level.
	/// </summary>
	public override void AdditionalGUI() {	
		if(zoomLevel > 0) {
			Rect btnrec = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2-96, StaticController.Unscale(StaticController.ScreenHeight())-160, 192, 192);
			if(GUI.Button(btnrec, "", GUI.skin.GetStyle("zoomOutButton")) && !StaticController.WindowOverlap())
				Zoom(0);
			// counter
			GUI.Label(new Rect(StaticController.Unscale(StaticController.ScreenWidth())-148-128,64,160,128), counterGUITexture);
			GUI.Label(new Rect(StaticController.Unscale(StaticController.ScreenWidth())-148-128,108,160,32), currentMoney.ToString(), GUI.skin.GetStyle("whiteRadioland"));
			// lever
			Rect pullrec = new Rect(StaticController.Unscale(StaticController.ScreenWidth())-136,104,128,128);
			if(showLeverHelp) {
				if(GUI.Button(jiggleLeverRect, string.Empty, GUI.skin.GetStyle("leverLitButton")) && !showResults && mistakes < 3) {
					Zoom(0);
					PullLever(false);
				}
			}
			else
				GUI.Label(pullrec, "", GUI.skin.GetStyle("leverDarkButton"));
			// dialog
			string[] lines = dialogueText.Split("\n"[0]);
			string myText = null;
			for(int i=1; i<lines.Length;i++)	 {
				myText += lines[i];
				if(i<lines.Length-1)
					myText += "\n";
			}
			Rect myRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2-350,0,350,120);
			GUI.DrawTexture(myRect, dialogueTexture);
			if(GUI.Button(myRect, myText, GUI.skin.GetStyle("empty")))
				ClickCustomer();
		}
		// When the held object is outside its target field (shop field for wares, customer field
		// for coins, with a -0.5 margin), an arrow is drawn from the object toward the bottom
		// centre of that field's collider.
		if(gotItem) {
			Transform field = null;
			ShopItem itemLocal = null;
			if(currentItem.CompareTag("ShopItem")) {
				field = shopField.transform;
				itemLocal = currentItem.transform.GetComponent("ShopItem") as ShopItem;
			}
			else if(currentItem.CompareTag("ShopCoin")) {
				field = customerField.transform;
				itemLocal = currentItem.transform.GetComponent("ShopItem") as ShopItem;
			}
			if(!itemLocal.XZCollisionWithRenderer(field.gameObject, -0.5f)) {
				float centerPos = field.GetComponent<Collider>().bounds.center.x;
				float bottomPos = field.GetComponent<Collider>().bounds.min.y;
				Vector3 findPos = new Vector3(centerPos, bottomPos, field.GetComponent<Collider>().bounds.center.z);
				Vector3 findPos2 = Camera.main.WorldToScreenPoint(findPos);
				Vector3 findPos3 = Camera.main.WorldToScreenPoint(itemLocal.itemRenderer.bounds.center);
				float x3 = findPos3.x;
				// WorldToScreenPoint counts y upward while GUI counts it downward, so y values are
				// flipped against screen height before distances and angles.
				float y3 = StaticController.ScreenHeight()-findPos3.y;
				float dist = Vector2.Distance(new Vector2(findPos2.x, StaticController.ScreenHeight()-findPos2.y), new Vector2(x3,y3));
				float howBig = 20 + ((dist / 1000) * 100);
				float angle = Mathf.Atan2((StaticController.ScreenHeight()-findPos2.y)-y3, findPos2.x-x3)*180/Mathf.PI;
				float arrowX = x3;
				float arrowY = y3 + StaticController.LetterBoxHeightDiff();
				float fixedScale = StaticController.ScreenHeight()/768.0f;
				Matrix4x4 previousMatrix = StaticController.instance.GetGUIMatrix();
				Vector3 previousOffset = previousMatrix.GetColumn(3);
				// The GUI matrix is rotated around the object's screen point, keeps the existing
				// GUI offset and scales against a 768-pixel height. The arrow starts half the
				// distance out, and the previous matrix is restored afterwards.
				GUI.matrix = Matrix4x4.TRS(new Vector3(arrowX,arrowY,0) + previousOffset, Quaternion.Euler(0,0,angle), new Vector3(fixedScale, fixedScale, 1.0f));
				if(zoomLevel > 0)
					GUI.DrawTexture(new Rect(dist / 2.0f,0,128,64), arrowTexture);
				else
					GUI.DrawTexture(new Rect(dist / 2.0f,0,64,32), arrowTexture);
				GUI.matrix = previousMatrix;
			}
		}
	}
	
	/// <summary>
	/// Expands each want into its ShopCreator item's clone name, repeated want-amount times, and
	/// removes exact pairs with placed non-change wares. Each remaining "any" want then takes one
	/// leftover placed ware. Example: wants 2 apples plus 1 any, placed apple, apple, pear: two
	/// exact pairs, then any takes the pear, giving true. Success needs both lists empty.
	/// </summary>
	public virtual bool CompareWithWantedItems() {
		ShopItem script = null;
		ShopCreator script2 = null;
		List<string> wantsList = null;
		wantsList = new List<string>();
		List<string> placedList = null;
		placedList = new List<string>();
		GameObject[] DeskItems = null; 
		DeskItems = GameObject.FindGameObjectsWithTag("ShopItem");
		for(int i = 0; i < customerScript.wants.Count; i++) {
			ShopItemContainer itm = customerScript.wants[i];
			script2 = itm.m_item.GetComponent("ShopCreator") as ShopCreator;
			for(int j=0; j < itm.m_itemWantAmount; j++)
				wantsList.Add(script2.item.name+"(Clone)");
		}
		foreach(GameObject c in DeskItems) {
			script = c.GetComponent("ShopItem") as ShopItem;
			if(script.placedCorrectly && !script.isChange)
				placedList.Add(c.name);
		}
		for(int i=0; i<wantsList.Count;i++) {
			for(int j=0; j<placedList.Count;j++) {
				if(wantsList[i]==placedList[j]) {
					// Removes matching values, which are equal strings; i-- together with break
					// retries the element that moved into index i.
					wantsList.Remove(wantsList[i]);
					placedList.Remove(placedList[j]);
					i--;
					break;
				}
			}
		}
		// any
		for(int i=0; i<wantsList.Count; i++) {
			if(wantsList[i] == ShopList.instance.anyItem.name+"(Clone)" && placedList.Count > 0) {
				wantsList.Remove(wantsList[i]);
				placedList.Remove(placedList[0]);
				i--;
			}
		}
		if(wantsList.Count == 0 && placedList.Count == 0)
			return true;
		else {
			// Leftovers on both sides mean wrong kinds of wares; leftovers on one side mean a
			// wrong amount.
			if(wantsList.Count > 0 && placedList.Count > 0)
				AudioController.instance.AddErrorFeedback("register_wrong_sort_wares");
			else if(wantsList.Count > 0)
				AudioController.instance.AddErrorFeedback("register_wrong_amount_wares");
			else if(placedList.Count > 0)
				AudioController.instance.AddErrorFeedback("register_wrong_amount_wares");
			return false;
		}
	}
	
	/// <summary>
	/// needed sums all correctly placed wares, change items included; gotten sums placed coins plus
	/// checkValue. Other modes pass when the two are equal, for example 3 + 4 against coins 5 + 2.
	/// TenFriends also requires gotten to equal pairTotalValue times multiplier. Each failure adds
	/// one feedback clip, and a TenFriends mismatch with more than two placed wares adds none.
	/// </summary>
	public virtual bool CompareValue() {
		int needed = 0;
		int gotten = 0;
		ShopItem sItem = null;
		int changeCounter;
		bool changeNeeded = false;
		int placedItemsCounter = 0;
		GameObject[] deskItems = null;
		deskItems = GameObject.FindGameObjectsWithTag("ShopItem");
		foreach(GameObject c in deskItems) {
			sItem = c.GetComponent("ShopItem") as ShopItem;
			if(sItem.placedCorrectly) {
				placedItemsCounter++;
				needed += sItem.itemValue;
				if(sItem.isChange)
					changeNeeded = true;
			}
		}
		GameObject[] deskCoins = null; 
		deskCoins = GameObject.FindGameObjectsWithTag("ShopCoin");
		foreach(GameObject c in deskCoins) {
			sItem = c.GetComponent("ShopItem") as ShopItem;
			if(sItem.placedCorrectly)
				gotten += sItem.itemValue;
		}
		gotten += checkValue;
		
		if(miniGameMode == MiniGameMode.TenFriends && gotten == 0) 
			AudioController.instance.AddErrorFeedback("register_no_money");
		else if(miniGameMode == MiniGameMode.TenFriends && customerScript.pairTotalValue*customerScript.multiplier != gotten)
			AudioController.instance.AddErrorFeedback("register_less_money");
		else if(miniGameMode == MiniGameMode.TenFriends && gotten > 0 && gotten != needed) {
			if(placedItemsCounter == 2) 
				AudioController.instance.AddErrorFeedback("register_wrong_sort_wares");
			else if(placedItemsCounter < 2)
				AudioController.instance.AddErrorFeedback("register_wrong_amount_wares");
		}
		else if(gotten == needed) 
			return true;
		else if(gotten == 0) 
			AudioController.instance.AddErrorFeedback("register_no_money");
		else if(!changeNeeded && miniGameMode == MiniGameMode.Subtraction) 
			AudioController.instance.AddErrorFeedback("register_no_change");
		else if(gotten > needed && miniGameMode != MiniGameMode.TenFriends)
			AudioController.instance.AddErrorFeedback("register_much_money");
		else if(gotten < needed && miniGameMode != MiniGameMode.TenFriends)
			AudioController.instance.AddErrorFeedback("register_less_money");
		return false;
	}
	
	/// <summary>
	/// Ignored while this object's AudioSource is already playing, so clips never cut each other
	/// off.
	/// </summary>
	public virtual void PlaySound(AudioClip sound) {
		if(GetComponent<AudioSource>().isPlaying)
			return;
		GetComponent<AudioSource>().clip = sound;
		GetComponent<AudioSource>().Play();
	}
}
