/*
 * Runs the farm game's timed sequences as coroutines: ending the intro, advancing an intro stage,
 * ending a round, restarting a round, animating the clock and panning the camera in at scene
 * start. Each generator stores the controller and its arguments, and GetEnumerator returns a fresh
 * enumerator, so the same generator can be started again. On its first MoveNext the enumerator
 * builds a Steps iterator and passes on each value it yields. The steps read and change shared
 * controller state such as gameState, currentActivity, pen_list and sceneStarted. They wait on
 * other controller coroutines by yielding the Coroutine that StartCoroutine returns.
 */
using System;
using Boo.Lang;
using UnityEngine;

public partial class FarmGameController : MonoBehaviour
{
    /// <summary>
    /// Sequence that leaves the intro for the menu: hides the scene behind a closing transition,
    /// tears down the intro objects, then reopens the screen and records that the intro has been
    /// played.
    /// </summary>
    [System.Serializable]
    internal sealed class EndIntroGenerator : GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal FarmGameController controller;

        public EndIntroGenerator (FarmGameController self_)
        {
            controller = self_;
        }

        /// <summary>
        /// Each call builds a new enumerator bound to the same controller, so enumerations never
        /// share progress.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator ()
        {
            return new EndIntroEnumerator (controller);
        }

        /// <summary>
        /// Holds the intro-ending steps; the fields keep loop counters and the tractor between
        /// resumptions.
        /// </summary>
        [System.Serializable]
        internal sealed class EndIntroEnumerator : GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal Tractor tractor;

            /// <summary>
            /// Shared by the three loops in Steps; each loop resets it to 0 before use.
            /// </summary>
            internal int index;

            internal Pen pen;

            internal FarmGameController controller;

            /// <summary>
            /// Null until the first MoveNext, which creates the iterator once and reuses it on
            /// later calls.
            /// </summary>
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;

            public EndIntroEnumerator (FarmGameController self_)
            {
                controller = self_;
            }

