/*
 * Draws the farm minigame's immediate-mode GUI on every OnGUI pass. Each pass draws either the
 * setup and menu screens or the in-game view, then overlays and controls, then windows, with the
 * letterbox drawn last. The two screen groups fade through the shared guiAlpha. The clock-editing
 * overlays dim everything drawn before them, and most other overlays restore GUI.color after
 * drawing. A coroutine pulses the clock pointer marker while a clock is being edited, and a helper
 * keeps angles continuous across the 0/360 seam.
 */
using UnityEngine;
using System.Collections;

public partial class FarmGameController : MonoBehaviour
{

public void OnGUI(){

if(typeof(StaticController) != null && StaticController.instance != null){
// The GUI matrix lets the rects below be laid out in unscaled screen units, which is why screen
// sizes are passed through Unscale.
GUI.matrix = StaticController.instance.GetGUIMatrix();
 }

GUI.skin = guiSkin;
obranorGuiSkin = StaticController.instance.customSkin;

Rect placeholder;

// On menu screens alpha rises by 5 per second, so a full fade from 0 takes 0.2 s. It is reset to 1
// afterwards so later controls are not faded.
if(setupGame || progressionChart || shopping || practiceMenu){
	if(guiAlpha < 1.0f) guiAlpha = Mathf.MoveTowards(guiAlpha, 1.0f, Time.deltaTime * 5.0f);
	if(guiAlpha > 0){
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiAlpha);
		SetupGUI();
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
	}
}else{
// OnGUI runs several times per frame, for layout, input and repaint. Stepping the fade only on
// Repaint advances it once per frame, and DrawGUI is drawn only in that pass.
if(Event.current.type.Equals(EventType.Repaint) && sceneStarted){

	// A day transition fades the game GUI out, and it fades back in once the transition ends.
	if(dayTransition && guiAlpha > 0){
		guiAlpha = Mathf.MoveTowards(guiAlpha, 0, Time.deltaTime * 5.0f);
	}else if(!dayTransition && guiAlpha < 1.0f){
		guiAlpha = Mathf.MoveTowards(guiAlpha, 1.0f, Time.deltaTime * 5.0f);
	}

	if(guiAlpha > 0){
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiAlpha);
		DrawGUI();
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
	}
}
}

// GUI objects are drawn in list order and are hidden during a day transition.
if(!dayTransition){
for (int i = 0; i < gui_objects.Count; i++)
{
	GuiObject gui = gui_objects[i];
	gui.Draw();
}
}

if(editingClock){

timeScroll.GUIUpdate();
hTimeScroll.GUIUpdate();

// The full-screen gray label dims everything drawn so far, so the clock editor drawn next sits on
// a darkened background.
GUI.Label(new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth()), StaticController.Unscale(StaticController.ScreenHeight())), "", GUI.skin.GetStyle("grayLabel"));

ClockEdit();

}

if(practiceClock){

timeScroll.GUIUpdate();
hTimeScroll.GUIUpdate();

GUI.Label(new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth()), StaticController.Unscale(StaticController.ScreenHeight())), "", GUI.skin.GetStyle("grayLabel"));

PracticeClock();

}

if(sceneStarted && !editingClock && !strippedGUI){

SetGuiRects();

GUI.skin = obranorGuiSkin;

if(StaticController.iPhoneCheck) backRect = StaticController.RescaleButton(backRect, AnchorPoint.TopLeft);
// After the button is drawn, its rect is shrunk by 8 and raised by 4 to place the icon. From here
// on backRect holds the icon bounds.
if(GUI.Button(backRect, "", GUI.skin.GetStyle("updatedYellowButtonSlice"))){
    StartCoroutine(ConfirmExit());
}

GUI.skin = guiSkin;
backRect = StaticController.ScaleRect(backRect, -8);
backRect.y -= 4;
GUI.DrawTexture(backRect, SymbolAssets.SymbolBack(), ScaleMode.StretchToFill);

if(StaticController.iPhoneCheck) guiHideRect = StaticController.RescaleButton(guiHideRect, AnchorPoint.BottomRight);
// The hide toggle ignores clicks while another window overlaps.
if(GUI.Button(guiHideRect, "", obranorGuiSkin.GetStyle("updatedGreenbuttonSharpSlice")) && !StaticController.WindowOverlap()){
	showGUI = !showGUI;
}
guiHideRect = StaticController.ScaleRect(guiHideRect, -8);
guiHideRect.y -= 4;
GUI.DrawTexture(guiHideRect, (showGUI ? SymbolAssets.SymbolEyeOpen() : SymbolAssets.SymbolEyeClosed()), ScaleMode.StretchToFill);

if(showGUI){
	if(StaticController.iPhoneCheck) helpRect = StaticController.RescaleButton(helpRect, AnchorPoint.CenterCenter);
	// GUI.Toggle returns the new state, so each click flips showHelp.
	showHelp = GUI.Toggle(helpRect, showHelp, "", obranorGuiSkin.GetStyle("updatedRedButtonRound"));
	helpRect = StaticController.ScaleRect(helpRect, -12);
	helpRect.y += 4;
	GUI.DrawTexture(helpRect, SymbolAssets.SymbolQuestionmark(), ScaleMode.StretchToFill);
}

}

