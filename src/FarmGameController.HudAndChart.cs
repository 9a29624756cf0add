/*
 * Draws the farm minigame's immediate-mode HUD and progression chart, and turns presses into clock
 * editing, audio replay or food pickup. DrawGUI draws the top progress bar with life marks, either
 * a practice score or lit and unlit feeding segments, a bobbing help arrow, and the small clock;
 * DrawSmallClock renders that clock as analogue hands or a zero-padded digital readout. SetupGUI
 * opens full-screen windows whose callbacks, such as DoProgressionChart, draw inside them.
 * DoProgressionChart reveals one week of quests per tier, and SwitchProgTier pages tiers and swaps
 * the message board material. All of these read shared state such as gameState, zoomLevel,
 * showGUI, editingClock and progTier.
 */
using UnityEngine;
using System;

public partial class FarmGameController : MonoBehaviour
{
	public virtual void  DrawGUI (){
		
		// Rects are refreshed before any drawing so that the HUD and the hit tests in Inputs use
		// current positions.
		SetGuiRects();

		// The bar is anchored to the right edge in unscaled GUI units; for example, dw = 1024 puts
		// its left edge at x = 514.
		float dw = StaticController.Unscale(StaticController.ScreenWidth());
		int x;
		Rect helpRect = new Rect();
		
		if (zoomLevel == 1 && !editingClock)
		{
			if (showGUI && !strippedGUI)
			{
				Rect progressBarRect = new Rect(dw - 510 , 0, 510, 93);
				GUI.DrawTexture(progressBarRect, progressBar, ScaleMode.StretchToFill);
				float xwidth = minigameXlife.width;
				float xheight = minigameXlife.height;
			
				// With 0 mistakes both marks show, with 1 only the lower mark at y = 39 remains,
				// and with 2 or more none show; each is drawn at half texture size.
				if (mistakes < 1)
				{
					Rect xlifeRect1 = new Rect(dw - 36 , 3, xwidth/2, xheight/2);
					GUI.DrawTexture(xlifeRect1, minigameXlife, ScaleMode.ScaleToFit, true);
				}
				if (mistakes < 2)
				{	
					Rect xlifeRect2 = new Rect(dw - 36 , 39, xwidth/2, xheight/2);
					GUI.DrawTexture(xlifeRect2, minigameXlife, ScaleMode.ScaleToFit, true);
				}
				if (practicing)
				{
					// The practice count is drawn one digit at a time, 48 units apart, starting
					// 112 units in from the bar's left edge; each digit value indexes
					// scoreNumbersBlue.
					int numlength = GetScoreLength(practiceCounter);
					for (x = 0; x<numlength; x++)
					{
						Rect scoreNumberRect = new Rect(dw - 510 + 112 + 48 * x, 8, 64, 64);
						int currentnum = GetScoreNumber(practiceCounter, x);
						GUI.Label(scoreNumberRect, scoreNumbersBlue[currentnum]);
					}
				}
				else
				{
					int feedingTimes = feeding_times;
					float xoffset = dw - 403;
					// The 343-unit track is split evenly; 7 feedings give 49-unit segments drawn
					// 45 wide with a 2-unit inset per side. xSpotsOnBar stores each segment's
					// top-left and needs at least feeding_times entries.
					float segmentwidth = 343f / feedingTimes;
					for (x = 0; x < feedingTimes; x++)
					{
						xSpotsOnBar[x] = new Vector2(xoffset + x * segmentwidth + 2, 8);
						Rect unlitBarRect = new Rect(xoffset + x * segmentwidth + 2, 8, segmentwidth - 4, taskUnlit.height / 2);
						GUI.DrawTexture(unlitBarRect, taskUnlit, ScaleMode.StretchToFill);
					}
					// Lit segments are drawn over the unlit ones, one per correct answer, from the
					// left.
					for (x = 0; x < correctAnswers; x++)
					{
						Rect barRect = new Rect(xoffset + x * segmentwidth + 2, 8, segmentwidth - 4, taskLit.height/2);
						GUI.DrawTexture(barRect, taskLit, ScaleMode.StretchToFill);
					}
				}
				
				// The arrow points at the small clock in Clock state and at the first food slot in
				// Feed state. It sits 192 units above the left bar and PingPong bobs it down by up
				// to 64 units.
				if(showHelp)
				if (gameState == FarmGameState.Clock || gameState == FarmGameState.Feed)
				{
					float helpX;
					if (gameState == FarmGameState.Clock)
						helpX = 96;
					else helpX = foodRect[0].x;
					helpRect = new Rect(helpX, guiBarRectLeft.yMin - 192, 64, 128);
					Rect r = helpRect;
					r.y = helpRect.y + Mathf.PingPong(Time.time*75, 64);
					GUI.DrawTexture(r, guiHelpArrow, ScaleMode.StretchToFill);
				}
			}
			
			// The small clock is drawn even when strippedGUI hides the progress bar.
			if (gameState == FarmGameState.Clock && !editingClock &&showGUI)
			DrawSmallClock();
		}
		
		
		// The zen indicator is outside the zoom check, so it shows at any zoom level while the GUI
		// is visible and not stripped.
		if (!strippedGUI)
		if (showGUI)
		DrawZenIndicator();
		
	}
	
