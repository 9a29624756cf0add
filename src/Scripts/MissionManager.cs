/*
 * Keeps the player's ordered mission queue, with index 0 as the current mission, and a list of
 * missions already finished. Static methods route every call through the single instance set in
 * Awake. Missions come from a downloaded JSON list or from the text after '?' in
 * Application.srcValue. Each is paired with a Quest for the active game (shop, farm or dig) and
 * started through the shop NPC's trigger or the farm or dig controller. Completing a mission moves
 * the head to the completed list and requests a new download, whose result is merged back without
 * duplicates. A static IMGUI routine draws the results window that lists the next missions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class MissionManager : MonoBehaviour
{
	//script singleton code
	[NonSerialized]
	private static MissionManager instance;
	/// <summary>
	/// Pending missions in play order; the getters and starters below treat index 0 as the current
	/// mission.
	/// </summary>
	public List<Mission> missionList;
	/// <summary>
	/// Finished missions, kept so OnMissionsDownloaded does not queue them again.
	/// </summary>
	public List<Mission> completedMissionList;
	/// <summary>
	/// Set by ActivateMissionMode; ResetMissionMode clears it together with prepareMission.
	/// </summary>
	private bool missionMode;
	/// <summary>
	/// Set when DoInitMission has to load the shop scene first; CheckForPreparedMission then runs
	/// PrepareMission once that scene is up.
	/// </summary>
	private bool prepareMission;
	/// <summary>
	/// Farm and dig controllers, found by DoInitMission; they stay null in other games, and
	/// NextMission tests them before use.
	/// </summary>
	private FarmGameController FC;
	private DigController DC;
	
	public MissionManager()
	{
		missionList = new List<Mission>();
		completedMissionList = new List<Mission>();
	}
	
	/// <summary>
	/// Only the first MissionManager becomes the static instance; later ones remove just this
	/// component, not their GameObject. Every static method dereferences instance, so they all need
	/// an Awake to have run first.
	/// </summary>
	public virtual void Awake()
	{
		//create instance
		if(instance!=null)
		{
			Debug.Log("An instance of MissionManager already exists");
			UnityEngine.Object.Destroy(this);
		}
		else
		{
			instance=this;
		}
	}
	
	public static Mission GetCurrentMission()
	{
		// Returns null rather than throwing when no missions are queued.
		return instance.missionList.Count >= 1 ? instance.missionList[0] : null;
	}

	public static List<Mission> GetMissionList()
	{
		return instance.missionList;
	}
	
	public static bool UserHasMissions()
	{
		return instance.missionList.Count > 0;
	}
	
	public static bool HaveMoreMissions()
	{
		return instance.missionList.Count > 0;
	}
	
	public static void MissionWasCompleted()
	{
		// Needs at least one queued mission: the head moves to the completed list and the next one
		// becomes index 0.
		instance.completedMissionList.Add(instance.missionList[0]);
		instance.missionList.RemoveAt(0);
		// The download runs as a coroutine, so the count logged below is taken before any new
		// missions are merged in.
		DownloadMissions();
		Debug.Log("Current mission set to completed,  list count is now "+instance.missionList.Count);
	}
	
	public static void NextMission()
	{
		// Pairs any not-yet-prepared mission with a quest before the head is started.
		instance.ValidateMissionList();
		// see if there is mission
		if(instance.missionList.Count > 0)
		{
			// In the shop the mission starts through the NPC that SceneController currently holds;
			// farm and dig start through their controllers when those were found.
			if(StaticController.instance.obranorGame == ObranorGame.Shop) StartMission(SceneController.instance.currentNPC);
			if(instance.FC) instance.FC.StartMission(instance.missionList[0]);
			if(instance.DC) instance.DC.StartMission(instance.missionList[0]);
		}
		else
		{
			//no more missions, exit mission mode and move to main menu
			ResetMissionMode();
			if(StaticController.instance.obranorGame == ObranorGame.Shop) StaticController.ChangeScene("MainMenu",false);
		}
	}
	
	// get the mission list and call load mission until the list is populated
	public static void DownloadMissions()
	{
		//coroutine for  downloading
		instance.StartCoroutine(StaticController.DB.DownloadUserMissions());
	}
	
	/// <summary>
	/// Merges a downloaded list into the queue in two passes and keeps the queue's order, so the
	/// current mission stays at index 0 if it is still listed. For example, with queue [A,B],
	/// download [B,C] and completed [C], A is dropped because the download lacks it and C is
	/// skipped as already completed, leaving [B]. Each element is expected to be a
	/// Dictionary&lt;string, object&gt;; anything else reaches the Mission constructor as null.
	/// </summary>
	public static void OnMissionsDownloaded(List<object> missions)
	{
		//get rid of missions that might be completed globally
		List<Mission> toRemove = new List<Mission>();
		// First pass: collect queued missions whose id no longer appears in the download; they are
		// removed afterwards so this loop's index stays valid.
		for(int i = 0; i < instance.missionList.Count; i ++)
		{
			bool stay = false;
			for(int j = 0; j < missions.Count; j ++)
			{
				Mission newMission = new Mission(missions[j] as Dictionary<string, object>);
				if(newMission.id == instance.missionList[i].id)
				{
					stay = true;
					break;
				}
			}
			if(!stay) toRemove.Add(instance.missionList[i]);
		}

		if(toRemove.Count > 0)
		{
			for(int i = 0; i < toRemove.Count; i ++)
			{
				Debug.Log("Remove 1 mission as it was completed globally");
				instance.missionList.Remove(toRemove[i]);
			}
		}
		
		toRemove = null;
		//reload get new missions
		for(int i = 0; i < missions.Count; i ++)
		{
			// Second pass: append each downloaded mission that is neither queued nor completed,
			// matching by id only.
			Mission mission = new Mission(missions[i] as Dictionary<string, object>);
			bool add = true;
			for(int j = 0; j < instance.missionList.Count; j ++)
			{ //make sure user doesnt have duplicate missions
				if(mission.id == instance.missionList[j].id)
				{
					add = false;
					break;
				}
			} 
			for(int j = 0; j < instance.completedMissionList.Count; j ++)
			{  //make sure user doesnt have duplicate 
				if(mission.id == instance.completedMissionList[j].id)
				{
					add = false;
					break;
				}
			}
			if(add) instance.missionList.Add(mission);
		}
	}
	
	public static void DebugLog()
	{
		Debug.Log("CurrentMissionIndex: "+0+"\nMissions in List: "+instance.missionList.Count);
	}
	
	public static void ActivateMissionMode()
	{
		instance.missionMode = true;
	}
	
	public static bool IsMissionMode()
	{
		return instance.missionMode;
	}
	
	public static void ResetMissionMode()
	{
		instance.missionMode = false;
		instance.prepareMission = false;
	}
	
	/// <summary>
	/// InitMission passes missionList itself, so DoInitMission only reads Application.srcValue when
	/// that list is null.
	/// </summary>
	public static void InitMission()
	{
		instance.DoInitMission(instance.missionList);
	}
	
	public virtual void DoInitMission(List<Mission> mList)
	{
		//check what type of game we are playing
		
		if(mList != null)
		{
			// A non-null list replaces the queue, and the query-string branch is skipped.
			missionList = mList;
		}
		else if(Application.srcValue != string.Empty)
		{
			if(!Application.srcValue.Contains("?"))
			{
				//no init mission
				return;
			}
			// Splits on every '?': for "a?b", initValue[1] is "b", and any further '?' would cut
			// the JSON at that point.
			string[] initValue = Application.srcValue.Split("?"[0]);
			
			if(initValue[1] != string.Empty)
			{
				// The text is expected to be a JSON array of mission objects; each one is appended
				// to the existing queue.
				List<object> opData= StaticController.DeserializeJSON(initValue[1]) as List<object>;
				for(int i = 0; i < opData.Count; i ++)
				{
					missionList.Add(new Mission(opData[i] as Dictionary<string, object>));
				}
			}
			else
			{
				//no init mission
				return;
			}
			
		}
		else
		{
			//no init mission
			return;
		}
		// In the shop, if the shop controller already exists, the missions are prepared now.
		// Otherwise the flag is set, mission mode is turned on and the shop scene is loaded,
		// leaving CheckForPreparedMission to finish the job.
		if(StaticController.instance.obranorGame == ObranorGame.Shop)
		{
			GameObject shopGame = GameObject.Find("ShopGame Controller(Clone)");
			//if shop loaded
			if(shopGame != null)
			{
				StartCoroutine(PrepareMission());
			}
			else
			{
				prepareMission = true;
				ActivateMissionMode();
				StaticController.ChangeScene("shop"+StaticController.instance.shopVersion, true);
			}
		}

		else if(StaticController.instance.obranorGame == ObranorGame.Hamster)
		{
			// The hamster and farm games find their controller by object name and keep it in DC or
			// FC for later NextMission calls.
			GameObject dc = GameObject.Find("DigController");
			DC = dc.GetComponent("DigController") as DigController;
			PrepareDigMission(DC);
		}
		else if(StaticController.instance.obranorGame == ObranorGame.Farm)
		{
			GameObject farm = GameObject.Find("FarmGameController");
			FC = farm.GetComponent("FarmGameController") as FarmGameController;
			PrepareFarmMission(FC);
		}
	}
	
	
	/// <summary>
	/// Prepares only missions whose prepared flag is false, so repeated calls leave quests that are
	/// already paired in place. In the shop the quests come from the NPC component on the "NPCHake"
	/// object.
	/// </summary>
	public virtual void ValidateMissionList()
	{
		object npc = null;
		if(StaticController.instance.obranorGame == ObranorGame.Shop)
		{
			GameObject hakeGameObject = GameObject.Find("NPCHake");
			npc = hakeGameObject.GetComponent("NPC") as NPC;
		}
		
		for(int i = 0; i < missionList.Count; i ++)
		{
			Mission mission = missionList[i];	
			if(!mission.prepared)
			{
				switch(StaticController.instance.obranorGame)
				{
				case ObranorGame.Shop:
				{
					PrepareSingleShopMission(mission, npc as NPC);
					break;
				}
				case ObranorGame.Farm:
				{
					PrepareSingleFarmMission(mission, FC);
					break;
				}
				case ObranorGame.Hamster:
				{
					PrepareSingleDigMission(mission, DC);
					break;
				}
				default:
				{
					break;
				}
				}
			}
		}
	}
	
	public virtual void PrepareSingleShopMission(Mission mission, NPC npcScript)
	{
		// Looks the quest up by the game name with the level appended; for example, name "x" and
		// level 2 give "x2".
		Quest quest = Quest.GetQuestByName(npcScript.questList, mission.segmentGameName+mission.segmentGameLevel);
		mission.associatedQuest = quest;
		mission.prepared = true;		
	}
	
	/// <summary>
	/// Builds a fresh five-round farm quest. Each game name, in either its plain or "-en" form,
	/// maps to a mode from 0 to 5, so "farm-en_digitalToText" gives 5. An unknown name is logged
	/// and keeps whatever mode the Quest constructor set.
	/// </summary>
	public virtual void PrepareSingleFarmMission(Mission mission, FarmGameController fc)
	{
		Quest quest = new Quest(fc);
		string missionGameType = mission.segmentGameName;
		if(missionGameType == "farm_analogueToAnalogue" || missionGameType == "farm-en_analogueToAnalogue")
		{
			quest.m_farmMode = 0;
		}
		else if(missionGameType == "farm_digitalToDigital" || missionGameType == "farm-en_digitalToDigital")
		{
			quest.m_farmMode = 1;
		}
		else if(missionGameType == "farm_analogueToDigital" || missionGameType == "farm-en_analogueToDigital")
		{
			quest.m_farmMode = 2;
		}
		else if(missionGameType == "farm_digitalToAnalogue" || missionGameType == "farm-en_digitalToAnalogue")
		{
			quest.m_farmMode = 3;
		}
		else if(missionGameType == "farm_analogueToText" || missionGameType == "farm-en_analogueToText")
		{
			quest.m_farmMode = 4;
		}
		else if(missionGameType == "farm_digitalToText" || missionGameType == "farm-en_digitalToText")
		{
			quest.m_farmMode = 5;
		}
		else Debug.Log("Couldnt find Minigame");
		
		// Farm levels are zero-based here: segment level 1 becomes m_gameLevel 0, whereas the dig
		// version below keeps the level unchanged.
		quest.m_gameLevel = mission.segmentGameLevel - 1;	
		quest.m_max_rounds = 5;
		mission.associatedQuest = quest;
		mission.prepared = true;
	}
	
	/// <summary>
	/// Builds a five-round dig quest: "hamster_multi" and its "_combo" form give mode 0, and
	/// "hamster_divi" and its combo form give mode 1; any other name is logged and keeps the
	/// constructor's mode.
	/// </summary>
	public virtual void PrepareSingleDigMission(Mission mission, DigController dc)
	{
		Quest quest = new Quest(dc);
		string missionGameType = mission.segmentGameName;
		if(missionGameType == "hamster_multi" || missionGameType == "hamster_multi_combo")
		{
			quest.m_digMode = 0;
		}
		else if(missionGameType == "hamster_divi" || missionGameType == "hamster_divi_combo")
		{
			quest.m_digMode = 1;
		}
		else Debug.Log("Couldnt find dig Minigame");
		
		quest.m_gameLevel = mission.segmentGameLevel;	
		quest.m_max_rounds = 5;
		mission.associatedQuest = quest;
		mission.prepared = true;
	}
	
	/// <summary>
	/// Coroutine for the shop path. It closes the progression chart and in-game menu and turns the
	/// tutorial off. It then waits for any running minigame to be force-ended, pairs every queued
	/// mission with a quest from the shop NPC and starts the first. It returns at once on an empty
	/// queue.
	/// </summary>
	public virtual IEnumerator PrepareMission()
	{
		if(missionList.Count < 1)
		{
			yield break;
		}
		
		GameObject npc = GameObject.Find("NPCHake");
		
		NPC npcScript = npc.GetComponent("NPC") as NPC;

		SceneController.instance.CloseProgressionChart();
		SceneController.instance.CloseInGameMenu();
		StaticController.tutorialStage = TutorialStage.Inactive;
		
		if(StaticController.instance.MiniGameExists())
		{
			GameObject miniGame = GameObject.FindGameObjectWithTag("MiniGameController");		
			MiniGame script = miniGame.GetComponent("MiniGame") as MiniGame;
			// Yielding the returned routine waits for the minigame to finish ending before
			// missions are set up.
			yield return script.ForceEndGame();
		}
		
		// Unlike ValidateMissionList, this re-pairs every mission, whether it is prepared or not.
		for(int i = 0; i < missionList.Count; i ++)
		{
			Mission mission = missionList[i];
			
			PrepareSingleShopMission(mission, npcScript);
		
		}
		
		DoStartMission(npcScript);
	}
	
	/// <summary>
	/// Farm counterpart of PrepareMission without the coroutine: it closes menus, prepares every
	/// mission and hands the head to the controller.
	/// </summary>
	public virtual void PrepareFarmMission(FarmGameController fc)
	{
		if(missionList.Count < 1)
		{
			return;
		}
		StaticController.tutorialStage = TutorialStage.Inactive;
		
		fc.CloseAnyMenus();
		
		for(int i = 0; i < missionList.Count; i ++)
		{
			Mission mission = missionList[i];
			
			PrepareSingleFarmMission(mission, fc);
		}
		fc.StartMission(missionList[0]);
	}
	
	/// <summary>
	/// Same steps for the dig game, except that no menus are closed.
	/// </summary>
	public virtual void PrepareDigMission(DigController dc)
	{
		if(missionList.Count < 1)
		{
			return;
		}
		
		StaticController.tutorialStage = TutorialStage.Inactive;
		
		for(int i = 0; i < missionList.Count; i ++)
		{
			Mission mission = missionList[i];
			
			PrepareSingleDigMission(mission, dc);
		}
		dc.StartMission(missionList[0]);
	}
	
	public static void StartMission(NPC npc)
	{
		instance.DoStartMission(npc);
	}
	
	/// <summary>
	/// Starts the head mission in the shop. The head must already be prepared, since its
	/// associatedQuest and that quest's m_trigger are used directly.
	/// </summary>
	public virtual void DoStartMission(NPC npc)
	{
		NPC npcScript = npc.GetComponent("NPC") as NPC;
		
		if(missionList.Count > 0)
		{
			ActivateMissionMode();
			StaticController.instance.gameType = GameType.Adventure;
			Quest quest = missionList[0].associatedQuest;
			
			// Before the minigame launches, the quest is marked accepted, its list number is
			// stored on the NPC, and the NPC is registered with SceneController.
			quest.UpdateStatus(QuestState.Accepted);
			npcScript.SetQuestCurrent(quest.GetListNumber());			
			SceneController.instance.SetCurrentNPC(npc);
			
			// Every visible trigger clone has its OnDestroy routine called directly. Then the
			// quest's own trigger starts the minigame with that trigger's default mode and level.
			GameObject[] triggers = GameObject.FindGameObjectsWithTag("Trigger");
			for(int i = 0; i < triggers.Length; i ++)
			{
				if(triggers[i].name == "VisibleTrigger(Clone)")
				{
					TriggerScript script = triggers[i].GetComponent("TriggerScript") as TriggerScript;
					script.OnDestroy();
				}	
			}
			
			TriggerScript triggerScript = quest.m_trigger.GetComponent("TriggerScript") as TriggerScript;
			triggerScript.StartMiniGame(triggerScript.miniGameController, triggerScript.defaultGameMode, triggerScript.defaultLevel);
		}
	}
	
	/// <summary>
	/// Runs PrepareMission only while the flag set by DoInitMission is on and either the active
	/// scene is the shop scene for the current shopVersion or an additive load is in progress. The
	/// flag stays on until ResetMissionMode clears it.
	/// </summary>
	public static void CheckForPreparedMission()
	{
		if(instance.prepareMission && ((UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "shop" + StaticController.instance.shopVersion) || StaticController.additiveLoad))
		{
			Debug.Log("Prepare the mission!");
			instance.StartCoroutine(instance.PrepareMission());
		}
	}
	
	// The results window of a finished mission, shared by the games; true when its play button is pressed
	public static bool DoMissionResults(int windowID, TextManager textManager, GUISkin obranorGuiSkin)
	{
		// Meant to run inside an OnGUI pass; the group is centred on the unscaled screen using the
		// popup size for MissionModeInfo.
		StaticController.windows[windowID].SetActive();
	
		int popupType = (int)PopupTypes.MissionModeInfo;
		int width = (int)StaticController.instance.GetPopupWindowWidth(popupType);
		int height = (int)StaticController.instance.GetPopupWindowHeight(popupType);
	
		GUI.BeginGroup(new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - width / 2, StaticController.Unscale(StaticController.ScreenHeight()) / 2 - height / 2, width, height));
		
		GUI.Label(new Rect(0, 0, width, height), string.Empty, GUI.skin.GetStyle("missionBoxSlice"));
		
		Rect r = new Rect(width / 2 - width * 0.45f, 32, width * 0.9f, 48);
		GUI.Label(r, textManager.GetTextSchoolService("MISSION_COMPLETED_FULL"), GUI.skin.GetStyle("missionMenuTextLabelBig"));
		
		int addedCounter = 0;
		
		if (MissionManager.HaveMoreMissions())
		{
			r = new Rect(width / 2 - 128, 32+64, width * 0.9f, 48);
			GUI.Label(r, textManager.GetTextSchoolService("MISSION_NEXT_MISSION"), GUI.skin.GetStyle("missionMenuTextLabel"));
			
			List<Mission> list = MissionManager.GetMissionList();
			
			string missionName = null;
			
			for (int i = 0; i < list.Count; i++)
			{
				// Up to three upcoming missions are listed 48 pixels apart starting at y 160, each
				// with a dot 32 pixels to the left of its name.
				r = new Rect(width / 2 - 128, 160 + (addedCounter * 48), 400, 16);
				
				// Name choice: the display name if it is non-empty, else the title, else the
				// localized "MISSION_TITLE_" text for the game name followed by the level.
				if (list[i].segmentDisplayName.ToString() != string.Empty)
					missionName = list[i].segmentDisplayName.ToString();
				else if (list[i].segmentTitle.ToString() != string.Empty)
					missionName = list[i].segmentTitle.ToString();
				else
					missionName = textManager.GetText("MISSION_TITLE_" + list[i].segmentGameName.ToString()) + " " + list[i].segmentGameLevel;
				
				GUI.Label(r, missionName, GUI.skin.GetStyle("missionMenuTextLabel"));
				
				r = new Rect(width / 2 - 160, 160 + (addedCounter * 48), 16, 16);
				GUI.Label(r, string.Empty, GUI.skin.GetStyle("missionMenuDot"));
				
				addedCounter++;
				if (addedCounter >= 3)
					break;
			}
			
			// The overflow count goes on the next row: five missions show three names and "+2" at
			// y 304.
			if(list.Count > 3)
			{
				r = new Rect(width / 2 - 128, 160 + (addedCounter * 48), 400, 16);
				GUI.Label(r, "+" + (list.Count - 3), GUI.skin.GetStyle("missionMenuTextLabel"));
			}
		}
		else
		{
			r = new Rect(width / 2 - 200, 128, 400, 200);
			GUI.Label(r, textManager.GetTextSchoolService("MISSIONS_NO_MISSIONS"), GUI.skin.GetStyle("mediumBlackTextLabel"));
		}
		
		// The play button is a 96-pixel square near the bottom, with the play symbol drawn over it
		// in a rect passed through ScaleRect with -4.
		r = new Rect(width / 2 - 67, (height - 148), 96, 96);
		bool pressed = GUI.Button(r, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice"));
		
		r = StaticController.ScaleRect(r, -4);
		GUI.DrawTexture(r, SymbolAssets.SymbolPlay(), ScaleMode.StretchToFill);
			
		GUI.EndGroup();
		// The result reflects only this GUI pass, as GUI.Button does.
		return pressed;
	}
	
	public virtual void Main()
	{
	}
}
