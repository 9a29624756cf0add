using UnityEngine;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using System;

// GameData manager
[System.Serializable]
public class GameDataManager : MonoBehaviour {
	/// <summary>
	/// Singleton component. Every static method goes through instance, so calling one before Awake
	/// has run throws a NullReferenceException.
	/// </summary>
	[System.NonSerialized]
	private static GameDataManager instance;
	
	// The current game data save state
	private Dictionary<string, object> currentShopSave = new Dictionary<string, object>();
	private Dictionary<string, object> currentFarmSave = new Dictionary<string, object>();
	private Dictionary<string, object> currentDigSave = new Dictionary<string, object>();
	
	private bool successfulGameDataDownload;
	private List<object> currentCurrencies;
	
	// Alternate uploadOrder system
	private int uploadOrder;

	// The base game data download e.g. if there is no connection
	public TextAsset junkGameData;
	
	/*
	Awake is always called before any Start functions
	This allows you to order initialization of scripts
	*/
	void Awake() {
		if (instance != null){
			/*
			If the instance reference has already been set,
			and you have another instance of GameDataManager on another GameObject
			then destroy this instance.
			*/
			Debug.Log("An instance of GameDataManager already exists");
			// Removes only this component, not its GameObject.
			Destroy(this);	
		}
		else {
			//This must be the first instance of GameDataManager so set the instance reference to this instance.
			instance = this;
		}
	}
	
	#region General-use methods
	// Clears the current game save dictionaries
	public static void ClearCurrentSaves() {
		// Clears only the in-memory copies. The saves stored in PlayerPrefs stay.
		instance.currentShopSave.Clear();
		instance.currentDigSave.Clear();
		instance.currentFarmSave.Clear();
	}
	#endregion
	
	#region Downloading
	// Main download function
	// Step 1: download game data
	public static void DownloadGameData() {
		// The flag is reset before the coroutine starts. Remote data counts only after
		// OnGameDataDownloaded sets it true.
		instance.successfulGameDataDownload = false;
		instance.StartCoroutine(StaticController.DB.DownloadGameData());
	}
	
	// Game data downloaded
	// Parse game data, overwrite save file (is last one to download)
	public static void OnGameDataDownloaded(List<object> gameDataList) {
		
		// Load upload order
		instance.uploadOrder = PlayerPrefsHandle.LoadUploadOrder(StaticController.instance.GetPlayerID());
		
		// Load removal list
		string removalListString = PlayerPrefsHandle.LoadGameDataRemovalList(StaticController.instance.GetPlayerID());
		List<object> removalList = new List<object>();
		if (removalListString.Length > 0) {
			removalList = StaticController.DeserializeJSON(removalListString) as List<object>;
		}
		
		// A null or empty list leaves every save and the download flag untouched.
		if (!RuntimeServices.EqualityOperator(gameDataList, null) && gameDataList.Count > 0) {
			
			// Expand gamedata
			List<GameData> gameDataObjectList = new List<GameData>();
			for (int i = 0; i < gameDataList.Count; i++) {
				Dictionary<string, object> gameDataDict = gameDataList[i] as Dictionary<string, object>;
				// Copies from this device are kept only when their order exceeds the stored
				// uploadOrder. uploadOrder rises with each accepted copy, so a later list entry
				// with a lower order than an earlier accepted one is skipped.
				GameData gameData = new GameData(gameDataList[i] as Dictionary<string, object>);
				
				// Find own savegame
				if (gameData.deviceToken == SystemInfo.deviceUniqueIdentifier) {
					// Not server copy: update upload order
					if (gameData.order <= instance.uploadOrder) {
						// Not the latest download, should not cause any effect, so not included in merge process
					} else {
						gameDataObjectList.Add(gameData);
						instance.uploadOrder = gameData.order;
						PlayerPrefsHandle.SaveUploadOrder(StaticController.instance.GetPlayerID(), instance.uploadOrder);
					}
				} else {
					// Copies from other devices are always merged. Each one is recorded by
					// timestamp and deviceToken in the removal list, which SaveGameData later
					// attaches to the next upload.
					gameDataObjectList.Add(gameData);
					
					// Create a new removal entry
					Dictionary<string, object> gameDataRemovalEntry = new Dictionary<string, object>();
					gameDataRemovalEntry[APIStrings.timestamp.ToString()] = gameData.timestamp.ToString(StaticController.standardDateFormat);
					gameDataRemovalEntry[APIStrings.deviceToken.ToString()] = gameData.deviceToken;

					removalList.Add(gameDataRemovalEntry);
					
					// Save the list again
					string removalString = StaticController.SerializeJSON(removalList);
					
					PlayerPrefsHandle.SaveGameDataRemovalList(StaticController.instance.GetPlayerID(), removalString);
				}
			}
			
			// Nothing to merge: successfulGameDataDownload stays false, so the Load* methods use
			// local data only.
			if (gameDataObjectList.Count < 1) {
				return;
			}
			
			// Only the active game's save is merged. Shop data is applied later through the Load*
			// methods, while the Dig and Farm controllers are reloaded here.
			ObranorGame game = StaticController.instance.obranorGame;
			if (game == ObranorGame.Shop) {
				// Merge
				instance.currentShopSave = instance.MergeSaves(gameDataObjectList);
				instance.successfulGameDataDownload = true;
				PlayerPrefsHandle.SaveCurrentGameData(StaticController.instance.GetPlayerID(), StaticController.SerializeJSON(instance.currentShopSave));
			} else if (game == ObranorGame.Hamster) {
				// Merge
				instance.currentDigSave = instance.MergeSaves(gameDataObjectList);
				instance.successfulGameDataDownload = true;
				
				// Looked up by GameObject name, so an object with exactly this name must exist in
				// the loaded scene.
				DigController dc = GameObject.Find("DigController").GetComponent("DigController") as DigController;
				// Local data is loaded first, then the merged save is applied over it.
				dc.LoadLocalData();
				dc.LoadGameData(instance.currentDigSave);
				
				// The merged save becomes the stored current save. SaveGameData and the next
				// MergeSaves read it from here.
				PlayerPrefsHandle.SaveCurrentGameData(StaticController.instance.GetPlayerID(), StaticController.SerializeJSON(instance.currentDigSave));
			} else if (game == ObranorGame.Farm) {
				// Merge
				instance.currentFarmSave = instance.MergeSaves(gameDataObjectList);
				instance.successfulGameDataDownload = true;
				
				FarmGameController fc = GameObject.Find("FarmGameController").GetComponent("FarmGameController") as FarmGameController;
				fc.LoadLocalData();
				fc.LoadGameData(instance.currentFarmSave);
				
				PlayerPrefsHandle.SaveCurrentGameData(StaticController.instance.GetPlayerID(), StaticController.SerializeJSON(instance.currentFarmSave));
			}
		}
	}
	#endregion Downloading
	