	public virtual void  DrawSmallClock (){
		GUI.DrawTexture(guiBarRectLeft, guiBarLeft, ScaleMode.StretchToFill);
		// The face is picked by the current activity's clock mode. Index 0 is the night face, used
		// before 06:00 or from 21:00 on; index 1 is the day face.
		switch(bigClockMode[currentActivity])
		{
		case ClockType.AnalogueToAnalogue:
		case ClockType.DigitalToAnalogue:
		case ClockType.TextToAnalogue:
		case ClockType.FollowupToAnalogue:
			// The clock is dimmed to grey while it is being edited.
			if (editingClock)
				GUI.color = new Color32(75, 75, 75, 255);
			Rect clockRect = clockRectAnalogue;
			GUI.DrawTexture(clockRect, guiClockAnalogue[(current_time_hrs < 6 || current_time_hrs >= 21) ? 0 : 1], ScaleMode.StretchToFill);
			
			// RotateAroundPivot works in screen pixels while the rects are in 768-high GUI units,
			// so the pivot is scaled by height / 768 and shifted down by the letterbox difference.
			float multiplier = StaticController.ScreenHeight()/768f;
			Vector2 clockcenter = clockRectAnalogue.center;
			float clockWidth = clockRectAnalogue.width/4;
					
			// The hour hand turns 30 degrees per hour plus half a degree per minute, with integer
			// division. The minute hand turns 6 degrees per minute, and the -90 turns hands drawn
			// pointing right to start at 12. At 3:30 this gives rot = 90 + 15 - 90 = 15 and rot2 =
			// 180 - 90 = 90, which points down.
			int rot = current_time_hrs * 30 + current_time_mins / 2 - 90;
			int rot2 = current_time_mins * 6 - 90;
			GUI.color = Color.white;
			
			// Each rotation is undone with its negative before the next, so the minute turn does
			// not add into the hour hand's matrix. Both hands run from the centre to the right and
			// are 16 units high, centred vertically.
			GUIUtility.RotateAroundPivot(rot2, new Vector2(clockcenter.x * multiplier, clockcenter.y * multiplier + StaticController.LetterBoxHeightDiff()));
			GUI.DrawTexture(new Rect(clockcenter.x , clockcenter.y -8, clockWidth, 16), guiClockMinuter, ScaleMode.StretchToFill, true);
			GUIUtility.RotateAroundPivot(-rot2, new Vector2(clockcenter.x * multiplier, clockcenter.y * multiplier + StaticController.LetterBoxHeightDiff()));
			GUIUtility.RotateAroundPivot(rot, new Vector2(clockcenter.x *multiplier, clockcenter.y *multiplier + StaticController.LetterBoxHeightDiff()));
			GUI.DrawTexture(new Rect(clockcenter.x , clockcenter.y -8, clockWidth*0.75f, 16), guiClockHours, ScaleMode.StretchToFill, true);
			GUIUtility.RotateAroundPivot(-rot, new Vector2(clockcenter.x*multiplier, clockcenter.y * multiplier + StaticController.LetterBoxHeightDiff()));
			
			break;
			
		case ClockType.AnalogueToDigital:
		case ClockType.TextToDigital:
		case ClockType.FollowupToDigital:
		case ClockType.DigitalToDigital:
			if (editingClock)
				GUI.color = new Color32(75, 75, 75, 255);
			Rect clockRect5 = clockRectAnalogue;
			GUI.DrawTexture(clockRect5, guiClockDigital[(current_time_hrs < 6 || current_time_hrs >= 21) ? 0 : 1], ScaleMode.StretchToFill);
			
			string s = null;
			// Minutes wrap into 0-59. Only "eng" uses a 12-hour display, where hours 0 and 12 show
			// as 12; for example, 13:05 becomes "01:05". Other languages show current_time_hrs as
			// is.
			int display_mins = (int)Mathf.Repeat(current_time_mins, 60);
			int display_hrs = current_time_hrs;
			if (StaticController.instance.language == "eng")
			{
				display_hrs = (int)Mathf.Repeat(current_time_hrs, 12);
				if (display_hrs == 0)
					display_hrs = 12;
			}
			// Values under 10 get a leading zero, giving an hh:mm string.
			s = (display_hrs >= 10) ? display_hrs.ToString() : "0" + display_hrs;
			s += ":";
			s += (display_mins >= 10) ? display_mins.ToString() : "0" + display_mins;
			
			GUI.color = Color.white;
			// The label box is centred on the clock, 60% of its width wide and 40% high; the
			// stripped GUI uses the medium text style.
			if (strippedGUI)
				GUI.Label(new Rect(clockRectAnalogue.center.x - clockRectAnalogue.width * 0.3f, clockRectAnalogue.center.y - clockRectAnalogue.width * 0.2f, clockRectAnalogue.width * 0.6f, clockRectAnalogue.width * 0.4f), s, GUI.skin.GetStyle("mediumZenTextLabel"));
			else
			GUI.Label(new Rect(clockRectAnalogue.center.x - clockRectAnalogue.width * 0.3f, clockRectAnalogue.center.y - clockRectAnalogue.width * 0.2f, clockRectAnalogue.width * 0.6f, clockRectAnalogue.width * 0.4f), s, GUI.skin.GetStyle("largeZenTextLabel"));
			
			// The roller overlay is drawn after the text, so it covers the digits and is dimmed
			// the same way while editing.
			if (editingClock)
				GUI.color = new Color32(75, 75, 75, 255);
			Rect clockRect7 = new Rect(clockRectAnalogue.x, clockRectAnalogue.y, clockRectAnalogue.width, clockRectAnalogue.height);
			GUI.DrawTexture(clockRect7, digitalRoller[(current_time_hrs < 6 || current_time_hrs >= 21) ? 0 : 1], ScaleMode.StretchToFill, true);
			break;
		
		}
		
		// The tint is reset so that later GUI drawing is not left grey.
		GUI.color = Color.white;
	}
	
