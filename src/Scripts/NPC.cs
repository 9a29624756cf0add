/*
 * Drives a shop character. It picks the shop asset set for the current shopVersion, blends between
 * idle and talking animations each frame, turns toward the player when calling them and plays
 * speech audio. Its questList holds the quests this character offers, and questCurrent marks the
 * active one, which mission code sets through SetQuestCurrent. StartDialogueEvent dispatches on
 * the configured event to change scene, log a message, spawn a minigame or advance a quest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class NPC : MonoBehaviour
{
	GameObject assetsObject;
	AssetScript shopAssets;
	int currentQuest;
	
	public Transform registerGame;
	public Transform shelfGame;
	public Transform puzzleGame;
	public Transform hamsterGame;
	
	public float idleAnimSpeed;
	public float turningSpeed;
	public bool talking;
	
	public AudioClip[] speechArray;
	public AudioClip speechAudio;
	public AudioClip callAudio;
	public string textStringKey;
	
	public GameEvent @event;
	public string scene;
	public string message;
	public Transform miniGameController;
	
	public Animation animator;
	
	public List<Quest> questList;
	
	/// <summary>
	/// Index into questList of the active quest.
	/// </summary>
	private int questCurrent;
	
	public Transform questExclamationMark;
	
	public Transform myQmark;
	public Transform triggerEffect;
	
	public Renderer rend;
	private Transform myTransform;
		
	public NPC()
	{
		idleAnimSpeed = 1;
		turningSpeed = 10;
		speechArray = new AudioClip[5];
		textStringKey = string.Empty;
		questList = new List<Quest>();
	}
	
	public virtual void Start()
	{
		// Takes the first Renderer on this object or its children; CallPlayer checks whether it is
		// enabled to see if the character is shown.
		rend = (Renderer)GetComponentInChildren( typeof( Renderer ) );
		myTransform = this.transform;
		if(StaticController.instance)
		{
			// An empty shopVersion selects the first shop's assets; any version other than "", "2"
			// or "3" leaves shopAssets null.
			if(StaticController.instance.shopVersion == string.Empty)
			{
				assetsObject = GameObject.Find("Shop1Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			}
			else if(StaticController.instance.shopVersion == "2")
			{
				assetsObject = GameObject.Find("Shop2Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			} 
			else if(StaticController.instance.shopVersion == "3")
			{
				assetsObject = GameObject.Find("Shop3Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			}
		}
	}
	
	private Material oldMat;
	
	public virtual void Update()
	{
		// Only characters with a "shopidle" clip animate here. The cross-fade is reissued every
		// frame, so a change to talking switches clips within 0.2 seconds. animator must be set,
		// in the inspector or by Main, before this runs.
		if(animator["shopidle"])
		{
			if(talking)
			{
				animator.CrossFade("shoptalk", 0.2f);
			}
			else
			{
				animator.CrossFade("shopidle", 0.2f);
			}
		}
		
		oldMat = rend.material;
	}
	
	public virtual int GetQuestCurrent()
	{
		return this.questCurrent;
	}
	
	public virtual void SetQuestCurrent(int i)
	{
		this.questCurrent = i;
	}
	
	public virtual void CallPlayer()
	{
		// The call audio and attention animation play only when the character is not talking, the
		// game is in adventure mode, the renderer is visible, no progression chart is open and the
		// player is closer than 15 units.
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		float dist = Vector3.Distance(this.transform.position, player.transform.position);
		// only if not already talking and not play
		if(!talking && StaticController.instance.gameType == GameType.Adventure && rend.enabled && !SceneController.instance.progressionChart 
				&& !(Vector3.Distance(this.transform.position, player.transform.position) >= 15))
		{
			StartCoroutine(AudioController.instance.PlayRegularAudio("hake_call_player"));
			if(animator["shopidle"] && !talking)
			{
				animator.CrossFade("attention");
			}
		}
		// The character turns toward the player whether or not the call happened.
		StartCoroutine(LookAt(player.transform));
	}
	
	public virtual void StartTalking()
	{
		// Ignored while already talking, so the speech clip is not restarted.
		if(talking){return;}
		
		talking = true;
		this.GetComponent<AudioSource>().clip = speechAudio;
		this.GetComponent<AudioSource>().Play();
	}
	
	public virtual void StopTalking()
	{
		talking = false;
		this.GetComponent<AudioSource>().Stop();
	}
	
	/// <summary>
	/// Turns on the horizontal plane only, since the target's height is replaced by this
	/// character's. Each frame slerps by deltaTime times turningSpeed and stops once within 10
	/// degrees, so the final facing can be up to 10 degrees off.
	/// </summary>
	public virtual IEnumerator LookAt(Transform target)
	{
		Vector3 lookPosition = target.position;
		lookPosition.y = myTransform.position.y;	
		Quaternion rotation = Quaternion.LookRotation(lookPosition-myTransform.position);
		
		while(Quaternion.Angle(myTransform.rotation, rotation) > 10)
		{
			myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rotation, Time.deltaTime*turningSpeed);	
			yield return null;
		}
	}
	
	public virtual void StartDialogueEvent()
	{
		switch(@event)
		{
		case GameEvent.ChangeScene:
		{
			StaticController.ChangeScene(scene, false);
			break;
		}
		case GameEvent.Message:
		{
			Debug.Log(message);
			break;
		}
		case GameEvent.MiniGame:
		{
			//check if minigame exists
			if(!GameObject.Find(miniGameController.name + "(Clone)"))
			{
				// Unity names instantiated copies with a "(Clone)" suffix, so the check above
				// keeps a second copy of the minigame from being spawned.
				Instantiate(miniGameController, transform.position, transform.rotation);
			}
			break;
		}
		case GameEvent.Quest:
		{
			// Walks the quests in order and acts on the first that is either completed, which
			// becomes rewarded, or available, which becomes accepted and current. For [Rewarded,
			// Completed, Available], only index 1 changes.
			for(int i = 0; i < questList.Count; i ++)
			{
				if(questList[i].m_state == QuestState.Completed)
				{
					questList[i].UpdateStatus(QuestState.Rewarded);
					break;
				}

				else if(questList[i].m_state == QuestState.Available)
				{
					questCurrent = i;
					questList[i].UpdateStatus(QuestState.Accepted);
					break;
				}
			}
			break;
		}
		default:
		{
			break;
		}
		}
	}
	
	public virtual void Main()
	{
		// Uses an Animation on this object if one is present, otherwise the first one in its
		// children.
		if(this.GetComponent("Animation") == null)
		{
			animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
		}
		else
		{
			animator = this.GetComponent("Animation") as Animation;
		}
				
		if(animator["shopidle"])
		{
			// Idle loops, while attention plays once on layer 1 so it overrides idle while it runs
			// and idle resumes afterwards.
			animator["shopidle"].clip.wrapMode = WrapMode.Loop;
			animator["shopidle"].speed = idleAnimSpeed;
		}
		if(animator["attention"])
		{
			animator["attention"].clip.wrapMode = WrapMode.Once;
			animator["attention"].speed = idleAnimSpeed;
			animator["attention"].layer = 1;
		}
	}
}
