// The Shop flavour's world: the scenes shop, shop2, shop3 (Hake, the player, the quests' machines, the decor that rewards switch)
// and CharacterCreation. The minigame controller prefabs each have their own method; their scene parts are built in ShopRegisterShelf.cs
// and ShopSmashPuzzle.cs.
using System;
using UnityEngine;

public static partial class Scenes
{
	const int Ground = 8;

	/// <summary>
	/// The three shop scenes differ only by the version string passed on: the empty string for the
	/// first, then "2" and "3", which add the dino and ghost chapter props below and are also
	/// handed to RegisterShelfParts.
	/// </summary>
	static void BuildShop1() { BuildShop(""); }
	static void BuildShop2() { BuildShop("2"); }
	static void BuildShop3() { BuildShop("3"); }

	/// <summary>
	/// Builds one shop in a fixed order: art holders, light, floor, decor, quest machines,
	/// catalogue, radio, the props of the given version, Hake, camera, the trigger prefab, then the
	/// scene controller. FillArt and Done come last, once every field they may read is set.
	/// </summary>
	static void BuildShop(string version)
	{
		// Art holders: only the current shop's is searched for, but all three exist in every shop
		for (int i = 1; i <= 3; i++)
		{
			GameObject assets = Make("Shop" + i + "Assets");
			AssetScript art = Add<AssetScript>(assets);
			art.playerIndianaHat = Prefab("IndianaHat");
			art.retardoPrefab = Retardo();
			art.partyFloor = Prefab("PartyFloor").transform;
			art.dinoPit = new GameObject[] { Prefab("DinoPit0"), Prefab("DinoPit1"), Prefab("DinoPit2"), Prefab("DinoPit3") };
			if (i == 2) Add<DinoPitCtrl>(assets);
		}

		GameObject light = Make("Directional light");
		light.AddComponent<Light>();

		// The floor sits at y -0.5 and its box is 1 high, so its top face is at y 0, the height
		// the machines, Hake and the props are placed at.
		GameObject floor = Make("Floor", new Vector3(0f, -0.5f, 0f), "FloorWood");
		// The floor and Hake both go on layer 8.
		floor.layer = Ground;
		Box(floor, new Vector3(200f, 1f, 200f));
		floor.AddComponent<MeshRenderer>();

		// Decor that rewards switch, found by tag or name
		foreach (string tag in new[] { "ShopWall", "FloorTile", "Fridge", "RoundCarpet", "ShopShelf", "Picture", "Camel", "Counter", "Carpet" })
			Decor(tag, tag);
		// This object shares the "Carpet" tag with the loop's "Carpet" object, so a search by that
		// tag finds both.
		Decor("orientalcarpet", "Carpet");
		GameObject register = Make("OptimizedRegister");
		Make("Register", "Untagged", register.transform).AddComponent<MeshRenderer>();

		Make("Respawn", new Vector3(0f, 0f, -5f), "Respawn");

		// ShopTable's renderer gets two new materials and Hamstermachine's gets five; these counts
		// set how many material slots each renderer carries.
		Machine("ShopTable", "ShopTable", new Vector3(-10f, 0f, 5f)).GetComponent<MeshRenderer>().materials = new Material[] { new Material(), new Material() };
		Machine("BaseShelf", "Untagged", new Vector3(10f, 0f, 5f));
		PuzzleBoardParts(Machine("PuzzleStart", "Untagged", new Vector3(-10f, 0f, -10f)));
		GameObject machine = Machine("Hamstermachine", "Untagged", new Vector3(10f, 0f, -10f));
		machine.GetComponent<MeshRenderer>().materials = new Material[] { new Material(), new Material(), new Material(), new Material(), new Material() };
		foreach (string picture in new[] { "TopPicture", "SidePicture" })
			Make(picture, "Untagged", machine.transform).AddComponent<MeshRenderer>().material = new Material();
		// Six spawn points in a row one unit ahead of the machine: i = 0 gives local x -2.5 and i
		// = 5 gives 2.5, one unit apart.
		for (int i = 0; i < 6; i++)
			Make("hamsterSpawn", "Untagged", machine.transform).transform.localPosition = new Vector3(i - 2.5f, 0f, 1f);
		// The component and its reward IDs 3, 4 and 44 are in place before HamsterMachineParts
		// builds the machine's parts.
		Add<HamsterMachine>(machine).myRewardID = new int[] { 3, 4, 44 };
		HamsterMachineParts(machine);

		// The item catalogue (its item prefabs belong with the minigames' parts)
		RegisterShelfParts(Add<ShopList>(Make("ShopList")), version);

		GameObject radio = Make("Radio", new Vector3(15f, 0f, 15f), "Radio");
		radio.AddComponent<AudioSource>();
		Add<Radio>(radio);

		if (version == "2")
		{
			// The dig site of the dino chapter and its party drapes
			foreach (string tag in new[] { "DinoStuffPre", "DinoStuffPost" })
				Decor(tag, tag);
			Decor("floorplanks_5x5", "Untagged");
			Decor("fossilcover", "Untagged");
			Make("cameraTargetDinoIntro2", new Vector3(-45f, 2f, 10f));
			Make("dinosaurpodium", new Vector3(-40f, 0f, 15f));
			GameObject drapes = Make("Partydrapes", "Partydrapes");
			drapes.AddComponent<MeshRenderer>();
			Add<PartydrapesScript>(drapes);
		}

		if (version == "3")
		{
			// The ghost chapter's props
			foreach (string tag in new[] { "Web", "Candle", "Fog", "GoodShelf" })
				Decor(tag, tag);
			// Props that turn solid or not with the ghosts
			foreach (string name in new[] { "FallenShelf", "gothic_candle", "ClothesHanger" })
			{
				// All three props stand at (25, 0, 25) with a unit box, but only FallenShelf is
				// tagged with its own name; the other two stay Untagged.
				GameObject prop = Make(name, new Vector3(25f, 0f, 25f), name == "FallenShelf" ? name : "Untagged");
				prop.AddComponent<MeshRenderer>();
				Box(prop, Vector3.one);
			}
			GameObject chest = Make("GhostChest", new Vector3(-20f, 0f, 15f));
			for (int i = 0; i < 6; i++) Make("Chest" + i, "Untagged", chest.transform);
			GhostChest chestScript = Add<GhostChest>(chest);
			// The count comes from the effects array GhostChest already holds; slot i gets the
			// prefab EffectTreasure plus i.
			for (int i = 0; i < chestScript.effects.Length; i++) chestScript.effects[i] = Prefab("EffectTreasure" + i).transform;
		}

		// Hake, who gives the quests
		GameObject hake = Make("NPCHake", new Vector3(0f, 0f, 10f), "NPC");
		hake.layer = Ground;
		hake.AddComponent<CapsuleCollider>();
		hake.AddComponent<Animation>();
		hake.AddComponent<AudioSource>();
		// The bone chain must exist before the next line, because Find("Hake") looks up the first
		// child that Chain creates, to put the skinned renderer on it.
		Chain("Hake/pelvis/spine1/spine2/neck/head/headtip", hake.transform);
		hake.transform.Find("Hake").gameObject.AddComponent<SkinnedMeshRenderer>();
		NPC npc = Add<NPC>(hake);
		npc.@event = GameEvent.Quest;
		npc.questExclamationMark = Prefab("QuestExclamationMark").transform;
		npc.triggerEffect = Prefab("QuestMarkerEffect").transform;
		NPCHake npcHake = Add<NPCHake>(hake);
		npcHake.indianaHat = Prefab("HakeIndianaHat");
		npcHake.pirateHat = Prefab("HakePirateHat");
		npcHake.pirateSword = Prefab("HakePirateSword");

		Make("Broom", new Vector3(1f, 0f, 10f)).AddComponent<MeshRenderer>();

		// From (0, 20, -25), looking at the origin, the camera looks down on the shop floor from
		// behind the respawn point.
		GameObject cam = Make("Main Camera", new Vector3(0f, 20f, -25f), "MainCamera");
		cam.transform.LookAt(Vector3.zero);
		cam.AddComponent<Camera>();
		CameraControl camControl = Add<CameraControl>(cam);
		camControl.blackHolePrefab = Prefab("BlackHole").transform;
		camControl.blackHolePrefab.gameObject.AddComponent<MeshRenderer>();
		camControl.blackScreenPrefab = Prefab("BlackScreen").transform;
		camControl.blackScreenPrefab.gameObject.AddComponent<GUITexture>();

		// Set on StaticController while the shop is built, before the scene controller is made.
		StaticController.instance.visibleTriggerPrefab = VisibleTrigger();

		GameObject control = Make("SceneController");
		SceneController scene = Add<SceneController>(control);
		scene.shopGameController = ShopGamePrefab();
		for (int i = 0; i < 3; i++)
		{
			// Bodies are built in full by PlayerBody; heads and hair are plain prefabs. Index i
			// pairs body, head and hair 0, 1 and 2.
			scene.playerBodyList.Add(PlayerBody("PlayerBody" + i));
			scene.playerHeadList.Add(Prefab("PlayerHead" + i).transform);
			scene.playerHairList.Add(Prefab("PlayerHair" + i).transform);
		}
		scene.hamsterFollowCube = Prefab("HamsterFollowCube").transform;
		scene.myPlayerPet = Pet();
		scene.zenCoinPrefab = ZenCoin();
		scene.bigSmoke = Prefab("BigSmoke").transform;
		// Ten slots per score colour and two for the star icon are allocated here, before
		// FillArt(scene) runs.
		scene.scoreNumbersGreen = new Texture2D[10];
		scene.scoreNumbersYellow = new Texture2D[10];
		scene.scoreNumbersRed = new Texture2D[10];
		scene.scoreNumbersPurple = new Texture2D[10];
		scene.scoreNumbersBlue = new Texture2D[10];
		scene.progIconStar = new Texture2D[2];
		FillArt(scene);
		Done();
	}

