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
		Add<MenuController>(menu);
		Add<LoginManager>(menu);
		Add<NewsManager>(menu).languageString = "eng";
		menu.AddComponent<WebLogin>();
		GameObject cam = Make("Main Camera", new Vector3(0f, 1f, -10f), "MainCamera");
		cam.AddComponent<Camera>();
		Done();
	}
}
