// FarmMenu: the farm seen from the menu camera, with the objects, tags and prefabs FarmGameController and MenuController find.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Every root object built here with Make stays inactive until Done at the end, so all the
	/// fields set below are in place before any component's Awake runs; children made with a parent
	/// are not tracked and become active with their root.
	/// </summary>
	static void BuildFarmMenu()
	{
		// Iris fade pieces of the two farm cameras
		GameObject blackHole = Prefab("BlackHole");
		blackHole.AddComponent<MeshRenderer>();
		GameObject blackScreen = Prefab("BlackScreen");
		blackScreen.AddComponent<GUITexture>();

		// The game camera is Camera.main while the farm starts; FarmCamera.Start parents its iris to it before the farm disables it
		GameObject gameCam = Make("GameCamera", new Vector3(30.5f, 23f, 18f), "MainCamera");
		FarmCamera farmCamera = Add<FarmCamera>(gameCam);
		farmCamera.blackHolePrefab = blackHole.transform;
		farmCamera.blackScreenPrefab = blackScreen.transform;
		Camera cameraGame = gameCam.AddComponent<Camera>();
		GameObject menuCam = Make("MenuCamera", new Vector3(30.5f, 9.62f, 0f));
		FarmCameraMenu farmCameraMenu = Add<FarmCameraMenu>(menuCam);
		farmCameraMenu.blackHolePrefab = blackHole.transform;
		farmCameraMenu.blackScreenPrefab = blackScreen.transform;
		Camera cameraMenu = menuCam.AddComponent<Camera>();
		GameObject cinCam = Make("CinematicCamera", new Vector3(20f, 8f, 10f));
		Camera cameraCin = cinCam.AddComponent<Camera>();
		Add<CinematicCamera>(cinCam);

		Make("SkyPlane");
		Make("SkyPlaneNight");
		Make("CameraTarget", new Vector3(30.5f, 3f, 60f));
		Make("IntroTraktor", new Vector3(2f, 0f, 24f));
		Make("IntroGunnartStart", new Vector3(12f, 0f, 18f));
		Make("IntroWaypointPen", new Vector3(24f, 0f, 22f));
		Make("IntroWaypointCorner", new Vector3(12f, 0f, 22f));
		Make("IntroWaypointBoard", new Vector3(6f, 0f, 30f));
		Make("IntroWaypointDoor", new Vector3(2f, 0f, 20f));
		GameObject board = Make("messageboard", new Vector3(4f, 2f, 34f));
		board.AddComponent<MeshRenderer>().materials = new Material[] { FarmArt<Material>("messageboard0"), FarmArt<Material>("messageboard1") };
		for (int i = 1; i <= 3; i++)
		{
			// Each pass places one of each numbered marker; for i = 2 that is PenLocation2 at x
			// 34, the hamster and apple spawns at x 20 and BirdSpawn2 at x 12, with spawns of one
			// kind sharing a tag.
			Make("PenLocation" + i, new Vector3(6f + 14f * i, 0f, 40f));
			Make("FarmHamsterSpawn" + i, new Vector3(10f * i, 0f, 50f), "FarmHamsterSpawn");
			Make("AppleSpawn" + i, new Vector3(10f * i, 4f, 56f), "AppleSpawn");
			Make("BirdSpawn" + i, new Vector3(8f + 2f * i, 3f, 34f), "BirdSpawn");
		}
		// Centred at y -0.5 with height 1, the ground collider's top lies at y 0, where the
		// markers stand.
		Box(Make("Ground", new Vector3(30f, -0.5f, 30f)), new Vector3(200f, 1f, 200f));

		GameObject lamp = Make("Streetlamp", new Vector3(8f, 0f, 30f));
		lamp.AddComponent<MeshRenderer>();
		Add<Streetlamp>(lamp);
		GameObject tractor = Make("Tractor", new Vector3(40f, 0f, 60f));
		Tractor tractorScript = Add<Tractor>(tractor);
		tractorScript.waypoints = new Transform[4];
		// The waypoints go i = 0 (40, 60), 1 (60, 60), 2 (60, 80), 3 (40, 80) in x and z, tracing
		// the corners of a rectangle in order.
		for (int i = 0; i < 4; i++) tractorScript.waypoints[i] = Make("TractorWaypoint" + (i + 1), new Vector3(i % 3 == 0 ? 40f : 60f, 0f, i < 2 ? 60f : 80f)).transform;
		GameObject music = Make("MusicPlayer");
		music.AddComponent<AudioSource>();
		Add<MusicPlayer>(music);

		// One pen kind, fence, animal and food per animal type
		FarmList farmList = Add<FarmList>(Make("FarmList"));
		// Indices 0 to 8 are written into each FarmList array, so those arrays must already hold
		// at least nine slots.
		for (int i = 0; i < 9; i++)
		{
			farmList.pen_list_standard[i] = FarmPiece<MeshRenderer>("PenGround" + i);
			farmList.pen_list_upg1[i] = FarmPiece<MeshRenderer>("PenGroundUpg1_" + i);
			farmList.pen_list_upg2[i] = FarmPiece<MeshRenderer>("PenGroundUpg2_" + i);
			farmList.fence_list[i] = FarmPiece<Fence>("Fence" + i);
			farmList.fence_list[i].AddComponent<MeshRenderer>();
			Box(farmList.fence_list[i], new Vector3(4f, 1.5f, 0.3f));
			farmList.animal_list[i] = FarmPiece<MeshRenderer>("Animal" + i, "FarmAnimal");
			Box(Make("Body", "Untagged", farmList.animal_list[i].transform), new Vector3(1.5f, 1.5f, 1.5f));
			farmList.food_list[i] = FarmFood("Food" + i);
		}

		List<GameObject> trophies = new List<GameObject>();
		for (int week = 0; week < 10; week++)
		{
			GameObject trophy = Make("Trophy" + (week + 1), new Vector3(50f + 2f * week, 0f, 34f), "FarmTrophy");
			trophy.AddComponent<MeshRenderer>();
			Box(trophy, Vector3.one);
			// Trophy quests step by seven and are capped: week 0 gives 6, week 8 gives 62, and
			// week 9 would give 69 but is held at 65.
			Add<Trophy>(trophy).quest = Math.Min(week * 7 + 6, 65);
			trophies.Add(trophy);
		}

		// The controller object, shared by the farm and the menu; the farm starts first, as the menu's GameStart runs the farm's OnStart
		GameObject controller = Make("FarmGameController");
		controller.AddComponent<AudioSource>();
		Add<MyInput>(controller);
		Add<LoginManager>(controller);
		Add<NewsManager>(controller).languageString = "eng";
		controller.AddComponent<WebLogin>();
		FarmGameController fgc = controller.AddComponent<FarmGameController>();
		Add<MenuController>(controller);
		fgc.questFile = Resources.Load<TextAsset>("FarmQuests");
		fgc.cameraGame = cameraGame;
		fgc.cameraMenu = cameraMenu;
		fgc.cameraCin = cameraCin;
		fgc.tractor = tractor;
		fgc.streetlamp = lamp;
		fgc.musicPlayer = music;
		fgc.trophy_list = trophies;
		fgc.animalSpeed = new float[9];
		fgc.animalFoodType = new int[9];
		for (int i = 0; i < 9; i++)
		{
			fgc.animalSpeed[i] = 2f;
			// Food types cycle through six values: animals 0 to 5 eat types 0 to 5, and animals 6,
			// 7 and 8 share types 0, 1 and 2.
			fgc.animalFoodType[i] = i % 6;
		}
		fgc.progChartDay = new Texture2D[6];
		fgc.progIconTimeBig = new Texture2D[8];
		fgc.progIconTimeSmall = new Texture2D[8];
		fgc.guiFood = new Texture2D[9];
		fgc.guiAnimalAvatar = new Texture2D[9];
		// The arrays already exist, so FillArt keeps these lengths instead of its default twelve
		// and fills each empty slot with a blank named after the field and index, such as guiFood0
		// to guiFood8.
		FillArt(fgc);

		// Index 0 is the small coin and index 1 the big one; both carry the ZenCoin tag.
		fgc.coinPrefab = new GameObject[] { FarmCoin("ZenCoin"), FarmCoin("ZenCoinBig") };
		fgc.zoomObject = Prefab("PenZoomer");
		fgc.zoomObject.AddComponent<PenZoomer>();
		fgc.zoomObject.AddComponent<MeshCollider>();
		Make("Arrow", "Untagged", fgc.zoomObject.transform).AddComponent<MeshRenderer>();
		fgc.poo = Prefab("Poo");
		fgc.poo.AddComponent<MeshFilter>();
		Box(fgc.poo, Vector3.one);
		Poo poo = fgc.poo.AddComponent<Poo>();
		poo.pooList = new Mesh[9];
		// FillArt fills the nine pooList slots with blank meshes named pooList0 to pooList8.
		FillArt(poo);
		poo.pooSplat = Prefab("PooSplat");
		fgc.farmHamster = FarmPiece<FarmHamster>("FarmHamster", "FarmHamster");
		Box(fgc.farmHamster, Vector3.one);
		fgc.farmApple = FarmPiece<FarmApple>("FarmApple", "Apple");
		Box(fgc.farmApple, Vector3.one);
		fgc.farmApple.GetComponent<FarmApple>().deathEffect = Prefab("AppleSplat");
		fgc.birdPrefab = FarmPiece<Bird>("Bird", "FarmBird");
		fgc.introGunnart = FarmPiece<IntroGunnart>("IntroGunnart");
		fgc.introGunnart.AddComponent<Rigidbody>();
		// Body sits one unit up with height two, so its collider spans from the object's origin to
		// two units above it.
		Box(Make("Body", new Vector3(0f, 1f, 0f), "Untagged", fgc.introGunnart.transform), new Vector3(1f, 2f, 1f));
		fgc.introGunnart.AddComponent<Animation>();
		fgc.introGunnart.GetComponent<IntroGunnart>().foodObj = FarmFood("GunnartFood");

		// The farm's own sounds, each a blank clip named after its key
		List<string> sounds = new List<string> { "buttonPress", "coinPickup", "correct", "Fail", "intro_1", "intro_2", "welcome", "goodWork1", "goodWork2",
			"buy", "upgrade", "cantAfford", "quit", "ops1", "ops2", "isWrong", "time_isNow", "time_set", "time_1_alt", "time_oclock", "time_am", "time_pm",
			"time_setForward", "time_hour", "time_hours", "time_and", "time_minutes_30_single", "time_minutes_30_multi", "time_meansQuarter", "time_forward" };
		// Nine passes add tut1 to tut8, as the ninth pass skips it, and animal_activate and
		// animal_noise 1 to 9.
		for (int i = 1; i <= 9; i++)
		{
			if (i <= 8) sounds.Add("tut" + i);
			sounds.Add("animal_activate" + i);
			sounds.Add("animal_noise" + i);
		}
		for (int i = 0; i < 12; i++) sounds.Add("time_" + i);
		// m takes 5, 10 and so on up to 55, eleven values, each adding an offset name and a
		// minutes name.
		for (int m = 5; m < 60; m += 5)
		{
			sounds.Add("time_offset_" + m);
			sounds.Add("time_minutes_" + m);
		}
		// The two lists are filled in step, so index k of soundStringList names the clip at index
		// k of soundClipList; with the loops above that makes 90 entries.
		foreach (string sound in sounds)
		{
			fgc.soundStringList.Add(sound);
			fgc.soundClipList.Add(FarmArt<AudioClip>(sound));
		}
		Done();
	}

	static T FarmArt<T>(string name) where T : UnityEngine.Object
	{
		// Blank builds a texture, a material or, for other types, an instance from a parameterless
		// constructor, and names it; the cast needs T to match that type.
		return (T)Blank(typeof(T), name);
	}

	// A prefab holding one component of the game's (or a renderer)
	static GameObject FarmPiece<T>(string name, string tag = "Untagged") where T : Component
	{
		// The prefab starts inactive and is handed to Engine.MakePrefab; Add then fills the new
		// component's empty art fields.
		GameObject go = Prefab(name, tag);
		Add<T>(go);
		return go;
	}

	static GameObject FarmFood(string name)
	{
		GameObject go = FarmPiece<Food>(name);
		go.AddComponent<Rigidbody>();
		Box(go, new Vector3(0.5f, 0.5f, 0.5f));
		return go;
	}

	static GameObject FarmCoin(string name)
	{
		GameObject go = FarmPiece<RewardCoin>(name, "ZenCoin");
		Box(go, Vector3.one);
		return go;
	}
}
