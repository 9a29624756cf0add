/*
 * Handles the end of a dig session, the dressing shop grid, the tutorial popups, progression
 * saving, sound playback and the start of a mission. Exiting or ending a mission first passes held
 * coins on through ServerZenUpload and then picks the next GUI state from the mission mode and the
 * previous state. DoShopScroll, DoTutorialStage and DrawZenIndicator make immediate-mode GUI
 * calls, so they run on every GUI pass and rebuild their layout each time. Tutorial flow uses
 * shared state: NextTutorialStage stores the stage, ShowTutorialMessage sets that stage's
 * countdown and pointer, and DoTutorialStage counts the timer down each frame and moves to the
 * next stage when it runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

public partial class DigController : MonoBehaviour 
{
	#region END_GAME

	    /// <summary>
	    /// Does nothing unless GUIState is Cinematic; in that state it stops the stored cinematic
	    /// coroutine and hides the intro objects.
	    /// </summary>
	    public virtual void StopCinematicExternal() {
	        if (GUIState == DigGUIState.Cinematic) {
	            StopCoroutine(cinematicPlaying);
	            introObjectsParent.SetActive(false);
	        }
	    }

		/// <summary>
		/// Coroutine behind the exit button. Nothing happens unless the player confirms the dialog,
		/// which shows up as returnMsg == 1; any other answer leaves the game running.
		/// </summary>
		public virtual IEnumerator ExitGameButton() {
			this.PlayRegularAudio ("PressButtonMenu", false, 1f);
			// The question coroutine is yielded on, so returnMsg is read only after this dialog
			// has closed.
			yield return StartCoroutine(StaticController.instance.DisplayQuestion(textManager.GetText("MENU_EXIT"), (int)Windowtypes.DialogueMenu));
			if (StaticController.instance.returnMsg == 1)
			{
				StartCoroutine(musicScript.FadeOut(true));

				// Passes any coins held in tempZen to GameDataManager before the menu state
				// changes.
				ServerZenUpload();

				if (MissionManager.IsMissionMode ()) {
					SwitchMenu (DigGUIState.Menu);
				} else {
						// Outside mission mode a practice session goes back to the practice
						// screen, and every other state goes back to the progression screen.
						if (previousGUIState == DigGUIState.Practice) {

							// Records a segment result only after at least three attempts and only
							// below practice level 11. Example: 5 attempts with 3 correct at level
							// 4 send 3/5 and reset both counters to zero. With 2 attempts nothing
							// is sent and the counters keep their values.
							if (missionAttempts >= 3 && digPracticeLevel < 11) {
								GameDataManager.AddSegmentResult (
									GetSegmentNameFromPracticeLevel (digCountMode, digPracticeLevel),
									missionCorrects,
									missionAttempts,
									APIStrings.noMission.ToString());

								// Reset tracking variables
								missionAttempts = 0;
								missionCorrects = 0;
							}

							SwitchMenu (previousGUIState);

						} else {
						StartCoroutine (ReturnToProgression (false));
					}
				}
			}
		}

		/// <summary>
		/// Ends a mission in this order: upload held coins, stop the round, fade the camera out,
		/// start the fade back in, end the game, reset startLevel, then advance the mission list.
		/// </summary>
		public virtual IEnumerator EndMission()	{

			showingResults=false;

			ServerZenUpload();

			gameInProgress = false; // Don't require keypresses yet.

			// guiAlphaStart is true only while the fade-out runs and is cleared once that
			// coroutine finishes.
			guiAlphaStart = true;

			yield return StartCoroutine(cameraScript.FadeOut());
			guiAlphaStart = false;
			// The fade-in is started but not yielded on, so EndGame and the mission checks run
			// while the screen fades back in.
			StartCoroutine(cameraScript.FadeIn(1f));

			EndGame ();

			// Respond
			startLevel = 0;

			// The check comes before NextMission, so it looks at the missions left after this one.
			// NextMission is called in both cases.
			if (!MissionManager.HaveMoreMissions()) 
			{
				SwitchMenu (DigGUIState.Menu);
			}

			MissionManager.NextMission();

		}
	#endregion

	#region SOUNDS//SOUND MANAGEMENT
	    /// <summary>
	    /// Returns the list object itself, so callers that change it change this controller's list.
	    /// </summary>
	    public virtual List<string> GetSoundStringList() {
	        return soundStringList;
	    }

	    public virtual List<AudioClip> GetSoundClipList() {
	        return soundClipList;
	    }

	    /// <summary>
	    /// Logs every entry's AudioClip value, one line per entry, then the number of entries. The
	    /// dictionary is only read.
	    /// </summary>
	    public virtual void GetKeys(Dictionary<string, AudioClip> inDict) {
			int count = 0;
	        foreach (KeyValuePair<string, AudioClip> entry in inDict)
	        {
	            Debug.Log(entry.Value);
				count++;
	        }
	        Debug.Log(count+" keys were present in "+inDict);
	    }
	#endregion

	#region SHOP SCROLL + SHOP PURCHASING

	    /// <summary>
	    /// Draws one frame of the shop for the selected category, then the coin counter and the
	    /// back button. It uses GUI calls, so it must run inside the GUI pass, and it lays the item
	    /// grid out again on every call.
	    /// </summary>
	    public virtual void DoShopScroll(int windowID){
	        StaticController.windows [windowID].SetActive (); //Compatible with our OnGui

	        float width = StaticController.Unscale(StaticController.ScreenWidth())/2;
	        int height = 512+8+8;
	        int totalHeight = 768;

			// Opening the shop during the TasksToComplete stage moves the tutorial one stage on
			// and shows it.
			if (StaticController.tutorialStage == TutorialStage.TasksToComplete)
			{
				NextTutorialStage(StaticController.tutorialStage + 1, true);           
			}

	        Vector2 shopButtonSize = new Vector2(128, 128);
	        // 528 / 128f is 4.125, so this becomes 4. Despite its name, it is the number of
	        // columns in each grid row.
	        int rowsUp = (int)(height / shopButtonSize.x);
	        int row = 0; //reset Row, We're starting anew
	        int col = 0; //reset Col

	        GUI.DrawTexture(new Rect(0, 0, width, totalHeight), BGTex[4], ScaleMode.StretchToFill, true); //Draw Background of shop

	        string shopSelection = currentShopSelection;
	        switch(shopSelection) {
	            case "body":
	                // Rounds the row count up. Example: 10 items give 10 / 4 = 2 full rows plus 1
	                // partial row, so the content is 3 × 128 = 384 px tall. Exactly 8 items give 2
	                // rows and 256 px.
	                int extraRowBody = 0;
	                if (bodyList.Count % rowsUp != 0) {
	                    extraRowBody = 1;
	                }
	                int cellsBodyHeight = (int)(shopButtonSize.y * ((bodyList.Count / rowsUp) + extraRowBody));

	                // The 528 px wide view is centred in the left half, starts 128 px down and is
	                // 512 px tall. Its content is 20 px narrower than the view.
	                shopScroll.m_position = GUI.BeginScrollView(new Rect(width/2-height/2 , 128, height, totalHeight-256),
	                                                            shopScroll.m_position, new Rect(0, 0, height-20, cellsBodyHeight));
	                //Check whether you've unlocked the item
	                //	If so, place in its own area - no need for a buy screen
	                //	Else, render as is, buyscreen.

	                //Draw List:

	                for (int i = 0; i < bodyList.Count; i++) {
	                    // The previewed unbought item is not drawn as a button, so clicking it
	                    // again does nothing; a label is drawn in its place below. Clicks are also
	                    // ignored while shopScroll.m_scrollStarted is set.
	                    if (i != currentItemClicked){
	                        if (GUI.Button(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y), bodyList[i].m_icon, GUI.skin.GetStyle("Empty")) && !shopScroll.m_scrollStarted)
	                        {
	                            // Clicking any item previews it on dressHamster right away. Only a
	                            // bought item becomes currentBody; an unbought one is just
	                            // remembered in currentItemClicked.
	                            this.PlayRegularAudio("ShopChange", false);
	                            //Change the Body
	                            ChangeBody(dressHamster, bodyList[i].m_texture);

	                            //Mark item as to be purchased
	                            if (bodyList[i].m_purchased) {
	                                currentBody = bodyList[i];
	                                currentItemClicked = -1;
	                            } else {
	                                currentItemClicked = i;
	                            }
	                        }
	                    }
	                    // Only unbought items show a price. Coin texture index 1 is used when the
	                    // player's zen is below the price, and index 0 otherwise. Example: 50 zen
	                    // against a price of 80 selects index 1.
	                    if (!bodyList[i].m_purchased)
	                    {
	                        if (i == currentItemClicked)
	                            GUI.Label(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y),
	                                      bodyList[i].m_icon, GUI.skin.GetStyle("Empty"));

	                        GUI.Label(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y/4),
	                                  bodyList[i].m_price.ToString(), GUI.skin.GetStyle("ItemPrice"));

	                        int canPurchase = 0;  
	                        if (StaticController.instance.GetCurrentZen()<bodyList[i].m_price)
	                            canPurchase = 1;
	                        //Draw Price
	                        GUI.DrawTexture(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, 32, shopButtonSize.y/4), zenCoinTex[canPurchase], ScaleMode.ScaleToFit, true);
	                    }

	                    // Item i ends up at column i % 4 and row i / 4. Example: item 5 is drawn
	                    // at column 1, row 1, which is (128, 128) inside the scroll content.
	                    col++;
	                    if (col>=rowsUp) {
	                        col=0;
	                        row++;
	                    }
	                }//End of for loop

	                GUI.EndScrollView();
	                break;

	            // Uses the same grid and price rules as the body case. A click removes the head
	            // accessory and starts a coroutine that builds the new one, instead of swapping a
	            // texture.
	            case "head":

	                int extraRowhead = 0;
	                if (headList.Count % rowsUp != 0) {
	                    extraRowhead = 1;
	                }
	                int cellsHeadHeight = (int)(shopButtonSize.y * ((headList.Count / rowsUp) + extraRowhead));

	                shopScroll.m_position = GUI.BeginScrollView(new Rect(width/2-height/2 , 128, height, totalHeight-256),
	                                                            shopScroll.m_position, new Rect(0, 0, height-20, cellsHeadHeight));
	                //Check whether you've unlocked the item
	                //	If so, place in its own area - no need for a buy screen
	                //	Else, render as is, buyscreen.

	                //Draw List:
	                for (int i = 0; i < headList.Count; i++) {
	                    if (i != currentItemClicked){
	                        if (GUI.Button(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y),
	                                       headList[i].m_icon, GUI.skin.GetStyle("Empty")) && !shopScroll.m_scrollStarted)
	                        {
	                            this.PlayRegularAudio("ShopChange", false);
	                            //Change the hat
	                            ClearAccessories(dressHamster, "AccessoryHead");
	                            StartCoroutine(CreateAccessory(dressHamster, headList[i], "AccessoryHead", -20));

	                            //Mark item as to be purchased
	                            if (headList[i].m_purchased) {
	                                currentHead = headList[i];
	                                currentItemClicked = -1;
	                            } else {
	                                currentItemClicked = i;
	                            }

	                        }
	                    }
	                    if (!headList[i].m_purchased)
	                    {
	                        if (i == currentItemClicked)
	                            GUI.Label(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y),
	                                      headList[i].m_icon, GUI.skin.GetStyle("Empty"));

	                        GUI.Label(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y/4),
	                                  headList[i].m_price.ToString(), GUI.skin.GetStyle("ItemPrice"));

	                        int canPurchase = 0;  
	                        if (StaticController.instance.GetCurrentZen()<headList[i].m_price) 
	                            canPurchase = 1;
	                        //Draw Price
	                        GUI.DrawTexture(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, 32, shopButtonSize.y/4), zenCoinTex[canPurchase], ScaleMode.ScaleToFit, true);
	                    }

	                    col++;
	                    if (col>=rowsUp) {
	                        col=0;
	                        row++;
	                    }
	                }//End of for loop

	                GUI.EndScrollView();
	                break;

	            // Uses the same layout as the head case, applied to the face accessory slot.
	            case "face":
	                int extraRow = 0;
	                if (faceList.Count % rowsUp != 0) {
	                    extraRow = 1;
	                }
	                int cellsFaceHeight = (int)(shopButtonSize.y * ((faceList.Count / rowsUp) + extraRow));

	                shopScroll.m_position = GUI.BeginScrollView(new Rect(width/2-height/2 , 128, height, totalHeight-256),
	                                                            shopScroll.m_position, new Rect(0, 0, height-20, cellsFaceHeight));
	                //Check whether you've unlocked the item
	                //	If so, place in its own area - no need for a buy screen
	                //	Else, render as is, buyscreen.

	                //Draw List:
	                for (int i = 0; i < faceList.Count; i++) {
	                    if (i != currentItemClicked){
	                        if (GUI.Button(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y), 
	                                       faceList[i].m_icon, GUI.skin.GetStyle("Empty")) && !shopScroll.m_scrollStarted)
	                        {
	                            this.PlayRegularAudio("ShopChange", false);
	                            //Change the face accessory
	                            ClearAccessories(dressHamster, "AccessoryFace");
	                            StartCoroutine(CreateAccessory(dressHamster, faceList[i], "AccessoryFace", -20));

	                            //Mark item as to be purchased
	                            if (faceList[i].m_purchased) {
	                                currentFace = faceList[i];
	                                currentItemClicked = -1;
	                            } else {
	                                currentItemClicked = i;
	                            }


	                        }
	                    }
	                    if (!faceList[i].m_purchased)
	                    {
	                        if (i == currentItemClicked)
	                            GUI.Label(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y),
	                                      faceList[i].m_icon, GUI.skin.GetStyle("Empty"));

	                        GUI.Label(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, shopButtonSize.x, shopButtonSize.y/4),
	                                  faceList[i].m_price.ToString(), GUI.skin.GetStyle("ItemPrice"));

	                        int canPurchase = 0;  
	                        if (StaticController.instance.GetCurrentZen()<faceList[i].m_price) 
	                            canPurchase = 1;
	                        //Draw Price
	                        GUI.DrawTexture(new Rect(shopButtonSize.x * col, shopButtonSize.y * row, 32, shopButtonSize.y/4), zenCoinTex[canPurchase], ScaleMode.ScaleToFit, true);
	                    }

	                    col++;
	                    if (col>=rowsUp) {
	                        col=0;
	                        row++;
	                    }
	                }//End of for loop

	                GUI.EndScrollView();
	                break;
	        }

	        // Both counters are set to the current zen on every frame, so the shop shows the
	        // balance directly and DrawZenIndicator never counts up here.
	        coinsToPrint = StaticController.instance.GetCurrentZen();
	        coinCounter = coinsToPrint;
	        DrawZenIndicator();

	        Rect buttonRect = new Rect(12, 12, 64, 64);
	        if (StaticController.iPhoneCheck)
	            buttonRect = StaticController.RescaleButton(buttonRect,AnchorPoint.TopLeft);


	        // The back button closes the shop, clears the previewed item and rebuilds the
	        // hamster's look with DressTheHamster.
	        if (GUI.Button(buttonRect,string.Empty,obranorGuiSkin.GetStyle("updatedYellowButtonSlice")))
	        {

	            showShopSelection = false;
	            currentItemClicked = -1;

	            DressTheHamster(dressHamster, -20);
	        }

			// The back symbol is drawn over the button, shrunk by ScaleRect(-8) and moved up 4 px.
			buttonRect = StaticController.ScaleRect (buttonRect, -8);
			buttonRect.y = buttonRect.y - 4;
			GUI.DrawTexture (buttonRect, SymbolAssets.SymbolBack(), ScaleMode.StretchToFill);

	    }
	    /// <summary>
	    /// Draws the coin icon with the count beside it in a 192 px wide label. On each call
	    /// coinsToPrint moves one step toward coinCounter. Example: 10 printed against a target of
	    /// 13 reaches 13 after three calls.
	    /// </summary>
	    public virtual void DrawZenIndicator() {
	        Rect zenCoinRect = new Rect(96, 12, 64, 64);
	        if (StaticController.iPhoneCheck)
	        {
	            zenCoinRect = StaticController.RescaleButton(zenCoinRect,AnchorPoint.TopLeft);
	            // On iPhone layout the rescaled icon is moved a further 32 px to the right.
	            zenCoinRect.x += 32;
	        }

	        GUI.DrawTexture(zenCoinRect, zenCoinTex[0], ScaleMode.ScaleToFit, true);
	        if (coinsToPrint<coinCounter) {
	            coinsToPrint++;
	        }
	        Rect coinTextRect = new Rect(zenCoinRect.xMax,
	                                     zenCoinRect.y, 
	                                     192, 
	                                     zenCoinRect.height);


	        //Write in how many coins are owned
	        if (!StaticController.iPhoneCheck)
	            GUI.Label(coinTextRect, "x"+coinsToPrint.ToString(), obranorGuiSkin.GetStyle("mediumZenTextLabel"));
	        else
	            GUI.Label(coinTextRect, "x"+coinsToPrint.ToString(), obranorGuiSkin.GetStyle("largeZenTextLabel"));
	    }

	    /// <summary>
	    /// Searches every loaded Material, not only those in the scene. Each one using
	    /// Custom/RimLight is switched to Diffuse and its colour set to opaque white. Other
	    /// materials are left alone.
	    /// </summary>
	    public virtual void DisableRimlight() {
	        Shader rimlightShader = Shader.Find ("Custom/RimLight");
	        Shader diffuseShader = Shader.Find ("Diffuse");
	        Material[] loadedMaterials = (Material[])Resources.FindObjectsOfTypeAll(typeof(Material));

	        for(int i = 0; i < loadedMaterials.Length; i++)
	        {
	            Material mat = loadedMaterials[i] as Material;

	            if(mat.shader == rimlightShader)
	            {
	                mat.shader = diffuseShader;
	                mat.color = new Color32(255, 255, 255, 255); //We want to ensure that the colour is brought back to normal
	            }
	        }
	    }

	    /// <summary>
	    /// Comparator that puts unbought items before bought ones, and sorts unbought items by
	    /// price from highest to lowest. Example: unbought 100 against unbought 50 gives
	    /// 50.CompareTo(100) = -1, so the 100 item comes first. When x is bought the result is 1,
	    /// whatever y is.
	    /// </summary>
	    public virtual int SortByPriceAndPurchase(HamsterItem x, HamsterItem y) {
	        int leftPrice = x.m_price;
	        int rightPrice = y.m_price;
	        if (!x.m_purchased)
	        {
	            if (!y.m_purchased)
	            {
	                return rightPrice.CompareTo(leftPrice);
	            }
	            else
	            {
	                return -1;
	            }
	        }
	        else
	        {
	            return 1;
	        }
	    }

	#endregion

	#region PROGRESSION SCREEN

	    /// <summary>
	    /// Sorts by y position from highest to lowest after cutting off the fraction, so y values
	    /// of 300.7 and 300.2 compare as equal.
	    /// </summary>
	    public virtual int SortProgressionByY(DigProgressionItem x, DigProgressionItem y) {
	        int leftY = (int) x.m_pos.y;
	        int rightY = (int) y.m_pos.y;
	        return rightY.CompareTo(leftY);
	    }

	    /// <summary>
	    /// Sorts by id from highest to lowest.
	    /// </summary>
	    public virtual int SortProgressionByID(DigProgressionItem x, DigProgressionItem y) {
	        return y.m_id.CompareTo(x.m_id);
	    }

	#endregion

	#region RESULT FUNCTIONS
	/* Utility functions */
	/// Shuffle the specified list.
	public static void ShuffleNumberList(List<int> list)
	{
		// Works on a copy, then refills the cleared list by drawing random positions from that
		// copy. Random.Range with ints never returns the upper bound, so i is always a valid
		// index. The list keeps the same values in a new order, and an empty list stays empty.
		var inputList = new List<int>(list);
		list.Clear();

		while (inputList.Count != 0)
		{
			var i = Random.Range(0, inputList.Count);
			var value = inputList[i];

			inputList.RemoveAt(i);
			list.Add(value);
		}
	}
	#endregion

	#region TUTORIAL
	/// <summary>
	/// Runs every GUI frame for the current stage. It places tutRect, counts the timer down for the
	/// timed stages, draws the pulsing pointer rings and the message box, and handles the close
	/// button.
	/// </summary>
	public virtual void DoTutorialStage(TutorialStage stage) {
        int index;
        index = default(int);
	    int popupType = (int)PopupTypes.TutorialMessage;
	    string message = null;
		float tutWindowWidth = StaticController.instance.GetPopupWindowWidth(popupType);
		float tutWindowHeight = StaticController.instance.GetPopupWindowHeight(popupType);
	    Color prevColor = GUI.color;

	    // The text key number is the stage's enum value plus one. Example: the stage with value 0
	    // uses the key ending in _1.
	    message = textManager.GetText("DIG_TUTORIAL_TEXT_"+(UnityBuiltins.parseInt((int)stage)+1));

	    if (stage == TutorialStage.Intro) {
	        // Intro counts down while shown or after the player closed it. Closing sets
	        // tutorialTimer to 0, so on the next frame the check passes and Quest1 is shown. Left
	        // alone, the 20 seconds set in ShowTutorialMessage run out first.
	        if (displayGameTutorial || tutorialUserCanceled) {
				tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2 - tutWindowWidth/2, 144, 
	                               tutWindowWidth, tutWindowHeight); //Gonna just center this for the time being.
	            tutorialTimer -= Time.deltaTime;
	            if (tutorialTimer <= 0) {
	                NextTutorialStage(TutorialStage.Quest1, true);
	            }
	        }
	    } else if (stage == TutorialStage.Quest1){
	        tutRect = new Rect(0, 32, 
	                           tutWindowWidth, tutWindowHeight);
	    } else if (stage == TutorialStage.MoveTo){
	        tutRect = new Rect(0, 32, 
	                           tutWindowWidth, tutWindowHeight);
	        // When MoveTo's timer runs out, the popup is only hidden; the stage stays MoveTo.
	        tutorialTimer -= Time.deltaTime;
	        if (tutorialTimer <= 0) {
	            displayGameTutorial = false;
	        }
	    }
	    
	    else if (stage == TutorialStage.ClickToHear){
	        tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - tutWindowWidth - 32, 
                StaticController.Unscale(StaticController.ScreenHeight())*0.40f, tutWindowWidth, tutWindowHeight);
	        // Points the ring at the centre of the shop button.
	        tutorialIndicator = shopButtonRect.center;
	    }
	    
	    else if (stage == TutorialStage.TasksToComplete) {
	        tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2 - tutWindowWidth/2, 32, 
	                           tutWindowWidth, tutWindowHeight);
	    } else if (stage == TutorialStage.Reward){
	        tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - tutWindowWidth - 32, 32, 
	                           tutWindowWidth, tutWindowHeight);
	    } else if (stage == TutorialStage.Click) {
	        tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2 - tutWindowWidth/2, 32, 
	                           tutWindowWidth, tutWindowHeight);
	        // When Click's timer runs out, the tutorial moves to Inactive and is hidden.
	        tutorialTimer -= Time.deltaTime;
	        if (tutorialTimer <= 0) {
	            NextTutorialStage(TutorialStage.Inactive, false);
	        }
	    } else if (stage == TutorialStage.Quest2){
	        tutRect = new Rect(0, 32, 
	                           tutWindowWidth, tutWindowHeight);
	    }
	    
	    else if (stage == TutorialStage.HighscoreMode) {
	        // Works like Intro: once the player closes it or its time runs out, the tutorial moves
	        // on to StarLevel.
	        if (displayGameTutorial || tutorialUserCanceled) {
	            tutRect = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight())*0.40f, 
	                               tutWindowWidth, tutWindowHeight);
	            tutorialTimer -= Time.deltaTime;
	            if (tutorialTimer <= 0) {
	                NextTutorialStage(TutorialStage.StarLevel, true);
	            }
	        }
	    } 
	    
	    else if (stage == TutorialStage.StarLevel) {
	        tutRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - tutWindowWidth - 32, 
                StaticController.Unscale(StaticController.ScreenHeight())*0.40f, tutWindowWidth, tutWindowHeight);
	    }

	    // transitionColor is reset to 0 in ShowTutorialMessage and only grows once
	    // WaitForCloseButton has set displayCloseButton. It sets the close button's alpha, capped
	    // at 1 where it is used.
	    if (transitionColor < 1 && displayCloseButton) {
	        transitionColor += 0.75f*Time.deltaTime; //This will make it 3/ 4 of a second to go from 0 to 100%
	    }

	    if (displayGameTutorial && stage != TutorialStage.Inactive) {
	        if (tutorialIndicator != Vector2.zero) {
	            // The pulse grows by 5 per second. index = min(4, floor(wiggle % 8)), so it steps
	            // 0 to 4 and then stays at 4 for the rest of each 8-step cycle. Example: 6.3 gives
	            // 4, and 9.2 gives 1. Each step makes the centred ring 16 px wider, so index 2
	            // gives an 80 px ring.
	            tutorialPointWiggle += Time.deltaTime*5;
	            index = (int)Mathf.Min(4, Mathf.Floor(tutorialPointWiggle % 8));
	            Rect ringRect = new Rect(tutorialIndicator.x -24-(index*8), tutorialIndicator.y -24-(index*8), 48+(index*16), 48+(index*16));
	            GUI.DrawTexture(ringRect, guiTutorialRing, ScaleMode.StretchToFill, true); //The ring

	            //Bottom Right Positional, but, should we want to, it can reside elsewhere
	            if (tutorialShowFinger){
	                // The finger is a 192 px square placed 32 px up and to the left of the ring.
	                ringRect = new Rect(ringRect.xMin-32, ringRect.yMin-32, 192, 192);
	                GUI.DrawTexture(ringRect, guiTutorialPoint, ScaleMode.StretchToFill, true); //The Finger.
	            }
	        }

	        // Uses the pulse index from the first indicator. If tutorialIndicator is zero, index
	        // stays 0 and this ring keeps a fixed size of 48 px.
	        if (tutorialIndicator2 != Vector2.zero) {
	            Rect ringRect = new Rect(tutorialIndicator2.x -24-(index*8), tutorialIndicator2.y -24-(index*8), 48+(index*16), 48+(index*16));
	            GUI.DrawTexture(ringRect, guiTutorialRing, ScaleMode.StretchToFill, true); //The ring
	        }
	    }

	    if (displayGameTutorial) {
	        GUI.BeginGroup(tutRect, obranorGuiSkin.GetStyle("updatedBlueBoxSlice"));
			GUI.Label(new Rect(10,10,246,tutWindowHeight-10), message, GUI.skin.GetStyle("ShopText"));
	        // Clicking the message shows the current stage's message again. That restarts its
	        // timer and audio and hides the close button for another 2 seconds.
	        if (GUI.Button(new Rect(10,10,214,tutWindowHeight-10), string.Empty, GUI.skin.GetStyle("empty")) && displayGameTutorial)
				ShowTutorialMessage(StaticController.tutorialStage);
	        GUI.EndGroup();

	        if (displayCloseButton) {
	            //Determine the alpha
	            GUI.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Min(1f, transitionColor));
	            tutCloseButton = new Rect(tutRect.xMax - 32, tutRect.yMin - 32, 64, 64);
	            if (StaticController.iPhoneCheck)
	                tutCloseButton = StaticController.RescaleButton(tutCloseButton,AnchorPoint.CenterCenter);


	            // Closing hides the popup, marks it as cancelled and zeroes the timer. For Intro
	            // and HighscoreMode this makes the stage advance on the next frame.
	            if (GUI.Button(tutCloseButton, "X", obranorGuiSkin.GetStyle("updatedRedButtonRound"))) {
	                displayGameTutorial = false;
	                tutorialUserCanceled = true;
	                tutorialTimer = 0;
	            }
	        }
	    }

	    GUI.color = prevColor; //The most important thing in the world when you're manually managing alpha in Unity.
	}
	/// <summary>
	/// Sets the shared stage, reports it to GameDataManager and saves it for the player. The timer
	/// is cleared before ShowTutorialMessage runs, so the stage's own timer replaces the cleared
	/// value. A hidden stage keeps a timer of 0.
	/// </summary>
	public virtual void NextTutorialStage(TutorialStage newStage, bool visible) {
	    StaticController.tutorialStage = newStage;
	    displayGameTutorial = visible;
	    tutorialUserCanceled = false;
	    tutorialTimer = 0;

	    GameDataManager.DigTutorialUpdate((int)newStage);
	    if (visible) ShowTutorialMessage(newStage);

	    PlayerPrefsHandle.SaveDigTutorialStage(StaticController.instance.GetPlayerID(), (int)StaticController.tutorialStage);
	}
	public virtual void ToggleTutorialDisplay(bool visible) {
	    displayGameTutorial = visible;
	}
	/// <summary>
	/// Opens a stage's popup. It resets the fade and hides the close button, then starts the 2
	/// second wait, plays the audio "Tutorial" plus the stage number with tutorial priority, sets
	/// the stage's countdown and pointer, and sizes the window. Each call starts another wait
	/// coroutine.
	/// </summary>
	public virtual void ShowTutorialMessage(TutorialStage tutStage) {
	    int tutProgressionNumber = ((int)tutStage)+1;
	    displayGameTutorial = true;
	    transitionColor = 0;
	    displayCloseButton = false;
	    StartCoroutine(WaitForCloseButton());

	    this.PlayRegularAudio("Tutorial"+tutProgressionNumber, true);

	    int TUT_WIDTH = 272;
	    int TUT_HEIGHT = 220;

	    //Special Cases
	    switch(tutStage) {
	        case (TutorialStage.Intro) :
	            TUT_HEIGHT = 140;
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 20;
	            break;

	        case (TutorialStage.Quest1) :
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 10;
	            break;

	        case (TutorialStage.MoveTo) :
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 10;
	            break;

	        // ClickToHear is the only stage here that sets a pointer and the finger. The default
	        // case changes only the height and leaves the pointer and timer as they were.
	        case (TutorialStage.ClickToHear) :
	            tutorialIndicator = shopButtonRect.center;
	            tutorialShowFinger = true;
	            tutorialTimer = 10;
	            break;

	        case (TutorialStage.TasksToComplete) :
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 10;
	            break;

	        case (TutorialStage.Reward):
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 10;
	            break;

	        case (TutorialStage.Click) :
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 10;
	            break;

	        case (TutorialStage.Quest2) :
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 10;
	            break;

	        case (TutorialStage.HighscoreMode) :
	            TUT_HEIGHT = 270;
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 20;
	            break;

	        case (TutorialStage.StarLevel) :
	            TUT_HEIGHT = 270;
				tutorialIndicator = Vector2.zero;
	            tutorialTimer = 15;
	            break;

	        default :
	            TUT_HEIGHT = 220;
	            break;
	    }

		StaticController.instance.SetWindowJiggle (TUT_WIDTH, TUT_HEIGHT, (int)PopupTypes.TutorialMessage);
	}
	/// <summary>
	/// Shows the close button two seconds after the message opens.
	/// </summary>
	public virtual IEnumerator WaitForCloseButton() {
	    yield return new WaitForSeconds(2);
	    displayCloseButton = true;
	}
	#endregion

	#region PROGRESSION
	   /// <summary>
	   /// Scans the whole list, so when ids repeat the last match is returned. When no item has the
	   /// id, the result is null.
	   /// </summary>
	   public virtual DigProgressionItem GetProgressionItemByID(int id) {
	        DigProgressionItem progItem = null;

	        for (int i = 0; i < progressionItems.Count; i++) {
	            if (progressionItems[i].m_id == id) {
	                progItem = progressionItems[i];
	            }
	        }

	        return progItem;
	    }
	    /// <summary>
	    /// Updates every item's status before the optional save, so the cleared flags are current
	    /// when saved. The stored item id comes from currentProgItem, not from the id passed in.
	    /// </summary>
	    public virtual void UpdateProgressionItems(bool save, int id) {
	        for (int i = 0; i < progressionItems.Count; i++) {
	            progressionItems[i].UpdateStatus();
	        }

	        if (save) SaveProgressionItems(true, id);
	    }
	    public virtual void SaveProgressionItems() {
	        SaveProgressionItems(false, -1);
	    }
	    /// <summary>
	    /// Joins the ids of the cleared items with ';' and removes the final separator. Example:
	    /// cleared ids 3, 7 and 12 give "3;7;12". With no item cleared, nothing is sent or saved.
	    /// </summary>
	    public virtual void SaveProgressionItems(bool dbUpload, int progressionItemID) {
	        string s = string.Empty;
	        for (int i = 0; i < progressionItems.Count; i++) {
	            if (progressionItems[i].m_cleared)
	                s += progressionItems[i].m_id+";";
	        }


	        int pos = s.Length;
	        if (pos > 0) {
	            string progressionString = s.Substring(0,pos-1);

	            //Attempt to save the progression
	            GameDataManager.DigQuestUpdate(progressionString, currentProgItem.m_id);
	            PlayerPrefsHandle.SaveDigProgression(StaticController.instance.GetPlayerID(), progressionString, currentProgItem.m_id);
	        }

	    }
	    /// <summary>
	    /// Keeps progressionHamsterMoving at 75% of the delay while waiting, then clears it. The
	    /// game is entered only if the state is still Progression after the wait, so a state change
	    /// during the delay cancels the switch.
	    /// </summary>
	    public virtual IEnumerator FadeToGame(float delay, DigProgressionItem progItem) {
	        Debug.Log("fade to game. GUIState = "+GUIState+", Stage =  "+StaticController.instance);
	        progressionHamsterMoving = delay*0.75f;


	        yield return new WaitForSeconds(delay);
	        progressionHamsterMoving = 0.0f;

	        if (GUIState == DigGUIState.Progression) {
	            GUIState = DigGUIState.Game;
	            prevProgItem = progItem;

	            AudioClip clip1 = null, clip2 = null;
	            // A missing BG1 or BG2 key leaves that clip null in the array passed to the music
	            // player.
	            soundDictionary.TryGetValue("BG1", out clip1);
	            soundDictionary.TryGetValue("BG2", out clip2);
	            StartCoroutine(this.musicScript.Play(new AudioClip[]{clip1, clip2}, true, true));

	            // Entering the game during the Intro stage opens the Intro popup, which starts its
	            // 20 second timer.
	            if (StaticController.tutorialStage == TutorialStage.Intro) {
	                ShowTutorialMessage(StaticController.tutorialStage);
	            }
	        }
	    }
	#endregion

	#region GUI_EXTRA

	    /// <summary>
	    /// The switch has only a default case, and the object is built directly with guiEmoteBad,
	    /// so every type gets that icon. Each call adds one 96×96 entry to gui_objects.
	    /// </summary>
	    public virtual void AddGuiObject(int type, Vector3 pos, Transform target, int index) {
	        Texture2D icon = null;

	        switch (type) {
	            default:
	                icon = guiEmoteBad;
	            break;
	        }

	        GuiObject obj = new GuiObject(pos, null, guiEmoteBad, new Vector2(96.0f,96.0f), target, 2.5F,  this);
	        gui_objects.Add(obj);
	    }
	#endregion

	#region MISC_IMPORTANT

	    public virtual void DoPlayRegularAudio(string type, bool tut) {
	        PlayRegularAudio(type, tut);
	    }
	    /// <summary>
	    /// Uses a default volume of 0.5.
	    /// </summary>
	    public virtual void PlayRegularAudio(string type, bool tut) {
	        PlayRegularAudio( type, tut, 0.5f);
	    }
	    /// <summary>
	    /// Creates a new player object from soundClipPrefab on every call and queues the named clip
	    /// on it. Tutorial sounds get priority 1 and others get 0. An unknown name queues a null
	    /// clip.
	    /// </summary>
	    public virtual void PlayRegularAudio(string type, bool tut, float volume) {
	        AudioClip audioClip = null;
	        soundDictionary.TryGetValue(type, out audioClip);

	        int priority = 0;
	        if (tut) priority = 1;
	        GameObject playerObject = Instantiate(soundClipPrefab, Vector3.zero, Quaternion.identity) as GameObject;

	        AudioClipPlayer mpPlayer = playerObject.GetComponent(typeof(AudioClipPlayer)) as AudioClipPlayer;
	        mpPlayer.Queue(audioClip, mAudioList, priority);
	        mpPlayer.GetComponent<AudioSource>().volume = volume;
	    }

	    /// <summary>
	    /// Sends the change straight to GameDataManager, unlike tempZen, which is held until
	    /// ServerZenUpload.
	    /// </summary>
	    public virtual void AddZen(int val) {
	        GameDataManager.ModZen(val);
	    }
	    /// <summary>
	    /// Sends only positive held amounts and then clears them; zero or a negative amount stays
	    /// where it is.
	    /// </summary>
	    public virtual void ServerZenUpload() {
	        if (tempZen>0) {
	            GameDataManager.ModZen(tempZen);
	            tempZen = 0;
	        }
	    }

	    /// <summary>
	    /// Counts the characters of the decimal text, so a minus sign counts too. Example: -42
	    /// gives 3.
	    /// </summary>
	    public virtual int GetScoreLength(int score) {
	        string scoreString = score.ToString();
	        return scoreString.Length;
	    }
	    /// <summary>
	    /// Returns the digit at position pos, counted from the left. Example: score 4071 at pos 2
	    /// gives 7. A minus sign fails to parse and gives 0. A pos at or past the text length makes
	    /// Substring throw ArgumentOutOfRangeException.
	    /// </summary>
	    public virtual int GetScoreNumber(int score, int pos) {
	        string scoreString = score.ToString();
	        int output;
	        output = default(int);
	        string substring = scoreString.Substring(pos,1);
	        if (!int.TryParse(substring, out output))
	            return 0;
	        else 
	            return output; 
	    }

	    /// <summary>
	    /// Raises the target that DrawZenIndicator counts toward, one step per call.
	    /// </summary>
	    public virtual void AddPrintedCoins(int val) {
	        coinCounter+=val;
	    }

	    /// <summary>
	    /// Resets the attempt counters, activates mission mode and unlocks the mission's quest. It
	    /// then copies the dig mode and the round limit from the quest, starts on grass at level 0,
	    /// and looks up the content for the segment tag. SwitchMenu comes last, so every field is
	    /// set before the game state begins.
	    /// </summary>
	    public virtual void StartMission(Mission mission) {

	        missionAttempts = 0;
	        missionCorrects = 0;

	        // Set the mission

	        currentMission = mission;

	        MissionManager.ActivateMissionMode();

	        // Get the quest
	        Quest quest = currentMission.associatedQuest;

	        MissionManager.DebugLog();
	        Debug.Log(quest);

	        quest.m_unlocked = 1;

	        // Set start conditions

	        //Set Materials
	        this.gameMode = DigGameMode.Mission;
	        this.digCountMode = (DigCountMode)quest.m_digMode;
			this.missionLevelsPerNode = quest.m_max_rounds;
	        this.missionRoundsDone = 0;
	        this.level = 0;
	        this.startLevel = 0;
	        this.digMaterial = DigMaterial.Grass;

	        // Log event
			StaticController.instance.LogGAEvent("StartMinigame", StaticController.instance.GetLoggedInUserType().ToString());

	        missionContent = GetProgressionContentFromSegmentName(currentMission.segmentTag);

	        //Finally, start the dig minigame
	        SwitchMenu(DigGUIState.Game);
	    }
	#endregion
	}