if(zoomLevel == 1 && sceneStarted){

if(guiAlpha > 0){
	GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiAlpha);

	if(showGUI && gameState != FarmGameState.Poo && gameState != FarmGameState.Wait){

	// The panel is only re-laid-out when no schedule animation is running. Example with an
	// unscaled 1024x768 screen: x = 512 - 244 = 268 and y = 768 - 192 = 576, giving a 512x192
	// panel, or a 128-high panel at y = 640 when stripped.
	if(animatingSchedule == 0){
	scheduleRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2 - 244, StaticController.Unscale(StaticController.ScreenHeight()) - 192, 512, 192);
	if(strippedGUI) scheduleRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2 - 244, StaticController.Unscale(StaticController.ScreenHeight()) - 128, 512, 128);
	}

	GUI.Label(scheduleRect, "", obranorGuiSkin.GetStyle("updatedBlueBoxSlice"));

	// The clock sits at the panel's right end. In the example it is at x = 780 - 192 = 588,
	// vertically centred, and 160 square (160x92 when stripped).
	Rect clockRect = new Rect(scheduleRect.xMax - 192, scheduleRect.center.y - 80, 160, 160);
	if(strippedGUI) clockRect = new Rect(scheduleRect.xMax - 192, scheduleRect.center.y - 46, 160, 92);

	Pen tempPen = pen_list[0];

	if(gameState == FarmGameState.Clock || gameState == FarmGameState.ClockReward){
		bool showLabel = true;
		int labelXOffset = 32;

		if(bigClockMode[currentActivity] == ClockType.AnalogueToAnalogue || bigClockMode[currentActivity] == ClockType.AnalogueToDigital){
	if(ShowHelpClock()){
	   GUI.DrawTexture(clockRect, guiPenClock[0], ScaleMode.ScaleToFit);

	   Vector2 clockCenter = new Vector2(clockRect.center.x, clockRect.center.y);

		float minuteLength = clockRect.width/4;
		// The angles are offset by -90 degrees. Example for 3:30: hour = 3*30 + 30/2 - 90 = 15,
		// minute = 30*6 - 90 = 90. The minute hand is 40 long on a 160-wide clock, and the hour
		// hand is 30.
		float hourAngle = time_keeper[currentActivity].x*30 + time_keeper[currentActivity].y/2 - 90;
		float minuteAngle = time_keeper[currentActivity].y*6 - 90;

		StaticController.DrawSimpleLine(guiClockMinuter, 8, clockCenter, minuteLength, minuteAngle, false, new Vector2(0,0), new Vector2(0,0), new Color32(255,255,255,255));
		StaticController.DrawSimpleLine(guiClockHours, 8, clockCenter, minuteLength*0.75f, hourAngle, false, new Vector2(0,0), new Vector2(0,0), new Color32(255,255,255,255));
		// A 192 offset narrows the instruction label so it ends before the clock. When
		// ShowHelpClock is false the offset stays 32 and the label spans the panel.
		labelXOffset = 192;
	}
	}

		if(bigClockMode[currentActivity] == ClockType.DigitalToAnalogue || bigClockMode[currentActivity] == ClockType.DigitalToDigital){
	if(ShowHelpClock()){
	GUI.DrawTexture(clockRect, guiPenClock[1], ScaleMode.ScaleToFit);

	string showTime = "";

	// The hour is wrapped into 0..23. For "eng" it is wrapped into 0..11 instead, with 0 shown as
	// 12, so hour 13 reads 01 and hour 0 reads 12.
	int showBigTime = (int)Mathf.Repeat(time_keeper[currentActivity].x, 24);

	if(StaticController.instance.language == "eng"){
	showBigTime = (int)Mathf.Repeat(time_keeper[currentActivity].x, 12);

	if(showBigTime == 0) showBigTime = 12;
	}

	// Both fields are zero-padded to two digits, so hour 9 and minute 5 read "09:05".
	showTime = showBigTime >= 10 ? showBigTime.ToString() : "0" + showBigTime;
	showTime += ":";
	showTime = time_keeper[currentActivity].y >= 10 ? (showTime + time_keeper[currentActivity].y) : (showTime + "0" + time_keeper[currentActivity].y);

	GUI.Label(new Rect(clockRect.center.x - clockRect.width*0.4f, clockRect.center.y - clockRect.width*0.2f, clockRect.width * 0.8f, clockRect.width*0.4f), showTime, GUI.skin.GetStyle("smallWhiteTextLabel"));
	labelXOffset = 192;
	}
	}

	// Text modes keep the wide label. Followup modes swap the timed instruction for the forward
	// instruction built from FollowupString.
	if(bigClockMode[currentActivity] == ClockType.TextToAnalogue || bigClockMode[currentActivity] == ClockType.TextToDigital){
	labelXOffset = 32;
	} else if (bigClockMode[currentActivity] == ClockType.FollowupToAnalogue || bigClockMode[currentActivity] == ClockType.FollowupToDigital){
	showLabel = false;
	labelXOffset = 32;
	}

if(showLabel) GUI.Label(new Rect(scheduleRect.xMin + 16, clockRect.yMin, scheduleRect.width - labelXOffset - 16, clockRect.height), textManager.GetText("FARM_SCHEDULE_INSTRUCTION") + textManager.GetText("FARM_SCHEDULE_PREFIX") + " " + ClockString((int)time_keeper[currentActivity].x, (int)time_keeper[currentActivity].y) , GUI.skin.GetStyle("smallWhiteTextLabel"));
else GUI.Label(new Rect(scheduleRect.xMin + 16, clockRect.yMin, scheduleRect.width - labelXOffset - 16, clockRect.height), textManager.GetText("FARM_SCHEDULE_INSTRUCTION_FORWARD") + " " + FollowupString((int)time_keeper[currentActivity].x, (int)time_keeper[currentActivity].y) , GUI.skin.GetStyle("smallWhiteTextLabel"));
}

