// The register and shelf minigames' parts: the item catalogue (ShopList) with its wares, coins and change, the counter with its
// fields and the cash register, the shelf with its compartments, and the prefabs the two game controllers instantiate.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] Wares = { "Apple", "Banana", "Bread", "Cheese", "Milk", "Cereal", "Carrot", "Juice" };

	static GameObject Built(string name)
	{
		return building.Find(go => go.name == name);
	}

	// A ware, coin or change: the creator the player takes from (tag ShopCreator) and the item it makes
	static GameObject Creator(string name, string itemTag, int value, bool change)
	{
		GameObject item = Prefab(name, itemTag);
		Box(item, new Vector3(0.4f, 0.4f, 0.4f));
		item.AddComponent<Rigidbody>();
		Make("mesh", "Untagged", item.transform).AddComponent<MeshRenderer>().transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		Add<ShopItem>(item).isChange = change;
		GameObject creator = Prefab(name + "_Creator", "ShopCreator");
		Box(creator, new Vector3(0.5f, 0.5f, 0.5f));
		creator.AddComponent<Rigidbody>();
		creator.AddComponent<Animation>();
		Make("mesh", "Untagged", creator.transform).AddComponent<MeshRenderer>().transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		ShopCreator script = Add<ShopCreator>(creator);
		script.item = item;
		script.itemValue = value;
		script.isChange = change;
		if (name == "Coin_Check")
		{
			Make("value", "Untagged", item.transform).AddComponent<TextMesh>();
			Make("value", "Untagged", creator.transform).AddComponent<TextMesh>();
		}
		return creator;
	}

	// The shelf's number box: a plushy whose number hangs at its pelvis
	static GameObject Plushy()
	{
		GameObject creator = Creator("Item_Plushy", "ShopItem", 0, false);
		Chain("Item_Plushy/plush_pelvis", creator.transform);
		Chain("Item_Plushy/plush_pelvis", creator.GetComponent<ShopCreator>().item.transform);
		return creator;
	}

	static BoxCollider Part(string name, Transform parent, Vector3 localPosition, Vector3 size, string tag = "Untagged")
	{
		GameObject go = Make(name, tag, parent);
		go.transform.localPosition = localPosition;
		return Box(go, size);
	}

	// Called with the shop's catalogue object: fills it and builds the counter, the register and the shelf around it
	static void RegisterShelfParts(ShopList list, string version)
	{
		for (int i = 0; i < Wares.Length; i++)
		{
			list.itemList_allmighty[i] = Creator("Item_" + Wares[i], "ShopItem", 0, false);
			list.itemList_4[i] = list.itemList_allmighty[i];
			if (i < 4) list.itemList_expensive[i] = list.itemList_allmighty[i];
		}
		list.anyItemCreator = Creator("Item_Any", "ShopItem", 0, false);
		list.anyItem = list.anyItemCreator.GetComponent<ShopCreator>().item;
		list.numberBoxCreator = Plushy();
		list.numberBox = list.numberBoxCreator.GetComponent<ShopCreator>().item;
		int[] coins = { 1, 5, 10, 100, 1000 };
		for (int i = 0; i < coins.Length; i++)
		{
			list.coinList[i] = Creator("Coin_" + coins[i], "ShopCoin", coins[i], false);
			list.itemList_coins[i] = Creator("Change_" + coins[i], "ShopItem", coins[i], true);
		}
		// from the second shop on the customers may pay with a check
		if (version != "") list.coinList[4] = Creator("Coin_Check", "ShopCoin", 0, false);

		// The counter: its top, the field for the wares (shop side) and the one for the money (customer side), where things start
		Transform table = Built("ShopTable").transform;
		Part("Cube", table, new Vector3(0f, 0f, 2f), new Vector3(6f, 1f, 5f));
		Make("polySurface1_polySurface4", "Untagged", table).AddComponent<MeshRenderer>().materials = new Material[] { new Material(), new Material(), new Material() };
		foreach (string field in new[] { "Field_Shop", "Field_Customer" })
		{
			GameObject go = Make(field, new Vector3(field == "Field_Shop" ? -11f : -8.8f, 1.5f, 5.0f));
			go.layer = 2;
			Box(go, new Vector3(1.6f, 2f, 1.6f)).isTrigger = true;
			go.AddComponent<MeshRenderer>();
		}
		Make("ShopItemStart", new Vector3(-12.8f, 0.5f, 6.8f), "ShopItemStart");
		Make("ShopCoinStart", new Vector3(-7.2f, 0.5f, 7.6f), "ShopCoinStart");
		Make("ShopChangeStart", new Vector3(-8.2f, 0.5f, 6f), "ShopChangeStart");

		// The cash register: its counter display, the drawer (with the change), the lever
		Transform register = Built("OptimizedRegister").transform;
		register.position = new Vector3(-8.2f, 0.5f, 6f);
		Transform body = register.Find("Register");
		Make("display", "Untagged", body).AddComponent<TextMesh>();
		GameObject compartment = Make("compartment", "Untagged", body);
		Part("bottom", compartment.transform, new Vector3(0f, 0f, 0f), new Vector3(1.6f, 0.05f, 0.6f));
		Make("compartmentSmall", "Untagged", body);
		Register drawer = Add<Register>(compartment);
		Transform handle = Make("spak", "Untagged", body).transform;
		handle.localPosition = new Vector3(1.2f, 0.5f, 0f);
		typeof(Register).GetField("handle", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(drawer, handle);
		drawer.registerButtons = new RegisterButton[3];
		for (int i = 0; i < 3; i++) drawer.registerButtons[i] = Add<RegisterButton>(Make("button" + i, "Untagged", body));
		GameObject lever = Part("spakbulle", handle, new Vector3(0f, 0.5f, 0f), new Vector3(0.4f, 0.4f, 0.4f)).gameObject;
		lever.AddComponent<MeshRenderer>();
		Add<CallButton>(lever);
		for (int i = 1; i <= 3; i++)
		{
			AssetScript art = Built("Shop" + i + "Assets").GetComponent<AssetScript>();
			art.registerLever = lever;
			art.compartmentScript = drawer;
			art.tutImageAddition = new Texture2D[] { new Texture2D(64, 64), new Texture2D(64, 64) };
			art.tutImageSubtraction = new Texture2D[] { new Texture2D(64, 64), new Texture2D(64, 64) };
		}

		// The shelf hangs on the wall: eight compartments ("Cube0-7") on a board
		Transform shelf = Built("BaseShelf").transform;
		shelf.position += new Vector3(0f, 4f, 0f);
		shelf.Find("triggerSpawn").localPosition += new Vector3(0f, -4f, 0f);
		Part("Shelfboard", shelf, new Vector3(-0.45f, -1.05f, 0f), new Vector3(2.1f, 0.1f, 6.4f));
		for (int i = 0; i < 8; i++)
			Part("Cube" + i, shelf, new Vector3(-0.45f, -0.5f, (i - 3.5f) * 0.75f), new Vector3(1f, 1f, 0.74f), "ItemPlacement").isTrigger = true;
	}

	static Transform Effect(string name)
	{
		GameObject effect = Prefab(name);
		Make("particles", "Untagged", effect.transform).AddComponent<ParticleSystem>();
		return effect.transform;
	}

	static Transform RegisterParts(Transform game)
	{
		RegisterGameController register = game.GetComponent<RegisterGameController>();
		game.gameObject.AddComponent<AudioSource>();
		for (int i = 0; i < 2; i++)
		{
			GameObject customer = Prefab("ShopCustomer" + i, "ShopNPC");
			Part("body", customer.transform, new Vector3(0f, 1f, 0f), new Vector3(0.6f, 2f, 0.6f));
			customer.AddComponent<AudioSource>();
			customer.AddComponent<Animation>();
			Add<ShopNPC>(customer).voice = i;
			register.shopNPCList.Add(customer.transform);
		}
		register.dialogueBox = Prefab("Shop_DialogueBox");
		Box(register.dialogueBox, new Vector3(1f, 0.6f, 0.1f));
		Add<ShopDialogueBox>(register.dialogueBox);
		register.textBox = Prefab("Shop_TextBox");
		Make("text", "Untagged", register.textBox.transform).AddComponent<TextMesh>();
		Add<ShopTextBox>(register.textBox);
		register.changeCounterPrefab = Prefab("ChangeCounter");
		GameObject display = Make("display", "Untagged", register.changeCounterPrefab.transform);
		display.AddComponent<MeshRenderer>();
		display.AddComponent<TextMesh>();
		register.scannerPrefab = Prefab("Scanner").transform;
		Add<Scanner>(register.scannerPrefab.gameObject);
		register.starfieldPrefab = Effect("StarfieldParticles");
		register.starfieldTrayPrefab = Effect("TrayStarfield");
		register.coinParticles = Effect("CoinParticles");
		register.smokeEffect = Effect("SmokeEffect");
		return game;
	}

	static Transform ShelfParts(Transform game)
	{
		ShelfGameController shelf = game.GetComponent<ShelfGameController>();
		// The tray stands in front of the shelf, its top reaching away from the player
		GameObject tray = Prefab("Tray");
		Mesh top = new Mesh();
		top.vertices = new Vector3[] { new Vector3(-2.5f, -0.5f, 0f), new Vector3(2.5f, 0f, 3.5f) };
		tray.AddComponent<MeshFilter>().mesh = top;
		tray.AddComponent<MeshRenderer>();
		Part("top", tray.transform, new Vector3(0f, -0.25f, 1.75f), new Vector3(5f, 0.5f, 3.5f));
		Transform button = Make("CallButton", "Untagged", tray.transform).transform;
		button.localPosition = new Vector3(2f, 0.1f, 1.5f);
		GameObject press = Part("CallButton", button, Vector3.zero, new Vector3(0.4f, 0.2f, 0.4f)).gameObject;
		press.AddComponent<MeshRenderer>();
		Add<CallButton>(press);
		shelf.trayPrefab = tray.transform;
		shelf.goodParticle = Effect("GoodParticle");
		shelf.badParticle = Effect("BadParticle");
		shelf.smokeEffect = Effect("SmokeEffect");
		return game;
	}
}
