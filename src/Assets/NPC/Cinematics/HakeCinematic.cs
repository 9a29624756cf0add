/*
 * Three coroutine state machines drive the chapter 3 cinematic. Each reads and writes shared
 * fields on the owning HakeCinematic: camera script, audio source, state string, spawned retardo
 * and hidden oldRetardo. The start enumerator locks the player, sets the cinematic stage and saves
 * it. It then plays intro clips one after another, spawns a retardo near the GhostChest, and
 * finally starts Chapter3StartFinish. The two finish enumerators fade out, destroy or restore the
 * cinematic's objects, give control back to the player, fade in, and destroy the cinematic object
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class HakeCinematic : MonoBehaviour
{
	/// <summary>
	/// Holds only the owner, so each call to GetEnumerator starts a fresh enumerator at state 0 and
	/// replays the whole ending.
	/// </summary>
	[System.Serializable]
	internal sealed class Chapter3TransformFinishGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		internal HakeCinematic owner;
		public Chapter3TransformFinishGenerator(HakeCinematic self_)
		{
			owner = self_;
		}
		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new HakeCinematic.Chapter3TransformFinishGenerator.Enumerator(owner);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
		{
			internal HakeCinematic owner;
			public Enumerator(HakeCinematic self_)
			{
				owner = self_;
			}
			/// <summary>
			/// State 0 falls to default and starts the sequence. Each case returns Yield(next,
			/// instruction), so Unity waits on the instruction and the next MoveNext resumes at the
			/// case for the next state. State 1 means finished and keeps returning false.
			/// </summary>
			public override System.Boolean MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// playerScript and npcTransScript are destroyed unconditionally, so both must
					// be set before this state runs. The retardo and oldRetardo below are checked
					// for null first.
					UnityEngine.Object.Destroy((this.owner.playerScript as Component).gameObject);
					UnityEngine.Object.Destroy((this.owner.npcTransScript as Component).gameObject);
					if (this.owner.retardosScript != null)
					{
						UnityEngine.Object.Destroy((this.owner.retardosScript as Component).gameObject);
					}
					if (this.owner.oldRetardo != null)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.owner.oldRetardo, true);
					}
					// Ghost lighting is set only when shopVersion is "3" and the reward at
					// original position 40 is not yet activated.
					if (StaticController.instance.shopVersion == "3" && !StaticController.instance.GetRewardByOriginalPosition(40).m_activated)
					{
						StaticController.instance.SetLighting("Ghost");
					}
					return Yield(3, new WaitForSeconds(0.5f));
				case 3:
					this.owner.cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
					SceneController.instance.ToggleRendererInHierarchy(this.owner.hakeNPC, true);
					if ((bool)this.owner.qMark)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.owner.qMark, true);
					}
					// Hides the cinematic's own renderers now, so it stays invisible during the
					// fade-in that comes before it is destroyed.
					SceneController.instance.ToggleRendererInHierarchy((this.owner as Component).gameObject, false);
					SceneController.instance.PlayerEnabled(true);
					// Yielding the returned Coroutine makes the next step wait until the camera's
					// FadeIn finishes.
					return Yield(4, this.owner.cameraScript.StartCoroutine("FadeIn", 0f));
				case 4:
					SceneController.instance.HUDActive = true;
					if (this.owner.transParts != null)
					{
						UnityEngine.Object.Destroy((this.owner.transParts as Component).gameObject);
					}
					UnityEngine.Object.Destroy((this.owner as Component).gameObject);
					// Marks the enumerator finished so any later MoveNext lands in case 1 and
					// returns false.
					YieldDefault(1);
					return false;
				default:
					// Mutes the owner's audio before fading out, so no clip plays through the
					// transition.
					this.owner.GetComponent<AudioSource>().volume = 0;
					return Yield(2, this.owner.cameraScript.StartCoroutine("FadeOut"));
				}
			}
		}
	}
	[System.Serializable]
	internal sealed class Chapter3StartGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		internal HakeCinematic owner;
		public Chapter3StartGenerator(HakeCinematic self_)
		{
			owner = self_;
		}
		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new HakeCinematic.Chapter3StartGenerator.Enumerator(owner);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
		{
			/// <summary>
			/// These persist across MoveNext calls, so the chest found in the first step can still
			/// position the camera several states later.
			/// </summary>
			internal GameObject chest;
			internal GhostChest ghostChest;
			internal GameObject broom;
			internal GameObject balloon;
			internal HakeCinematic owner;
			public Enumerator(HakeCinematic self_)
			{
				owner = self_;
			}
			public override System.Boolean MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					this.owner.state = "GhostAppear";
					return Yield(3, this.owner.StartCoroutine(this.owner.GhostAppear()));
				case 3:
					this.owner.cameraScript.SetTargetOffset(new Vector3(0, -2, 0));
					return Yield(4, this.owner.StartCoroutine(this.owner.LookAt(this.owner.cameraScript.transform)));
				case 4:
				// States 4 and 5 share one poll. While the clip plays, YieldDefault(5) resumes
				// here on the next frame, and the next clip starts only once playback stops.
				case 5:
					if ((this.owner.GetComponent("AudioSource") as AudioSource).isPlaying)
					{
						return YieldDefault(5);
					}
					this.owner.state = "talk";
					(this.owner.GetComponent("AudioSource") as AudioSource).clip = this.owner.shopAssets.hakeShop3Intro2;
					(this.owner.GetComponent("AudioSource") as AudioSource).Play();
					// Waits half the clip's length, for example 4 s of an 8 s clip, so the camera
					// offset in state 6 changes mid-line.
					return Yield(6, new WaitForSeconds(this.owner.GetComponent<AudioSource>().clip.length / 2));
				case 6:
				case 7:
				case 8:
				case 9:
					// States 6 to 9 are a chain of ifs, not separate cases. Each finished step
					// sets _state and falls into the next block in the same frame. A playing clip
					// yields with the current state, so the poll re-enters at that block.
					if (_state == 6)
					{
						this.owner.cameraScript.SetTargetOffset(new Vector3(-6, -3, 0));
						_state = 7;
					}
					if (_state == 7)
					{
						if ((this.owner.GetComponent("AudioSource") as AudioSource).isPlaying)
						{
							return YieldDefault(7);
						}
						this.owner.state = "idle";
						this.owner.cameraScript.SetCamera(CameraMode.Stationary, this.chest.transform);
						// Looks at the chest from a point 15 units along x and 7 up.
						this.owner.cameraScript.SetCameraStationaryPosition(this.chest.transform.position + new Vector3(15, 7, 0));
						this.owner.cameraScript.SetTargetOffset(new Vector3(0, 0, 0));
						(this.owner.GetComponent("AudioSource") as AudioSource).clip = this.owner.shopAssets.hakeShop3Intro3;
						(this.owner.GetComponent("AudioSource") as AudioSource).Play();
						_state = 8;
					}
					if (_state == 8)
					{
						if ((this.owner.GetComponent("AudioSource") as AudioSource).isPlaying)
						{
							return YieldDefault(8);
						}
						this.owner.cameraScript.SetTargetOffset(new Vector3(-6, -3, 0));
						// Spawns the retardo 0.2 units along x and 5 below the chest, turned 135
						// degrees about y.
						this.owner.retardo = UnityEngine.Object.Instantiate(this.owner.shopAssets.retardoPrefab, new Vector3(this.chest.transform.position.x + 0.2f, this.chest.transform.position.y - 5, this.chest.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
						// Kept on the owner so both finish enumerators can destroy it later.
						this.owner.retardosScript = this.owner.retardo.GetComponent("Retardo") as Retardo;
						(this.owner.GetComponent("AudioSource") as AudioSource).clip = this.owner.shopAssets.hakeShop3Intro4;
						(this.owner.GetComponent("AudioSource") as AudioSource).Play();
						this.owner.StartCoroutine(this.owner.retardosScript.Rise(this.owner.cameraScript.transform));
						_state = 9;
					}
					if ((this.owner.GetComponent("AudioSource") as AudioSource).isPlaying)
					{
						return YieldDefault(9);
					}
					this.owner.retardosScript.DoDisappear();
					// Waits 3 s after DoDisappear before handing off to the finish sequence.
					return Yield(10, new WaitForSeconds(3f));
				case 10:
					this.owner.StartCoroutine(this.owner.Chapter3StartFinish());
					YieldDefault(1);
					return false;
				default:
					// Saves the stage before changing it. A stored oldCinematicStage other than
					// Start is restored; otherwise the stage advances by one. SaveProgress then
					// persists whichever value was set.
					this.owner.cinematicCheck = StaticController.cinematicStage;
					if (this.owner.oldCinematicStage != CinematicStage.Start)
					{
						StaticController.cinematicStage = this.owner.oldCinematicStage;
					}
					else
					{
						StaticController.cinematicStage = StaticController.cinematicStage + 1;
					}
					this.owner.SaveProgress();
					this.owner.shopScript.GhostSettings(true);
					// An existing retardo clone is hidden for the cinematic and remembered in
					// oldRetardo so the finish steps can show it again.
					this.owner.oldRetardo = GameObject.Find("Retardo(Clone)");
					if (this.owner.oldRetardo != null)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.owner.oldRetardo, false);
					}
					// GhostChest must exist in the scene, because its component is used right away
					// and the chest is used again in state 7.
					this.chest = GameObject.Find("GhostChest");
					this.ghostChest = this.chest.GetComponent("GhostChest") as GhostChest;
					this.ghostChest.SetModel(this.owner.chestState);
					// Removes the broom and balloon by their full bone path under the
					// HakeCinematic clone.
					this.broom = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
					UnityEngine.Object.Destroy(this.broom);
					this.balloon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
					UnityEngine.Object.Destroy(this.balloon);
					SceneController.instance.HUDActive = false;
					SceneController.instance.PlayerEnabled(false);
					SceneController.instance.CloseProgressionChart();
					SceneController.instance.ToggleRendererInHierarchy(this.owner.hakeNPC, false);
					if ((bool)this.owner.qMark)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.owner.qMark, false);
					}
					// The 3 s FadeIn is started without waiting. The 3 s wait at the end of this
					// step gives it time to run.
					this.owner.cameraScript.StartCoroutine("FadeIn", 3f);
					SceneController.instance.CloseProgressionChart();
					this.owner.PirateHakeMaterials();
					this.owner.cameraScript.SetCamera(CameraMode.Stationary, this.owner.transform);
					this.owner.cameraScript.SetCameraStationaryPosition(this.owner.transform.position + new Vector3(10, 13, 0));
					this.owner.ChangeCustomerMaterials(true, this.owner.transform, 1);
					return Yield(2, new WaitForSeconds(3f));
				}
			}
		}
	}
	[System.Serializable]
	internal sealed class Chapter3StartFinishGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		internal HakeCinematic owner;
		public Chapter3StartFinishGenerator(HakeCinematic self_)
		{
			owner = self_;
		}
		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new HakeCinematic.Chapter3StartFinishGenerator.Enumerator(owner);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
		{
			internal HakeCinematic owner;
			public Enumerator(HakeCinematic self_)
			{
				owner = self_;
			}
			public override System.Boolean MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					// Removes the spawned retardo and restores the hidden one before the camera
					// returns to the player.
					if (this.owner.retardosScript != null)
					{
						UnityEngine.Object.Destroy((this.owner.retardosScript as Component).gameObject);
					}
					if (this.owner.oldRetardo != null)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.owner.oldRetardo, true);
					}
					return Yield(3, new WaitForSeconds(0.5f));
				case 3:
					// Ghost settings are switched off only once the reward at original position 40
					// is activated. Otherwise they stay on from the start step.
					if (StaticController.instance.GetRewardByOriginalPosition(40).m_activated)
					{
						this.owner.shopScript.GhostSettings(false);
					}
					// Starts the tutorial at Interact only if it has not begun, so a running
					// tutorial is not reset.
					if (StaticController.tutorialStage == TutorialStage.Inactive)
					{
						StaticController.tutorialStage = TutorialStage.Interact;
						SceneController.instance.NextTutorialStage(StaticController.tutorialStage, true);
					}
					this.owner.cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
					SceneController.instance.ToggleRendererInHierarchy(this.owner.hakeNPC, true);
					if ((bool)this.owner.qMark)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.owner.qMark, true);
					}
					SceneController.instance.ToggleRendererInHierarchy((this.owner as Component).gameObject, false);
					SceneController.instance.PlayerEnabled(true);
					return Yield(4, this.owner.cameraScript.StartCoroutine("FadeIn", 0f));
				case 4:
					SceneController.instance.HUDActive = true;
					if (this.owner.transParts != null)
					{
						UnityEngine.Object.Destroy((this.owner.transParts as Component).gameObject);
					}
					UnityEngine.Object.Destroy((this.owner as Component).gameObject);
					// Logs the stage after the cinematic object has been queued for destruction;
					// Destroy takes effect later, so this line still runs.
					UnityEngine.Debug.Log("Stage: " + StaticController.cinematicStage);
					YieldDefault(1);
					return false;
				default:
					this.owner.GetComponent<AudioSource>().volume = 0;
					return Yield(2, this.owner.cameraScript.StartCoroutine("FadeOut"));
				}
			}
		}
	}
}