	public virtual void  Inputs (){
		// Nothing happens unless there is a press this frame.
		if (myInput.GetPressed())
		{
				if (zoomLevel == 1 && showGUI)
				{
					// GUI rects are rescaled to screen coordinates before testing them against the
					// input position. Pressing the left bar in Clock state starts editing the
					// clock and blocks other interaction.
					if (StaticController.Rescale(guiBarRectLeft).Contains(myInput.GetPosition()) && gameState == FarmGameState.Clock && !editingClock)
					{
						StartCoroutine(ToggleClock(true));
						canInteract = false;
						// The tilt counts minute-hand degrees: 360 per hour and 6 per minute,
						// offset by -90 as in the drawing. For startTime 8 with 30 minutes passed,
						// this is 2880 + 180 - 90 = 2970.
						editClockTilt = startTime*360 + cameraScript.GetPassedMinutes()*6 - 90;
						clockEditStart = editClockTilt;
						
						// Adding the 90 back recovers the total: 3060 / 360 floors to hour 8, and
						// 3060 % 360 = 180 degrees, which is 30 minutes, or five-minute step 6.
						float digital_h = Mathf.Floor((editClockTilt+90)/360);
						int digital_m = Mathf.RoundToInt((editClockTilt+90)%360/6/5);
						Vector2 checkpointSize = new Vector2(140,80);
						
						// Each scroll row is 80 units. The minute scroll adds 12 rows to the step,
						// so step 6 gives 480 + 960 = 1440, and hour 8 gives 640.
						timeScroll.m_position.y = digital_m * checkpointSize.y + checkpointSize.y * 12;
						hTimeScroll.m_position.y = digital_h * checkpointSize.y;
						digitalStartH = (int)digital_h;
						digitalStartM = digital_m;
						
						if (StaticController.tutorialStage == TutorialStage.MoveTo && !practicing)
							NextTutorialStage(StaticController.tutorialStage + 1, true);
					}
					// Tapping the schedule replays the target time for this activity: follow-up
					// modes use AudioFollowupString and all others use AudioClockString.
					if (StaticController.Rescale(scheduleRect).Contains(myInput.GetPosition()) )
					if(gameState == FarmGameState.Clock)
					{
						if (bigClockMode[currentActivity] == ClockType.FollowupToAnalogue || bigClockMode[currentActivity] == ClockType.FollowupToDigital)
								StartCoroutine(AudioFollowupString((int)time_keeper[currentActivity].x, (int)time_keeper[currentActivity].y));
						else
							StartCoroutine(AudioClockString((int)time_keeper[currentActivity].x, (int)time_keeper[currentActivity].y,true));
					}
					
				}
				
				// Food can only be picked up once the camera is in position. foodRect and
				// foodStack are indexed per animal, so they need as many entries as m_animal_list.
				if(cameraScript.InPosition() && !editingClock && showGUI)
				{
					
					for (int i = 0; i < currentPen.m_animal_list.Count; i++)
					{
						Vector3 v = new Vector3();
						if (farmEventType == FarmEventType.Feed)
						{
							if (gameState == FarmGameState.Feed)
							{
								if (StaticController.Rescale(foodRect[i]).Contains(myInput.GetPosition()))
								{
									// Only one item can be held at a time, and only from a
									// non-empty stack. The spawn point starts 60% across the pen
									// and moves 10% of its width per slot, at height 3 on the
									// pen's far z edge.
									if (heldItem == null && foodStack[i] > 0)
									{
										v.x = currentPen.m_startPos.x + currentPen.m_width * 0.6f + i * (currentPen.m_width * 0.1f); 
										v.y = 3;
										v.z = currentPen.m_startPos.z - currentPen.m_height;
										heldItem = currentPen.SpawnFood(v);
										
										// The Food component is looked up by name and told which
										// animal type picked it up before the stack count drops.
										heldItemScript = heldItem.GetComponent("Food") as Food;
										heldItemScript.PickedUp(currentPen.GetAnimalType());
										
										foodStack[i] -=1;
									}
								}
							}
						}
					}
					
				}		
		}
	}
	
