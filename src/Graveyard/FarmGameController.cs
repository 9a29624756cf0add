/*
 * Runs the farm clock game round by round. Each frame, Update reads clicks, collects coins and
 * poo, moves held food, and advances gameState from ClockReward through Feed or Poo and
 * FeedReward. Once the last activity is done, that leads to EndGame, or to RestartGame when
 * practicing. The time setup methods fill start_time_keeper with each round's starting time and
 * time_keeper with its target time; both must be filled before the state machine indexes them by
 * currentActivity. The camera script's passed-minutes count is the shared clock, which
 * UpdateGUIClock turns into current_time_hrs and current_time_mins; those values also choose day
 * or night.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class FarmGameController : MonoBehaviour
{
    void DebugInput()
    {
        // Debug keys work only when StaticController exists and its debug flag is set.
        if (StaticController.instance && StaticController.instance.debug)
        {
            if (Input.GetKeyDown("j")) SpawnAllCollectibles();
            // Each press of k does one game step in priority order: collect one coin, else clear
            // one poo, else skip the current feed, else submit a time attempt.
            if (Input.GetKeyDown("k"))
            {
                if (coinList.Count > 0)
                {
                    // The break makes the loop handle only the first coin in the list.
                    foreach (GameObject coinObject in coinList)
                    {
                        RewardCoin coinScript = coinObject.GetComponent("RewardCoin") as RewardCoin;
                        AddTempZen(coinScript.GetValue());
                        coinScript.Collected();
                        StartCoroutine(PlayRegularAudio("coinPickup"));
                        break;
                    }

                }
                else if (currentPen.m_poo_list.Count > 0)
                {
                    foreach (GameObject pooObject in currentPen.m_poo_list)
                    {
                        Poo pooScript = pooObject.GetComponent("Poo") as Poo;
                        // Rewards the same two coins a clicked poo gives, spawned at the origin
                        // since there is no click position.
                        StartCoroutine(SpawnDelayedCoins(2, 1, Vector3.zero));
                        pooScript.Die(true);
                        // Holds back the next state change for four seconds so the spawned coins
                        // can appear first.
                        nextEventTimer = 4;
                        break;
                    }
                }
                else if (gameState == FarmGameState.Feed)
                {
                    gameState = FarmGameState.FeedReward;
                    // The schedule animation is stopped and restarted by name, because Unity's
                    // StopCoroutine with a string only stops coroutines that were started with
                    // that same string.
                    StopCoroutine("AnimateSchedule");
                    animatingSchedule = 0;
                    StartCoroutine("AnimateSchedule");
                }
                else {
                    SetTimeAttempt(bigClockMode[currentActivity], new Vector2(140, 80));
                }
            }
        }
    }

	public IEnumerator IntroAlpha(bool show)
	{
		// MoveTowards steps at 2 units per second, so a full fade between 0 and 1 takes half a
		// second and ends exactly on the target, which ends the loop.
		float targetAlpha = (show ? 1.0f : 0.0f);
		while (introAlpha != targetAlpha)
		{
			introAlpha = Mathf.MoveTowards(introAlpha, targetAlpha, Time.deltaTime * 2.0f);
			yield return null;
		}
	}

	public IEnumerator NextIntroStage(float dur)
	{
		// Advances the stage, then fades in, holds for dur seconds and fades out, in that order.
		introStage++;
		yield return StartCoroutine(IntroAlpha(true));
		yield return new WaitForSeconds(dur);
		yield return StartCoroutine(IntroAlpha(false));
	}

    public void Update()
    {
        // The time scroll widgets need per-frame updates only while a clock is being edited or
        // practised.
        if (editingClock || practiceClock)
        {
            timeScroll.DoUpdate();
            hTimeScroll.DoUpdate();
        }

        // The pointer's y is flipped because screen input counts from the bottom while GUI rects
        // count from the top.
        Vector2 rectCheck = new Vector2(StaticController.InputMousePosition().x, StaticController.ScreenHeight() - StaticController.InputMousePosition().y);
		if (StaticController.instance)
		{
			// && binds tighter than ||, so scene clicks are ignored when the GUI is locked, or
			// when the pointer is over the scaled schedule rect while the GUI is shown.
			ignoringRaycast = (StaticController.instance.GUILocked || StaticController.ScaledRect(scheduleRect).Contains(rectCheck) && showGUI);
		}
		if (sceneStarted && !dayTransition)
		{
			if (!(StaticController.WindowOverlap()))
			{
				Inputs();
			}

			
			// ------------------------------------------------------------
			// If GUI interaction was made, wait for changeover
			// 3 types of events; 1: no rewards -> clock, 2: rewards -> clock ... clock -> feed.
			if (backActive > 0) backActive = Mathf.MoveTowards(backActive, 0, Time.deltaTime);
			// nextEventTimer counts down a grace period after rewards spawn; rewardsGone needs
			// both no live coins and the timer at or below zero.
			if (nextEventTimer > 0) nextEventTimer -= Time.deltaTime;
			bool rewardsGone = coinList.Count <= 0 && nextEventTimer <= 0;

			bool feedCheck = gameState == FarmGameState.FeedReward && rewardsGone;
			bool pooCheck = gameState == FarmGameState.Poo && currentPen.m_poo_list.Count == 0 && rewardsGone;

			if (gameState == FarmGameState.ClockReward && rewardsGone)
			{
				// Picks the next event from parity. In normal play, activity 0 feeds and activity
				// 1 makes poo; in practice the parity comes from practiceCounter + 1.
				int typeDetermined = practicing ? (practiceCounter + 1) % 2 : currentActivity % 2;
				switch (typeDetermined)
				{
					case 0:
						gameState = FarmGameState.Feed;
						break;
					case 1:
						gameState = FarmGameState.Poo;
						// Poo must exist before entering the Poo state, because pooCheck treats an
						// empty poo list as already cleaned.
						currentPen.SpawnPoo(poo);
						break;
					default:
						gameState = FarmGameState.Feed;
						break;
				}
			}
			else if (feedCheck || pooCheck)
			{
				int tempFeedTimes = feeding_times;
				// Moves to the next activity while one remains, since currentActivity runs from 0
				// to feeding_times - 1.
				if (currentActivity < (feeding_times - 1))
				{
					currentActivity++;
					foodSpawned = 0;
					// Resets food counters and the three food stacks so the next feed round starts
					// fresh.
					foodStack = new int[3] { 1, 1, 1 };
					gameState = FarmGameState.Clock;
					// The old minute count is kept so UpdateGUIClock can animate from it up to the
					// new value.
					int passedMins = cameraScript.GetPassedMinutes();
					// Passed minutes are the next start time minus the day's startTime, both in
					// minutes; for example, startTime 7 and a start of 9:30 give 570 - 420 = 150.
					cameraScript.SetPassedMinutes((int)(start_time_keeper[currentActivity].x * 60 + start_time_keeper[currentActivity].y - (startTime * 60)));
					StopCoroutine("UpdateGUIClock");
					StartCoroutine("UpdateGUIClock", passedMins);
					StartCoroutine(SetDaytime((current_time_hrs >= timeMorning && current_time_hrs < timeEvening)));
					// Follow-up clock types get follow-up audio; every other type hears the target
					// time read out.
					if (bigClockMode[currentActivity] == ClockType.FollowupToAnalogue || bigClockMode[currentActivity] == ClockType.FollowupToDigital) StartCoroutine(AudioFollowupString((int)time_keeper[currentActivity].x, (int)time_keeper[currentActivity].y));
					else StartCoroutine(AudioClockString((int)time_keeper[currentActivity].x, (int)time_keeper[currentActivity].y));

					// During the tutorial, finishing a reward step outside practice moves the
					// tutorial on one stage.
					if (StaticController.tutorialStage == TutorialStage.Reward && !practicing) NextTutorialStage(StaticController.tutorialStage + 1);
				}
				else
				{
					if (practicing)
					{
						// Practice clears used times so RestartGame can draw a new set without
						// CheckFeedTimes rejecting them as repeats.
						feed_times.Clear();
						StartCoroutine(RestartGame(true));
					}
					else
					{
						// Store progression
						if(!MissionManager.IsMissionMode()){
							// Quest progress is stored only outside mission mode.
							QuestCompleted(progCurrentQuest);
						}
						StartCoroutine(EndGame());
					}
				}
			}
			else if (gameState == FarmGameState.Feed)
			{
				// Feeding ends once as many food items were dropped as there are animals in the
				// current pen.
				if (foodSpawned >= currentPen.m_animal_list.Count)
				{
					gameState = FarmGameState.FeedReward;
					StopCoroutine("AnimateSchedule");
					animatingSchedule = 0;
					StartCoroutine("AnimateSchedule");
				}
			}
		}


		// ------------------------------------------------------------
		// Update all GUI objects
		for (int i = 0; i < gui_objects.Count; i++)
		{
			// Every GUI object is updated first, and the dead ones are removed in a separate pass
			// after.
			GuiObject guiObject = gui_objects[i];
			guiObject.Update();
		}

		// ------------------------------------------------------------
		// Kill any excess GUI objects
		for(int i = 0; i < gui_objects.Count; i++)
			gui_objects[i].CheckDead();

		// ------------------------------------------------------------
		// Check if cursor is grabbing an animal
		if (action_timer > 0 && zoomLevel == 1)
		{
			// The grab timer only runs at the default zoom level; when it expires, the round is
			// marked as having had an action.
			action_timer -= Time.deltaTime;
			if (action_timer <= 0)
			{
				action_made_on_round = true;
			}
		}
		if (myInput)
		{
			int zLayerMask = 1 << 8;
			RaycastHit rayCstHit = new RaycastHit();
			Ray ray = new Ray();
			RaycastHit[] hits = null;
			// A click only reaches scene objects when the GUI is not blocking it, the scene has
			// started, interaction is allowed and a main camera exists.
			if (myInput.GetPressed() && !ignoringRaycast && sceneStarted && canInteract && Camera.main != null)
			{
				// throws a ray at the z-layer that the poo lies in
				ray = Camera.main.ScreenPointToRay(StaticController.InputMousePosition());
				// All hits along the ray are gathered, so a coin or poo behind another collider
				// can still be clicked.
				hits = Physics.RaycastAll(Camera.main.transform.position, ray.direction, Mathf.Infinity);
				if (hits.Length > 0)
				{
					bool pooFound = false;

					for (int i = 0; i < hits.Length; i++)
					{
						// The first pass looks only for coins and poo, so collectibles take
						// priority over poking animals anywhere in the same hit list.
						if (hits[i].transform.tag == "ZenCoin")
						{
							RewardCoin coinMngr = hits[i].transform.GetComponent("RewardCoin") as RewardCoin;
							coinMngr.Collected();
							StartCoroutine(PlayRegularAudio("coinPickup"));
							pooFound = true;
							break;
						}
						// Poo is found by the clone name Unity gives instantiated objects, not by
						// a tag.
						if (hits[i].transform.gameObject.name == "Poo(Clone)")
						{
							Poo pooScript = hits[i].transform.GetComponent("Poo") as Poo;
							// The two coins spawn at the poo's position, with height clamped to at
							// least zero so they do not start below ground.
							StartCoroutine(SpawnDelayedCoins(2, 1, new Vector3(hits[i].transform.position.x, Mathf.Max(0, hits[i].transform.position.y), hits[i].transform.position.z)));
							pooScript.Die(true);
							pooFound = true;
							nextEventTimer = 4;
							break;
						}

						//Do not accept clicks on parts of the body etc, don't be silly!
					}
					if (!pooFound)
					{
						for (int i = 0; i < hits.Length; i++)
						{
							// The root object's tag is checked so clicks on any child collider of
							// an animal count; animals only react at zoom level 1.
							if (hits[i].collider.transform.root.gameObject.CompareTag("FarmAnimal") && zoomLevel == 1)
							{
								FarmAnimal animal = hits[i].collider.transform.root.gameObject.GetComponent("FarmAnimal") as FarmAnimal;
								animal.Poked();
								break;
							}
							if (hits[i].transform.tag == "FarmHamster")
							{
								FarmHamster hamster = hits[i].transform.GetComponent("FarmHamster") as FarmHamster;
								StartCoroutine(hamster.Hit(this));
								break;
							}
							if (hits[i].transform.tag == "Apple")
							{
								FarmApple apple = hits[i].transform.GetComponent("FarmApple") as FarmApple;
								StartCoroutine(apple.Hit(this));
								break;
							}
						}


					}
				}
			}
			else if (myInput.GetPressed() && progressionChart && Camera.main != null)
			{
				ray = Camera.main.ScreenPointToRay(StaticController.InputMousePosition());
				if (Physics.Raycast(Camera.main.transform.position, ray.direction, out rayCstHit, Mathf.Infinity))
				{
					if (rayCstHit.collider.CompareTag("FarmTrophy"))
					{
						Trophy tropScr = rayCstHit.transform.GetComponent("Trophy") as Trophy;
						StartCoroutine(tropScr.Poked());
					}
				}
			}


		}

		// ------------------------------------------------------------
		// If item is held, move it towards the cursor
		if (heldItem != null && Camera.main != null)
		{
			RaycastHit rayCstHit = new RaycastHit();
			if (Physics.Raycast(Camera.main.transform.position, Camera.main.ScreenPointToRay(StaticController.InputMousePosition()).direction, out rayCstHit, Mathf.Infinity))
			{
				// The held item floats two units above the surface under the pointer, clamped into
				// the pen; it only follows the pointer during feed events.
				Vector3 holdPosition = rayCstHit.point + new Vector3(0, 2, 0);
				holdPosition = currentPen.AdjustToPen(holdPosition);
				if (farmEventType == FarmEventType.Feed) heldItemScript.SetDestination(holdPosition);
			}

			// Releasing the left mouse button drops the food, counts it toward foodSpawned and
			// spawns coinFeedValue coins at ground level under it.
			if (Input.GetMouseButtonUp(0))
			{
				int penNum;
				if (farmEventType == FarmEventType.Feed)
				{
					StartCoroutine(heldItemScript.Release());
					heldItem = null;
					penNum = PenContains(heldItemScript.transform.position);
					currentPen.FoodDropped(heldItemScript.transform.position, heldItemScript.GetMyType(), heldItemScript);
					// Restarts the short grab timer so the drop counts as an action once it runs
					// out.
					action_timer = 0.2f;
					foodSpawned++;
					StartCoroutine(SpawnDelayedCoins(2, coinFeedValue, new Vector3(heldItemScript.transform.position.x, 0, heldItemScript.transform.position.z)));
					nextEventTimer = 4;
				}
			}
		}

		// Debug keys are handled last, after normal input for the frame.
		DebugInput();
    }

    public void LateUpdate()
    {
        // Cleared at the end of every frame so a click check holds for one frame only.
        prevClickCheck = false;
    }

    public void SetStartTimes(int questStartTime, int precision, int maxForwardJump)
    {
        Debug.Log("Set start times");

        // One more slot than feeding_times, because each event's target time must fall before the
        // next start time.
        start_time_keeper = new Vector2[feeding_times + 1];
		int[] presets = new int[5] { 0, 5, 10, 20, 30 };
		int z;
		// A precision of -1 means a random minute step from the presets; minutes are then a random
		// multiple of that step, and a step of 0 gives whole hours.
		z = (precision != -1 ? precision : presets[Random.Range(0, 5)]);
		int useZ = z;

		// For follow-up clocks in quests with random forward jumps, the minute step is forced to
		// 5.
		if(quest_list[progCurrentQuest].m_forwardIsRandom) if (bigClockMode[0] == ClockType.FollowupToAnalogue || bigClockMode[0] == ClockType.FollowupToDigital) useZ = 5;

        start_time_keeper[0] = new Vector2(questStartTime, useZ == 0 ? 0 : Random.Range(0, 60 / useZ) * useZ);
        for (int i = 1; i < feeding_times + 1; i++)
        {
            int tempTime, tempMin;
            while (true)
            {
				z = (precision != -1 ? precision : presets[Random.Range(0, 5)]);
                // Each start hour lies at least two hours after the previous one, and at most
                // maxForwardJump hours further on.
                tempTime = (int)Random.Range(start_time_keeper[i - 1].x + 2, start_time_keeper[i - 1].x + 2 + maxForwardJump);
				useZ = z;
				if(quest_list[progCurrentQuest].m_forwardIsRandom) if (bigClockMode[i] == ClockType.FollowupToAnalogue || bigClockMode[i] == ClockType.FollowupToDigital) useZ = 5;
				tempMin = useZ == 0 ? 0 : Random.Range(0, 60 / useZ) * useZ;
                string checkString = tempTime.ToString() + tempMin.ToString();
                
                // A candidate is redrawn until CheckFeedTimes reports it unused; a fresh time is
                // recorded as it is accepted.
                if (!CheckFeedTimes(checkString))
                {
                    break;
                }
            }
            // Check for duplicate times
            start_time_keeper[i] = new Vector2(tempTime, tempMin);
        }
        // Start times share feed_times for the repeat check only, so the list is emptied before
        // target times are drawn.
        feed_times.Clear();
    }



    public void SetEventTimes(int questStartTime, int precision, int[] timeSpan)
    {
        Debug.Log("Using TimeSpan [" + timeSpan[0] + "," + timeSpan[1] + "]");
        time_keeper = new Vector2[feeding_times];
        int[] presets = new int[5] { 0, 5, 10, 20, 30 };
        for (int i = 0; i < feeding_times; i++)
        {
            // The start time in minutes is computed here but not used by the loop.
            int z = (int)(start_time_keeper[i].x * 60 + start_time_keeper[i].y);
            // A jump of -1 means a random target between the start hour plus one and the next
            // start hour; any other value is a fixed minute offset from the start time.
            if (presetTimeJump[i] == -1)
            {
                int tempTime, tempMin;
                while (true)
                {
                    int y = (precision != -1 ? precision : presets[Random.Range(0, 5)]);
                    // The float overload of Random.Range is used here because start_time_keeper
                    // holds floats, and the result is truncated to an int hour.
                    tempTime = (int)Random.Range(start_time_keeper[i].x + 1, start_time_keeper[i + 1].x);
                    tempMin = (y == 0 ? 0 : Random.Range(0, 60 / y) * y);
                    string checkString = tempTime.ToString() + tempMin.ToString();
                    if (!CheckFeedTimes(checkString))
                    {
                        break;
                    }
                }
                // Check for duplicate times
                // Ensure target is completable before next time point
                time_keeper[i] = new Vector2(tempTime, tempMin);
            }
            else
            {
                // In practice mode the jump is taken from a random preset slot instead of this
                // event's own slot.
                int z2 = i;
                int finLoop = 0;
                if (practicing)
                {
                    z2 = Random.Range(0, quest_list[progCurrentQuest].m_preset.Length);
                }
                int tempTime, tempMin;
                while (true)
                {
                    int y = Random.Range(timeSpan[0], timeSpan[1]);
                    // Adds a random extra hour span and whole hours of the jump. For example,
                    // start 7:40, jump 30 and y = 1 give hour 8 and minute 70, which wraps to 9:10
                    // below.
                    tempTime = (int)(Mathf.Floor(start_time_keeper[i].x) + y + (Mathf.Floor(presetTimeJump[z2] / 60)));
					Debug.Log ("Hr set to " + tempTime + ", from " + start_time_keeper[i].x + " + " + (y + (Mathf.Floor(presetTimeJump[z2] / 60))));
                    tempMin = (int)start_time_keeper[i].y + presetTimeJump[z2];
                    if (tempMin >= 60)
                    {
                        tempMin -= 60;
                        tempTime++;
                    }
                    finLoop++;
                    // Retries until the hour falls before the next start hour, giving up after 50
                    // tries.
                    if (tempTime < start_time_keeper[i + 1].x || finLoop >= 50)
                    {
                        break;
                    }
                }
				// After the tries run out, the hour is clamped to one before the next start hour
				// so the target stays reachable.
				if (tempTime >= start_time_keeper[i + 1].x) tempTime = (int)(start_time_keeper[i + 1].x - 1);
                time_keeper[i] = new Vector2(tempTime, tempMin);
            }
        }
    }
    /// <summary>
    /// Draws each round's start time and target time together, chaining every round to begin an
    /// hour after the previous target's hour.
    /// </summary>
    public void SetupAssignmentTimes(int questStartTime, int startPrecision, int targetPrecision, int[] timeSpan, int maxForwardJump)
    {
        // First, let us determine the extreme starting times.
        start_time_keeper = new Vector2[feeding_times + 1];
        // Sized like start_time_keeper, so both arrays have feeding_times + 1 entries.
        time_keeper = new Vector2[feeding_times + 1];
        // Let's initiate the first values
        int tempStartHour = questStartTime;
		// The start precision is used as the minute step for start times.
		int tempStartMin = startPrecision;
        for (int i = 0; i < (feeding_times + 1); i++)
        {
            // First, select a starting time possibility
            int heldHour = Random.Range(tempStartHour, tempStartHour + 3);
            // The integer Random.Range excludes its maximum, so the start hour is 0 to 2 hours
            // after tempStartHour before wrapping past midnight.
            if (heldHour >= 24) heldHour -= 24; // Loop back around after calculating randomized timespan
											   // Next, determine how much freedom there is in the starting point
			int newtimeSpan = Random.Range(timeSpan[0], timeSpan[1]+1);
            int tempEndHour = heldHour + newtimeSpan;
			int heldStartMin = startPrecision;
			// Follow-up clocks in random-jump quests use a 5-minute start step when the span is
			// zero or the target precision is 30.
			if(quest_list[progCurrentQuest].m_forwardIsRandom) if (bigClockMode[i] == ClockType.FollowupToAnalogue || bigClockMode[i] == ClockType.FollowupToDigital) if(newtimeSpan == 0 || targetPrecision == 30) heldStartMin = 5;
			int itCou = 0;
			int heldMin, jumpIndx, randAddedMin;
			while (true)
			{
				// Example: a step of 10 gives a minute of 0, 10 and so on up to 50.
				heldMin = heldStartMin == 0 ? 0 : Random.Range(0, 60 / heldStartMin) * heldStartMin;
				if (heldMin >= 60)
				{
					heldMin -= 60;
					heldHour++;
					tempEndHour++;
				}
                jumpIndx = Random.Range(0, quest_list[progCurrentQuest].m_preset.Length);
                // For quest indices of 63 and above, a start minute of 0 has about even odds of
                // being replaced so that minute plus jump lands exactly on 60.
                if(progCurrentQuest >= 63 && heldMin == 0 && Random.Range(-1f, 1f) <= 0) {
                    heldMin = 60 - presetTimeJump[jumpIndx];
                }
				randAddedMin = heldMin + presetTimeJump[jumpIndx];
				itCou++;
				// Those quests redraw until minute plus jump is at most 60; lower quests accept
				// the first draw.
				if (randAddedMin <= 60 || progCurrentQuest < 63)
				{
					break;
				}
			}
			// Overflow moves into the end hour. For example, start 9:40 with a jump of 30 and a
			// span of 1 gives the target 11:10.
			if (randAddedMin >= 60)
			{
				randAddedMin -= 60;
				tempEndHour++;
			}
			start_time_keeper[i] = new Vector2(heldHour, heldMin);
			time_keeper[i] = new Vector2(tempEndHour, randAddedMin);
			// The next round starts the hour after this round's target hour, wrapping at 24.
			tempStartHour = tempEndHour+1;
            if(tempStartHour >= 24) tempStartHour -= 24;
        }

    }

    /// <summary>
    /// The key is the hour digits followed by the minute digits. Returns true for a repeat;
    /// otherwise it records the key and returns false, so every check of a new value also reserves
    /// it.
    /// </summary>
    public bool CheckFeedTimes(string val)
    {
        foreach (string checkVal in feed_times)
        {
            if (checkVal == val)
            {
                return true;
            }
        }
        feed_times.Add(val);
        return false;
    }

    public IEnumerator UpdateGUIClock(int useTime)
    {
        // Zero snaps the displayed clock straight to the camera's minutes; any other value
        // animates up from that many minutes.
        if (useTime == 0)
        {
            // Repeat wraps hours into 0 to 23 and minutes into 0 to 59.
            current_time_hrs = (int)Mathf.Repeat(startTime + Mathf.Floor(cameraScript.GetPassedMinutes() / 60.0f), 24);
            current_time_mins = (int)Mathf.Repeat(cameraScript.GetPassedMinutes(), 60);

        }
        else
        {
            float oldTime = useTime;
            int toTime = cameraScript.GetPassedMinutes();
            while (oldTime < toTime)
            {
                current_time_hrs = (int)Mathf.Repeat(startTime + Mathf.Floor(oldTime / 60.0f), 24);
                current_time_mins = (int)Mathf.Repeat(oldTime, 60);
                // Lerping toward 15 minutes past the target overshoots it, so the loop ends in
                // finite time instead of creeping ever closer.
                oldTime = Mathf.Lerp(oldTime, toTime + 15, Time.deltaTime * 5);
                yield return null;
            }
            // The display is set to the exact value after the animation, so the overshoot never
            // shows as the final time.
            current_time_hrs = (int)Mathf.Repeat(startTime + Mathf.Floor(cameraScript.GetPassedMinutes() / 60.0f), 24);
            current_time_mins = (int)Mathf.Repeat(cameraScript.GetPassedMinutes(), 60);
        }

        // Daytime runs from timeMorning up to but not including timeEvening.
        StartCoroutine(SetDaytime((current_time_hrs >= timeMorning && current_time_hrs < timeEvening)));
    }

    public void CheckIfFed()
    {
        // Refreshes the displayed time in the same way as UpdateGUIClock's snap, but without
        // changing day or night.
        current_time_hrs = (int)Mathf.Repeat(startTime + Mathf.Floor(cameraScript.GetPassedMinutes() / 60.0f), 24);
        current_time_mins = (int)Mathf.Repeat(cameraScript.GetPassedMinutes(), 60);
    }

    public IEnumerator EndGame()
    {
        // Clearing sceneStarted stops Update's event flow and scene clicks for the rest of the
        // ending.
        sceneStarted = false;

        // Only a finished final round outside practice gets the camera pan upward and the wait.
        if (currentActivity == feeding_times - 1 && gameState == FarmGameState.FeedReward && !practicing)
        {
            cameraScript.SetPanPosition(cameraScript.GetPosition() + new Vector3(0, 10, 0), cameraScript.GetRotation(), 2.0f);
            yield return new WaitForSeconds(3.0f);
        }

        if(MissionManager.IsMissionMode()){
            // In mission mode, the segment result is recorded once correct answers reach the
            // quest's round count, and the counters are then reset.
            if(correctAnswers >= currentMission.associatedQuest.m_max_rounds){
                MissionManager.MissionWasCompleted();
                GameDataManager.AddSegmentResult(currentMission.segmentTag, missionCorrects, missionAttempts, currentMission.id);
                missionAttempts = 0;
                missionCorrects = 0;
            }
            RemoveSceneStuff();
            showMissionResults = true;
            StaticController.instance.SetWindowJiggle(750, 500, (int)PopupTypes.MissionModeInfo);
        }else{
            int maxRounds = 5;
            // Outside mission mode, a result is recorded after five correct answers or three
            // attempts, using the day-based name from CreateGameDef.
            if(correctAnswers >= maxRounds || missionAttempts >= 3){
                GameDataManager.AddSegmentResult(CreateGameDef(), missionCorrects, missionAttempts, APIStrings.noMission.ToString());
                missionAttempts = 0;
                missionCorrects = 0;
            }
            // The scene is cleared between closing and reopening the GUI transition, so teardown
            // is hidden behind it.
            yield return StartCoroutine(GUITransitionClose(0,  (int)StaticController.Unscale(StaticController.ScreenWidth()), false));
            yield return new WaitForSeconds(0.8f);

            if (currentActivity == feeding_times - 1 && gameState == FarmGameState.FeedReward && !practicing)
            {
                StartCoroutine(PlayInstructionAudio("goodWork" + Random.Range(1, 3)));
                yield return StartCoroutine(GunnartApproves());
                if(StaticController.tutorialStage == TutorialStage.Click) NextTutorialStage(StaticController.tutorialStage + 1);
            }
            RemoveSceneStuff();

            // Practice returns to the practice menu, and normal play opens the progression chart
            // at the matching tier.
            if(practicing) practiceMenu = true;
            else
            {
                progressionChart = true;
                progTier = FindCorrectTier();
                if (StaticController.tutorialStage == TutorialStage.Inactive) StartCoroutine(musicScript.FadeIn());
            }
            yield return StartCoroutine(GUITransitionOpen(0,  (int)StaticController.Unscale(StaticController.ScreenWidth())));
        }
    }
	
	public void TrackingOnLevelCompleted(int level, float score)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("af_level", level.ToString());
		// The score is sent as text with two decimals, and the level is part of the event name.
		dict.Add("af_score", score.ToString("F2"));
		StaticController.instance.TrackRichEvent("af_level_achieved_" + level, dict);
	}
    
    public string CreateGameDef(){
        int day = quest_list[progCurrentQuest].m_day;
        day += 1;
        string addStr = string.Empty;

        int dayInMode = day;
        string tempLangStr = StaticController.instance.language;
        // Only the "swe" test picks the first name set, so a school service language of "eng"
        // always gets that set.
        if(StaticController.instance.schoolServiceLanguage == "eng") tempLangStr = "swe";

        // Days are grouped in blocks of eleven, one block per mode, with the day renumbered inside
        // its block. For example, m_day 13 becomes day 14, which gives digitalToDigital day 3,
        // padded to "03".
        if(day >= 1 && day < 12){
            addStr = tempLangStr == "swe" ? "farm_analogueToAnalogue" : "farm-en_analogueToAnalogue";
        }else if(day >= 12 && day < 23){
            addStr = tempLangStr == "swe" ? "farm_digitalToDigital" : "farm-en_digitalToDigital";
            dayInMode = dayInMode - 11;
        }else if(day >= 23 && day < 34){
            addStr = tempLangStr == "swe" ? "farm_analogueToDigital" : "farm-en_analogueToDigital";
            dayInMode = dayInMode - 22;
        }else if(day >= 34 && day < 45){
            addStr = tempLangStr == "swe" ? "farm_digitalToAnalogue" : "farm-en_digitalToAnalogue";
            dayInMode = dayInMode - 33;
        }else if(day >= 45 && day < 56){
            addStr = tempLangStr == "swe" ? "farm_analogueToText" : "farm-en_analogueToText";
            dayInMode = dayInMode - 44;
        }else if(day >= 56 && day < 67){
            addStr = tempLangStr == "swe" ? "farm_digitalToText" : "farm-en_digitalToText";
            dayInMode = dayInMode - 55;
        }
        // Days outside 1 to 66 leave the mode name empty, giving just the two-digit number.
        addStr = addStr + dayInMode.ToString("00");

        return addStr;
    }

    public void RemoveSceneStuff()
    {
        int i = 0;
		// The decrement and increment in the loop header cancel out, so the index moves forward
		// only through the increment in the body.
		for (; i < coinList.Count; i--, i++)
		{
			RewardCoin coinMngr = coinList[i].GetComponent("RewardCoin") as RewardCoin;
			coinMngr.Collected();
			i++;
		}
        CancelInvoke("AnimalNoise");
        // Birds are found by tag and given a delayed destroy, and the bird and animal-noise
        // invokes are cancelled.
        GameObject[] fBirds = GameObject.FindGameObjectsWithTag("FarmBird");
        for(int i2 = 0; i2 < fBirds.Length; i2++){
            Bird birdMngr = fBirds[i2].GetComponent("Bird") as Bird;
            birdMngr.DelayedDestroy();
        }
        CancelInvoke("SpawnBird");
        canInteract = true;
        editingClock = false;
        mistakes = 0;
        correctAnswers = 0;
        foodStack = new int[3] { 1, 1, 1 };
        foodSpawned = 0;
        nextEventTimer = 0;
        showHelp = false;
        showGUI = true;
        // The GUI list is cleared before ResetScene, and the menu camera is then brought back in
        // place of the game camera.
        gui_objects.Clear();
        ResetScene();

        cameraGame.enabled = false;
        cameraMenu.enabled = true;

        // Zen gathered this round is banked only at teardown and then cleared.
        AddZen(collectedZenThisRound);
        collectedZenThisRound = 0;
    }

    public bool GetDaytime()
    {
        return daytime;
    }

    public IEnumerator RestartGame(bool newTimes)
    {
        canInteract = true;
        editingClock = false;
        currentActivity = 0;
        foodSpawned = 0;
        foodStack = new int[3] { 1, 1, 1 };
        nextEventTimer = 0;
        gameState = FarmGameState.Wait;
        if (newTimes)
        {
			// A quest duration of -1 starts the day at the hour after the current clock hour,
			// wrapping at 24.
			if(quest_list[progCurrentQuest].m_duration == -1) startTime = (int)Mathf.Repeat(current_time_hrs + 1, 24);
            // Six clock modes are drawn from the quest's clock type list; the Random entry becomes
            // any enum value below ClockType.Random.
            for(int i = 0; i < 6; i++) {
				int rnd = Random.Range(0, quest_list[progCurrentQuest].m_clocktype.Length);
				if(quest_list[progCurrentQuest].m_clocktype[rnd] == (int)ClockType.Random) bigClockMode[i] = (ClockType)Random.Range(0, (int)ClockType.Random);
                else bigClockMode[i] = (ClockType)quest_list[progCurrentQuest].m_clocktype[rnd];
			}
			Debug.Log("Running from restart game");
			// The second span value is passed in as the maximum forward jump.
			SetupAssignmentTimes(startTime, quest_list[progCurrentQuest].m_startprecision, quest_list[progCurrentQuest].m_clockprecision, quest_list[progCurrentQuest].m_timeSpan, quest_list[progCurrentQuest].m_timeSpan[1]);

			// The camera's minutes are set to the first start time, and the displayed clock snaps
			// to it because it receives 0.
			cameraScript.SetPassedMinutes((int)(start_time_keeper[0].x * 60 + start_time_keeper[0].y - (startTime * 60)));
			StopCoroutine("UpdateGUIClock");
			StartCoroutine("UpdateGUIClock", 0);
		}
		else
		{
			// Lower Curtain .. somehow ..
			cameraScript.ResetTime();
			mistakes = 0;
			yield return new WaitForSeconds(0.8f);
			yield return StartCoroutine(GUITransitionClose(0,  (int)StaticController.Unscale(StaticController.ScreenWidth()), false));
			cameraScript.SetPassedMinutes((int)(start_time_keeper[0].x * 60 + start_time_keeper[0].y - (startTime * 60)));
			StopCoroutine("UpdateGUIClock");
			StartCoroutine("UpdateGUIClock", 0);
			yield return StartCoroutine(SetDaytime((current_time_hrs >= timeMorning && current_time_hrs < timeEvening)));
			
			yield return new WaitForSeconds(0.8f);
			yield return StartCoroutine(GUITransitionOpen(0,  (int)StaticController.Unscale(StaticController.ScreenWidth())));

			// Raise Curtain
		}
		
		// Both branches end in the Clock state, with the first event's time read aloud.
		gameState = FarmGameState.Clock;
		if (bigClockMode[currentActivity] == ClockType.FollowupToAnalogue || bigClockMode[currentActivity] == ClockType.FollowupToDigital) StartCoroutine(AudioFollowupString((int)time_keeper[currentActivity].x, (int)time_keeper[currentActivity].y));
		else StartCoroutine(AudioClockString((int)time_keeper[currentActivity].x, (int)time_keeper[currentActivity].y));
    }

    public void CreatePen(int hor, int vert, int id, int amount, int type, int upg)
    {
        // A scene object named PenLocation plus the id must exist, because its position anchors
        // the pen.
        GameObject basePen = GameObject.Find("PenLocation" + id);

        Vector3 penPoint = basePen.transform.position;

        Pen tempPen = new Pen(penPoint, feeding_times, type);
        pen_list.Add(tempPen);
        // The newest pen becomes currentPen, and the rest of the round acts on it.
        currentPen = tempPen;
        tempPen.controller = this;

        // Upgrade level 0 uses the standard ground, 1 uses the first upgrade, and any other value
        // uses the second.
        GameObject groundPrefab = upg == 0 ? FarmList.instance.pen_list_standard[type] : (upg == 1 ? FarmList.instance.pen_list_upg1[type] : FarmList.instance.pen_list_upg2[type]);

        tempPen.BuildPen(FarmList.instance.fence_list[type], penPoint, hor, vert, groundPrefab);
        tempPen.AddAnimal(FarmList.instance.animal_list[type], amount, animalSpeed[type], animalFoodType[type], type);
        tempPen.AddFood(FarmList.instance.food_list[type]);
        tempPen.AddZoomObject(zoomObject);
    }

    public void AddPrintedCoins(int val)
    {
        coinCounter += val;
    }

    public int PenContains(Vector3 pos)
    {
        int fPen = -1;
        int pNum = 0;
        // A pen covers x from its start to start plus width, and z from its start down to start
        // minus height, with edges excluded. The last matching pen wins, and -1 means none.
        for (int i = 0; i < pen_list.Count; i++)
        {
            Pen currentPen = pen_list[i];
            if (pos.x > currentPen.m_startPos.x && pos.x < currentPen.m_startPos.x + currentPen.m_width &&
                pos.z < currentPen.m_startPos.z && pos.z > currentPen.m_startPos.z - currentPen.m_height)
            {
                fPen = pNum;
            }
            pNum++;
        }

        return fPen;

    }
    public int GetFeedingTimes()
    {
        return feeding_times;
    }

    public int GetPassedMinutes()
    {
        return cameraScript.GetPassedMinutes();
    }
}
