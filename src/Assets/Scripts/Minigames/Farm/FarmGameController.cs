/*
 * Draws the farm minigame's shop half-screen with Unity's immediate-mode GUI. The player cycles
 * animal types, buys, upgrades or adds animals, and starts a session, while the shown pen is
 * rebuilt by a coroutine that sets rebuildingShop for its whole run. The same class places and
 * draws tutorial popups per TutorialStage: ShowTutorialMessage sets size, indicator, timer and
 * fade state, and DoTutorialStage reads that state on every GUI pass. Helpers pack per-animal
 * values into bit pairs and back, apply a loaded save dictionary to quests, tutorial and pen data,
 * split scores into digits, and run camera and popup animations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class FarmGameController : MonoBehaviour
{

    // DoShop method contains all the renderings for all the textures and buttons in the first window of the farm game, the menu GUI for buying new animal	
    public void DoShop(int windowID)
    {
        StaticController.windows[windowID].SetActive();

        // The shop uses half the unscaled screen width and is drawn in a group at the origin, so
        // it fills the left half.
        int width = (int)StaticController.Unscale(StaticController.ScreenWidth()) / 2;
        int height = (int)StaticController.Unscale(StaticController.ScreenHeight());
        int i;

        Rect buttonRect = new Rect(12, 12, 64, 64);

        // Texture coordinates span width/64 by height/64, so the background repeats every 64
        // units. The integer division drops remainders; for example, a width of 500 gives 7
        // repeats.
        GUI.DrawTextureWithTexCoords(new Rect(0, 0, width, height), shopBkg[0], new Rect(0, 0, width / 64, height / 64));

        Rect screenRect = new Rect(0, 0, width, height);

        GUI.BeginGroup(screenRect);

        DrawZenIndicator();
        // Side previews are tinted gray, and the centre avatar is drawn in white after the reset
        // below.
        GUI.color = Color.gray;

        // The previous neighbour wraps around. With 5 avatars and selection 0, index 4 is shown,
        // and the next neighbour below wraps from the last index back to 0 in the same way.
        int animalType = shopSelectionAnimal <= 0 ? guiAnimalAvatar.Length - 1 : shopSelectionAnimal - 1;
        Rect prevAnimalRect = new Rect(width * 0.2f - 48, 192, 128, 128);
        GUI.DrawTexture(prevAnimalRect, guiAnimalAvatar[animalType]);

        animalType = shopSelectionAnimal >= guiAnimalAvatar.Length - 1 ? 0 : shopSelectionAnimal + 1;
        Rect nextAnimalRect = new Rect(width * 0.8f - 48, 192, 128, 128);
        GUI.DrawTexture(nextAnimalRect, guiAnimalAvatar[animalType]);

        GUI.color = Color.white;
        GUI.DrawTexture(new Rect(width * 0.5f - 96, 128, 192, 192), guiAnimalAvatar[shopSelectionAnimal],ScaleMode.StretchToFill);

        // Captures the white colour so it can be restored after the purchase panel.
        Color col = GUI.color;

        //Arrows
        if(StaticController.instance.messageBox == string.Empty)
        {
            // Each preview rect doubles as an invisible arrow button. The swipe is only read
            // during the Layout event, so one swipe is handled once per GUI cycle and not once per
            // event type, and a positive swipeDirection steps backwards.
            if(GUI.Button(prevAnimalRect,string.Empty,GUI.skin.GetStyle("empty")) || 
                (Event.current.type==EventType.Layout && TouchInput.swipe && TouchInput.swipeDirection > 0) )
            {
                // Changes are refused while a GUI transition runs or a rebuild is in progress, so
                // a second RebuildShopPen coroutine cannot start on top of the first.
                if(GUITransitionState == 0)
                    if(!rebuildingShop)
                    {
                        StartCoroutine(PlayRegularAudio("buttonPress",false));

                        if(shopSelectionAnimal <= 0)
                            shopSelectionAnimal = guiAnimalAvatar.Length - 1;
                        else
                            shopSelectionAnimal--;

                        // The rebuild reads the updated shopSelectionAnimal, so the index must
                        // change before this call.
                        RebuildShopPen();
                    }
            }

            if(GUI.Button(nextAnimalRect,string.Empty,GUI.skin.GetStyle("empty")) || 
                (Event.current.type==EventType.Layout && TouchInput.swipe && TouchInput.swipeDirection < 0))
            {
                if(GUITransitionState == 0)
                    if(!rebuildingShop)
                    {
                        StartCoroutine(PlayRegularAudio("buttonPress",false));

                        if(shopSelectionAnimal >= guiAnimalAvatar.Length - 1)
                            shopSelectionAnimal = 0;
                        else
                            shopSelectionAnimal++;

                        RebuildShopPen();
                    }
            }
        }


        Rect rect;
        rect = new Rect();

        // With no animals of this type owned, a single buy button is shown. shopPrices[type][0]
        // holds add prices indexed by the amount owned, so the price here is entry 0.
        if(dataPenAmount[shopSelectionAnimal] == 0)
        {
            rect = new Rect(width / 2 - 250, 348, 500, 32);
            GUI.Label(rect , textManager.GetText("FARM_SHOP_NEW_ANIMAL"), GUI.skin.GetStyle("mediumWhiteTextLabel"));

            Rect panelCost1 = new Rect(width / 2 - 128, height / 2 + 64, 256, 128);
			// Lite builds show a lock image whose button opens the store question instead of the
			// price tag.
			if(StaticController.instance.liteVersion)
			{
				GUI.DrawTexture(panelCost1, purchaseLock,ScaleMode.StretchToFill);
				if(GUI.Button(panelCost1,string.Empty,GUI.skin.GetStyle("empty")))
				{
                    StartCoroutine(PlayRegularAudio("buttonPress",false));
					StartCoroutine(StaticController.instance.DisplayStoreQuestionLite() );
				}
			}
			else
			{

	            if(GUI.Button(panelCost1, shopPrices[shopSelectionAnimal][0][dataPenAmount[shopSelectionAnimal]].ToString(), 
	                obranorGuiSkin.GetStyle("updatedPriceTagLong") ) )
	            {
                    StartCoroutine(PlayRegularAudio("buttonPress",false));
		            // The price is compared with the current zen. An affordable buy starts the
		            // ConfirmAnimalPurchase coroutine; otherwise a message box and the cantAfford
		            // audio are played.
		            if(shopPrices[shopSelectionAnimal][0][dataPenAmount[shopSelectionAnimal]] <= StaticController.instance.GetCurrentZen())
		                StartCoroutine(ConfirmAnimalPurchase());
		            else
		            {
		                StaticController.instance.DisplayMessageBox(textManager.GetText("TOO_EXPENSIVE"));
		                StartCoroutine(PlayInstructionAudio("cantAfford"));
		            }

	            }
	        }
		}
        else
        {
            // The header switches to fully upgraded only when the level has reached 2 and the
            // amount has reached 3.
            if(dataPenLevel[shopSelectionAnimal] < 2 || dataPenAmount[shopSelectionAnimal] < 3)
            {
                rect = new Rect(width / 2 - 192, 348, 384, 32);
                GUI.Label(rect , textManager.GetText("FARM_SHOP_UPGRADES") , GUI.skin.GetStyle("mediumWhiteTextLabel"));
            }
            else
            {
                 rect = new Rect(width / 2 - 250, 348, 500, 32);
                GUI.Label(rect , textManager.GetText("FARM_SHOP_FULLY_UPGRADED") , GUI.skin.GetStyle("mediumWhiteTextLabel"));
            }
            
            // Switching the skin makes the GUI.skin.GetStyle calls below resolve in
            // obranorGuiSkin.
            GUI.skin = obranorGuiSkin;
            Rect panelCost1 ;
            Rect text1 ;
            
            if(dataPenLevel[shopSelectionAnimal] < 2)
            {
                panelCost1 = new Rect(width / 2 - 96 - 32, 416, 96, 96);
                // Upgrade prices sit in shopPrices[type][1], indexed by the current level, so only
                // entries 0 and 1 are ever read while the level is below 2.
                if(GUI.Button(panelCost1,string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")) && dataPenLevel[shopSelectionAnimal] < 2 )
                {
                    StartCoroutine(PlayRegularAudio("buttonPress",false));

                    if(shopPrices[shopSelectionAnimal][1][dataPenLevel[shopSelectionAnimal]] <= StaticController.instance.GetCurrentZen())
                        StartCoroutine(ConfirmAnimalUpgrade());
                    else
                    {
                        StaticController.instance.DisplayMessageBox(textManager.GetText("TOO_EXPENSIVE"));
                        StartCoroutine(PlayInstructionAudio("cantAfford"));
                    }
                }
                
                // The upgrade icon is drawn over the button, in the rect returned by ScaleRect
                // with -8.
                panelCost1 = StaticController.ScaleRect(panelCost1,-8);
                GUI.DrawTexture(panelCost1, SymbolAssets.SymbolUpgradePen());
                
                if(dataPenLevel[shopSelectionAnimal] < 2)
                {
                    text1 = new Rect(width / 2 - 172, 520, 192, 96);
                    GUI.Label(text1, shopPrices[shopSelectionAnimal][1][dataPenLevel[shopSelectionAnimal]].ToString(), obranorGuiSkin.GetStyle("updatedPriceTag"));
                }                
            }
            
            if(dataPenAmount[shopSelectionAnimal] < 3)
            {
                Rect panelCost2 = new Rect(width / 2 + 32, 416, 96, 96);
                // The extra length check keeps dataPenAmount a valid index into the add-price list
                // before the price is read.
                if(GUI.Button(panelCost2,string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice")) && 
                    dataPenAmount[shopSelectionAnimal] < shopPrices[shopSelectionAnimal][0].Length)
                {
                    StartCoroutine(PlayRegularAudio("buttonPress",false));

                    if(shopPrices[shopSelectionAnimal][0][dataPenAmount[shopSelectionAnimal]] <= StaticController.instance.GetCurrentZen())
                        StartCoroutine(ConfirmAnimalAdd());
                    else
                    {
                        StaticController.instance.DisplayMessageBox(textManager.GetText("TOO_EXPENSIVE"));
                        StartCoroutine(PlayInstructionAudio("cantAfford"));
                    }
                }
                
                // The icon is drawn with guiSkin active, and obranorGuiSkin is restored after the
                // panel.
                GUI.skin = guiSkin;
                panelCost2 = StaticController.ScaleRect(panelCost2,-8);
                GUI.DrawTexture(panelCost2, SymbolAssets.SymbolAddAnimal()  );

                if(dataPenAmount[shopSelectionAnimal] < 3)
                {
                    text1 = new Rect(width / 2 - 16, 520, 192, 96);							
                    GUI.Label(text1,shopPrices[shopSelectionAnimal][0][dataPenAmount[shopSelectionAnimal]].ToString(),obranorGuiSkin.GetStyle("updatedPriceTag"));
                }
            }
        }
        
        GUI.color = col;
		GUI.skin = obranorGuiSkin;

        // On iPhone the back button is rescaled anchored to the top-left corner.
        if(StaticController.iPhoneCheck)
            buttonRect = StaticController.RescaleButton(buttonRect,AnchorPoint.TopLeft);

        // The back button returns to the menu. It banks the round's zen, swaps the cameras, then
        // either restores the mission menu or sets the progression-chart or practice-menu flag,
        // and finally tears down the shop pen the same way RebuildShopPen does.
        if(GUI.Button(buttonRect,string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")) )
        {
            if(!rebuildingShop)
            {
                StartCoroutine(PlayRegularAudio("buttonPress",false));

                //Switch to main menu
                cameraMenu.enabled = true;
                // The counter is zeroed right after AddZen so the same zen is not added twice.
                AddZen(collectedZenThisRound);
                collectedZenThisRound = 0;
                cameraGame.enabled = false;
                cameraGame.SendMessage("SetHalfScreen", false);

                if(MissionManager.IsMissionMode())
                {
                    mc.GUIEnabled = true;
                    mc.InitMenuAnimation();
                    mc.DownloadData();
                }
                else
                {
                    if(!practicing)
                        progressionChart = true;
                    else
                        practiceMenu = true;
                }

                shopping = false;

                // pen_list must hold at least one pen here, since its first entry is deleted
                // before the list is cleared.
                gui_objects.Clear();
                pen_list[0].DeleteMe();
                pen_list.Clear();
                feed_times.Clear();

                // All food spawn slots are freed so the next pen starts with none marked as used.
                for(i=0; i < usedFoodSpawns.Length; i++)
                {
                    usedFoodSpawns[i] = false;
                }
            }
        }
        
        GUI.skin = guiSkin;
        // The back icon is inset with ScaleRect and lifted 4 units inside the button.
        buttonRect = StaticController.ScaleRect(buttonRect,-8);
        buttonRect.y -= 4;
        GUI.DrawTexture(buttonRect, SymbolAssets.SymbolBack() );

        // The group ends before the play button, so that button is placed in screen coordinates at
        // a quarter of the unscaled width, under the middle of the shop half.
        GUI.EndGroup();

		// Play is offered only when at least one animal of the selected type is owned and no
		// rebuild is running.
		if(dataPenAmount[shopSelectionAnimal] > 0)
        {
	        if(!rebuildingShop)
	        {	                            
	            //Play button
	            Rect playButton = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 4 - 64, height - 96, 128, 72);
	            GUI.skin = obranorGuiSkin;
	            if(StaticController.iPhoneCheck)
	                playButton = StaticController.RescaleButton(playButton,AnchorPoint.BottomCenter);

	            if(GUI.Button(playButton,string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice") ) )
	            {
	                StartCoroutine(PlayRegularAudio("buttonPress",false));

	                // The selected type is stored before StartGameSession so the session is set up
	                // with it.
	                setupAnimalType[0] = shopSelectionAnimal;
	                StartGameSession();

	                // An active tutorial moves to the MoveTo stage, but only outside practice
	                // mode.
	                if(StaticController.tutorialStage != TutorialStage.Inactive)
                        if(!practicing)
	                    	NextTutorialStage(TutorialStage.MoveTo, true);
	            }
	            playButton = StaticController.ScaleStandardWideButton(playButton);
	            GUI.DrawTexture(playButton,SymbolAssets.SymbolThumbUp() );				
	        }
		}
    }

    //Rebuilds animal pen in shop with new animal type
    public void RebuildShopPen()
    {
        // Starts the rebuild with the stored amount and level of the currently selected type.
        StartCoroutine(RebuildShopPen(dataPenAmount[shopSelectionAnimal], shopSelectionAnimal, dataPenLevel[shopSelectionAnimal]));
    }

    /// <summary>
    /// Closes the half-screen transition, replaces the pen, then reopens the transition.
    /// rebuildingShop stays true throughout, which blocks the arrows, the back button and the play
    /// button until the transition has fully opened.
    /// </summary>
    public IEnumerator RebuildShopPen(int amount, int type, int level)
    {
        rebuildingShop = true;

        // Yielding on the nested coroutine waits for the close transition to finish, so the
        // teardown below happens while the shop is covered.
        yield return StartCoroutine(GUITransitionClose(
            (int)StaticController.Unscale(StaticController.ScreenWidth() / 2),
            (int)StaticController.Unscale(StaticController.ScreenWidth() / 2),
            false));

        // Clears the same collections and food spawn slots as the back button before a new pen is
        // built.
        gui_objects.Clear();
        pen_list[0].DeleteMe();
        pen_list.Clear();
        feed_times.Clear();

        for(int i=0; i < usedFoodSpawns.Length; i++)
        {
            usedFoodSpawns[i] = false;
        }

        // pen_list[0] is expected to be the newly created pen after this call, since its front is
        // hidden immediately.
        CreatePen(3, 4, 1, amount, type, level);
        pen_list[0].HideFront(true);


        yield return new WaitForSeconds(0.2f);

        yield return StartCoroutine(GUITransitionOpen(
            (int)StaticController.Unscale(StaticController.ScreenWidth() / 2),
            (int)StaticController.Unscale(StaticController.ScreenWidth() / 2)));

        // The flag is cleared only after the open transition has finished.
        rebuildingShop = false;
    }




 

    //Used in shop mode only
    public IEnumerator ConfirmExit()
    {
        // Interaction is disabled while the exit question is shown.
        canInteract = false;
        StartCoroutine(PlayInstructionAudio("quit"));
        // Waits for the question to close. A returnMsg of 1 is then read as the confirming answer.
        yield return StartCoroutine(StaticController.instance.DisplayQuestion(textManager.GetText("MENU_EXIT"), (int)Windowtypes.DialogueMenu));

        if(StaticController.instance.returnMsg == 1)
        {
            if(MissionManager.IsMissionMode())
            {
                sceneStarted = false;
                RemoveSceneStuff();
                mc.GUIEnabled = true;
            }
            else
            {

                if(StaticController.tutorialStage != TutorialStage.Inactive)
                    ToggleTutorialDisplay(false);

                StartCoroutine( EndGame() );
            }
        }

        // The enum values are compared numerically, so interaction returns only for stages after
        // Click; in earlier stages canInteract stays false.
        if(StaticController.tutorialStage > TutorialStage.Click)
            canInteract = true;
    }



    public string GetAnimalName(int type, int nr)
    {
        // dataPenNames is two-dimensional, indexed by animal type and then by animal number.
        return dataPenNames[type,nr];
    }


    /// <summary>
    /// Runs on every GUI pass. It positions tutRect for the current stage, advances timers and
    /// fades, draws the pointer rings and the popup, and handles the close and replay buttons.
    /// </summary>
    public void DoTutorialStage(TutorialStage stage)
    {
        int popupType = (int)PopupTypes.TutorialMessage;
        string tutText = null;
        float w = StaticController.instance.GetPopupWindowWidth(popupType);
        float h = StaticController.instance.GetPopupWindowHeight(popupType);
        
        Color col = GUI.color;
        // The text key is the stage's numeric value plus one; for example, value 0 gives
        // FARM_TUTORIAL_1. This matches the tut audio numbering in ShowTutorialMessage.
        tutText = textManager.GetText("FARM_TUTORIAL_" + ((int)stage + 1));


        if(stage == TutorialStage.Inactive)
        {
            // Bottom-centre placement, reused below for Quest2, HighscoreMode and Hamster.
            tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - w / 2, 
                StaticController.Unscale(StaticController.ScreenHeight()) - h, 
                w,h);
            
            // The timer is counted down here, but only the Shelf2 branch acts on it in this
            // method.
            tutorialTimer -= Time.deltaTime;
        }
        else if (stage == TutorialStage.Quest1) 
        {
            // Top edge, centred at three quarters of the screen width.
            tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) * 0.75f - w / 2, 
                0, 
                w,h);
            
            tutorialTimer -= Time.deltaTime;
        }
        else if (stage == TutorialStage.MoveTo)										//Stage 1
        {
            // Left edge, vertically centred.
            tutRect = new Rect(0, 
                StaticController.Unscale(StaticController.ScreenHeight()) / 2 - h/2, 
                w, h);
            
            tutorialTimer -= Time.deltaTime;
        }
        else if (stage == TutorialStage.ClickToHear)									//Stage 2
        {
            tutRect = new Rect(0, 
                StaticController.Unscale(StaticController.ScreenHeight()) / 2 - h/2, 
                w, h);
        }
        else if (stage == TutorialStage.TasksToComplete)																//Stage 3
        {
            tutRect = new Rect(0, 
                StaticController.Unscale(StaticController.ScreenHeight()) / 2 - h / 2, 
                w, h);
        }
        else if (stage == TutorialStage.Reward)											//Stage 4
        {
            tutRect = new Rect(0, 
                0, 
                w, h);
        }
        else if (stage == TutorialStage.Click)											//Stage 5
        {
            tutRect = new Rect(0, 
                0,
                w, h);
        }
        else if (stage == TutorialStage.Quest2)											//Stage 6
        {
            tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - w / 2, 
                StaticController.Unscale(StaticController.ScreenHeight()) - h, 
                w,h);
        }
        else if (stage == TutorialStage.HighscoreMode)								//Stage 7
        {
            tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - w / 2, 
                StaticController.Unscale(StaticController.ScreenHeight()) - h, 
                w,h);
        }
        else if (stage == TutorialStage.StarLevel)								//Stage 8
        {
            tutRect = new Rect(0, 0, w,h);
        }
        else if (stage == TutorialStage.Shelf)	//Stage 9		Refill the shelf!
        {
            tutRect = new Rect(0, 0, w,h);
        }
        else if (stage == TutorialStage.Shelf2)	//				Refill the shelf!
        {
            tutRect = new Rect(0, 0, w,h);
        
            tutorialTimer -= Time.deltaTime;
            
            // With the 10-second timer set by ShowTutorialMessage, Shelf2 moves on to Puzzle on
            // its own once the timer runs out.
            if(tutorialTimer <= 0)
                NextTutorialStage(TutorialStage.Puzzle,true);
        }
        else if (stage == TutorialStage.Puzzle)	//Stage 10		Solve the puzzle!
        {
            tutRect = new Rect(0, 0, w,h);
        }
        else if (stage == TutorialStage.Puzzle2)	//				Solve the puzzle!
        {
            tutRect = new Rect(0, 0, w,h);
        }
        else if(stage == TutorialStage.Hamster)	//Stage 11		Pet the hamster!
        {
            tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) / 2 - w / 2, 
                StaticController.Unscale(StaticController.ScreenHeight()) - h, 
                w,h);
        }
        else if(stage == TutorialStage.Hamster2)	//				Pet the hamster!
        {
            tutRect = new Rect(0, 0, w,h);
        }
        else if (stage == TutorialStage.End)//Stage 20		Finish
        {
            tutRect = new Rect(0, 0, w,h);
        }

        // Once the close button is allowed, its alpha rises by 0.75 per second, reaching full
        // opacity about 1.33 seconds later. ShowTutorialMessage resets it to 0.
        if(transitionColor < 1.0f)
		{
            if(displayCloseButton)
                transitionColor += 0.75f* Time.deltaTime;
		}

        int pIndex = 0;
        Rect r;

		// A zero vector means no indicator is drawn.
		if(displayGameTutorial && stage != TutorialStage.Inactive)
		{
			if(tutorialIndicator != Vector2.zero)
			{			
                // The wiggle grows by 5 per second. floor(wiggle % 8) cycles 0 to 7 and is capped
                // at 4, so the ring grows for five steps and holds for three; for example, 6.3
                // gives 6, which is capped to 4.
                tutorialPointWiggle += Time.deltaTime * 5;
                pIndex = (int)Mathf.Min((float)(4),Mathf.Floor(tutorialPointWiggle % 8));
                
				// The ring is 48 + 16*pIndex wide and offset by 24 + 8*pIndex, so it stays
				// centred. At pIndex 2 it is 80 wide with a 40 offset.
				r = new Rect(tutorialIndicator.x - 24 - pIndex * 8, 
					tutorialIndicator.y - 24 - pIndex * 8, 48 + (pIndex * 16), 48 + (pIndex * 16));					
				GUI.DrawTexture(r,guiTutorialRing);
				
				if(tutorialShowFinger)
				{
					// The finger image is 192 square, placed 32 units up and left of the ring's
					// corner.
					r = new Rect(r.xMin -32,r.yMin -32,192,192);
					GUI.DrawTexture(r,guiTutorialPoint);
				}
			}
			
			if(tutorialIndicator2 != Vector2.zero)
			{			
				// The second ring reuses pIndex, which stays 0 when the first indicator is unset.
				r = new Rect(tutorialIndicator2.x - 24 - pIndex * 8, 
					tutorialIndicator2.y - 24 - pIndex * 8, 48 + (pIndex * 16), 48 + (pIndex * 16));					
				GUI.DrawTexture(r,guiTutorialRing);
			}			
		}
		
		if(displayGameTutorial)
		{
			// The group makes every rect below relative to the popup.
			GUI.BeginGroup(tutRect,obranorGuiSkin.GetStyle("updatedBlueBoxSlice"));
			
			// On iPhone the text starts lower, at 42, and ShowTutorialMessage adds 32 to the popup
			// height in the same case.
			if(StaticController.iPhoneCheck)
				GUI.Label(new Rect(10,42,w-32,h -10), tutText, obranorGuiSkin.GetStyle("tutorialBox"));
			else
				GUI.Label(new Rect(10,10,w-32,h -10), tutText, obranorGuiSkin.GetStyle("tutorialBox"));
            
            
			if(displayCloseButton)
			{
                GUI.color = new Color(1.0f,1.0f,1.0f, Mathf.Min(1.0f,transitionColor));

				r = new Rect(w - 64,0,64,64);
                
                if(StaticController.iPhoneCheck)
                    r = StaticController.RescaleButton(r,AnchorPoint.TopRight);

				// Closing hides the popup and records the cancel. NextTutorialStage clears that
				// cancel flag again.
				if(GUI.Button(r,"X",obranorGuiSkin.GetStyle("updatedRedButtonRound")))
				{
                    StartCoroutine(PlayRegularAudio("buttonPress",false));
					displayGameTutorial = false;
					tutorialUserCanceled = true;
				}
			}
			
			// An invisible button over the text replays the stage message, but not while tutorial
			// audio is still playing.
			if(GUI.Button(new Rect(10,10,214,h -10),string.Empty,GUI.skin.GetStyle("empty")))
			{
                if(displayGameTutorial && !tutorialSoundPlaying)
                {
                    StartCoroutine(PlayRegularAudio("buttonPress",false));
                    ShowTutorialMessage(StaticController.tutorialStage);
                }
			}

            GUI.EndGroup();
		}
        
        GUI.color = col;

    }

    public void NextTutorialStage(TutorialStage newStage, bool visible = true)
    {
        // Sets the global stage and visibility and clears the cancel flag. Only a visible change
        // plays the message and resizes the popup.
        StaticController.tutorialStage = newStage;
        displayGameTutorial = visible;
        tutorialUserCanceled = false;
        if(visible)
            ShowTutorialMessage(newStage);
    }

    public void ToggleTutorialDisplay(bool visible)
    {
        displayGameTutorial = visible;
    }

    


    //Note, this relies on the tutorial audio to be named tut1, tut2 and so on. 
    //Include one file for each tutorial stage
    public void ShowTutorialMessage(TutorialStage tutStage)
    {
        // The stage's numeric value plus one gives the audio name; for example, value 0 plays
        // tut1.
        int stageIndex = (int)tutStage + 1;

        displayGameTutorial = true;

        // Hides the close button and restarts its fade. WaitForCloseButton allows it again two
        // seconds later.
        transitionColor = 0;
        displayCloseButton = false;

		StartCoroutine(WaitForCloseButton());

        // The music is faded out before the tutorial audio starts.
        StartCoroutine(musicScript.FadeOut(false));		
        
		tutorialSoundPlaying = false;
        StartCoroutine(PlayRegularAudio("tut" + stageIndex,true));

        // The default popup is 384 by 192. Each case below may change the size, the indicator, the
        // timer and the finger; fields a case does not set keep their previous values.
        int width = 384;
        int height = 192;

		switch(tutStage)
		{
            case TutorialStage.Inactive:
				height = 256;
				tutorialIndicator = Vector2.zero;
				tutorialTimer = 10.0f;
				break;
            case TutorialStage.Quest1:
				height = 256;
				tutorialTimer = 10.0f;
				break;
			case TutorialStage.MoveTo:																	//Stage 1
				height = 256;
                // Points at the centre of guiBarRectLeft and shows the finger, as HighscoreMode
                // does below.
                tutorialIndicator = guiBarRectLeft.center;
                tutorialTimer = 10.0f;
                tutorialShowFinger = true;
				break;
			case TutorialStage.ClickToHear:																			//Stage 2
				width = 312;
				height = 256;
				tutorialIndicator = Vector2.zero;
                tutorialShowFinger = false;
				break;
			case TutorialStage.TasksToComplete:												//Stage 3
				width = 312;
				height = 256;
                tutorialTimer = 10.0f;
				break;
			case TutorialStage.Reward:								//Stage 4
				height = 256;
				tutorialTimer = 10.0f;
				break;
			case TutorialStage.Click:														//Stage 5
				height = 256;
				tutorialIndicator = Vector2.zero;
                tutorialTimer = 10.0f;
				break;
			case TutorialStage.Quest2:														//Stage 6
				height = 256;
                tutorialTimer = 10.0f;
				break;
			case TutorialStage.HighscoreMode:							//Stage 7
				height = 192;
                tutorialIndicator = guiBarRectLeft.center;
                tutorialTimer = 10.0f;
                tutorialShowFinger = true;
				break;
			case TutorialStage.StarLevel:							//Stage 8
				height = 256;
				tutorialIndicator = new Vector2(
					StaticController.Unscale(StaticController.ScreenWidth()) / 2,
					StaticController.Unscale(StaticController.ScreenHeight()) * 0.3f);
                tutorialTimer = 10.0f;
                tutorialShowFinger = true;
				break;
			case TutorialStage.Shelf:								//Stage 9
				height = 256;
				tutorialIndicator = Vector2.zero;
				break;
			case TutorialStage.Shelf2:							//Stage 9.1
				height = 256;
				tutorialTimer = 10.0f;
				break;
			case TutorialStage.Puzzle2:	//Stage 10.1
				height = 256;
				tutorialIndicator = new Vector2(
					StaticController.Unscale(StaticController.ScreenWidth()) / 2,
					StaticController.Unscale(StaticController.ScreenHeight()) * 0.75f);
				tutorialTimer = 10.0f;
				tutorialShowFinger = true;
				break;
			case TutorialStage.Hamster:					//Stage 11
				height = 192;
				// Projects the zoom object of the first pen through the game camera. The Vector3
				// result is assigned to a Vector2, which drops z.
				tutorialIndicator = cameraGame.GetComponent<Camera>().WorldToScreenPoint(
                    pen_list[0].zoomObject.transform.position);

				tutorialIndicator2 = Vector2.zero;
                tutorialShowFinger = true;
				break;
			case TutorialStage.Hamster2:					//Stage 11.1
				height = 192;
				tutorialIndicator = Vector2.zero;
				break;
			case TutorialStage.End:							//Stage 20
				height = 192;
				tutorialIndicator = foodRect[0].center;
                tutorialShowFinger = true;
				break;
			// Stages without a case, such as Puzzle, keep the 384 width and get a height of 192.
			default:
				height = 192;
				break;
		}
        
        // iPhone popups are 32 taller, matching the lowered text in DoTutorialStage.
        if( StaticController.iPhoneCheck )
            height += 32;
        
        // The chosen size is handed to SetWindowJiggle for the tutorial popup type.
        StaticController.instance.SetWindowJiggle(width,height,(int)PopupTypes.TutorialMessage);

    }

	public IEnumerator WaitForCloseButton()
	{
		yield return new WaitForSeconds(2.0f);
		displayCloseButton = true;
	}




    /// <summary>
    /// Packs each entry into two bits: bit 2i holds value%2 and bit 2i+1 holds value/2, so values 0
    /// to 3 round-trip. For example, [1,3] gives 1*1 + 0*2 + 1*4 + 1*8 = 13.
    /// </summary>
    public int GetPow2Value(int[] dataAmount)
    {
        int pow2=0;
        int offset=0;
        int total=0;
        
        for(int i=0;i < dataAmount.Length;i++)
        {
            pow2 = (int)Mathf.Pow(2,offset);
            if(offset == 0) 
                pow2 = 1; 
            
            total += (dataAmount[i] % 2) * pow2;
            
            offset++;
            pow2 = (int)Mathf.Pow(2,offset);
            // dataAmount[i] / 2 is integer division, so a value of 3 contributes 1 at the odd bit.
            total += Mathf.FloorToInt(dataAmount[i] / 2) * pow2;
            offset++;
        }

        return total;
    }

    /// <summary>
    /// Reverses GetPow2Value from the highest set bit downwards. An even bit adds 1 and an odd bit
    /// adds 2 to entry i/2. For example, 13 with length 2: bit 3 adds 2 and bit 2 adds 1 to entry
    /// 1, bit 1 is skipped, and bit 0 adds 1 to entry 0, giving [1,3].
    /// </summary>
    public int[] SetFromPow2Value(int nr, int length)
    {
        int[] dataAmount = new int[length];
        
        int x=0;
        for(int i=(int)Mathf.FloorToInt(Mathf.Log(nr,2));i >=0 ;i--)
        {
            x=(int)Mathf.Pow(2,i);
            int animal = (int)Mathf.FloorToInt(i/2);
            int level = (i%2)+1;
            
            if(nr >= x)
            {
                dataAmount[animal] = dataAmount[animal]+level;
                nr -= x;
            }
        }
        return dataAmount;
    }

    /// <summary>
    /// Every key is optional and a value that fails to parse is ignored. Each value that is applied
    /// is also written through PlayerPrefsHandle.
    /// </summary>
    public void LoadGameData(Dictionary<string,object> save)
    {
        //Load progression
        if(save.ContainsKey(SaveStrings.progression.ToString()))
        {
            int unlocked = 0;
            if(int.TryParse(save[SaveStrings.progression.ToString()].ToString(),out unlocked))
            {
                // Quests below the unlocked count are set to 2, and the next quest is raised from
                // 0 to 1. For example, 3 of 5 sets quests 0 to 2 to 2 and quest 3 to 1.
                for(int i=0;i < Mathf.Min( unlocked,quest_list.Count ); i++ )
                    quest_list[i].m_unlocked = 2;

                // When every quest is unlocked there is no next quest, so the last one is set to 2
                // instead.
                if(unlocked == quest_list.Count)
                    quest_list[unlocked-1].m_unlocked =2;
                else if (quest_list[Mathf.Min(unlocked, quest_list.Count)] .m_unlocked == 0 )
                    quest_list[Mathf.Min(unlocked, quest_list.Count)] .m_unlocked =  1;

                PlayerPrefsHandle.SaveFarmProgress(quest_list);
            }
        }
        
        //Load tutorial state
        if(save.ContainsKey(SaveStrings.tutorialStage.ToString()))
        {
			int stage = 0;
			if(int.TryParse(save[SaveStrings.tutorialStage.ToString()].ToString(),out stage))
			{
		        // The stored integer is cast straight to TutorialStage.
		        StaticController.tutorialStage = (TutorialStage)stage;
		        PlayerPrefsHandle.SaveFarmData("Tutorial" , (int)StaticController.tutorialStage);
		    }
        }

        //Load story-told value
        if(save.ContainsKey(SaveStrings.storyProgress.ToString()))
        {
            bool isIntroPlayed = false;
            if(bool.TryParse(save[SaveStrings.storyProgress.ToString()].ToString(),out isIntroPlayed))
            {
                introPlayed = isIntroPlayed;
                PlayerPrefsHandle.SaveFarmData("Intro" , 1);
            }
        }

        //Adjust amounts bought from reward shelf
        if(save.ContainsKey(SaveStrings.rewards.ToString()))
        {
            Dictionary<string,object> rewards = save[SaveStrings.rewards.ToString()] as Dictionary<string,object>;

            if(rewards.ContainsKey(SaveStrings.penAmounts.ToString()))
            {
                int penAmount=0;
                if(int.TryParse(rewards[SaveStrings.penAmounts.ToString()].ToString(),out penAmount))
                {
                    // The packed value is decoded by StaticController.SetFromPow2Value to the
                    // current array length and saved; pen levels below follow the same steps.
                    dataPenAmount = StaticController.SetFromPow2Value(penAmount,dataPenAmount.Length);
                    PlayerPrefsHandle.SaveFarmPenAmounts(dataPenAmount);
                }
            }

            if(rewards.ContainsKey(SaveStrings.penLevels.ToString()))
            {
                int penLevel=0;
                if(int.TryParse(rewards[SaveStrings.penLevels.ToString()].ToString(),out penLevel))
                {
                    dataPenLevel = StaticController.SetFromPow2Value(penLevel,dataPenLevel.Length);
                    PlayerPrefsHandle.SaveFarmPenLevels(dataPenLevel);
                }
            }

        }
    }



	public int GetScoreLength(int scr)
	{
        // Returns the length of the decimal text; for example, 1205 gives 4, and a minus sign is
        // counted as a character.
        string tmpStr=scr.ToString();
        return tmpStr.Length;
	}

	public int GetScoreNumber(int scr, int pos)
	{
        string tmpStr=scr.ToString();
        
        int tmpNmbr=0;
        // Takes the digit at pos, counting from the left; for example, 1205 with pos 2 gives 0. A
        // non-digit such as '-' gives 0, and a pos outside the text makes Substring throw.
        string tmp = tmpStr.Substring(pos,1);
        
        return int.TryParse(tmp, out tmpNmbr) ? tmpNmbr : 0;
	}


    public void ZoomToPen()
    {
        zoomLevel = 1;
        action_made_on_round = false;

        // An object with this name must exist, since its transform is read without a null check.
        GameObject zoomer = GameObject.Find("PenZoomer(Clone)");

        farmEventType = FarmEventType.Feed;

        // The camera is placed 6 units up and 13 back from the zoomer, looking along (0,-6,13)
        // towards it.
        cameraScript.SetPosition(zoomer.transform.position + new Vector3(0,6,-13), zoomer.transform.position - (zoomer.transform.position + new Vector3(0,6,-13)));

        // Every pen is told it is zoomed in, with currentPen passed along.
        for(int i=0;i < pen_list.Count; i++)
        {
            Pen mPen = (Pen)pen_list[i];
            mPen.SetZoomedIn(true, currentPen);
        }

    }



    /// <summary>
    /// Slides a 256-unit square into the bottom-right corner, holds it for two seconds, then
    /// resets. gunnartApprovesState is 1 while sliding, 2 while holding and 0 when idle, and a call
    /// made while it is non-zero returns at once.
    /// </summary>
    public IEnumerator GunnartApproves()
    {
		int width = (int)StaticController.Unscale(StaticController.ScreenWidth());
		int height = (int)StaticController.Unscale(StaticController.ScreenHeight());

		Rect posEnd = new Rect(width - 256, height - 256, 256, 256);

		if(gunnartApprovesState > 0)
			yield break;

		gunnartApprovesState = 1;

		float acc = 15.0f;

		gunnartApprovesOffset = 512;
		while(gunnartApprovesOffset > 5)
		{
			// Each frame the offset moves 15*deltaTime of the way towards 0. At 60 fps that is a
			// quarter per frame, so 512 drops to 5 or below after about 17 frames, and the rect is
			// then snapped to its end position.
			gunnartApprovesOffset = Mathf.Lerp(gunnartApprovesOffset,0,Time.deltaTime * acc);
			gunnartApprovesRect = StaticController.ScaleRect(posEnd,(int)gunnartApprovesOffset);
			yield return null;
		}

		gunnartApprovesState = 2;
		gunnartApprovesRect = posEnd;

		yield return new WaitForSeconds(2.0f);

		gunnartApprovesState = 0;


    }

}