	#region Currencies
	public static void DownloadCurrencies() {
		instance.StartCoroutine(StaticController.DB.DownloadCurrencies());
	}
	
	/// <summary>
	/// Only the entry tagged zen is used; if several appear, the last one wins.
	/// </summary>
	public static void OnCurrenciesDownloaded(List<object> currencies) {
		if(currencies.Count > 0) {
			// We have currencies
			instance.currentCurrencies = currencies;
			for(int i = 0; i < instance.currentCurrencies.Count; i++) {
				Dictionary<string, object> currencyDict = instance.currentCurrencies[i] as Dictionary<string, object>;
				
				if((currencyDict[APIStrings.tag.ToString()] as string) == APIStrings.zen.ToString()) {
					int zenAmount;
					// The value may arrive as a string or a number. `as string` yields null for a
					// number, TryParse then fails, and Convert.ToInt32 handles the boxed value.
					if(int.TryParse(currencyDict[APIStrings.value.ToString()] as string, out zenAmount)) {
						StaticController.instance.SetCurrentZen(zenAmount);
						PlayerPrefsHandle.SaveZen(StaticController.instance.GetPlayerID(), zenAmount);
					} else {
						zenAmount = Convert.ToInt32(currencyDict[APIStrings.value.ToString()] as object);
						StaticController.instance.SetCurrentZen(zenAmount);
						PlayerPrefsHandle.SaveZen(StaticController.instance.GetPlayerID(), zenAmount);
					}
				}
			}
			
			// Only load currency shizzles in the game
			ObranorGame game = StaticController.instance.obranorGame;
			if(game == ObranorGame.Shop) {
				// Shop currencies
			} else if (game == ObranorGame.Hamster) {
				// Hamster currencies
			} else if (game == ObranorGame.Farm) {
				// Farm currencies
			}
		}
	}
	
	/// <summary>
	/// The local total is changed and stored at once. Only the delta is queued for upload, so a
	/// negative amount spends.
	/// </summary>
	public static void ModZen(int amount) {
		int newAmount = StaticController.instance.GetCurrentZen() + amount;
		StaticController.instance.SetCurrentZen(newAmount);
		PlayerPrefsHandle.SaveZen(StaticController.instance.GetPlayerID(), StaticController.instance.GetCurrentZen());
		instance.AddCurrencyUpdateToUploadQueue(amount);
	}
	#endregion
	
	#region SpecificGameData
	public static void AddSegmentResult(string segmentTag, int numberOfLevels, int numberOfTries, string missionId) {
		instance.AddSegmentResultToUploadQueue(segmentTag, numberOfLevels, numberOfTries, missionId);
	}
	
	public static void AddEmptyGameData() {
		Dictionary<string, object> metadata = new Dictionary<string, object>();
		Dictionary<string, object> emptyGameSave = new Dictionary<string, object>();
		instance.SaveGameData(emptyGameSave, SaveStrings.empty.ToString(), metadata);
	}
	
	/// <summary>
	/// Only quests with a highscore above 0 are written. Progression is replaced as a whole, so
	/// quests at 0 drop out of the saved entry.
	/// </summary>
	public static void ShopQuestUpdate(List<Quest> questList) {
		Dictionary<string, object> questDict = new Dictionary<string, object>();
		for (int i = 0; i < questList.Count; i++) {
			// Is always >= 0, because if unlocked it has 0 points, or more
			if (questList[i].GetHighscore() > 0) {
				Dictionary<string, object> questEntry = new Dictionary<string, object>();
				if (questDict.ContainsKey(questList[i].GetName())) {
					questEntry = questDict[questList[i].GetName()] as Dictionary<string, object>;
				}
				
				// m_unlocked of 2 or more counts as cleared.
				bool isCleared = questList[i].m_unlocked >= 2;
				questEntry[SaveStrings.questCleared.ToString()] = isCleared;
				questEntry[SaveStrings.questScore.ToString()] = questList[i].GetHighscore();
				
				questDict.Add(questList[i].GetName(), questEntry);

			}
		}
		
		// Now send the quest entries to the server
		instance.SaveGameData(instance.currentShopSave, SaveStrings.progression.ToString(), questDict);
	}
	