            /// <summary>
            /// Each value from Steps is passed on through Yield and true is returned; once Steps is
            /// exhausted, YieldDefault is called and false ends the coroutine.
            /// </summary>
            public override bool MoveNext ()
            {
                if (steps == null) {
                    steps = Steps();
                }

                if (steps.MoveNext()) {
                    return Yield(2, steps.Current);
                }

                YieldDefault(1);
                return false;
            }

            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps ()
            {
                // The tutorial audio is stopped and its flag cleared before the transition, so
                // speech does not run on over the closing screen.
                controller.GetComponent<UnityEngine.AudioSource>().Stop();
                controller.tutorialSoundPlaying = false;
                // Waits for the closing transition to finish, so the cleanup below happens while
                // the screen is covered.
                yield return controller.StartCoroutine(controller.GUITransitionClose(0, (int)StaticController.Unscale((float)StaticController.ScreenWidth()), false));

                tractor = controller.tractor.GetComponent("Tractor") as Tractor;
                controller.mc.InitMenuAnimation();
                controller.mc.DownloadData();
                // The menu camera is switched on and the cinematic camera off, so only one of them
                // renders.
                controller.cameraMenu.enabled = true;
                controller.cameraCin.enabled = false;
                tractor.gameObject.SetActive(true);
                tractor.Reset();
                tractor.SetMoving(true);
                UnityEngine.Object.Destroy(controller.gunnart);
                controller.introTractor.SetActive(false);
                // Each pen gets DeleteMe before the list is cleared, so none is left in the scene
                // without a list entry.
                for (index = 0; index < controller.pen_list.Count; index++) {
                    pen = controller.pen_list[index];
                    pen.DeleteMe();
                }

                controller.pen_list.Clear();
                controller.feed_times.Clear();
                // Every food spawn point is marked free again, whatever the length of the array.
                for (index = 0; index < controller.usedFoodSpawns.Length; index++) {
                    controller.usedFoodSpawns[index] = false;
                }

                // Fixed at three birds, so birdScr needs at least three slots; empty slots are
                // skipped.
                for (index = 0; index < 3; index++) {
                    if (controller.birdScr[index] != null) {
                        UnityEngine.Object.Destroy(controller.birdScr[index].gameObject);
                    }
                }

                controller.doingIntro = false;
                // SetDaytime is started but not awaited; the 0.8 second wait below lets it run
                // before the screen opens.
                controller.StartCoroutine(controller.SetDaytime(true, false));
                yield return new UnityEngine.WaitForSeconds(0.8f);

                yield return controller.StartCoroutine(controller.GUITransitionOpen(0, (int)StaticController.Unscale((float)StaticController.ScreenWidth())));

                // The GUI is enabled only after the opening transition has finished, so the menu
                // cannot be used while the screen is still covered.
                controller.mc.GUIEnabled = true;
                controller.introPlayed = true;
                // The intro flag is stored as 1 in farm data, and story progress is updated with
                // the same flag.
                PlayerPrefsHandle.SaveFarmData("Intro", 1);
                GameDataManager.FarmStoryProgressUpdate(controller.introPlayed);
            }
        }
    }

    /// <summary>
    /// Plays one intro stage: raises the stage counter, fades the intro overlay in, holds it for
    /// the given number of seconds and fades it out.
    /// </summary>
    [System.Serializable]
    internal sealed class NextIntroStageGenerator : GenericGenerator<UnityEngine.YieldInstruction>
    {
        /// <summary>
        /// Hold time in seconds between the fade in and the fade out; it is copied into every
        /// enumerator.
        /// </summary>
        internal float duration;

        internal FarmGameController controller;

        public NextIntroStageGenerator (float dur, FarmGameController self_)
        {
            duration = dur;
            controller = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator ()
        {
            return new NextIntroStageEnumerator (duration, controller);
        }

        [System.Serializable]
        internal sealed class NextIntroStageEnumerator : GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            internal float duration;

            internal FarmGameController controller;

            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;

            public NextIntroStageEnumerator (float dur, FarmGameController self_)
            {
                duration = dur;
                controller = self_;
            }

            public override bool MoveNext ()
            {
                if (steps == null) {
                    steps = Steps();
                }

                if (steps.MoveNext()) {
                    return Yield(2, steps.Current);
                }

                YieldDefault(1);
                return false;
            }

            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps ()
            {
                // The stage is incremented before the fade starts, so the overlay already shows
                // the new stage while it fades in.
                controller.introStage = controller.introStage + 1;
                yield return controller.StartCoroutine(controller.IntroAlpha(true));

                // The total time is the fade in, plus duration, plus the fade out. For example, a
                // duration of 2 adds exactly 2 seconds between the fades.
                yield return new UnityEngine.WaitForSeconds(duration);

                yield return controller.StartCoroutine(controller.IntroAlpha(false));
            }
        }
    }

    /// <summary>
    /// Closes a round. Mission mode shows a results popup and stops there; otherwise the sequence
    /// records results, may celebrate the last feeding, and reopens on the practice menu or the
    /// progression chart.
    /// </summary>
    [System.Serializable]
    internal sealed class EndRoundGenerator : GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal FarmGameController controller;

        public EndRoundGenerator (FarmGameController self_)
        {
            controller = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator ()
        {
            return new EndRoundEnumerator (controller);
        }

        [System.Serializable]
        internal sealed class EndRoundEnumerator : GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Threshold of correct answers, outside mission mode, at which a segment result is
            /// recorded.
            /// </summary>
            internal int requiredCorrect;

            internal FarmGameController controller;

            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;

            public EndRoundEnumerator (FarmGameController self_)
            {
                controller = self_;
            }

            public override bool MoveNext ()
            {
                if (steps == null) {
                    steps = Steps();
                }

                if (steps.MoveNext()) {
                    return Yield(2, steps.Current);
                }

                YieldDefault(1);
                return false;
            }

            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps ()
            {
                // Cleared first, so code that checks sceneStarted treats the scene as stopped
                // during the whole ending.
                controller.sceneStarted = false;
                // Only for the final feeding activity (index feeding_times - 1) in the FeedReward
                // state, outside practice: the camera pans up 10 units and waits 3 seconds before
                // moving on.
                if (controller.currentActivity == controller.feeding_times - 1 && controller.gameState == FarmGameState.FeedReward && !controller.practicing) {
                    controller.cameraScript.SetPanPosition(controller.cameraScript.GetPosition() + new UnityEngine.Vector3(0, 10, 0), controller.cameraScript.GetRotation(), 2f);
                    yield return new UnityEngine.WaitForSeconds(3f);
                }

                if (MissionManager.IsMissionMode()) {
                    // The mission counts as done once correctAnswers reaches the quest's
                    // m_max_rounds. Only then is its segment stored and the attempt and correct
                    // counters reset; below that, they carry over to the next round.
                    if (controller.correctAnswers >= controller.currentMission.associatedQuest.m_max_rounds) {
                        MissionManager.MissionWasCompleted();
                        GameDataManager.AddSegmentResult(controller.currentMission.segmentTag, controller.missionCorrects, controller.missionAttempts, controller.currentMission.id);
                        controller.missionAttempts = 0;
                        controller.missionCorrects = 0;
                    }

                    // In mission mode the scene is removed and the popup shown without any closing
                    // transition, and yield break skips every step below.
                    controller.RemoveSceneStuff();
                    controller.showMissionResults = true;
                    StaticController.instance.SetWindowJiggle(750, 500, (int)PopupTypes.MissionModeInfo);
                    yield break;
                }

                requiredCorrect = 5;
                // A result is stored at 5 correct answers or after 3 attempts, whichever comes
                // first. For example, 2 correct on the third attempt still records a segment and
                // resets both counters.
                if (controller.correctAnswers >= requiredCorrect || controller.missionAttempts >= 3) {
                    GameDataManager.AddSegmentResult(controller.CreateGameDef(), controller.missionCorrects, controller.missionAttempts, APIStrings.noMission.ToString());
                    controller.missionAttempts = 0;
                    controller.missionCorrects = 0;
                }

                yield return controller.StartCoroutine(controller.GUITransitionClose(0, (int)StaticController.Unscale((float)StaticController.ScreenWidth()), false));

                yield return new UnityEngine.WaitForSeconds(0.8f);

                // Checks the same final-feeding condition again after the transition, so the
                // praise plays behind the closed screen.
                if (controller.currentActivity == controller.feeding_times - 1 && controller.gameState == FarmGameState.FeedReward && !controller.practicing) {
                    // Random.Range with ints excludes the upper bound, so the clip is goodWork1 or
                    // goodWork2. It is not awaited, while GunnartApproves is.
                    controller.StartCoroutine(controller.PlayInstructionAudio("goodWork" + UnityEngine.Random.Range(1, 3).ToString()));
                    yield return controller.StartCoroutine(controller.GunnartApproves());

                    // The tutorial moves on only from the Click stage, to the stage after it.
                    if (StaticController.tutorialStage == TutorialStage.Click) {
                        controller.NextTutorialStage(StaticController.tutorialStage + 1, true);
                    }
                }

                // The scene is removed while the screen is still closed; the practice menu or the
                // progression chart is then set up before the reopening.
                controller.RemoveSceneStuff();
                if (controller.practicing) {
                    controller.practiceMenu = true;
                } else {
                    controller.progressionChart = true;
                    controller.progTier = controller.FindCorrectTier();
                    // Music fades back in only when no tutorial is running.
                    if (StaticController.tutorialStage == TutorialStage.Inactive) {
                        controller.StartCoroutine(controller.musicScript.FadeIn());
                    }
                }

                yield return controller.StartCoroutine(controller.GUITransitionOpen(0, (int)StaticController.Unscale((float)StaticController.ScreenWidth())));
            }
        }
    }

    /// <summary>
    /// Starts a round again. With newTimes it draws new clock types and assignment times at once;
    /// without it, it keeps the times, resets the clock and mistakes, and replays the day behind a
    /// transition.
    /// </summary>
    [System.Serializable]
    internal sealed class RestartGameGenerator : GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal bool newTimes;

        internal FarmGameController controller;

        public RestartGameGenerator (bool newTimes, FarmGameController self_)
        {
            this.newTimes = newTimes;
            controller = self_;
        }

        public override System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> GetEnumerator ()
        {
            return new RestartGameEnumerator (newTimes, controller);
        }

        [System.Serializable]
        internal sealed class RestartGameEnumerator : GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Activity slot that is filled in the loop over the six big clocks.
            /// </summary>
            internal int index;

            /// <summary>
            /// Randomly chosen position in the quest's m_clocktype array.
            /// </summary>
            internal int clockIndex;

            internal bool newTimes;

            internal FarmGameController controller;

            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;

            public RestartGameEnumerator (bool newTimes, FarmGameController self_)
            {
                this.newTimes = newTimes;
                controller = self_;
            }

            public override bool MoveNext ()
            {
                if (steps == null) {
                    steps = Steps();
                }

                if (steps.MoveNext()) {
                    return Yield(2, steps.Current);
                }

                YieldDefault(1);
                return false;
            }

            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps ()
            {
                // Interaction, clock editing, activity, food, event timer and state are reset
                // before either branch, so both begin from the Wait state at activity 0.
                controller.canInteract = true;
                controller.editingClock = false;
                controller.currentActivity = 0;
                controller.foodSpawned = 0;
                controller.foodStack = new int[]{1, 1, 1};
                controller.nextEventTimer = 0;
                controller.gameState = FarmGameState.Wait;
                if (newTimes) {
                    // A quest duration of -1 moves the start to the next whole hour and wraps past
                    // midnight. For example, current_time_hrs 23 gives Repeat(24, 24) = 0.
                    if (controller.quest_list[controller.progCurrentQuest].m_duration == -1) {
                        controller.startTime = (int)UnityEngine.Mathf.Repeat(controller.current_time_hrs + 1, 24);
                    }

                    // Six clock modes are drawn, one per activity. The integer Random.Range
                    // excludes its maximum, so m_clocktype must hold at least one entry.
                    for (index = 0; index < 6; index++) {
                        clockIndex = UnityEngine.Random.Range(0, controller.quest_list[controller.progCurrentQuest].m_clocktype.Length);
                        // A Random entry is replaced by any clock type whose value is below
                        // Random's, so Random itself is never stored.
                        if (controller.quest_list[controller.progCurrentQuest].m_clocktype[clockIndex] == (int)ClockType.Random) {
                            controller.bigClockMode[index] = (ClockType)UnityEngine.Random.Range(0, (int)ClockType.Random);
                        } else {
                            controller.bigClockMode[index] = (ClockType)controller.quest_list[controller.progCurrentQuest].m_clocktype[clockIndex];
                        }
                    }

                    UnityEngine.Debug.Log("Running from restart game");
                    controller.SetupAssignmentTimes(controller.startTime, controller.quest_list[controller.progCurrentQuest].m_startprecision, controller.quest_list[controller.progCurrentQuest].m_clockprecision, controller.quest_list[controller.progCurrentQuest].m_timeSpan, controller.quest_list[controller.progCurrentQuest].m_timeSpan[1]);
                    // Passed minutes are counted from startTime to the first assignment, x being
                    // hours and y minutes. For example, 9:15 with startTime 8 gives 555 - 480 =
                    // 75.
                    controller.cameraScript.SetPassedMinutes((int)(controller.start_time_keeper[0].x * 60 + controller.start_time_keeper[0].y - controller.startTime * 60));
                    // The string form of StopCoroutine stops only coroutines started by name, so
                    // the clock is started by name too. The 0 argument makes it jump straight to
                    // the current time.
                    controller.StopCoroutine("UpdateGUIClock");
                    controller.StartCoroutine("UpdateGUIClock", 0);
                } else {
                    controller.cameraScript.ResetTime();
                    controller.mistakes = 0;
                    yield return new UnityEngine.WaitForSeconds(0.8f);

                    yield return controller.StartCoroutine(controller.GUITransitionClose(0, (int)StaticController.Unscale((float)StaticController.ScreenWidth()), false));

                    controller.cameraScript.SetPassedMinutes((int)(controller.start_time_keeper[0].x * 60 + controller.start_time_keeper[0].y - controller.startTime * 60));
                    controller.StopCoroutine("UpdateGUIClock");
                    controller.StartCoroutine("UpdateGUIClock", 0);
                    // Daytime holds when startTime is in the range [timeMorning, timeEvening). For
                    // example, with morning 6 and evening 18, a start at 18 counts as night.
                    yield return controller.StartCoroutine(controller.SetDaytime(controller.startTime >= controller.timeMorning && controller.startTime < controller.timeEvening, false));

                    yield return new UnityEngine.WaitForSeconds(0.8f);

                    yield return controller.StartCoroutine(controller.GUITransitionOpen(0, (int)StaticController.Unscale((float)StaticController.ScreenWidth())));
                }

                controller.gameState = FarmGameState.Clock;
                // The first activity's time is spoken. The two follow-up clock types use the
                // follow-up phrasing and every other type uses the plain clock phrasing, passing
                // the x and y of time_keeper as ints.
                if (controller.bigClockMode[controller.currentActivity] == ClockType.FollowupToAnalogue || controller.bigClockMode[controller.currentActivity] == ClockType.FollowupToDigital) {
                    controller.StartCoroutine(controller.AudioFollowupString((int)controller.time_keeper[controller.currentActivity].x, (int)controller.time_keeper[controller.currentActivity].y));
                } else {
                    controller.StartCoroutine(controller.AudioClockString((int)controller.time_keeper[controller.currentActivity].x, (int)controller.time_keeper[controller.currentActivity].y, true));
                }
            }
        }
    }

    /// <summary>
    /// Sets the shown clock hours and minutes from the camera's passed minutes. It either jumps
    /// there at once or counts up to it frame by frame, and then sets day or night to match.
    /// </summary>
    [System.Serializable]
    internal sealed class UpdateGUIClockGenerator : GenericGenerator<object>
    {
        /// <summary>
        /// 0 means jump to the current time; any other value is the minute count the animation
        /// starts from.
        /// </summary>
        internal int useTime;

        internal FarmGameController controller;

        public UpdateGUIClockGenerator (int useTime, FarmGameController self_)
        {
            this.useTime = useTime;
            controller = self_;
        }

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator ()
        {
            return new UpdateGUIClockEnumerator (useTime, controller);
        }

        [System.Serializable]
        internal sealed class UpdateGUIClockEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Float so that the per-frame Lerp can advance by fractions of a minute.
            /// </summary>
            internal float shownMinutes;

            internal int targetMinutes;

            internal int useTime;

            internal FarmGameController controller;

            private System.Collections.Generic.IEnumerator<object> steps;

            public UpdateGUIClockEnumerator (int useTime, FarmGameController self_)
            {
                this.useTime = useTime;
                controller = self_;
            }

            public override bool MoveNext ()
            {
                if (steps == null) {
                    steps = Steps();
                }

                if (steps.MoveNext()) {
                    return Yield(2, steps.Current);
                }

                YieldDefault(1);
                return false;
            }

            private System.Collections.Generic.IEnumerator<object> Steps ()
            {
                // Hours are startTime plus whole passed hours, wrapped to 24; minutes are passed
                // minutes modulo 60. For example, startTime 23 and 130 passed minutes give hour 1,
                // minute 10.
                if (useTime == 0) {
                    controller.current_time_hrs = (int)UnityEngine.Mathf.Repeat(controller.startTime + UnityEngine.Mathf.Floor(controller.cameraScript.GetPassedMinutes() / 60f), 24);
                    controller.current_time_mins = (int)UnityEngine.Mathf.Repeat(controller.cameraScript.GetPassedMinutes(), 60);
                } else {
                    shownMinutes = useTime;
                    targetMinutes = controller.cameraScript.GetPassedMinutes();
                    // Skipped when useTime is already at or past the target, so only the final
                    // snap below runs.
                    while (shownMinutes < targetMinutes) {
                        controller.current_time_hrs = (int)UnityEngine.Mathf.Repeat(controller.startTime + UnityEngine.Mathf.Floor(shownMinutes / 60f), 24);
                        controller.current_time_mins = (int)UnityEngine.Mathf.Repeat(shownMinutes, 60);
                        // Eases toward target + 15 rather than the target itself, because Lerp
                        // only nears its end point and would never pass it. For example, shown 0,
                        // target 90 and deltaTime 0.02 give 0 + 105 × 0.1 = 10.5.
                        shownMinutes = UnityEngine.Mathf.Lerp(shownMinutes, targetMinutes + 15, UnityEngine.Time.deltaTime * 5f);
                        yield return null;
                    }

                    // The loop overshoots the target, so the exact time is set again afterwards.
                    controller.current_time_hrs = (int)UnityEngine.Mathf.Repeat(controller.startTime + UnityEngine.Mathf.Floor(controller.cameraScript.GetPassedMinutes() / 60f), 24);
                    controller.current_time_mins = (int)UnityEngine.Mathf.Repeat(controller.cameraScript.GetPassedMinutes(), 60);
                }

                // Day or night follows the hour now shown, with morning inclusive and evening
                // exclusive.
                controller.StartCoroutine(controller.SetDaytime(controller.current_time_hrs >= controller.timeMorning && controller.current_time_hrs < controller.timeEvening, false));
            }
        }
    }

    /// <summary>
    /// Moves the camera target along the z axis to 30 while keeping the camera aimed at it, then
    /// marks the scene as started.
    /// </summary>
    [System.Serializable]
    internal sealed class StartSceneGenerator : GenericGenerator<object>
    {
        internal FarmGameController controller;

        public StartSceneGenerator (FarmGameController self_)
        {
            controller = self_;
        }

        public override System.Collections.Generic.IEnumerator<object> GetEnumerator ()
        {
            return new StartSceneEnumerator (controller);
        }

        [System.Serializable]
        internal sealed class StartSceneEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal FarmGameController controller;

            private System.Collections.Generic.IEnumerator<object> steps;

            public StartSceneEnumerator (FarmGameController self_)
            {
                controller = self_;
            }

            public override bool MoveNext ()
            {
                if (steps == null) {
                    steps = Steps();
                }

                if (steps.MoveNext()) {
                    return Yield(2, steps.Current);
                }

                YieldDefault(1);
                return false;
            }

            private System.Collections.Generic.IEnumerator<object> Steps ()
            {
                // The loop tests only z, so a target already at z 30 or less sets sceneStarted at
                // once without moving.
                while (controller.camTarget.transform.position.z > 30f) {
                    // MoveTowards heads in a straight line for (x, 3, 30) at 10 units per second,
                    // so y settles toward 3 on the way. For example, a start at z 50 with y
                    // already 3 takes 2 seconds.
                    controller.camTarget.transform.position = UnityEngine.Vector3.MoveTowards(controller.camTarget.transform.position, new UnityEngine.Vector3(controller.camTarget.transform.position.x, 3, 30f), 10 * UnityEngine.Time.deltaTime);
                    // The camera keeps its position and gets the vector from itself to the target
                    // as its second argument, so its view follows the target each frame.
                    controller.cameraScript.SetPosition(controller.cameraScript.GetPosition(), controller.camTarget.transform.position - controller.cameraScript.GetPosition());
                    yield return null;
                }

                controller.sceneStarted = true;
            }
        }
    }
}
