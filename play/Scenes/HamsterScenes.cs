// HamsterMenu: the Hamster (dig) flavour's scene. One "DigController" object holds DigController with MenuController,
// LoginManager, NewsManager and the web login plug-in (MenuController.GameStart finds it by name, DigController gets MenuController off itself);
// around it the lights, focus points, intro set and the prefabs the dig code instantiates.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// The clip names the dig code asks its sound list for (and "Tutorial1".."Tutorial19", one a tutorial stage).
	static readonly string[] DigSounds =
	{
		"BG1", "BG2", "PressButton", "PressButtonMenu", "ItemNeed", "CoinPickup", "LevelComplete", "LevelComplete1", "LevelComplete2",
		"Right", "Wrong", "ShopChange", "ShopCantAfford", "BonusStar1", "BonusStar2", "BonusStar3", "FinishLevel1", "FinishLevel2",
		"FinishLevel3", "FinishLevel4", "FinishLevel5", "ShopDress1", "ShopDress2", "ShopDress3", "ShopDress4", "ShopDress5", "ShopDress6",
		"ShopDress7", "ItemTreasure1", "ItemTreasure2", "ItemTreasure3", "ItemTreasure4", "ItemTreasure5", "Item0", "Item1", "Item2",
		"Item3", "Item4", "Item5"
	};

	static void BuildHamsterMenu()
	{
		// Camera first: CameraControl and DigController reach it through Camera.main when they wake.
		GameObject cam = Make("Main Camera", new Vector3(0.6f, 21.5f, 1f), "MainCamera");
		cam.AddComponent<Camera>();
		CameraControl cc = Add<CameraControl>(cam);
		cc.blackHolePrefab = DigShape("BlackHole").transform;
		GameObject blackScreen = Prefab("BlackScreen");
		blackScreen.AddComponent<GUITexture>();
		cc.blackScreenPrefab = blackScreen.transform;
		Make("Spotlight", "Untagged", cam.transform).AddComponent<Light>();
		Make("Directional light", new Vector3(0f, 30f, 0f)).AddComponent<Light>();
		Make("ShopFocus", new Vector3(0f, 20f, 0f));
		Make("MenuFocus", new Vector3(0.6f, 20f, 0f));
		GameObject music = Make("MusicPlayer");
		music.AddComponent<AudioSource>();
		Add<MusicPlayer>(music);

		// The intro cinematic's set, switched off by DigController.Awake until the intro plays.
		GameObject intro = Make("IntroObjects", new Vector3(20f, 0f, 0f));
		Make("IntroObject", new Vector3(20f, 0f, 0f), "Untagged", intro.transform);
		DigShape("map", intro.transform).transform.position = new Vector3(20.5f, 0.8f, 0.5f);
		DigIntroHamster("PirateHamster", new Vector3(20f, 0f, 1f), intro.transform);
		DigIntroHamster("Hamster2", new Vector3(19f, 0f, 1f), intro.transform);
		DigIntroHamster("Hamster3", new Vector3(21f, 0f, 1f), intro.transform);
		DigIntroHamster("Hamster4", new Vector3(20f, 0f, 2f), intro.transform);

		GameObject go = Make("DigController");
		go.AddComponent<AudioSource>();
		GameObject text = Make("instructionText", new Vector3(0f, 2.3f, 0f), "Untagged", go.transform);
		text.AddComponent<TextMesh>();
		text.AddComponent<MeshRenderer>();
		DigController dc = Add<DigController>(go);
		// LoginManager starts before MenuController, as in ShopScenes
		Add<LoginManager>(go);
		Add<MenuController>(go);
		NewsManager news = Add<NewsManager>(go);
		news.languageString = "eng";
		go.AddComponent<WebLogin>();

		dc.introObjectsParent = intro;
		dc.musicPlayer = music;
		dc.blockTextures = new Texture2D[7];
		dc.BGTex = new Texture2D[7];
		dc.zenCoinTex = new Texture2D[2];
		dc.progressionLayers = new Texture2D[2];
		dc.introSounds = new AudioClip[8];
		dc.crackTextures = new Texture[3];
		FillArt(dc);
		dc.progressionLayerSizes = new int[] { 2, 2 };
		List<string> sounds = new List<string>(DigSounds);
		for (int i = 1; i <= 19; i++) sounds.Add("Tutorial" + i);
		foreach (string sound in sounds)
		{
			dc.soundStringList.Add(sound);
			dc.soundClipList.Add(new AudioClip { name = sound });
		}
		GameObject clip = Prefab("SoundClip");
		clip.AddComponent<AudioSource>();
		clip.AddComponent<AudioClipPlayer>();
		dc.soundClipPrefab = clip;

		// Play field: a level is a floor of flat tiles, one unit below the one before; hamsters pop up out of it.
		dc.blockSize = new Vector3(0.4f, 1f, 0.4f);
		Vector3 tile = new Vector3(0.4f, 0.2f, 0.4f);
		GameObject block = DigShape("Block");
		Box(block, tile);
		dc.blockPrefab = block.transform;
		dc.emptyPrefab = Prefab("Empty").transform;
		GameObject digBlock = DigShape("DigBlock", null, "DigBlock");
		Box(digBlock, tile);
		dc.digBlock = digBlock;
		GameObject hole = Prefab("DigHole");
		DigShape("hole", hole.transform);
		dc.holePrefab = hole.transform;
		dc.digCrack = DigShape("DigCrack");
		dc.blockDestroyEffect = DigEffectPrefab("BlockDestroyEffect");
		dc.blockTapEffect = DigEffectPrefab("BlockTapEffect");
		dc.smokeEffect = DigShape("Smoke").transform;
		dc.chewEffectPrefab = DigShape("ChewEffect").transform;

		// Tools: one per dig material, shown at the camera while blocks are to be smashed.
		Transform[] tools = new Transform[7];
		GameObject shower = Prefab("DigToolShower");
		DigToolShower ts = shower.AddComponent<DigToolShower>();
		ts.toolList = new Transform[tools.Length];
		for (int i = 0; i < tools.Length; i++)
		{
			tools[i] = DigShape("Tool" + i).transform;
			ts.toolList[i] = DigShape("Tool" + i, shower.transform).transform;
		}
		dc.digToolPrefab = shower;
		GameObject tool = Prefab("DigTool");
		DigTool dt = tool.AddComponent<DigTool>();
		dt.toolList = tools;
		dt.killEffect = DigShape("ToolKillEffect");
		dt.digEffect = DigEffectPrefab("ToolDigEffect");
		dc.digTool = tool;

		GameObject doodad = DigShape("WallDoodad");
		dc.wallDoodadsSand = dc.wallDoodadsDirt = dc.wallDoodadsGravel = dc.wallDoodadsRock = dc.wallDoodadsIron = dc.wallDoodadsDiamond = new GameObject[] { doodad };

		// Coins 0-3 are picked up by tapping; 4 is the bonus star.
		int[] coinValues = { 1, 2, 5, 10 };
		dc.coinPrefab = new Transform[5];
		for (int i = 0; i < 4; i++)
		{
			GameObject coin = DigShape("ZenCoin" + coinValues[i], null, "ZenCoin");
			Box(coin, new Vector3(0.3f, 0.3f, 0.3f));
			coin.AddComponent<DigCoin>().val = coinValues[i];
			dc.coinPrefab[i] = coin.transform;
		}
		GameObject star = DigShape("Star");
		DigCoin starCoin = star.AddComponent<DigCoin>();
		starCoin.val = 10;
		starCoin.starEffect = DigShape("StarEffect").transform;
		dc.coinPrefab[4] = star.transform;

		GameObject chest = Prefab("DigChest");
		Box(chest, new Vector3(0.6f, 0.5f, 0.4f));
		DigShape("chest", chest.transform).AddComponent<Animation>();
		DigChest dch = chest.AddComponent<DigChest>();
		dch.contents = tools;
		dch.treasure = DigShape("Treasure").transform;
		dch.treasurePickUpEffect = DigShape("TreasurePickUpEffect").transform;
		dch.openEffect = DigShape("ChestOpenEffect").transform;
		dch.textObject = Prefab("CoinText").transform;
		dc.chestPrefab = chest.transform;

		// The number hamster (also the one dressed up in menu and shop).
		GameObject hamster = Prefab("DigHamster", "Hamster");
		Box(hamster, new Vector3(0.3f, 0.6f, 0.3f));
		GameObject rig = Make("Hamster", "Untagged", hamster.transform);
		rig.AddComponent<Animation>();
		DigShape("hamster", rig.transform);
		Make("head", "Untagged", Make("neck", "Untagged", Make("pelvis", "Untagged", rig.transform).transform).transform);
		DigHamster dh = hamster.AddComponent<DigHamster>();
		dh.frame = DigShape("NumberFrame").transform;
		dh.dieEffect = DigShape("DieEffect").transform;
		dh.mockEffect = DigShape("MockEffect").transform;
		dc.hamsterPrefab = hamster.transform;

		// Dress-up items; ids are unique over the three lists, body 2 / face 1 / head 0 are the defaults.
		dc.headList.Add(DigItem(0, "DIG_ITEM_HEAD_NONE", "head", 0, true));
		dc.headList.Add(DigItem(3, "DIG_ITEM_HEAD_PIRATE", "head", 100, true));
		dc.faceList.Add(DigItem(1, "DIG_ITEM_FACE_NONE", "face", 0, true));
		dc.faceList.Add(DigItem(4, "DIG_ITEM_FACE_GLASSES", "face", 50, true));
		dc.bodyList.Add(DigItem(2, "DIG_ITEM_BODY_BROWN", "body", 0, false));
		dc.bodyList.Add(DigItem(5, "DIG_ITEM_BODY_GOLD", "body", 200, false));

		// Map: start node (cleared on load), node 2 (first level, intro first time), then a level and a chest.
		dc.progressionItems.Add(DigNode(1, 3f, 0f, "ProgressionStart", 0, new DigNodeContent(new int[] { 1 }, 1, 10, 0, DigLevelContent.Quest)));
		dc.progressionItems.Add(DigNode(2, 3f, 1f, "ProgressionQuest", 1, new DigNodeContent(new int[] { 2 }, 1, 10, 0, DigLevelContent.Quest)));
		dc.progressionItems.Add(DigNode(3, 2f, 3f, "ProgressionQuest", 2, new DigNodeContent(new int[] { 2 }, 1, 10, 1, DigLevelContent.Quest)));
		dc.progressionItems.Add(DigNode(7, 4f, 3f, "ProgressionChest", 2, new DigNodeContent(new int[] { 2 }, 1, 5, 0, DigLevelContent.Treasure)));
		Done();
	}

	// A prefab (or, given a parent, a child) with something to show.
	static GameObject DigShape(string name, Transform parent = null, string tag = "Untagged")
	{
		GameObject go = parent == null ? Prefab(name, tag) : Make(name, tag, parent);
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { name = name };
		return go;
	}

	static GameObject DigEffectPrefab(string name)
	{
		GameObject go = Prefab(name);
		go.AddComponent<DigEffect>().effectList = new ParticleSystem[] { go.AddComponent<ParticleSystem>() };
		return go;
	}

	static void DigIntroHamster(string name, Vector3 position, Transform parent)
	{
		GameObject go = Make(name, position, "Untagged", parent);
		GameObject rig = DigShape("hamster", go.transform);
		rig.AddComponent<Animation>();
		Make("pelvis", "Untagged", go.transform);
		go.AddComponent<IntroHamster>();
	}

	static HamsterItem DigItem(int id, string name, string type, int price, bool model)
	{
		return new HamsterItem(id, name, type, new Texture2D(64, 64) { name = name }, model ? DigShape(name) : null,
			new Texture2D(64, 64) { name = name + "_icon" }, price);
	}

	static DigProgressionItem DigNode(int id, float x, float y, string style, int dependancy, DigNodeContent content)
	{
		return new DigProgressionItem(id, new Vector2(x, y), new Vector2(128f, 128f), null, style, new int[] { dependancy },
			new bool[] { dependancy != 0 }, new Color32(255, 255, 255, 255), content);
	}
}
