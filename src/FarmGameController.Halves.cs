/*
 * Two generator classes nested in FarmGameController. IntroEnumerator runs the farm intro as one
 * iterator on amr: it hides the menu GUI, sets the clock to 5:00 with daytime off, and builds one
 * pen whose first animal sleeps. It then spawns three birds and the intro Gunnart, and pans the
 * cinematic camera while Gunnart walks between named waypoints, throws food and plays two voice
 * clips, starting intro stages on timers and finally EndIntro. ExitSceneGenerator gives each
 * GetEnumerator call a new ExitSceneEnumerator holding the same flag and controller.
 */
using System;
using Boo.Lang;
using UnityEngine;

public partial class FarmGameController : MonoBehaviour
{
    internal sealed partial class IntroGenerator : GenericGenerator<UnityEngine.YieldInstruction>
    {
        internal sealed partial class IntroEnumerator : GenericGeneratorEnumerator<UnityEngine.YieldInstruction>, System.Collections.IEnumerator
        {
            /// <summary>
            /// Built on the first MoveNext and kept, so the intro steps resume where they stopped
            /// on each later call.
            /// </summary>
            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> steps;

            public override bool MoveNext ()
            {
                if (steps == null) {
                    steps = Steps();
                }

                // Each value the step iterator yields is passed on through Yield; once it is
                // exhausted, the enumerator settles via YieldDefault and reports false.
                if (steps.MoveNext()) {
                    return Yield(2, steps.Current);
                }

                YieldDefault(1);
                return false;
            }