	// Nested children along a path; returns the last
	static Transform Chain(string path, Transform parent)
	{
		foreach (string name in path.Split('/'))
			parent = Make(name, "Untagged", parent).transform;
		return parent;
	}

	static void Decor(string name, string tag)
	{
		Make(name, tag).AddComponent<MeshRenderer>();
	}

	// A quest's machine: the accepted quest's trigger appears at its "triggerSpawn"
	static GameObject Machine(string name, string tag, Vector3 position)
	{
		GameObject go = Make(name, position, tag);
		go.AddComponent<MeshRenderer>();
		Make("triggerSpawn", "Untagged", go.transform).transform.localPosition = new Vector3(0f, 0f, -3f);
		return go;
	}

	static Transform VisibleTrigger()
	{
		// The trigger prefab is tagged "Trigger", with a 2 x 2 x 2 box marked as a trigger, a
		// renderer and a TriggerScript.
		GameObject trigger = Prefab("VisibleTrigger", "Trigger");
		Box(trigger, new Vector3(2f, 2f, 2f)).isTrigger = true;
		trigger.AddComponent<MeshRenderer>();
		Add<TriggerScript>(trigger);
		return trigger.transform;
	}

	// A character for the cinematics (Plagneta, Malte, Gunnart...) that plays one animation
	static GameObject Actor(string name)
	{
		GameObject actor = Prefab(name);
		actor.AddComponent<Animation>();
		actor.AddComponent<AudioSource>();
		Chain("pelvis/neck/head", actor.transform);
		actor.AddComponent<SkinnedMeshRenderer>().material = new Material();
		Add<AnimSingle>(actor);
		return actor;
	}

