/*
 * Lets the player pick hair, head and body by index, shows each pick, and on confirm saves the
 * avatar and opens the shop scene. Each of the three rows has left and right arrow buttons that
 * wrap the row's index within the size of its Transform list. In this code the lists are only read
 * for their counts. The play button builds a ZAvatar from the three indices, marks the player as
 * having an avatar, and passes it to GameDataManager. It then changes to the shop scene named with
 * shopVersion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The player chooses hair, head and body of the shop character, then enters the shop
[System.Serializable]
public class CharacterCreationController : MonoBehaviour {
	public List<Transform> playerBodyList = new List<Transform>();
	public List<Transform> playerHeadList = new List<Transform>();
	public List<Transform> playerHairList = new List<Transform>();

	/// <summary>
	/// The order is hair, head, body in three places: the counts array, the rows, and the ZAvatar
	/// constructor arguments.
	/// </summary>
	private int[] choice = new int[3];		// hair, head, body

	public virtual void OnGUI()
	{
		GUI.matrix = StaticController.instance.GetGUIMatrix();
		GUI.skin = StaticController.instance.customSkin;

		// The counts are read again on every OnGUI call, so changes to the lists show at once.
		int[] counts = new int[] {playerHairList.Count, playerHeadList.Count, playerBodyList.Count};

		// One row for each part: the arrows step through the part's choices
		for (int i = 0; i < 3; i++)
		{
			Rect leftRect = new Rect(300, 160 + i * 160, 96, 96);
			Rect rightRect = new Rect(628, 160 + i * 160, 96, 96);

			if (GUI.Button(leftRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				// Mathf.Repeat wraps the index. With 3 choices, pressing left at 0 gives
				// Repeat(-1, 3) = 2, and pressing right at 2 gives Repeat(3, 3) = 0.
				choice[i] = (int)Mathf.Repeat(choice[i] - 1, counts[i]);
			}
			GUI.DrawTexture(StaticController.ScaleRect(leftRect, -8), SymbolAssets.SymbolDirLeft(), ScaleMode.StretchToFill);

			// The label is 1-based, so index 0 of 3 shows as "1/3".
			GUI.Label(new Rect(412, 160 + i * 160, 200, 96), (choice[i] + 1) + "/" + counts[i], GUI.skin.GetStyle("largewhiteTextLabel"));

			if (GUI.Button(rightRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")))
			{
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				choice[i] = (int)Mathf.Repeat(choice[i] + 1, counts[i]);
			}
			GUI.DrawTexture(StaticController.ScaleRect(rightRect, -8), SymbolAssets.SymbolDirRight(), ScaleMode.StretchToFill);
		}

		// Done: the avatar is saved and the shop opens
		Rect playRect = new Rect(432, 640, 160, 96);
		if (GUI.Button(playRect, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")))
		{
			StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
			// The avatar is stored before the scene change so the shop scene can read it from
			// StaticController.
			StaticController.instance.currentAvatar = new ZAvatar(choice[0], choice[1], choice[2]);
			StaticController.instance.SetPlayerGotAvatar(true);
			GameDataManager.ShopAvatarUpdate(StaticController.instance.currentAvatar);
			StaticController.ChangeScene("shop" + StaticController.instance.shopVersion, false);
		}
		GUI.DrawTexture(StaticController.ScaleRect(playRect, -8), SymbolAssets.SymbolPlay(), ScaleMode.ScaleToFit);
	}
}