            private System.Collections.Generic.IEnumerator<UnityEngine.YieldInstruction> Steps ()
            {
                // The menu component is fetched only when it is not already set.
                if (amr.mc == null) {
                    amr.mc = amr.gameObject.GetComponent("MenuController") as MenuController;
                }

                amr.mc.GUIEnabled = false;
                amr.mc.currentMenu = MenuType.MainMenu;
                amr.doingIntro = true;
                amr.introStage = 0;
                ame = new UnityEngine.Transform[5];
                // Waits for the close transition before the scene below is rebuilt; the matching
                // open transition runs after the setup.
                yield return amr.StartCoroutine(amr.GUITransitionClose(0, (int)StaticController.Unscale((float)StaticController.ScreenWidth()), false));

                amr.StartCoroutine(amr.SetDaytime(false, false));
                amr.currentActivity = 0;
                amr.bigClockMode[0] = ClockType.AnalogueToAnalogue;
                // Both rects sit at the bottom left of the unscaled screen: with an unscaled
                // height of 768, the bar starts at y 506 and the clock at 512.
                amr.guiBarRectLeft = new UnityEngine.Rect(0, StaticController.Unscale((float)StaticController.ScreenHeight()) - 262, 266, 262);
                amr.clockRectAnalogue = new UnityEngine.Rect(0, StaticController.Unscale((float)StaticController.ScreenHeight()) - 256, 256, 256);
                amf = 0;
                amg = 5;
                // Hours are (amg + floor(amf/60)) mod 24 and minutes are amf minus the whole hours
                // added; with amf 0 and amg 5 that gives 5:00.
                amr.current_time_hrs = (int)UnityEngine.Mathf.Repeat(amg + UnityEngine.Mathf.Floor(amf / 60f), 24);
                amr.current_time_mins = (int)(amf - (amr.current_time_hrs - amg) * 60);
                amh = amr.cameraCin.GetComponent("CinematicCamera") as CinematicCamera;
                amh.Reset();
                ami = amr.tractor.GetComponent("Tractor") as Tractor;
                ami.SetMoving(false);
                ami.gameObject.SetActive(false);
                amr.introTractor.SetActive(true);
                amr.gunnart = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(amr.introGunnart, UnityEngine.GameObject.Find("IntroGunnartStart").transform.position, UnityEngine.Quaternion.identity);
                amj = amr.gunnart.GetComponent("IntroGunnart") as IntroGunnart;
                amr.pen_list.Clear();
                // pen_list is cleared first, so the pen created here is index 0, the one the steps
                // below address.
                amr.CreatePen(3, 4, 1, 1, 0, 0);
                amr.pen_list[0].HideFront(false);
                amr.pen_list[0].m_animal_list[0].ForceSleepCall(true);
                amk = UnityEngine.GameObject.Find("PenZoomer(Clone)");
                // The camera sits 15 up and 11 back from the pen zoomer; the second argument works
                // out to (0, -6, 11), from a point 6 up and 11 back toward the zoomer.
                amh.SetPosition(amk.transform.position + new UnityEngine.Vector3(0, 15, -11), amk.transform.position - (amk.transform.position + new UnityEngine.Vector3(0, 6, -11)));
                amk.GetComponent<UnityEngine.MeshCollider>().enabled = false;
                // Three birds spawn at birdSpawns 0 to 2, and their Bird scripts are kept in
                // birdScr so they can be sent off later.
                for (aml = 0; aml < 3; aml++) {
                    amm = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(amr.birdPrefab, amr.birdSpawns[aml].transform.position, UnityEngine.Quaternion.identity);
                    amr.birdScr[aml] = amm.GetComponent("Bird") as Bird;
                }

                amr.cameraMenu.enabled = false;
                amr.cameraCin.enabled = true;
                yield return new UnityEngine.WaitForSeconds(1.5f);

                yield return amr.StartCoroutine(amr.GUITransitionOpen(0, (int)StaticController.Unscale((float)StaticController.ScreenWidth())));

                UnityEngine.Debug.Log("intro");
                if (amr.musicEnabled) {
                    amr.musicScript.Play(amr.musicMenu, true, false);
                }

                // Started without waiting, so the stage advance after 4 s runs alongside the walk
                // and the pan.
                amr.StartCoroutine(amr.NextIntroStage(4f));
                // Pans the camera 12 units down over 2 s; the loop after the look waits for it to
                // arrive.
                amh.SetPanPosition(amh.GetPosition() - new UnityEngine.Vector3(0, 12, 0), amh.GetRotation(), 2f);
                ame[0] = UnityEngine.GameObject.Find("IntroWaypointPen").transform;
                yield return amr.StartCoroutine(amj.Wander(new UnityEngine.Transform[]{ame[0]}));

                yield return amr.StartCoroutine(amj.LookAt(amr.pen_list[0].m_animal_list[0].transform));

                while (!amh.InPosition()) {
                    yield return null;
                }

                amn = new UnityEngine.Color(0.2f, 0.2f, 0.2f);
                amo = 2f;
                amp = 2f;
                amq = 0;
                // For 2 s the ambient light eases toward grey 0.2 with a lerp factor rising by
                // deltaTime/2 per frame, while amf climbs 60 per second up to 120, so the clock
                // runs from 5:00 to 7:00; with amf 90 it shows 6:30.
                while (amo > 0) {
                    UnityEngine.RenderSettings.ambientLight = UnityEngine.Color.Lerp(UnityEngine.RenderSettings.ambientLight, amn, amq);
                    amo -= UnityEngine.Time.deltaTime;
                    if (!(amq >= 1)) {
                        amq += UnityEngine.Time.deltaTime / amp;
                    }

                    amf = UnityEngine.Mathf.Min(120, amf + 60 * UnityEngine.Time.deltaTime);
                    amr.current_time_hrs = (int)UnityEngine.Mathf.Repeat(amg + UnityEngine.Mathf.Floor(amf / 60f), 24);
                    amr.current_time_mins = (int)(amf - (amr.current_time_hrs - amg) * 60);
                    yield return null;
                }

                amr.StartCoroutine(amr.SetDaytime(true, false));
                // ThrowFood gets the offset from Gunnart to the first pen's first animal, together
                // with that pen.
                amr.StartCoroutine(amj.ThrowFood(amr.pen_list[0].m_animal_list[0].transform.position - amr.gunnart.transform.position, amr.pen_list[0]));
                yield return new UnityEngine.WaitForSeconds(4f);

                ame[0] = UnityEngine.GameObject.Find("IntroWaypointCorner").transform;
                ame[1] = UnityEngine.GameObject.Find("IntroWaypointBoard").transform;
                yield return amr.StartCoroutine(amj.Wander(new UnityEngine.Transform[]{ame[0], ame[1]}));

                // Each bird still present flies off with a random delay; destroyed ones compare
                // equal to null and are skipped.
                for (aml = 0; aml < 3; aml++) {
                    if (amr.birdScr[aml] != null) {
                        amr.StartCoroutine(amr.birdScr[aml].FlyOff(true));
                    }
                }

                yield return amr.StartCoroutine(amj.LookAt(UnityEngine.GameObject.Find("messageboard").transform));

                amj.Think();
                amr.StartCoroutine(amr.NextIntroStage(4f));
                amh.SetPanPosition(amh.GetPosition() + new UnityEngine.Vector3(-5, 0, 8), amh.GetRotation(), 3f);
                while (!amh.InPosition()) {
                    yield return null;
                }

                amh.SetPanPosition(amr.gunnart.transform.position + new UnityEngine.Vector3(1, 5, -6), amh.GetRotation(), 15f);
                while (!amh.InPosition()) {
                    yield return null;
                }

                amr.StartCoroutine(amr.musicScript.FadeOut(false));
                amj.SetState("idle");
                yield return amr.StartCoroutine(amj.LookAt(amh.transform));

                amj.Chat();
                yield return amr.StartCoroutine(amr.PlayRegularAudio("intro_1", true));

                amj.SetState("idle");
                yield return new UnityEngine.WaitForSeconds(0.5f);

                ame[0] = UnityEngine.GameObject.Find("IntroWaypointDoor").transform;
                amr.StartCoroutine(amj.Wander(new UnityEngine.Transform[]{ame[0]}));
                // The pan target is re-sent every frame until Gunnart reports being in position at
                // the door waypoint.
                while (!amj.GetInPosition()) {
                    amh.SetPanPosition(ame[0].position + new UnityEngine.Vector3(-4, 6, -11), amh.GetRotation(), 5f);
                    yield return null;
                }

                yield return amr.StartCoroutine(amj.LookAt(amh.transform));

                amj.Chat();
                yield return amr.StartCoroutine(amr.PlayRegularAudio("intro_2", true));

                amj.SetState("idle");
                amr.StartCoroutine(amr.musicScript.FadeIn());
                // Started with a 15 s delay; the camera then pulls back 15 up and 30 back, and
                // once it is there EndIntro starts.
                amr.StartCoroutine(amr.NextIntroStage(15f));
                amh.SetPanPosition(amh.GetPosition() + new UnityEngine.Vector3(0, 15, -30), amh.GetRotation(), 5f);
                while (!amh.InPosition()) {
                    yield return null;
                }

                amr.StartCoroutine(amr.EndIntro());
            }
        }
    }

    [System.Serializable]
    internal sealed partial class ExitSceneGenerator : GenericGenerator<object>
    {
        internal bool goToProgChart;

        internal FarmGameController controller;

        public ExitSceneGenerator (bool goToProgChart, FarmGameController self_)
        {
            this.goToProgChart = goToProgChart;
            controller = self_;
        }

        /// <summary>
        /// Each enumeration gets a fresh enumerator with the stored flag and controller, so runs do
        /// not share per-run fields.
        /// </summary>
        public override System.Collections.Generic.IEnumerator<object> GetEnumerator ()
        {
            return new ExitSceneEnumerator (goToProgChart, controller);
        }

        [System.Serializable]
        internal sealed partial class ExitSceneEnumerator : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
        {
            internal int index;

            internal int count;

            internal UnityEngine.GameObject birdObject;

            internal Bird bird;

            internal float elapsed;

            internal UnityEngine.Vector3 startPosition;

            internal float duration;

            internal UnityEngine.Vector3 endPosition;

            internal bool goToProgChart;

            internal FarmGameController controller;

            public ExitSceneEnumerator (bool goToProgChart, FarmGameController self_)
            {
                this.goToProgChart = goToProgChart;
                controller = self_;
            }
        }
    }
}
