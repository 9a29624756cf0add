// loadingscene: the persistent StaticController object with its companions, set up for the flavour the start was given.
using System;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Keys are the scene names; MenuScene's results, FarmMenu, HamsterMenu and MainMenu, each have
	/// an entry here.
	/// </summary>
	public static void Register()
	{
		Engine.SceneBuilders["loadingscene"] = BuildLoading;
		Engine.SceneBuilders["MainMenu"] = BuildShopMenu;
		Engine.SceneBuilders["FarmMenu"] = BuildFarmMenu;
		Engine.SceneBuilders["HamsterMenu"] = BuildHamsterMenu;
		Engine.SceneBuilders["shop"] = BuildShop1;
		Engine.SceneBuilders["shop2"] = BuildShop2;
		Engine.SceneBuilders["shop3"] = BuildShop3;
		Engine.SceneBuilders["CharacterCreation"] = BuildCharacterCreation;
	}

	// The scene the flavour starts in; its menu sends the player on to loadingscene first.
	public static string MenuScene()
	{
		// Any value other than farm or hamster, including an unknown one, falls to the shop's
		// MainMenu.
		switch (Program.options.game)
		{
			case "farm": return "FarmMenu";
			case "hamster": return "HamsterMenu";
			default: return "MainMenu";
		}
	}

	// The sound names the game asks AudioController for; each gets a blank clip of that name.
	static readonly string[] Sounds =
	{
		"Customer", "Fail", "GetStar", "GrabItem", "HamsterAppear", "HamsterChew", "HamsterInfoEven", "HamsterInfoHigh", "HamsterInfoLow",
		"HamsterInfoOdd", "ItemStuck", "PickCoin", "Register", "RemoveItems", "ThrowItem", "button_press", "hake_call_player",
		"hamster_wrong_hamster", "prog_cant_afford", "prog_good_job", "prog_more_stars", "prog_new_record", "prog_question_buy",
		"prog_quest_register", "prog_quest_shelf", "prog_quest_puzzle", "prog_quest_hamster", "prog_reward_wares", "prog_reward_skin",
		"prog_reward_design", "prog_reward_suit", "puzzle_piece_error", "puzzle_start_neighbours", "puzzle_start_sort", "puzzle_wrong_order",
		"register_less_money", "register_much_money", "register_no_change", "register_no_money", "register_wrong_amount_wares",
		"register_wrong_sort_wares", "shelf_continue", "shelf_multiple_errors", "shelf_one_error", "shelf_start", "tut_addition",
		"tut_hamster", "tut_neighbours", "tut_shelf", "tut_sort", "tut_subtraction", "tut_values"
	};

	static void BuildLoading()
	{
		GameObject go = Make("StaticController", "StaticController");
		StaticController sc = Add<StaticController>(go);
		// The flavour is chosen as in MenuScene: farm and hamster by name, and every other value
		// gives Shop.
		sc.obranorGame = Program.options.game == "farm" ? ObranorGame.Farm : Program.options.game == "hamster" ? ObranorGame.Hamster : ObranorGame.Shop;
		// Shop "1" is stored as the empty string and any other value as given, so "2" stays "2".
		sc.shopVersion = Program.options.shop == "1" ? string.Empty : Program.options.shop;
		sc.eduVersion = Program.options.edu;
		// Only a backend other than the empty string replaces the static URL, which every
		// StaticController shares.
		if (Program.options.backend != string.Empty) StaticController.URL = Program.options.backend;
		sc.customSkin = new GUISkin();
		// Add's FillArt leaves the TextAsset fields alone, as TextAsset is not among the art
		// types, so they are set by hand below.
		sc.textManager = Add<TextManager>(go);
		sc.textManager.langEnglish = Resources.Load<TextAsset>("English");
		sc.textManager.langEnglishSchoolService = Resources.Load<TextAsset>("EnglishSchoolService");
		// The Swedish slots reuse the English assets, so both language settings are given the same
		// English files.
		sc.textManager.langSwedish = sc.textManager.langEnglish;
		sc.textManager.langSwedishSchoolService = sc.textManager.langEnglishSchoolService;
		Add<PlayerPrefsHandle>(go);
		Add<GameDataManager>(go);
		Add<MissionManager>(go);
		Add<SymbolAssets>(go);
		go.AddComponent<AudioSource>();
		AudioController audio = Add<AudioController>(go);
		// Names and blank clips are added in step, keeping index k of both lists paired.
		foreach (string sound in Sounds)
		{
			audio.soundStringList.Add(sound);
			audio.soundClipList.Add(new AudioClip { name = sound });
		}
		// Done activates StaticController's object only now, after every field above is set.
		Done();
	}
}