	/// <summary>
	/// Only purchased rewards are written: 1 if active, 0 if not. LoadShopRewards treats 1 as
	/// equipped.
	/// </summary>
	public static void ShopRewardUpdate(List<Reward> rewardList) {
		Dictionary<string, object> rewardDict = new Dictionary<string, object>();
		for (int i = 0; i < rewardList.Count; i++) {
			Reward r = rewardList[i];
			if (r.m_purchased) {
				if (r.m_activated) {
					rewardDict.Add(r.GetName(), 1);
				} else {
					rewardDict.Add(r.GetName(), 0);
				}
			}
		}
		
		instance.SaveGameData(instance.currentShopSave, SaveStrings.rewards.ToString(), rewardDict);
	}
	
	public static void ShopAvatarUpdate(ZAvatar avatar) {
		PlayerPrefsHandle.SaveAvatar(StaticController.instance.GetPlayerID(), StaticController.instance.currentAvatar);
		// Format "0;hair;head;body", ';'-separated, with the first field always "0".
		string avatarString = "0;"+avatar.m_hair+";"+avatar.m_head+";"+avatar.m_body;
		instance.SaveGameData(instance.currentShopSave, SaveStrings.avatar.ToString(), avatarString);
	}

	public static void ShopStoryProgressUpdate(int cinematicStage) {
		instance.SaveGameData(instance.currentShopSave, SaveStrings.storyProgress.ToString(), cinematicStage);
	}
	
	/// <summary>
	/// Counts up to the index of the last quest whose m_unlocked is not 0, plus one if the final
	/// quest is at 2. For example, [2,2,1,0,0] gives 2, and five quests all at 2 give 5. The list
	/// must not be empty, because the final entry is read.
	/// </summary>
	public static void FarmQuestUpdate(List<FarmQuest> questList) {
		// If last quest is unlocked
		// Dont count last quest, the player doesnt need to play it
		int unlockedQuests = 0;
		for(int i = 0; i < questList.Count; i++) {
			if(questList[i].m_unlocked != 0) {
				unlockedQuests = i;
			}
		}
		
		if (questList[questList.Count-1].m_unlocked == 2) {
			unlockedQuests++;
		}
		
		instance.SaveGameData(instance.currentFarmSave, SaveStrings.progression.ToString(), unlockedQuests);
	}
	
	/// <summary>
	/// Each array is packed into one int by GetPow2Value. MergeFarmRewards unpacks them as 9 pens.
	/// </summary>
	public static void FarmRewardUpdate(int[] penAmounts, int[] penLevels) {
		// Get the values as one int
		Dictionary<string, object> rewardDict = new Dictionary<string, object>();
		rewardDict.Add(SaveStrings.penAmounts.ToString(), StaticController.GetPow2Value(penAmounts));
		rewardDict.Add(SaveStrings.penLevels.ToString(), StaticController.GetPow2Value(penLevels));

		instance.SaveGameData(instance.currentFarmSave, SaveStrings.rewards.ToString(), rewardDict);
	}
	
	public static void FarmStoryProgressUpdate(bool introPlayed) {
		instance.SaveGameData(instance.currentFarmSave, SaveStrings.storyProgress.ToString(), introPlayed);
	}
	
	public static void FarmTutorialUpdate(int tutorialStage) {
		instance.SaveGameData(instance.currentFarmSave, SaveStrings.tutorialStage.ToString(), tutorialStage);
	}
	
	public static void DigQuestUpdate(string quests, int currentQuest) {
		Dictionary<string, object> questDict = new Dictionary<string, object>();
		questDict.Add(SaveStrings.questString.ToString(), quests);
		questDict.Add(SaveStrings.questCurrent.ToString(), currentQuest);
		
		instance.SaveGameData(instance.currentDigSave, SaveStrings.progression.ToString(), questDict);
	}
	
	/// <summary>
	/// An itemId of -1 means nothing new was bought. Ids are kept as a ';'-separated list without
	/// duplicates. For example, "3;7" plus 5 gives "3;7;5".
	/// </summary>
	public static void DigRewardUpdate(int itemId, int equippedBody, int equippedFace, int equippedHead) {
		Dictionary<string, object> rewardDict = new Dictionary<string, object>();
		string purchasedString = PlayerPrefsHandle.LoadDigItems(StaticController.instance.GetPlayerID());
		if(itemId != -1) {
			if (purchasedString.Length > 0) {
				string[] purchased = purchasedString.Split(";"[0]);
				if(!ArrayContains(purchased,itemId.ToString())) {
					purchasedString = purchasedString + ";" + itemId;
				}
			} else {
				purchasedString = itemId.ToString();
			}
		}
		rewardDict[SaveStrings.purchased.ToString()] = purchasedString;
		rewardDict[SaveStrings.equippedBody.ToString()] = equippedBody;
		rewardDict[SaveStrings.equippedFace.ToString()] = equippedFace;
		rewardDict[SaveStrings.equippedHead.ToString()] = equippedHead;
		
		instance.SaveGameData(instance.currentDigSave, SaveStrings.rewards.ToString(), rewardDict);
	}
	
	public static void DigTutorialUpdate(int tutorialStage) {
		instance.SaveGameData(instance.currentDigSave, SaveStrings.tutorialStage.ToString(), tutorialStage);
	}
	
