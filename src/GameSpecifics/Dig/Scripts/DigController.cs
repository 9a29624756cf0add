/*
 * Draws the Dig minigame's immediate-mode GUI on every GUI event by switching on GUIState and
 * drawing one of these screens: the menu, the outfit shop, the in-game HUD, the progression map,
 * the practice setup or the cinematic skip button. The method reads and writes fields it shares
 * with the rest of the partial class, such as the shop lists and selection index, the HUD fade
 * alpha, the hamster bounce offsets, the marker travel timer and the practice settings. Those
 * fields carry choices and animations from one call to the next. The scaling matrix and skins are
 * set before anything is drawn. The tutorial overlay and letterbox bars are drawn after the
 * state's screen.
 */
using UnityEngine;

public partial class DigController : MonoBehaviour
{
    /// <summary>
    /// Unity can call this more than once per frame, once for each GUI event. GUI.Button returns
    /// true only on the event that completes a click, so the state changes inside button blocks
    /// happen once per click, while the drawing and easing code runs on every call.
    /// </summary>
    public virtual void OnGUI ()
    {
		if(typeof(StaticController) != null)
		{
			// The matrix is applied before any drawing, so every Rect below is in the virtual
			// coordinate space that StaticController.Unscale converts real screen sizes into.
			if((StaticController.instance as Object) != null)
			GUI.matrix = StaticController.instance.GetGUIMatrix();
		}
		
		// Two skins are used. GUI.skin supplies this controller's styles such as "ShopText" and
		// "NumberText", and obranorGuiSkin supplies the shared button and box slices fetched by
		// name below.
		GUI.skin = this.customSkin;
		obranorGuiSkin = StaticController.instance.customSkin;
		// These are fixed virtual layout sizes used as constants. They do not depend on the real
		// screen size.
		float screenWidth = 1024.0f;
		float screenHeight = 768.0f;	
	
		Rect scrollRect;
		int i;
		int layerIndex;
		Rect backRect;
		int layerStartSize;
		// Both scroll helpers are updated on each call before their rects and positions are set or
		// read in the Shop and Progression cases.
		shopScroll.GUIUpdate();
		progressionScroll.GUIUpdate();

		switch(GUIState)
		{
			case DigGUIState.Menu:
			{
				if(mc.currentMenu == MenuType.MainMenu)
				{
				}
				break;
			}
			case DigGUIState.Shop:
			{
				// Opening the shop advances the tutorial one stage past ClickToHear. Any other
				// stage is left alone.
				if(StaticController.tutorialStage == TutorialStage.ClickToHear)
				{
					NextTutorialStage(StaticController.tutorialStage+1, true);
				}
				// This tiles the background over the left half. Texture coordinates are the screen
				// size divided by 64, so the texture repeats rather than stretching.
				GUI.DrawTextureWithTexCoords(new Rect(0, 0, StaticController.Unscale(StaticController.ScreenWidth()/2), StaticController.Unscale(StaticController.ScreenHeight())), BGTex[6], new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth())/64,StaticController.Unscale(StaticController.ScreenHeight())/64));
				// Each of the three slots is a name label plus an icon button, centred on a
				// quarter of the screen width, the middle of the left half. For example, a width
				// of 1024 puts the 128-wide button at x 192.
				GUI.Label(new Rect(StaticController.Unscale(StaticController.ScreenWidth())/4-screenWidth/8, screenHeight/2-256-64, 256, 64), textManager.GetText(currentBody.m_name), GUI.skin.GetStyle("ShopText"));
				if(GUI.Button(new Rect(StaticController.Unscale(StaticController.ScreenWidth())/4-64, screenHeight/2-256, 128, 128), currentBody.m_icon, GUI.skin.GetStyle("Empty")) && !StaticController.WindowOverlap())
				{
					// All three slot buttons toggle the same flag. Clicking a second slot while
					// the list is open therefore closes it, even though currentShopSelection
					// switches to that slot.
					showShopSelection = !showShopSelection;
					// Sorting with SortByPriceAndPurchase and then reversing gives the opposite of
					// that comparer's order. currentItemClicked indexes this ordering below.
					bodyList.Sort(delegate(HamsterItem p1, HamsterItem p2) {return SortByPriceAndPurchase(p1,p2);});
					bodyList.Reverse();
					currentShopSelection = "body";
				}
				GUI.Label(new Rect(StaticController.Unscale(StaticController.ScreenWidth())/4-screenWidth/8, screenHeight/2-128, 256, 64), textManager.GetText(currentHead.m_name), GUI.skin.GetStyle("ShopText"));
				if(GUI.Button(new Rect(StaticController.Unscale(StaticController.ScreenWidth())/4-64, screenHeight/2-64, 128, 128), currentHead.m_icon, GUI.skin.GetStyle("Empty")) && !StaticController.WindowOverlap())
				{
					showShopSelection = !showShopSelection;
					headList.Sort(delegate(HamsterItem p1, HamsterItem p2) {return SortByPriceAndPurchase(p1,p2);});
					headList.Reverse();
					currentShopSelection = "head";
				}
				GUI.Label(new Rect(StaticController.Unscale(StaticController.ScreenWidth())/4-screenWidth/8, screenHeight/2+64, 256, 64), textManager.GetText(currentFace.m_name), GUI.skin.GetStyle("ShopText"));
				if(GUI.Button(new Rect(StaticController.Unscale(StaticController.ScreenWidth())/4-64, screenHeight/2+128, 128, 128), currentFace.m_icon, GUI.skin.GetStyle("Empty")) && !StaticController.WindowOverlap())
				{
					showShopSelection = !showShopSelection;
					faceList.Sort(delegate(HamsterItem p1, HamsterItem p2) {return SortByPriceAndPurchase(p1,p2);});
					faceList.Reverse();
					currentShopSelection = "face";
				}
				
				backRect = new Rect(12, 12, 64, 64);
				
				// Modify rect if iPhone
				if (StaticController.iPhoneCheck)
					backRect = StaticController.RescaleButton(backRect, AnchorPoint.TopLeft);
					
				// Leaving the shop stores the current body, face and head ids through
				// GameDataManager.DigRewardUpdate, with -1 as the first argument, and then returns
				// to the state the shop was opened from.
				if(GUI.Button(backRect, string.Empty, obranorGuiSkin.GetStyle("updatedYellowButtonSlice")))
				{
					GameDataManager.DigRewardUpdate(-1, currentBody.m_id, currentFace.m_id, currentHead.m_id);
					SwitchMenu(previousGUIState);
					PlayRegularAudio("PressButtonMenu", false, 1.0f);
				}
				// The icon is drawn after the button so it sits on top. It is shrunk by 8 and
				// lifted by 4 to fit the button's face.
				backRect = StaticController.ScaleRect(backRect, -8);
				backRect.y = backRect.y - 4;
				GUI.DrawTexture(backRect, SymbolAssets.SymbolBack());
				// Both coin fields are set straight to the current balance before
				// DrawZenIndicator, so the shop shows the real total on every call.
				coinsToPrint = StaticController.instance.GetCurrentZen();
				coinCounter = coinsToPrint;
				DrawZenIndicator();
				
				if(showShopSelection)
				{
					// The list window covers the left half plus 20 and is bottom-aligned, since
					// its y is the screen height minus its 768 height.
					scrollRect = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight())-768, StaticController.Unscale(StaticController.ScreenWidth())/2+20, 768);
					shopScroll.SetRect(scrollRect);
					// GUI.Window returns the window's rect, which is written back into the shared
					// StaticController.windows slot for DigShopScroll.
					scrollRect = GUI.Window ((int)Windowtypes.DigShopScroll, scrollRect, DoShopScroll, string.Empty, GUI.skin.GetStyle("Empty"));
					StaticController.windows[(int)Windowtypes.DigShopScroll].SetRect(scrollRect);
				}
				
				// A value of -1 means no item is picked. Any other value is an index into the list
				// named by currentShopSelection.
				if(currentItemClicked != -1)
				{
					// The details panel sits at 60% of the screen width and 65% of the height, is
					// 30% of the width wide and 224 high. nRect0 and nRect1 start equal so each
					// branch can rescale its own copy.
					Rect tempRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())*0.6f, StaticController.Unscale(StaticController.ScreenHeight())*0.65f, StaticController.Unscale(StaticController.ScreenWidth())*0.3f, 224);
					Rect nRect0 = new Rect (tempRect.center.x-64, tempRect.center.y+24, 128, 72);
					Rect nRect1 = new Rect (tempRect.center.x-64, tempRect.center.y+24, 128, 72);
					
					
					int price = 0;
					bool purchased = false;
					int zenIconIndex = 0;
					// If currentShopSelection matches none of the three cases, price stays 0 and
					// purchased stays false.
					switch(currentShopSelection)
					{
						case "body":
							price = bodyList[currentItemClicked].m_price;
							purchased = bodyList[currentItemClicked].m_purchased;
							break;
						case "head":
							price = headList[currentItemClicked].m_price;
							purchased = headList[currentItemClicked].m_purchased;
							break;
						case "face":
							price = faceList[currentItemClicked].m_price;
							purchased = faceList[currentItemClicked].m_purchased;
							break;
						default:
							break;
					}
					// The price text is measured so the label can be centred and the coin drawn
					// just to its left. The coin's x is the label's left edge minus 64.
					Vector2 priceSize = obranorGuiSkin.GetStyle("mediumZenTextLabel").CalcSize(new GUIContent(price.ToString()));
					GUI.Label(tempRect, string.Empty, obranorGuiSkin.GetStyle("updatedBlueBoxSlice"));
					// Items already bought show no price, coin or buy text, but the confirm or
					// decline button below is still drawn.
					if(!purchased)
					{
						GUI.Label(new Rect(tempRect.center.x-priceSize.x*0.5f-8, tempRect.yMin+16, priceSize.x+16, 32), price.ToString(), obranorGuiSkin.GetStyle("mediumZenTextLabel"));
						
						// Coin texture 1 marks a price the player cannot afford, and texture 0 is
						// used otherwise.
						if(StaticController.instance.GetCurrentZen() < price)
							zenIconIndex = 1;
						GUI.DrawTexture(new Rect(tempRect.center.x-priceSize.x*0.5f-72, tempRect.yMin+8, 64, 64), zenCoinTex[zenIconIndex], ScaleMode.ScaleToFit);
						
						if(StaticController.instance.GetCurrentZen() >= price)
							GUI.Label(new Rect(tempRect.center.x-64, tempRect.center.y-48, 128, 32), textManager.GetText("DIG_BUY"), GUI.skin.GetStyle("RegularWhiteText") );
						else
							GUI.Label(new Rect(tempRect.center.x-64, tempRect.center.y-48, 128, 32), textManager.GetText("DIG_CANTAFFORD"), GUI.skin.GetStyle("RegularWhiteText") );
					}
				
					// This chooses a green confirm button or a red decline button by comparing the
					// balance with the item price. For example, a balance of 40 and a price of 50
					// show the red thumb-down.
					switch(currentShopSelection)
					{
						case "body":
							if(StaticController.instance.GetCurrentZen() >= bodyList[currentItemClicked].m_price)
							{
								// Modify nRect0 if iPhone
								if (StaticController.iPhoneCheck)
									nRect0 = StaticController.RescaleButton(nRect0, AnchorPoint.BottomCenter);
								
								if(GUI.Button(nRect0, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice")))
								{
							
									// The item is equipped before BuyItem is called. The list is
									// then sorted and reversed again so its order reflects the new
									// purchase state.
									currentBody = bodyList[currentItemClicked];
									BuyItem(bodyList, currentItemClicked);
									bodyList.Sort(delegate(HamsterItem p1, HamsterItem p2) {return SortByPriceAndPurchase(p1,p2);});
									bodyList.Reverse();
									// The integer Random.Range excludes its maximum, so the clip
									// name is ShopDress1 through ShopDress7.
									PlayRegularAudio("ShopDress"+Random.Range(1,8).ToString(), false);
								}
								// The thumb icon is resized to the standard wide-button face and
								// drawn over the button that was just drawn.
								nRect0 = StaticController.ScaleStandardWideButton(nRect0);
								GUI.DrawTexture(nRect0, SymbolAssets.SymbolThumbUp());
							}
							else
							{
								// Modify nRect1 if iPhone
								if (StaticController.iPhoneCheck)
									nRect1 = StaticController.RescaleButton(nRect1, AnchorPoint.BottomCenter);
									
								if(GUI.Button(nRect1, string.Empty, obranorGuiSkin.GetStyle("updatedRedButtonSharpSlice")))
								{
									// Declining closes the details panel by resetting the
									// selection to -1.
									PlayRegularAudio("ShopCantAfford", true);
									currentItemClicked = -1;
								}
								nRect1 = StaticController.ScaleStandardWideButton(nRect1);
								GUI.DrawTexture(nRect1, SymbolAssets.SymbolThumbDown());
							}
							break;
						// The head case repeats the body case against headList and currentHead.
						case "head":
							if(StaticController.instance.GetCurrentZen() >= headList[currentItemClicked].m_price)
							{
								// Modify nRect0 if iPhone
								if (StaticController.iPhoneCheck)
									nRect0 = StaticController.RescaleButton(nRect0, AnchorPoint.BottomCenter);
									
								if(GUI.Button(nRect0, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice")))
								{
							
									currentHead = headList[currentItemClicked];
									BuyItem(headList, currentItemClicked);
									headList.Sort(delegate(HamsterItem p1, HamsterItem p2) {return SortByPriceAndPurchase(p1,p2);});
									headList.Reverse();
									PlayRegularAudio("ShopDress"+Random.Range(1,8).ToString(), false);
								}
								nRect0 = StaticController.ScaleStandardWideButton(nRect0);
								GUI.DrawTexture(nRect0, SymbolAssets.SymbolThumbUp());
							}
							else
							{
								// Modify nRect1 if iPhone
								if (StaticController.iPhoneCheck)
									nRect1 = StaticController.RescaleButton(nRect1, AnchorPoint.BottomCenter);
									
								if(GUI.Button(nRect1, string.Empty, obranorGuiSkin.GetStyle("updatedRedButtonSharpSlice")))
								{
									PlayRegularAudio("ShopCantAfford", true);
									currentItemClicked = -1;
								}
								nRect1 = StaticController.ScaleStandardWideButton(nRect1);
								GUI.DrawTexture(nRect1, SymbolAssets.SymbolThumbDown());
							}
							break;
						// The face case repeats the body case against faceList and currentFace.
						case "face":
							if(StaticController.instance.GetCurrentZen() >= faceList[currentItemClicked].m_price)
							{
								// Modify nRect0 if iPhone
								if (StaticController.iPhoneCheck)
									nRect0 = StaticController.RescaleButton(nRect0, AnchorPoint.BottomCenter);
									
								if(GUI.Button(nRect0, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice")))
								{
					
									currentFace = faceList[currentItemClicked];
									BuyItem(faceList, currentItemClicked);
									faceList.Sort(delegate(HamsterItem p1, HamsterItem p2) {return SortByPriceAndPurchase(p1,p2);});
									faceList.Reverse();
									PlayRegularAudio("ShopDress"+Random.Range(1,8).ToString(), false);
								}
								nRect0 = StaticController.ScaleStandardWideButton(nRect0);
								GUI.DrawTexture(nRect0, SymbolAssets.SymbolThumbUp());
							}
							else
							{
								// Modify nRect1 if iPhone
								if (StaticController.iPhoneCheck)
									nRect1 = StaticController.RescaleButton(nRect1, AnchorPoint.BottomCenter);
									
								if(GUI.Button(nRect1, string.Empty, obranorGuiSkin.GetStyle("updatedRedButtonSharpSlice")))
								{
									PlayRegularAudio("ShopCantAfford", true);
									currentItemClicked = -1;
								}
								nRect1 = StaticController.ScaleStandardWideButton(nRect1);
								GUI.DrawTexture(nRect1, SymbolAssets.SymbolThumbDown());
							}
							break;
						default:
							break;
					}
				}
				break;
			}
			case DigGUIState.Game:
			{			
				// The HUD fades out at 5 units per second, about 0.2 s from 1 to 0, while a click
				// is pending or guiAlphaStart is set. Otherwise it fades back in while hamsters
				// remain or guiAlphaStart is clear.
				if((playerClickToBreak > 0 || guiAlphaStart) && !(guiAlpha <= 0))
					guiAlpha = Mathf.MoveTowards(guiAlpha, 0, Time.deltaTime*5 );
				else if((hamsters.Count > 0 || !guiAlphaStart) && !(guiAlpha >= 1))
					guiAlpha = Mathf.MoveTowards(guiAlpha, 1, Time.deltaTime*5 );
				DrawZenIndicator();
								
				// This alpha applies to the gui_objects, the equation box, the hamster row and the
				// depth meter until it is reset to 1 further down.
				Color guiColor = GUI.color;
				guiColor.a = guiAlpha;
				GUI.color = guiColor;
				
				for (i = 0; i < gui_objects.Count; i++)
		        {

					GuiObject guiObject = gui_objects[i];
					guiObject.Draw();
				}
				
				// The box is 256 wide for division and 312 for multiplication. Its x stays at the
				// centre minus 128, so the wider box grows to the right.
				numberTextRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2-128, 0, (digCountMode == DigCountMode.Divi)?256:312, 160);
				
				GUI.BeginGroup(numberTextRect, obranorGuiSkin.GetStyle("updatedBlueBoxSlice")); 
				
				if(hamsters.Count > 0 || coinList.Count > 0)
				{
					// The answer reads "?" until answeredCorrectly is set, and then shows
					// correctAnswer.
					string tempText = (answeredCorrectly)?correctAnswer.ToString():"?";
					switch(digCountMode)
					{
						// Division is shown as a stacked fraction: numerator at y 24, bar at y 76,
						// denominator at y 96, with "=" and the answer to the right.
						case DigCountMode.Divi:
							GUI.Label(new Rect(8, 24, numberTextRect.width*0.5f, 32), numberText[0], GUI.skin.GetStyle("NumberText") );
							GUI.DrawTexture(new Rect(16, 76, 112, 8), BGTex[5]);
							GUI.Label(new Rect(8, 96, numberTextRect.width*0.5f, 32), numberText[1], GUI.skin.GetStyle("NumberText") );
							GUI.Label(new Rect(120, 60, 64, 32), "=", GUI.skin.GetStyle("NumberText") );
							GUI.Label(new Rect(168, 60, 64, 32), tempText, GUI.skin.GetStyle("NumberText") );
							break;
						case DigCountMode.Multi:
							// The equation text is measured so the answer can sit right after it.
							// With the 312-wide box, equationRect's centre is x 124, and the
							// answer starts half the text width beyond that.
							Vector2 tempVal = GUI.skin.GetStyle("NumberText").CalcSize(new GUIContent(numberText[0]+"x"+numberText[1]+"="));
							Rect equationRect = new Rect(8, 32, numberTextRect.width-96, numberTextRect.height-64);
							GUI.Label(equationRect, numberText[0]+"x"+numberText[1]+"=", GUI.skin.GetStyle("NumberText") );
							GUI.Label(new Rect(equationRect.center.x+tempVal.x*0.5f, equationRect.yMin, 96, equationRect.height), tempText, GUI.skin.GetStyle("NumberText") );
							break;
						default:
							break;
					}
				}
				
				GUI.EndGroup();
					
				int hamsterSize = guiHamsterSize;
				int ysize;
				
				float offsetter = 0;
				// The exact equality holds only once both reaction offsets have reached their
				// targets. The next hamster then rises toward 0.75 at 0.2 per second, and on
				// reaching it wobbles between -3 and +3.
				if(hamsterHappyOffset == 1 && hamsterSadOffset == 0.6f)
				{
					hamsterCurrentOffset = Mathf.MoveTowards(hamsterCurrentOffset, 0.75f, Time.deltaTime*0.2f );
					if(hamsterCurrentOffset == 0.75f)
						offsetter = -3+Mathf.PingPong(Time.time*15, 6);
				}
				
				// These ease back toward their resting values, happy 1 at 0.4 per second and sad
				// 0.6 at 0.3 per second, whenever they are not already there.
				hamsterHappyOffset = Mathf.MoveTowards(hamsterHappyOffset, 1f, Time.deltaTime*0.4f );
				hamsterSadOffset = Mathf.MoveTowards(hamsterSadOffset, 0.6f, Time.deltaTime*0.3f );

				// This draws one hamster per round, centred as a row. For example, 5 rounds with
				// size 64 on a 1024 width start at x 352 and step by 64.
				for(i = 0; i < roundsPerLevel; i++)
				{
					if(i < hamstersHit) // showing correct or incorrect hamsters
					{
						
						float offsetter2 = 0;
						// When every round has been played with a combo streak, each hamster bobs
						// between -7 and +7 with a phase offset of i*5, so the row ripples.
						if(hamstersHit >= roundsPerLevel && comboStreak > 0)
							offsetter2 = -7+Mathf.PingPong(Time.time*35+(i*5), 14);
						
						// A larger ysize lifts the sprite, since y is the screen height minus 80
						// minus ysize. With size 64, a correct hit sits at full height and a wrong
						// one at (int)38.4 = 38. The latest correct hit uses hamsterHappyOffset.
						ysize = (int)((correctHit[i])?((i==(hamstersHit-1))?(hamsterSize*hamsterHappyOffset):hamsterSize*1.0f):hamsterSize*0.6f);
						GUI.DrawTexture(new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2-(roundsPerLevel*hamsterSize/2)+(hamsterSize*i), StaticController.Unscale(StaticController.ScreenHeight())-80-ysize+offsetter2, hamsterSize, hamsterSize), (correctHit[i])?starHamster[1]:starHamster[2]);
					}
					else
					{
						// The hamster for the current round is raised by hamsterCurrentOffset plus
						// the wobble. Rounds after it sit at half height.
						ysize = (int)((i==hamstersHit)?(hamsterSize*hamsterCurrentOffset+offsetter):hamsterSize*0.5f);
						GUI.DrawTexture(new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2-(roundsPerLevel*hamsterSize/2)+(hamsterSize*i), StaticController.Unscale(StaticController.ScreenHeight())-80-ysize, hamsterSize, hamsterSize), starHamster[0]);
					}
				}
				
				// The dirt strip along the bottom is hamsterSize high, and its texture coordinates
				// repeat the texture once per hamsterSize square.
				Rect groundRect = new Rect(0, StaticController.Unscale(StaticController.ScreenHeight())-hamsterSize, StaticController.Unscale(StaticController.ScreenWidth()), hamsterSize);
				GUI.DrawTextureWithTexCoords(groundRect, hamsterDirt, new Rect(0,0,(groundRect.width/hamsterSize),(groundRect.height/hamsterSize)));
				
				// The meter is reset to the bottom-right corner only while it is not spinning, so
				// any other rect set during a spin is kept.
				if(!depthMeterSpinning)
					depthMeterRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())-192, StaticController.Unscale(StaticController.ScreenHeight())-192, 192, 192);
				
				GUI.DrawTexture(depthMeterRect, depthMeter );
				GUI.Label(depthMeterRect, depthMeterText, GUI.skin.GetStyle("NumberText") );
				
				// Alpha is reset to 1 so the back button and the results window draw unfaded.
				float guiAlpha2 = 1.0f;
					
				guiColor = GUI.color;
				guiColor.a = guiAlpha2;
				GUI.color = guiColor;
				
				// The back button shows during play unless the current progression item is a chest
				// in a normal, non-mission game.
				if(currentProgItem.m_style != "ProgressionChest" || MissionManager.IsMissionMode() || gameMode == DigGameMode.Practice)
				{
					if(gameInProgress && !showingResults)
					{
						backButtonRect = new Rect(12, 12, 64, 64);
						
						// Modify rect if iPhone
						if (StaticController.iPhoneCheck)
							backButtonRect = StaticController.RescaleButton(backButtonRect, AnchorPoint.TopLeft);
						
						if(GUI.Button(backButtonRect, string.Empty, obranorGuiSkin.GetStyle("updatedYellowButtonSlice")) && !StaticController.WindowOverlap())
							StartCoroutine(ExitGameButton());
						
						backButtonRect = StaticController.ScaleRect(backButtonRect, -8);
						backButtonRect.y = backButtonRect.y - 4;
						
						GUI.DrawTexture(backButtonRect, SymbolAssets.SymbolBack());
					}
				}
				
				if(showingResults)
				{
					// Results cover the full virtual screen in the MiniGameResults window. The
					// returned rect is stored in the shared window slot.
					scrollRect = new Rect(0, 0, StaticController.Unscale(StaticController.ScreenWidth()), StaticController.Unscale(StaticController.ScreenHeight()));
					scrollRect = GUI.Window ((int)Windowtypes.MiniGameResults, scrollRect, DoMissionResults, string.Empty, GUI.skin.GetStyle("empty"));
					StaticController.windows[(int)Windowtypes.MiniGameResults].SetRect(scrollRect);
				}
				break;
			}
			case DigGUIState.Progression:
			{
				
				// The view is 20 wider than the screen. The content height is the first item's row
				// plus one, times itemFix (1024/6, about 170.7). For example, row 11 gives 12
				// rows, about 2048.
				Rect main = new Rect(0, 0, StaticController.Unscale(StaticController.ScreenWidth())+20, screenHeight);
				
				progressionScroll.SetRect(main);
				float itemFix = screenWidth/6.0f;
				int chartHeight = (int)((progressionItems[0].m_pos.y+1)*itemFix);
				progressionScroll.m_position = GUI.BeginScrollView(main, progressionScroll.m_position, new Rect(0, 0, StaticController.Unscale(StaticController.ScreenWidth()), chartHeight));
				
				layerIndex = 0; //var for setting the arrows correctly
				layerStartSize = 0; // like a y offset to set the layers positioning
				//draw all progression layers, starting at the first chapter
				
				for(i = 0; i < progressionLayerSizes.Length; i++)
				{
					//start with layer where only the firsts items are on (but also not the first), end with full layer
					if(i == progressionLayerSizes.Length-1)
					{
						// The last iteration fills every remaining row down to chartHeight with
						// the last layer texture.
						layerIndex = progressionLayers.Length -1;
						if((i*2) > (progressionLayers.Length-1))
							layerIndex = progressionLayers.Length-1;
						// This counts the rows left after layerStartSize. For example, 12 total
						// rows with layerStartSize 9 leave 3.
						float lastLayerRows = progressionItems[0].m_pos.y+1-layerStartSize;
						GUI.DrawTextureWithTexCoords(new Rect(0, layerStartSize*itemFix, main.width, 1+lastLayerRows*itemFix), progressionLayers[layerIndex], new Rect(0, 0, (main.width/itemFix),lastLayerRows*itemFix/itemFix));
					}//draw all layers, starting at the first chapter
					else if(i > 0)
					{
						// Each middle chapter uses texture 2i-1 for all but its last row and
						// texture 2i for that row. Both indexes are clamped to the last texture.
						layerIndex = i*2;
						if((i*2) > (progressionLayers.Length-1))
							layerIndex = progressionLayers.Length-1;
						
						// Heights get one extra unit so neighbouring strips overlap by one unit.
						GUI.DrawTextureWithTexCoords(new Rect(0, (layerStartSize+progressionLayerSizes[i]-1)*itemFix, main.width, 1+itemFix), progressionLayers[layerIndex], new Rect(0, 0, (main.width/itemFix),1));
						
						layerIndex = i*2-1;
						if((i*2-1) > (progressionLayers.Length-1))
							layerIndex = progressionLayers.Length-1;
						
						// For example, with layerStartSize 3 and progressionLayerSizes[1] = 3,
						// texture 1 covers rows 3 to 4 and texture 2 covers row 5.
						GUI.DrawTextureWithTexCoords(new Rect(0, layerStartSize*itemFix, main.width,1+(progressionLayerSizes[i]-1)*itemFix), progressionLayers[layerIndex], new Rect(0, 0, (main.width/itemFix),(progressionLayerSizes[i]-1)*itemFix/itemFix));
					}
					else
					{
						//big first layer without arrows and full size
						GUI.DrawTextureWithTexCoords(new Rect(0, 0, main.width, 1+itemFix), progressionStartLayer, new Rect(0, 0, (main.width/itemFix),1));
						// The first chapter draws the start layer in row 0 and layer 0 in row 1.
						// The extra layerStartSize++ accounts for that start row.
						GUI.DrawTextureWithTexCoords(new Rect(0, itemFix, main.width,1+itemFix), progressionLayers[i], new Rect(0, 0, (main.width/itemFix),1));
						layerStartSize++;
					}
					// layerStartSize accumulates rows, so each chapter starts where the previous
					// one ended.
					layerStartSize+=progressionLayerSizes[i];
				}
				
				
				//first draw busmaps
				Rect tempRect1f = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2-screenWidth/2, StaticController.Unscale(StaticController.ScreenHeight())/2-screenHeight/2, screenWidth, chartHeight);
				// The group is centred horizontally on the 1024-wide layout, at x = screen width/2
				// - 512, so item positions are relative to it.
				GUI.BeginGroup(tempRect1f);
				// Items are drawn in three separate passes: backgrounds, then lines, then icons.
				// This layers icons above lines and lines above backgrounds across all items.
				// Backgrounds are drawn only for items that have m_tex.
				for(i = 0; i < progressionItems.Count; i++)
				{
					if(progressionItems[i].m_tex)
						progressionItems[i].DrawBackgrounds(new Vector2(screenWidth, screenHeight));
				}
				for(i = 0; i < progressionItems.Count; i++)
				{
					bool currentLevelShown = false;
					progressionItems[i].DrawLines(new Vector2(screenWidth, screenHeight), currentLevelShown, progressionScroll.m_position, new Vector2(tempRect1f.x, tempRect1f.y));
				}
				for(i = 0; i < progressionItems.Count; i++)
				{
					progressionItems[i].DrawIcons(new Vector2(screenWidth, screenHeight), progressionScroll.m_position);
				}
				
				// The marker travels from the previous item to the current one. A previous row of
				// 0 or less is clamped to 0.5 so the marker stays inside the chart.
				Vector2 preMovePos = prevProgItem.m_pos;
				if(prevProgItem.m_pos.y <= 0)
					preMovePos = new Vector2(prevProgItem.m_pos.x, 0.5f);
				
				Vector2 curMovePos = currentProgItem.m_pos;
				
				Rect rMark = new Rect();
				// progressionHamsterMoving counts down by frame time, and the lerp factor is
				// moving/1.5. At 0.75 the marker is halfway, and near 1.5 it is at the previous
				// item.
				if(progressionHamsterMoving > 0.05f)
				{
					progressionHamsterMoving -= Time.deltaTime;
					Vector2 tempVec2 = Vector2.Lerp(curMovePos, preMovePos, (progressionHamsterMoving/1.5f));
					// The marker is 96 square, shifted 96 left and 48 up from the item's scaled
					// position.
					rMark = new Rect(tempVec2.x*itemFix-48-48, tempVec2.y*itemFix-48, 96, 96);
				}
				else if(progressionHamsterMoving > 0)
					rMark = new Rect(curMovePos.x*itemFix-48-48, curMovePos.y*itemFix-64, 96, 96);
				else
					rMark = new Rect(preMovePos.x*itemFix-48-48, preMovePos.y*itemFix-48, 96, 96);
				
				float addScalex = 0;
				float addScaley = 0;
				// Once the marker has arrived and level is not 0, it hops vertically by 0 to 12.
				// Otherwise it pulses in size by 0 to 6.
				if(level != 0 && progressionHamsterMoving <= 0.05f)
					addScaley = Mathf.PingPong(Time.time*36, 12);
				else
					addScalex = Mathf.PingPong(Time.time*12, 6);
				
				// addScalex grows the rect evenly around its centre. addScaley lifts it and trims
				// half as much from its height.
				GUI.DrawTexture(new Rect(rMark.xMin-addScalex/2, rMark.yMin-addScalex/2-addScaley, rMark.width+addScalex, rMark.height+addScalex- addScaley/2), hamsterMarker, ScaleMode.StretchToFill, true);
				
				GUI.EndGroup();
				
				GUI.EndScrollView();
				
				// The home, shop and intro buttons appear only when the map was not entered from
				// itself.
				if(previousGUIState != DigGUIState.Progression)
				{
					backButtonRect = new Rect(12, 12, 64, 64);
					
					// Modify rect if iPhone
					if (StaticController.iPhoneCheck)
						backButtonRect = StaticController.RescaleButton(backButtonRect, AnchorPoint.TopLeft);
					
					if(GUI.Button(backButtonRect, string.Empty, obranorGuiSkin.GetStyle("updatedYellowButtonSlice")))
					{
						SwitchMenu(DigGUIState.Menu);
						PlayRegularAudio("PressButtonMenu", false, 1.0f);
					}
					
					backButtonRect = StaticController.ScaleRect(backButtonRect, -8);
					backButtonRect.y = backButtonRect.y - 4;
					GUI.DrawTexture(backButtonRect, SymbolAssets.SymbolHome());
					
					Rect shopRect;
					shopRect =  new Rect(StaticController.Unscale(StaticController.ScreenWidth())-108, StaticController.Unscale(StaticController.ScreenHeight())-108, 96, 96);
					// The shop button's rect is kept in shopButtonRect before the button is drawn.
					shopButtonRect = shopRect;
					if(GUI.Button(shopRect, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice")))
					{
						SwitchMenu(DigGUIState.Shop);
						PlayRegularAudio("PressButtonMenu", false, 1.0f);
					}
					shopRect =  StaticController.ScaleRect((new Rect(StaticController.Unscale(StaticController.ScreenWidth())-108, StaticController.Unscale(StaticController.ScreenHeight())-108, 96, 96)), -8);
					shopRect.y = shopRect.y - 4;
					GUI.DrawTexture(shopRect, SymbolAssets.SymbolDigShop());
					
					if(GUI.Button(new Rect(StaticController.Unscale(StaticController.ScreenWidth())-96, 0, 96, 96), string.Empty, GUI.skin.GetStyle("ButtonIntro")))
					{
						SwitchMenu(DigGUIState.Cinematic);
						// The intro is started by name with false as its argument, after switching
						// to Cinematic.
						StartCoroutine("Intro", false);
						PlayRegularAudio("PressButtonMenu", false, 1.0f);
					}
				}
				break;
			}
			case DigGUIState.Practice:
			{
				// The minus and plus buttons sit 140 either side of the centre at 30% of the
				// height, flanking the difficulty header.
				Rect numberLeftRect = new Rect (StaticController.Unscale(StaticController.ScreenWidth())*0.5f-72-140, StaticController.Unscale(StaticController.ScreenHeight())*0.3f, 72, 72);
				Rect numberRightRect = new Rect (StaticController.Unscale(StaticController.ScreenWidth())*0.5f+140, StaticController.Unscale(StaticController.ScreenHeight())*0.3f, 72, 72);
				Rect numberHeaderRect = new Rect (StaticController.Unscale(StaticController.ScreenWidth())*0.5f-64, StaticController.Unscale(StaticController.ScreenHeight())*0.3f+12, 128, 32);
				Rect practiceDescriptor = new Rect (StaticController.Unscale(StaticController.ScreenWidth())*0.5f-64-148, StaticController.Unscale(StaticController.ScreenHeight())*0.4f, 414, 256);
				Rect practiceStartRect = new Rect (StaticController.Unscale(StaticController.ScreenWidth())*0.5f-64, practiceDescriptor.yMax+16, 128, 72);
				Rect backButtonRect = new Rect(12, 12, 64, 64);
				
				GUI.BeginGroup(new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth()), StaticController.Unscale(StaticController.ScreenHeight())));
				
				GUI.DrawTextureWithTexCoords(new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth()),StaticController.Unscale(StaticController.ScreenHeight())), BGTex[6], new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth())/64,StaticController.Unscale(StaticController.ScreenHeight())/64));
				
				GUI.Label(new Rect(StaticController.Unscale(StaticController.ScreenWidth())*0.3f, 32, StaticController.Unscale(StaticController.ScreenWidth())*0.4f, 32), textManager.GetText("DIG_PRACTICE_HEADER"), GUI.skin.GetStyle("PracticeHeader") );
				
				// This is a one-column grid of "X" and "/". Index 0 selects multiplication, and
				// the mode is recomputed from it on every call.
				practiceCategoryInt = GUI.SelectionGrid(new Rect( 20, StaticController.Unscale(StaticController.ScreenHeight())*0.5f-96, 192, 192 ), practiceCategoryInt, new string[]{"X", "/"}, 1, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice"));

				digCountMode = (practiceCategoryInt == 0)?DigCountMode.Multi:DigCountMode.Divi;

				// The category text key ends in (int)digCountMode + 1.
				GUI.Label(new Rect(StaticController.Unscale(StaticController.ScreenWidth())*0.3f, 96, StaticController.Unscale(StaticController.ScreenWidth())*0.4f, 32), textManager.GetText("DIG_PRACTICE_CATEGORY_"+(((int)digCountMode)+1).ToString()), GUI.skin.GetStyle("PracticeCategory") );
				
				GUI.Label(numberHeaderRect, textManager.GetText("MINIGAME_SETTINGS_DIFFICULTY")+" "+(digPracticeLevel+1).ToString(), GUI.skin.GetStyle("PracticeCategory") );
				
				// The minus button shows only above level 0 and the plus button only below
				// digMaxPracticeLevel - 1, which keeps digPracticeLevel inside that range. It is
				// displayed as level + 1.
				if(digPracticeLevel > 0)
				{
					// Modify numberLeftRect if iPhone
					if (StaticController.iPhoneCheck)
						numberLeftRect = StaticController.RescaleButton(numberLeftRect, AnchorPoint.CenterCenter);
					
					if(GUI.Button(numberLeftRect, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice")))
					{
						digPracticeLevel--;
						PlayRegularAudio("PressButtonMenu", false, 1.0f);
					}
					numberLeftRect = StaticController.ScaleRect(numberLeftRect, -12);
					numberLeftRect.y = numberLeftRect.y - 4;
					
					GUI.DrawTexture(numberLeftRect, SymbolAssets.SymbolMinus());
				}
				if(digPracticeLevel < digMaxPracticeLevel - 1)
				{
					// Modify numberRightRect if iPhone
					if (StaticController.iPhoneCheck)
						numberRightRect = StaticController.RescaleButton(numberRightRect, AnchorPoint.CenterCenter);
					
					if(GUI.Button(numberRightRect, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice")))
					{
						digPracticeLevel++;
						PlayRegularAudio("PressButtonMenu", false, 1.0f);
					}
					numberRightRect = StaticController.ScaleRect(numberRightRect, -12);
					numberRightRect.y = numberRightRect.y - 4;
					
					GUI.DrawTexture(numberRightRect, SymbolAssets.SymbolPlus());
				}
				// The key combines the mode and level + 1. For example, multiplication at
				// digPracticeLevel 2 reads DIG_PRACTICE_MULTI_3.
				GUI.Label(practiceDescriptor, textManager.GetText(((digCountMode != DigCountMode.Multi)?"DIG_PRACTICE_DIVI_":"DIG_PRACTICE_MULTI_")+(digPracticeLevel+1).ToString()), obranorGuiSkin.GetStyle("mediumWhiteTextLabel") );
				
				// Modify practiceStartRect if iPhone
				if (StaticController.iPhoneCheck)
					practiceStartRect = StaticController.RescaleButton(practiceStartRect, AnchorPoint.CenterCenter);
				
				

				if(GUI.Button(practiceStartRect, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice")))
				{
					// The practice run gets a single number taken from the mode's per-level table
					// at digPracticeLevel.
					practiceNumber = new int[1];
					practiceNumber[0] = ((digCountMode != DigCountMode.Multi)?practiceNumberDivi[digPracticeLevel]:practiceNumberMulti[digPracticeLevel]);
					
					
					// Practice always starts from level 0 on grass, and logs the start before
					// switching to Game.
					gameMode = DigGameMode.Practice;
					level = 0;
					startLevel = 0;
					digMaterial = DigMaterial.Grass;
					StaticController.instance.LogGAEvent("StartMinigame", StaticController.instance.GetLoggedInUserType().ToString());
					SwitchMenu(DigGUIState.Game);
					AudioClip tempMusic1 = null;
					AudioClip tempMusic2 = null;
					// TryGetValue leaves a clip null when its key is missing, and both clips are
					// passed to the music script.
					soundDictionary.TryGetValue("BG1", out tempMusic1);
					soundDictionary.TryGetValue("BG2", out tempMusic2);
					StartCoroutine(musicScript.Play(new AudioClip[]{tempMusic1, tempMusic2}, true, true));
					PlayRegularAudio("PressButtonMenu", false, 1.0f);
				}
					practiceStartRect = StaticController.ScaleStandardWideButton( practiceStartRect); 
					GUI.DrawTexture(practiceStartRect, SymbolAssets.SymbolThumbUp());
					
					// Modify backButtonRect if iPhone
					if (StaticController.iPhoneCheck)
						backButtonRect = StaticController.RescaleButton(backButtonRect, AnchorPoint.TopLeft);
					
					if(GUI.Button(backButtonRect, string.Empty, obranorGuiSkin.GetStyle("updatedYellowButtonSlice")))
					{
						// Going back restores normal mode and the division count mode before
						// returning to the menu.
						gameMode = DigGameMode.Normal;
						digCountMode = DigCountMode.Divi;
						SwitchMenu(DigGUIState.Menu);
						PlayRegularAudio("PressButtonMenu", false, 1.0f);
					}
					backButtonRect = StaticController.ScaleRect(backButtonRect, -8);
					backButtonRect.y = backButtonRect.y - 4;
					GUI.DrawTexture(backButtonRect, SymbolAssets.SymbolHome());
					
					// This closes the full-screen group opened at the start of the Practice case.
					GUI.EndGroup();
				break;
			}
			case DigGUIState.Cinematic:
			{
					Rect xRect1 = new Rect(StaticController.Unscale(StaticController.ScreenWidth())-64, 0, 64, 64);
					
					// Modify xRect1 if iPhone
					if (StaticController.iPhoneCheck)
						xRect1 = StaticController.RescaleButton(xRect1, AnchorPoint.TopRight);
						
					// Skipping is ignored while guiAlphaStart is set. Otherwise it stops
					// cinematicPlaying and starts the coroutine named "End" plus it.
					if(GUI.Button(xRect1, "X", obranorGuiSkin.GetStyle("updatedRedButtonRound")) && !guiAlphaStart)
					{
						PlayRegularAudio("PressButtonMenu", false, 1.0f);
						StopCoroutine(cinematicPlaying);
						StartCoroutine(("End"+cinematicPlaying));
					}
					break;
			}
			default:
			{
				break;
			}
        }
		
		// The tutorial is drawn after the state's screen so it appears on top.
		if(StaticController.tutorialStage != TutorialStage.Inactive)
			DoTutorialStage(StaticController.tutorialStage);
	
		// The letterbox bars are drawn last so they cover everything outside the virtual area.
		StaticController.DrawLetterBoxRects();
    }
}