if(gameState == FarmGameState.Feed || gameState == FarmGameState.FeedReward){

	// Index 1 is left, 0 is centre and 2 is right. With a panel centre x of 512 the slots start at
	// x 288, 448 and 608, each 128 square, or 92 square when stripped.
	foodRect[1] = new Rect(scheduleRect.center.x - 64 - 128 - 32, scheduleRect.center.y - 64, 128, 128);
	foodRect[0] = new Rect(scheduleRect.center.x - 64, scheduleRect.center.y - 64, 128, 128);
	foodRect[2] = new Rect(scheduleRect.center.x + 64 + 32, scheduleRect.center.y - 64, 128, 128);

if(strippedGUI){
	foodRect[1] = new Rect(scheduleRect.center.x - 64 - 92 - 32, scheduleRect.center.y - 46, 92, 92);
	foodRect[0] = new Rect(scheduleRect.center.x - 64, scheduleRect.center.y - 46, 92, 92);
	foodRect[2] = new Rect(scheduleRect.center.x + 64 + 32, scheduleRect.center.y - 46, 92, 92);
}

// Slot i is drawn only while foodStack[i] is positive. Every slot uses the texture for the pen's
// animal type.
for(int i = 0; i < currentPen.m_animal_list.Count; i++){
	if(foodStack[i] > 0)
GUI.DrawTexture(foodRect[i], guiFood[currentPen.GetAnimalType()], ScaleMode.StretchToFill);
}
}
}

// Resets the alpha so the mistake marks and later items draw opaque.
GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1.0f);
}

if(showGUI){

float w = minigameXlife.width;
float h = minigameXlife.height;

	// The big X is drawn in its animated colour while any of the three slots is mid-animation. The
	// colour is then restored to the standard one.
	if(didWrong[0] || didWrong[1] || didWrong[2]){
	Rect placeR = new Rect(xDidWrong.x, xDidWrong.y, xScale.x, xScale.y);

	GUI.color = xAnimColor;
	GUI.DrawTexture(placeR, minigameXbig, ScaleMode.ScaleToFit, true);
	GUI.color = standardGUIColor;
	}

	if(!editingClock){

	// PingPong gives 0 to 4 and back every 2/3 s, so diff swings between -2 and 2. Truncated to
	// int, it makes the marks pulse by a pixel or two.
	float diff = -2.0f + Mathf.PingPong(Time.time*12.0f, 4.0f);

	// A settled mark is drawn for each mistake slot that is not currently animating, at most two
	// here.
	if(mistakes > 0 && !didWrong[0]){
	placeholder = new Rect(xFinalPos[0].x, xFinalPos[0].y, w/2, h/2);
	placeholder = StaticController.ScaleRect(placeholder, (int)diff);
	GUI.DrawTexture(placeholder, minigameXwrong, ScaleMode.ScaleToFit, true);
	}

	if(mistakes > 1 && !didWrong[1]){
	placeholder = new Rect(xFinalPos[1].x, xFinalPos[1].y, w/2, h/2);
	placeholder = StaticController.ScaleRect(placeholder, (int)diff);
	GUI.DrawTexture(placeholder, minigameXwrong, ScaleMode.ScaleToFit, true);
	}
	}
}
}

