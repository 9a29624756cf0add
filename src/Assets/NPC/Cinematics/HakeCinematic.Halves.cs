/*
 * Plays a scripted Chapter 3 cutscene at a ghost chest as a Boo generator state machine. Its first
 * step stages the lighting, camera, Retardo, player and one transformed NPC picked by
 * transformState. Each later case does one beat and returns Yield with the next state and what to
 * wait on. Shared state lives on the cinematic reached through bzy and on the enumerator's own
 * fields. qs is the enumerable that hands out a fresh qt, bound to its owner, on each
 * GetEnumerator call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class HakeCinematic : MonoBehaviour
{
	internal sealed partial class qk : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		internal sealed partial class ql : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
		{
			/// <summary>
			/// Each call resumes at _state. Yield(n, x) stores n and hands x to Unity as the wait
			/// before the next call, so a wait on a coroutine resumes only once that coroutine has
			/// ended.
			/// </summary>
			public override System.Boolean MoveNext()
			{
				switch (_state)
				{
				// State 1 is the end: once it is reached, MoveNext keeps returning false.
				case 1:
					return false;
				// This beat runs after the 3-second setup wait: the NPC, Retardo and the cinematic
				// all turn toward the camera.
				case 2:
					this.bzy.npcTransScript.ChangeAnimation("shopidle");
					this.bzy.StartCoroutine(this.bzy.npcTransScript.LookAt(this.bzy.cameraScript.transform));
					this.bzy.StartCoroutine(this.bzy.retardosScript.LookAt(this.bzy.cameraScript.transform));
					this.bzy.state = "idle";
					this.bzy.StartCoroutine(this.bzy.LookAt(this.bzy.cameraScript.transform));
					return Yield(3, new WaitForSeconds(1f));
				case 3:
					// This waits for the player to walk to 3.5 across and 5.5 back from the chest,
					// facing it.
					return Yield(4, this.bzy.StartCoroutine(this.bzy.playerScript.MoveTo(this.bzs.transform.position + new Vector3(3.5f, 0, -5.5f), this.bzs.transform)));
				case 4:
					this.bzy.StartCoroutine(this.bzy.npcTransScript.LookAt(this.bzy.playerScript.transform));
					return Yield(5, new WaitForSeconds(1f));
				case 5:
					this.bzy.StartCoroutine(this.bzy.playerScript.SpawnGold(this.bzs.transform));
					return Yield(6, new WaitForSeconds(4f));
				case 6:
					this.bzy.retardosScript.DoVolt();
					return Yield(7, new WaitForSeconds(1f));
				case 7:
					this.bzy.StartCoroutine(this.bzy.npcTransScript.LookAt(this.bzy.cameraScript.transform));
					this.bzy.cameraScript.SetTargetOffset(new Vector3(-6, -2.5f, 0));
					this.bzy.StartCoroutine(this.bzy.npcTransScript.LookAt(this.bzy.cameraScript.transform));
					this.bzy.StartCoroutine(this.bzy.LookAt(this.bzy.npcTransScript.transform));
					this.bzy.state = "idle";
					// The transformation effect spawns at the NPC, and the material change follows
					// 1.5 seconds later.
					this.bzy.transParts = UnityEngine.Object.Instantiate(this.bzy.transformationSystem, this.bzy.npcTransScript.transform.position, Quaternion.identity) as Transform;
					return Yield(8, new WaitForSeconds(1.5f));
				case 8:
					// This is called again, now with false, after the true call made at setup, for
					// the same NPC and transformState.
					this.bzy.ChangeCustomerMaterials(false, this.bzy.npcTransScript.transform, this.bzy.transformState);
					this.bzy.npcTransScript.ChangeAnimation("shophappy");
					(this.bzy.GetComponent("AudioSource") as AudioSource).clip = this.bzy.shopAssets.shop3TransformHappy[this.bzy.transformState];
					(this.bzy.GetComponent("AudioSource") as AudioSource).Play();
					// The player walks to 2 units in front of the NPC along -z.
					return Yield(9, this.bzy.StartCoroutine(this.bzy.playerScript.MoveTo(this.bzy.npcTransScript.transform.position + new Vector3(0, 0, -2), this.bzy.npcTransScript.transform)));
				case 9:
					this.bzy.StartCoroutine(this.bzy.playerScript.LookAt(this.bzy.cameraScript.transform));
					this.bzy.StartCoroutine(this.bzy.playerScript.Victory());
					return Yield(10, new WaitForSeconds(2f));
				case 10:
					this.bzy.npcTransScript.ChangeAnimation("shopidle");
					this.bzy.retardosScript.DoDisappear();
					return Yield(11, new WaitForSeconds(0.5f));
				// States 11 and 12 share a fade: each frame takes 0.005 off the AudioSource
				// volume, so a volume of 1 takes 200 frames. At 0 or below,
				// Chapter3TransformFinish starts and the generator ends.
				case 11:
				case 12:
					if ((this.bzy.GetComponent("AudioSource") as AudioSource).volume > 0)
					{
						(this.bzy.GetComponent("AudioSource") as AudioSource).volume = (this.bzy.GetComponent("AudioSource") as AudioSource).volume - 0.005f;
						return YieldDefault(12);
					}
					this.bzy.StartCoroutine(this.bzy.Chapter3TransformFinish());
					YieldDefault(1);
					return false;
				// On the first call, this stages the scene and then waits 3 seconds before going
				// to state 2.
				default:
					// The old stage is kept in cinematicCheck before Chapter3 is set and saved.
					this.bzy.cinematicCheck = StaticController.cinematicStage;
					StaticController.cinematicStage = CinematicStage.Chapter3;
					this.bzy.SaveProgress();
					this.bzy.shopScript.GhostSettings(true);
					StaticController.instance.SetLighting("GhostLit");
					// A GhostChest object must be in the scene; every position below is set
					// relative to it.
					this.bzs = GameObject.Find("GhostChest");
					this.bzt = this.bzs.GetComponent("GhostChest") as GhostChest;
					this.bzt.SetModel(this.bzy.chestState);
					// The broom and balloon are found by their full hierarchy path under the
					// HakeCinematic clone and destroyed.
					this.bzu = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
					UnityEngine.Object.Destroy(this.bzu);
					this.bzv = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
					UnityEngine.Object.Destroy(this.bzv);
					// The HUD, player control and the progression chart are shut off, and the
					// cinematic's Hake and question mark are hidden for the scene.
					SceneController.instance.HUDActive = false;
					SceneController.instance.PlayerEnabled(false);
					SceneController.instance.CloseProgressionChart();
					SceneController.instance.ToggleRendererInHierarchy(this.bzy.hakeNPC, false);
					if ((bool)this.bzy.qMark)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.bzy.qMark, false);
					}
					// FadeIn is started by name with 3, while a stationary camera looks at the
					// chest from 15 across and 7 up.
					this.bzy.cameraScript.StartCoroutine("FadeIn", 3f);
					SceneController.instance.CloseProgressionChart();
					this.bzy.cameraScript.SetCamera(CameraMode.Stationary, this.bzs.transform);
					this.bzy.cameraScript.SetCameraStationaryPosition(this.bzs.transform.position + new Vector3(15, 7, 0));
					SceneController.instance.ToggleRendererInHierarchy((this.bzy as Component).gameObject, false);
					// An existing Retardo is only hidden. A new one stands 1 up and 3 along z from
					// the chest, turned 135 degrees.
					this.bzy.oldRetardo = GameObject.Find("Retardo(Clone)");
					if (this.bzy.oldRetardo != null)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.bzy.oldRetardo, false);
					}
					this.bzy.retardo = UnityEngine.Object.Instantiate(this.bzy.shopAssets.retardoPrefab, new Vector3(this.bzs.transform.position.x, this.bzs.transform.position.y + 1, this.bzs.transform.position.z + 3), Quaternion.Euler(0, 135, 0)) as Transform;
					this.bzy.retardosScript = this.bzy.retardo.GetComponent("Retardo") as Retardo;
					// A new player, 12 across and 6 back from the chest, gets a CinematicPlayer
					// that carries cursedGold for SpawnGold in state 5.
					this.bzy.player = SceneController.instance.InstantiatePlayer(false, this.bzs.transform.position + new Vector3(12, 0, -6), Quaternion.identity, false);
					this.bzy.playerScript = (this.bzy.player as Component).gameObject.AddComponent<CinematicPlayer>() as CinematicPlayer;
					this.bzy.playerScript.cursedGold = this.bzy.cursedGold;
					this.bzy.StartCoroutine(this.bzy.playerScript.LookAt(this.bzs.transform));
					this.bzw = null;
					// transformState picks the NPC placed 2 units beside the chest: 0
					// talkingGunnart, 1 talkingHake with pirate materials, 2 talkingPlagneta, 3
					// dancingOstrich, 4 dancingMalte, 5 dancingJosanna, and any other value
					// talkingGunnart.
					this.bzx = this.bzy.transformState;
					if (this.bzx == 0)
					{
						this.bzy.gunnart = UnityEngine.Object.Instantiate(this.bzy.talkingGunnart, new Vector3(this.bzs.transform.position.x + 2, this.bzs.transform.position.y, this.bzs.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
						this.bzy.npcTransScript = this.bzy.gunnart.GetComponent("AnimSingle") as AnimSingle;
					}
					else if (this.bzx == 1)
					{
						this.bzy.hake = UnityEngine.Object.Instantiate(this.bzy.talkingHake, new Vector3(this.bzs.transform.position.x + 2, this.bzs.transform.position.y, this.bzs.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
						this.bzy.npcTransScript = this.bzy.hake.GetComponent("AnimSingle") as AnimSingle;
						this.bzy.npcTransScript.PirateHakeMaterials();
						SceneController.instance.ToggleRendererInHierarchy((this.bzy as Component).gameObject, false);
					}
					else if (this.bzx == 2)
					{
						this.bzy.plagneta = UnityEngine.Object.Instantiate(this.bzy.talkingPlagneta, new Vector3(this.bzs.transform.position.x + 2, this.bzs.transform.position.y, this.bzs.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
						this.bzy.npcTransScript = this.bzy.plagneta.GetComponent("AnimSingle") as AnimSingle;
					}
					else if (this.bzx == 3)
					{
						this.bzy.ostrich = UnityEngine.Object.Instantiate(this.bzy.dancingOstrich, new Vector3(this.bzs.transform.position.x + 2, this.bzs.transform.position.y, this.bzs.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
						this.bzy.npcTransScript = this.bzy.ostrich.GetComponent("AnimSingle") as AnimSingle;
					}
					else if (this.bzx == 4)
					{
						this.bzy.malte = UnityEngine.Object.Instantiate(this.bzy.dancingMalte, new Vector3(this.bzs.transform.position.x + 2, this.bzs.transform.position.y, this.bzs.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
						this.bzy.npcTransScript = this.bzy.malte.GetComponent("AnimSingle") as AnimSingle;
					}
					else if (this.bzx == 5)
					{
						this.bzy.josanna = UnityEngine.Object.Instantiate(this.bzy.dancingJosanna, new Vector3(this.bzs.transform.position.x + 2, this.bzs.transform.position.y, this.bzs.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
						this.bzy.npcTransScript = this.bzy.josanna.GetComponent("AnimSingle") as AnimSingle;
					}
					else
					{
						this.bzy.gunnart = UnityEngine.Object.Instantiate(this.bzy.talkingGunnart, new Vector3(this.bzs.transform.position.x + 2, this.bzs.transform.position.y, this.bzs.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
						this.bzy.npcTransScript = this.bzy.gunnart.GetComponent("AnimSingle") as AnimSingle;
					}
					this.bzy.ChangeCustomerMaterials(true, this.bzy.npcTransScript.transform, this.bzy.transformState);
					return Yield(2, new WaitForSeconds(3f));
				}
			}
		}
	}
	[System.Serializable]
	internal sealed partial class qs : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		/// <summary>
		/// This is the cinematic the enumerable was made for.
		/// </summary>
		internal HakeCinematic owner;
		public qs(HakeCinematic self_)
		{
			owner = self_;
		}
		/// <summary>
		/// Each call makes a new qt, so every enumeration starts from its first state with fresh
		/// fields.
		/// </summary>
		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new HakeCinematic.qs.qt(owner);
		}
		[System.Serializable]
		internal sealed partial class qt : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
		{
			internal GameObject cak;
			internal GameObject cal;
			internal GameObject can;
			internal GhostChest cao;
			internal AnimSingle cap;
			internal AnimSingle caq;
			internal AnimSingle car;
			internal AnimSingle cas;
			internal AnimSingle cat;
			internal GameObject cau;
			internal HakeCinematic cav;
			/// <summary>
			/// cav keeps the owner that was passed in.
			/// </summary>
			public qt(HakeCinematic self_)
			{
				cav = self_;
			}
		}
	}
}
