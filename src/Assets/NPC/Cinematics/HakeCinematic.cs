using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class HakeCinematic : MonoBehaviour
{
	internal sealed partial class qk : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		internal sealed partial class ql : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
		{
			public override System.Boolean MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					this.bzy.npcTransScript.ChangeAnimation("shopidle");
					this.bzy.StartCoroutine(this.bzy.npcTransScript.LookAt(this.bzy.cameraScript.transform));
					this.bzy.StartCoroutine(this.bzy.retardosScript.LookAt(this.bzy.cameraScript.transform));
					this.bzy.state = "idle";
					this.bzy.StartCoroutine(this.bzy.LookAt(this.bzy.cameraScript.transform));
					return Yield(3, new WaitForSeconds(1f));
				case 3:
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
					this.bzy.transParts = UnityEngine.Object.Instantiate(this.bzy.transformationSystem, this.bzy.npcTransScript.transform.position, Quaternion.identity) as Transform;
					return Yield(8, new WaitForSeconds(1.5f));
				case 8:
					this.bzy.ChangeCustomerMaterials(false, this.bzy.npcTransScript.transform, this.bzy.transformState);
					this.bzy.npcTransScript.ChangeAnimation("shophappy");
					(this.bzy.GetComponent("AudioSource") as AudioSource).clip = this.bzy.shopAssets.shop3TransformHappy[this.bzy.transformState];
					(this.bzy.GetComponent("AudioSource") as AudioSource).Play();
					return Yield(9, this.bzy.StartCoroutine(this.bzy.playerScript.MoveTo(this.bzy.npcTransScript.transform.position + new Vector3(0, 0, -2), this.bzy.npcTransScript.transform)));
				case 9:
					this.bzy.StartCoroutine(this.bzy.playerScript.LookAt(this.bzy.cameraScript.transform));
					this.bzy.StartCoroutine(this.bzy.playerScript.Victory());
					return Yield(10, new WaitForSeconds(2f));
				case 10:
					this.bzy.npcTransScript.ChangeAnimation("shopidle");
					this.bzy.retardosScript.DoDisappear();
					return Yield(11, new WaitForSeconds(0.5f));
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
				default:
					this.bzy.cinematicCheck = StaticController.cinematicStage;
					StaticController.cinematicStage = CinematicStage.Chapter3;
					this.bzy.SaveProgress();
					this.bzy.shopScript.GhostSettings(true);
					StaticController.instance.SetLighting("GhostLit");
					this.bzs = GameObject.Find("GhostChest");
					this.bzt = this.bzs.GetComponent("GhostChest") as GhostChest;
					this.bzt.SetModel(this.bzy.chestState);
					this.bzu = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
					UnityEngine.Object.Destroy(this.bzu);
					this.bzv = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
					UnityEngine.Object.Destroy(this.bzv);
					SceneController.instance.HUDActive = false;
					SceneController.instance.PlayerEnabled(false);
					SceneController.instance.CloseProgressionChart();
					SceneController.instance.ToggleRendererInHierarchy(this.bzy.hakeNPC, false);
					if ((bool)this.bzy.qMark)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.bzy.qMark, false);
					}
					this.bzy.cameraScript.StartCoroutine("FadeIn", 3f);
					SceneController.instance.CloseProgressionChart();
					this.bzy.cameraScript.SetCamera(CameraMode.Stationary, this.bzs.transform);
					this.bzy.cameraScript.SetCameraStationaryPosition(this.bzs.transform.position + new Vector3(15, 7, 0));
					SceneController.instance.ToggleRendererInHierarchy((this.bzy as Component).gameObject, false);
					this.bzy.oldRetardo = GameObject.Find("Retardo(Clone)");
					if (this.bzy.oldRetardo != null)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.bzy.oldRetardo, false);
					}
					this.bzy.retardo = UnityEngine.Object.Instantiate(this.bzy.shopAssets.retardoPrefab, new Vector3(this.bzs.transform.position.x, this.bzs.transform.position.y + 1, this.bzs.transform.position.z + 3), Quaternion.Euler(0, 135, 0)) as Transform;
					this.bzy.retardosScript = this.bzy.retardo.GetComponent("Retardo") as Retardo;
					this.bzy.player = SceneController.instance.InstantiatePlayer(false, this.bzs.transform.position + new Vector3(12, 0, -6), Quaternion.identity, false);
					this.bzy.playerScript = (this.bzy.player as Component).gameObject.AddComponent<CinematicPlayer>() as CinematicPlayer;
					this.bzy.playerScript.cursedGold = this.bzy.cursedGold;
					this.bzy.StartCoroutine(this.bzy.playerScript.LookAt(this.bzs.transform));
					this.bzw = null;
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
			public override System.Boolean MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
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
					YieldDefault(1);
					return false;
				default:
					this.owner.GetComponent<AudioSource>().volume = 0;
					return Yield(2, this.owner.cameraScript.StartCoroutine("FadeOut"));
				}
			}
		}
	}
	[System.Serializable]
	internal sealed class Chapter4StartFinishGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		internal HakeCinematic owner;
		public Chapter4StartFinishGenerator(HakeCinematic self_)
		{
			owner = self_;
		}
		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new HakeCinematic.Chapter4StartFinishGenerator.Enumerator(owner);
		}
		[System.Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<YieldInstruction>, System.Collections.IEnumerator
		{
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
				case 5:
					if ((this.owner.GetComponent("AudioSource") as AudioSource).isPlaying)
					{
						return YieldDefault(5);
					}
					this.owner.state = "talk";
					(this.owner.GetComponent("AudioSource") as AudioSource).clip = this.owner.shopAssets.hakeShop3Intro2;
					(this.owner.GetComponent("AudioSource") as AudioSource).Play();
					return Yield(6, new WaitForSeconds(this.owner.GetComponent<AudioSource>().clip.length / 2));
				case 6:
				case 7:
				case 8:
				case 9:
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
						this.owner.retardo = UnityEngine.Object.Instantiate(this.owner.shopAssets.retardoPrefab, new Vector3(this.chest.transform.position.x + 0.2f, this.chest.transform.position.y - 5, this.chest.transform.position.z), Quaternion.Euler(0, 135, 0)) as Transform;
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
					return Yield(10, new WaitForSeconds(3f));
				case 10:
					this.owner.StartCoroutine(this.owner.Chapter3StartFinish());
					YieldDefault(1);
					return false;
				default:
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
					this.owner.oldRetardo = GameObject.Find("Retardo(Clone)");
					if (this.owner.oldRetardo != null)
					{
						SceneController.instance.ToggleRendererInHierarchy(this.owner.oldRetardo, false);
					}
					this.chest = GameObject.Find("GhostChest");
					this.ghostChest = this.chest.GetComponent("GhostChest") as GhostChest;
					this.ghostChest.SetModel(this.owner.chestState);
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
	internal sealed class Chapter4TransformFinishGenerator : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		internal HakeCinematic owner;
		public Chapter4TransformFinishGenerator(HakeCinematic self_)
		{
			owner = self_;
		}
		public override IEnumerator<YieldInstruction> GetEnumerator()
		{
			return new HakeCinematic.Chapter4TransformFinishGenerator.Enumerator(owner);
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
					if (StaticController.instance.GetRewardByOriginalPosition(40).m_activated)
					{
						this.owner.shopScript.GhostSettings(false);
					}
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
	[System.Serializable]
	internal sealed partial class qs : Boo.Lang.GenericGenerator<YieldInstruction>
	{
		internal HakeCinematic owner;
		public qs(HakeCinematic self_)
		{
			owner = self_;
		}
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
			public qt(HakeCinematic self_)
			{
				cav = self_;
			}
		}
	}
}
