/*
 * Builds the quest and reward tables for three shop versions
 * (StaticController.instance.shopVersion empty, "2" or "3") and restyles the shop scene as rewards
 * and chapters change. Awake picks that version's AssetScript. CreateQuestList appends 98 quests
 * to the NPC on the NPCHake object, and CreateRewardList rebuilds the shared reward list.
 * InitQuests must follow CreateQuestList, since it reads quests 0, 29 and 57 by index.
 * SpecialMaterials and DefaultMaterials swap material slots on tagged objects by instance name,
 * while GhostSettings and DinoSettings switch renderers, colliders and lighting through the
 * StaticController and SceneController singletons.
 */
using Boo.Lang.Runtime;

[System.Serializable]

public class ShopGameController : UnityEngine.MonoBehaviour 
{
	// Variables
	private UnityEngine.GameObject assetsObject;
	/// <summary>
	/// Only Awake sets this, and only for versions empty, "2" and "3". For any other shopVersion it
	/// stays null, and the counter, carpet, picture and camel branches of SpecialMaterials and
	/// DefaultMaterials then throw on first use.
	/// </summary>
	private AssetScript shopAssets;
	/// <summary>
	/// Mini-game transforms that CreateQuestList passes as the first argument of each Quest. Every
	/// one of the 98 quests uses registerGame, shelfGame, puzzleGame or hamsterGame.
	/// </summary>
	public UnityEngine.Transform registerGame;
	public UnityEngine.Transform shelfGame;
	public UnityEngine.Transform puzzleGame;
	public UnityEngine.Transform hamsterGame;
	public UnityEngine.Transform hakeCinematic;
	public UnityEngine.GameObject fetchObject;
	/// <summary>
	/// Tutorial image arrays. The constructor gives each one two slots, but the data saved in the
	/// inspector decides the length actually used.
	/// </summary>
	public UnityEngine.Texture2D[] tutImageHamster;
	public UnityEngine.Texture2D[] tutImagePattern;
	public UnityEngine.Texture2D[] tutImageNeighbours;
	public UnityEngine.Texture2D[] tutImageValues;
	public UnityEngine.Texture2D blackScreen;
	/// <summary>
	/// Reward images, one array per reward. Each reward key string in CreateRewardList (its seventh
	/// argument, such as "Groceries1") has a field here with the same stem after rewardImage. The
	/// constructor gives every one of these arrays two slots.
	/// </summary>
	public UnityEngine.Texture2D[] rewardImageGroceries1;
	public UnityEngine.Texture2D[] rewardImageGroceries2;
	public UnityEngine.Texture2D[] rewardImageStruts;
	public UnityEngine.Texture2D[] rewardImageHamsterMachineDesert;
	public UnityEngine.Texture2D[] rewardImageHamsterMachineNight;
	public UnityEngine.Texture2D[] rewardImagePlagneta;
	public UnityEngine.Texture2D[] rewardImageWallSquares;
	public UnityEngine.Texture2D[] rewardImageWallPirate;
	public UnityEngine.Texture2D[] rewardImageCounterFancy;
	public UnityEngine.Texture2D[] rewardImageHamsterTiger;
	public UnityEngine.Texture2D[] rewardImageHamsterPoop;
	public UnityEngine.Texture2D[] rewardImageHamsterRobot;
	public UnityEngine.Texture2D[] rewardImagePlushyPink;
	public UnityEngine.Texture2D[] rewardImagePlushyRobot;
	public UnityEngine.Texture2D[] rewardImageFloorMahogny;
	public UnityEngine.Texture2D[] rewardImageHamsterFoodBanana;
	public UnityEngine.Texture2D[] rewardImageHamsterFoodCheese;
	public UnityEngine.Texture2D[] rewardImageHamsterFoodMuffin;
	public UnityEngine.Texture2D[] rewardImageCategoryGroceries;
	public UnityEngine.Texture2D[] rewardImageCategoryGeometry;
	public UnityEngine.Texture2D[] rewardImageCategoryBody;
	public UnityEngine.Texture2D[] rewardImageCategoryBling;
	public UnityEngine.Texture2D[] rewardImageCategoryMisc;
	public UnityEngine.Texture2D[] rewardImageCarpetFlower;
	public UnityEngine.Texture2D[] rewardImageCarpetFossiles;
	public UnityEngine.Texture2D[] rewardImageHakeFin;
	/// <summary>
	/// A single texture, unlike the reward image arrays around it.
	/// </summary>
	public UnityEngine.Texture2D rewardImageSecret;
	public UnityEngine.Texture2D[] rewardImageFloorMetal;
	public UnityEngine.Texture2D[] rewardImageFloorTilePink;
	public UnityEngine.Texture2D[] rewardImagePuzzle2;
	public UnityEngine.Texture2D[] rewardImageWallFossile;
	public UnityEngine.Texture2D[] rewardImageHakeHat;
	public UnityEngine.Texture2D[] rewardImageFossile;
	public UnityEngine.Texture2D[] rewardImageGunnart;
	public UnityEngine.Texture2D[] rewardImageMalte;
	public UnityEngine.Texture2D[] rewardImageJosanna;
	public UnityEngine.Texture2D[] rewardImageMisc2;
	public UnityEngine.Texture2D[] rewardImageWallRoyal;
	public UnityEngine.Texture2D[] rewardImageFloorRoyal;
	public UnityEngine.Texture2D[] rewardImageFloorTileRoyal;
	public UnityEngine.Texture2D[] rewardImageCarpetRoyal;
	public UnityEngine.Texture2D[] rewardImageCounterRoyal;
	public UnityEngine.Texture2D[] rewardImageHakePirate;
	public UnityEngine.Texture2D[] rewardImageShelf;
	public UnityEngine.Texture2D[] rewardImagePicture;
	public UnityEngine.Texture2D[] rewardImageHamsterMachineRoyal;
	public UnityEngine.Texture2D[] rewardImageCamelRoyal;
	public UnityEngine.Texture2D[] rewardImagePuzzle3;
	public UnityEngine.Texture2D[] rewardImagePetHamster;
	public UnityEngine.Texture2D progChartCalendarTexture;
	/// <summary>
	/// Progression-chart icon arrays, including the progChartUnlock...Icon ones below. The
	/// constructor gives each three slots, not two. Every reward key in CreateRewardList also has a
	/// progChartUnlock field with the same stem.
	/// </summary>
	public UnityEngine.Texture2D[] progChartRegIcon;
	public UnityEngine.Texture2D[] progChartHamsterIcon;
	public UnityEngine.Texture2D[] progChartShelfIcon;
	public UnityEngine.Texture2D[] progChartPuzzleIcon;
	public UnityEngine.Texture2D iconIntro;
	public UnityEngine.Texture2D iconParty;
	public UnityEngine.Texture2D iconDigSite;
	public UnityEngine.Texture2D iconFossileReveal;
	public UnityEngine.Texture2D iconGhostHint;
	public UnityEngine.Texture2D iconShop3intro;
	public UnityEngine.Texture2D iconShop3outro;
	public UnityEngine.Texture2D progChartUnlockGreyIcon;
	public UnityEngine.Texture2D[] progChartUnlockTestIcon;
	public UnityEngine.Texture2D[] progChartUnlockGroceries1Icon;
	public UnityEngine.Texture2D[] progChartUnlockGroceries2Icon;
	public UnityEngine.Texture2D[] progChartUnlockStrutsIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterMachineDesertIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterMachineNightIcon;
	public UnityEngine.Texture2D[] progChartUnlockPlagnetaIcon;
	public UnityEngine.Texture2D[] progChartUnlockWallSquaresIcon;
	public UnityEngine.Texture2D[] progChartUnlockWallPirateIcon;
	public UnityEngine.Texture2D[] progChartUnlockCounterFancyIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterTigerIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterPoopIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterRobotIcon;
	public UnityEngine.Texture2D[] progChartUnlockPlushyPinkIcon;
	public UnityEngine.Texture2D[] progChartUnlockPlushyRobotIcon;
	public UnityEngine.Texture2D[] progChartUnlockFloorMahognyIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterFoodBananaIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterFoodCheeseIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterFoodMuffinIcon;
	public UnityEngine.Texture2D[] progChartUnlockCategoryGroceriesIcon;
	public UnityEngine.Texture2D[] progChartUnlockCategoryGeometryIcon;
	public UnityEngine.Texture2D[] progChartUnlockCategoryBodyIcon;
	public UnityEngine.Texture2D[] progChartUnlockCategoryBlingIcon;
	public UnityEngine.Texture2D[] progChartUnlockCategoryMiscIcon;
	public UnityEngine.Texture2D[] progChartUnlockCarpetFlowerIcon;
	public UnityEngine.Texture2D[] progChartUnlockCarpetFossilesIcon;
	public UnityEngine.Texture2D[] progChartUnlockHakeFinIcon;
	public UnityEngine.Texture2D[] progChartUnlockFloorMetalIcon;
	public UnityEngine.Texture2D[] progChartUnlockFloorTilePinkIcon;
	public UnityEngine.Texture2D[] progChartUnlockPuzzle2Icon;
	public UnityEngine.Texture2D[] progChartUnlockWallFossileIcon;
	public UnityEngine.Texture2D[] progChartUnlockHakeHatIcon;
	public UnityEngine.Texture2D[] progChartUnlockFossileIcon;
	public UnityEngine.Texture2D[] progChartUnlockGunnartIcon;
	public UnityEngine.Texture2D[] progChartUnlockMalteIcon;
	public UnityEngine.Texture2D[] progChartUnlockJosannaIcon;
	public UnityEngine.Texture2D[] progChartUnlockMisc2Icon;
	public UnityEngine.Texture2D[] progChartUnlockWallRoyalIcon;
	public UnityEngine.Texture2D[] progChartUnlockFloorRoyalIcon;
	public UnityEngine.Texture2D[] progChartUnlockFloorTileRoyalIcon;
	public UnityEngine.Texture2D[] progChartUnlockCarpetRoyalIcon;
	public UnityEngine.Texture2D[] progChartUnlockCounterRoyalIcon;
	public UnityEngine.Texture2D[] progChartUnlockHakePirateIcon;
	public UnityEngine.Texture2D[] progChartUnlockShelfIcon;
	public UnityEngine.Texture2D[] progChartUnlockPictureIcon;
	public UnityEngine.Texture2D[] progChartUnlockHamsterMachineRoyalIcon;
	public UnityEngine.Texture2D[] progChartUnlockCamelRoyalIcon;
	public UnityEngine.Texture2D[] progChartUnlockPuzzle3Icon;
	public UnityEngine.Texture2D[] progChartUnlockPetHamsterIcon;
	/// <summary>
	/// Mission icons, one array per mini-game, named after the same four games as the transforms
	/// above. Each has three slots by default.
	/// </summary>
	public UnityEngine.Texture2D[] missionIconRegister;
	public UnityEngine.Texture2D[] missionIconShelf;
	public UnityEngine.Texture2D[] missionIconPuzzle;
	public UnityEngine.Texture2D[] missionIconHamster;
	/// <summary>
	/// SpecialMaterials indexes this array by its id argument for the ShopWall tag. It uses
	/// shopFloorMaterial for FloorWood, shopFloorTileMaterial and shopFridgeMaterial for FloorTile,
	/// and shopShelfMaterial for ShopShelf. An id at or past the array length throws
	/// IndexOutOfRangeException.
	/// </summary>
	public UnityEngine.Material[] shopWallMaterial;
	public UnityEngine.Material[] shopFloorMaterial;
	public UnityEngine.Material[] shopFloorTileMaterial;
	public UnityEngine.Material[] shopShelfMaterial;
	/// <summary>
	/// The counter branch of SpecialMaterials reads the same-named arrays on shopAssets, not these
	/// fields on this component.
	/// </summary>
	public UnityEngine.Material[] shopCounterBodyMaterial;
	public UnityEngine.Material[] shopCounterSideMaterial;
	public UnityEngine.Material[] shopCounterRegisterMaterial;
	public UnityEngine.Material[] shopHamsterMaterial;
	public int[] shopHamsterSpecial;
	public UnityEngine.Material[] shopFridgeMaterial;
	/// <summary>
	/// DefaultMaterials indexes these default arrays by shop version: 0 for an empty version, 1 for
	/// "2" and 2 for "3". For example, shop "3" restores its wall slots with
	/// shopWallMaterialDefault[2].
	/// </summary>
	public UnityEngine.Material[] shopWallMaterialDefault;
	public UnityEngine.Material[] shopFloorMaterialDefault;
	public UnityEngine.Material[] shopFloorTileMaterialDefault;
	public UnityEngine.Material[] shopShelfMaterialDefault;
	public UnityEngine.Material[] shopWindowMaterialDefault;
	/// <summary>
	/// The counter reset in DefaultMaterials reads the same-named single materials from shopAssets,
	/// not from these fields.
	/// </summary>
	public UnityEngine.Material shopCounterBodyMaterialDefault;
	public UnityEngine.Material shopCounterSideMaterialDefault;
	public UnityEngine.Material shopCounterRegisterMaterialDefault;
	public UnityEngine.Material[] shopFridgeMaterialDefault;
	