	// Save any kind of game data into the game save, overwrite it, and put it in the upload queue
	void SaveGameData(Dictionary<string, object> gameSave, string type, object toAdd) {
		// Load for certainty, should be same as gameSave
		string curSaveString = PlayerPrefsHandle.LoadCurrentGameData(StaticController.instance.GetPlayerID());
		// A non-empty stored save replaces the passed dictionary, so the in-memory save is only
		// written to when nothing is stored.
		if(curSaveString.Length > 0) {
			gameSave = StaticController.DeserializeJSON(curSaveString) as Dictionary<string, object>;
		}
		
		// Save to currentGameSave, overwrite the old value
		if(!RuntimeServices.EqualityOperator(gameSave, null)) {
			gameSave[type] = toAdd;
		} else {
			gameSave = new Dictionary<string, object>();
			gameSave.Add(type, toAdd);
		}
		
		// Update uploadOrder
		uploadOrder = PlayerPrefsHandle.LoadUploadOrder(StaticController.instance.GetPlayerID());
		// Each save raises the order by one. OnGameDataDownloaded uses it to ignore this device's
		// older server copies.
		uploadOrder++;
		PlayerPrefsHandle.SaveUploadOrder(StaticController.instance.GetPlayerID(), uploadOrder);
		
		// Save it all again
		PlayerPrefsHandle.SaveCurrentGameData(StaticController.instance.GetPlayerID(), StaticController.SerializeJSON(gameSave));
		
		// Get the removal list
		List<object> removals = new List<object>();
		// The removal list is read and then emptied. Its entries continue only inside the game
		// data queued below.
		string removalString = PlayerPrefsHandle.LoadGameDataRemovalList(StaticController.instance.GetPlayerID());
		if(removalString.Length > 0) {
			removals = StaticController.DeserializeJSON(removalString) as List<object>;
		}
		
		// Clear it
		PlayerPrefsHandle.SaveGameDataRemovalList(StaticController.instance.GetPlayerID(), string.Empty);
		
		
		// Recreate gamedata
		GameData gameData = new GameData(gameSave, uploadOrder, SystemInfo.deviceUniqueIdentifier, removals);
		
		Dictionary<string, object> gameDataDict = gameData.ToDict();
		
		// Upload queue!!! THIS IS WHERE THE MAGIC HAPPENS
		AddGameDataToUploadQueue(gameDataDict);
	}
	
	
	/*
	Functions that are called from the QuestManager and RewardsManager in StaticController
	No explicit way to load remote load those yet
	*/
	#region Local load quests function
	public static void LoadShopQuests(List<Quest> questList) {
		// Load locally quests
		PlayerPrefsHandle.LoadShopQuests(StaticController.instance.GetPlayerID(), questList);
		
		// Load remote quests
		if(instance.successfulGameDataDownload) {
			// Local data is loaded first. When a download succeeded, remote entries override it
			// per quest.
			if(instance.currentShopSave.ContainsKey(SaveStrings.progression.ToString())) {
				Dictionary<string, object> questDict = instance.currentShopSave[SaveStrings.progression.ToString()] as Dictionary<string, object>;
				
				// Iterate through quests to see if we have existing data in the dict
				for (int j = 0; j < questList.Count; j++) {
					if(questDict.ContainsKey(questList[j].GetName())) {
						Debug.Log("QuestDict contains "+questList[j].GetName()+" ("+j+") - Update it!");
						Dictionary<string, object> questEntry = questDict[questList[j].GetName()] as Dictionary<string, object>;
						
						// Quest cleared info, update quest here
						// But not the score
						bool saveshopOnly = true;
						// A cleared remote quest is marked Rewarded. Otherwise only the score is
						// taken, and the save passes saveshopOnly true.
						if(Convert.ToBoolean(questEntry[SaveStrings.questCleared.ToString()])) {
							questList[j].UpdateStatus(QuestState.Rewarded);
							saveshopOnly = false;
						}
						
						// Quest highscore
						int score = Convert.ToInt32(questEntry[SaveStrings.questScore.ToString()]);
						questList[j].SetHighscore(score);
						
						// One PP load too much, but this keeps the functionality consistent
						PlayerPrefsHandle.SaveShopQuest(StaticController.instance.GetPlayerID(), questList[j], saveshopOnly);
					}
				}
			}
		}
	}
	#endregion Local load quests function
	
	#region Local load shop rewards function
	public static void LoadShopRewards() {
		// Load locally rewards
		PlayerPrefsHandle.LoadShopRewards(StaticController.instance.GetPlayerID());

		// Load remote rewards
		if(instance.successfulGameDataDownload) {
			if(instance.currentShopSave.ContainsKey(SaveStrings.rewards.ToString())) {
				Dictionary<string, object> rewardDict = instance.currentShopSave[SaveStrings.rewards.ToString()] as Dictionary<string, object>;
				for (int j = 0; j < StaticController.instance.rewardList.Count; j++) {
					Reward reward = StaticController.instance.rewardList[j];
					// Reward must be in dict
					if(rewardDict.ContainsKey(reward.GetName())) {
						Debug.Log("RewardDict contains "+reward.GetName()+" ("+j+") - Unlock it!");
						// Reward can only be in there if it is unlocked
						reward.m_purchased = true;
						reward.m_unlocked = 2;
						// If reward is equal to 1, it was equipped
						if(Convert.ToInt32(rewardDict[reward.GetName()]) == 1) {
							reward.Activate();
						}
						
						PlayerPrefsHandle.SaveShopReward(StaticController.instance.GetPlayerID(), reward);
					}
				}
			}
		}
	}
	#endregion Local load shop rewards function
	
