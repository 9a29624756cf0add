/*
 * Draws and drives the farm game's clock-setting screen with immediate-mode GUI. The player sets a
 * time either by dragging a minute hand on an analogue dial or by scrolling hour and minute
 * columns on a digital face, then confirms. Confirming turns the entry into minutes of the day and
 * compares it with the target from time_keeper. A match runs the reward path (coins, tutorial
 * advance, schedule animation); a miss runs the mistake path, which restarts the game once more
 * than two mistakes have been counted. ToggleClock and TogglePracticeClock open and close the
 * screen through cSize, and ClockEdit draws and updates the sun/moon and AM/PM icons only while
 * cSize is 0. ChangeDayIcon and ChangeEnglishIcon are always stopped by name before they are
 * started again, so at most one of each slides the icon positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

public partial class FarmGameController : MonoBehaviour {
	
	/// <summary>
	/// Called once per GUI event, so it both draws and handles input; editClockTilt, holdingPointer
	/// and the scroll positions carry the player's entry from one call to the next.
	/// </summary>
	public virtual void ClockEdit () {
		Vector2 clockCheckpointSize = Vector2.zero;
		// Layout rects are built in these unscaled units, while the rotation pivots below are
		// passed through Rescale to match.
		int scrW = (int)StaticController.Unscale(StaticController.ScreenWidth ());
		int scrH = (int)StaticController.Unscale(StaticController.ScreenHeight ());

		// The clock type for the current activity picks the analogue or the digital branch, both
		// here and when the entry is read on confirm.
		ClockType mode = bigClockMode[currentActivity];

		// The texture repeats once per 256 units; with integer division, a 1024-wide screen gives
		// 4 repeats and anything narrower than 256 gives 0.
		if (StaticController.instance.deviceQuality == DeviceQuality.LowEnd) GUI.DrawTextureWithTexCoords (new Rect (0, 0, scrW, scrH), 
			practiceBGTex, new Rect (0, 0, scrW/256, scrH/256));

		DrawSmallClock();

		// Day and night symbols
		float r;
		Rect iPosition = new Rect ();
		// Icons are handled only when the clock is fully open. r sways between -6 and +6 degrees:
		// PingPong returns 0..12, minus 6.
		if (cSize==0) {
			r = - 6 + Mathf.PingPong(Time.time * 8,12);
			r = StaticController.Rescale(r);

			// moonPos runs from 16 (shown) to 128 (hidden) as ChangeDayIcon animates it; a larger
			// value moves the icon down and right and passes a larger negative amount to
			// ScaleRect, the same way cSize is passed for the dial.
			iPosition = new Rect(scrW / 2 -192-128 + moonPos*.5f,moonPos,192,192);
			iPosition = StaticController.ScaleRect(iPosition,(int)-(moonPos*.5f));
			
			// The GUI matrix is rotated around the icon centre, the icon is drawn, and the
			// rotation is undone with -r; without the undo, every later draw in this pass would
			// inherit the tilt.
			GUIUtility.RotateAroundPivot (r, new Vector2(StaticController.Rescale(iPosition.center.x),StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff() ));
			GUI.DrawTexture (iPosition, guiMoon);
			GUIUtility.RotateAroundPivot (-r, new Vector2(StaticController.Rescale(iPosition.center.x),StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff() ));
			
			// The sun is mirrored on the right of centre and driven by sunPos in the same 16..128
			// range.
			iPosition = new Rect(scrW / 2 +128 - sunPos*.5f,sunPos,192,192);
			iPosition = StaticController.ScaleRect(iPosition,(int)-(sunPos*.5f));
			
			GUIUtility.RotateAroundPivot (r, new Vector2(StaticController.Rescale(iPosition.center.x),StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff() ));
			GUI.DrawTexture (iPosition, guiSun);
			GUIUtility.RotateAroundPivot (-r, new Vector2(StaticController.Rescale(iPosition.center.x),StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff() ));
			
			// PM/AM icons
			if (StaticController.instance.language == "eng") {
				// PM
				if(clockDisplay==2) iPosition = new Rect(scrW*.25f-192-184 + pmPos *.9f + scrW / 2, 324-pmPos, 192, 192);
				else iPosition = new Rect(scrW*.5f+184-(pmPos *.9f), 324-pmPos, 192, 192);
				
				// The PM icon sways with the same r, and pmPos hides or shows it like the sun and
				// moon; clockDisplay 2 only changes its base x.
				iPosition = StaticController.ScaleRect(iPosition,(int)-(pmPos*.5f));
				
				GUIUtility.RotateAroundPivot (r, new Vector2(StaticController.Rescale(iPosition.center.x),StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff() ));
				GUI.DrawTexture (iPosition, guiPm );
				GUIUtility.RotateAroundPivot (-r, new Vector2(StaticController.Rescale(iPosition.center.x),StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff() ));
				// AM
				if(clockDisplay==2) iPosition = new Rect(scrW*.25f+184-(amPos *.9f), 324-amPos, 192, 192);
				else iPosition = new Rect(scrW*.5f+184-(amPos *.9f), 324-amPos, 192, 192);
				
				// The AM icon uses the same scheme, driven by amPos.
				iPosition = StaticController.ScaleRect(iPosition,(int)-(amPos*.5f));
				
				GUIUtility.RotateAroundPivot (r, new Vector2(StaticController.Rescale(iPosition.center.x),StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff() ));
				GUI.DrawTexture (iPosition, guiAm );
				GUIUtility.RotateAroundPivot (-r, new Vector2(StaticController.Rescale(iPosition.center.x),StaticController.Rescale(iPosition.center.y) + StaticController.LetterBoxHeightDiff() ));
			}
		}

		// Clock rendering
		Rect clockPos = new Rect ();
		// Holds an hour (analogue branch) or minutes of the day (digital branch); it selects the
		// day or night artwork.
		int tCheck = 0;
		switch (mode) {
			case ClockType.AnalogueToAnalogue:
			case ClockType.DigitalToAnalogue:
			case ClockType.TextToAnalogue:
			case ClockType.FollowupToAnalogue:

				// A 512-unit square dial is centred horizontally and raised 128 above the vertical
				// centre, then shrunk by cSize, which is 0 when open and 256 when closed.
				clockPos = new Rect (scrW / 2 - 256, scrH / 2 - 384, 512, 512);
				clockPos = StaticController.ScaleRect (clockPos, (int)-cSize);

				// editClockTilt is the minute-hand angle: 6 degrees per minute and 360 per hour,
				// with a -90 offset. The startTime terms cancel, so the hour is (tilt + 90) / 6 /
				// 60 wrapped to 24. Example: tilt 2970 gives 3060 / 6 = 510 minutes, which is hour
				// 8.
				tCheck = (int)Mathf.Repeat (((startTime * 60) + ((editClockTilt + 90 - (startTime * 360)) / 6)) / 60, 24);

				// Hours before 6 or from 21 on use texture 0; the rest use texture 1.
				GUI.DrawTexture (clockPos, guiClockAnalogue[tCheck<6 || tCheck>=21? 0 : 1]);

				float cval = StaticController.ScreenHeight () / 768f;
				var clockMainPos = clockPos.center; 
				float cw = clockPos.width / 4;
				float ch = 32f;
				Rect cP;

				// The pointerWiggling flag keeps the wiggle coroutine from being started again on
				// every GUI event.
				if (!pointerWiggling) StartCoroutine (ClockPointerWiggle ());
				// Every release snaps the tilt to the nearest multiple of 30 degrees, which is 5
				// minutes. Example: 2963 / 30 = 98.77 rounds to 99, giving 2970. The tutorial
				// advances only if the hand was being held.
				if (myInput.GetReleased ()) {
					if (StaticController.tutorialStage == TutorialStage.ClickToHear && holdingPointer && !practicing)
						NextTutorialStage (StaticController.tutorialStage + 1, true);
					holdingPointer = false;
					float diff = editClockTilt / 30;
					int diff2 = Mathf.RoundToInt (diff) * 30;
					editClockTilt = diff2;
				}
				if (holdingPointer) {
					// The angle from the dial centre to the pointer is in degrees in -180..180,
					// with y growing downward. The tilt changes only on Repaint, once per frame,
					// and is clamped between clockEditStart and 4320 degrees (12 hours) past it.
					float angle = Mathf.Atan2 (Event.current.mousePosition.y - clockMainPos.y, Event.current.mousePosition.x - clockMainPos.x) * 180 / 3.1415927f;
					if (Event.current.type == EventType.Repaint) {
						float mathRest = MoveTowardsAngle (editClockTilt, angle);
						editClockTilt = Mathf.Max (clockEditStart, mathRest);
						clockEditMaxAllowed = clockEditStart + 4320;
						editClockTilt = (clockEditMaxAllowed != -1) ? Mathf.Min (clockEditMaxAllowed, editClockTilt) : editClockTilt;
					}
				}
				// The hour hand turns a twelfth as fast as the minute hand, plus fixed offsets.
				// Example: tilt 2970 gives 247.5 + 7 - 90 = 164.5 degrees.
				float residual = editClockTilt / 12 + 7 - 90;
				

				// Day and night symbols
				if(cSize == 0) {
					// The hour is recomputed because dragging above may have changed the tilt. An
					// icon transition starts only when the hour disagrees with guiDaytime or
					// guiAM, and the coroutines set those flags at once, so the next frame does
					// not restart them.
					tCheck = (int)Mathf.Repeat (((startTime * 60) + ((editClockTilt + 90 - (startTime * 360)) / 6)) / 60, 24);
					
					// Daytime is the half-open range timeMorning <= hour < timeEvening.
					if ( !guiDaytime && tCheck >= timeMorning && tCheck < timeEvening ) {
						StopCoroutine("ChangeDayIcon");
						StartCoroutine("ChangeDayIcon",true);
					}
					else if ( guiDaytime && (tCheck < timeMorning || tCheck >= timeEvening) ) {
						StopCoroutine("ChangeDayIcon");
						StartCoroutine("ChangeDayIcon",false);
					}
					
					if(StaticController.instance.language == "eng" ) {
						// AM is the half-open range timeAM <= hour < timePM.
						if ( !guiAM && tCheck >= timeAM && tCheck < timePM ) {
							StopCoroutine("ChangeEnglishIcon");
							StartCoroutine("ChangeEnglishIcon",true);
						}
						else if (guiAM && (tCheck < timeAM || tCheck >= timePM)) {
							StopCoroutine("ChangeEnglishIcon");
							StartCoroutine("ChangeEnglishIcon",false);
						}
						
					}
				}

				// Clock pointers
				GUIUtility.RotateAroundPivot (editClockTilt, new Vector2 (clockMainPos.x * cval, clockMainPos.y * cval + StaticController.LetterBoxHeightDiff ()));
				// The hand rect starts at the dial centre and extends right, so the rotation about
				// the centre swings it. Holding it draws it larger, which gives feedback.
				cP = new Rect (clockMainPos.x, clockMainPos.y - ch / 2 * pointerMarkerSize, cw * 1.3f * (1 + ((pointerMarkerSize-1)/2)), ch*pointerMarkerSize);
				if (holdingPointer) cP = new Rect (clockMainPos.x, clockMainPos.y - ch, cw * 1.3f + ch * 2, ch*2);
				GUI.DrawTexture (cP, guiClockMinuterBig, ScaleMode.StretchToFill, true);

				// The press test runs before the rotation is undone, so it is made in the hand's
				// rotated frame. It accepts 64 units of slack above and below the thin hand.
				if (myInput.GetDown ()) {
					var bounds = cP;
					bounds.y -= (64);
					bounds.height += (64+64);
					if (bounds.Contains (Event.current.mousePosition)) holdingPointer = true;
				}
				
				// The minute rotation is undone before the hour rotation is applied; the shorter
				// hour hand is drawn, that rotation is undone, and the centre cap goes on last
				// without rotation.
				GUIUtility.RotateAroundPivot (-editClockTilt, new Vector2 (clockMainPos.x * cval, clockMainPos.y * cval + StaticController.LetterBoxHeightDiff ()));
				GUIUtility.RotateAroundPivot (residual, new Vector2 (clockMainPos.x * cval, clockMainPos.y * cval + StaticController.LetterBoxHeightDiff ()));
				GUI.DrawTexture (new Rect (clockMainPos.x, clockMainPos.y - ch/2, cw, ch), guiClockHoursBig, ScaleMode.StretchToFill, true);
				GUIUtility.RotateAroundPivot (-residual, new Vector2 (clockMainPos.x * cval, clockMainPos.y * cval + StaticController.LetterBoxHeightDiff ()));
				GUI.DrawTexture (new Rect (clockMainPos.x - ch/2, clockMainPos.y -ch/2, ch, ch), guiClockMiddle, ScaleMode.StretchToFill, true);
				break;

			case ClockType.AnalogueToDigital:
			case ClockType.TextToDigital:
			case ClockType.DigitalToDigital:
			case ClockType.FollowupToDigital:
			
				clockPos = new Rect (scrW / 2 - 256, scrH / 2 - 384, 512, 512);
				clockPos = StaticController.ScaleRect (clockPos, (int)-cSize);
				
				// In the digital branch this is minutes of the day, tilt / 6 with no +90. The 360
				// and 1260 bounds are 6:00 and 21:00, the same bands as the analogue check.
				tCheck = (int)((startTime*60) + ((editClockTilt - (startTime * 360)) / 6));

				GUI.DrawTexture (clockPos, guiClockDigital[tCheck < 360 || tCheck>= 1260? 0 : 1]);

				// The label area is the middle half of the dial, and a colon is drawn at its
				// centre between the two columns.
				Rect clockLabelPos = new Rect (clockPos.center.x - clockPos.width / 2, clockPos.center.y - (clockPos.height / 4), clockPos.width, clockPos.height / 2);
				GUI.Label (clockLabelPos, ":" , GUI.skin.GetStyle ("largeDigitalClockTextLabel"));

				// The minute column starts at the label centre, to the right of the colon; the
				// extra 20 width is taken off the content width below, presumably to allow for the
				// scrollbar.
				Rect scrolRect = new Rect (clockLabelPos.center.x, 
				                      clockLabelPos.y + (clockLabelPos.height * 0.05f), 
				                      clockLabelPos.width / 4 + 20, 
				                      clockLabelPos.height * 0.9f );

				clockCheckpointSize = new Vector2 (140, 80);
				// Padding at the top and bottom lets the first and last rows be centred. Example:
				// a label height of 256 gives (256 - 80) / 2 = 88.
				int hiddenAmountHeight = (int)((clockLabelPos.height-clockCheckpointSize.y) / 2);

				timeScroll.SetRect (scrolRect);
				timeScroll.SetCheckPoints ((int)clockCheckpointSize.y);
				timeScroll.m_repeating = true;
				// One segment is 12 rows of 80 = 960, and the content holds three copies (2880
				// plus padding) so the repeating scroll can wrap.
				timeScroll.m_segmentSize = (int)(clockCheckpointSize.y * 12);
				int amount = (int)(3 * (clockCheckpointSize.y*12) + (hiddenAmountHeight * 2));
				timeScroll.m_position = GUI.BeginScrollView (scrolRect, timeScroll.m_position, new Rect (0, 0, scrolRect.width - 20, amount));
				int cPass = 0;
				// The labels 00..55 in steps of 5 are written three times: cPass resets at rows 12
				// and 24.
				for (int i = 0; i<3*12; i++) {
					if (i == 12 || i == 24) cPass = 0;
					string digMins = (cPass * 5).ToString ();
					// Single digits get a leading zero, so 5 becomes "05".
					if (digMins.Length < 2) digMins = "0" + (cPass * 5).ToString ();

					string labelStyle = "largeDigitalClockTextLabel";

					GUI.Label (new Rect (0, clockCheckpointSize.y * i + hiddenAmountHeight - 12, clockCheckpointSize.x, clockCheckpointSize.y), digMins, GUI.skin.GetStyle (labelStyle));
					cPass++;
				}
				GUI.EndScrollView ();

				Vector2 secondClockPlace = clockLabelPos.center;
				var clockHourPos = new Rect (secondClockPlace.x - clockLabelPos.width / 4, 
				                             clockLabelPos.y + (clockLabelPos.height * 0.05f),
				                             clockLabelPos.width / 4 + 20, 
				                             clockLabelPos.height * 0.9f );
				
				// The hour column sits just left of the colon, the same size as the minute column.
				hTimeScroll.SetRect (clockHourPos);
				hTimeScroll.SetCheckPoints ((int)clockCheckpointSize.y);

				amount = (int)(3 * (clockCheckpointSize.y*24) + (hiddenAmountHeight * 2));	// Amounts of visual checkpoints for infinite space
				
				// Unlike the minute column, the hour column does not repeat; it is clamped by the
				// checks below.
				hTimeScroll.m_repeating = false;
				hTimeScroll.m_segmentSize = (int)(clockCheckpointSize.y * 24);
				hTimeScroll.m_position = GUI.BeginScrollView (clockHourPos, hTimeScroll.m_position, new Rect (0, 0, clockHourPos.width - 20, amount));
				
				cPass = 0;
				// Swedish shows 00..23 three times. English resets to 1 at rows 13, 25 and so on,
				// and "00" becomes "12", so the rows read 12, 01..12, 01..12. Any other language
				// counts 0..71 without wrapping.
				for (int i = 0; i<3*24; i++) {

					if (StaticController.instance.language == "swe") {
						if (i == (24) || i == (24 * 2)) cPass = 0;
					} else if (StaticController.instance.language == "eng") {
						if (i == 13 || i == 25 || i == 37 || i == 49 || i == 61)
							cPass = 1;
					}

					string digMins = cPass.ToString ();
					if (digMins.Length < 2) digMins = "0" + cPass.ToString ();
					if (StaticController.instance.language == "eng" && digMins == "00") digMins = "12";

					string labelStyle = "largeDigitalClockTextLabel";

					GUI.Label (new Rect (0, clockCheckpointSize.y * i + hiddenAmountHeight -12, clockCheckpointSize.x, clockCheckpointSize.y), digMins, GUI.skin.GetStyle (labelStyle));
					cPass++;
				}
				GUI.EndScrollView ();

				// Create endless scrolling
				if(hTimeScroll.m_position.y < (digitalStartH * clockCheckpointSize.y) - (clockCheckpointSize.y*0.4f)) {
					hTimeScroll.m_position.y = ((digitalStartH) * clockCheckpointSize.y) - (clockCheckpointSize.y*0.4f);
					hTimeScroll.StopScrollVelocity ();
				}
				if(hTimeScroll.m_position.y > ((digitalStartH+11) * clockCheckpointSize.y) + (clockCheckpointSize.y*0.4f)) {
					hTimeScroll.m_position.y = ((digitalStartH+11) * clockCheckpointSize.y) + (clockCheckpointSize.y*0.4f);
					hTimeScroll.StopScrollVelocity ();
				}

				// Stop moving on the clocks and express the time variables
				if(hTimeScroll.GetScrollVelocity()==0 && timeScroll.GetScrollVelocity()==0) {
					// The entry is read only when both columns are still. The hour row wraps to
					// 24, and the minute row skips the first copy (-12) and is capped at 11.
					// Example: 2560 / 80 = 32 gives hour 8, and 1200 / 80 - 12 gives 3; the tilt
					// is 2880 + 90 = 2970, which is 495 minutes, 8:15.
					int h = (int)Mathf.Repeat(hTimeScroll.m_setPosition / clockCheckpointSize.y,24);
					int m = (int)Mathf.Min(11,timeScroll.m_setPosition / clockCheckpointSize.y - 12);
				
					editClockTilt = h * 360 + (m*6)*5;
					
					if ( !guiDaytime && h >= timeMorning && h < timeEvening ) {
						StopCoroutine("ChangeDayIcon");
						StartCoroutine("ChangeDayIcon",true);
					}
					else if ( guiDaytime && (h < timeMorning || h >= timeEvening) ) {
						StopCoroutine("ChangeDayIcon");
						StartCoroutine("ChangeDayIcon",false);
					}
					
					if(StaticController.instance.language == "eng" ) {
						if ( !guiAM && h >= timeAM && h < timePM ) {
							StopCoroutine("ChangeEnglishIcon");
							StartCoroutine("ChangeEnglishIcon",true);
						}
						else if (guiAM && (h < timeAM || h >= timePM)) {
							StopCoroutine("ChangeEnglishIcon");
							StartCoroutine("ChangeEnglishIcon",false);
						}
						
					}
				}
				
				// The roller artwork is drawn over the columns, day or night by the same tCheck
				// bands.
				GUI.DrawTexture (new Rect (clockPos.x, clockPos.y, clockPos.width, clockPos.height), 
				                 digitalRoller[tCheck < 360 || tCheck>= 1260? 0 : 1], ScaleMode.StretchToFill, true);
				break;
		}

		// The confirm button sits bottom centre; on iPhone it is re-anchored to the bottom centre.
		Rect clockDonePos = new Rect (scrW / 2 - 64, scrH - 272, 128f, 72f);

		if (StaticController.iPhoneCheck)
			clockDonePos = StaticController.RescaleButton (clockDonePos, AnchorPoint.BottomCenter);

		// CLOSE CLOCK
		if (GUI.Button (clockDonePos, string.Empty, obranorGuiSkin.GetStyle ("updatedGreenButtonSharpSlice")) && !hasClosedClock) {
			// The hasClosedClock test comes after GUI.Button, so clicks during the close animation
			// still register but are ignored.
			StartCoroutine (PlayRegularAudio ("buttonPress", false));

			int setTimeAnalogue = 0;
			int targetTime = (int)((Mathf.Repeat (time_keeper [currentActivity].x, 24) * 60) + (Mathf.Repeat (time_keeper [currentActivity].y, 60)));
			if(targetTime > 1435) targetTime -= 1440;

			switch (mode) {
				//Analogue
				case ClockType.AnalogueToAnalogue:
				case ClockType.DigitalToAnalogue:
				case ClockType.TextToAnalogue:
				case ClockType.FollowupToAnalogue:

				// The analogue entry is (tilt + 90) / 6 minutes, matching the hour check above.
				setTimeAnalogue = (int)((startTime * 60) + ((editClockTilt + 90 - (startTime * 360)) / 6));
				break;
				//Digital
				default:
				
					// A still digital entry was already written into editClockTilt above, so tilt
					// / 6 gives the minutes.
					if(hTimeScroll.GetScrollVelocity() == 0 && timeScroll.GetScrollVelocity() == 0) {
						setTimeAnalogue = (int)((startTime * 60) + ((editClockTilt - (startTime * 360)) / 6));
					}
					else {
						
						// If a column is still moving, both columns jump to their settle points
						// and are read with the -24 and -12 copy offsets. When the result differs
						// from the target, the method returns without scoring, so the player sees
						// the settled value and must press again.
						hTimeScroll.m_position.y = hTimeScroll.m_setPosition;
						timeScroll.m_position.y = timeScroll.m_setPosition;
						int h = (int)(hTimeScroll.m_setPosition / clockCheckpointSize.y - 24);		// - 24 because of the infinite scroll solution
						int m = (int)(timeScroll.m_setPosition / clockCheckpointSize.y - 12);		// - 12 because of the infinite scroll solution
						editClockTilt = h * 360 + (m*6)*5;
						setTimeAnalogue = (int)((startTime * 60) + ((editClockTilt - (startTime * 360)) / 6));

						hTimeScroll.StopScrollVelocity ();
						timeScroll.StopScrollVelocity ();

						if(targetTime != setTimeAnalogue) {		// Check the scroll one more time to make sure they don't pass closing the clock :)
							return;
						}
						
					}
					
					break;
			}

			// The same day wrap as targetTime keeps equal times comparable.
			if(setTimeAnalogue > 1435) setTimeAnalogue -= 1440;
			SetTimeAttempt (mode, clockCheckpointSize, targetTime, setTimeAnalogue);
		}

		// The thumb icon is drawn over the button at the standard wide-button scale.
		clockDonePos = StaticController.ScaleStandardWideButton(clockDonePos);
		GUI.DrawTexture (clockDonePos, SymbolAssets.SymbolThumbUp (), ScaleMode.StretchToFill);
	
		// Update button
		Rect pracUpdatePos = new Rect (12f, 12f, 64f, 64f);
		// The skin is switched only for this button and set back to guiSkin afterwards; later GUI
		// calls rely on that.
		GUI.skin = obranorGuiSkin;

		if (StaticController.iPhoneCheck)
			pracUpdatePos = StaticController.RescaleButton (pracUpdatePos, AnchorPoint.TopLeft);

		// PRACTICE EXERSICE CLOCK
		if (GUI.Button (pracUpdatePos, string.Empty, GUI.skin.GetStyle ("updatedYellowButtonSlice")) && !hasClosedClock) {
			StartCoroutine (PlayRegularAudio ("buttonPress", false));
			// Resetting guiDaytime to outsideTime makes ToggleClock skip SetDaytime, so backing
			// out does not change the world's day or night.
			guiDaytime = outsideTime;
			StartCoroutine (ToggleClock (false));
		}
		GUI.skin = guiSkin;
		// The back symbol is inset by 8 and nudged up 4 inside the button.
		pracUpdatePos = StaticController.ScaleRect (pracUpdatePos, -8);
		pracUpdatePos.y -= 4;
		GUI.DrawTexture (pracUpdatePos, SymbolAssets.SymbolBack(), ScaleMode.StretchToFill);
	}
	// Function to set the current time to be verified
	// Will also check the result for clock doneness
	public virtual void SetTimeAttempt(ClockType clockMode, Vector2 controlSize, float targetTime = 0, float setTime = 0) {
		// Every confirm counts as an attempt; the times are compared as floats but hold whole
		// minutes.
		missionAttempts++;

		// Compare time to target time
		if (targetTime == setTime) CorrectTimeSet(clockMode,controlSize);				// YEAH correct!!!
		else WrongTimeSet ();
	}
	
	public virtual void CorrectTimeSet(ClockType clockMode, Vector2 controlSize) {
		float hVal = 0;
		float minVal = 0;
		
		// The correct sound is played only once the tutorial has passed TasksToComplete.
		if( StaticController.tutorialStage > TutorialStage.TasksToComplete) StartCoroutine (PlayRegularAudio ("correct", false));		// Doesn't need to do this in the tutorial
		
		canInteract = true;
		StartCoroutine (ToggleClock (false));
		
		switch (clockMode) {
			case ClockType.AnalogueToAnalogue:
			case ClockType.DigitalToAnalogue:
			case ClockType.TextToAnalogue:
			case ClockType.FollowupToAnalogue:
			
				// Minutes passed since startTime: (2970 + 90 - 8 * 360) / 6 = 30 for start 8.
				cameraScript.SetPassedMinutes((int)((editClockTilt + 90 - (startTime * 360)) / 6));
				
				break;
			case ClockType.AnalogueToDigital:
			case ClockType.TextToDigital:
			case ClockType.DigitalToDigital:
			case ClockType.FollowupToDigital:
				// Here hours and minutes come from the settle rows plus digitalStartH and
				// digitalStartM, and the tilt is rebuilt before the minutes since startTime are
				// derived with tilt / 6.
				hVal = hTimeScroll.m_setPosition / controlSize.y + digitalStartH;
				minVal = timeScroll.m_setPosition / controlSize.y + digitalStartM;
				editClockTilt = hVal * 360 + (minVal*6)*5;
				
				cameraScript.SetPassedMinutes((int)((editClockTilt - (startTime * 360)) / 6));
				break;
		}
		
// 		TUTORIAL STUFF
		if (StaticController.tutorialStage == TutorialStage.TasksToComplete && !practicing) 
			NextTutorialStage (StaticController.tutorialStage + 1, true);
		
		// This is so we can keep practicing
		gameState = FarmGameState.ClockReward;
		correctAnswers++;
		missionCorrects++;
		practiceCounter++;
		// AnimateSchedule was started by name, so it can only be stopped by name; it restarts from
		// 0.
		StopCoroutine("AnimateSchedule");
		animatingSchedule = 0;
		StartCoroutine ("AnimateSchedule");

		// A zero position makes each of the 3 coins land at its own random point in the current
		// pen.
		StartCoroutine (SpawnDelayedCoins (3, coinClockValue, Vector3.zero));
		
		RandomEvent ();
		// Forces the next event after 4, whatever RandomEvent set.
		nextEventTimer = 4;
		
		CheckIfFed();

		// Every object tagged FarmBird is removed after a correct answer.
		GameObject[] birdKiller = GameObject.FindGameObjectsWithTag("FarmBird");
		for(int i=0;i<birdKiller.Length;i++) {	Object.Destroy(birdKiller[i]); }
	}
	
	public virtual void WrongTimeSet() {
		//Sort mistakes and wrong answers
		StartCoroutine(AudioWrongString());
		
		// Nothing here or in CorrectTimeSet resets mistakes except the restart below, so it counts
		// all misses since the last restart.
		mistakes++;
		CreateErrorX ();
		if (mistakes > 2) {
			mistakes = 0;
			correctAnswers = 0;
			practiceCounter = 0;
			// Turns the game camera back on; on low-end devices ToggleClock turned it off while
			// the clock was open.
			if (StaticController.instance.deviceQuality == DeviceQuality.LowEnd) cameraGame.enabled = true;
			// Blocks both clock buttons while the restart runs.
			hasClosedClock = true;
			
			StartCoroutine (RestartGame (false)); // Nej, NOOOOOOOOOOOOOO
		}
	}
	
	/// <summary>
	/// Opening resets the icons to hidden (128) and animates cSize; closing shrinks the clock, then
	/// clears editingClock.
	/// </summary>
	public virtual IEnumerator ToggleClock(bool show) {
		if (show) {
			hasClosedClock = false;
			editingClock = true;
			cSize = 256;
			sunPos = 128;
			moonPos = 128;
			pmPos = 128;
			amPos = 128;
			if (StaticController.instance.deviceQuality == DeviceQuality.LowEnd) cameraGame.enabled = false;
			// cSize overshoots from 256 toward -30 and leaves once below -24, then eases toward 5
			// until it reaches 0, giving a bounce. Each Lerp target lies past its exit threshold,
			// so both loops end.
			while (cSize > -24) {
				cSize = Mathf.Lerp (cSize, -30, Time.deltaTime * 14);
				yield return null;
			}
			while (cSize < 0) {
				cSize = Mathf.Lerp (cSize, 5, Time.deltaTime * 8);
				yield return null;
			}
			StopCoroutine("ChangeDayIcon");
			StartCoroutine("ChangeDayIcon",(current_time_hrs >= timeMorning && current_time_hrs < timeEvening ? true : false));
			
			if (StaticController.instance.language == "eng") {
				StopCoroutine("ChangeEnglishIcon");
				StartCoroutine("ChangeEnglishIcon",(current_time_hrs >= timeAM && current_time_hrs < timePM ? true : false));
			}
			
			// Exactly 0 is what ClockEdit tests before it draws and updates the icons.
			cSize = 0;
		}
		else {
			// The flag is set first so neither button reacts during the shrink.
			hasClosedClock = true;
			if (outsideTime != guiDaytime) StartCoroutine(SetDaytime(guiDaytime, false));
			// Easing toward 272 guarantees that 232 is passed; the value then snaps to the closed
			// size of 256.
			while (cSize < 232) {
				cSize = Mathf.Lerp (cSize, 272, Time.deltaTime * 16);
				yield return null;
			}
			cSize = 256;
			
			editingClock = false;
			if (StaticController.instance.deviceQuality == DeviceQuality.LowEnd) cameraGame.enabled = true;
		}
	}
	
	public virtual void TogglePracticeClock(bool show, int hr, int min) {
		// Opens at once with no animation and presets both the dial and the digital columns to
		// hr:min.
		if (show) {		// VISA KLOCKA
			StartCoroutine(musicScript.FadeOut(false));
			practiceClock = true;
			cSize = 256;
			sunPos = 128;
			moonPos = 128;
			pmPos = 128;
			amPos = 128;
			startTime = hr;
			// Example: 8:17 gives 2880 + 102 - 90 = 2892.
			editClockTilt = hr*360 + min*6 - 90;
			clockEditStart = editClockTilt;
			int hourStart = hr;
			
			// hmin reduces to min * 6, and reg rounds it to a 5-minute row. Example: 17 gives 102
			// / 30 = 3.4, so row 3, plus 12 rows into the middle copy, which is 1200. The hour row
			// also starts in the middle copy with +24, matching the offsets used when reading.
			float hmin = (editClockTilt + 90) % 360;
			float reg = Mathf.Round((float)hmin/30f);
			
			Vector2 c = new Vector2(140, 80);
			timeScroll.m_position.y = reg * c.y + c.y * 12;
			hTimeScroll.m_position.y = hourStart*c.y + c.y * 24;
			
			// The text shows the minute rounded to 5, so 17 shows as 15, the same value the minute
			// column presets to.
			float preMin = (float)min/5;
			int cMin = (int)(Mathf.Round(preMin)*5);
			
			practiceTimeString = textManager.GetText("FARM_CLOCK_PRACTICE_INFO") + " " + ClockString(hr,cMin);
			
			StopCoroutine("ChangeDayIcon");
			
			StartCoroutine("ChangeDayIcon",(hr >= timeMorning && hr < timeEvening ? true : false));
			
			if (StaticController.instance.language == "eng") {
				StopCoroutine("ChangeEnglishIcon");
				StartCoroutine("ChangeEnglishIcon",(hr >= timeAM && hr < timePM ? true : false));
			}
			
			cSize = 0;
		}
		else {		// GÖMMA KLOCKA
			// Closing also reopens the practice menu; cSize is set straight to 256.
			StartCoroutine(musicScript.FadeIn());
			cSize = 256;
			practiceClock = false;
			practiceMenu = true;
		}
	}
	
	public virtual IEnumerator SpawnDelayedCoins(int amount, int val, Vector3 pos) {
		int counter = 0;
		Vector3 spawnPos = pos;
		// One delay is picked for the whole run, so the coins arrive evenly spaced.
		float waitTime = Random.Range (0.2f,0.5f);

		while (counter < amount) {
			if (pos == Vector3.zero) spawnPos = currentPen.FindRandomPosition();
			SpawnCoins (1, spawnPos,val,0);
			counter++;
			yield return new WaitForSeconds (waitTime);
		}
	}
	
	public virtual IEnumerator ChangeDayIcon (bool toDay) {
		// 16 is the shown position and 128 the hidden one. The flag is set before the slide so
		// ClockEdit does not restart this coroutine every frame.
		float sunTarget = (toDay ? 16 : 128);
		float moonTarget = (toDay ? 128 : 16);
		guiDaytime = toDay;
		
		// Each frame moves a share of the remaining distance; the loop ends within 2 units and
		// does not snap to the exact target.
		while (Mathf.Abs(sunTarget - sunPos) > 2 || Mathf.Abs(moonTarget - moonPos) > 2) {
			sunPos = Mathf.Lerp(sunPos,sunTarget,Time.deltaTime * 6);
			moonPos = Mathf.Lerp(moonPos,moonTarget,Time.deltaTime * 6);
			yield return null;
		}		
	}
	
	public virtual IEnumerator ChangeEnglishIcon (bool toDay) {
		float amTarget = (toDay ? 16 : 128);
		float pmTarget = (toDay ? 128 : 16);
		// AM is shown at 16 and PM hidden at 128, or the other way round; the flag is set at once,
		// as in ChangeDayIcon.
		guiAM = toDay;
		
		while (Mathf.Abs(amTarget - amPos) > 2 || Mathf.Abs(pmTarget - pmPos) > 2) {
			amPos = Mathf.Lerp(amPos,amTarget,Time.deltaTime * 6);
			pmPos = Mathf.Lerp(pmPos,pmTarget,Time.deltaTime * 6);
			yield return null;
		}		
	}
	
}