	public virtual void  SetupGUI (){
		
		// Each flag opens a full-screen window whose callback draws its contents. The returned
		// rect is stored in StaticController.windows at the window's id.
		if (progressionChart)
		{
			Rect stretchrect = new Rect(0,0, StaticController.Unscale(StaticController.ScreenWidth()), StaticController.Unscale(StaticController.ScreenHeight()));
			stretchrect = GUI.Window((int)Windowtypes.ProgChart, stretchrect, DoProgressionChart, string.Empty, GUI.skin.GetStyle("empty"));
			StaticController.windows[(int)Windowtypes.ProgChart].SetRect(stretchrect);
		}
		
		if (setupGame)
		{
			Rect myRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) * 0.05f, StaticController.Unscale(StaticController.ScreenHeight()) * 0.05f, 
									StaticController.Unscale(StaticController.ScreenWidth()) * 0.9f, StaticController.Unscale(StaticController.ScreenHeight()) * 0.9f);
			myRect = GUI.Window(9, myRect, DoSetupGame, string.Empty, GUI.skin.GetStyle("empty"));
			StaticController.windows[9].SetRect(myRect);
		}
		
		if (practiceMenu)
		{
			Rect myRect = new Rect(0, 0, StaticController.Unscale(StaticController.ScreenWidth()),
									StaticController.Unscale(StaticController.ScreenHeight()));
			myRect = GUI.Window(9, myRect, DoPractice, string.Empty, GUI.skin.GetStyle("empty"));
			StaticController.windows[9].SetRect(myRect);
		}
		
		if (shopping)
		{
			Rect myRect = new Rect(0, 0, StaticController.Unscale(StaticController.ScreenWidth()),
									StaticController.Unscale(StaticController.ScreenHeight()));
			myRect = GUI.Window(10, myRect, DoShop, string.Empty, GUI.skin.GetStyle("empty"));
			StaticController.windows[10].SetRect(myRect);
		}
	}
	
	public virtual void  DoTransitionGUI (int windowID){
		// The window marks itself active in StaticController.windows.
		StaticController.windows[windowID].SetActive();
		
		// The texture coordinates tile shopBkg[0] once per 64 units, so a 1024-wide rect repeats
		// it 16 times across and half the screen height down.
		GUI.DrawTextureWithTexCoords(GUITransitionTopRect, shopBkg[0], 
		new Rect(0, 0,  GUITransitionTopRect.width/64,StaticController.Unscale(StaticController.ScreenHeight()) / 2/ 64 ));
		
		GUI.DrawTextureWithTexCoords(GUITransitionBottomRect, shopBkg[0], 
		new Rect(0, 0,  GUITransitionBottomRect.width/64,StaticController.Unscale(StaticController.ScreenHeight()) / 2 / 64 ));		
		
		// State 1 shows the approval image; state 2 also adds the day-over text 192 units above
		// it.
		if (gunnartApprovesState > 0)
		{
			GUI.DrawTexture(gunnartApprovesRect, guiGunnartApproves, ScaleMode.StretchToFill, true);
			
			if (gunnartApprovesState == 2)
			{
				Rect r = gunnartApprovesRect;
				r.y-= 192;
				GUI.Label(r, textManager.GetText("FARM_DAY_OVER"), GUI.skin.GetStyle("mediumWhiteTextLabel"));
			}
		}
	}
	
	public virtual void  ResetTutorialStage (){
		// Setting the tutorial to Inactive is saved to PlayerPrefs and to GameDataManager, then
		// the music fades back in.
		NextTutorialStage(TutorialStage.Inactive, false);
		PlayerPrefsHandle.SaveFarmData("Tutorial", (int)StaticController.tutorialStage);
		GameDataManager.FarmTutorialUpdate((int)StaticController.tutorialStage);
		StartCoroutine(musicScript.FadeIn());
	}
	
	public virtual void  DoProgressionChart (int windowID){
		int x;
		Rect myRect;
		
		StaticController.windows[windowID].SetActive();
		
		int dw = (int)StaticController.Unscale(StaticController.ScreenWidth());
		int dh = (int)StaticController.Unscale(StaticController.ScreenHeight());
		
		// Cards are 22% of the screen height apart, four per row, so leftstart centres a row on
		// the screen. Each tier covers quests progTier*7 to progTier*7+6, clipped to the list
		// length.
		int squaresize = (int)(dh * 0.22f);
		int verticalOffset = (int)(dh * 0.22f);
		int leftstart = dw/2 - squaresize * 2;
		
		int cutoff = 4;
		int vertoff = (int)(dh * 0.2f);

		
		int line = -1;
		int startDay = progTier * 7;
		float spin = 0;
		
		// notesToShow grows by 5 per second until it reaches the tier's end, so the cards appear
		// one every 0.2 seconds.
		if (Mathf.Floor(notesToShow + startDay) < Mathf.Min(quest_list.Count, progTier * 7 + 7))
		notesToShow+= Time.deltaTime * 5;
		
		for (x = startDay; x < Mathf.Min(quest_list.Count, progTier * 7 + 7); x++)
		{
			// Cards not revealed yet are skipped. Row 0 holds relative cards 0-3 and row 1 holds
			// 4-6; for example, relative card 5 is placed 5 squares right minus 4, which is one
			// square right of leftstart on the second row.
			if (Mathf.Floor(notesToShow+startDay) <= x)
			continue;
			
			//Deal with rows
			line = (x - progTier * 7) % cutoff == 0 ? line + 1 : line;
			
			
			
			
			//Work out position
			myRect = new Rect(leftstart + (x - progTier * 7) * squaresize - line * cutoff * squaresize, vertoff + line * verticalOffset, dh * 0.25f, dh * 0.25f);
			// The big time icon sits in the left half of the card and the small icon right of its
			// centre.
			Rect clockRect = new Rect(myRect.xMin + myRect.width * 0.1f, myRect.center.y - myRect.width * 0.1f, 
										myRect.width*0.5f, myRect.width*0.5f);
			
			Rect clockRect2 = new Rect (myRect.center.x - myRect.width * 0.1f, myRect.yMin + myRect.height * 0.25f,
										myRect.width * 0.4f, myRect.width * 0.4f);
			// A card is clicked on left-button MouseUp. Once prevClickCheck is set, further clicks
			// here are ignored while it stays true, and only unlocked quests (m_unlocked > 0)
			// become the current day.
			if (myRect.Contains(Event.current.mousePosition) && Event.current.button == 0 && Event.current.type == EventType.MouseUp)
			{
				
				if (setupGame == false && prevClickCheck == false)
				{
				prevClickCheck = true;
				StartCoroutine(PlayRegularAudio("buttonPress",false));
				if (quest_list[x].m_unlocked > 0)
				{
					SetDayCurrent(x);
					if (StaticController.tutorialStage == TutorialStage.Interact && !practicing)
					NextTutorialStage(StaticController.tutorialStage + 1, true);
					else if (StaticController.tutorialStage == TutorialStage.Quest2 && !practicing)
					ResetTutorialStage();
				}
				}
			}
			
			// Cards swing between -3 and +3 degrees, with the phase shifted by column so
			// neighbouring cards move differently. The offset, 0-8, pulses the size of playable
			// cards.
			spin = -3 + Mathf.PingPong(Time.time * 3 + Mathf.Repeat(x-progTier * 7,4) * 2, 6);
			var offset = Mathf.PingPong(Time.time * 16, 8);
			spin = StaticController.Rescale(spin);
			// m_unlocked 1 draws a pulsing card, 2 draws a swinging card with a stamp and pin, and
			// anything else draws a faded locked card. A clock precision of -1 selects day texture
			// 5; otherwise m_daytime selects it.
			if (quest_list[x].m_unlocked == 1)
			{
				myRect = StaticController.ScaleRect(myRect, (int)offset);
				GUI.DrawTexture(myRect, progChartDay[(quest_list[x].m_clockprecision != -1)
								? (quest_list[x].m_unlocked != 0) ? quest_list[x].m_daytime : 4 
								: 5], ScaleMode.StretchToFill);
				
				GUI.Label(new Rect(myRect.xMin , myRect.yMin + myRect.height * 0.15f, myRect.width, myRect.height * 0.2f), textManager.GetText(quest_list[x].m_name.ToString().ToUpper()), GUI.skin.GetStyle("smallwhiteTextLabel"));
				GUI.DrawTexture(clockRect, progIconTimeBig[quest_list[x].m_clocktype[0]], ScaleMode.StretchToFill);	
				GUI.DrawTexture(clockRect2, progIconTimeSmall[quest_list[x].m_clocktype[0]], ScaleMode.StretchToFill);	
			}
			else if (quest_list[x].m_unlocked == 2)
			{
				// The pivot is the card's top centre, so it swings from the pin. The rotation is
				// undone before the pin is drawn, so the pin stays upright.
				GUIUtility.RotateAroundPivot(spin, new Vector2(StaticController.Rescale(myRect.center.x) , 
								StaticController.Rescale(myRect.yMin) + StaticController.LetterBoxHeightDiff()));
				
				GUI.DrawTexture(myRect, progChartDay[(quest_list[x].m_clockprecision != -1)
								? (quest_list[x].m_unlocked != 0) ? quest_list[x].m_daytime : 4 
								: 5], ScaleMode.StretchToFill);
							
				GUI.Label(new Rect(myRect.xMin , myRect.yMin + myRect.height * 0.15f, myRect.width, myRect.height * 0.2f), textManager.GetText(quest_list[x].m_name.ToString().ToUpper()), GUI.skin.GetStyle("smallwhiteTextLabel"));
				GUI.DrawTexture(clockRect, progIconTimeBig[quest_list[x].m_clocktype[0]], ScaleMode.StretchToFill);	
				GUI.DrawTexture(clockRect2, progIconTimeSmall[quest_list[x].m_clocktype[0]], ScaleMode.StretchToFill);	
				
				Color col = GUI.color;
				col.a = 0.75f;
				GUI.color = col;
				// The stamp is drawn at 75% alpha, 16 units inside the card.
				GUI.DrawTexture(StaticController.ScaleRect(myRect, -16), guiClearStamp, ScaleMode.StretchToFill);
				col = GUI.color;
				col.a = 1;
				GUI.color = col;
				GUIUtility.RotateAroundPivot(-spin, new Vector2(StaticController.Rescale(myRect.center.x) , 
								StaticController.Rescale(myRect.yMin) + StaticController.LetterBoxHeightDiff()));
				
				// The pin image cycles by card index plus tier, wrapped to the length of guiPin.
				GUI.DrawTexture(new Rect(myRect.center.x - 24, myRect.yMin - 12, 48, 48), 
				guiPin[(int)Mathf.Repeat((x + Mathf.Repeat(progTier, guiPin.Length)), guiPin.Length)], ScaleMode.StretchToFill);
			}
			else
			{
				// Locked cards are drawn at about half alpha with day texture 4, and full opacity
				// is restored afterwards.
				GUI.color = new Color32(255, 255,255,125);
				GUI.DrawTexture(myRect, progChartDay[4], ScaleMode.StretchToFill);
				GUI.Label(new Rect(myRect.xMin , myRect.yMin + myRect.height * 0.15f, myRect.width, myRect.height * 0.2f), textManager.GetText(quest_list[x].m_name.ToString().ToUpper()), GUI.skin.GetStyle("smallwhiteTextLabel"));
				
				GUI.DrawTexture(clockRect, progIconTimeBig[quest_list[x].m_clocktype[0]], ScaleMode.StretchToFill);	
				GUI.DrawTexture(clockRect2, progIconTimeSmall[quest_list[x].m_clocktype[0]], ScaleMode.StretchToFill);	
				GUI.color = new Color32(255, 255,255,255);
			}
		}
		
		// The winning image appears only on tier 9 once the last quest has state 2 and the reveal
		// has passed the second-to-last quest.
		if (quest_list[quest_list.Count - 1].m_unlocked == 2 && !(notesToShow + startDay <= quest_list.Count - 2) && progTier == 9)
		{
			myRect = new Rect(dw/2 + 128, dh * 0.2f, 256, 256);
			GUIUtility.RotateAroundPivot(spin, new Vector2(StaticController.Rescale(myRect.center.x) , 
							StaticController.Rescale(myRect.yMin) + StaticController.LetterBoxHeightDiff()));
			GUI.DrawTexture(myRect, gunnartWins, ScaleMode.StretchToFill);
			GUIUtility.RotateAroundPivot(-spin, new Vector2(StaticController.Rescale(myRect.center.x) , 
							StaticController.Rescale(myRect.yMin) + StaticController.LetterBoxHeightDiff()));
			GUI.DrawTexture(new Rect(myRect.center.x - 24, myRect.yMin - 12, 48, 48), 
			guiPin[0], ScaleMode.StretchToFill);
		}
		// The paging buttons sit either side of the screen centre, offset by fractions of the
		// screen height.
		Rect forwardsButtonRect = new Rect(dw/2 + dh * 0.45f, dh*0.4f, 64, 64);
		Rect backwardsButtonRect = new Rect(dw/2 - dh * 0.55f,dh*0.4f, 64,64);
		
		if (!StaticController.instance.liteVersion)
		{
		// In the full version, the paging buttons appear only after every card in the tier is
		// revealed. The obranorGuiSkin is swapped in and restored afterwards.
		if (!(Mathf.Floor(notesToShow + startDay) < Mathf.Min(quest_list.Count, progTier * 7 + 7)))
		{
		GUI.skin = obranorGuiSkin;
		
		// (Count - 1) / 7 is the last tier index; for example, 70 quests give tier 9, so forward
		// is offered only below it.
		if (progTier < (quest_list.Count - 1)/7)
		{
			if (StaticController.iPhoneCheck)
			forwardsButtonRect = StaticController.RescaleButton(forwardsButtonRect, AnchorPoint.CenterCenter);
			if (GUI.Button(forwardsButtonRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice"))) SwitchProgTier(1);
			forwardsButtonRect = StaticController.ScaleRect(forwardsButtonRect, -8);
			GUI.DrawTexture(forwardsButtonRect, SymbolAssets.SymbolDirRight(), ScaleMode.StretchToFill);
		}
		
		if (progTier > 0)
		{
			if (StaticController.iPhoneCheck)
			backwardsButtonRect = StaticController.RescaleButton(backwardsButtonRect, AnchorPoint.CenterCenter);
			if (GUI.Button(backwardsButtonRect, string.Empty, GUI.skin.GetStyle("updatedGreenButtonSharpSlice"))) SwitchProgTier(-1);
				backwardsButtonRect = StaticController.ScaleRect(backwardsButtonRect, -8);
			GUI.DrawTexture(backwardsButtonRect, SymbolAssets.SymbolDirLeft(), ScaleMode.StretchToFill);
		}
		
		GUI.skin = guiSkin;
		}
		}
		else
		{
			// Otherwise a forward button with a lock badge, plus the lock and info box in the
			// lower right, all open the store question.
			if (StaticController.iPhoneCheck)
			forwardsButtonRect = StaticController.RescaleButton(forwardsButtonRect, AnchorPoint.CenterCenter);
			if (GUI.Button(forwardsButtonRect, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice"))) StartCoroutine(StaticController.instance.DisplayStoreQuestionLite());
			forwardsButtonRect = StaticController.ScaleRect(forwardsButtonRect, -8);
			GUI.DrawTexture(forwardsButtonRect, SymbolAssets.SymbolDirRight(), ScaleMode.StretchToFill);
			GUI.DrawTexture(new Rect(forwardsButtonRect.x + 32, forwardsButtonRect.y - 32, forwardsButtonRect.width, forwardsButtonRect.height), progressLockSmall, ScaleMode.StretchToFill);
			Rect textRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - 450, StaticController.Unscale(StaticController.ScreenHeight())- 110, 300, 100);
			Rect lockRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - 150, StaticController.Unscale(StaticController.ScreenHeight())- 140, 140, 140);
			GUI.Label(textRect, string.Empty, obranorGuiSkin.GetStyle("smallBlueBoxSlice"));
			GUI.color = new Color32(252,149,48,255);
			GUI.Label(textRect, textManager.GetText("LITE_VERSION_INFO"), GUI.skin.GetStyle("smallWhiteTextLabel"));
			GUI.color = new Color32(255,255,255,255);
			if (GUI.Button(lockRect, string.Empty, GUI.skin.GetStyle("empty")))StartCoroutine(StaticController.instance.DisplayStoreQuestionLite());
			GUI.DrawTexture(lockRect, progressLock, ScaleMode.StretchToFill);
		}
		
		myRect = new Rect(dw/2 - 256, 32, 512, 64);
		// The week is shown 1-based out of 10.
		GUI.Label(myRect, textManager.GetText("WEEK") + " " + (progTier + 1) + " / 10", GUI.skin.GetStyle("mediumWhiteTextLabel"));
		
		if (!setupGame)
		{
			// The home button appears only when no game setup is open. It returns to the menu,
			// hides the tutorial, and ends the Quest2 tutorial stage.
			Rect exitRect = new Rect(12, 12, 64,64);
			GUI.skin = obranorGuiSkin;
			
			if (StaticController.iPhoneCheck)
			exitRect = StaticController.RescaleButton(exitRect, AnchorPoint.TopLeft);
			if (GUI.Button(exitRect, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice")))
			{
			StartCoroutine(PlayRegularAudio("buttonPress",false));
			mc.InitMenuAnimation();
			mc.DownloadData();
			StartCoroutine(InitMenuCamera(false));
			
			ToggleTutorialDisplay(false);
			if (StaticController.tutorialStage == TutorialStage.Quest2 && !practicing) ResetTutorialStage();
			}
			GUI.skin = guiSkin;
			exitRect = StaticController.ScaleRect(exitRect, -8);
			exitRect.y -= 4;
			GUI.DrawTexture(exitRect, SymbolAssets.SymbolHome(), ScaleMode.StretchToFill);
		}
	}
	
	public virtual void  SwitchProgTier (int amount){
		StartCoroutine(PlayRegularAudio("buttonPress", false));
		// progTier is not clamped here; the chart only offers forward and back buttons within
		// range. boardMaterial needs an entry for each tier.
		progTier += amount;
		Renderer re = GameObject.Find("messageboard").GetComponent(typeof(Renderer)) as Renderer;
		// Renderer.materials returns an array, so the edited array must be assigned back for the
		// new second material to take effect.
		Material[] m = re.materials;
		m[1] = boardMaterial[progTier];
		re.materials = m;
	}
}
