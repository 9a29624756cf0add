/*
 * Runs the farm minigame's menus and shop actions and starts a play session. DoPractice turns the
 * chosen category and difficulty into a quest index and passes it to SetDayCurrent, which enters
 * shop mode and builds a preview pen at pen_list index 0. The Confirm coroutines wait on a yes/no
 * dialogue, charge coins and call the DoPurchase methods, which save pen counts and levels.
 * DoSetupGame records the chosen animal in setupAnimalType and pens_out, and its accept button
 * calls StartGameSession. StartGameSession replaces the preview pen, resets per-round state and
 * starts the clock and timers. These steps share shopSelectionAnimal, dataPenAmount, dataPenLevel,
 * the coin display fields, progCurrentQuest and newDayStart.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class FarmGameController : MonoBehaviour
{
    #region Methods

    #region Animate Schedule
    /// <summary>
    /// Slides the schedule panel below the screen, waits while a reward or Poo state lasts, then
    /// slides it back while the state is Clock or Feed. animatingSchedule guards the run: 0 is
    /// idle, 1 is moving out or waiting, 2 is moving in. A second call made while it is nonzero
    /// exits at once, so two coroutines never move scheduleRect.y together.
    /// </summary>
    public IEnumerator AnimateSchedule()
    {
        if (animatingSchedule > 0){ Debug.Log("cancel schedule anim"); yield break; }

        animatingSchedule = 1;
        float acc = 1;

        // startY is the panel's resting top, 192 units above the bottom of the unscaled screen, or
        // 128 when strippedGUI is set. For example, an unscaled height of 768 gives 576, or 640
        // when stripped.
        int startY = (int)(StaticController.Unscale(StaticController.ScreenHeight()) - 192);
        if (strippedGUI) startY = (int)(StaticController.Unscale(StaticController.ScreenHeight()) - 128);

        //animate out
        while (scheduleRect.y < StaticController.Unscale(StaticController.ScreenHeight()) + 128)
        {
            // The cross line moves with the panel by 10 units per frame, so exit speed depends on
            // frame rate. The loop ends once the panel's top is 128 units below the screen edge.
            scheduleRect.y += 10;
            crossLineRect.y += 10;
            yield return null;
        }

        while (gameState == FarmGameState.ClockReward || gameState == FarmGameState.FeedReward || gameState == FarmGameState.Poo)
        {
            yield return null;
        }

        animatingSchedule = 2;
        // A zero width keeps the cross line hidden when the panel comes back.
        crossLineRect.width = 0;

        // The first return phase moves 10 units per frame until the panel is 64 above startY. Both
        // return loops stop early if the state leaves Clock or Feed, and the snap below still puts
        // the panel at startY.
        while (scheduleRect.y > startY + 64 && (gameState == FarmGameState.Clock || gameState == FarmGameState.Feed)){//animate in
            scheduleRect.y -= 10;
            yield return null;
        }
        // This is an ease-out: the step starts at 10 and falls by 50 per second, with a floor of
        // 1. At 60 fps it drops about 0.83 per frame (9.2, 8.3, …) and reaches the floor after
        // roughly 0.18 s.
        acc = 10;
        while (scheduleRect.y > startY && (gameState == FarmGameState.Clock || gameState == FarmGameState.Feed)){
            acc -= Time.deltaTime*50;
            scheduleRect.y -= Mathf.Max(acc, 1);
            yield return null;
        }
        // The last step can pass startY, so the panel is snapped to the exact resting position.
        scheduleRect.y = startY;
        animatingSchedule=0;
    }
    #endregion

    #region Shopping/Setup Functions
    /// <summary>
    /// Enters shop mode for quest val. It reloads both coin displays from the current zen and
    /// builds the preview pen for shopSelectionAnimal with its stored count and level. Later code
    /// relies on this pen being pen_list[0].
    /// </summary>
    public void SetDayCurrent(int val){

        shopping = true;
        progCurrentQuest = val;
        coinsToPrint = StaticController.instance.GetCurrentZen();
        coinCounter = StaticController.instance.GetCurrentZen();
        CreatePen(3, 4, 1, dataPenAmount[shopSelectionAnimal], shopSelectionAnimal, dataPenLevel[shopSelectionAnimal]);
        pen_list[0].HideFront(true);


        var pen_transform = pen_list[0].zoomObject.transform;
        
        progressionChart = false;
        cameraMenu.enabled = false;
        cameraGame.enabled = true;
        cameraGame.SendMessage("SetHalfScreen", true);
        // The camera sits 6 up and 14 back from the pen. The second argument is the vector from
        // camera to pen, (0, -6, 14), which is the look direction.
        cameraScript.SetPosition(pen_transform.position + new Vector3(0, 6, -14), pen_transform.position - (pen_transform.position + new Vector3(0, 6, -14)));

        // A start time of -1 picks a random hour from 0 to 23, since the integer Random.Range
        // excludes its maximum. The day-or-night test below reads m_starttime directly, so a
        // randomly chosen hour does not affect it.
        newDayStart = quest_list[progCurrentQuest].m_starttime != -1 ? (quest_list[progCurrentQuest].m_starttime) : UnityEngine.Random.Range(0, 24);
        StartCoroutine(
            SetDaytime(quest_list[val].m_starttime >= timeMorning && quest_list[val].m_starttime < timeEvening, false));
    }
    /// <summary>
    /// The purchase goes ahead only when the dialogue leaves returnMsg at 1. An extra clip plays
    /// when this is the first animal of its type. The price is read at index dataPenAmount, so each
    /// extra animal costs the next entry: owning 2 of type 0 charges shopPrices[0][0][2].
    /// </summary>
    public IEnumerator ConfirmAnimalPurchase()
    {
        StartCoroutine(PlayInstructionAudio("buy"));
        yield return StartCoroutine(
            (StaticController.instance as StaticController).DisplayQuestion(textManager.GetText("FARM_CONFIRM_ADD"), (int)Windowtypes.DialogueMenu));
        if (StaticController.instance.returnMsg == 1){
            if (dataPenAmount[shopSelectionAnimal] == 0)
            {
                instructionAudioPlaying = false;
                StartCoroutine(PlayInstructionAudio("animal_activate" + (shopSelectionAnimal+1).ToString()));
            }
            // The price is charged before DoPurchaseAnimalAdd increments the count. If the order
            // were swapped, the player would be charged the next tier's price. coinsToPrint is
            // reduced by hand and copied to coinCounter so the display matches without reading zen
            // again.
            AddZen(-shopPrices[shopSelectionAnimal][0][dataPenAmount[shopSelectionAnimal]]);
            coinsToPrint -= shopPrices[shopSelectionAnimal][0][dataPenAmount[shopSelectionAnimal]];
            coinCounter = coinsToPrint;
            DoPurchaseAnimalAdd();
        }
        
    }

    /// <summary>
    /// Same flow as ConfirmAnimalPurchase, but without the first-animal activation clip.
    /// </summary>
    public IEnumerator ConfirmAnimalAdd()
    {
        StartCoroutine(PlayInstructionAudio("buy"));
        yield return StartCoroutine(
            (StaticController.instance as StaticController).DisplayQuestion(textManager.GetText("FARM_CONFIRM_ADD"), (int)Windowtypes.DialogueMenu));
        if (StaticController.instance.returnMsg == 1){
            AddZen(-shopPrices[shopSelectionAnimal][0][dataPenAmount[shopSelectionAnimal]]);
            coinsToPrint -= shopPrices[shopSelectionAnimal][0][dataPenAmount[shopSelectionAnimal]];
            coinCounter = coinsToPrint;
            DoPurchaseAnimalAdd();
        }
    }

    /// <summary>
    /// The typed name goes into the slot at the current count before the increment, so names fill
    /// slots 0, 1, 2… in order. The pen is then rebuilt, amounts are saved and reward data is
    /// updated with the new totals.
    /// </summary>
    public void DoPurchaseAnimalAdd()
    {
        dataPenNames[shopSelectionAnimal, dataPenAmount[shopSelectionAnimal]] = animalNameField[0];
        dataPenAmount[shopSelectionAnimal]++;
        RebuildShopPen();
        PlayerPrefsHandle.SaveFarmPenAmounts(dataPenAmount);
        GameDataManager.FarmRewardUpdate(dataPenAmount, dataPenLevel);
    }
    /// <summary>
    /// An upgrade price comes from table [1], indexed by the current level, and is charged before
    /// the level goes up. At level 0 the charge is shopPrices[animal][1][0].
    /// </summary>
    public IEnumerator ConfirmAnimalUpgrade()
    {
        StartCoroutine(PlayInstructionAudio("buy"));
        yield return StartCoroutine(
            (StaticController.instance as StaticController).DisplayQuestion(textManager.GetText("FARM_CONFIRM_UPGRADE"), (int)Windowtypes.DialogueMenu));
        if (StaticController.instance.returnMsg == 1){
            StartCoroutine(PlayInstructionAudio("upgrade"));
            AddZen(-shopPrices[shopSelectionAnimal][1][dataPenLevel[shopSelectionAnimal]]);
            coinsToPrint -= shopPrices[shopSelectionAnimal][1][dataPenLevel[shopSelectionAnimal]];
            coinCounter = coinsToPrint;
            DoPurchaseAnimalUpgrade();
        }
    }
    /// <summary>
    /// Raises the stored level, rebuilds the preview pen, saves all levels and updates reward data.
    /// </summary>
    public void DoPurchaseAnimalUpgrade(){
        dataPenLevel[shopSelectionAnimal]++;
        RebuildShopPen();
        PlayerPrefsHandle.SaveFarmPenLevels(dataPenLevel);
        GameDataManager.FarmRewardUpdate(dataPenAmount, dataPenLevel);
    }
    #endregion

    #region Rect Move Handlers
    /// <summary>
    /// Returns a new rect grown evenly on every side by a PingPong value between 0 and 16, so each
    /// edge moves out up to 8 units and back. The value rises 20 per second, giving 0.8 s out and
    /// 0.8 s back. The input rect is not changed.
    /// </summary>
    public Rect WiggleRect(Rect r)
    {
        Rect wigRect = new Rect();
        float value = Mathf.PingPong(Time.time * 20, 16);

        wigRect.xMin = r.xMin - value / 2;
        wigRect.xMax = r.xMax + value / 2;
        wigRect.yMin = r.yMin - value / 2;
        wigRect.yMax = r.yMax + value / 2;
        return wigRect;
    }

    #endregion

    #region Game Setups

    /// <summary>
    /// Immediate-mode window callback that runs on every GUI pass. It lets the player pick an owned
    /// animal for the pen, then confirm or cancel. The content area is 90% of the unscaled screen,
    /// and the panel has a fixed size.
    /// </summary>
    public void DoSetupGame(int windowID){
        // The panel is 48% of 1920x1440: 921.6 by 691.2, truncated below to 921 by 691.
        float width = 1920 * 0.48f;
        float height = 1440 * 0.48f;
        (StaticController.windows[windowID] as Window).SetActive();

        int i = 0;
        Rect pRect = new Rect();

        string[] animnames = {"Sheep", "Pig", "Lion", "Ostrich", "Trex", "Hen", "Horse"};

        int windowWidth = (int)(StaticController.Unscale(StaticController.ScreenWidth()) * 0.90f);
        int windowHeight = (int)(StaticController.Unscale(StaticController.ScreenHeight()) * 0.90f);
        // pixel sizes
        int windowWidthPX = (int)width;
        int windowHeightPX = (int)height;


        //current game
        Rect CancelButton = new Rect((windowWidth / 2) - 440, windowHeight - 100, 140, 70);
        Rect AcceptButton = new Rect((windowWidth / 2) + 300, windowHeight - 100, 140, 70);
        
        Rect windowRect = new Rect(0, 0, windowWidth, windowHeight);
        GUI.BeginGroup(windowRect);

        GUI.Label(new Rect((windowWidth / 2) - (windowWidthPX / 2), (windowHeight / 2) - (windowHeightPX / 2), windowWidthPX, windowHeightPX), string.Empty, GUI.skin.GetStyle("menuLabelM"));
        GUI.Label(new Rect(windowWidth * 0.5f - windowWidthPX * 0.2f, windowHeight * 0.05f, windowWidthPX * 0.4f, windowHeightPX * 0.1f), 
            quest_list[progCurrentQuest].m_name, GUI.skin.GetStyle("mediumwhiteTextLabeL"));
        
        GUI.Label(new Rect(windowWidth * 0.5f - windowWidthPX * 0.2f, windowHeight * 0.12f, windowWidthPX * 0.4f, windowHeightPX * 0.1f),
            "Välj Djur", GUI.skin.GetStyle("mediumwhiteTextLabeL"));

        Vector2 animalStart = new Vector2(windowWidth/2-windowWidthPX*0.4f, windowHeight*0.25f);
        float animInc = windowWidthPX*0.1f;
        float penInc = windowWidthPX*0.1f;

        // Avatars sit in a row with a step of 10% of the panel width. From index 10 on they move
        // to a second row shifted back three cells. Index 10 lands at start + 7 steps, one row
        // lower.
        for (i = 0; i < guiAnimalAvatar.Length; i++){
            int col;
            if (i < 10) col = 0;
            else col = 1;
            pRect = new Rect(animalStart.x + i*animInc - col*animInc*3, animalStart.y + col * penInc, animInc, penInc);

            // A click counts only if the player owns at least one of that animal. Setting pens_out
            // to 1 marks the pen as filled, and the accept button appears only when pens_out
            // equals dataPens.
            if (GUI.Button(pRect, string.Empty, GUI.skin.GetStyle("empty")) && dataPenAmount[i] > 0){
                StartCoroutine(PlayRegularAudio("buttonPress", false));
                setupAnimalType[0] = i;
                pens_out = 1;
            }
            // Unowned animals are drawn in black. The colour is reset afterwards so later textures
            // are not tinted.
            GUI.color = dataPenAmount[i] <= 0 ? new Color(0, 0, 0) : new Color(1, 1, 1);
            GUI.DrawTexture(pRect, guiAnimalAvatar[i], ScaleMode.StretchToFill);
            GUI.color = new Color(1, 1, 1);
        }
        // Draws a single pen slot. Texture 0 is used when the slot index is below dataPens,
        // otherwise texture 1. The chosen avatar is drawn over it when setupAnimalType is not -1.
        for (i = 0; i < 1; i++){
            pRect = new Rect(animalStart.x + (i+1)*windowWidthPX*0.3f, animalStart.y + windowHeightPX*0.25f, 256, 256);

            GUI.DrawTexture(pRect, guiSetupPen[ i < dataPens ? 0 : 1], ScaleMode.StretchToFill);
            if (setupAnimalType[i] > -1) GUI.DrawTexture(pRect, guiAnimalAvatar[setupAnimalType[i]], ScaleMode.StretchToFill);
        }

        if (pens_out == dataPens){
            Debug.Log("we here?");
            if (GUI.Button(AcceptButton, string.Empty, GUI.skin.GetStyle("thumbsUpButton"))){
                StartCoroutine(PlayRegularAudio("buttonPress", false));
                StartGameSession();
            }
        }
        // Cancel closes setup and, during practice, reopens the practice menu.
        if (GUI.Button(CancelButton,string.Empty, GUI.skin.GetStyle("thumbsdownButton"))){
            StartCoroutine(PlayRegularAudio("buttonPress", false));
            setupGame = false;
            if (practicing) practiceMenu = true;
        }
        GUI.EndGroup();
    }

    /// Use this for initialization
    public void StartGameSession()
    {
        // Starts a round. It removes the shop preview pen, clears lists, picks clock modes and
        // assignment times, creates the play pens and resets round counters. It then starts the
        // clock, timers, camera and the first activity's audio. It needs pen_list[0] to exist and
        // setupAnimalType[0] to be set.
        gui_objects.Clear();
        pen_list[0].DeleteMe();
        pen_list.Clear();
        feed_times.Clear();

        for (int i = 0; i < usedFoodSpawns.Length; i++) usedFoodSpawns[i] = false;

        pens_out = 1;
        if (pens_out > 1) Destroy(GameObject.Find("junk"));
        if (pens_out > 2) Destroy(GameObject.Find("carwreck"));

        // Each of the six activities takes a random entry from the quest's m_clocktype. An entry
        // equal to ClockType.Random is replaced by a random type below Random's value.
        for (int i = 0; i < 6; i++){
            int q = UnityEngine.Random.Range(0, quest_list[progCurrentQuest].m_clocktype.Length);
            if (quest_list[progCurrentQuest].m_clocktype[q] == (int)ClockType.Random) bigClockMode[i] = (ClockType)UnityEngine.Random.Range(0, (int)ClockType.Random);
            else bigClockMode[i] = (ClockType)quest_list[progCurrentQuest].m_clocktype[q];
        }

        // All five preset slots are reset to -1 and then filled from m_preset, so m_preset must
        // hold at most five entries.
        for (int i = 0; i < 5; i++ ) presetTimeJump[i] = -1;
        for (int i = 0; i < quest_list[progCurrentQuest].m_preset.Length; i++) presetTimeJump[i] = quest_list[progCurrentQuest].m_preset[i];

        // start_time_keeper and time_keeper are read after this call, so it must run before them.
        SetupAssignmentTimes(newDayStart, quest_list[progCurrentQuest].m_startprecision, quest_list[progCurrentQuest].m_clockprecision, quest_list[progCurrentQuest].m_timeSpan, quest_list[progCurrentQuest].m_timeSpan[1]);

        for (int i = 0; i < pens_out; i++)
            CreatePen(3, 4, i+1, dataPenAmount[setupAnimalType[i]], setupAnimalType[i], dataPenLevel[setupAnimalType[i]]);

        setupGame = false;
        shopping = false;
        progressionChart = false;
        sceneStarted = true;
        zoomLevel = 0;
        backActive = 1f;
        tractor.SetActive(false);
        gameState = FarmGameState.Clock;
        currentActivity = 0;
        correctAnswers = 0;
        foodStack = new int[3] { 1, 1, 1 };
        nextEventTimer = 0;
        collectedZenThisRound = 0;

        missionAttempts = 0;
        missionCorrects = 0;

        coinsToPrint = StaticController.instance.GetCurrentZen();
        coinCounter = StaticController.instance.GetCurrentZen();

        // Outside practice, quests from index 7 pay 2 coins per clock task, and quests from index
        // 28 pay 3. Every other case pays 1, and a feed task always pays 1.
        coinClockValue = progCurrentQuest >= 7 && !practicing ? (progCurrentQuest < 28 ? 2 : 3) : 1; 
        coinFeedValue = progCurrentQuest >= 7 && !practicing ? (progCurrentQuest < 28 ? 1 : 1) : 1; 

        // startTime is the whole hour of the first start time, and the camera receives the minutes
        // past it. A start of (8, 45) gives startTime 8 and 8*60+45-480 = 45 minutes.
        startTime = (int)(start_time_keeper[0].x);
        
        cameraScript.SetPassedMinutes((int)(( start_time_keeper[0].x * 60 + start_time_keeper[0].y) - (startTime * 60)));
        
        dayDuration = quest_list[progCurrentQuest].m_duration;
        // For example, a start of 8 with a duration of 4 gives (8+4)*360-90 = 4230.
        clockEditMaxAllowed = (startTime + dayDuration) * 360 - 90;
        StartCoroutine(
            SetDaytime(startTime >= timeMorning && startTime < timeEvening, false));
        // UpdateGUIClock is stopped and started by name, because Unity's string StopCoroutine only
        // stops coroutines started by string. This way a restart never leaves two clock updaters
        // running.
        StopCoroutine("UpdateGUIClock");
        StartCoroutine("UpdateGUIClock", 0);

        // Ambient events begin after random delays: animal noise after 10–20 s, and the bird after
        // a whole number of seconds from 15 to 29.
        Invoke("AnimalNoise", UnityEngine.Random.Range(10.0f, 20.0f));
        Invoke("SpawnBird", UnityEngine.Random.Range(15, 30));

        cameraGame.enabled = true;
        cameraMenu.enabled = false;
        cameraGame.SendMessage("SetHalfScreen", false);

        SetGuiRects();
        ZoomToPen();
        StartCoroutine(musicScript.FadeOut(false));
        StaticController.instance.LogGAEvent("StartMinigame", StaticController.instance.GetLoggedInUserType().ToString());
        // Follow-up clock modes announce with the follow-up string, and every other mode reads the
        // clock time aloud.
        if (bigClockMode[currentActivity] == ClockType.FollowupToAnalogue || bigClockMode[currentActivity] == ClockType.FollowupToDigital)
            StartCoroutine(AudioFollowupString((int)(time_keeper[currentActivity].x), (int)(time_keeper[currentActivity].y)));
        else 
            StartCoroutine(AudioClockString((int)(time_keeper[currentActivity].x), (int)(time_keeper[currentActivity].y), true));
    }
    #endregion
    #region Game Practice Functions
    /// <summary>
    /// Practice menu window. It shows a category list on the left, difficulty buttons and an info
    /// text. Category 6 opens a free clock set to the current time. Any other category maps to a
    /// quest index: the sum of the level counts of earlier categories plus the chosen level. For
    /// example, with counts 3 and 4, category 1 at level 2 gives 3+2 = 5.
    /// </summary>
    public void DoPractice(int windowID){
        (StaticController.windows[windowID] as Window).SetActive();

        int offset = 200;
        // The left 200 units hold the category list, so the centred controls use the remaining
        // width shifted by that offset.
        float wWidth = StaticController.Unscale(StaticController.ScreenWidth()) - offset;

        Rect minusButton = new Rect(offset + wWidth/2 - 140 - 36, StaticController.Unscale(StaticController.ScreenHeight())*0.4f, 72, 72);
        Rect plusButton = new Rect(offset + wWidth/2 + 140 - 36, StaticController.Unscale(StaticController.ScreenHeight())*0.4f, 72, 72);

        Rect labelRect = new Rect(offset + wWidth/2 - 256, StaticController.Unscale(StaticController.ScreenHeight())*0.4f, 512, 64);
        Rect infoLabelRect = new Rect(offset + wWidth/2 - 240, StaticController.Unscale(StaticController.ScreenHeight())*0.5f, 480, 160);

        Rect readyButton = new Rect(offset + wWidth/2 - 64, infoLabelRect.yMax + 16, 128, 72);
        Rect homeButton = new Rect(12, 12, 64, 64);

        int width = (int)StaticController.Unscale(StaticController.ScreenWidth());
        int height = (int)StaticController.Unscale(StaticController.ScreenHeight());
        Rect windowRect = new Rect(0, 0, width, height);

        GUI.BeginGroup(windowRect);

        //PANEL IMAGE
        GUI.DrawTextureWithTexCoords(new Rect(0, 0, StaticController.Unscale(StaticController.ScreenWidth()), StaticController.Unscale(StaticController.ScreenHeight())),
            BGTex,
            new Rect(0,0,StaticController.Unscale(StaticController.ScreenWidth())/64, StaticController.Unscale(StaticController.ScreenHeight())/64));
       
        //TITLE
        GUI.Label(new Rect(offset + wWidth/2 - 256, 32, 512, 32), textManager.GetText("FARM_PRACTICE_HEADER"), GUI.skin.GetStyle("largewhiteTextLabel"));

        Rect listRect = new Rect();
        // The grid's first six cells have empty labels and get icons drawn over them. Rows are
        // 630/7 = 90 units tall, which matches the 90-unit step of the icon loop below.
        string[] modesArr = new string[7];
        for (int i = 0; i < modesArr.Length; i++) modesArr[i] = string.Empty;
        modesArr[6] = textManager.GetText("FARM_FREE_PRACTICE_BUTTON");

        Texture2D[] modeIconArr = new Texture2D[7];
        modeIconArr[0] = SymbolAssets.SymbolClockModeAA();
        modeIconArr[1] = SymbolAssets.SymbolClockModeDD();
        modeIconArr[2] = SymbolAssets.SymbolClockModeAD();
        modeIconArr[3] = SymbolAssets.SymbolClockModeDA();
        modeIconArr[4] = SymbolAssets.SymbolClockModeTA();
        modeIconArr[5] = SymbolAssets.SymbolClockModeTD();
        modeIconArr[6] = null;

        practiceCategoryInt = GUI.SelectionGrid(new Rect(12, 120, 192, 630), practiceCategoryInt, modesArr, 1, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice"));
        
        for (int i = 0; i < 6; i++){
            listRect = new Rect(12, 136 + i*90, 192, 64);
            if (modeIconArr[i] != null) GUI.DrawTexture(listRect, modeIconArr[i], ScaleMode.StretchToFill );
        }


        // When the player switches to a category with fewer levels, the level is clamped to that
        // category's top level, or reset to 0 in the lite version.
        if (farmPracticeLevel >= farmMaxPracticeLevel[practiceCategoryInt]){
            if (StaticController.instance.liteVersion) farmPracticeLevel = 0;
            else farmPracticeLevel = farmMaxPracticeLevel[practiceCategoryInt]-1;
        }

        GUI.Label(new Rect(offset + wWidth/2-320, 192, 640, 64), "- "+textManager.GetText("FARM_PRACTICE_CATEGORY_" + (practiceCategoryInt + 1)) + " -", GUI.skin.GetStyle("mediumwhiteTextLabel"));
        GUI.Label(labelRect, textManager.GetText("MINIGAME_SETTINGS_DIFFICULTY") + " " + (farmPracticeLevel + 1), GUI.skin.GetStyle("mediumwhiteTextLabel"));

        if (farmPracticeLevel > 0){
            // The button is rescaled on iPhone and keeps its full click area. The symbol is then
            // drawn in a rect adjusted by ScaleRect afterwards.
            if (StaticController.iPhoneCheck) minusButton = StaticController.RescaleButton(minusButton, AnchorPoint.CenterCenter);
            if (GUI.Button(minusButton, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice"))){
                StartCoroutine(PlayRegularAudio("buttonPress", false));
                farmPracticeLevel--;
            }
            minusButton = StaticController.ScaleRect(minusButton, -12);
            GUI.DrawTexture(minusButton, SymbolAssets.SymbolMinus(), ScaleMode.StretchToFill);
        }

        if (farmPracticeLevel < farmMaxPracticeLevel[practiceCategoryInt]-1){
            if (StaticController.iPhoneCheck) plusButton = StaticController.RescaleButton(plusButton, AnchorPoint.CenterCenter);
            if (GUI.Button(plusButton, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice"))){
                StartCoroutine(PlayRegularAudio("buttonPress", false));
                farmPracticeLevel++;
            }
            plusButton = StaticController.ScaleRect(plusButton, -12);
            GUI.DrawTexture(plusButton, SymbolAssets.SymbolPlus(), ScaleMode.StretchToFill);
        }

        GUI.Label(infoLabelRect, textManager.GetText("FARM_PRACTICE_INFO_"+(practiceCategoryInt+1)+"_"+(farmPracticeLevel+1)), GUI.skin.GetStyle("smallWhiteTextLabel"));

        // A category with no available levels shows the lite-version notice and an unlock button
        // instead of the ready button.
        if (farmMaxPracticeLevel[practiceCategoryInt] > 0){
            if (StaticController.iPhoneCheck) readyButton = StaticController.RescaleButton(readyButton, AnchorPoint.CenterCenter);
            if (GUI.Button(readyButton, string.Empty, obranorGuiSkin.GetStyle("updatedGreenButtonSharpSlice"))){
                StartCoroutine(PlayRegularAudio("buttonPress", false));
                if (practiceCategoryInt == 6){
                    practiceMenu = false;
                    DateTime dt = DateTime.Now;
                    int h = DateTime.Now.Hour;
                    int m = DateTime.Now.Minute;
                    TogglePracticeClock(true, h, m);
                }
                else{
                    int val = 0;
                    for (int i = 0; i < practiceCategoryInt; i++) val += farmMaxPracticeLevel[i];
                    val += farmPracticeLevel;
                    practiceMenu = false;
                    practiceCounter = 0;
                    SetDayCurrent(val);

                }
            }
            readyButton = StaticController.ScaleStandardWideButton(readyButton);
            GUI.DrawTexture(readyButton, SymbolAssets.SymbolThumbUp(), ScaleMode.StretchToFill);
        }else{
            Rect noPlayLabel = new Rect(StaticController.Unscale(StaticController.ScreenWidth())*0.35f, StaticController.Unscale(StaticController.ScreenHeight()) - 100, 480, 100);
            Rect unlockButtonRect = new Rect(StaticController.Unscale(StaticController.ScreenWidth()) - 160, StaticController.Unscale(StaticController.ScreenHeight()) - 140, 140, 140);

            GUI.color = new Color32(252, 149, 48, 255);
            GUI.Label(noPlayLabel, textManager.GetText("LITE_VERSION_INFO"), GUI.skin.GetStyle("smallWhiteTextLabel"));
            GUI.color = new Color32(255, 255, 255, 255);
            if (GUI.Button(unlockButtonRect, string.Empty, GUI.skin.GetStyle("empty"))) StartCoroutine((StaticController.instance as StaticController).DisplayStoreQuestionLite());
            GUI.DrawTexture(unlockButtonRect, progressLock, ScaleMode.StretchToFill);            
        }

        // The home button uses the other skin, and guiSkin is restored afterwards for the symbol
        // drawn on top. Going home re-enables the menu controller's GUI, restarts its animation
        // and downloads data.
        GUI.skin = obranorGuiSkin;
        if (StaticController.iPhoneCheck) homeButton = StaticController.RescaleButton(homeButton, AnchorPoint.TopLeft);
        if (GUI.Button(homeButton, string.Empty, GUI.skin.GetStyle("updatedYellowButtonSlice"))){
            StartCoroutine(PlayRegularAudio("buttonPress", false));
            practiceMenu = false;
            mc.GUIEnabled = true;
            mc.InitMenuAnimation();
            mc.DownloadData();
        }
        
        GUI.skin = guiSkin;
        homeButton = StaticController.ScaleRect(homeButton, -8);
        homeButton.y -= 4;
        GUI.DrawTexture(homeButton, SymbolAssets.SymbolHome(), ScaleMode.StretchToFill);
        GUI.EndGroup();
    }
    #endregion



    #endregion
}
