using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DigController : MonoBehaviour {

	//Master function to send DigQuest events to AppsFlyer. Should be called function with level is just achieved, this might be through the game or through server loading
	public virtual void TrackingOnLevelCompleted(int level, float score) {
		
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add (AFInAppEvents.LEVEL, level.ToString());
		// "F2" formats with the current culture: 0.8 gives "0.80", and some cultures write a comma
		// instead.
		dictionary.Add (AFInAppEvents.SCORE, score.ToString("F2"));
		
		// The event name carries the level, so level 12 sends "af_level_achieved_12".
		StaticController.instance.TrackRichEvent ("af_level_achieved_" + level.ToString(), dictionary);
		Debug.Log ("DigQuest " + level + " first complete! (" + score + ") Send event");
	}
	
	public virtual void SetupNumbers(DigNodeContent content) {
		int i, j, n, num, m;

		num = content.m_start;
		n = content.m_amount;
		m = content.m_numbers[Random.Range(0, content.m_numbers.Length)];
		
		//Setup the list of multipliers that we are using (i.e 3 will be 0-20, 4 will be 0-24 etc);
		multipliers = new int[n]; 
		for (i = 0; i < n; i++) {  
			// Each entry is a consecutive factor times m; num 3, n 5, m 4 gives 12, 16, 20, 24,
			// 28.
			multipliers[i] = (i+num)*m;
		}
		// The correct answer is always the first entry, before the pool is filled.
		numberList.Clear();
		int nrIndex = Random.Range(0,multipliers.Length);
		int answer = multipliers[nrIndex];
		// Outside Multi mode the pair shown is product and m, and the answer is the factor. In
		// Multi mode the pair shown is factor and m, and the answer is the product. Picking 20
		// with m 4 gives "20","4" → 5, or "5","4" → 20.
		correctAnswer = (digCountMode != DigCountMode.Multi) ? answer / m : answer;
		answer = (digCountMode != DigCountMode.Multi) ? answer : correctAnswer / m;
		
		int dividor = m;
		numberText[0] = answer.ToString();;
		numberText[1] = dividor.ToString();

		//Using the list of available multipliers we find the correct answer for this round
		numberList.Add(correctAnswer);
		
		// Fills exactly spawns.Count entries, since SwitchPlaces reads numberList by spawn index.
		while (numberList.Count<spawns.Count) {
			// Unity's integer Random.Range excludes the upper bound, so draws lie from num to
			// num+n-1, times m in Multi mode.
			int val = (digCountMode != DigCountMode.Multi) ? Random.Range (num,num+n) : Random.Range(num,num+n) * m;
			
			if(!numberList.Contains(val)){
				numberList.Add(val);	
			}
			else{
				// Only n distinct values exist, so once n are taken every draw is a repeat. From
				// then on filler values that differ from correctAnswer are added, and these may
				// repeat each other.
				if(numberList.Count>=n){
					int key;
					while(true){
						// With the bound excluded, the key lies from num*m up to (num+n-1)*m - 1.
						key = Random.Range (num*m, (num+n-1)*m);
						if(key!=correctAnswer){ break; }	
					}
					numberList.Add(key);
					
				}
			}
		}
		
	}
	
	
	//Shuffle the numbers and respawn the hamsters at random spots
	public virtual IEnumerator SwitchPlaces (float wait){
		//wait for hamsters to jump out
		yield return new WaitForSeconds(wait);
		
		// Runs until stopped from outside; CorrectHit stops it by name.
		while(true) {
			//Make hamsters jump back down
			for(var i=0;i<hamsters.Count;i++){
				var hamsterScript = hamsters[i].GetComponent("DigHamster") as DigHamster;
				hamsterScript.Leave();
			}
			
			//Empty the list of hamsters we have
			hamsters.Clear();
			
			//wait for hamsters to jump
			yield return new WaitForSeconds(1.0f);
			
			//Shuffle list so we get unpredictable results
			ShuffleNumberList(numberList);
			
			//Go through all the numbers in the pool and assign them random spawn locations
			for (var i = 0; i < spawns.Count; i++) {
				// Staggers each spawn by up to 0.1 s.
				yield return new WaitForSeconds(Random.Range(0.0f, 0.1f));
				Transform myNewHamster = SpawnHamster(numberList[i]);
				// SpawnHamster returns null when no free spawn with a block is left.
				if (myNewHamster) hamsters.Add(myNewHamster);		
			}
			yield return new WaitForSeconds(2.0f);
		}
	}
		
	//Spawn hamster
	public virtual Transform SpawnHamster(int nr) {		
		
		//Put the available spawns into a random list
		List<int> availableSpawns = new List<int>();
		
		for (var s = 0;s<spawns.Count;s++) {
			if (!spawns[s].m_busy) availableSpawns.Add(s);
		}
		ShuffleNumberList(availableSpawns);
		Transform myNewHamster = null;
		
		//Go through the available spawns and spawn a hamster for the first without the busy flag
		for (var i = 0; i < availableSpawns.Count; i++) {
			var theSpawn = availableSpawns[i];
			if(!spawns[theSpawn].m_busy && spawns[theSpawn].m_block != null){
				// The hamster starts an eighth of a block below the block's position.
				myNewHamster  = Instantiate(hamsterPrefab, spawns[theSpawn].m_block.position + new Vector3(0,-blockSize.y/8,0), Quaternion.identity);
				// Marked busy so later spawns in the same pass skip this spot.
				spawns[theSpawn].m_busy = true;
				// Relies on the hole keeping Unity's default "(Clone)" instance name.
				spawns[theSpawn].m_block.Find("DigHole(Clone)").GetComponentInChildren<Renderer>().enabled = true;
				var hamsterScript = myNewHamster.GetComponent("DigHamster") as DigHamster;
				hamsterScript.spawnPos = theSpawn;
				hamsterScript.numberValue = nr;
				hamsterScript.autoReturn = false;
				break;
			}
		}
		
		return myNewHamster;
	}

	
	//When a hamster is clicked we come here
	public virtual void GotHamsterHit (DigHamster hamsterScript) {
		//Can't hit a hamster that's moving or has been hit
		if (hamsterScript.moving || hamsterScript.wasHit || !hamstersReady) return;
		
		// Counted before the mode check, so every accepted hit, right or wrong, adds an attempt.
		missionAttempts++;
		var hitVal = hamsterScript.Hit();
		switch(gameMode){
			case DigGameMode.Normal:
			case DigGameMode.Mission:
			case DigGameMode.Practice:
				if(hitVal == correctAnswer){
					hamsterScript.correctOne = true;
					StartCoroutine(hamsterScript.Die(0.15f));
					CorrectHit();
				}else{
					StartCoroutine(hamsterScript.Mock(0.15f, false));
					WrongHit();
				}
				break;
			
		}
		
		
	}
	
	//This is called when the player hits the correct answer
	public virtual void CorrectHit() {

		// Hits after the array is full are ignored, keeping the index in range.
		if(hamstersHit >= correctHit.Length){return;}

		//Register in the hit array, that the player hit the right hamster for this hitpoint
		correctHit[hamstersHit] = true;
		
		missionCorrects++;
		
		//Increment hamsters hit to indicate which part of the level the player is at (see hitDisplay stuff in AdjustGUI)
		hamstersHit++;
		
		// StopCoroutine by name only stops coroutines that were started with the same string.
		StopCoroutine("SwitchPlaces");
		
		hamsterCurrentOffset = 0.5f;
		hamsterHappyOffset = 0.75f;
		
		answeredCorrectly = true;
		
		PlayRegularAudio("Right", false, 0.2f);
		
		if (StaticController.tutorialStage == TutorialStage.None || StaticController.tutorialStage == TutorialStage.Quest1) {
			if (previousGUIState != DigGUIState.Practice) NextTutorialStage(TutorialStage.MoveTo, true);
		}
		
		// NewBatch is stopped before it is restarted below, so only one runs at a time.
		StopCoroutine("NewBatch");
		for (var i=0;i<hamsters.Count;i++){
			var hamsterScript = hamsters[i].GetComponent("DigHamster") as DigHamster;
			hamsterScript.numberValue = -1;
		}
		
		//if the player has 5 hits at this point, it's the end of the round
		if(hamstersHit>roundsPerLevel-1){
			EndOfRound();
		}
		else{
			
			//There aren't enough correct answers, new batch of numbers required
			StartCoroutine("NewBatch");
		}
		
	}
	

	//Hit the wrong hamster
	public virtual void WrongHit () {
		
		//reset combo streak
		comboStreak = 0;
		
		//Register in the Hit array that this hit was a wrong hit
		correctHit[hamstersHit] = false;
				
		//Increment hamsters hit to indicate which part of the level the player is at (see hitDisplay stuff in AdjustGUI)
		hamstersHit++;
		//Play sad sound
		PlayRegularAudio("Wrong", false);
		hamsterCurrentOffset = 0.5f;
		hamsterSadOffset = 0.75f;
		//if the player has 5 hits at this point, it's the end of the round
		if(hamstersHit>roundsPerLevel-1){
			EndOfRound();
		}
	}
	
	//End of the round, 5 hits have been made, did we get more than half right?
	public virtual void EndOfRound () {
		//Count the correct hits at this stage
		float correctHits = 0;
		
		for(var i=0;i<correctHit.Length;i++){
			if(correctHit[i]){
				correctHits++;
			}
		}
		
		ServerZenUpload ();
		
		//Calculate the percentage to get overall score
		var score = correctHits/roundsPerLevel;
		
		if (score > 0.5f) {
			//We got more than half correct, move to the next level
			if (level == 0) digMaterial = DigMaterial.Dirt;
			level++;
			
			StartCoroutine("NewRound");
		} else {

			//This function is called after the last animation to clear the gui hamster hits
			comboStreak=1;
			// hamstersHit is zeroed after 1 s, so the hit display still shows the failed round
			// meanwhile.
			StartCoroutine(ResetGuiHamsters(1.0f));
			gui_objects.Clear();
			
			//Clear the numbers of the hamsters on the screen
			for(var i=0;i<hamsters.Count;i++){
				var hamsterScript = hamsters[i].GetComponent("DigHamster") as DigHamster;
				hamsterScript.numberValue = -1;
			}
		
			//New batch starts immediately
			StartCoroutine("NewBatch");
		}
	}
	
	public virtual IEnumerator ResetGuiHamsters (float delay) {
		yield return new WaitForSeconds(delay);
		hamstersHit = 0;
	}
	
	
	//Hamster dressing up
	
	public virtual void ClearAccessories (Transform trans, string theType) {
		var childCount = trans.childCount;
		Transform aChild = null;
		
		//first pass
		for (var i = childCount - 1; i >= 0; i--) {
			aChild = (trans.GetChild(i) as Transform);
			
			//stop it from looking inside itself by passing the child aChild
			ClearAccessories(aChild, theType);
			// And then you can check the tag of the child and destroy it
			if (aChild.CompareTag(theType)) {
				// Destroy only takes effect at the end of the frame. Detaching first takes the
				// child out of the hierarchy immediately, so childCount and Find stop seeing it.
				aChild.parent = null; 
				Destroy(aChild.gameObject);
			}
		}
	}
	
	public virtual IEnumerator CreateAccessory (Transform trans, HamsterItem item, string type, float xRot) {
		Transform targetParent = trans.Find("Hamster/pelvis/neck/head");
		
		Instantiate(smokeEffect, trans.position+new Vector3(0,0.7f,0), Quaternion.identity);
		
		Animation anim = trans.GetComponentInChildren(typeof(Animation)) as Animation; 
		anim.Stop();
		
		// The accessory is placed from the head's transform as it stands after this frame ends,
		// not as it was when the animation was stopped.
		yield return new WaitForEndOfFrame();
			
		if (targetParent) {
			//Make a new accessory
			Transform acc = Instantiate(item.m_model.transform, targetParent.position, Quaternion.identity);
			acc.parent = targetParent;
			acc.rotation = acc.rotation * Quaternion.Euler(xRot,0,0);
			// ClearAccessories matches on this tag. Unity throws if the tag is not defined in the
			// project.
			acc.tag = type;
			// Parenting keeps world scale by changing localScale. Resetting it makes the accessory
			// take on the head's scale.
			acc.localScale = new Vector3(1,1,1);
			if (type == "AccessoryHead") ChangeTex(acc, item.m_texture);
		}
	}
		
	public virtual void ChangeTex (Transform trans, Texture tex) {
		
			
			// This head model keeps its own texture.
			if (trans.name == "head_willhelmtell(Clone)") return;					
			
            if (trans.GetComponent<Renderer>())
            {
                // Renderer.material gives this renderer its own material copy, so other objects
                // sharing the material keep their texture.
                Material material = trans.GetComponent<Renderer>().material;
                material.mainTexture = tex;
            } else
            {
                return;
            }            
            
		
	}
	
	public virtual void ChangeBody (Transform trans, Texture tex) {
		
        Instantiate (smokeEffect, trans.position + new Vector3(0, 0.7f, 0), Quaternion.identity);
		var b = trans.Find("Hamster/hamster");
		Material hamsterMaterial = b.GetComponent<Renderer>().material;
		hamsterMaterial.mainTexture = tex;
	}
	
	public virtual void DressTheHamster (Transform trans, float xRot) {
		
		ChangeBody(trans, currentBody.m_texture);
		// Old accessories are removed now. The new ones are created a frame later by the
		// coroutines, so this clear cannot catch them.
		ClearAccessories(trans, "AccessoryHead");
		ClearAccessories(trans, "AccessoryFace");
		
		StartCoroutine(CreateAccessory(trans, currentHead, "AccessoryHead", xRot));
		StartCoroutine(CreateAccessory(trans, currentFace, "AccessoryFace", xRot));
		
	}

	//Handle purchase
	public virtual void BuyItem (List<HamsterItem> list, int nr) {
		
		if (StaticController.tutorialStage == TutorialStage.Reward ) {
			// Advances from Reward to the next stage value.
			NextTutorialStage( StaticController.tutorialStage + 1, true );
		}
		
		// Only one item per list stays equipped.
		foreach(HamsterItem i in list) i.m_equiped = false;
		
		list[nr].m_purchased = true;
		list[nr].m_equiped = true;
		
		SaveItem(list[nr],false);
		
		// The price is deducted by passing it negated.
		GameDataManager.ModZen(-list[nr].m_price);

		 
		showShopSelection = false;
		currentItemClicked = -1;
		
	}
	
	public virtual void SaveItem (HamsterItem item, bool equipped ) {
		GameDataManager.DigRewardUpdate(item.m_id, currentBody.m_id, currentFace.m_id, currentHead.m_id);
		PlayerPrefsHandle.SaveDigItem(StaticController.instance.GetPlayerID(), item);
	}
	
	public virtual void ClearItems () {
		
		foreach(HamsterItem item in faceList) item.m_purchased = false;
		
		foreach(HamsterItem item in bodyList) item.m_purchased = false;
		
		foreach(HamsterItem item in headList) item.m_purchased = false;
		
		currentBody = FindItemByID(bodyList, 2);
		currentFace = FindItemByID(faceList, 1);
		currentHead = FindItemByID(headList, 0);
		
	}
	
	public virtual void LoadGameData(Dictionary<string, object> save) {
		
		Debug.Log(StaticController.SerializeJSON(save) as string);
		
		// Load Progression
		if (save.ContainsKey(SaveStrings.progression.ToString())) {
			var progressionData = save[SaveStrings.progression.ToString()] as Dictionary<string, object>;
			
			//Load data from the progression dictionary
			var server_clearedList = (string)progressionData[SaveStrings.questString.ToString()];
			string curQuestLoaded = null;
			if ( progressionData.ContainsKey( SaveStrings.questCurrent.ToString())) {
				curQuestLoaded = progressionData[SaveStrings.questCurrent.ToString()].ToString();
			} else {
				Debug.Log("No current quest key in dict");
			}

			int curQuestIdLoaded = 0;
			// Without a quest key, curQuestLoaded stays null, TryParse fails and the current quest
			// is kept.
			if ( int.TryParse(curQuestLoaded, out curQuestIdLoaded) && curQuestIdLoaded > -1) {
				currentProgItem = GetProgressionItemByID( curQuestIdLoaded );
				prevProgItem = currentProgItem;
			}

			// Cleared ids are ';'-separated: "3;7;" marks ids 3 and 7 and skips the trailing empty
			// entry. Flags are only set here, never cleared.
			var server_list = server_clearedList.Split(';');
			for (var i = 0; i < server_list.Length; i++) {
				if(server_list[i] == string.Empty) {continue;}
				for ( var j = 0; j < progressionItems.Count; j++ )
					if ( progressionItems[j].m_id == System.Convert.ToInt32( server_list[i] ))
						progressionItems[j].m_cleared = true;
			}
			// Statuses are updated only after all cleared flags are in place.
			for ( var j = 0; j < progressionItems.Count; j++ ) {
			  	progressionItems[j].UpdateStatus();
			} 

			SaveProgressionItems();
		}

		// Load tutorial
		if (save.ContainsKey(SaveStrings.tutorialStage.ToString())) {
			int tmp = 0;
			if (int.TryParse(save[SaveStrings.tutorialStage.ToString()].ToString(), out tmp)) {
				StaticController.tutorialStage = (TutorialStage)tmp;
				// Inactive is kept as the stage but not re-entered.
				if (StaticController.tutorialStage != TutorialStage.Inactive) NextTutorialStage(StaticController.tutorialStage, false );
			}
		}

		// Load rewards
		if (save.ContainsKey(SaveStrings.rewards.ToString())) {
			var rewardData =  save[SaveStrings.rewards.ToString()] as Dictionary<string, object>;
			
			string pItems;
			string[] purchases;
			HamsterItem theItem;
			
			// Give the stuffs
			if(rewardData.ContainsKey(SaveStrings.purchased.ToString())){
				var tmp  = rewardData[SaveStrings.purchased.ToString()] as string;
				pItems = (string)tmp;
				if(pItems.Length > 0){
					purchases = pItems.Split(';');
					
					for (var i=0; i < purchases.Length; ++i) {
						if(purchases[i] == string.Empty) {continue;}
						// Ids are looked up in face, body, head order, so an id found in more than
						// one list resolves to the first match.
						theItem = FindItemByID(faceList, System.Convert.ToInt32(purchases[i].ToString()) );
						if (theItem == null) theItem = FindItemByID(bodyList, System.Convert.ToInt32(purchases[i].ToString()) );
						if (theItem == null) theItem = FindItemByID(headList, System.Convert.ToInt32(purchases[i].ToString()) );
						
						if(theItem!=null){
							theItem.m_purchased = true;
							PlayerPrefsHandle.SaveDigItem(StaticController.instance.GetPlayerID(), theItem);
						}
					}
				}
			}
			
			//Equip the active items
			var bodyId = 2;
			var faceId = 1;
			var headId = 0;
			
			if (rewardData.ContainsKey(SaveStrings.equippedBody.ToString()) &&
			    int.TryParse(rewardData[SaveStrings.equippedBody.ToString()].ToString(), out bodyId) &&
			    int.TryParse(rewardData[SaveStrings.equippedFace.ToString()].ToString(), out faceId)) {
				int.TryParse(rewardData[SaveStrings.equippedHead.ToString()].ToString(), out headId);
			}
				
			currentBody = FindItemByID(bodyList, bodyId);
			currentFace = FindItemByID(faceList, faceId);
			currentHead = FindItemByID(headList, headId);
				
			PlayerPrefsHandle.SaveDigHamsterSetup( StaticController.instance.GetPlayerID(), currentBody.m_id, currentFace.m_id, currentHead.m_id);
			DressTheHamster(dressHamster, -20);
		}
		
	}
	
	// Load Save stuff when someone logs in
	// This does not include Text or Numbers
	public virtual void LoadLocalData() {
		// merge for all accounts
		PlayerPrefsHandle.MergeSavedDigData();

		LoadItems();
		LoadProgression();
	}
	
	//Load ze items
	public virtual void LoadItems () {
		
		// Purchases are reset first, so only ids in the stored string end up purchased.
		ClearItems();
		
		string purchases = PlayerPrefsHandle.LoadDigItems(StaticController.instance.GetPlayerID());
		if (purchases.Length > 0) {
			var data = purchases.Split(';');
			for (var i=0; i < data.Length; ++i) {
				if(data[i] == string.Empty) {continue;}
				var item = FindItemByID( faceList,  System.Convert.ToInt32(data[i] ) );
				if(item==null)item = FindItemByID( bodyList,  System.Convert.ToInt32(data[i] ) );
				if(item==null)item = FindItemByID( headList,  System.Convert.ToInt32(data[i] ) );
				
				if(item != null){
					item.m_purchased = true;
				}
			}
		}
		
		currentBody = FindItemByID(bodyList, PlayerPrefsHandle.LoadDigHamsterSetup(StaticController.instance.GetPlayerID(), PrefKeyDig.HamsterSetupBody.ToString(), 2));
		currentFace = FindItemByID(faceList, PlayerPrefsHandle.LoadDigHamsterSetup(StaticController.instance.GetPlayerID(), PrefKeyDig.HamsterSetupFace.ToString(), 1));
		currentHead = FindItemByID(headList, PlayerPrefsHandle.LoadDigHamsterSetup(StaticController.instance.GetPlayerID(), PrefKeyDig.HamsterSetupHead.ToString(), 0));
		
	}
	
	//Load progression to determine what we currently are presenting to the player
	public virtual void LoadProgression () {
		
		for(var i=0;i<progressionItems.Count;i++){
			progressionItems[i].Init(this);
			// Cleared flags are rebuilt from storage; Init runs on every item first.
			progressionItems[i].m_cleared = false;
		}

		//Sort them so they are in a sane order
		progressionItems.Sort(SortProgressionByY);

		StaticController.tutorialStage = TutorialStage.Interact;
		// Needs at least one item. After the sort, the last item is the default quest and is
		// marked cleared and available.
		currentProgItem = progressionItems[progressionItems.Count-1];
		prevProgItem = progressionItems[progressionItems.Count-1];
		prevProgItem.m_cleared = true;
		prevProgItem.m_available = 1;

		var prog = PlayerPrefsHandle.LoadDigProgression( StaticController.instance.GetPlayerID(), progressionItems);
		// -1 means no stored quest, so the default is kept.
		if (prog > -1) {
			currentProgItem = GetProgressionItemByID( prog );
			prevProgItem = currentProgItem;
		}

		// reset the tutorial count if new player does not have a stage stored
		StaticController.tutorialStage = (TutorialStage)PlayerPrefsHandle.LoadDigTutorialStage( StaticController.instance.GetPlayerID() );
		NextTutorialStage(StaticController.tutorialStage, false);
		
		UpdateProgressionItems(false, -1);
	}
	
	//Find item by ID within the list of items.
	public virtual HamsterItem FindItemByID(List<HamsterItem> list, int id) {
		for (var item = 0; item < list.Count; item++)
			if (list[item].m_id == id)
				return list[item];
		
		return null;
	}

	public virtual IEnumerator SpinDepthMeter () {
		depthMeterSpinning = true;
		float speed = 20.0f;
		float xChange = 1*speed;
		float wChange = -2*speed;
		float startX = depthMeterRect.x;
		float startW = depthMeterRect.width;
		int turns = 0;
		
		depthMeterText = "";
		
		while(true){
			// x moves by half of what the width loses, so the rect's centre (x + width/2) stays
			// fixed while it spins.
			depthMeterRect.x += xChange;
			depthMeterRect.width += wChange;
			
			if(depthMeterRect.width < -startW){
				xChange = -1*speed;
				wChange = 2*speed;	
				turns++;
				// Each reversal slows the spin by 3: 20, 17, 14 and so on. After the sixth
				// reversal speed is 2, so it stays positive until the loop ends.
				speed-=3;
			}
			else if(depthMeterRect.width > startW){
				xChange = 1*speed;
				wChange = -2*speed;	
				turns++;
				speed-=3;
			}
			
			// After six reversals the rect is restored to its exact starting values.
			if(turns>5){
				depthMeterRect.x = startX;
				depthMeterRect.width = startW;
				depthMeterSpinning = false;
				break;
			}
			
			yield return null;
		}
		
		// Min caps the display, so 4 rounds against a target of 3 still reads "3 / 3".
		if(MissionManager.IsMissionMode())depthMeterText = Mathf.Min(missionLevelsPerNode, missionRoundsDone)+" / "+missionLevelsPerNode;
		else depthMeterText = (previousGUIState == DigGUIState.Practice)?level + " m":startLevel+" / "+levelsPerNode;
		
		
			}
	
	public virtual void SwitchMenu (DigGUIState state) {
		// Recorded before the change; later code checks it for Practice.
		previousGUIState = GUIState;
		switch (GUIState) {
			case DigGUIState.Menu:
				GUIState = state; 
				break;
				
			case DigGUIState.Shop:
				// Leaving the shop stores the outfit chosen there.
				PlayerPrefsHandle.SaveDigHamsterSetup( StaticController.instance.GetPlayerID(), currentBody.m_id, currentFace.m_id, currentHead.m_id);
				GUIState = state;
			 
				break;
			
			case DigGUIState.Game:
				GUIState = state;
				break;
				
			case DigGUIState.Practice:
				GUIState = state;
				// Leaving Practice restarts the level count.
				startLevel = 0;
				break;
				
			case DigGUIState.Progression: 
				if ( state != DigGUIState.Game)
					GUIState = state; 
				break;
				
			case DigGUIState.Cinematic:
				GUIState = state; 
				break;
				
			default:
				break;
		}
		
		showShopSelection = false;
		
		
		Camera.main.SendMessage("SetHalfScreen", false);
		
		//Destroy hamsters
		if (dressHamster) Destroy(dressHamster.gameObject);
		//Destroy backgrounds
		if (groundPlaceHolder) Destroy(groundPlaceHolder.gameObject);
		
		switch (state) {
			case DigGUIState.Menu:
				if(gameInProgress)EndGame();
				mc.GUIEnabled = true;
				mc.StartMenuJiggle(mc.currentMenu);
				LoadLocalData();
				(this.gameObject.GetComponent("MenuController") as MenuController).DownloadData();				
				// The dress hamster destroyed above is rebuilt here and in Shop.
				dressHamster = Instantiate(hamsterPrefab, shopFocus.position, Quaternion.identity);
				var dressScript = dressHamster.GetComponent("DigHamster") as DigHamster;
				dressScript.dressHamster = true;
				DressTheHamster(dressHamster, -20);
				cameraScript.SetCamera(CameraMode.Static, menuFocus);
				cameraScript.SetCameraDist(1.0f);
				cameraScript.SetCameraHeight(1.5f);
				cameraScript.SetStaticRotation(new Vector3(45.0f, 180.0f, 0.0f));
				break; 
				
			case DigGUIState.Shop:
				mc.GUIEnabled = false;
				
				//Spawn dress
				dressHamster = Instantiate(hamsterPrefab, shopFocus.position, Quaternion.identity);
				var dressScript2 = dressHamster.GetComponent("DigHamster") as DigHamster;
				dressScript2.dressHamster = true;
				cameraScript.SetCamera(CameraMode.Static, shopFocus);
				cameraScript.SetCameraDist(1.0f);
				cameraScript.SetCameraHeight(1.5f);
				cameraScript.SetStaticRotation(new Vector3(45.0f, 180.0f, 0.0f));
				Camera.main.SendMessage("SetHalfScreen", true); //Set clean screen
				StartCoroutine(ModLights(0));
				break;
				
			//When we start a game we come here, also when we load after the 5 hits
			case DigGUIState.Game: 
				for (var h=0;h<hamsters.Count;h++) DressTheHamster(hamsters[h], -20);
				mc.GUIEnabled = false;

				// Five hits per level normally, one in test mode; CorrectHit, WrongHit and
				// EndOfRound compare against this.
				roundsPerLevel = !StaticController.instance.testMode? 5:1;
				if(!gameInProgress){
					GameSetup();
					//Set up temp coin count
					coinsToPrint =  StaticController.instance.GetCurrentZen();
					coinCounter =  StaticController.instance.GetCurrentZen();
					tempZen = 0;
				}
				else{
					cameraScript.SetCamera(CameraMode.Static, transform);
					cameraScript.SetCameraDist(cameraDistance);
					// The camera drops one unit per level.
					cameraScript.SetCameraHeight(cameraHeight - level);
					cameraScript.SetTargetOffset(new Vector3(0.0f, 0, 0.0f));
					cameraScript.SetStaticRotation(cameraRotation);
					
					StartCoroutine(ModLights(level));
				}
				break;
				
			case DigGUIState.Progression:
				if(gameInProgress)EndGame();
				mc.GUIEnabled = false;
				Camera.main.SendMessage("SetHalfScreen", false);
				
				cameraScript.SetCamera(CameraMode.Static, transform);
				cameraScript.SetCameraDist(cameraDistance);
				cameraScript.SetCameraHeight(cameraHeight);
				cameraScript.SetStaticRotation(cameraRotation);
				
				// Scrolls so the current item is centred. m_pos.y 3 with an unscaled height of 768
				// gives 512 - 384 = 128; items near the top clamp to 0.
				var yPos = (currentProgItem.m_pos.y * 170.66667f) - (StaticController.Unscale(StaticController.ScreenHeight())/2);
				progressionScroll.m_position.y = Mathf.Max(0, yPos);
                if ( StaticController.tutorialStage == TutorialStage.StarLevel )
                    NextTutorialStage( TutorialStage.ClickToHear, true );

				break;
			case DigGUIState.Practice:
				if(gameInProgress)EndGame();
				mc.GUIEnabled = false;
				Camera.main.SendMessage("SetHalfScreen", false);
				cameraScript.SetCamera(CameraMode.Static, transform);
				cameraScript.SetCameraDist(cameraDistance);
				cameraScript.SetCameraHeight(cameraHeight);
				cameraScript.SetStaticRotation(cameraRotation);
				break;
				
			case DigGUIState.Cinematic:
				mc.GUIEnabled = false;
				break;
				
			default:
				break;
		}
	}
	
	//Should be in an audio class
	public virtual void AudioUpdate() {

		//Should be moved to audio manager
		if (mAudioList.Count>0) {
			//first go through the list and find if there is one with a higher priority that has not playes yet

			int maxPriorityPlayed = 0;//find the array that is played with the highest priority
			// The maximum starts from 0, so if every priority is negative, all players are
			// removed.
			for(int i=0; i<mAudioList.Count; ++i) {
				if (mAudioList[i].Prio() > maxPriorityPlayed) maxPriorityPlayed = mAudioList[i].Prio();
			}

			// Only players at the highest priority play, ties included. Lower ones are removed
			// whether started or not.
			for (int i = 0; i < mAudioList.Count; i++) {
				AudioClipPlayer currentAudioPlayer = mAudioList[i];
				if (currentAudioPlayer.HasStarted() == false) {
				  	if (currentAudioPlayer.Prio() >= maxPriorityPlayed) 
						currentAudioPlayer.Play();
					else //a higher prioritized array has started playing, remove this one
						currentAudioPlayer.Remove();
				} else if (currentAudioPlayer.Prio() < maxPriorityPlayed) {
					currentAudioPlayer.Remove();
				}
			}
		}
	}
	
	public virtual void DebugInput () {
		//Debug stuff
		if(StaticController.instance && StaticController.instance.debug){
			// Holding j repeats every frame; k fires once per press.
			if(Input.GetKey("j") || Input.GetKeyDown("k")){
			
				//Pick up coins
				if(gameInProgress){
					if(coinList.Count>0){
						for(var c=0;c<coinList.Count;c++){
							var coin = coinList[c].GetComponent("DigCoin") as DigCoin;
							
							AddZen(coin.val);
							
							coin.Collected();
							PlayRegularAudio("CoinPickup", false, 0.4f);
							// One coin per frame.
							break;
						}	
					}
					else if(clearingBlocks && playerClickToBreak>0){
						playerClickToBreak --;
						for(var bl=0;bl<targetDigBlocks.Length;bl++){
							if(targetDigBlocks[bl]){
								SmashBlock(targetDigBlocks[bl]);
								break;
							}
						}
						PlayRegularAudio("LevelComplete2", false);
					}
					else if(hamstersHit<5){
						//Hit a hamster
						for(var h=0;h<hamsters.Count;h++){
							if(hamsters[h]){
								var hamsterScript = hamsters[h].GetComponent("DigHamster") as DigHamster;
								if(hamsterScript.numberValue==correctAnswer){
									GotHamsterHit(hamsterScript);
									break;
								}
							}
						}	
		
					
					}
				}
							
	
			}
			
			
		}
	}
	
	public virtual void DebugMeshCheck(){
		var meshArray = FindObjectsOfType(typeof(MeshFilter)) as MeshFilter[];
		for(int i=0;i<meshArray.Length;i++){
			// MeshFilter.mesh makes an instance copy of a shared mesh, so this check duplicates
			// shared meshes.
			var mesh = meshArray[i].mesh;
			if(mesh.vertices.Length == 0 || mesh.triangles.Length == 0)	Debug.Log("Bad mesh! "+meshArray[i].gameObject.name);
		}
		Debug.Log("Checked through "+meshArray.Length+" Meshes");
	}

	public IEnumerator NextLevel()
	{
		startLevel = startLevel + 1;

		if ( MissionManager.IsMissionMode() ) {
			missionRoundsDone = missionRoundsDone + 1;
		}

		instructionText.text = string.Empty;
		animationManager.DumpAnimationByName( "StarRotate" );

		Vector3 worldPos = Vector3.zero;
		// The bonus star appears only while the streak is unbroken; WrongHit zeroes it.
		if ( comboStreak > 0 ) //bonus star
		{
			worldPos = Camera.main.ScreenToWorldPoint( new Vector3( ( StaticController.ScreenWidth() / 2 + 100 ), 50, Camera.main.nearClipPlane + 1.1f ) );
			Transform coin = ( Transform )Object.Instantiate( coinPrefab[ 4 ], worldPos, Quaternion.identity );
			DigCoin coinScript = (coin.GetComponent( "DigCoin" ) as DigCoin);
			coinList.Add( coin.gameObject );

			coinScript.type = 1;
			coinScript.onTimer = true;
			coinScript.digControllerScript = this;
			coinScript.StartCoroutine( "Init", 1.5f );

			Transform star = ( Transform )Object.Instantiate( coinScript.starEffect, worldPos, transform.rotation );
			star.parent = coin;

			PlayRegularAudio( "BonusStar" + Random.Range( 1, 4 ), false );
		}

		float delay = 0;
		// The first level starts without the 2 s delay.
		if ( startLevel > 1 ) {
			delay = 2;
		}
		yield return StartCoroutine( PrepareNewBatch( delay ) );
		StartCoroutine( ResetGuiHamsters( 1f ) );

		if ( StaticController.tutorialStage == TutorialStage.MoveTo ) {
			NextTutorialStage( TutorialStage.Quest2, true );
		}

		if ( missionRoundsDone > missionLevelsPerNode && MissionManager.IsMissionMode() ) {
			StartCoroutine( musicScript.FadeOut( true ) );
			PlayRegularAudio( "FinishLevel" + Random.Range( 1, 6 ), false );
			showingResults = true;
			StaticController.instance.SetWindowJiggle( 750, 500, (int)PopupTypes.MissionModeInfo );
			MissionManager.MissionWasCompleted();
			//Store segment result
			GameDataManager.AddSegmentResult( currentMission.segmentTag, missionCorrects, missionAttempts, currentMission.id );
			missionAttempts = 0;
			missionCorrects = 0;
			// Waits until MissionFinished clears showingResults, then ends without building a new
			// level.
			while ( showingResults ) {
				yield return null;
			}
			yield break;
		} else if ( startLevel > levelsPerNode && previousGUIState != DigGUIState.Practice ) {

			if ( GetSegmentNameFromId( currentProgItem.m_id ) != "hamster_N/A" ) {
				if ( !currentProgItem.m_cleared && GetSegmentNameFromId( currentProgItem.m_id ) != "hamster_N/A" && StaticController.instance.useTracking ) {
					// Sent only the first time the item is cleared. 8 corrects of 10 attempts
					// gives 0.8.
					TrackingOnLevelCompleted( currentProgItem.m_id, ( missionCorrects * 1f / ( missionAttempts * 1f ) ) );
				}
				GameDataManager.AddSegmentResult( GetSegmentNameFromId( currentProgItem.m_id ), missionCorrects, missionAttempts, APIStrings.noMission.ToString() );
				// Reset after each upload, so the next segment counts from zero.
				missionAttempts = 0;
				missionCorrects = 0;
			}

			StartCoroutine( musicScript.FadeOut( true ) );
			PlayRegularAudio( "FinishLevel" + Random.Range( 1, 6 ), false );
			yield return StartCoroutine( ReturnToProgression( true ) );
			yield break;
		} else {
			bool reward = true;
			bool instant = false;
			bool[] clearArgs = new bool[] { reward, instant };
			clearingBlocks = true;
			// The reminder repeats every 10 s, first after 10 s, until ClearBlocks finishes.
			InvokeRepeating( "ClearBlockReminder", 10, 10 );
			// Starting a coroutine by name takes one argument, so both flags travel in a single
			// array.
			yield return StartCoroutine( "ClearBlocks", clearArgs );
			CancelInvoke( "ClearBlockReminder" );
		}

		depth = level;
		// In practice the material changes every 15 levels. Doodads are created every 5 levels,
		// including level 0.
		if ( previousGUIState == DigGUIState.Practice && level % 15 == 0 && level > 0 ) {
			digMaterial++;
		}
		if ( level % 5 == 0 ) {
			CreateDoodads();
		}
		animationManager.DumpAnimationByName( "SuperstarBreak" );
		animationManager.DumpAnimationByName( "SuperstarFall" );
		comboStreak = 1;

		//Setup new Level	
		InitPlayField( 5, 5 );
		StartCoroutine( ModLights( level ) );
		StartCoroutine( SpinDepthMeter() );
		float pos;

		// The instruction text moves down one unit per level, matching the camera.
		pos = instructionText.transform.position.y - 1;

		Vector3 vector = instructionText.transform.position;
		vector.y = pos;
		instructionText.transform.position = vector;

		plane.SetNormalAndPosition( new Vector3( 0, 1, 0.25f ).normalized, worldPos - new Vector3( 0, level, 0 ) );

		// Chest items in normal play get no hamsters.
		if ( currentProgItem.m_style == "ProgressionChest" && !MissionManager.IsMissionMode() && gameMode != DigGameMode.Practice ) {
			//Skip spawning hamsters	
		} else {
			StartCoroutine( "NewBatch" );
		}
	}

	public IEnumerator AttachAccessory( Transform trans, HamsterItem item, string type, float xRot )
	{
		Transform head = trans.Find( "Hamster/pelvis/neck/head" );
		Object.Instantiate( smokeEffect, trans.position + new Vector3( 0, 0.7f, 0 ), Quaternion.identity );
		Animation anim = ( Animation )trans.GetComponentInChildren( typeof( Animation ) );
		anim.Stop();
		yield return new WaitForEndOfFrame();

		if ( head ) {
			Transform accessory = ( Transform )Object.Instantiate( item.m_model.transform, head.position, Quaternion.identity );
			accessory.parent = head;
			accessory.rotation = accessory.rotation * Quaternion.Euler( xRot, 0, 0 );
			accessory.tag = type;
			accessory.localScale = new Vector3( 1, 1, 1 );
			if ( type == "AccessoryHead" ) {
				ChangeTex( accessory, item.m_texture );
			}
		}
	}

	public IEnumerator ExitConfirm()
	{
		PlayRegularAudio( "PressButtonMenu", false, 1f );
		yield return StartCoroutine( StaticController.instance.DisplayQuestion( textManager.GetText( "MENU_EXIT" ), (int)Windowtypes.DialogueMenu ) );
		// 1 is the confirming answer.
		if ( StaticController.instance.returnMsg == 1 ) {
			StartCoroutine( musicScript.FadeOut( true ) );

			ServerZenUpload();
			if ( MissionManager.IsMissionMode() ) {
				SwitchMenu( DigGUIState.Menu );				
			}
			else if ( previousGUIState == DigGUIState.Practice ) {
				//Log only when 3 rounds are played and we're inside the 10 levels.
				if ( missionAttempts >= 3 && digPracticeLevel < 11 ) {
					GameDataManager.AddSegmentResult( GetSegmentNameFromPracticeLevel( digCountMode, digPracticeLevel ), missionCorrects, missionAttempts, APIStrings.noMission.ToString() );
					missionAttempts = 0;
					missionCorrects = 0;
				}
				SwitchMenu( previousGUIState );
			}
			else {
				StartCoroutine( ReturnToProgression( false ) );
			}
		}
	}

	public IEnumerator MissionFinished()
	{
		// Releases the wait loop in NextLevel.
		showingResults = false;
		ServerZenUpload();
		gameInProgress = false;
		guiAlphaStart = true;

		yield return StartCoroutine( cameraScript.FadeOut() );
		guiAlphaStart = false;
		StartCoroutine( cameraScript.FadeIn( 1 ) );
		EndGame();
		startLevel = 0;
		// when mission mode run dry, return to mission selection
		if ( !MissionManager.HaveMoreMissions() ) {
			SwitchMenu( DigGUIState.Menu );
		}
		MissionManager.NextMission();
	}
}