	#region Local load shop story progress function
	public static void LoadShopStoryProgress() {
		// Load locally story progress
		PlayerPrefsHandle.LoadShopStoryProgress(StaticController.instance.GetPlayerID());
		
		// Load remote story progress
		if(instance.successfulGameDataDownload) {
			if(instance.currentShopSave.ContainsKey(SaveStrings.storyProgress.ToString())) {
				int cinematicInt = Convert.ToInt32(instance.currentShopSave[SaveStrings.storyProgress.ToString()]);
				StaticController.cinematicStage = (CinematicStage)(cinematicInt);
				PlayerPrefsHandle.SaveShopStoryProgress(StaticController.instance.GetPlayerID(), cinematicInt);
			} else {
				Debug.Log("Shop save doesn't contain key " + SaveStrings.storyProgress.ToString());
			}
		}
	}
	#endregion Local load shop story progress function
	
	#region Local load shop avatar
	public static void LoadShopAvatar() {
		// Load locally avatar
		PlayerPrefsHandle.LoadAvatar(StaticController.instance.GetPlayerID());
		
		// Load remote avatar
		if(instance.successfulGameDataDownload) {
			if(instance.currentShopSave.ContainsKey(SaveStrings.avatar.ToString())) {
				string avatarString = instance.currentShopSave[SaveStrings.avatar.ToString()] as string;
				string[] avatarBits = avatarString.Split(";"[0]);
				
				int hair; int body; int face; int gender;
				// All four fields must parse. If any fails, the locally loaded avatar stays.
				if(int.TryParse(avatarBits[0],out gender)
				&& int.TryParse(avatarBits[1],out body)
				&& int.TryParse(avatarBits[2],out face)
				&& int.TryParse(avatarBits[3],out hair)) {
					StaticController.instance.SetPlayerGotAvatar(true);
					StaticController.instance.currentAvatar = new ZAvatar(body,face,hair);
					PlayerPrefsHandle.SaveAvatar(StaticController.instance.GetPlayerID(), StaticController.instance.currentAvatar);
				}
			}
		}
	}
	#endregion Local load shop avatar
	#endregion
	
	#region Merging saves
	/// <summary>
	/// Folds all saves oldest-first into the oldest one's data dictionary, which is changed in
	/// place and returned. Each game merges only its own keys.
	/// </summary>
	private Dictionary<string, object> MergeSaves(List<GameData> gameDataList) {
		Debug.Log("Merge saves");
		
		// Check if the local game save is also present on the server, if not add it to the gamesave list
		// This is the scenario where no connection was established prior to the download
		string curSaveString = PlayerPrefsHandle.LoadCurrentGameData(StaticController.instance.GetPlayerID());
		// The stored local save gets a default DateTime, which is the earliest possible, so it
		// sorts first and becomes the base that newer saves are merged onto. The caller's list is
		// extended.
		if(curSaveString.Length > 0) {
			// Create a gamedata out of the locally stored game data
			GameData localSave = new GameData(new System.DateTime(), StaticController.DeserializeJSON(curSaveString) as Dictionary<string, object>, 0, string.Empty);
			// Dump it in the mix
			gameDataList.Add(localSave);
		}
		
		// List.Sort is unstable, so saves with equal timestamps have no guaranteed order.
		gameDataList.Sort(SortByTimeStamp);
		
		Dictionary<string, object> gameSave = gameDataList[0].data;
		
		for (int i = 1; i < gameDataList.Count; i++) {
			Dictionary<string, object> toAdd = gameDataList[i].data;
			ObranorGame game = StaticController.instance.obranorGame;
			if (game == ObranorGame.Shop) {
				// Merge CinematicStage
				MergeUsingHighestValue(gameSave, toAdd, SaveStrings.storyProgress.ToString());
				// Merge shop-specific data
				MergeShopAvatar(gameSave, toAdd);
				MergeShopQuests(gameSave, toAdd);
				MergeShopRewards(gameSave, toAdd);
			} else if (game == ObranorGame.Hamster) {
				// Merge Dig-specific data
				// Quests
				MergeDigQuests(gameSave, toAdd);
				// Rewards
				MergeDigRewards(gameSave, toAdd);
				// Merge general data
				MergeUsingHighestValue(gameSave, toAdd, SaveStrings.tutorialStage.ToString());
			} else if (game == ObranorGame.Farm) {
				// Merge general data
				MergeUsingHighestValue(gameSave, toAdd, SaveStrings.progression.ToString());
				// Merge Farm-specific data
				// Shown introduction?
				MergeFarmStoryProgress(gameSave, toAdd);
				// Rewards
				MergeFarmRewards(gameSave, toAdd);
				// Merge general data
				MergeUsingHighestValue(gameSave, toAdd, SaveStrings.tutorialStage.ToString());
			}
		}
		
		return gameSave;
	}
	
	/// <summary>
	/// Later saves overwrite, so the newest avatar wins.
	/// </summary>
	private void MergeShopAvatar(Dictionary<string, object> target, Dictionary<string, object> toAdd) {
		if (toAdd.ContainsKey(SaveStrings.avatar.ToString())) {
			string mergeItem = toAdd[SaveStrings.avatar.ToString()] as string;
			target[SaveStrings.avatar.ToString()] = mergeItem;
		}
	}
	