	//----------------------------------------------------------------------------
	
	public ShopGameController()
	{
		// These sizes are only starting values. For public serialized fields, Unity replaces them
		// with the lengths and contents stored on the component in the scene, so the inspector
		// decides what is really there.
		this.tutImageHamster = new UnityEngine.Texture2D[2];
		this.tutImagePattern = new UnityEngine.Texture2D[2];
		this.tutImageNeighbours = new UnityEngine.Texture2D[2];
		this.tutImageValues = new UnityEngine.Texture2D[2];
		// Every reward image array starts with two slots, matching the tutorial image arrays
		// above.
		this.rewardImageGroceries1 = new UnityEngine.Texture2D[2];
		this.rewardImageGroceries2 = new UnityEngine.Texture2D[2];
		this.rewardImageStruts = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterMachineDesert = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterMachineNight = new UnityEngine.Texture2D[2];
		this.rewardImagePlagneta = new UnityEngine.Texture2D[2];
		this.rewardImageWallSquares = new UnityEngine.Texture2D[2];
		this.rewardImageWallPirate = new UnityEngine.Texture2D[2];
		this.rewardImageCounterFancy = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterTiger = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterPoop = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterRobot = new UnityEngine.Texture2D[2];
		this.rewardImagePlushyPink = new UnityEngine.Texture2D[2];
		this.rewardImagePlushyRobot = new UnityEngine.Texture2D[2];
		this.rewardImageFloorMahogny = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterFoodBanana = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterFoodCheese = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterFoodMuffin = new UnityEngine.Texture2D[2];
		this.rewardImageCategoryGroceries = new UnityEngine.Texture2D[2];
		this.rewardImageCategoryGeometry = new UnityEngine.Texture2D[2];
		this.rewardImageCategoryBody = new UnityEngine.Texture2D[2];
		this.rewardImageCategoryBling = new UnityEngine.Texture2D[2];
		this.rewardImageCategoryMisc = new UnityEngine.Texture2D[2];
		this.rewardImageCarpetFlower = new UnityEngine.Texture2D[2];
		this.rewardImageCarpetFossiles = new UnityEngine.Texture2D[2];
		this.rewardImageHakeFin = new UnityEngine.Texture2D[2];
		this.rewardImageFloorMetal = new UnityEngine.Texture2D[2];
		this.rewardImageFloorTilePink = new UnityEngine.Texture2D[2];
		this.rewardImagePuzzle2 = new UnityEngine.Texture2D[2];
		this.rewardImageWallFossile = new UnityEngine.Texture2D[2];
		this.rewardImageHakeHat = new UnityEngine.Texture2D[2];
		this.rewardImageFossile = new UnityEngine.Texture2D[2];
		this.rewardImageGunnart = new UnityEngine.Texture2D[2];
		this.rewardImageMalte = new UnityEngine.Texture2D[2];
		this.rewardImageJosanna = new UnityEngine.Texture2D[2];
		this.rewardImageMisc2 = new UnityEngine.Texture2D[2];
		this.rewardImageWallRoyal = new UnityEngine.Texture2D[2];
		this.rewardImageFloorRoyal = new UnityEngine.Texture2D[2];
		this.rewardImageFloorTileRoyal = new UnityEngine.Texture2D[2];
		this.rewardImageCarpetRoyal = new UnityEngine.Texture2D[2];
		this.rewardImageCounterRoyal = new UnityEngine.Texture2D[2];
		this.rewardImageHakePirate = new UnityEngine.Texture2D[2];
		this.rewardImageShelf = new UnityEngine.Texture2D[2];
		this.rewardImagePicture = new UnityEngine.Texture2D[2];
		this.rewardImageHamsterMachineRoyal = new UnityEngine.Texture2D[2];
		this.rewardImageCamelRoyal = new UnityEngine.Texture2D[2];
		this.rewardImagePuzzle3 = new UnityEngine.Texture2D[2];
		this.rewardImagePetHamster = new UnityEngine.Texture2D[2];
		// Progression-chart arrays, both per-game and per-reward unlock icons, start with three
		// slots.
		this.progChartRegIcon = new UnityEngine.Texture2D[3];
		this.progChartHamsterIcon = new UnityEngine.Texture2D[3];
		this.progChartShelfIcon = new UnityEngine.Texture2D[3];
		this.progChartPuzzleIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockTestIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockGroceries1Icon = new UnityEngine.Texture2D[3];
		this.progChartUnlockGroceries2Icon = new UnityEngine.Texture2D[3];
		this.progChartUnlockStrutsIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterMachineDesertIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterMachineNightIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockPlagnetaIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockWallSquaresIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockWallPirateIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCounterFancyIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterTigerIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterPoopIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterRobotIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockPlushyPinkIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockPlushyRobotIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockFloorMahognyIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterFoodBananaIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterFoodCheeseIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterFoodMuffinIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCategoryGroceriesIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCategoryGeometryIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCategoryBodyIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCategoryBlingIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCategoryMiscIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCarpetFlowerIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCarpetFossilesIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHakeFinIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockFloorMetalIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockFloorTilePinkIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockPuzzle2Icon = new UnityEngine.Texture2D[3];
		this.progChartUnlockWallFossileIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHakeHatIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockFossileIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockGunnartIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockMalteIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockJosannaIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockMisc2Icon = new UnityEngine.Texture2D[3];
		this.progChartUnlockWallRoyalIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockFloorRoyalIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockFloorTileRoyalIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCarpetRoyalIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCounterRoyalIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHakePirateIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockShelfIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockPictureIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockHamsterMachineRoyalIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockCamelRoyalIcon = new UnityEngine.Texture2D[3];
		this.progChartUnlockPuzzle3Icon = new UnityEngine.Texture2D[3];
		this.progChartUnlockPetHamsterIcon = new UnityEngine.Texture2D[3];
		// The four mission icon arrays also start with three slots each.
		this.missionIconRegister = new UnityEngine.Texture2D[3];
		this.missionIconShelf = new UnityEngine.Texture2D[3];
		this.missionIconPuzzle = new UnityEngine.Texture2D[3];
		this.missionIconHamster = new UnityEngine.Texture2D[3];
		// With these default sizes, SpecialMaterials accepts id 0 to 2 for walls and shelves, 0 or
		// 1 for wood floors, and only 0 for floor tiles and the fridge.
		this.shopWallMaterial = new UnityEngine.Material[3];
		this.shopFloorMaterial = new UnityEngine.Material[2];
		this.shopFloorTileMaterial = new UnityEngine.Material[1];
		this.shopShelfMaterial = new UnityEngine.Material[3];
		this.shopCounterBodyMaterial = new UnityEngine.Material[1];
		this.shopCounterSideMaterial = new UnityEngine.Material[1];
		this.shopCounterRegisterMaterial = new UnityEngine.Material[1];
		this.shopHamsterMaterial = new UnityEngine.Material[3];
		this.shopHamsterSpecial = new int[3];
		this.shopFridgeMaterial = new UnityEngine.Material[1];
		// Default arrays are indexed by shop version (0, 1 or 2) in DefaultMaterials, not by a
		// reward id.
		this.shopWallMaterialDefault = new UnityEngine.Material[2];
		this.shopFloorMaterialDefault = new UnityEngine.Material[2];
		this.shopFloorTileMaterialDefault = new UnityEngine.Material[2];
		this.shopShelfMaterialDefault = new UnityEngine.Material[3];
		this.shopWindowMaterialDefault = new UnityEngine.Material[3];

		// Three fridge defaults, one slot per shop version index used by the tile-floor reset.
		this.shopFridgeMaterialDefault = new UnityEngine.Material[3];
	}
	