	// The ghost of the chest in shop 3
	static Transform Retardo()
	{
		GameObject ghost = Prefab("Retardo");
		ghost.AddComponent<Animation>();
		ghost.AddComponent<SkinnedMeshRenderer>();
		Retardo script = Add<Retardo>(ghost);
		// The script's animator field is set to the Animation component added just above.
		script.animator = ghost.GetComponent<Animation>();
		script.vanishEffect = Prefab("VanishEffect").transform;
		return ghost.transform;
	}

	static Transform PlayerBody(string name)
	{
		// Tagged "Player". The chain ends at Hair_Hat_Attach, and the skinned renderer goes on the
		// "Player" child that the chain creates first.
		GameObject body = Prefab(name, "Player");
		body.AddComponent<CharacterController>();
		body.AddComponent<Animation>();
		body.AddComponent<AudioSource>();
		Chain("Player/Pelvis/Spine/Neck/Head_Attach/Hair_Hat_Attach", body.transform);
		body.transform.Find("Player").gameObject.AddComponent<SkinnedMeshRenderer>();
		MainChar main = Add<MainChar>(body);
		// Each body gets its own ClickMarker prefab, stored on its MainChar.
		GameObject marker = Prefab("ClickMarker");
		Add<ClickMarker>(marker);
		main.clickMarkerPrefab = marker.transform;
		return body.transform;
	}