	private void MergeShopQuests(Dictionary<string, object> target, Dictionary<string, object> toAdd) {
		if (toAdd.ContainsKey(SaveStrings.progression.ToString())) {
			// "progression": {"Racing" : {"score": 123, "cleared": True}}
			Dictionary<string, object> mergeProgression = toAdd[SaveStrings.progression.ToString()] as Dictionary<string, object>;
			if (target.ContainsKey(SaveStrings.progression.ToString())) {
				Dictionary<string, object> targetProgression = target[SaveStrings.progression.ToString()] as Dictionary<string, object>;
				foreach(KeyValuePair<string, object> quest in mergeProgression) {
					Dictionary<string, object> questProgression = quest.Value as Dictionary<string, object>;
					// See if the quest progression exists in the target
					if (targetProgression.ContainsKey(quest.Key)) {
						// Cleared status only ever goes to true, and the score keeps the maximum.
						// Quests missing from the target are copied over by reference.
						Dictionary<string, object> targetQuestProgression = targetProgression[quest.Key] as Dictionary<string, object>;
						// If on one side the quest is cleared, use that value
						if (Convert.ToBoolean(questProgression[SaveStrings.questCleared.ToString()])) {
							targetQuestProgression[SaveStrings.questCleared.ToString()] = true;
						}
						// For the highscore, use the highest value
						int questHighscore = Convert.ToInt32(questProgression[SaveStrings.questScore.ToString()]);
						if(questHighscore > Convert.ToInt32(targetQuestProgression[SaveStrings.questScore.ToString()])) {
							targetQuestProgression[SaveStrings.questScore.ToString()] = questHighscore;
						}
					} else {
						targetProgression[quest.Key] = quest.Value;
					}
				}
			} else {
				// Target is empty, we can dump the toAdd without any worries
				target[SaveStrings.progression.ToString()] = mergeProgression;
			}
		}
	}
	
	private void MergeShopRewards(Dictionary<string, object> target, Dictionary<string, object> toAdd) {
		if (toAdd.ContainsKey(SaveStrings.rewards.ToString())) {
			// "rewards": {"greenShirt" : 1}
			Dictionary<string, object> mergeRewards = toAdd[SaveStrings.rewards.ToString()] as Dictionary<string, object>;
			if (target.ContainsKey(SaveStrings.rewards.ToString())) {
				Dictionary<string, object> targetRewards = target[SaveStrings.rewards.ToString()] as Dictionary<string, object>;
				foreach(KeyValuePair<string, object> reward in mergeRewards) {
					// The newest value wins per reward name. Rewards found only in the target
					// stay.
					targetRewards[reward.Key] = reward.Value;
				}
			} else {
				// Target is empty, we can dump the toAdd without any worries
				target[SaveStrings.rewards.ToString()] = mergeRewards;
			}
		}

	}

	/// <summary>
	/// Intro played is a logical OR of both sides.
	/// </summary>
	private void MergeFarmStoryProgress(Dictionary<string, object> target, Dictionary<string, object> toAdd) {
		if (toAdd.ContainsKey(SaveStrings.storyProgress.ToString())) {
			bool introPlayed = Convert.ToBoolean(toAdd[SaveStrings.storyProgress.ToString()]);
			if (target.ContainsKey(SaveStrings.storyProgress.ToString())) {
				bool targetPlayed = Convert.ToBoolean(target[SaveStrings.storyProgress.ToString()]);
				// Use highest value!
				if (introPlayed || targetPlayed) {
					introPlayed = true;
				}
			}
			target[SaveStrings.storyProgress.ToString()] = introPlayed;
		}
	}
	
	private void MergeFarmRewards(Dictionary<string, object> target, Dictionary<string, object> toAdd) {
		if (toAdd.ContainsKey(SaveStrings.rewards.ToString())) {
			// Both sides are unpacked into 9 pens, with a missing key read as 0. Each pen keeps
			// the larger amount and level, and the result is repacked.
			int numberOfPens = 9; // Eh
			Dictionary<string, object> mergeRewards = toAdd[SaveStrings.rewards.ToString()] as Dictionary<string, object>;
			int mergePenAmounts;
			if (mergeRewards.ContainsKey(SaveStrings.penAmounts.ToString())) {
				mergePenAmounts = Convert.ToInt32(mergeRewards[SaveStrings.penAmounts.ToString()]);
			} else {
				mergePenAmounts = 0;
			}
			int mergePenLevels;
			if (mergeRewards.ContainsKey(SaveStrings.penLevels.ToString())) {
				mergePenLevels = Convert.ToInt32(mergeRewards[SaveStrings.penLevels.ToString()]);
			} else {
				mergePenLevels = 0;
			}
			int[] mergePenAmountsList = StaticController.SetFromPow2Value(mergePenAmounts, numberOfPens);
			int[] mergePenLevelsList = StaticController.SetFromPow2Value(mergePenLevels, numberOfPens);
			
			if (target.ContainsKey(SaveStrings.rewards.ToString())) {
				Dictionary<string, object> targetRewards = target[SaveStrings.rewards.ToString()] as Dictionary<string, object>;
				int targetPenAmounts;
				if (targetRewards.ContainsKey(SaveStrings.penAmounts.ToString())) {
					targetPenAmounts = Convert.ToInt32(targetRewards[SaveStrings.penAmounts.ToString()]);
				} else {
					targetPenAmounts = 0;
				}
				int targetPenLevels;
				if (targetRewards.ContainsKey(SaveStrings.penLevels.ToString())) {
					targetPenLevels = Convert.ToInt32(targetRewards[SaveStrings.penLevels.ToString()]);
				} else {
					targetPenLevels = 0;
				}
				int[] targetPenAmountsList = StaticController.SetFromPow2Value(targetPenAmounts, numberOfPens);
				int[] targetPenLevelsList = StaticController.SetFromPow2Value(targetPenLevels, numberOfPens);
				
				// Check which pen has the most animals, use that value
				// Check which pen has the highest level, use that value
				for (int i = 0; i < numberOfPens; i++) {
					if(mergePenAmountsList[i] > targetPenAmountsList[i]) {
						targetPenAmountsList[i] = mergePenAmountsList[i];
					}
					if(mergePenLevelsList[i] > targetPenLevelsList[i]) {
						targetPenLevelsList[i] = mergePenLevelsList[i];
					}
				}
				
				targetRewards[SaveStrings.penAmounts.ToString()] = StaticController.GetPow2Value(targetPenAmountsList);
				targetRewards[SaveStrings.penLevels.ToString()] = StaticController.GetPow2Value(targetPenLevelsList);
				
				target[SaveStrings.rewards.ToString()] = targetRewards;
			} else {
				target[SaveStrings.rewards.ToString()] = mergeRewards;
			}
		}

	}
	