	/// <summary>
	/// Unity calls Awake when the component loads, before this component's Start, so shopAssets is
	/// chosen as early as possible in its lifetime.
	/// </summary>
	public virtual void Awake () 
	{
		// An empty shopVersion stands for the first shop. Each branch finds its own holder object
		// by name and reads its AssetScript.
		if (StaticController.instance.shopVersion == string.Empty)
		{
			this.assetsObject = UnityEngine.GameObject.Find("Shop1Assets");
			// GetComponent with a string name plus an as-cast gives null when the object has no
			// AssetScript. GameObject.Find returns null for a missing or inactive object, and the
			// GetComponent call on that null then throws.
			this.shopAssets = this.assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if (StaticController.instance.shopVersion == "2")
		{
			this.assetsObject = UnityEngine.GameObject.Find("Shop2Assets");
			this.shopAssets = this.assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if (StaticController.instance.shopVersion == "3")
		{
			this.assetsObject = UnityEngine.GameObject.Find("Shop3Assets");
			this.shopAssets = this.assetsObject.GetComponent("AssetScript") as AssetScript;
		}
	}
	
	/// <summary>
	/// Start has an empty body. All setup happens in Awake and in the public methods of this
	/// component.
	/// </summary>
	public virtual void Start () 
	{
	}
	
	//----------------------------------------------------------------------------
	// Create a list of all the quests for the game
	
	public virtual void CreateQuestList()
	{
		// The quest giver is looked up by name on every call. The object named NPCHake must be
		// active and carry an NPC component, or the first Add below throws.
		UnityEngine.GameObject npc = UnityEngine.GameObject.Find("NPCHake");
		NPC npcScript = npc.GetComponent("NPC") as NPC;
		
		// Index 0, if questList starts empty: the shop 1 start quest that InitQuests makes
		// Available. Every entry passes the same five dialogue keys (first and last empty, the
		// middle three ending in RECIEVE, ACTIVE and COMPLETE), the same {0, 0, 0, 4, 0} array and
		// a final 5. Entries differ only in game, mode, level number, the three-slot int array and
		// the ninth argument.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Values, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, -1, 5));
		// Within each mode, the fourth argument counts up in list order. Pattern, for example,
		// runs from level 1 to level 10 on the shelf game with no gaps. Sort is the one mode whose
		// levels are added out of order.
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{0, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{1, -1, -1}, -1, 5));
		// First entry whose ninth argument is not -1. Wherever that argument is set, it never
		// falls along the list: 2, 4, 6, 8, 11, 17, 19, 21, 23, 29, 32, 35, 35, 38, 40, 42, 45.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Values, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{2, -1, -1}, 2, 5));
		// Index 4, the first Neighbours quest on the puzzle game. Neighbours levels 1 to 7 follow
		// in order at indices 4, 20, 32, 55, 70, 84 and 91.
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Neighbours, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{3, -1, -1}, -1, 5));	
		// Index 5, Steps level 1 on the hamster game. Steps climbs to level 16 at index 94, making
		// it the mode with the most hamster-game entries.
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{4, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{5, -1, -1}, -1, 5));
		// Index 7, Sort level 1 on the puzzle game. The later Sort levels appear as 3, 5, 6, 2, 4,
		// 7 in list order.
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Sort, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{5, -1, -1}, -1, 5));
		// First entry that fills two of the three int slots ({6, 7, -1}). Slots after the listed
		// values hold -1 throughout the list.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{6 ,7, -1}, 4, 5));	
		// Index 9, TenFriends level 1 on the register game. This mode reaches level 10 at index
		// 88.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{8, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{8, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{9, 10, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{9, 10, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{11, 12, -1}, 6, 5));
		// The only HalfDouble quest in the list.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.HalfDouble, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{13, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{14, -1, -1}, -1, 5));
		// Index 16, the first of three EvenOdd quests on the hamster game.
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.EvenOdd, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{14, -1, -1}, -1, 5));
		// Index 17, Subtraction level 1 on the register game. This mode runs to level 16 at index
		// 90.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{15, 16, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 4, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{15, 16, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 4, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{17, 18, -1}, 8, 5));	
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Neighbours, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{19, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 5, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{19, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.EvenOdd, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{23, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{20, 21, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{23, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 4, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{24, -1, -1}, 11, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 5, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{25, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 4, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{25, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{25, -1, -1}, -1, 5));
		// Index 29, the shop 2 start quest. InitQuests makes it Available when shopVersion is "2",
		// and CheckTutorialStage watches it for the shop 2 End stage. Like quests 0 and 57, its
		// three-slot array is all -1.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 6, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 5, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{29, -1, -1}, -1, 5));
		// Index 31, the first PositionSystem quest. Its four levels sit at indices 31, 41, 61 and
		// 80.
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.PositionSystem, 1, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{30, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Neighbours, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{31, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 6, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{32, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 4, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{32, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 7, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{34, -1, -1}, 17, 5));
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.EvenOdd, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{35, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 6, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{36, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 5, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{36, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 5, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{37, 38, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 6, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{39, -1, -1}, 19, 5));	
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.PositionSystem, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{40, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Sort, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{41, -1, -1}, -1, 5));		
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 8, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{40, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 9, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{43, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 6, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{42, 44, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 7, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{45, -1, -1}, 21, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 10, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{46, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 7, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{46, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 8, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{47, 48, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 7, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{49, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 8, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{50, -1, -1}, 23, 5));		
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 8, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{51, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 11, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{51, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 9, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{52, 53, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Neighbours, 4, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{52, 53, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 12, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{52, 53, -1}, -1, 5));	
		// Index 57, the shop 3 start quest. InitQuests and CheckTutorialStage use it the same way
		// when shopVersion is "3". Its int array is all -1, like the other two start quests.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 9, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 10, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{57, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 10, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{58, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 13, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{59, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.PositionSystem, 3, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{59, -1, -1}, -1, 5));
		// From here on, several entries pair an all -1 int array with a set ninth argument: 29
		// here, then 32, 35, 35, 38, 40, 42 and 45.
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 11, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, 29, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 14, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{62, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 11, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{63, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 7, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{64, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 15, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, 32, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 12, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{66, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 8, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{66, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Sort, 5, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{66, -1, -1}, -1, 5));	
		// The only entry that fills all three int slots ({67, 68, 69}).
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Neighbours, 5, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{67, 68, 69}, -1, 5));	
		// This entry and the next share the ninth-argument value 35, the only repeat in that
		// sequence.
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 12, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, 35, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 16, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, 35, 5));
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 9, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{71, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Sort, 6, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{72, -1, -1}, -1, 5));		
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 13, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{73, 74, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 17, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, 38, 5));
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 13, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{76, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.shelfGame, npcScript, MiniGameMode.Pattern, 10, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{77, -1, -1}, -1, 5));		
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 9, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{78, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.PositionSystem, 4, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{78, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 18, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, 40, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 14, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{81, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 19, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{82, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Neighbours, 6, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{82, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 20, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, 42, 5));		
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 15, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{85, -1, -1}, -1, 5));
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 21, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{86, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.TenFriends, 10, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{86, -1, -1}, -1, 5));		
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 14, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{86, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Subtraction, 16, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, 45, 5));
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Neighbours, 7, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{90, -1, -1}, -1, 5));		
		// Index 92, Normal level 22, the last of the Normal quests on the register game.
		npcScript.questList.Add(new Quest(this.registerGame, npcScript, MiniGameMode.Normal, 22, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{91, -1, -1}, -1, 5));		
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 15, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{92, -1, -1}, -1, 5));	
		// Index 94, the last Steps quest at level 16.
		npcScript.questList.Add(new Quest(this.hamsterGame, npcScript, MiniGameMode.Steps, 16, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{93, -1, -1}, -1, 5));	
		// Sort levels 2, 4 and 7 are appended last, at indices 95 to 97, after Sort 1, 3, 5 and 6
		// at indices 7, 42, 69 and 74. Their int arrays and ninth arguments are all -1.
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Sort, 2, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, -1, 5));	
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Sort, 4, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, -1, 5));	
		// Last of the 98 entries (index 97), so valid quest indices run from 0 to 97 when the list
		// started empty.
		npcScript.questList.Add(new Quest(this.puzzleGame, npcScript, MiniGameMode.Sort, 7, new string[] {string.Empty, "DIALOGUE_NPC_HAKE_QUEST_RECIEVE_Register", "DIALOGUE_NPC_HAKE_QUEST_ACTIVE_Register", "DIALOGUE_NPC_HAKE_QUEST_COMPLETE_Register", string.Empty}, new int[] {0, 0, 0, 4, 0}, new int []{-1, -1, -1}, -1, 5));	
	}
	
	//----------------------------------------------------------------------------
	// Create the list of all the rewards of the progression chart, in chart order (a shop's rewards tier by tier, then its star reward)
	
	public virtual void CreateRewardList()
	{
		// Clearing first makes the method rebuild rather than append. The indices written below
		// therefore stay 0 to 47 however often it is called.
		StaticController.instance.rewardList.Clear();
		
		// There are 48 entries, and each one's first argument equals its position. The last
		// argument is always Wares, Skin, Design or Suit, and the boolean is true for exactly the
		// Design and Suit entries. Most entries pass 10 as the third argument.
		StaticController.instance.rewardList.Add(new Reward(0, new int[] {0, -1, -1}, 10, false, string.Empty, string.Empty, "Groceries1", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(1, new int[] {1, -1, -1}, 10, false, string.Empty, string.Empty, "Groceries2", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(2, new int[] {2, -1, -1}, 10, false, string.Empty, string.Empty, "Struts", "Skin"));
		StaticController.instance.rewardList.Add(new Reward(3, new int[] {6, -1, -1}, 10, true, "Hamstermachine", "Hamstermachine", "HamsterMachineDesert", "Design"));
		StaticController.instance.rewardList.Add(new Reward(4, new int[] {7, -1, -1}, 10, true, "Hamstermachine", "Hamstermachine", "HamsterMachineNight", "Design"));
		StaticController.instance.rewardList.Add(new Reward(5, new int[] {11, -1, -1}, 10, false, string.Empty, string.Empty, "Plagneta", "Skin"));
		// Several fifth-argument strings in this list are the same literals that SpecialMaterials
		// switches on: ShopWall, Counter, Carpet and FloorTile.
		StaticController.instance.rewardList.Add(new Reward(6, new int[] {12, -1, -1}, 10, true, "ShopWall", "ShopWallSquares", "WallSquares", "Design"));
		StaticController.instance.rewardList.Add(new Reward(7, new int[] {17, -1, -1}, 10, true, "ShopWall", "ShopWallPirate", "WallPirate", "Design"));
		StaticController.instance.rewardList.Add(new Reward(8, new int[] {18, -1, -1}, 10, true, "Counter", "Counter", "CounterFancy", "Design"));
		StaticController.instance.rewardList.Add(new Reward(9, new int[] {22, -1, -1}, 10, false, string.Empty, string.Empty, "HamsterTiger", "Skin"));
		StaticController.instance.rewardList.Add(new Reward(10, new int[] {23, -1, -1}, 10, false, string.Empty, string.Empty, "HamsterPoop", "Skin"));
		StaticController.instance.rewardList.Add(new Reward(11, new int[] {24, -1, -1}, 10, false, string.Empty, string.Empty, "HamsterRobot", "Skin"));
		StaticController.instance.rewardList.Add(new Reward(12, new int[] {27, -1, -1}, 10, false, string.Empty, string.Empty, "PlushyPink", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(13, new int[] {28, -1, -1}, 10, false, string.Empty, string.Empty, "PlushyRobot", "Wares"));
		// Entry 14 is one of three entries (with 26 and 47) whose int array is all -1 and whose
		// third argument is 0 instead of 10.
		StaticController.instance.rewardList.Add(new Reward(14, new int[] {-1, -1, -1}, 0, true, "Floor", "FloorMahogny", "FloorMahogny", "Design"));
		StaticController.instance.rewardList.Add(new Reward(15, new int[] {32, -1, -1}, 10, false, string.Empty, string.Empty, "HamsterFoodBanana", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(16, new int[] {33, -1, -1}, 10, false, string.Empty, string.Empty, "HamsterFoodCheese", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(17, new int[] {34, -1, -1}, 10, false, string.Empty, string.Empty, "HamsterFoodMuffin", "Wares"));
		// Category entries 18 to 22 are the only Wares entries that also fill the sixth string.
		StaticController.instance.rewardList.Add(new Reward(18, new int[] {38, -1, -1}, 10, false, string.Empty, "CategoryGroceries", "CategoryGroceries", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(19, new int[] {39, -1, -1}, 10, false, string.Empty, "CategoryGeometry", "CategoryGeometry", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(20, new int[] {44, -1, -1}, 10, false, string.Empty, "CategoryBody", "CategoryBody", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(21, new int[] {45, -1, -1}, 10, false, string.Empty, "CategoryMisc", "CategoryMisc", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(22, new int[] {49, -1, -1}, 10, false, string.Empty, "CategoryBling", "CategoryBling", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(23, new int[] {50, -1, -1}, 10, true, "Carpet", "CarpetFlower", "CarpetFlower", "Design"));
		StaticController.instance.rewardList.Add(new Reward(24, new int[] {55, -1, -1}, 10, true, "Carpet", "CarpetFossiles", "CarpetFossiles", "Design"));
		StaticController.instance.rewardList.Add(new Reward(25, new int[] {56, -1, -1}, 10, true, "Hake", "Hake", "HakeFin", "Suit"));
		// Entry 26, the star reward that the swap after the loop renumbers as 30.
		StaticController.instance.rewardList.Add(new Reward(26, new int[] {-1, -1, -1}, 0, true, string.Empty, string.Empty, "HakeHat", "Suit"));
		StaticController.instance.rewardList.Add(new Reward(27, new int[] {59, -1, -1}, 10, true, "FloorTile", "FloorTilePink", "FloorTilePink", "Design"));
		StaticController.instance.rewardList.Add(new Reward(28, new int[] {60, -1, -1}, 10, false, string.Empty, string.Empty, "Puzzle2", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(29, new int[] {61, -1, -1}, 10, true, "ShopWall", "ShopWallFossile", "WallFossile", "Design"));
		// Entry 30, which the swap after the loop renumbers as 26.
		StaticController.instance.rewardList.Add(new Reward(30, new int[] {63, -1, -1}, 10, true, "Floor", "FloorMetal", "FloorMetal", "Design"));
		StaticController.instance.rewardList.Add(new Reward(31, new int[] {64, -1, -1}, 10, false, string.Empty, string.Empty, "Fossile", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(32, new int[] {65, -1, -1}, 10, false, string.Empty, string.Empty, "Gunnart", "Skin"));
		StaticController.instance.rewardList.Add(new Reward(33, new int[] {68, -1, -1}, 10, false, string.Empty, string.Empty, "Malte", "Skin"));
		StaticController.instance.rewardList.Add(new Reward(34, new int[] {69, -1, -1}, 10, false, string.Empty, string.Empty, "Josanna", "Skin"));
		StaticController.instance.rewardList.Add(new Reward(35, new int[] {70, -1, -1}, 10, false, string.Empty, string.Empty, "Misc2", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(36, new int[] {73, -1, -1}, 10, true, "ShopWall", "ShopWallRoyal", "WallRoyal", "Design"));
		StaticController.instance.rewardList.Add(new Reward(37, new int[] {74, -1, -1}, 10, true, "Floor", "FloorRoyal", "FloorRoyal", "Design"));
		StaticController.instance.rewardList.Add(new Reward(38, new int[] {75, -1, -1}, 10, true, "FloorTile", "FloorTileRoyal", "FloorTileRoyal", "Design"));
		StaticController.instance.rewardList.Add(new Reward(39, new int[] {79, -1, -1}, 10, true, "Carpet", "CarpetRoyal", "CarpetRoyal", "Design"));
		// Entry 40, CounterRoyal. Store3Settings passes 40 to GetRewardByOriginalPosition to
		// choose between the royal and the ghostly settings.
		StaticController.instance.rewardList.Add(new Reward(40, new int[] {80, -1, -1}, 10, true, "Counter", "CounterRoyal", "CounterRoyal", "Design"));
		// Entry 41, HakePirate. Position 41 is the first one GhostSettings tests when picking the
		// ghost chest model; it also tests positions 2, 5, 32, 33 and 34.
		StaticController.instance.rewardList.Add(new Reward(41, new int[] {83, -1, -1}, 10, true, "Hake", string.Empty, "HakePirate", "Suit"));
		StaticController.instance.rewardList.Add(new Reward(42, new int[] {84, -1, -1}, 10, true, string.Empty, "ShelfRoyal", "Shelf", "Design"));
		StaticController.instance.rewardList.Add(new Reward(43, new int[] {87, -1, -1}, 10, true, string.Empty, "PictureRoyal", "Picture", "Design"));
		StaticController.instance.rewardList.Add(new Reward(44, new int[] {88, -1, -1}, 10, true, "Hamstermachine", "Hamstermachine", "HamsterMachineRoyal", "Design"));
		StaticController.instance.rewardList.Add(new Reward(45, new int[] {89, -1, -1}, 10, true, string.Empty, "CamelRoyal", "CamelRoyal", "Design"));
		StaticController.instance.rewardList.Add(new Reward(46, new int[] {94, -1, -1}, 10, false, string.Empty, string.Empty, "Puzzle3", "Wares"));
		StaticController.instance.rewardList.Add(new Reward(47, new int[] {-1, -1, -1}, 0, false, string.Empty, string.Empty, "PetHamster", "Wares"));
		
		// Each reward gets its position as its list number; for example, the entry added at
		// position 12 gets 12.
		for (int i = 0;i < StaticController.instance.rewardList.Count;i++)
			StaticController.instance.rewardList[i].SetListNumber(i);
		
		//The hat is the star reward of shop 2, the metal floor takes its place among the rewards of shop 3
		StaticController.instance.rewardList[26].SetListNumber(30);
		// Traced: the loop gives entry 26 the number 26 and entry 30 the number 30, then these two
		// calls exchange them. HakeHat ends up carrying 30 and FloorMetal 26, while their places
		// in rewardList stay the same. Running the swap before the loop would be undone by it.
		StaticController.instance.rewardList[30].SetListNumber(26);
	}
	
	//----------------------------------------------------------------------------
	// Setup the quest list and start the game with the first quest
	
	public virtual void InitQuests()
	{
		// Needs CreateQuestList to have filled this NPC's list first, because entries 29 and 57
		// are read by index below.
		UnityEngine.GameObject npc = UnityEngine.GameObject.Find("NPCHake");
		NPC npcScript = npc.GetComponent("NPC") as NPC;
		// Only one start quest is opened per call, chosen by version. Any other version string
		// opens none, though the numbering loop still runs.
		string shopVersion = StaticController.instance.shopVersion;
		if (shopVersion == string.Empty)
		{
			// Only the version's start quest changes state here. Every other quest is left as it
			// was.
			npcScript.questList[0].UpdateStatus(QuestState.Available);
		}
		else if (shopVersion == "2")
		{
			npcScript.questList[29].UpdateStatus(QuestState.Available);
		}
		else if (shopVersion == "3")
		{
			npcScript.questList[57].UpdateStatus(QuestState.Available);
		}

		// Numbers every quest by its position in questList, so 98 entries get numbers 0 to 97.
		for (int i = 0;i < npcScript.questList.Count;i++)
		{
			npcScript.questList[i].SetListNumber(i);

			// In test mode, each quest's m_max_rounds is forced to 1, overwriting the value it
			// held after construction.
			if(StaticController.instance.testMode)
				npcScript.questList[i].m_max_rounds = 1;
		}
	}
	
	//----------------------------------------------------------------------------
	// Reload the quests, see what's completes and check what's unlocked
	
	public virtual void ReloadQuests(NPC npcScript)
	{
		// Saved quest data is loaded into the existing list first, so both checks below see the
		// stored states. The list must already have been built by CreateQuestList. Quest
		// dependencies are checked before reward dependencies, so the reward check runs on
		// whatever the quest check leaves.
		GameDataManager.LoadShopQuests(npcScript.questList);
		
		//Check the quest dependencies
		StaticController.instance.QuestDependencyCheck(npcScript);
		
		//Check the rewards dependencies
		StaticController.instance.RewardDependencyCheck(npcScript);
	}
	
	//----------------------------------------------------------------------------
	// Check to see if tutorial stage needs to be updated
	
	public virtual void CheckTutorialStage(NPC npcScript)
	{
		// Shop 1 branch: it is skipped in practice games, in mission mode and while the HUD is
		// inactive. The shop 2 and 3 branches test only the practice flag and the HUD.
		if (StaticController.instance.shopVersion == string.Empty && StaticController.instance.gameType != GameType.Practice && !MissionManager.IsMissionMode() && SceneController.instance.HUDActive)
		{	
			//Turn the pet on and talk about it
			if (StaticController.cinematicStage == CinematicStage.Chapter1)
			{
				// This applies only when the cinematic stage is exactly Chapter1. The End check
				// below runs in the same call, so if quest 0 is already Rewarded the Interact
				// message is shown and the stage still ends as End.
				StaticController.tutorialStage = TutorialStage.Interact;
				SceneController.instance.ShowTutorialMessage(StaticController.tutorialStage);
			}
			
			//Check to see if we have completed all the quests so we can say goodbye to the pet
			if (npcScript.questList[0].m_state == QuestState.Rewarded)
				StaticController.tutorialStage = TutorialStage.End;
		}
		else if (StaticController.instance.shopVersion == "2" && StaticController.instance.gameType != GameType.Practice && SceneController.instance.HUDActive)
		{
			//Turn the pet on and talk about it
			if (StaticController.cinematicStage == CinematicStage.Chapter2)
			{
				// The Debug.Log calls in the shop 2 branch write only to the Unity console and do
				// not change the stage.
				UnityEngine.Debug.Log ("intro has been played");
				StaticController.tutorialStage = TutorialStage.Interact;
				SceneController.instance.ShowTutorialMessage(StaticController.tutorialStage);
			}
			
			//Check to see if we have completed all the quests so we can say goodbye to the pet
			if (npcScript.questList[29].m_state == QuestState.Rewarded)
			{
				// Quest 29, the shop 2 start quest, being Rewarded is what sets End for this shop.
				UnityEngine.Debug.Log ("last level completed");
				StaticController.tutorialStage = TutorialStage.End;
			}
		}
		else if (StaticController.instance.shopVersion == "3" && StaticController.instance.gameType != GameType.Practice && SceneController.instance.HUDActive)
		{
			// Shop 3 mirrors shop 2: stage Chapter3 gives Interact plus its message, and quest 57
			// in the Rewarded state gives End.
			if (StaticController.cinematicStage == CinematicStage.Chapter3)
			{
				StaticController.tutorialStage = TutorialStage.Interact;
				SceneController.instance.ShowTutorialMessage(StaticController.tutorialStage);
			}
			
			if (npcScript.questList[57].m_state == QuestState.Rewarded)
				StaticController.tutorialStage = TutorialStage.End;
		}
	}
	
	//----------------------------------------------------------------------------

	public virtual void Store3Settings()
	{
		// setActive is a fixed true that the activation flag is compared against.
		bool setActive = true;

		// Acts only when shopVersion is "3". It picks the royal settings if the reward looked up
		// at position 40 is activated and the ghostly ones otherwise. The lookup runs before the
		// version test, so it happens in every shop.
		if(StaticController.instance.GetRewardByOriginalPosition(40).m_activated == setActive && StaticController.instance.shopVersion == "3")
		{
			// Not ghostly: Royal lighting, the good shelf and clothes hanger shown, and ghost
			// chest model 7.
			GhostSettings(false);
			
		}
		else if(StaticController.instance.shopVersion == "3")
		{
			// Ghostly: Ghost or GhostLit lighting, and a chest model chosen from the activated
			// rewards.
			GhostSettings(true);
		}
	}
	//----------------------------------------------------------------------------
	
	public virtual void SpecialMaterials(string tag, int id)
	{
		// This five-slot array is a placeholder that each branch replaces with the renderer's own
		// materials before writing. The tags are distinct literals, so at most one branch acts per
		// call, and an unknown tag changes nothing.
		UnityEngine.Material[] materials = new UnityEngine.Material[5];
		
		// Shared by all branches; each branch sets it before using it.
		UnityEngine.Renderer renderComponent = null;
		
		//Wall
		if (tag == "ShopWall")
		{
			// Every active object tagged ShopWall is restyled. An empty result leaves the loop
			// with nothing to do.
			UnityEngine.GameObject[] sWall = UnityEngine.GameObject.FindGameObjectsWithTag("ShopWall");
			
			foreach (UnityEngine.GameObject element in sWall) 
			{
				// Each object must carry a Renderer on itself or on a child.
				// GetComponentInChildren returns the first renderer it finds, so when there are
				// several child renderers only that one is restyled.
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				// Only slots whose name is in this list are replaced. Unity names a renderer's
				// material instances "<asset> (Instance)", so the list must hold the instance name
				// of any wall material either method may have set, or a later swap will not find
				// the slot.
				for (int j = 0; j < materials.Length; j++)	
				{
					if (materials[j].name == "wall_store (Instance)" || materials[j].name == "wall_storemat1 (Instance)" || materials[j].name == "wall_store_squares (Instance)"  || materials[j].name == "wall_store_pirate (Instance)" || materials[j].name == "wall_store_fossiles (Instance)" || materials[j].name == "wall_store_green (Instance)" || materials[j].name == "wall_store_ghost (Instance)")
						materials[j] = this.shopWallMaterial[id];
				}
				
				// The materials property returns an array, so edits to its elements reach the
				// renderer only when the whole array is assigned back.
				renderComponent.materials = materials;
			}
		}
		
		//Counter
		if (tag == "Counter")
		{
			// Only the first active object tagged ShopTable is used, together with the first
			// renderer found on it or below it.
			UnityEngine.GameObject sCounterBody = UnityEngine.GameObject.FindGameObjectWithTag("ShopTable");
			renderComponent = (UnityEngine.Renderer)sCounterBody.GetComponentInChildren(typeof(UnityEngine.Renderer));
			materials = renderComponent.materials;
			
			//Find out what version of the shops we have
			if (StaticController.instance.shopVersion == string.Empty)
			{
				// Slot 0 (the counter side) is replaced only in shop 1, while slot 1 (the body) is
				// replaced in every version. The table renderer therefore needs at least two
				// material slots.
				materials[0] = this.shopAssets.shopCounterSideMaterial[id];	
			}

			materials[1] = this.shopAssets.shopCounterBodyMaterial[id];
			renderComponent.materials = materials;
			
			// The register is found by hierarchy path: an active Register object under an object
			// named OptimizedRegister.
			UnityEngine.GameObject sCounterRegister = UnityEngine.GameObject.Find("OptimizedRegister/Register");
			// Every renderer under the register is collected, not just the first, and each one
			// goes through the name check.
			UnityEngine.Component[] renderComponent1 = sCounterRegister.GetComponentsInChildren(typeof(UnityEngine.Renderer));
			
			// The foreach casts each Component to Renderer; this holds because
			// GetComponentsInChildren was asked for the Renderer type only.
			foreach (UnityEngine.Renderer element2 in renderComponent1)	
			{
				materials = element2.materials;
				
				for (int j = 0; j < materials.Length; j++)
				{
					// Only the register slots carrying one of these three instance names take the
					// shopAssets register material for this id.
					if (materials[j].name == "kassapparat (Instance)" || materials[j].name == "ghost_counter_register (Instance)" || materials[j].name == "Ny_kassa (Instance)")
						materials[j] = this.shopAssets.shopCounterRegisterMaterial[id];
				}
				
				// Assigning the edited array back is what makes the swap visible on each register
				// renderer.
				element2.materials = materials;
			}
		}
				
		//Wood Floor
		if (tag == "FloorWood")
		{
			// Wood floors differ from the wall branch: every slot is replaced whatever its current
			// name. An object with three slots gets shopFloorMaterial[id] in all three.
			UnityEngine.GameObject[] sFloorWood = UnityEngine.GameObject.FindGameObjectsWithTag("FloorWood");
			
			foreach (UnityEngine.GameObject element in sFloorWood) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				for (int j = 0; j < materials.Length; j++)	
					materials[j] = this.shopFloorMaterial[id];
				
				// Each material the renderer currently reports is destroyed with DestroyImmediate
				// before the new array is assigned. Of the branches here, only the wood floor does
				// this.
				foreach (UnityEngine.Material element1 in renderComponent.materials)
					UnityEngine.Object.DestroyImmediate(element1);
				
				renderComponent.materials = materials;
			}
		}
		
		//Tile Floor
		if (tag == "FloorTile")
		{
			// Tile floors also have every slot replaced, here with shopFloorTileMaterial[id].
			UnityEngine.GameObject[] sFloorTile = UnityEngine.GameObject.FindGameObjectsWithTag("FloorTile");
			
			foreach (UnityEngine.GameObject element in sFloorTile) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				for (int j = 0; j < materials.Length; j++)	
					materials[j] = this.shopFloorTileMaterial[id];
				
				renderComponent.materials = materials;
			}
			
			//Special Case - The fridge
			UnityEngine.GameObject[] sFridge = UnityEngine.GameObject.FindGameObjectsWithTag("Fridge");
			
			// Choosing a tile floor also restyles each Fridge-tagged object. Its slots are matched
			// by the names below, and with the default one-slot fridge array, id 0 is the only
			// index present.
			foreach (UnityEngine.GameObject element in sFridge) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				for (int j = 0; j < materials.Length; j++)	
				{
					if (materials[j].name == "kylskap (Instance)" || materials[j].name == "fridge2 (Instance)" || materials[j].name == "kylskap_ghost (Instance)")
						materials[j] = this.shopFridgeMaterial[id];
				}
				
				renderComponent.materials = materials;
			}
		}
		
		//Carpets
		if (tag == "Carpet")
		{
			// There is a single carpet object, found by the name orientalcarpet. It must be
			// active, or Find returns null and the next line throws.
			UnityEngine.GameObject sCarpet = UnityEngine.GameObject.Find("orientalcarpet");
			
			if (sCarpet.GetComponent<UnityEngine.Renderer>() != null)
			{
				renderComponent = sCarpet.GetComponent<UnityEngine.Renderer>();
				materials = renderComponent.materials;
				
			}	
			else	
			{
				renderComponent = (UnityEngine.Renderer)sCarpet.GetComponentInChildren(typeof(UnityEngine.Renderer));
				materials = renderComponent.materials;
			}
			
			for (int j = 0; j < materials.Length; j++)	
			{
				// carpet_round_red appears in both this list and the RoundCarpet list, and both
				// branches draw from shopAssets.shopCarpetMaterial with the same id.
				if (materials[j].name == "carpet_oriental_carpet (Instance)" || materials[j].name == "carpet_flower (Instance)" || materials[j].name == "carpet_fossiles (Instance)" || materials[j].name == "carpet_round_red (Instance)")
					materials[j] = this.shopAssets.shopCarpetMaterial[id];
			}
			
			renderComponent.materials = materials;
		}
		
		//Round Carpets
		if (tag == "RoundCarpet")
		{
			// Round carpets are every active RoundCarpet-tagged object, and they share the same
			// shopCarpetMaterial[id] as the main carpet.
			UnityEngine.GameObject[] sRoundCarpets = UnityEngine.GameObject.FindGameObjectsWithTag("RoundCarpet");
			
			foreach (UnityEngine.GameObject element in sRoundCarpets) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				for (int j = 0; j < materials.Length; j++)	
				{
					if (materials[j].name == "carpet copy (Instance)" || materials[j].name == "carpet_round_blue (Instance)"  || materials[j].name == "carpet_round_red (Instance)")
						materials[j] = this.shopAssets.shopCarpetMaterial[id];
				}
				
				renderComponent.materials = materials;
			}
		}
		
		//Shelves
		if (tag == "ShopShelf")
		{
			// Shelf slots are matched by name. The separately tagged GoodShelf gets the same
			// treatment after this loop.
			UnityEngine.GameObject[] sShelf = UnityEngine.GameObject.FindGameObjectsWithTag("ShopShelf");
			
			foreach (UnityEngine.GameObject element in sShelf) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				for (int j = 0; j < materials.Length; j++)	
				{
					if (materials[j].name == "wood_material_ghost (Instance)" || materials[j].name == "wood_material (Instance)")
						materials[j] = this.shopShelfMaterial[id];
				}
				
				renderComponent.materials = materials;
			}
			
			//Special case - The fallen shelf
			UnityEngine.GameObject goodShelf = UnityEngine.GameObject.FindGameObjectWithTag("GoodShelf");
			
			// GoodShelf is the only lookup in this method that is null-checked, so a scene without
			// it skips this step.
			if (goodShelf != null)
			{
				if (goodShelf.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = goodShelf.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)goodShelf.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				for (int j = 0; j < materials.Length; j++)	
				{
					if (materials[j].name == "wood_material_ghost (Instance)" || materials[j].name == "wood_material (Instance)")
						materials[j] = this.shopShelfMaterial[id];
				}
				
				renderComponent.materials = materials;
			}
		}
		
		//Picture
		if (tag == "Picture")
		{
			UnityEngine.GameObject[] sPictures = UnityEngine.GameObject.FindGameObjectsWithTag("Picture");
			
			// Writes the count of Picture-tagged objects to the console before restyling them.
			UnityEngine.Debug.Log(sPictures.Length);
			
			foreach (UnityEngine.GameObject element in sPictures) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				for (int j = 0; j < materials.Length; j++)	
				{
					// Pictures and the camel draw from shopAssets (shopArt and shopCamel), so
					// their id indexes the current version's AssetScript arrays.
					if (materials[j].name == "art (Instance)" || materials[j].name == "art_ghost (Instance)")
						materials[j] = this.shopAssets.shopArt[id];
				}
				
				renderComponent.materials = materials;
			}
		}
		
		//Camel
		if (tag == "Camel")
		{
			// The camel is one object found by the name Camel, handled like the main carpet.
			UnityEngine.GameObject sCamel = UnityEngine.GameObject.Find("Camel");
			
			if (sCamel.GetComponent<UnityEngine.Renderer>() != null)
			{
				renderComponent = sCamel.GetComponent<UnityEngine.Renderer>();
				materials = renderComponent.materials;
				
			}	
			else	
			{
				renderComponent = (UnityEngine.Renderer)sCamel.GetComponentInChildren(typeof(UnityEngine.Renderer));
				materials = renderComponent.materials;
			}
			
			for (int j = 0; j < materials.Length; j++)	
			{
				if (materials[j].name == "kamel_color (Instance)" || materials[j].name == "kamel_ghost (Instance)")
					materials[j] = this.shopAssets.shopCamel[id];
			}
			
			renderComponent.materials = materials;
		}
	}
	
	//----------------------------------------------------------------------------

	public virtual void DefaultMaterials(string tag)
	{
		// Resets one tag group to the current version's defaults. Unlike SpecialMaterials, the
		// tags form an else-if chain, and the floors are keyed ShopFloor and ShopFloorTile while
		// the tags actually searched stay FloorWood and FloorTile.
		UnityEngine.Material[] materials = null;
		UnityEngine.Renderer renderComponent= null;
		// type maps the version to a default index and is worked out again for every object. It
		// starts at 0 and no branch changes it for an unknown version, so such a version uses
		// index 0.
		int type = 0;
		
		if (tag == "ShopWall")
		{
			UnityEngine.GameObject[] sWall = UnityEngine.GameObject.FindGameObjectsWithTag("ShopWall");
			
			foreach (UnityEngine.GameObject element in sWall) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				// Worked example: shopVersion "2" gives type 1, so matching wall slots get
				// shopWallMaterialDefault[1].
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
				{
					// This list has wall_store_royal where the SpecialMaterials list has
					// wall_store_ghost, so the two methods match slightly different sets of wall
					// names.
					if (materials[j].name == "wall_store (Instance)" || materials[j].name == "wall_storemat1 (Instance)" || materials[j].name == "wall_store_squares (Instance)"  || materials[j].name == "wall_store_pirate (Instance)" || materials[j].name == "wall_store_fossiles (Instance)" || materials[j].name == "wall_store_green (Instance)" || materials[j].name == "wall_store_royal (Instance)")
						materials[j] = this.shopWallMaterialDefault[type];
				}
				
				renderComponent.materials = materials;
			}
		}
		else if (tag == "ShopWindow")
		{
			// The ShopWindow key searches ShopWall-tagged objects, so window slots must sit on the
			// renderers of wall objects. Only slots named windowlighted are changed.
			UnityEngine.GameObject[] sWindow = UnityEngine.GameObject.FindGameObjectsWithTag("ShopWall");
			
			foreach (UnityEngine.GameObject element in sWindow) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
				{
					if (materials[j].name == "windowlighted (Instance)")
						materials[j] = this.shopWindowMaterialDefault[type];
				}
				
				renderComponent.materials = materials;
			}
		}
		else if (tag == "ShopShelf")
		{
			UnityEngine.GameObject[] sShelf = UnityEngine.GameObject.FindGameObjectsWithTag("ShopShelf");
			
			foreach (UnityEngine.GameObject element in sShelf) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
				{
					// This shelf list includes wood_material_royal, which the SpecialMaterials
					// shelf list does not contain.
					if (materials[j].name == "wood_material_royal (Instance)" || materials[j].name == "wood_material (Instance)" || materials[j].name == "wood_material_ghost (Instance)")
						materials[j] = this.shopShelfMaterialDefault[type];
				}
				
				renderComponent.materials = materials;
			}
			
			//Special case - The fallen shelf
			UnityEngine.GameObject goodShelf = UnityEngine.GameObject.FindGameObjectWithTag("GoodShelf");
			
			// As in SpecialMaterials, the GoodShelf lookup is null-checked, and its slots are
			// reset with the same names as the tagged shelves.
			if (goodShelf != null)
			{
				if (goodShelf.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = goodShelf.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)goodShelf.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
				{
					if (materials[j].name == "wood_material_royal (Instance)" || materials[j].name == "wood_material (Instance)" || materials[j].name == "wood_material_ghost (Instance)")
						materials[j] = this.shopShelfMaterialDefault[type];
				}
				
				renderComponent.materials = materials;
			}
		}
		else if (tag == "ShopFloor")
		{
			// ShopFloor key: every slot on each FloorWood-tagged renderer gets
			// shopFloorMaterialDefault[type]. This reset has no destroy step before the
			// assignment.
			UnityEngine.GameObject[] sFloor = UnityEngine.GameObject.FindGameObjectsWithTag("FloorWood");
			
			foreach (UnityEngine.GameObject element in sFloor) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
					materials[j] = this.shopFloorMaterialDefault[type];
				
				renderComponent.materials = materials;
			}
		}
		else if (tag == "ShopFloorTile")
		{
			// ShopFloorTile key: every tile slot is replaced, then the fridges are reset by name
			// below.
			UnityEngine.GameObject[] sFloorTile = UnityEngine.GameObject.FindGameObjectsWithTag("FloorTile");
			
			foreach (UnityEngine.GameObject element in sFloorTile) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
					materials[j] = this.shopFloorTileMaterialDefault[type];
				
				renderComponent.materials = materials;
			}
			
			//Special Case - The fridge
			UnityEngine.GameObject[] sFridge = UnityEngine.GameObject.FindGameObjectsWithTag("Fridge");
			
			foreach (UnityEngine.GameObject element in sFridge) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
				{
					// This fridge list has kylskap_royal where the SpecialMaterials fridge list
					// has kylskap_ghost.
					if (materials[j].name == "kylskap (Instance)" || materials[j].name == "fridge2 (Instance)" || materials[j].name == "kylskap_royal (Instance)")
						materials[j] = this.shopFridgeMaterialDefault[type];
				}
				
				renderComponent.materials = materials;
			}
		}
		else if (tag == "Counter")
		{
			// Counter defaults come from single materials on shopAssets, so this branch computes
			// no type index.
			UnityEngine.GameObject sCounterBody = UnityEngine.GameObject.FindGameObjectWithTag("ShopTable");
			renderComponent = (UnityEngine.Renderer)sCounterBody.GetComponentInChildren(typeof(UnityEngine.Renderer));
			materials = renderComponent.materials;
			
			//Find out what version of the shops we have
			if (StaticController.instance.shopVersion == string.Empty)
			{
				// Slot 0 is reset only in shop 1 and slot 1 in every version, the same slot layout
				// that SpecialMaterials writes.
				materials[0] = this.shopAssets.shopCounterSideMaterialDefault;	
			}
			materials[1] = this.shopAssets.shopCounterBodyMaterialDefault;
			renderComponent.materials = materials;
			
			// Every renderer under the OptimizedRegister/Register path is checked, as in the
			// special-material branch.
			UnityEngine.GameObject sCounterRegister = UnityEngine.GameObject.Find("OptimizedRegister/Register");
			UnityEngine.Component[] renderComponent1 = sCounterRegister.GetComponentsInChildren(typeof(UnityEngine.Renderer));
			
			foreach (UnityEngine.Renderer element2 in renderComponent1)	
			{
				materials = element2.materials;
				
				for (int j = 0; j < materials.Length; j++)	
				{
					// The register names checked here differ from the SpecialMaterials register
					// list. Only slots carrying one of these three instance names return to the
					// default.
					if (materials[j].name == "FancyCounterRegister (Instance)" || materials[j].name == "Ny_kassa (Instance)" || materials[j].name == "RoyalCounterRegister (Instance)")
						materials[j] = this.shopAssets.shopCounterRegisterMaterialDefault;
				}
				
				element2.materials = materials;
			}
		}
		else if (tag == "Carpet")
		{
			UnityEngine.GameObject sCarpet = UnityEngine.GameObject.Find("orientalcarpet");
			
			if (sCarpet.GetComponent<UnityEngine.Renderer>() != null)
			{
				renderComponent = sCarpet.GetComponent<UnityEngine.Renderer>();
				materials = renderComponent.materials;
				
			}	
			else	
			{
				renderComponent = (UnityEngine.Renderer)sCarpet.GetComponentInChildren(typeof(UnityEngine.Renderer));
				materials = renderComponent.materials;
			}
			
			// The main carpet resets from shopCarpetMaterialDefault, indexed by the version type.
			if (StaticController.instance.shopVersion == string.Empty)
				type = 0;
			else if (StaticController.instance.shopVersion == "2")
				type = 1;
			else if (StaticController.instance.shopVersion == "3")
				type = 2;
			
			for (int j = 0; j < materials.Length; j++)	
			{
				// This list leaves out carpet_round_red, which the SpecialMaterials carpet list
				// includes.
				if (materials[j].name == "carpet_oriental_carpet (Instance)" || materials[j].name == "carpet_flower (Instance)" || materials[j].name == "carpet_fossiles (Instance)")
					materials[j] = this.shopAssets.shopCarpetMaterialDefault[type];
			}
			
			renderComponent.materials = materials;
		}
		else if (tag == "RoundCarpet")
		{
			UnityEngine.GameObject[] sRoundCarpets = UnityEngine.GameObject.FindGameObjectsWithTag("RoundCarpet");
			
			// Writes the count of round carpets to the console before resetting them.
			UnityEngine.Debug.Log(sRoundCarpets.Length);
			
			foreach (UnityEngine.GameObject element in sRoundCarpets) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
				{
					// Round carpets reset to the same default array entry as the main carpet.
					if (materials[j].name == "carpet copy (Instance)" || materials[j].name == "carpet_round_blue (Instance)"  || materials[j].name == "carpet_round_blue (Instance)")
						materials[j] = this.shopAssets.shopCarpetMaterialDefault[type];
				}
				
				renderComponent.materials = materials;
			}
		}

		else if (tag == "Picture")
		{
			UnityEngine.GameObject[] sPictures = UnityEngine.GameObject.FindGameObjectsWithTag("Picture");
			
			// Writes the picture count to the console, as the special-material branch does.
			UnityEngine.Debug.Log(sPictures.Length);
			
			foreach (UnityEngine.GameObject element in sPictures) 
			{
				if (element.GetComponent<UnityEngine.Renderer>() != null)
				{
					renderComponent = element.GetComponent<UnityEngine.Renderer>();
					materials = renderComponent.materials;
					
				}	
				else	
				{
					renderComponent = (UnityEngine.Renderer)element.GetComponentInChildren(typeof(UnityEngine.Renderer));
					materials = renderComponent.materials;
				}
				
				if (StaticController.instance.shopVersion == string.Empty)
					type = 0;
				else if (StaticController.instance.shopVersion == "2")
					type = 1;
				else if (StaticController.instance.shopVersion == "3")
					type = 2;
				
				for (int j = 0; j < materials.Length; j++)	
				{
					// Picture defaults come from shopAssets.shopArtDefault at the version index.
					if (materials[j].name == "art (Instance)" || materials[j].name == "art_royal (Instance)")
						materials[j] = this.shopAssets.shopArtDefault[type];
				}
				
				renderComponent.materials = materials;
			}
		}
		
		//Camel
		else if (tag == "Camel")
		{
			UnityEngine.GameObject sCamel = UnityEngine.GameObject.Find("Camel");
			
			if (sCamel.GetComponent<UnityEngine.Renderer>() != null)
			{
				renderComponent = sCamel.GetComponent<UnityEngine.Renderer>();
				materials = renderComponent.materials;
				
			}	
			else	
			{
				renderComponent = (UnityEngine.Renderer)sCamel.GetComponentInChildren(typeof(UnityEngine.Renderer));
				materials = renderComponent.materials;
			}
			
			if (StaticController.instance.shopVersion == string.Empty)
				type = 0;
			else if (StaticController.instance.shopVersion == "2")
				type = 1;
			else if (StaticController.instance.shopVersion == "3")
				type = 2;
			
			for (int j = 0; j < materials.Length; j++)	
			{
				// The camel resets to shopAssets.shopCamelDefault at the version index.
				if (materials[j].name == "kamel_color (Instance)" || materials[j].name == "kamel_royal (Instance)")
					materials[j] = this.shopAssets.shopCamelDefault[type];
			}
			
			renderComponent.materials = materials;
		}
	}
	
	//----------------------------------------------------------------------------
	// Set the state of the dinosaur/hamster digsite when it's talked about
	
	public virtual void DinoSettings(CinematicStage setStage)
	{
		//If we are just at the intro, hide the hamsters
		if (setStage < CinematicStage.Chapter2End)
		{
			// CinematicStage values compare by enum order, so any stage declared before
			// Chapter2End takes this branch. It hides the DinoStuffPost objects, shows the
			// DinoStuffPre ones and hides floorplanks_5x5.
			UnityEngine.GameObject[] hamsters = UnityEngine.GameObject.FindGameObjectsWithTag("DinoStuffPost");
			
			// Each tagged object must carry a Renderer on itself, because GetComponent here does
			// not search children.
			foreach (UnityEngine.GameObject h in hamsters)
				h.GetComponent<UnityEngine.Renderer>().enabled = false;
			
			UnityEngine.GameObject[] digsite = UnityEngine.GameObject.FindGameObjectsWithTag("DinoStuffPre");
			
			foreach (UnityEngine.GameObject d in digsite)
				d.GetComponent<UnityEngine.Renderer>().enabled = true;
			
			// The floorplanks_5x5 object is found by name: hidden before Chapter2End and shown
			// from then on.
			UnityEngine.GameObject sand = UnityEngine.GameObject.Find("floorplanks_5x5");
			sand.GetComponent<UnityEngine.Renderer>().enabled = false;
			
			//Make the first HAMSTER digsite open
			UnityEngine.GameObject shop2Assets = UnityEngine.GameObject.Find("Shop2Assets");
			// The pit controller is read from the Shop2Assets object by name, whatever holder
			// Awake chose, so this branch needs Shop2Assets active in the scene.
			DinoPitCtrl digsitePits = shop2Assets.GetComponent("DinoPitCtrl") as DinoPitCtrl;
			digsitePits.SetStartPit();
		}
		else
		{
			//Just for error correction, hide the dinosaur
			UnityEngine.GameObject[] digsite = UnityEngine.GameObject.FindGameObjectsWithTag("DinoStuffPre");
			
			// From Chapter2End on, the same three groups are set the other way round, and no start
			// pit is opened.
			foreach (UnityEngine.GameObject d in digsite)
				d.GetComponent<UnityEngine.Renderer>().enabled = false;
			
			UnityEngine.GameObject[] hamsters = UnityEngine.GameObject.FindGameObjectsWithTag("DinoStuffPost");
			
			foreach (UnityEngine.GameObject h in hamsters)
				h.GetComponent<UnityEngine.Renderer>().enabled = true;
			
			UnityEngine.GameObject sand = UnityEngine.GameObject.Find("floorplanks_5x5");
			sand.GetComponent<UnityEngine.Renderer>().enabled = true;
		}
	}
	
	//----------------------------------------------------------------------------
	// Set the lighting and other effect in the scenes when they are ghost or not

	public virtual void GhostSettings(bool ghostly)
	{
		// setActive is a fixed true; !setActive stands for false in the toggles below.
		bool setActive = true;

		//Toggle all the Cobwebs - if they exist
		UnityEngine.GameObject[] webs = UnityEngine.GameObject.FindGameObjectsWithTag("Web");

		// FindGameObjectsWithTag returns an array that is empty when nothing carries the tag.
		// RuntimeServices.EqualityOperator compares it with null before the loop.
		if (!RuntimeServices.EqualityOperator(webs, null))
		{
			foreach (UnityEngine.GameObject w in webs)
				SceneController.instance.ToggleRendererInHierarchy(w, ghostly);
		}
		
		//Toggle all the randomised cndles
		UnityEngine.GameObject[] candles = UnityEngine.GameObject.FindGameObjectsWithTag("Candle");
		
		// Candles, webs and fog planes are shown when ghostly and hidden otherwise, all through
		// SceneController.ToggleRendererInHierarchy.
		foreach (UnityEngine.GameObject c in candles)
			SceneController.instance.ToggleRendererInHierarchy(c, ghostly);
		
		// The Fog planes follow the same ghostly rule as the candles and webs.
		UnityEngine.GameObject[] planes = UnityEngine.GameObject.FindGameObjectsWithTag("Fog");
		
		if (!RuntimeServices.EqualityOperator(planes, null))
		{	
			foreach (UnityEngine.GameObject f in planes)
				SceneController.instance.ToggleRendererInHierarchy(f, ghostly);
		}
		
		//Display the correct items when ghostly or not
		UnityEngine.GameObject fallenShelf = UnityEngine.GameObject.FindGameObjectWithTag("FallenShelf");
		// The candlestick, clothes hanger, fallen shelf and ghost chest must all exist, because
		// components are read from each of them directly below.
		UnityEngine.GameObject shelf = UnityEngine.GameObject.FindGameObjectWithTag("GoodShelf");
		UnityEngine.GameObject candlestick = UnityEngine.GameObject.Find("gothic_candle");
		UnityEngine.GameObject clothesHanger = UnityEngine.GameObject.Find("ClothesHanger");
		
		UnityEngine.GameObject ghostChest = UnityEngine.GameObject.Find("GhostChest");
		// The GhostChest script is fetched once, since both branches call SetModel on it.
		GhostChest ghostChestScript = ghostChest.GetComponent("GhostChest") as GhostChest;
		
		// Low-end devices get the GhostLit lighting set; all others get Ghost.
		if (ghostly)
		{
			//Change the lighting in the scene
			if (StaticController.instance.deviceQuality == DeviceQuality.LowEnd)
				StaticController.instance.SetLighting("GhostLit");	
			else
				StaticController.instance.SetLighting("Ghost");
			
			// Ghostly layout: the fallen shelf and candlestick are shown, and the clothes hanger
			// and good shelf are hidden.
			SceneController.instance.ToggleRendererInHierarchy(fallenShelf, setActive);
			SceneController.instance.ToggleRendererInHierarchy(candlestick, setActive);
			SceneController.instance.ToggleRendererInHierarchy(clothesHanger, !setActive);
			SceneController.instance.ToggleRendererInHierarchy(shelf, !setActive);
			
			//Make the physical object non-physical
			candlestick.GetComponent<UnityEngine.Collider>().isTrigger = false;
			// Collider roles swap with the mode. Ghostly makes the candlestick and the fallen
			// shelf's first collider solid and the clothes hanger a trigger; the royal branch
			// reverses all three.
			clothesHanger.GetComponent<UnityEngine.Collider>().isTrigger = true;
			fallenShelf.GetComponentInChildren<UnityEngine.Collider>().isTrigger = false;
			
			//Toggle Ghost Chest
			int type;
			
			// The chest model is the first match in a fixed order: position 41 gives 6, 33 gives
			// 5, 34 gives 4, 2 gives 3, 32 gives 2, 5 gives 1, and none gives 0. For example, with
			// rewards 2 and 5 both activated, 2 is tested first and the model is 3.
			if (StaticController.instance.GetRewardByOriginalPosition(41).m_activated == setActive)
				type = 6;
			else if (StaticController.instance.GetRewardByOriginalPosition(33).m_activated == setActive)
				type = 5;
			else if (StaticController.instance.GetRewardByOriginalPosition(34).m_activated == setActive)
				type = 4;
			else if (StaticController.instance.GetRewardByOriginalPosition(2).m_activated == setActive)
				type = 3;
			else if (StaticController.instance.GetRewardByOriginalPosition(32).m_activated == setActive)
				type = 2;
			else if (StaticController.instance.GetRewardByOriginalPosition(5).m_activated == setActive)
				type = 1;
			else
				type = 0;
			
			// SetModel receives 0 to 6 from this branch; the royal branch passes 7.
			ghostChestScript.SetModel(type);
		}
		else
		{
			// The non-ghostly branch always uses the Royal lighting set, whatever the device
			// quality.
			StaticController.instance.SetLighting("Royal");
			
			SceneController.instance.ToggleRendererInHierarchy(fallenShelf, !setActive);
			SceneController.instance.ToggleRendererInHierarchy(candlestick, !setActive);
			SceneController.instance.ToggleRendererInHierarchy(clothesHanger, setActive);
			// The royal layout is the exact inverse: the clothes hanger and good shelf are shown,
			// and the fallen shelf and candlestick are hidden.
			SceneController.instance.ToggleRendererInHierarchy(shelf, setActive);
			
			//Make the physical object non-physical
			candlestick.GetComponent<UnityEngine.Collider>().isTrigger = true;
			clothesHanger.GetComponent<UnityEngine.Collider>().isTrigger = false;
			fallenShelf.GetComponentInChildren<UnityEngine.Collider>().isTrigger = true;
			
			//Toggle Ghost Chest
			ghostChestScript.SetModel(7);
		}
	}
	
	//----------------------------------------------------------------------------

	public virtual void ToggleCandlePlane(bool toggle)
	{
		// Works on every active Candle-tagged object in the scene.
		UnityEngine.GameObject[] candles = UnityEngine.GameObject.FindGameObjectsWithTag("Candle");
		
		foreach (UnityEngine.GameObject c in candles)
		{
			// Transform.Find takes a slash path relative to the candle. Each candle must have a
			// CandleParent/CandlePlane child with a Renderer, or the next line throws.
			UnityEngine.Transform cPlane = c.transform.Find("CandleParent/CandlePlane");
			// The plane's renderer is switched off directly rather than through
			// SceneController.ToggleRendererInHierarchy, so only that one renderer changes.
			cPlane.GetComponent<UnityEngine.Renderer>().enabled = false;
		}
	}

	//----------------------------------------------------------------------------
	
	public virtual void Main () 
	{
	}
	
	//----------------------------------------------------------------------------
}

//------------------------------------------------------------------------------
// END OF FILE
//------------------------------------------------------------------------------
