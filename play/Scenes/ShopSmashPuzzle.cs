// The hamster smash and puzzle minigames: their controllers' prefabs (hamsters, carrots, puzzle pieces, spots, the tray) and the
// scene parts they find (the hamster machine's instruction text, the puzzle board up on the wall).
using System;
using UnityEngine;

public static partial class Scenes
{
	static Transform smashMachine;

	// The hamster machine's holes (its spawn points, two rows of three on its top) and countdown text
	static void HamsterMachineParts(GameObject machine)
	{
		smashMachine = machine.transform;
		int hole = 0;
		foreach (Transform spawn in smashMachine)
		{
			if (spawn.name == "hamsterSpawn")
			{
				spawn.localPosition = new Vector3(0.6f * (hole % 3) - 0.6f, 2.2f, 0.6f * (hole / 3));
				hole++;
			}
		}
		GameObject text = Make("instructionText", "Untagged", machine.transform);
		text.transform.localPosition = new Vector3(0f, 3f, 0f);
		text.AddComponent<TextMesh>();
		text.AddComponent<MeshRenderer>();
	}

	// The puzzle board hangs on the wall above the tray the game puts before the camera; its quest trigger stays on the floor
	static void PuzzleBoardParts(GameObject board)
	{
		board.transform.position += new Vector3(0f, 6f, 0f);
		board.transform.Find("triggerSpawn").position -= new Vector3(0f, 6f, 0f);
	}

	static Transform HamsterSmashParts(Transform game)
	{
		HamsterSmashController smash = game.GetComponent<HamsterSmashController>();
		// the game's own spawn points, over the machine's holes
		foreach (Transform spawn in smashMachine)
		{
			if (spawn.name == "hamsterSpawn")
				Make("hamsterSpawn", spawn.position, "Untagged", game);
		}

		GameObject hamster = Prefab("Hamster", "Hamster");
		Box(hamster, new Vector3(0.4f, 0.4f, 0.4f));
		hamster.AddComponent<Animation>();
		Make("hamster", "Untagged", hamster.transform).AddComponent<SkinnedMeshRenderer>();
		Hamster script = Add<Hamster>(hamster);
		script.myRewardID = new int[] { 3, 4, 44 };
		script.dieEffect = Prefab("HamsterDieEffect").transform;
		script.mockEffect = Prefab("HamsterMockEffect").transform;
		smash.hamsterPrefab = hamster.transform;

		GameObject carrot = Prefab("Carrot");
		carrot.AddComponent<Rigidbody>();
		Make("carrot", "Untagged", carrot.transform).AddComponent<MeshRenderer>();
		Add<Carrot>(carrot);
		smash.carrotPrefab = carrot.transform;
		smash.chewEffectPrefab = Prefab("ChewEffect").transform;
		return game;
	}

	static Transform PuzzleParts(Transform game)
	{
		PuzzleGameController puzzle = game.GetComponent<PuzzleGameController>();
		puzzle.smokeEffect = Prefab("SmokeEffect").transform;

		// a stand whose top, where the pieces lie, comes up into the camera's view
		GameObject tray = Prefab("Tray");
		Box(tray, new Vector3(5f, 6.6f, 1.6f));
		tray.AddComponent<MeshRenderer>();
		GameObject button = Make("CallButton", "Untagged", Make("CallButton", "Untagged", tray.transform).transform);
		button.transform.localPosition = new Vector3(-3f, 3.6f, 0f);
		Box(button, new Vector3(0.6f, 0.6f, 0.6f));
		button.AddComponent<MeshRenderer>();
		Add<CallButton>(button);
		puzzle.trayPrefab = tray.transform;

		string[] parts = { "Left", "Middle", "Right" };
		for (int i = 0; i < 3; i++)
		{
			GameObject piece = Prefab("PuzzlePiece" + parts[i], "PuzzleItem");
			Box(piece, new Vector3(0.45f, 0.45f, 0.2f));
			piece.AddComponent<Rigidbody>();
			Make("face", "PuzzlePieceChild", piece.transform).AddComponent<MeshRenderer>();
			Add<PuzzleItem>(piece);
			puzzle.puzzlePrefab[i] = piece.transform;
		}

		GameObject spot = Prefab("PuzzleSpot", "PuzzleSpot");
		Box(spot, new Vector3(1.2f, 1.2f, 0.2f)).isTrigger = true;
		Add<PuzzleSpotScript>(spot);
		puzzle.puzzleSpot = spot.transform;
		return game;
	}
}