	private void MergeDigQuests(Dictionary<string, object> target, Dictionary<string, object> toAdd) {
		if (toAdd.ContainsKey(SaveStrings.progression.ToString())) {
			Dictionary<string, object> mergeProgression = toAdd[SaveStrings.progression.ToString()] as Dictionary<string, object>;
			string mergeQuests;
			if (mergeProgression.ContainsKey(SaveStrings.questString.ToString())) {
				mergeQuests = mergeProgression[SaveStrings.questString.ToString()] as string;
			} else {
				mergeQuests = string.Empty;
			}
			int mergeCurrent;
			if (mergeProgression.ContainsKey(SaveStrings.questCurrent.ToString())) {
				mergeCurrent = Convert.ToInt32(mergeProgression[SaveStrings.questCurrent.ToString()]);
			} else {
				mergeCurrent = 0;
			}
			
			// Only a strictly longer quest string replaces the target, and its current quest comes
			// with it. Equal lengths keep the target.
			if (target.ContainsKey(SaveStrings.progression.ToString())) {
				Dictionary<string, object> targetProgression = target[SaveStrings.progression.ToString()] as Dictionary<string, object>;
				
				string targetQuests =  targetProgression[SaveStrings.questString.ToString()] as string;
				int targetCurrent = Convert.ToInt32(targetProgression[SaveStrings.questCurrent.ToString()]);
				
				// Use highest value, as others might've already swapped
				if (mergeQuests.Length > targetQuests.Length) {
					targetQuests = mergeQuests;
					targetCurrent = mergeCurrent;
					
					targetProgression[SaveStrings.questString.ToString()] = targetQuests;
					targetProgression[SaveStrings.questCurrent.ToString()] = targetCurrent;
					
					target[SaveStrings.progression.ToString()] = targetProgression;
				}
			} else {
				target[SaveStrings.progression.ToString()] = mergeProgression;
			}
		}
	}
	
	/// <summary>
	/// Purchased ids become the union of both sides. Equipped slots come from the newer save.
	/// </summary>
	private void MergeDigRewards(Dictionary<string, object> target, Dictionary<string, object> toAdd) {
		if (toAdd.ContainsKey(SaveStrings.rewards.ToString())) {
			Dictionary<string, object> mergeRewards = toAdd[SaveStrings.rewards.ToString()] as Dictionary<string, object>;
			string mergePurchased = mergeRewards[SaveStrings.purchased.ToString()] as string;
			int mergeBodySlot = Convert.ToInt32(mergeRewards[SaveStrings.equippedBody.ToString()]);
			int mergeFaceSlot = Convert.ToInt32(mergeRewards[SaveStrings.equippedFace.ToString()]);
			int mergeHeadSlot = Convert.ToInt32(mergeRewards[SaveStrings.equippedHead.ToString()]);
			
			if (target.ContainsKey(SaveStrings.rewards.ToString())) {
				Dictionary<string, object> targetRewards = target[SaveStrings.rewards.ToString()] as Dictionary<string, object>;
				
				string targetPurchased = targetRewards[SaveStrings.purchased.ToString()] as string;
				
				// Check items that might not have been added in the target purchased string
				string[] mergePurchasedList = mergePurchased.Split(";"[0]);
				string[] targetPurchasedList = targetPurchased.Split(";"[0]);
				foreach (string purchase in mergePurchasedList) {
					if (!ArrayContains(targetPurchasedList, purchase)) {
						targetPurchased = targetPurchased + ";" + purchase;
					}
				}
				
				targetRewards[SaveStrings.purchased.ToString()] = targetPurchased;
				targetRewards[SaveStrings.equippedBody.ToString()] = mergeBodySlot;
				targetRewards[SaveStrings.equippedFace.ToString()] = mergeFaceSlot;
				targetRewards[SaveStrings.equippedHead.ToString()] = mergeHeadSlot;
				
				target[SaveStrings.rewards.ToString()] = targetRewards;
			} else {
				target[SaveStrings.rewards.ToString()] = mergeRewards;
			}
		}
	}
	
	// This works for Int values
	private void MergeUsingHighestValue(Dictionary<string, object> target, Dictionary<string, object> toAdd, string key) {
		// Keeps the larger integer. A key present only in the target is left as is.
		// Convert.ToInt32 also accepts booleans (true becomes 1), and the stored value becomes an
		// int.
		Debug.Log("Merge using highest value");
		if (toAdd.ContainsKey(key)) {
			int mergeValue = Convert.ToInt32(toAdd[key]);
			if (target.ContainsKey(key)) {
				int targetValue = Convert.ToInt32(target[key]);
				if (targetValue > mergeValue) {
					mergeValue = targetValue; // Use highest value
				}
			}
			target[key] = mergeValue;
			Debug.Log("Added "+mergeValue);
		}

	}
	#endregion
	