	// The shop's pet, sitting still until it is bought; the player's follower is a clone of it
	static GameObject Pet()
	{
		GameObject pet = Make("PlayerPet", new Vector3(5f, 0f, 0f));
		pet.AddComponent<CharacterController>();
		pet.AddComponent<Animation>();
		pet.AddComponent<AudioSource>();
		Chain("pelvis/neck/head", pet.transform);
		pet.AddComponent<SkinnedMeshRenderer>();
		PlayerPet script = Add<PlayerPet>(pet);
		// can_move is set to false when the pet is built.
		script.can_move = false;
		script.fireSystem = Prefab("FireSystem");
		return pet;
	}

	static Transform ZenCoin()
	{
		GameObject coin = Prefab("ZenCoin");
		coin.AddComponent<Rigidbody>();
		// The child trigger box (1 unit, tagged "ZenCoin") is twice as wide on each side as the
		// coin's own 0.5 box.
		GameObject trigger = Make("ZenCoinTrigger", "ZenCoin", coin.transform);
		Box(trigger, new Vector3(1f, 1f, 1f)).isTrigger = true;
		Add<ZenCoinTrigger>(trigger);
		Box(coin, new Vector3(0.5f, 0.5f, 0.5f));
		return coin.transform;
	}

	static Transform ShopGamePrefab()
	{
		// Building the shop game controller builds all six of its prefabs at once: four minigames,
		// Hake's cinematic and the fetch object.
		GameObject shopGame = Prefab("ShopGame Controller");
		ShopGameController sgc = Add<ShopGameController>(shopGame);
		sgc.registerGame = RegisterGamePrefab();
		sgc.shelfGame = ShelfGamePrefab();
		sgc.puzzleGame = PuzzleGamePrefab();
		sgc.hamsterGame = HamsterGamePrefab();
		sgc.hakeCinematic = HakeCinematicPrefab();
		sgc.fetchObject = FetchObjectPrefab();
		return shopGame.transform;
	}

	static GameObject FetchObjectPrefab()
	{
		GameObject fetch = Prefab("FetchObject");
		fetch.AddComponent<Rigidbody>();
		Box(fetch, new Vector3(0.5f, 0.5f, 0.5f));
		Make("morot", "Untagged", fetch.transform);
		fetch.AddComponent<MeshFilter>();
		fetch.AddComponent<MeshRenderer>();
		Add<FetchObject>(fetch);
		return fetch;
	}

