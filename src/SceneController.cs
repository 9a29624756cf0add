/*
 * Builds the progression chart's quest and reward popups. It covers icon and reward-image lookup
 * by id, selecting a quest or a reward, drawing both popups with Unity's immediate-mode GUI, and
 * buying a reward. SetQuestCurrent and SetRewardCurrent store the selection in shared fields such
 * as progChartQuestSelected, progChartRewardSelected and progChartRewardPosition, then open a
 * jiggle window; DoChartSettings and DoChartRewardSettings read those fields every time they
 * redraw. Selecting one kind of popup closes the other. A purchase runs ConfirmRewardPurchase as a
 * coroutine, which waits on a dialogue answer in StaticController.instance.returnMsg; changesMade
 * then tells the close button whether to persist the reward state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class SceneController : MonoBehaviour
{
	/*============================================================================================================*/	
	
	public virtual Texture2D GetIcon (int iconId, int element)
	{
		// Maps an icon id to one of shopScript's icon arrays and returns the texture at index
		// element; element must be a valid index into whichever array the id picks.
		Texture2D tex = null;
		
		// Ids 100, 200, 300 and 400 pick four chart icon sets, while ids 0 to 47 pick unlock icons
		// whose ids match the cases of GetRewardImage one for one. DoChartSettings calls this with
		// element 2, so iconId 300 returns progChartShelfIcon[2].
		switch (iconId) {
			
			case 100:
				tex = shopScript.progChartRegIcon[element];
				break;
			case 200:
				tex = shopScript.progChartHamsterIcon[element];
				break;
			case 300:
				tex = shopScript.progChartShelfIcon[element];
				break;
			case 400:
				tex = shopScript.progChartPuzzleIcon[element];
				break;
			case 0:
				tex = shopScript.progChartUnlockGroceries1Icon[element];
				break;
			case 1:
                tex = shopScript.progChartUnlockGroceries2Icon[element];
				break;
			case 2:
            	tex = shopScript.progChartUnlockStrutsIcon[element];
				break;
			case 3:
            	tex = shopScript.progChartUnlockHamsterMachineDesertIcon[element];
				break;
			case 4:
            	tex = shopScript.progChartUnlockHamsterMachineNightIcon[element];
				break;
			case 5:
            	tex = shopScript.progChartUnlockPlagnetaIcon[element];
				break;
			case 6:
            	tex = shopScript.progChartUnlockWallSquaresIcon[element];
				break;
			case 7:
            	tex = shopScript.progChartUnlockWallPirateIcon[element];
				break;
			case 8:
                tex = shopScript.progChartUnlockCounterFancyIcon[element];
				break;
			case 9:
                tex = shopScript.progChartUnlockHamsterTigerIcon[element];
				break;
			case 10:
                tex = shopScript.progChartUnlockHamsterPoopIcon[element];
				break;
			case 11:
                tex = shopScript.progChartUnlockHamsterRobotIcon[element];
				break;
			case 12:
                tex = shopScript.progChartUnlockPlushyPinkIcon[element];
				break;
			case 13:
            	tex = shopScript.progChartUnlockPlushyRobotIcon[element];
				break;
			case 14:
            	tex = shopScript.progChartUnlockFloorMahognyIcon[element];
				break;
			case 15:
                tex = shopScript.progChartUnlockHamsterFoodBananaIcon[element];
				break;
			case 16:
                tex = shopScript.progChartUnlockHamsterFoodCheeseIcon[element];
				break;
			case 17:
                tex = shopScript.progChartUnlockHamsterFoodMuffinIcon[element];
				break;
			case 18:
                tex = shopScript.progChartUnlockCategoryGroceriesIcon[element];
				break;
			case 19:
                tex = shopScript.progChartUnlockCategoryGeometryIcon[element];
				break;
			case 20:
                tex = shopScript.progChartUnlockCategoryBodyIcon[element];
				break;
			case 21:
                tex = shopScript.progChartUnlockCategoryMiscIcon[element];
				break;
			case 22:
                tex = shopScript.progChartUnlockCategoryBlingIcon[element];
				break;
			case 23:
				tex = shopScript.progChartUnlockCarpetFlowerIcon[element];
				break;
			case 24:
				tex = shopScript.progChartUnlockCarpetFossilesIcon[element];
				break;
			case 25:
				tex = shopScript.progChartUnlockHakeFinIcon[element];
				break;
			case 26:
				tex = shopScript.progChartUnlockFloorMetalIcon[element];
				break;
			case 27:
				tex = shopScript.progChartUnlockFloorTilePinkIcon[element];
				break;
			case 28:
				tex = shopScript.progChartUnlockPuzzle2Icon[element];
				break;
			case 29:
				tex = shopScript.progChartUnlockWallFossileIcon[element];
				break;
			case 30:
				tex = shopScript.progChartUnlockHakeHatIcon[element];
				break;
			case 31:
				tex = shopScript.progChartUnlockFossileIcon[element];
				break;
			case 32:
				tex = shopScript.progChartUnlockGunnartIcon[element];
				break;
			case 33:
				tex = shopScript.progChartUnlockMalteIcon[element];
				break;
			case 34:
				tex = shopScript.progChartUnlockJosannaIcon[element];
				break;
			case 35:
				tex = shopScript.progChartUnlockMisc2Icon[element];
				break;
			case 36:
				tex = shopScript.progChartUnlockWallRoyalIcon[element];
				break;
			case 37:
				tex = shopScript.progChartUnlockFloorRoyalIcon[element];
				break;
			case 38:
				tex = shopScript.progChartUnlockFloorTileRoyalIcon[element];
				break;
			case 39:
				tex = shopScript.progChartUnlockCarpetRoyalIcon[element];
				break;
			case 40:
				tex = shopScript.progChartUnlockCounterRoyalIcon[element];
				break;
			case 41:
				tex = shopScript.progChartUnlockHakePirateIcon[element];
				break;
			case 42:
				tex = shopScript.progChartUnlockShelfIcon[element];
				break;
			case 43:
				tex = shopScript.progChartUnlockPictureIcon[element];
				break;
			case 44:
				tex = shopScript.progChartUnlockHamsterMachineRoyalIcon[element];
				break;
			case 45:
				tex = shopScript.progChartUnlockCamelRoyalIcon[element];
				break;
			case 46:
				tex = shopScript.progChartUnlockPuzzle3Icon[element];
				break;
			case 47:
				tex = shopScript.progChartUnlockPetHamsterIcon[element];
				break;
			// An unknown id leaves tex null and falls through to the log below.
			default:
				break;
		}
		
		// The log also fires when the id is known but the chosen array slot itself holds null.
		if (tex == null) Debug.Log ("Could not retrive icon for value " + iconId);
		return tex;
	}
	
	public virtual Texture2D GetRewardImage (int rewardId, int element)
	{
		// Same id-to-array switch as GetIcon, but over shopScript's reward images and with no log
		// when the result is null. Callers pass the reward's list position as the id, and element
		// 0 or 1 picks the off or on look of the reward.
		Texture2D tex = null;

        switch (rewardId)
        {
			case 0:
                tex = shopScript.rewardImageGroceries1[element];
				break;
			case 1:
                tex = shopScript.rewardImageGroceries2[element];
				break;
			case 2:
                tex = shopScript.rewardImageStruts[element];
				break;
			case 3:
                tex = shopScript.rewardImageHamsterMachineDesert[element];
				break;
			case 4:
                tex = shopScript.rewardImageHamsterMachineNight[element];
				break;
			case 5:
                tex = shopScript.rewardImagePlagneta[element];
				break;
			case 6:
                tex = shopScript.rewardImageWallSquares[element];
				break;
			case 7:
                tex = shopScript.rewardImageWallPirate[element];
				break;
			case 8:
                tex = shopScript.rewardImageCounterFancy[element];
				break;
			case 9:
                tex = shopScript.rewardImageHamsterTiger[element];
				break;
			case 10:
                tex = shopScript.rewardImageHamsterPoop[element];
				break;
			case 11:
                tex = shopScript.rewardImageHamsterRobot[element];
				break;
			case 12:
                tex = shopScript.rewardImagePlushyPink[element];
				break;
			case 13:
                tex = shopScript.rewardImagePlushyRobot[element];
				break;
			case 14:
                tex = shopScript.rewardImageFloorMahogny[element];
				break;
			case 15:
                tex = shopScript.rewardImageHamsterFoodBanana[element];
				break;
			case 16:
                tex = shopScript.rewardImageHamsterFoodCheese[element];
				break;
			case 17:
                tex = shopScript.rewardImageHamsterFoodMuffin[element];
				break;
			case 18:
                tex = shopScript.rewardImageCategoryGroceries[element];
				break;
			case 19:
                tex = shopScript.rewardImageCategoryGeometry[element];
				break;
			case 20:
                tex = shopScript.rewardImageCategoryBody[element];
				break;
			case 21:
                tex = shopScript.rewardImageCategoryMisc[element];
				break;
			case 22:
                tex = shopScript.rewardImageCategoryBling[element];
				break;
			case 23:
				tex = shopScript.rewardImageCarpetFlower[element];
				break;
			case 24:
				tex = shopScript.rewardImageCarpetFossiles[element];
				break;
			case 25:
				tex = shopScript.rewardImageHakeFin[element];
				break;
			case 26:
				tex = shopScript.rewardImageFloorMetal[element];
				break;
			case 27:
				tex = shopScript.rewardImageFloorTilePink[element];
				break;
			case 28:
				tex = shopScript.rewardImagePuzzle2[element];
				break;
			case 29:
				tex = shopScript.rewardImageWallFossile[element];
				break;
			case 30:
				tex = shopScript.rewardImageHakeHat[element];
				break;
			case 31:
				tex = shopScript.rewardImageFossile[element];
				break;
			case 32:
				tex = shopScript.rewardImageGunnart[element];
				break;
			case 33:
				tex = shopScript.rewardImageMalte[element];
				break;
			case 34:
				tex = shopScript.rewardImageJosanna[element];
				break;
			case 35:
				tex = shopScript.rewardImageMisc2[element];
				break;
			case 36:
				tex = shopScript.rewardImageWallRoyal[element];
				break;
			case 37:
				tex = shopScript.rewardImageFloorRoyal[element];
				break;
			case 38:
				tex = shopScript.rewardImageFloorTileRoyal[element];
				break;
			case 39:
				tex = shopScript.rewardImageCarpetRoyal[element];
				break;
			case 40:
				tex = shopScript.rewardImageCounterRoyal[element];
				break;
			case 41:
				tex = shopScript.rewardImageHakePirate[element];
				break;
			case 42:
				tex = shopScript.rewardImageShelf[element];
				break;
			case 43:
				tex = shopScript.rewardImagePicture[element];
				break;
			case 44:
				tex = shopScript.rewardImageHamsterMachineRoyal[element];
				break;
			case 45:
				tex = shopScript.rewardImageCamelRoyal[element];
				break;
            case 46:
                tex = shopScript.rewardImagePuzzle3[element];
                break;
			case 47:
				tex = shopScript.rewardImagePetHamster[element];
				break;
			default:
				break;
		}
		
		// Returns null for any id outside 0 to 47.
		return tex;
	}
	
	// A quest icon has been clicked that will set a new current quest for the character
	public virtual void SetQuestCurrent(int iterator, float iconID)
	{
        // Only quests that are Available, Rewarded or Accepted open the popup; a click on a quest
        // in any other state does nothing. iterator indexes currentNPC.questList.
        if (currentNPC.questList[iterator].m_state == QuestState.Available || currentNPC.questList[iterator].m_state == QuestState.Rewarded || currentNPC.questList[iterator].m_state == QuestState.Accepted)
        {
            // If the reward popup is open, it is shut and its jiggle stopped first, so the two
            // progression popups never show together.
            if (progChartRewardSettings) 
			{
				progChartRewardSettings = false;
                StartCoroutine(StaticController.instance.StopJiggle(0, 0));
			}
			
			progChartSettings = true;
            // Mode and level are copied out so DoChartSettings can build text keys such as
            // "MINIGAME_SETTINGS_" plus the mode without reading the quest's fields again.
            progChartQuestMode = currentNPC.questList[iterator].m_gameMode;
            progChartQuestLevel = currentNPC.questList[iterator].m_gameLevel;
            progChartQuestSelected = iterator;
					
			// Kept as a float and cast back to int when DoChartSettings passes it to GetIcon.
			progChartIconID = iconID;
					
			StaticController.instance.SetWindowJiggle(400, 550, (int)PopupTypes.ProgChartSettings);
        }
	}

    // A reward icon has been clicked, it will set up specified variables so the reward purchase window can be displayedd
	public virtual void SetRewardCurrent(int iterator)
	{
        // A reward opens if it is unlocked (m_unlocked above 0), or if it is the star reward. The
        // star reward opens even while locked so the popup can show the star count still needed.
        if (StaticController.instance.rewardList[iterator].m_unlocked > 0 || iterator == starRewardID)
        {
			if (progChartSettings) 
			{
				progChartSettings = false;
                StartCoroutine(StaticController.instance.StopJiggle(0, 0));
			}

            progChartRewardSettings = true;
			
            progChartRewardSelected = iterator;
			// The list number, not iterator, is the id used by GetRewardImage and by the
			// "REWARD_INFO_" text key, so the two numbers must be kept apart.
			progChartRewardPosition = StaticController.instance.rewardList[iterator].GetListNumber();
			
            // Cleared on every open so that closing without touching anything skips the save in
            // DoChartRewardSettings.
            changesMade = false;
			
			StaticController.instance.SetWindowJiggle(500, 590, (int)PopupTypes.ProgChartRewardSettings);
        }
	}
	
	public virtual void DoChartSettings(int windowID) // Popup window for quests when we click on a quest icon
	{
		StaticController.windows[windowID].SetActive();
		
		int type = (int)PopupTypes.ProgChartSettings;
		int windowWidth = (int)StaticController.instance.GetPopupWindowWidth(type); 
		int windowHeight = (int)StaticController.instance.GetPopupWindowHeight(type);
	
		// Centres the background box on the unscaled screen. For example, an unscaled width of
		// 2048 and a windowWidth of 1000 give x = 1024 - 500 = 524.
		GUI.Label (new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - windowWidth / 2, StaticController.Unscale(StaticController.ScreenHeight()) / 2 - windowHeight / 2, windowWidth, windowHeight), 
		string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));
		
		// Every rect drawn until EndGroup is relative to the window's top-left corner, so the
		// BeginGroup and EndGroup calls must stay paired.
		GUI.BeginGroup (new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - windowWidth / 2, StaticController.Unscale(StaticController.ScreenHeight()) / 2 - windowHeight / 2, windowWidth, windowHeight));
			
            Rect buttonRect;
            Rect buttonRect2;

            // Two 128x72 buttons sit 32 px on either side of the centre line and 104 px above the
            // bottom edge. With windowWidth 800, the left button starts at x 240 and the right at
            // x 432.
            buttonRect = new Rect(windowWidth / 2 - 160, windowHeight - 104, 128, 72);
            buttonRect2 = new Rect(windowWidth / 2 + 32, windowHeight - 104, 128, 72);
				
			if(StaticController.iPhoneCheck) buttonRect = StaticController.RescaleButton(buttonRect, AnchorPoint.CenterCenter); //scale button rect to iphone if needed
			if(StaticController.iPhoneCheck) buttonRect2 = StaticController.RescaleButton(buttonRect2, AnchorPoint.CenterCenter); //scale button rect to iphone if needed
			
			Rect nameRect = new Rect (windowWidth / 2 - 400, 30, 800, 48);
			
			GUI.Label (nameRect, textManager.GetText("MINIGAME_SETTINGS_"+progChartQuestMode) + " - " + textManager.GetText("MINIGAME_SETTINGS_DIFFICULTY") + " " + progChartQuestLevel.ToString(), GUI.skin.GetStyle("whiteTextLabel"));
			
            // Show score only if quest is in completed state
            if (currentNPC.questList[progChartQuestSelected].m_unlocked == 2){

                // The saved highscore is shown above three star slots.
                Rect highscoreRect = new Rect (0, 100, windowWidth, 32);

                GUI.Label (highscoreRect, textManager.GetText("MINIGAME_SETTINGS_PROGRESS") + ": " + currentNPC.questList[progChartQuestSelected].GetHighscore().ToString (), GUI.skin.GetStyle("largewhiteTextLabel"));

                for (int x = 0; x < 3; x++)
                {
                    // Star thresholds are the quest's GetMaxRounds value for the first star, then
                    // fixed 10 and 15. With maxRounds 5 and a highscore of 12, stars one and two
                    // are lit, and star three is dim with "15" drawn under it.
                    int[] starScore = new int[3];
                    starScore[0] = currentNPC.questList[progChartQuestSelected].GetMaxRounds();
                    starScore[1] = 10;
                    starScore[2] = 15;

                    int score = currentNPC.questList[progChartQuestSelected].GetHighscore();

                    for (int y = 0; y < 3; y++)
                    {
                        // Each slot is 96 px wide, starting 150 px left of centre, so the slots
                        // begin at centre -150, -54 and +42.
                        Rect scoreRect = new Rect(windowWidth / 2 - 150 + y * 96, 175, 96, 96);

                        if (score >= starScore[y])
                        {
                            GUI.Label(scoreRect, progIconStar[1]);
                        }
                        else
                        {
                            GUI.Label(scoreRect, progIconStar[0]);
                            Rect scoreRectText = new Rect(windowWidth / 2 - 150 + y * 96, 250, 96, 96);
                            GUI.Label(scoreRectText, starScore[y].ToString(), GUI.skin.GetStyle("largewhiteTextLabel"));
                        }

                    }
                }
            }
			// Otherwise just show game title and a short help text
			else
			{
                // Quests not yet completed show their large chart icon (element 2 of the set) and
                // a help text keyed by the quest mode.
                Rect iconRect = new Rect(windowWidth / 2 - 128, 208, 256, 256);
                GUI.Label(iconRect, GetIcon((int)progChartIconID, 2), GUI.skin.GetStyle("chartIcon"));
				
				Rect helpMeRect = new Rect (windowWidth / 2 - 190, 25, 380, 256);
				GUI.Label (helpMeRect, textManager.GetText("MINIGAME_HELPME_"+progChartQuestMode), GUI.skin.GetStyle("mediumwhiteTextLabel"));	
			}
			
			// The red thumb-down button closes the popup and leaves the current quest as it was.
			// prevClickCheck marks the mouse event as used, because the reward popup's buy hit
			// test only acts while this flag is false.
			if (GUI.Button (buttonRect, string.Empty, GUI.skin.GetStyle("updatedRedButtonSharpSlice"))) {
				prevClickCheck = true;
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				progChartSettings = false;
                StartCoroutine(StaticController.instance.StopJiggle(windowWidth, windowHeight));
			}
			
			// The rect is scaled only after GUI.Button has used it, so the symbol drawn on top may
			// differ in size from the clickable area.
			buttonRect = StaticController.ScaleStandardWideButton (buttonRect);
			GUI.DrawTexture(buttonRect,SymbolAssets.SymbolThumbDown(),ScaleMode.StretchToFill);
			
			// The green thumb-up button makes the selected quest the NPC's current quest.
			if (GUI.Button (buttonRect2, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice"))) {
				prevClickCheck = true;
				StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
				
                //Adventure to catch if we open a high score quest
                if (currentNPC.questList[progChartQuestSelected].m_state == QuestState.Rewarded)
                    StaticController.instance.adventureHighscore = true;
                else
                    StaticController.instance.adventureHighscore = false;

                // The NPC's previous current quest is dropped back to Available if it was only
                // Accepted. This runs before UpdateStatus below, so when the selected quest is the
                // current one it is demoted and then accepted again.
                if (currentNPC.questList[currentNPC.GetQuestCurrent()].m_state == QuestState.Accepted) 
					currentNPC.questList[currentNPC.GetQuestCurrent()].m_state = QuestState.Available;

                progButtonEngaged = false;
                progChartSettings = false;
				// The chart is closed before the quest status and current index change.
				CloseProgressionChart();
				currentNPC.questList[progChartQuestSelected].UpdateStatus (QuestState.Accepted);
                currentNPC.SetQuestCurrent(progChartQuestSelected);
				
				//tutorial stage next
				if(StaticController.tutorialStage == TutorialStage.Quest1 || StaticController.tutorialStage == TutorialStage.Quest2)
				{
					// Quest1 advances to the next stage in the enum with true, while Quest2 jumps
					// straight to the Shelf stage with false.
					if(StaticController.tutorialStage == TutorialStage.Quest1)
						NextTutorialStage(StaticController.tutorialStage+1, true);
					else if(StaticController.tutorialStage == TutorialStage.Quest2)
						NextTutorialStage(TutorialStage.Shelf, false);
				}
			}
            // Scaled after the button call for the same reason as the red button above.
            buttonRect2 = StaticController.ScaleStandardWideButton (buttonRect2);
			GUI.DrawTexture(buttonRect2,SymbolAssets.SymbolThumbUp(),ScaleMode.StretchToFill);
		GUI.EndGroup();
	}

    public virtual void DoChartRewardSettings(int windowID) // Popup window for rewards when we click on a reward icon
	{
		// After a switchable reward's loop below, extra ends at 2; in every other branch it stays
		// 0. It is also added to the pricetag animation id.
		int extra = 0; // used to make sure the second button only runs if a set of two buttons is used for a reward object

		StaticController.windows[windowID].SetActive();
		
        int type = (int)PopupTypes.ProgChartRewardSettings;
		int windowWidth = (int)StaticController.instance.GetPopupWindowWidth(type);
		int windowHeight = (int)StaticController.instance.GetPopupWindowHeight(type);
		
		GUI.Label (new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - windowWidth / 2, StaticController.Unscale(StaticController.ScreenHeight()) / 2 - windowHeight / 2, windowWidth, windowHeight), string.Empty, GUI.skin.GetStyle("updatedBlueBoxSlice"));

		GUI.BeginGroup (new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - windowWidth / 2, StaticController.Unscale(StaticController.ScreenHeight()) / 2 - windowHeight / 2, windowWidth, windowHeight));

        // A single close button centred horizontally, 124 px above the bottom edge.
        Rect buttonRect = new Rect(windowWidth / 2 - 64, windowHeight - 124, 128, 72);
				
		// Anchored BottomLeft when rescaled, unlike the CenterCenter anchor used in the quest
		// popup.
		if(StaticController.iPhoneCheck) buttonRect = StaticController.RescaleButton(buttonRect, AnchorPoint.BottomLeft); //scale button rect to iphone if needed

        Rect rewardInfoRect = new Rect(windowWidth  / 2 - 240, 20, 480, 140);
        // The star reward shows a secret text until totalStars reaches totalStarsMax; after that
        // its own "REWARD_INFO_" text shows.
        if (progChartRewardSelected == starRewardID && totalStars < totalStarsMax)
            GUI.Label(rewardInfoRect, textManager.GetText("REWARD_INFO_SECRET"), GUI.skin.GetStyle("mediumwhiteTextLabel"));
        else
            GUI.Label(rewardInfoRect, textManager.GetText("REWARD_INFO_" + progChartRewardPosition), GUI.skin.GetStyle("mediumwhiteTextLabel"));

        // Check what sort of reward we are dealing with
        Rect iconRect = new Rect();

        // A 0.2 grey tint, set on GUI.color, to draw images that are dimmed or not yet owned.
        Color darkened = new Color(0.2f, 0.2f, 0.2f);

        // Three cases follow: not yet purchased, purchased and switchable between two variants, or
        // purchased with a single on state.
        if (!StaticController.instance.rewardList[progChartRewardSelected].m_purchased)
        {
            iconRect = new Rect(windowWidth / 2 - 128, 156, 256, 256);

            GUI.color = darkened;
            // A locked star reward hides its real image behind the secret image.
            if (progChartRewardSelected == starRewardID && totalStars < totalStarsMax)
                GUI.Label(iconRect, shopScript.rewardImageSecret);
            else
                GUI.Label(iconRect, GetRewardImage(progChartRewardPosition, 0));
            // The tint is reset so controls drawn afterwards are not darkened.
            GUI.color = Color.white;
				
        } // Reward with a switch
        else if (StaticController.instance.rewardList[progChartRewardSelected].m_switchable)
        {
            // Draws both variants side by side, with element 0 on the left and element 1 on the
            // right.
            for (extra = 0; extra < 2; extra++)
            {
                // The highlighted variant is image 1 when the reward is activated, or image 0 when
                // it is off and CheckMyShares returns false. It is drawn white at 256 px, and the
                // other variant is drawn darkened at 192 px. With windowWidth 1000 and the reward
                // activated, image 0 sits at x 308 at 192 px and image 1 at x 500 at 256 px.
                if ((StaticController.instance.rewardList[progChartRewardSelected].m_activated && extra == 1) ||
                    (!StaticController.instance.rewardList[progChartRewardSelected].m_activated && extra == 0 && !StaticController.instance.rewardList[progChartRewardSelected].CheckMyShares()))
                {
                    GUI.color = Color.white;
                    iconRect = new Rect(windowWidth / 2 - 256 + 256 * extra, 156, 256, 256);
                }
                else
                {
                    GUI.color = darkened;
                    iconRect = new Rect(windowWidth / 2 - 192 + 192 * extra, 156, 192, 192);
                }

                // The m_purchased test always holds in this branch. A click on image 0 calls
                // Deactivate(true) and a click on image 1 calls Activate, even when that variant
                // is already the active one.
                if (GUI.Button(iconRect, GetRewardImage(progChartRewardPosition, extra), GUI.skin.GetStyle("empty")) && StaticController.instance.rewardList[progChartRewardSelected].m_purchased)
                {
					prevClickCheck = true;
                    StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
					
                    changesMade = true;
                    switch (extra){
						case 0:
							StaticController.instance.rewardList[progChartRewardSelected].Deactivate (true);
							break;
						case 1:	
							StaticController.instance.rewardList[progChartRewardSelected].Activate();
							break;
					}
                }

                // Reset after each variant so the next iteration and later controls start
                // untinted.
                GUI.color = Color.white;
            }
        }// A standard one switch reward
        else
        {
            // Picks image 1 for an activated reward and image 0 otherwise.
            int iterator = 0;
            if (StaticController.instance.rewardList[progChartRewardSelected].m_activated == false) iterator = 0;
            else if (StaticController.instance.rewardList[progChartRewardSelected].m_activated == true)
            {
                iterator = 1; // We already have the item if a purchase has been made AND the switch is turned on, set icon to 1
            }

            iconRect = new Rect(windowWidth / 2 - 128, 156, 256, 256);

            // An activated single-state reward is only a label, so this popup offers no way to
            // turn it off. An inactive one is a darkened button that activates the reward on
            // click.
            if (StaticController.instance.rewardList[progChartRewardSelected].m_activated == true)
            {
                GUI.Label(iconRect, GetRewardImage(progChartRewardPosition, iterator));
            }
            else 
            {
                GUI.color = darkened;
                if (GUI.Button(iconRect, GetRewardImage(progChartRewardPosition, iterator), GUI.skin.GetStyle("empty")))
                {
                    prevClickCheck = true;
                    StaticController.instance.rewardList[progChartRewardSelected].Activate();
                    changesMade = true;
                }
                GUI.color = Color.white;
            }
            
        }
			
		// The door button closes the popup and saves only if something changed while it was open.
		if (GUI.Button (buttonRect, string.Empty, GUI.skin.GetStyle("updatedRedButtonSharpSlice"))) {
			prevClickCheck = true;
			StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
			
            if (changesMade == true)
            {
                // Save this reward to player storage and any reward that would be unlocked when this reward is changed in any way
                System.Collections.Generic.List<Reward> connectedRewards = StaticController.instance.rewardList[progChartRewardSelected].GetConnectedRewards();
                PlayerPrefsHandle.SaveShopReward(StaticController.instance.GetPlayerID(), StaticController.instance.rewardList[progChartRewardSelected]);

                for (int x = 0; x < connectedRewards.Count; x++)
                {
                    Reward tempReward = connectedRewards[x];
                    PlayerPrefsHandle.SaveShopReward(StaticController.instance.GetPlayerID(), tempReward);
                }
                // Runs after all the per-reward saves, passing the whole reward list.
                GameDataManager.ShopRewardUpdate(StaticController.instance.rewardList);
				
				// Quest dependecy changed
				StaticController.instance.QuestDependencyCheck(currentNPC);
            }

            progChartRewardSettings = false;
            StartCoroutine(StaticController.instance.StopJiggle(windowWidth, windowHeight));
		}
        buttonRect = StaticController.ScaleStandardWideButton(buttonRect);
		GUI.DrawTexture(buttonRect,SymbolAssets.SymbolDoor(),ScaleMode.StretchToFill);

        // The buy area exists only for rewards not yet purchased.
        if (!StaticController.instance.rewardList[progChartRewardSelected].m_purchased)
        {
            // The button to BUY the reward if it hasn't already been bought
            Rect buttonBuyRect = new Rect(windowWidth / 2 - 128, 312, 256, 128);

            // The hit test is done by hand on a left-button MouseUp instead of through GUI.Button.
            // It requires prevClickCheck to be false so a click already handled this pass is not
            // also taken as a purchase. The star reward is buyable only once totalStars reaches
            // totalStarsMax.
            if (buttonBuyRect.Contains(Event.current.mousePosition) && Event.current.button == 0 && Event.current.type == EventType.MouseUp && prevClickCheck == false &&
                (progChartRewardSelected != starRewardID || totalStars >= totalStarsMax))
            {
                prevClickCheck = true;

                // If the reward is affordable, proceed to through coroutine confirmation window 
                if (StaticController.instance.GetCurrentZen() >= StaticController.instance.rewardList[progChartRewardSelected].m_cost)
                {
                    // The star reward skips the buy-question sound, since ConfirmRewardPurchase
                    // also skips the question for it.
                    if(progChartRewardSelected != starRewardID)
                        StartCoroutine(AudioController.instance.PlayRegularAudio("prog_question_buy"));

                    StartCoroutine(ConfirmRewardPurchase());
                }// Can't afford small toast messaging
                else
                {
                    StartCoroutine(AudioController.instance.PlayRegularAudio("prog_cant_afford"));
                    CantAffordReward();
                }
            } // If the starPuzzle can't be bought yet, play a special sound when clicked.
            else if (buttonBuyRect.Contains(Event.current.mousePosition) && Event.current.button == 0 && 
                Event.current.type == EventType.MouseUp && prevClickCheck == false && progChartRewardSelected == starRewardID && totalStars < totalStarsMax)
            {
                // A click on the star reward before all stars are collected only plays a hint
                // sound.
                prevClickCheck = true;
                StartCoroutine(AudioController.instance.PlayRegularAudio("prog_more_stars"));
            }

            // The rect goes through DoShrink with a bounce tween before the pricetag is drawn.
            buttonBuyRect = StaticController.DoShrink(buttonBuyRect, TweenStyle.BounceIn);

            if (progChartRewardSelected != starRewardID){
                // extra is always 0 in this branch, so the animation id here is 200.
                animationManager.PlayAnimation(buttonBuyRect, "IconPricetag", 200 + extra, false, 5);
                GUI.Label (buttonBuyRect, StaticController.instance.rewardList[progChartRewardSelected].m_cost.ToString (), GUI.skin.GetStyle("priceTagIconBig"));
            }
            else{
                animationManager.PlayAnimation(buttonBuyRect, "IconStarPricetag", 200 + extra, false, 5);
                // The star reward shows star progress, such as "7/12", instead of a price.
                GUI.Label(buttonBuyRect, totalStars.ToString() + "/" + totalStarsMax.ToString(), GUI.skin.GetStyle("starTagIconBig"));
            }
            
       }
	
		GUI.EndGroup();
	}

    /* COROUTINES*/
	
	public virtual System.Collections.IEnumerator ConfirmRewardPurchase()
	{		
        // Perform an external window coroutine if reward is other then a star based reward
        if (progChartRewardSelected != starRewardID)
        {
            // Waits until the question dialogue finishes, then reads the answer from returnMsg,
            // where 1 means yes. The star reward skips the question and is bought at once.
            yield return StartCoroutine(StaticController.instance.DisplayQuestion(textManager.GetText("QUESTION_BUY_STUFF"), (int)Windowtypes.DialogueMenu));
            StartCoroutine(AudioController.instance.PlayRegularAudio("button_press"));
        }

        // The star reward passes this test whatever returnMsg holds. Affordability was checked
        // before this coroutine started and is not checked again after the dialogue.
        if (StaticController.instance.returnMsg == 1 || progChartRewardSelected == starRewardID)
        {
            // The reward is marked unlocked (2), purchased and activated, then saved, and its cost
            // is taken from zen through a negative ModZen.
            StaticController.instance.rewardList[progChartRewardSelected].m_unlocked = 2;
            StaticController.instance.rewardList[progChartRewardSelected].Purchase (false);
            StaticController.instance.rewardList[progChartRewardSelected].Activate();
            
            PlayerPrefsHandle.SaveShopReward(StaticController.instance.GetPlayerID(), StaticController.instance.rewardList[progChartRewardSelected]);
            GameDataManager.ModZen (-StaticController.instance.rewardList[progChartRewardSelected].m_cost);
            GameDataManager.ShopRewardUpdate(StaticController.instance.rewardList);

            // Set so that closing the popup saves the reward again, together with its connected
            // rewards, and re-runs the quest dependency check.
            changesMade = true;
        }
	
	}

    //////////////////////////////////////////////////
    // Functions
    //////////////////////////////////////////////////

	public virtual void CantAffordReward()
	{
		// Shows the "TOO_EXPENSIVE" text in a message box.
		StaticController.instance.DisplayMessageBox (textManager.GetText("TOO_EXPENSIVE"));
    }		
    
}
