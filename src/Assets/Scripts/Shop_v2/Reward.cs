/*
 * Holds one reward from a progression tree: its position, cost, unlock, purchase and activation
 * flags, an optional group key it shares with other rewards, and a key naming the scene object it
 * restyles. Purchase marks the reward bought and then, based on the tree position or the list
 * number, advances the progression tier or cinematic stage, spawns cinematic or pet objects, and
 * builds scenery when shop version is "2". Activate makes this reward the only activated one in
 * its group and applies special materials. Deactivate and SetToDefault put default materials back.
 * All of these share StaticController.instance.rewardList, StaticController.cinematicStage and
 * SceneController.instance, and they look up scene objects by name or tag on each call, so those
 * objects must exist when the methods run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Reward {
	//Reward setup
	public int m_reward_position; 
	/// <summary>
	/// Stored as an int, not a bool; Clicked returns a sound only when it equals exactly 1, and
	/// Reset sets it back to 0.
	/// </summary>
	public int m_unlocked;
	/// <summary>
	/// The default constructor fills this with three -1 entries.
	/// </summary>
	public int[] m_dependencies;
	
	public int m_cost;
	public bool m_purchased;
	public bool m_activated;	
	public bool m_switchable;
	/// <summary>
	/// Group key: rewards with the same non-empty value form a group in which Activate leaves only
	/// one activated; an empty string means the reward is in no group.
	/// </summary>
	public string m_shared_object;
	/// <summary>
	/// Selects which scene object Activate, Deactivate and SetToDefault restyle; an empty string or
	/// a key that no switch case matches changes nothing.
	/// </summary>
	public string m_reference_object;
	/// <summary>
	/// Read only by Clicked to choose a sound name.
	/// </summary>
	public string m_reward_type;
	
	/// <summary>
	/// Set only by the full constructor, so a reward built with the default constructor keeps an
	/// empty name, and GetRewardByName matches it only when asked for the empty string.
	/// </summary>
	private string m_name = string.Empty;
	/// <summary>
	/// Stays -1 until SetListNumber is called; the Chapter3 branches in Purchase and the pirate
	/// branch in Activate compare it with fixed numbers, so a reward whose number was never set
	/// takes none of those branches.
	/// </summary>
	private int m_listNumber = -1;
	
	//Empty constructor
	public Reward() {
		// Parameterless constructor: every flag is false, every string is empty, the name is empty
		// and the list number is -1.
		m_reward_position = 0;
		m_unlocked = 0;
		m_dependencies = new int[] {-1, -1, -1};
		m_cost = 0;
		m_purchased = false;
		m_activated = false;		
		m_switchable = false;
		m_shared_object = string.Empty;
		m_reference_object = string.Empty;
		m_reward_type = string.Empty;
	}
	
	//Constructor
	public Reward(int reward_position, int[] dependencies, int cost, bool switchable, 
			string shared_object, string reference_object, string name, string reward_type) {
		// A new reward always starts locked, unpurchased and inactive, whatever the other
		// arguments are. The dependencies array is stored by reference, so later changes to the
		// caller's array show up here.
		m_reward_position = reward_position;
		m_unlocked = 0;
		m_dependencies = dependencies;
		m_cost = cost;
		m_purchased = false;
		m_activated = false;		
		m_switchable = switchable;		
		m_shared_object = shared_object;
		m_reference_object = reference_object;
		m_name = name;
		m_reward_type = reward_type;
	}
	
	/* Resets the state of a purchased award */
	public virtual void Reset () {
		// Clears only progress state; position, cost, group, reference object and list number stay
		// as they were.
		m_unlocked = 0;
		m_activated = false;
		m_purchased = false;
	}
	
	/* Returns the name of the award */
	public virtual string GetName() {
		return m_name;
	}
	
	/* Gets the reward object of a list by its name */
	public static Reward GetRewardByName (List<Reward> rewardList, string name) {
		// Linear scan that returns the first reward whose name matches by ordinal string equality,
		// so with duplicate names the earliest one wins; it returns null when nothing matches or
		// when the list is empty.
		for (int i = 0; i < rewardList.Count; i++) {
			Reward reward = rewardList[i] as Reward;
			if (reward.GetName() == name) {
				return reward;
			}
		}
		return null;
	}
	
	/* Sets the current list number */
	public virtual void SetListNumber (int nr) {
		this.m_listNumber = nr;
	}
	
	/* Returns the current list number */
	public virtual int GetListNumber () {
		return m_listNumber;
	}
	
	/* Returns the position in the tree list */
	public virtual int GetRewardPosition () {
		return m_reward_position;
	}

	/* Returns a list of connected rewards that may not be switched */
	public virtual List<Reward> GetConnectedRewards () {
		// Collects the other purchased rewards in the global list that share this reward's group
		// key. The reward itself is left out by reference comparison. Example: A, B and C share a
		// key and only B is purchased, so A gets [B]. With no key the result is empty.
		List<Reward> sharedList = new List<Reward>();
		if (m_shared_object != string.Empty) {
			for (int i = 0; i < StaticController.instance.rewardList.Count; i++) {
				Reward re = StaticController.instance.rewardList[i] as Reward;
				if (re.m_shared_object == m_shared_object && re != this && re.m_purchased == true) {
					sharedList.Add(re);
				}
			}
		}
		return sharedList;
	}

	/* Purchases the reward and generates respective events */
	public virtual void Purchase (bool fulHandlat) {
		// The flag is set before any side effect, so it stays true even if a later scene lookup
		// throws. When fulHandlat is false, the positions listed here each raise
		// progressionChartTier by one; for example, buying position 11 moves the tier from 3 to 4.
		// When fulHandlat is true, the tier is left unchanged.
		m_purchased = true;
		if (m_reward_position == 2 || m_reward_position == 4 || m_reward_position == 6 || m_reward_position == 8
			|| m_reward_position == 11 || m_reward_position == 17 || m_reward_position == 19
			|| m_reward_position == 21 || m_reward_position == 23) {
			if (!fulHandlat) SceneController.instance.progressionChartTier++;
		}
		
		// The shop controller (found by its clone name) and the player (found by tag) are fetched
		// before any position check, so Purchase needs both to be in the scene even for rewards
		// that have no side effect.
		GameObject shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        ShopGameController shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
		GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
		MainChar mainChar = (MainChar) playerObj.GetComponent("MainChar");
		
		// Runs only while the stage is exactly Chapter1; the increment moves it to the next enum
		// value, so buying position 13 again later does not advance it twice. The stage advances
		// even when fulHandlat is true; only the cinematic spawn is skipped.
		if (m_reward_position == 13 && StaticController.cinematicStage == CinematicStage.Chapter1) {
			StaticController.cinematicStage++;
			SceneController.instance.progChartRewardSettings = false;
			//Hakeblist
			if (!fulHandlat) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-15f, 0.1f, 20f), Quaternion.identity);
		}
		
		// Same pattern as position 13, but for position 25 while the stage is Chapter2, with the
		// cinematic placed at (-40, 0, 8).
		if (m_reward_position == 25 && StaticController.cinematicStage == CinematicStage.Chapter2) {
			StaticController.cinematicStage++;
			SceneController.instance.progChartRewardSettings = false;
			//Hakeblist
			if (!fulHandlat) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-40, 0, 8), Quaternion.identity);
		}

		// Not gated on the current stage: buying position 26 always adds the hat and sets the
		// stage straight to Chapter2Final.
		if (m_reward_position == 26) {
			mainChar.AddHat();			
			StaticController.cinematicStage = CinematicStage.Chapter2Final;
			SceneController.instance.progChartRewardSettings = false;
			if (!fulHandlat) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-40, 0, 8), Quaternion.identity);
		}
		
		// Position 47 spawns the pet whatever fulHandlat is, 0.5 up and 1.5 forward from the
		// Respawn object. The pet follows the player's child "HamsterFollowCube(Clone)", which
		// must exist, and then the stage is set to Chapter3Final.
		if (m_reward_position == 47) {
			Transform respawn = GameObject.FindWithTag("Respawn").transform;
			Vector3 respawnPos = respawn.transform.position;
			GameObject playerPetInstance = (GameObject)UnityEngine.Object.Instantiate(SceneController.instance.myPlayerPet, respawnPos 
				+ new Vector3(0, 0.5f, 1.5f), Quaternion.identity);
			PlayerPet petScript = (PlayerPet) playerPetInstance.GetComponent("PlayerPet");
			Transform newObject = playerObj.transform.Find("HamsterFollowCube(Clone)");
			petScript.can_move = true;
			petScript.gotoObject = newObject.transform;
			petScript.playerObject = mainChar.transform;
			SceneController.instance.SetPetActive(false);
			StaticController.cinematicStage = CinematicStage.Chapter3Final;
			SceneController.instance.progChartRewardSettings = false;
		}
		
		// Reused by each Chapter3 branch below; each branch overwrites both values.
		Transform temp = null;
		HakeCinematic hc = null;
		
		// Chapter3 branches keyed by list number. Each spawns the cinematic at (-47, 0.1, 16) and
		// sets a transform state and a chest state: list 5 gives chest 1, list 32 gives 2, list 2
		// gives 3, list 34 gives 4, list 33 gives 5 and list 41 gives 6. The stage is not advanced
		// here.
		if (m_listNumber == 5 && StaticController.cinematicStage == CinematicStage.Chapter3) {
			SceneController.instance.progChartRewardSettings = false;
			if (!fulHandlat) {
				temp = (Transform) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-47, 0.1f, 16f), Quaternion.identity);
      	    	hc = (HakeCinematic) temp.GetComponent("HakeCinematic");
				hc.SetTransformState(2);
				hc.chestState = 1;
			}
		}
	
		if (m_listNumber == 32 && StaticController.cinematicStage == CinematicStage.Chapter3) {
			SceneController.instance.progChartRewardSettings = false;
			if (!fulHandlat) {
				temp = (Transform) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-47, 0.1f, 16f), Quaternion.identity);
      	    	hc = (HakeCinematic) temp.GetComponent("HakeCinematic");
				hc.SetTransformState(0);
				hc.chestState = 2;
			}
		}
			
		if (m_listNumber == 2 && StaticController.cinematicStage == CinematicStage.Chapter3) {
			SceneController.instance.progChartRewardSettings = false;
			if (!fulHandlat) {
				temp = (Transform) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-47, 0.1f, 16f), Quaternion.identity);
      	    	hc = (HakeCinematic) temp.GetComponent("HakeCinematic");
				hc.SetTransformState(3);
				hc.chestState = 3;
			}
		}
	    	
		if (m_listNumber == 34 && StaticController.cinematicStage == CinematicStage.Chapter3) {
			SceneController.instance.progChartRewardSettings = false;
			if (!fulHandlat) {
				temp = (Transform) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-47, 0.1f, 16f), Quaternion.identity);
      	    	hc = (HakeCinematic) temp.GetComponent("HakeCinematic");
				hc.SetTransformState(5);
				hc.chestState = 4;
			}
		}
	    	
		if (m_listNumber == 33 && StaticController.cinematicStage == CinematicStage.Chapter3) {
			SceneController.instance.progChartRewardSettings = false;
			if (!fulHandlat) {
				temp = (Transform) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-47, 0.1f, 16f), Quaternion.identity);
      	    	hc = (HakeCinematic) temp.GetComponent("HakeCinematic");
				hc.SetTransformState(4);
				hc.chestState = 5;
			}
		}
 
		// Chest state 6 with transform state 1.
		if (m_listNumber == 41 && StaticController.cinematicStage == CinematicStage.Chapter3) {
			SceneController.instance.progChartRewardSettings = false;
			if (!fulHandlat) {
				temp = (Transform) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-47, 0.1f, 16f), Quaternion.identity);
      	    	hc = (HakeCinematic) temp.GetComponent("HakeCinematic");
				hc.SetTransformState(1);
				hc.chestState = 6;				
			}
		}			

		// List number 40 is the only Chapter3 branch that advances the stage, which stops all of
		// these Chapter3 branches from firing on later purchases. It also spawns the cinematic at
		// (-45, 0.1, 15) and sets no state on it.
		if (m_listNumber == 40 && StaticController.cinematicStage == CinematicStage.Chapter3) {
			SceneController.instance.progChartRewardSettings = false;
			StaticController.cinematicStage++;
			if (!fulHandlat) temp = (Transform) UnityEngine.Object.Instantiate(shopController.hakeCinematic, new Vector3(-45, 0.1f, 15f), Quaternion.identity);
      	}
		
		// Scenery for shop version "2" only. When fulHandlat is true, pit 0 is always created.
		// Otherwise positions 17, 19 and 21 create pits 1, 2 and 3, and position 23 activates
		// every object tagged "Partydrapes". These positions are also in the tier list above.
		if (StaticController.instance.shopVersion == "2") {
			GameObject dinoPitController = GameObject.Find("Shop2Assets");			
			DinoPitCtrl dinoCtrl = (DinoPitCtrl) dinoPitController.GetComponent("DinoPitCtrl");
			if (fulHandlat) dinoCtrl.CreatePit(0);
			else if (m_reward_position == 17) dinoCtrl.CreatePit(1);
			else if (m_reward_position == 19) dinoCtrl.CreatePit(2);
			else if (m_reward_position == 21) dinoCtrl.CreatePit(3);
			else if (m_reward_position == 23) {
				//Set party dragpes
				GameObject[] partyList = GameObject.FindGameObjectsWithTag("Partydrapes");
				PartydrapesScript pScript = null;
				// Each tagged object must carry a PartydrapesScript; the loop does nothing when no
				// objects have the tag.
				for (int i = 0; i < partyList.Length; i++) {
					GameObject currentObject = partyList[i];
					pScript = (PartydrapesScript) currentObject.GetComponent("PartydrapesScript");
					pScript.Activate();
				}
			}
		}
	}
	
	/* Activates the reward and generates events */
	public virtual void Activate() {
		// The early return means calling Activate a second time re-runs no material or category
		// effects.
		if (m_activated == true) return;
		m_activated = true;
		// Other members of the group only have their flag cleared; their materials are not reset
		// here, and the materials applied below take effect instead.
		if (m_shared_object != string.Empty) {
			for (int i = 0; i < StaticController.instance.rewardList.Count; i++) {
				Reward re = StaticController.instance.rewardList[i] as Reward;
				if (re.m_shared_object == m_shared_object && re != this) {
					re.m_activated = false;
				}
			}
		}
		
		// NPCHake is looked up on every call, even when neither the pirate branch nor the "Hake"
		// case uses it, so the object must exist in the scene.
		GameObject npcHake = GameObject.Find("NPCHake");
		NPCHake npcHakeScript = (NPCHake) npcHake.GetComponent("NPCHake");
		//Pirate Suit
		if (this.m_listNumber == 41 && StaticController.instance.shopVersion == "3") {
			npcHakeScript.PirateMaterials();
		}
		
		// Each case maps the key to an object name and a material index on the shop controller;
		// several cases act only in shop version "2". For the floor keys the object name depends
		// on the version: "FloorRoyal" calls SpecialMaterials("FloorWood", 2) in version "1" and
		// ("ShopFloor", 2) in any other version.
		if (m_reference_object != string.Empty) {
			GameObject shopControllerObject = null;
			ShopGameController shopController = null;
			switch (m_reference_object) {
				case "Hamstermachine":
					GameObject machineObject = GameObject.Find("Hamstermachine");
					HamsterMachine machineController = (HamsterMachine)machineObject.GetComponent("HamsterMachine");
					machineController.SpecialMaterials();
					break;
				case "Hake":
					npcHakeScript.SpecialMaterials();
					break;					
				case "Couch":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.SpecialMaterials("Couch2", 1);
					break;
				case "TableLeg":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.SpecialMaterials("TableLegs", 0);				
					break;
				case "MagazineStand":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.SpecialMaterials("MagazineStand", 0);
					break;
				case "Server":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.SpecialMaterials("ServerMaterial", 1);
					break;
				case "Tombstone1":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Tombstone", 0);
					break;
				case "Tombstone2":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Tombstone", 1);
					break;
				case "Tombstone3":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Tombstone", 2);
					break;
				case "Tombstone4":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Tombstone", 3);
					break;
				case "Church":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Church", 0);
					break;
				case "SkateRamp":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.SpecialMaterials("PieceOfSkateRamp", 1);					
					break;
				case "ShopWallSquares":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("ShopWall", 0);
					break;
				case "ShopWallPirate":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("ShopWall", 1);
					break;
				case "ShopWallFossile":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("ShopWall", 2);
					break;
				case "ShopWallRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("ShopWall", 3);				
					break;
				case "ShelfRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("ShopShelf", 2);					
					break;
				case "CamelRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Camel", 0);					
					break;
				case "PictureRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Picture", 0);						
					break;
				case "FloorMahogny":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.SpecialMaterials("FloorWood", 0);
					else shopController.SpecialMaterials("ShopFloor", 0);
					break;
				case "FloorMetal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.SpecialMaterials("FloorWood", 1);
					else shopController.SpecialMaterials("ShopFloor", 1);				
					break;
				case "FloorRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.SpecialMaterials("FloorWood", 2);
					else shopController.SpecialMaterials("ShopFloor", 2);					
					break;
				case "FloorTilePink":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.SpecialMaterials("FloorTile", 0);
					else shopController.SpecialMaterials("ShopFloorTile", 0);					
					break;
				case "FloorTileRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.SpecialMaterials("FloorTile", 1);
					else shopController.SpecialMaterials("ShopFloorTile", 1);					
					break;
				// The carpet keys restyle two objects; "CarpetRoyal" restyles only the round
				// carpet.
				case "CarpetFlower":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Carpet", 0);
					shopController.SpecialMaterials("RoundCarpet", 0);
					break;
				case "CarpetFossiles":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Carpet", 1);
					shopController.SpecialMaterials("RoundCarpet", 1);					
					break;
				case "CarpetRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("RoundCarpet", 2);					
					break;
				case "Counter":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Counter", 0);					
					break;
				case "CounterRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Counter", 0);					
					break;
				// The category keys change no materials; they add a category list to
				// ShopList.instance instead.
				case "CategoryGroceries":
					ShopList.instance.AddToAllmightyList(ShopList.instance.categoryListGroceries);					
					break;	
				case "CategoryGeometry":
					ShopList.instance.AddToAllmightyList(ShopList.instance.categoryListGeometry);					
					break;	
				case "CategoryBody":
					ShopList.instance.AddToAllmightyList(ShopList.instance.categoryListBody);					
					break;	
				case "CategoryMisc":
					ShopList.instance.AddToAllmightyList(ShopList.instance.categoryListMisc);					
					break;	
				case "CategoryBling":
					ShopList.instance.AddToAllmightyList(ShopList.instance.categoryListBling);					
					break;	
			}
		}	
	}
	
	/* Deactivates the object and resets its objects to the default looks */
	public virtual void Deactivate (bool all) {
		// Clears only this reward's flag unless all is true; with all, every other member of the
		// group is cleared as well, and materials are restored for this reward's key only.
		m_activated = false;
		if (all) {
			if (m_shared_object != string.Empty) {
				for (int i = 0; i < StaticController.instance.rewardList.Count; i++) {
					Reward re = StaticController.instance.rewardList[i] as Reward;
					if (re.m_shared_object == m_shared_object && re != this) {
						re.m_activated = false;
					}
				}
			}	
		}	
		// Restores materials by the same keys as Activate; keys absent from this switch, such as
		// "Hake" and the category keys, leave the scene unchanged.
		if (m_reference_object != string.Empty) {
			GameObject shopControllerObject = null;
			ShopGameController shopController = null;
			switch (m_reference_object) {
				case "Hamstermachine":
					GameObject machineObject = GameObject.Find("Hamstermachine");
					HamsterMachine machineController = (HamsterMachine) machineObject.GetComponent("HamsterMachine");
					machineController.DefaultMaterials();
					break;
				case "Couch":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("Couch2");
					break;				
				case "TableLeg":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("TableLegs");					
					break;
				case "MagazineStand":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("MagazineStand");
					break;
				case "Server":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("ServerMaterial");				
					break;
				case "Tombstone1":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Tombstone", 0);
					break;
				case "Tombstone2":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Tombstone", 1);					
					break;
				case "Tombstone3":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Tombstone", 2);					
					break;
				case "Tombstone4":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Tombstone", 3);					
					break;
				case "Church":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.SpecialMaterials("Church", 0);					
					break;
				case "SkateRamp":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("PieceOfSkateRamp");					
					break;
				case "ShopWallSquares":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("ShopWall");
					break;
				case "ShopWallPirate":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("ShopWall");
					break;
				case "ShelfRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("ShopShelf");
					break;
				case "CamelRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("Camel");
					break;
				case "PictureRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("Picture");
					break;
				case "ShopWallFossile":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("ShopWall");
					break;
				case "ShopWallRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("ShopWall");				
					break;
				case "FloorMahogny":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					// Both branches pass the same object name, so the result does not depend on
					// the shop version.
					if (StaticController.instance.shopVersion == "1") shopController.DefaultMaterials("ShopFloor");
					else shopController.DefaultMaterials("ShopFloor");
					break;
				case "FloorMetal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.DefaultMaterials("ShopFloor");
					else shopController.DefaultMaterials("ShopFloor");				
					break;
				case "FloorRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.DefaultMaterials("ShopFloor");
					else shopController.DefaultMaterials("ShopFloor");					
					break;
				case "FloorTilePink":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.DefaultMaterials("ShopFloorTile");
					else shopController.DefaultMaterials("ShopFloorTile");					
					break;
				case "FloorTileRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "1") shopController.DefaultMaterials("ShopFloorTile");
					else shopController.DefaultMaterials("ShopFloorTile");					
					break;
				case "Counter":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("Counter");					
					break;
				case "CounterRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("Counter");					
					break;					
				case "CarpetFlower":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("Carpet");
					shopController.DefaultMaterials("RoundCarpet");					
					break;
				case "CarpetRoyal":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("RoundCarpet");					
					break;
				case "CarpetFossiles":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("Carpet");
					break;					
			}
		}
	}
	
	/* Checks whether the object shares anything with another object */
	public virtual bool CheckMyShares () {
		// Returns true when any other reward in the same group is currently activated, and false
		// when there is no group or no match. It checks the activated flag, while
		// GetConnectedRewards checks the purchased flag.
		if (m_shared_object != string.Empty) {
			for (int i = 0; i < StaticController.instance.rewardList.Count; i++) {
				Reward re = StaticController.instance.rewardList[i] as Reward;
				if (re.m_shared_object == m_shared_object && re != this && re.m_activated == true) {
					return true;
				}
			}
		}
		return false;		
	}
	
	/* Returns the name of the message sound to be played */
	public virtual string Clicked () {
		// Returns null when the reward is not unlocked, and an empty string when it is unlocked
		// but the type matches no case, so callers can tell these two cases apart.
		if (m_unlocked == 1) {
			string soundFileName = string.Empty;
			switch (m_reward_type) {
			case "Wares":
				soundFileName = "prog_reward_wares";
				break;
			case "Skin":
				soundFileName = "prog_reward_skin";
				break;
			case "Design":
				soundFileName = "prog_reward_design";
				break;
			case "Suit":
				soundFileName = "prog_reward_suit";
				break;	
			}
			return soundFileName;		
		}
		return null;		
	}
	
	/* Sets the object ot the default values from the shop */
	public virtual void SetToDefault () {
		// Restores default materials for a smaller set of keys than Deactivate and leaves every
		// flag untouched; any other key, or an empty one, does nothing.
		if (m_reference_object != string.Empty) {
			GameObject shopControllerObject = null;
			ShopGameController shopController = null;
			switch (m_reference_object) {
				case "Hamstermachine":
					GameObject machineObject = GameObject.Find("Hamstermachine");
					HamsterMachine machineController = (HamsterMachine) machineObject.GetComponent("HamsterMachine");
					machineController.DefaultMaterials();
					break;
				case "Couch":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("Couch2");
					break;				
				case "TableLeg":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("TableLegs");					
					break;
				case "MagazineStand":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("MagazineStand");
					break;
				case "Server":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					if (StaticController.instance.shopVersion == "2") shopController.DefaultMaterials("ServerMaterial");				
					break;
				case "ShopWallSquares":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("ShopWall");
					break;
				case "ShopWallPirate":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("ShopWall");
					break;
				case "Counter":
					shopControllerObject = GameObject.Find("ShopGame Controller(Clone)");
        			shopController = (ShopGameController)shopControllerObject.GetComponent("ShopGameController");
					shopController.DefaultMaterials("Counter");					
					break;
			}
		}			
	}
}