	static Transform HakeCinematicPrefab()
	{
		GameObject cinematic = Prefab("HakeCinematic");
		cinematic.AddComponent<CharacterController>();
		cinematic.AddComponent<Animation>();
		cinematic.AddComponent<AudioSource>();
		// Chain returns the neck, so the head and the left arm both branch from it. The broom and
		// the balloon are both put under the left hand.
		Transform neck = Chain("Hake/pelvis/spine1/spine2/neck", cinematic.transform);
		Chain("head/headtip", neck);
		Transform hand = Chain("l_clavice/l_shoulder/l_elbow/l_wrist/l_hand", neck);
		Make("broom", "Untagged", hand);
		Make("BallonHake", "Untagged", hand);
		cinematic.transform.Find("Hake").gameObject.AddComponent<SkinnedMeshRenderer>();
		HakeCinematic hc = Add<HakeCinematic>(cinematic);
		hc.dancingOstrich = Actor("DancingOstrich").transform;
		hc.dancingJosanna = Actor("DancingJosanna").transform;
		hc.dancingMalte = Actor("DancingMalte").transform;
		hc.talkingGunnart = Actor("TalkingGunnart").transform;
		hc.talkingPlagneta = Actor("TalkingPlagneta").transform;
		hc.talkingHake = Actor("TalkingHake").transform;
		hc.dancingHamster = Actor("DancingHamster").transform;
		hc.dancingLemure = Actor("DancingLemure").transform;
		hc.radioParty = Prefab("RadioParty").transform;
		hc.indianaHat = Prefab("CinematicIndianaHat");
		hc.ghost = Prefab("Ghost");
		// The ghost prefab gets a GhostHamster before it is stored on the cinematic.
		Add<GhostHamster>(hc.ghost);
		hc.transformationSystem = Prefab("TransformationSystem").transform;
		hc.cursedGold = Prefab("CursedGold").transform;
		hc.pirateHat = Prefab("CinematicPirateHat");
		hc.pirateSword = Prefab("CinematicPirateSword");
		return cinematic.transform;
	}

	static Transform MiniGamePrefab<T>(string name) where T : MiniGame
	{
		// Every minigame controller prefab is tagged "MiniGameController" and carries the
		// component T, which must derive from MiniGame.
		GameObject game = Prefab(name, "MiniGameController");
		Add<T>(game);
		return game.transform;
	}

	/// <summary>
	/// Each public builder makes its controller prefab, then passes it to its own parts builder and
	/// returns what that builder returns.
	/// </summary>
	public static Transform RegisterGamePrefab() { return RegisterParts(MiniGamePrefab<RegisterGameController>("RegisterGame Controller")); }
	public static Transform ShelfGamePrefab() { return ShelfParts(MiniGamePrefab<ShelfGameController>("ShelfGame Controller")); }
	public static Transform PuzzleGamePrefab() { return PuzzleParts(MiniGamePrefab<PuzzleGameController>("PuzzleGame Controller")); }
	public static Transform HamsterGamePrefab() { return HamsterSmashParts(MiniGamePrefab<HamsterSmashController>("HamsterSmash Controller")); }

	// CharacterCreation: the menu sends a player with no avatar here
	static void BuildCharacterCreation()
	{
		GameObject go = Make("CharacterCreation");
		CharacterCreationController cc = Add<CharacterCreationController>(go);
		for (int i = 0; i < 3; i++)
		{
			// Unlike the shop, the bodies here are plain prefabs, without the components that
			// PlayerBody adds.
			cc.playerBodyList.Add(Prefab("PlayerBody" + i).transform);
			cc.playerHeadList.Add(Prefab("PlayerHead" + i).transform);
			cc.playerHairList.Add(Prefab("PlayerHair" + i).transform);
		}
		GameObject cam = Make("Main Camera", new Vector3(0f, 1f, -10f), "MainCamera");
		cam.AddComponent<Camera>();
		Done();
	}
}