	#region Upload queue
	// Adding stuff to the upload queue
	// Segment
	private void AddSegmentResultToUploadQueue(string segmentTag, int numberOfLevels, int numberOfTries, string missionId) {
		// Results accumulate in the stored queue. Each one gets a fresh GUID, so identical results
		// stay distinct entries. With useServer off, nothing is queued.
		Debug.Log("Adding segment result for "+segmentTag+": levels = "+numberOfLevels+", tries = "+numberOfTries);
		if(!StaticController.useServer) {
			return;
		}
		
		// Load the locally stored upload queue
		string queueString = PlayerPrefsHandle.LoadUploadQueue(StaticController.instance.GetPlayerID());
		Dictionary<string, object> uploadQueue = new Dictionary<string, object>();
		if(queueString.Length > 0) {
			uploadQueue = StaticController.DeserializeJSON(queueString) as Dictionary<string, object>;
		}
		
		// Load the segment result list from the uploadqueue
		List<object> segmentResultList = new List<object>();
		if(uploadQueue.ContainsKey(APIStrings.segmentResults.ToString())) {
			segmentResultList = uploadQueue[APIStrings.segmentResults.ToString()] as List<object>;
		}
		
		// Create a new uuid for the current result
		string segmentUUID = System.Guid.NewGuid().ToString();
		
		// Create a new segment result
		SegmentResult result = new SegmentResult(segmentUUID, segmentTag, numberOfLevels, numberOfTries, missionId);
		
		// Add it to the list
		segmentResultList.Add(result.ToDict());
		
		// Save it to the dictionary
		uploadQueue[APIStrings.segmentResults.ToString()] = segmentResultList;
		
		// Save the dictionary to PlayerPrefs
		string newUploadQueueString = StaticController.SerializeJSON(uploadQueue);
		// A delayed upload is started on every call.
		PlayerPrefsHandle.SaveUploadQueue(StaticController.instance.GetPlayerID(), newUploadQueueString);
		
		// Delayed upload: prevents multiple uploads when string quickly adding multiple results
		StartCoroutine(StaticController.DB.DelayedUpload());
	}
	
	// Currency
	private void AddCurrencyUpdateToUploadQueue(int amount) {
		if(!StaticController.useServer) {
			return;
		}

		// Load the locally stored upload queue
		string queueString = PlayerPrefsHandle.LoadUploadQueue(StaticController.instance.GetPlayerID());
		Dictionary<string, object> uploadQueue = new Dictionary<string, object>();
		if(queueString.Length > 0) {
			uploadQueue = StaticController.DeserializeJSON(queueString) as Dictionary<string, object>;
		}
		
		// Load the currency update list from the uploadqueue
		List<object> currencyUpdateList = new List<object>();
		if(uploadQueue.ContainsKey(APIStrings.currencies.ToString())) {
			currencyUpdateList = uploadQueue[APIStrings.currencies.ToString()] as List<object>;
		}
		
		// Create a new uuid for the current result
		string currencyUpdateUUID = System.Guid.NewGuid().ToString();
		
		// Create a new currency update
		CurrencyUpdate result = new CurrencyUpdate(currencyUpdateUUID, APIStrings.zen.ToString(), amount);
		
		// Add it to the list
		currencyUpdateList.Add(result.ToDict());
		
		// Save it to the dictionary
		uploadQueue[APIStrings.currencies.ToString()] = currencyUpdateList;
		
		// Save the dictionary to PlayerPrefs
		string newUploadQueueString = StaticController.SerializeJSON(uploadQueue);
		PlayerPrefsHandle.SaveUploadQueue(StaticController.instance.GetPlayerID(), newUploadQueueString);
		
		// Delayed upload: prevents multiple uploads when string quickly adding multiple results
		StartCoroutine(StaticController.DB.DelayedUpload());
	}
	
	// Gamedata
	private void AddGameDataToUploadQueue(Dictionary<string, object> dict) {
		// Only one game data entry is kept in the queue, and each call replaces it, while segment
		// and currency entries accumulate.
		if(!StaticController.useServer) {
			return;
		}

		// Load the locally stored upload queue
		string queueString = PlayerPrefsHandle.LoadUploadQueue(StaticController.instance.GetPlayerID());
		Dictionary<string, object> uploadQueue = new Dictionary<string, object>();
		if(queueString.Length > 0) {
			uploadQueue = StaticController.DeserializeJSON(queueString) as Dictionary<string, object>;
		}
		
		// Add gamedata to the uploadQueue
		if(uploadQueue.ContainsKey(APIStrings.gameData.ToString())) {
			uploadQueue[APIStrings.gameData.ToString()] = dict;
		} else {
			uploadQueue.Add(APIStrings.gameData.ToString(), dict);
		}
		
		// Save the dictionary to PlayerPrefs
		string newUploadQueueString = StaticController.SerializeJSON(uploadQueue);
		
		PlayerPrefsHandle.SaveUploadQueue(StaticController.instance.GetPlayerID(), newUploadQueueString);
		
		// Delayed upload: prevents multiple uploads when string quickly adding multiple results
		StartCoroutine(StaticController.DB.DelayedUpload());
	}
	#endregion
	
	#region Other methods
	/// <summary>
	/// Ascending, so the oldest save comes first.
	/// </summary>
	private int SortByTimeStamp(GameData x, GameData y) {
		return x.timestamp.CompareTo(y.timestamp);
	}
	
	/// <summary>
	/// Ordinal string comparison that stops at the first match. An empty array gives false.
	/// </summary>
	private static bool ArrayContains(string[] array, string item) {
		bool inList = false;
		foreach (string i in array) { if ( (inList = (item == i)) == true ) { break; }; };
		return inList;
	}
	#endregion
}