if(doingIntro){

	GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, introAlpha);

	// Stages 1 and 2 show intro texts and stage 3 shows the title image. Any other stage draws
	// nothing.
	switch(introStage){
	case 1:
	placeholder = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - 512, StaticController.Unscale(StaticController.ScreenHeight()) - 192, 512, 64);
	GUI.Label(placeholder, textManager.GetText("INTROTEXT_IUS"), GUI.skin.GetStyle("mediumWhiteTextLabel"));
	break;
	case 2:
	placeholder = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - 512, StaticController.Unscale(StaticController.ScreenHeight()) - 192, 512, 64);
	GUI.Label(placeholder, textManager.GetText("INTROTEXT_OBRANOR"), GUI.skin.GetStyle("mediumWhiteTextLabel"));
	break;
	case 3:
	placeholder = new Rect(StaticController.Unscale(StaticController.ScreenWidth())/2 - 350,StaticController.Unscale(StaticController.ScreenHeight())/2 - 300,700,353);
	GUI.DrawTexture(placeholder, mc.menuTitleTexture,ScaleMode.StretchToFill);
	break;
	default:
	break;
}	

// The small clock is drawn at full opacity whatever the intro fade.
GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
DrawSmallClock();

	if(GUITransitionState == 0){
	placeholder = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - 64, 0, 64, 64);
	if(StaticController.iPhoneCheck) placeholder = StaticController.RescaleButton(placeholder, AnchorPoint.TopRight);
	// Skipping stops every running coroutine on this behaviour, clears the schedule animation so
	// the panel layout is recomputed, then runs EndIntro.
	if(GUI.Button(placeholder, "X", obranorGuiSkin.GetStyle("updatedRedButtonRound"))){
    StopAllCoroutines();
    animatingSchedule = 0;
    StartCoroutine(EndIntro());
}
	}

}

if(showMissionResults){
	Rect resultsWindowRect = new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth()), StaticController.Unscale(StaticController.ScreenHeight()));
	// The window's returned rect is stored back in StaticController.windows so overlap checks see
	// its current bounds.
	resultsWindowRect = GUI.Window((int)Windowtypes.MiniGameResults, resultsWindowRect, DoMissionResults, "", GUI.skin.GetStyle("empty"));
	StaticController.windows[(int)Windowtypes.MiniGameResults].SetRect(resultsWindowRect);
}

if(StaticController.tutorialStage != TutorialStage.Inactive) DoTutorialStage(StaticController.tutorialStage);

if(GUITransitionState > 0){
	Rect transitionRect = new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth()), StaticController.Unscale(StaticController.ScreenHeight()));
	transitionRect = GUI.Window((int)Windowtypes.TransitionChart, transitionRect, DoTransitionGUI, "", GUI.skin.GetStyle("empty"));
	StaticController.windows[(int)Windowtypes.TransitionChart].SetRect(transitionRect);
	// The transition window is flagged to stay in front of other windows.
	StaticController.windows[(int)Windowtypes.TransitionChart].alwaysFront = true;
}

// The letterbox bars are drawn last so they cover anything drawn past the play area.
StaticController.DrawLetterBoxRects();
}

/// <summary>
/// Repeats a pulse: the marker grows toward 1.4 until it passes 1.3, then shrinks toward 1.0 until
/// it drops below 1.05. The Lerp targets lie beyond the thresholds, so each inner loop ends. The
/// outer condition is checked only between pulses, so a pulse finishes after editing stops.
/// pointerWiggling stays true until the coroutine exits.
/// </summary>
public IEnumerator ClockPointerWiggle(){

while(editingClock || practiceClock){
pointerWiggling = true;

 while(pointerMarkerSize < 1.3f){
 pointerMarkerSize = Mathf.Lerp(pointerMarkerSize, 1.4f, Time.deltaTime*4);
 yield return null;
 }
 while(pointerMarkerSize > 1.05f){
 pointerMarkerSize = Mathf.Lerp(pointerMarkerSize, 1.0f, Time.deltaTime*4);
 yield return null;
 }
 }

 pointerWiggling = false;
 }

 /// <summary>
 /// Returns current plus the shortest signed difference, which is between -180 and 180. Example:
 /// current 350 and target 10 give a delta of 20, so the result is 370. It matches the target
 /// modulo 360 but stays continuous with current, instead of turning back through 340 degrees.
 /// </summary>
 public float MoveTowardsAngle(float current, float target) {
 float returnAngle;
 float targetDelta = Mathf.DeltaAngle (current % 360, target % 360);
 returnAngle = current + targetDelta;
 return returnAngle;
 }
}
