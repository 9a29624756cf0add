// The Shop flavour's scenes.
using System;
using UnityEngine;

public static partial class Scenes
{
	// MainMenu: the menu with its login and news pages.
	static void BuildShopMenu()
	{
		GameObject menu = Make("MenuController");
		menu.AddComponent<AudioSource>();
		// LoginManager starts before MenuController, whose AutoLogin may move on from the login state that LoginManager.Start sets
		Add<LoginManager>(menu);
		Add<MenuController>(menu);
		Add<NewsManager>(menu).languageString = "eng";
		menu.AddComponent<WebLogin>();
		GameObject cam = Make("Main Camera", new Vector3(0f, 1f, -10f), "MainCamera");
		cam.AddComponent<Camera>();
		Done();
	}
}
