/*
 * Loads the farm quests from a JSON text asset, sets practice level caps, runs the game and menu
 * camera moves as coroutines, and tears down or resets a round's pens, food spawns and emote GUI.
 * It also builds the written and spoken clock phrases from textManager keys and audio clip names.
 * Round state is shared across methods through pen_list, feed_times, usedFoodSpawns, gui_objects,
 * shopping and sceneStarted. ForceLogout resets the menu and practice flags first and then calls
 * LeaveRound, which banks the round's zen before clearing it.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class FarmGameController : MonoBehaviour {
	
	/// <summary>
	/// Each entry of the top-level "quests" array becomes a FarmQuest whose id is its position i.
	/// Numeric fields are stored as strings and parsed with int.TryParse, so a non-numeric or
	/// non-string value leaves the field at 0. A missing required key makes the Dictionary indexer
	/// throw.
	/// </summary>
	public virtual void PrepareQuests() {
		Dictionary<string,object> fileData = StaticController.DeserializeJSON(questFile.text) as Dictionary<string,object>;
		List<object> questData = fileData["quests"] as List<object>;
		
		for (int i = 0; i < questData.Count; i++) {
			Dictionary<string,object> currentQuestData = questData[i] as Dictionary<string,object>;
			
			string name = currentQuestData["name"] as string;
			string description = currentQuestData["description"] as string;
			int startTime = 0;
			
			// When parsing fails, startTime simply stays 0 and the quest is still created.
			if (int.TryParse(currentQuestData["starttime"] as string, out startTime)) {
				//Everything's fine,
			}
			
			int duration = 0;
			if (int.TryParse(currentQuestData["duration"] as string, out duration)) {
			}
			
			// clocktype and preset are JSON arrays, and each element is converted with
			// Convert.ToInt32; for example, [3, 9] becomes {3, 9}.
			List<object> clockTypeData = currentQuestData["clocktype"] as List<object>;
			int[] clockType = new int[clockTypeData.Count];
			for (int q = 0; q < clockTypeData.Count; q++) clockType[q] = System.Convert.ToInt32(clockTypeData[q]);

			List<object> presetData = currentQuestData["preset"] as List<object>;
			int[] preset = new int[presetData.Count];
			for (int q = 0; q < presetData.Count; q++) preset[q] = System.Convert.ToInt32(presetData[q]);
			
			int daytime = 0;
			if (int.TryParse(currentQuestData["daytime"] as string, out daytime)) {
			}
			
			int clockPrecision = 0;
			if (int.TryParse(currentQuestData["clockprecision"] as string, out clockPrecision)) {
			}
			
			int startPrecision = 0;
			if (int.TryParse(currentQuestData["startprecision"] as string, out startPrecision)) {
			}
			
			// taskTimeSpan is optional. When it is present, it must hold at least two elements and
			// only the first two are read. When it is absent, the span defaults to {0, 1}.
			List<object> taskTimeSpan = null;
			int[] timeSpan = new int[2];
			if (currentQuestData.ContainsKey("taskTimeSpan")) {
				taskTimeSpan = currentQuestData["taskTimeSpan"] as List<object>;
				timeSpan[0] = System.Convert.ToInt32(taskTimeSpan[0]);
				timeSpan[1] = System.Convert.ToInt32(taskTimeSpan[1]);
			} else {
				timeSpan[0] = 0;
				timeSpan[1] = 1;
			}
			
			int forwardIsRandom = 0;
			bool randomBool = false;
			// forwardIsRandom is optional. Any parsed non-zero value gives true, while "0", a
			// missing key or an unparseable value all give false.
			if (currentQuestData.ContainsKey("forwardIsRandom") && int.TryParse(currentQuestData["forwardIsRandom"] as string, out forwardIsRandom)) if (forwardIsRandom == 0) randomBool = false; else randomBool = true;
			
			quest_list.Add (new FarmQuest(name, i, startTime, duration, daytime, clockType, preset, clockPrecision, startPrecision, description, timeSpan, randomBool));
		}

		// Only the first quest starts unlocked, and QuestCompleted unlocks the rest one by one. An
		// empty quest array makes this index throw.
		quest_list[0].SetUnlocked();
	}
	
	/// <summary>
	/// Requires farmMaxPracticeLevel to hold at least seven entries. The full game caps indices 0–5
	/// at 11 and index 6 at 1, while the lite branch overwrites these with 7 for index 0 and 0
	/// everywhere else.
	/// </summary>
	public virtual void PreparePractice() {
		farmMaxPracticeLevel[0] = 11;
		farmMaxPracticeLevel[1] = 11;
		farmMaxPracticeLevel[2] = 11;
		farmMaxPracticeLevel[3] = 11;
		farmMaxPracticeLevel[4] = 11;
		farmMaxPracticeLevel[5] = 11;
		farmMaxPracticeLevel[6] = 1;

		if (StaticController.instance.liteVersion) {
			farmMaxPracticeLevel[0] = 7;
			farmMaxPracticeLevel[1] = 0;
			farmMaxPracticeLevel[2] = 0;
			farmMaxPracticeLevel[3] = 0;
			farmMaxPracticeLevel[4] = 0;
			farmMaxPracticeLevel[5] = 0;
			farmMaxPracticeLevel[6] = 0;
		}
	}
	
	public virtual System.Collections.IEnumerator InitCamera() {
	
		// Moves camTarget toward (x, 3, 30) at 10 units per second and re-aims the camera every
		// frame, using the direction target minus camera position. MoveTowards never overshoots,
		// so z lands on exactly 30 and the loop ends. Starting from z 50, this takes at least two
		// seconds. If z is already 30 or less, sceneStarted is set at once.
		while(camTarget.transform.position.z > 30) {
			camTarget.transform.position = Vector3.MoveTowards(camTarget.transform.position, new Vector3(camTarget.transform.position.x, 3, 30), 10 * Time.deltaTime);
			cameraScript.SetPosition(cameraScript.GetPosition(), camTarget.transform.position - cameraScript.GetPosition());
			yield return null;
		}
		
		sceneStarted = true;
	}
	
	/// <summary>
	/// The true branch hides the menu GUI, releases birds and lowers the menu camera to y 3.65,
	/// then sets progressionChart. The false branch clears progressionChart first, raises the
	/// camera to 9.62, and only then turns the GUI back on.
	/// </summary>
	public virtual System.Collections.IEnumerator InitMenuCamera(bool goToProgChart) {
		
		if (goToProgChart == true) {
			mc.GUIEnabled = false;
			notesToShow = -13;
			// The integer Random.Range excludes its maximum, so birds ranges from 0 to Length−1.
			// This keeps birdSpawns[i] in range, and the last spawn point is never used here.
			int birds = Random.Range(0, birdSpawns.Length);
			
			// if there are birds to spawn
			if (birds > 0) {
				for (int i = 0; i < birds; i++) {
					GameObject bird = Instantiate(birdPrefab, birdSpawns[i].transform.position, Quaternion.identity) as GameObject;
					Bird birdScr = bird.GetComponent("Bird") as Bird;
					StartCoroutine(birdScr.FlyOff(false));
				}
			// No birds flying about, so notes start playing in X seconds.
			} else {
				notesToShow = 0;
			}
			
			// Only y changes, at 4.5 units per second; going from 9.62 down to 3.65 covers 5.97
			// units, which takes about 1.33 seconds.
			while(cameraScriptMenu.transform.position.y > 3.65f) {
				cameraScriptMenu.transform.position = new Vector3(cameraScriptMenu.transform.position.x, Mathf.MoveTowards(cameraScriptMenu.transform.position.y, 3.65f, 4.5f * Time.deltaTime), cameraScriptMenu.transform.position.z);
				yield return null;
			}
			
			progressionChart = true;
			
		} else {
		
			progressionChart = false;
		
			while(cameraScriptMenu.transform.position.y < 9.62f) {
				cameraScriptMenu.transform.position = new Vector3(cameraScriptMenu.transform.position.x, Mathf.MoveTowards(cameraScriptMenu.transform.position.y, 9.62f, 4.5f * Time.deltaTime), cameraScriptMenu.transform.position.z);
				yield return null;
			}
			
			mc.GUIEnabled = true;
		}
	}
	
	//Used when flying to the farm from the login screen - Resets camera pos and gui on screen.
	public virtual void ForceLogout() {
		
		// The camera snaps straight to the raised y of 9.62 instead of animating there as
		// InitMenuCamera does.
		progressionChart = false;
		cameraScriptMenu.transform.position = new Vector3(cameraScriptMenu.transform.position.x, 9.62f, cameraScriptMenu.transform.position.z);
		mc.GUIEnabled = true;
		mc.currentMenu = MenuType.Login;
		
		if (StaticController.tutorialStage != TutorialStage.Inactive) NextTutorialStage(TutorialStage.Inactive, false);
		
		TogglePracticeClock(false, 0, 0);
		SetPracticeMode(false);
			
		LeaveRound();
	}
	
	// Ends the shop and the round that are open: the menu camera is back and the round's zen is banked
	public virtual void LeaveRound() {
		
		// While shopping is true, the round's zen is added before its counter is zeroed, so it is
		// banked once. pen_list must be non-empty here because element 0 is deleted before the
		// list is cleared.
		if (shopping == true) {
		
			cameraMenu.enabled = true;
			
			AddZen(collectedZenThisRound);
			collectedZenThisRound = 0;
			
			cameraGame.enabled = false;
			cameraGame.SendMessage("SetHalfScreen", false);
			shopping = false;

			gui_objects.Clear();
			pen_list[0].DeleteMe();
			pen_list.Clear();
			feed_times.Clear();

			// Frees every food spawn slot so the next round can place food anywhere.
			for (int i = 0; i < usedFoodSpawns.Length; i++) usedFoodSpawns[i] = false;
		}
		
		// The flag is cleared before RemoveSceneStuff runs, so a second LeaveRound call skips the
		// scene teardown.
		if (sceneStarted == true) {
			sceneStarted = false;
			RemoveSceneStuff();
		}
	}
	
	/// <summary>
	/// Low-end devices lose the rimlight shader, the "Terrain" object and the skybox. Other devices
	/// keep "Terrain" and hide the low-poly terrain and its collider. When "Terrain" is missing on
	/// a non-low-end device, the early return also skips the Android check below.
	/// </summary>
	public virtual void PlatformSpecificSettings(){
		GameObject terrain, terrainLo, terrainCollLo;
		
		if (StaticController.instance.deviceQuality == DeviceQuality.LowEnd) {
			DisableRimlight();
			
			terrain = GameObject.Find("Terrain");
			if (terrain != null) terrain.SetActive(false);
			
			RenderSettings.skybox = null;
		} else {
			terrain = GameObject.Find("Terrain");
			if (terrain == null) return;
			terrainLo = GameObject.Find("TerrainLowPoly");
			if (terrainLo != null) terrainLo.SetActive(false);
			terrainCollLo = GameObject.Find("TerrainLowPolyCollider");
			if (terrainCollLo != null) terrainCollLo.SetActive(false);
		}
		
		if(Application.platform==RuntimePlatform.Android) DisableRimlight();
	}
	
	public virtual void DisableRimlight(){
		// Resources.FindObjectsOfTypeAll returns loaded material assets as well as scene ones.
		// Every material using the rimlight shader is switched to Diffuse with its color set to
		// opaque white.
		Shader rimlight = Shader.Find("Custom/RimLight"), diffuse = Shader.Find("Diffuse");
		Material[] mats = (Material[])Resources.FindObjectsOfTypeAll(typeof(Material));
		
		foreach (Material mat in mats) {
			if (mat.shader == rimlight){
				mat.shader = diffuse;
				mat.color = new Color32(255,255,255,255);
			}
		}
	}
	
	public virtual void SetAnimalData(){
		// Zeroes each pen's amount and level and fills each of its name slots with the same
		// default string. dataPenNames needs at least dataPenAmount.Length rows. Afterwards only
		// index 0 holds an amount, namely 1.
		for (int i = 0; i < dataPenAmount.Length; i++) {
			dataPenAmount[i] = 0;
			dataPenLevel[i] = 0;
			for (int j = 0; j < dataPenNames.GetLength(1); j++) dataPenNames[i, j] = "Kapergur";
		}
		
		dataPenAmount[0] = 1;
	}
	
	public virtual int GetRealTime(int val) { //0 = mins, 1 = hour
		// With val 1, the hour is wrapped into 0–23 by Mathf.Repeat, so 26 becomes 2 and −1
		// becomes 23. Any other value returns the minutes unchanged.
		return (val == 1) ? (int)Mathf.Repeat(current_time_hrs, 24) : current_time_mins;
	}
	
	public virtual bool GetActionTaken() {
		return action_made_on_round;
	}

	//Some weird bug with StopCoroutine killing the camera movement, so this is just something to make it reset. :P
	public virtual void ResetScene() {
	
		// Unlike LeaveRound, this deletes every pen in pen_list, then clears the feeding times and
		// spawn slots and restarts the camera clock at speed 1.
		for (int i = 0; i < pen_list.Count; i ++) {
			Pen pen = pen_list[i];
			pen.DeleteMe();
		}
		
		pen_list.Clear();
		feed_times.Clear();

		for (int i = 0; i < usedFoodSpawns.Length; i++) usedFoodSpawns[i] = false;
		
		cameraScript.ResetTime();
		cameraScript.SetClockSpeed(1);
	}
	
	public virtual void SetPracticeMode (bool val) {
		practiceMenu = val;
		practicing = val;
		// progTier is recomputed only after both practice flags hold the new value.
		progTier = FindCorrectTier();
	}
	
	/// <summary>
	/// The flags are set before any waiting, so dayTransition stays true for the whole fade. With
	/// transitions, the sky and lighting swap happens between the camera's FadeOut and FadeIn(1f).
	/// Day wakes the animals in every pen, while night puts to sleep only the animals of the first
	/// pen.
	/// </summary>
	public virtual System.Collections.IEnumerator SetDaytime(bool day, bool transitions = false) {
		daytime = day;
		outsideTime = day;
		dayTransition = true;
		
		if (transitions == true) yield return cameraScript.StartCoroutine("FadeOut");
		
		if (day == true) {
			sky.SetActive(true);
			nightSky.SetActive(false);
			lampScript.ToggleMaterial(false, false);
			StaticController.instance.SetLighting("FarmDay");
			for (int i = 0; i < pen_list.Count; i++) {
				Pen pen = pen_list[i];
				pen.AnimalWakeUp();
			}
		} else {
			sky.SetActive(false);
			nightSky.SetActive(true);
			lampScript.ToggleMaterial(true, false);
			StaticController.instance.SetLighting("FarmNight");
			if (pen_list.Count > 0) {
				for (int i = 0; i < pen_list[0].m_animal_list.Count; i++) pen_list[0].m_animal_list[i].ForceSleepCall(false);
			}
		}
		
		if (transitions == true) yield return cameraScript.StartCoroutine("FadeIn", 1f);
		
		dayTransition = false;
	}
	
	public virtual void QuestCompleted(int val) {
		// Tracking reports only while the quest's m_unlocked is below 2. The score uses float
		// division, so 3 correct out of 4 attempts gives 0.75, and zero attempts gives NaN or
		// infinity rather than an exception.
		if (StaticController.instance.useTracking && quest_list[val].m_unlocked < 2) TrackingOnLevelCompleted(val, (missionCorrects*1f) / (missionAttempts*1f));
		quest_list[val].SetCompleted();
		// The last quest has no successor to unlock. The whole list is then saved to PlayerPrefs
		// and passed to GameDataManager.
		if (val < quest_list.Count-1) quest_list[val+1].SetUnlocked();
		PlayerPrefsHandle.SaveFarmProgress (quest_list);
		GameDataManager.FarmQuestUpdate(quest_list);
	}	
	
	public virtual int CalculateDayEarnings() {
		int earnings = 0;
		
		for (int i = 0; i < pen_list.Count; i++) {
			// Each pen's earnings are its first animal's mood times its animal count times 100;
			// for example, mood 3 with 4 animals gives 1200. Every pen must hold at least one
			// animal.
			int penEarnings = pen_list[i].m_animal_list[0].mood * pen_list[i].m_animal_list.Count * 100;
			earnings += penEarnings;
		}
		
		return earnings;
	}
	
	public virtual void ClearSetupPens() {
		// Marks all three setup slots empty with −1.
		for (int i = 0; i < 3; i ++) setupAnimalType[i] = -1;
	}
	
	//Adds a GUI object to be an emote above an animals desires.
	public virtual void AddGuiObject(int type, Vector3 pos, Transform target, int index) {
		//Set appropriate texture
		Texture2D tex = null;
		
		// Types 0–2 pick a texture by index from their own arrays. Type 3 is the good emote, while
		// 4 and every other value give the bad emote and ignore index.
		switch (type) {
			case 0:
				tex = guiEmoteFood[index];
				break;
			case 1:
				tex = guiEmoteMood[index];
				break;
			case 2:
				tex = guiEmoteAttention[index];
				break;
			case 3:
				tex = guiEmoteGood;
				break;
			case 4:
				tex = guiEmoteBad;
				break;
			default:
				tex = guiEmoteBad;
				break;
		}
		
		//Create the new GUI object
		GuiObject guiObj = new GuiObject(pos, tex, guiEmoteBubble, new Vector2(128, 128), target, 10, this);
		//Add it to the GUI object list
		gui_objects.Add(guiObj);
	}
	
	//Sets the positions of resized interface rects
	public virtual void SetGuiRects() {
		
		// Rects use unscaled screen sizes, so the bottom-anchored ones follow the height. At an
		// unscaled height of 768, the clock sits at y 512, or at y 576 in its smaller 192-pixel
		// strippedGUI form.
		clockRectAnalogue = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight())-256, 256, 256);
		if (strippedGUI) clockRectAnalogue = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight())-192, 192, 192);
		// The x position works out to width minus 491, so a width of 1024 gives 533.
		helpRect = new Rect(19+StaticController.Unscale(StaticController.ScreenWidth())-510, 5, 64, 64);
		backRect = new Rect(12, 12, 64, 64);
		guiBarRectLeft = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight())-262, 266, 262);
		if (strippedGUI) guiBarRectLeft = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight())-198, 202, 198);
		guiBarRectRight = new Rect(StaticController.Unscale(StaticController.ScreenWidth())-329, StaticController.Unscale(StaticController.ScreenHeight())-190, 329, 190);
		guiHideRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())-84, StaticController.Unscale(StaticController.ScreenHeight())-84, 72, 72);
		daytimeRect = new Rect(256, StaticController.Unscale(StaticController.ScreenHeight())-128, 48, 48);
		clockSpeedRect = new Rect(256, StaticController.Unscale(StaticController.ScreenHeight())-212, 256, 256);
	}
		
	/// <summary>
	/// The result is the minute phrase followed by the hour phrase. Minute words exist only for
	/// multiples of five from 0 to 55.
	/// </summary>
	public virtual string ClockString(int hrs, int mins){
		
		TextManager tm = textManager;

		string[] message = new string[2];
		
		//Set the minutes
		switch (mins) {
			case 0:	
				message[0] = string.Empty;
				break;
			case 5:
				message[0] = tm.GetText("CLOCK_FIVE_PAST");
				break;
			case 10:
				message[0] = tm.GetText("CLOCK_TEN_PAST");
				break;
			case 15:
				message[0] = tm.GetText("CLOCK_QUARTER_PAST");
				break;
			case 20:
				message[0] = tm.GetText("CLOCK_TWENTY_PAST");
				break;
			case 25: 
				message[0] = tm.GetText("CLOCK_TWENTYFIVE_PAST");
				break;
			case 30:
				message[0] = tm.GetText("CLOCK_HALF_PAST");
				break;
			case 35:
				message[0] = tm.GetText("CLOCK_TWENTYFIVE_TO");
				break;
			case 40:
				message[0] = tm.GetText("CLOCK_TWENTY_TO");
				break;
			case 45:
				message[0] = tm.GetText("CLOCK_QUARTER_TO");
				break;
			case 50:
				message[0] = tm.GetText("CLOCK_TEN_TO");
				break;
			case 55:
				message[0] = tm.GetText("CLOCK_FIVE_TO");
				break;
			default:
				break;
		}
		
		message[0] = (message[0] != string.Empty) ? message[0] + " " : message[0];
		
		// From this minute onward the phrase names the next hour: 35 normally and 25 in Swedish.
		// So 3:40 gives "twenty to" plus the key CLOCK_4. Hours wrap modulo 12, so 11:45 and 12:00
		// both use CLOCK_0.
		int splitValue = (StaticController.instance.language == "swe") ? 25 : 35;
		
		//Set the hours
		//Depending if it's x past or x to
		if (mins >= splitValue) {
			message[1] = tm.GetText("CLOCK_" + Mathf.Repeat(hrs + 1, 12).ToString());
		} else {
			message[1] = tm.GetText("CLOCK_" + Mathf.Repeat(hrs, 12).ToString());
		}
		
		//Check for am/pm and o'clock if in English
		if (StaticController.instance.language == "eng") {
			// English adds "o'clock" on the hour when oclockMode is on, or when playing one of the
			// first three quests outside practice and the practice clock. Otherwise it adds am or
			// pm, testing the unadvanced hour, wrapped to 0–23, against timeAM ≤ h < timePM.
			if (mins == 0 && (oclockMode || (!practicing && progCurrentQuest < 3 && !practiceClock))) {
				message[1] = message[1] + " " + tm.GetText("CLOCK_OCLOCK");
			} else {
				int modHrs = (int)Mathf.Repeat(hrs, 24);
				if (modHrs >= timeAM && modHrs < timePM) message[1] = message[1] + " " + tm.GetText("CLOCK_AM");
				else message[1] = message[1] + " " + tm.GetText("CLOCK_PM");
			}
		}
		
		// Only the hour part is lowercased; the minute phrase keeps its text casing.
		return (message[0] + message[1].ToLower());
	}
	
	//Gives the following output:
	//"x hours and x minutes to go" OR
	//"X hour and a quarter to go"
	//"X hours to go"
	//"X minutes to go"
	
	public virtual string FollowupString(int hrs, int mins) {
		// Computes how far the target time lies ahead of the clock. With startTime 8 and 135
		// passed minutes, the current time is 10:15, so a target of 12:45 gives 150 minutes, which
		// splits into hrDiff 2 and minDiff 30.
		TextManager tm = textManager;
		
		string[] message = new string[2];
		
		message[0] = string.Empty;
		message[1] = string.Empty;
		
		int curHrs = (int)(startTime + Mathf.Floor(cameraScript.GetPassedMinutes() / 60f));
		int curMins = cameraScript.GetPassedMinutes() - (curHrs-startTime) * 60;

		int hrDiff = hrs - curHrs;
		int minDiff = (hrDiff*60) + (mins - curMins);
		
		// minDiff / 60 is integer division, which truncates before Floor. So −90 gives hrDiff −1
		// and minDiff −30. When neither part is positive, only the English suffix remains.
		hrDiff = (int)Mathf.Floor (minDiff / 60);
		minDiff = minDiff - hrDiff*60;
				
		if (hrDiff > 0) {
			message[0] = hrDiff.ToString() + " ";
			message[0] = message[0] + ((hrDiff >= 2) ? textManager.GetText("CLOCK_HOURS") : textManager.GetText("CLOCK_HOUR") );
		}
		
		if (minDiff > 0) { //IF there are minutes
			string temp = null;
			message[1] = minDiff.ToString() + " ";

			// With hours present, 15, 30 and 45 respell the hour count through CLOCK_n keys, using
			// _ALT for exactly one hour. For 30, the hour noun is dropped because the half-hour
			// key follows. All other counts print digits plus minute or minutes.
			switch (minDiff) {
				case 15: //The most special case, as it might be "quarter"
					if (hrDiff < 1) message[1] = tm.GetText("CLOCK_QUARTER");
					else {
						temp = (hrDiff <= 1) ? tm.GetText("CLOCK_" + hrDiff.ToString() + "_ALT") : tm.GetText("CLOCK_" + hrDiff.ToString());
						message[0] = temp + " ";
						message[0] = message[0] + ((hrDiff >= 2) ? textManager.GetText("CLOCK_HOURS") : textManager.GetText("CLOCK_HOUR") );
						message[1] = tm.GetText("CLOCK_QUARTER");
					}

					break;
				case 30:
					if (hrDiff < 1) message[1] = tm.GetText("CLOCK_HALF_AN_HOUR");
					else {
						temp = (hrDiff <= 1) ? tm.GetText("CLOCK_" + hrDiff.ToString() + "_ALT") : tm.GetText("CLOCK_" + hrDiff.ToString());
						message[0] = temp;
						message[1] = tm.GetText("CLOCK_HALF_HOUR");
					}
					break;
				case 45:
					if (hrDiff < 1) message[1] = tm.GetText("CLOCK_THREE_QUARTERS");
					else {
						temp = (hrDiff <= 1) ? tm.GetText("CLOCK_" + hrDiff.ToString() + "_ALT") : tm.GetText("CLOCK_" + hrDiff.ToString());
						message[0] = temp + " ";
						message[0] = message[0] + ((hrDiff >= 2) ? textManager.GetText("CLOCK_HOURS") : textManager.GetText("CLOCK_HOUR") );
						message[1] = tm.GetText("CLOCK_THREE_QUARTERS_ALT");
					}
					break;
				default:
					message[1] = message[1] + ((minDiff >= 2) ? textManager.GetText("CLOCK_MINUTES") : textManager.GetText("CLOCK_MINUTE") );
					break;
			}
			
			// " and " joins the two parts only when an hour part exists.
			message[1] = (message[0] != string.Empty) ? " " + tm.GetText("SHOP_AND") + " " + message[1] : message[1];
		}
		
		if (StaticController.instance.language == "eng") message[1] = message[1] + " " + textManager.GetText("FARM_SCHEDULE_FORWARD");
		
		return (message[0] + message[1].ToLower());
	}
	
	/// <summary>
	/// Builds the spoken version of ClockString as clip names. Any non-zero minute gets its own
	/// offset clip, and the same split, wrap and English am/pm/o'clock rules apply. Clips play one
	/// after another, each awaited before the next starts.
	/// </summary>
	public virtual System.Collections.IEnumerator AudioClockString(int hrs, int mins, bool mission = true) {
	
		List<string> audioList = new List<string>();
		
		//Set the mission prompt
		audioList.Add((!mission) ? "time_isNow" : "time_set");
		
		//Set the minutes
		switch (mins) {
			case 0:	
				break;
			default:
				audioList.Add("time_offset_" + mins.ToString());
				break;
		}
		
		int nextHrBreak = (StaticController.instance.language == "swe") ? 25 : 35;
		
		//Set the hours
		//Depending if it's x past or x to
		if (mins >= nextHrBreak) {
			audioList.Add("time_" + Mathf.Repeat(hrs + 1, 12).ToString());
		} else {
			audioList.Add("time_" + Mathf.Repeat(hrs, 12).ToString());
		}
		
		//Check for am/pm and o'clock if in English
		if (StaticController.instance.language == "eng") {
			if (mins == 0 && (oclockMode || (!practicing && progCurrentQuest < 3 && !practiceClock))) {
				audioList.Add("time_oclock");
			} else {
				int modHrs = (int)Mathf.Repeat(hrs, 24);
				if (modHrs >= timeAM && modHrs < timePM) audioList.Add("time_am");
				else audioList.Add("time_pm");
			}
		}
		
		//Play audio (delay set in function)
		for (int i=0; i<audioList.Count; i++)
			yield return StartCoroutine( PlayInstructionAudio(audioList[i]) );
	}
	
	/// <summary>
	/// Uses the same difference arithmetic as FollowupString. The hour noun is skipped when 30
	/// minutes follow, and "time_and" is added only before remaining minutes.
	/// </summary>
	public virtual System.Collections.IEnumerator AudioFollowupString(int hrs, int mins) {
		
		List<string> audioList = new List<string>();
		
		//Set the "set forward by" prompt
		audioList.Add("time_setForward");
		
		//Set value
		int curHrs = (int)(startTime + Mathf.Floor(cameraScript.GetPassedMinutes() / 60f));
		int curMins = cameraScript.GetPassedMinutes() - (curHrs-startTime) * 60;

		int hrDiff = hrs - curHrs;
		int minDiff = (hrDiff*60) + (mins - curMins);
		
		hrDiff = (int)Mathf.Floor (minDiff / 60);
		minDiff = minDiff - hrDiff*60;
				
		if (hrDiff > 0) {
			audioList.Add( (hrDiff != 1) ? "time_" + hrDiff.ToString() : "time_1_alt" );
			
			if (minDiff != 30) audioList.Add( (hrDiff != 1) ? "time_hours" : "time_hour" );
			
			if (minDiff > 0) audioList.Add("time_and");
		}
		
		if (minDiff > 0) {
			switch (minDiff) {
				case 15:
					audioList.Add("time_minutes_15");
					
					// A lone 15 minutes with no hours gets an extra clip after the minutes clip.
					if (hrDiff == 0) audioList.Add("time_meansQuarter");
					break;
				case 30:
					if (hrDiff < 1) audioList.Add("time_minutes_30_single");
					else 					 audioList.Add("time_minutes_30_multi");
					break;
				case 45:
					audioList.Add("time_minutes_45");
					break;
				default:
					audioList.Add("time_minutes_" + minDiff.ToString());
					break;
			}
		}
		
		if (StaticController.instance.language == "eng") audioList.Add("time_forward");
		
		//Play audio (delay set in function)
		for (int i=0; i<audioList.Count; i++)
			yield return StartCoroutine( PlayInstructionAudio(audioList[i]) );
	}
	
	public virtual System.Collections.IEnumerator AudioWrongString() {
		
		List<string> audioList = new List<string>();
		
		// The integer Random.Range(1, 3) returns 1 or 2, choosing between two opening clips.
		audioList.Add ("ops" + Random.Range(1,3).ToString());	
		audioList.Add ("isWrong");	
		
		//Play audio (delay set in function)
		for (int i=0; i<audioList.Count; i++)
			yield return StartCoroutine( PlayInstructionAudio(audioList[i]) );
	}
	
	/// <summary>
	/// On iPhone the icon rect is rescaled for the top-left anchor and shifted 32 to the right. The
	/// count label sits just right of the icon and is 192 wide.
	/// </summary>
	public virtual void DrawZenIndicator() {
		Rect originalRect = new Rect(96, 12, 64, 64);
		
		if (StaticController.iPhoneCheck) {
			originalRect = StaticController.RescaleButton(originalRect, AnchorPoint.TopLeft);
			originalRect.x += 32;
		}

		GUI.DrawTexture(originalRect, zenCoinText, ScaleMode.ScaleToFit, true);
		
		// The displayed count climbs by one per call until it reaches coinCounter, so a large gain
		// counts up over many GUI passes. A lower coinCounter leaves it unchanged.
		if (coinsToPrint < coinCounter) coinsToPrint++;
		
		Rect newRect = new Rect(originalRect.xMax, originalRect.y, 192, originalRect.height);

		
		int currentZen = StaticController.instance.GetCurrentZen();
		
		 if (!StaticController.iPhoneCheck) GUI.Label(newRect, "x" + coinsToPrint.ToString(), obranorGuiSkin.GetStyle("mediumZenTextLabel"));
		 else GUI.Label(newRect, "x" + coinsToPrint.ToString(), obranorGuiSkin.GetStyle("largeZenTextLabel"));
	}
}
