/*
 * Moves a player character in response to mouse or touch presses. While the press is held, Update
 * raycasts against layer 8 every frame. Depending on the hit's tag and the throwing flag, it
 * either places a click marker and stores the hit as a walk target, or starts the Throw coroutine.
 * While move is set, the character turns toward the stored hit and walks with
 * CharacterController.SimpleMove until it is close enough; reaching an NPC-tagged target hands
 * that NPC to SceneController and advances its quest state. CheckMovement, scheduled every 0.2
 * seconds while walking, ends a walk that has stalled, and the trigger callbacks pass contacts
 * with tagged objects on to their scripts.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class MainChar : MonoBehaviour {
	/// <summary>
	/// Set by a press that picks a walk target; cleared on arrival or by CheckMovement when
	/// progress stalls.
	/// </summary>
	public bool move = false;
	public bool talking = false;
	public bool pauseTalking = false;
	public float speed = 9.0f;
	public bool paused = false;
	public float runAnimSpeed = 2f;
	public float idleAnimSpeed = 2f;
	public float turningSpeed = 10f;
	public Transform clickMarkerPrefab = null;
	public bool throwing = false;
	public bool foundNPC = false;
	/// <summary>
	/// True for a quarter of the throwcoins clip after a throw, so Update plays that clip instead
	/// of idle or talk.
	/// </summary>
	private bool isThrowing = false;
	private Transform clickMarker = null;
	/// <summary>
	/// Set for one second by InteractionDelay to block a second NPC interaction from starting right
	/// after one begins.
	/// </summary>
	private bool interactionDelay = false;
	/// <summary>
	/// Cleared after a throw so the same held press cannot start a walk on the next frame; restored
	/// once button 0 is released.
	/// </summary>
	private bool playerReleasedPress = true;
	public NPC activeNPC = null;
	/// <summary>
	/// Last hit that picked a walk target; Update reads its point and transform every frame while
	/// move is set.
	/// </summary>
	private RaycastHit hit = new RaycastHit();
	private Transform myTransform = null;
	public CharacterController controller = null;
	private Vector3 lastMoveCheck = Vector3.zero;
	public Animation animator = null;
	private Vector3 wantedPosition = Vector3.zero;

    public virtual void Awake()
    {
        gameObject.AddComponent<AudioListener>();
        myTransform = transform;
        controller = (CharacterController)GetComponent(typeof(CharacterController));
    }
	
	public virtual void Start () {
		// The hat is added when shopVersion is "2" and reward entry 26 is activated.
		var useIndianaHat = true;
		if(StaticController.instance.shopVersion == "2")
		{
			if(StaticController.instance.rewardList[26].m_activated == useIndianaHat)
			{
				AddHat();
			}
		}
	}

	public virtual void AddHat () {
		var attachTransform = myTransform.Find("Player/Pelvis/Spine/Neck/Head_Attach/Hair_Hat_Attach");

		var assetController = GameObject.Find("Shop2Assets");
		if(assetController)
		{
			var shopAssets = assetController.GetComponent("AssetScript") as AssetScript;
			var newHat = Instantiate(shopAssets.playerIndianaHat, attachTransform.position, attachTransform.rotation) as GameObject;
			// Parenting after spawning at the attach point's pose keeps the hat following the
			// head.
			newHat.transform.parent = attachTransform;
		}
	}
	
	public virtual void OnDrawGizmos () {
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere (this.wantedPosition, 0.5f);
	}
	
	public virtual void OnTriggerEnter(Collider other)
    {
        var triggeringObject = other.gameObject;
		if(triggeringObject.CompareTag("Trigger"))
		{
			var triggerScript = triggeringObject.GetComponent("TriggerScript") as TriggerScript;
			// ready is cleared here and restored in OnTriggerExit, so a trigger starts its event
			// once per visit rather than again before the player leaves.
			if(triggerScript.ready == true)
			{
				triggerScript.ready = false;
				triggerScript.StartEvent();
			}
		}
		else if(triggeringObject.CompareTag("Collectible"))
		{
			var colScript = triggeringObject.GetComponent("CollectibleScript") as CollectibleScript;
			colScript.PickedUp();
		}
		else if(triggeringObject.CompareTag("ZenCoin"))
		{
			var zenCoinScript = triggeringObject.GetComponent("ZenCoinTrigger") as ZenCoinTrigger;
			// SendMessageUpwards calls Collected on the coin object and each of its parents.
			zenCoinScript.SendMessageUpwards("Collected");
		}
    }

    public virtual void OnTriggerExit(Collider other)
    {
        var triggeringObject = other.gameObject;
		if(triggeringObject.CompareTag("Trigger"))
		{
			var triggerScript = triggeringObject.GetComponent("TriggerScript") as TriggerScript;
			triggerScript.ready = true;
		}
    }
	 

	/// <summary>
	/// Stall check: if the character moved less than 0.1 units since the last check, for example
	/// while pushing against a wall, the walk ends; otherwise the current position becomes the new
	/// reference.
	/// </summary>
	public virtual void CheckMovement () {
		if(Vector3.Distance(lastMoveCheck, myTransform.position) < 0.1f)
		{
			this.move = false;
		}
		else
		{
			lastMoveCheck = myTransform.position;
		}
	}
	 

	/// <summary>
	/// Turns toward the target, spawns a fetch object 1 unit ahead and 2 units up, and launches it
	/// with an impulse of distance/3 along forward plus 6 up. A target 12 units away gives a
	/// forward impulse of 4.
	/// </summary>
	public virtual IEnumerator Throw (float x, float y, float z) {
		var RotationSpeed = 10.0f;
		Quaternion _lookRotation = new Quaternion();
        Vector3 _direction = new Vector3();

		_direction = (new Vector3 (x, y, z) - myTransform.position).normalized;
		_lookRotation = Quaternion.LookRotation(_direction);
		 
		// Slerp by a fixed fraction only approaches the goal, so the loop stops once the facing is
		// within 10 degrees; forward then roughly points at the target for the impulse.
		while(Quaternion.Angle(myTransform.rotation, _lookRotation) > 10)
		{
			myTransform.rotation = Quaternion.Slerp(myTransform.rotation, _lookRotation, Time.deltaTime * RotationSpeed);
			yield return null;
		}

		var shopGame = GameObject.Find("ShopGame Controller(Clone)");
		var shopScript = shopGame.GetComponent("ShopGameController") as ShopGameController;

		var fetchObject = Instantiate(shopScript.fetchObject, myTransform.position + myTransform.forward * 1 + new Vector3(0, 2, 0), Quaternion.identity) as GameObject;
		var fetchScript = fetchObject.GetComponent("FetchObject") as FetchObject;

		fetchScript.destination = new Vector3(x, y, z);

		string fetchSkin = null;
		// The integer Range excludes 4, so each of the values 0 to 3 maps to one skin.
		var rndFetch = UnityEngine.Random.Range (0, 4);
		switch (rndFetch)
		{
			case 0:
				fetchSkin = "carrot";
				break;
			case 1:
				fetchSkin = "banana";
				break;
			case 2:
				fetchSkin = "muffin";
				break;
			case 3:
				fetchSkin = "cheese";
				break;
		}
		fetchScript.SetModel(fetchSkin);

		var dist = Vector3.Distance(myTransform.position, new Vector3(x, y, z));
		var forcePos = myTransform.forward * dist/3 + new Vector3(0, 6, 0);
		fetchObject.GetComponent<Rigidbody>().AddForce(forcePos, ForceMode.Impulse);

		this.isThrowing = true;
		// The isThrowing window is a quarter of the throwcoins clip length.
		yield return new WaitForSeconds(animator.GetComponent<Animation>()["throwcoins"].length/4);
		this.isThrowing = false;
	}
	
	public virtual void Update () {
		// While paused or while bsodActive is set, input and movement are skipped; only the talk
		// or idle animation plays.
		if(!this.paused && !SceneController.instance.bsodActive)
		{
			var startTap = false;
			// startTap is true only on the frame the button goes down. NPC and Lemure hits pick a
			// target only then; on later held frames the same hit falls through to the throw or
			// ground branch.
			if (Input.GetMouseButtonDown (0)) {
				startTap = true;
                foundNPC = false;
			}
			// The raycast repeats every frame the button is held, so dragging keeps moving the
			// target.
			if (Input.GetMouseButton (0) && !(Input.GetMouseButton (1)) && !SceneController.instance.ignoringRaycast && !TouchInput.waitZoom && playerReleasedPress && Camera.main != null) {
				var layerMask = 1 << 8;
				var hit = new RaycastHit ();
				ClickMarker marker = null;
				if(clickMarker)
				{
					marker = clickMarker.GetComponent("ClickMarker") as ClickMarker;
				}

				var ray = Camera.main.ScreenPointToRay (StaticController.InputMousePosition());
				// The ray starts at the camera's position and follows the screen ray's direction.
				if (Physics.Raycast (Camera.main.transform.position, ray.direction, out hit, Mathf.Infinity, layerMask) && hit.transform != null) {
					
					CapsuleCollider coll = null;
					Vector3 colliderCenter = new Vector3 ();
					
					if (hit.transform.tag == "NPC" && startTap != false) {
						foundNPC = true;
						coll = (CapsuleCollider)hit.transform.GetComponent (typeof(CapsuleCollider));
						colliderCenter = coll.bounds.center;
						colliderCenter.y = coll.bounds.min.y;
						if (clickMarker) {
							// A marker flagged goAway is replaced with a new instance instead of
							// being moved.
							if (marker.goAway) {
								// Markers on NPCs sit at a fixed height of 0.5; ground markers sit
								// 0.5 above the hit point.
								clickMarker = Instantiate (clickMarkerPrefab, new Vector3 (hit.point.x, 0.5f, hit.point.z), myTransform.rotation) as Transform;
							} else {
                                clickMarker.transform.position = new Vector3 (hit.point.x, 0.5f, hit.point.z);
							}
						} else {
							clickMarker = Instantiate (clickMarkerPrefab, new Vector3 (hit.point.x, 0.5f, hit.point.z), myTransform.rotation) as Transform;
						}
						move = true;
						lastMoveCheck = myTransform.position;
						this.hit = hit;
					} else if (hit.transform.tag == "Lemure" && startTap != false) {
						foundNPC = true;
						coll = (CapsuleCollider)hit.transform.GetComponent (typeof(CapsuleCollider));
						colliderCenter = coll.bounds.center;
						colliderCenter.y = coll.bounds.min.y;
						if (clickMarker) {
							if (marker.goAway) {
								clickMarker = Instantiate (clickMarkerPrefab, new Vector3 (hit.point.x, 0.5f, hit.point.z), myTransform.rotation) as Transform;
							} else {
								clickMarker.transform.position = new Vector3 (hit.point.x, 0.5f, hit.point.z);
							}
						} else {
							clickMarker = Instantiate (clickMarkerPrefab, new Vector3 (hit.point.x, 0.5f, hit.point.z), myTransform.rotation) as Transform;
						}
						move = true;
						lastMoveCheck = myTransform.position;
						this.hit = hit;
					} else if (throwing) {
						StartCoroutine (Throw (hit.point.x, hit.point.y, hit.point.z));
						playerReleasedPress = false;
						// throwing is consumed, so each throw needs the flag to be set again.
						throwing = false;
					} else {
						if (clickMarker) {
							if (marker.goAway) {
								clickMarker = Instantiate (clickMarkerPrefab, new Vector3 (hit.point.x, hit.point.y + 0.5f, hit.point.z), myTransform.rotation) as Transform;
							} else {
								clickMarker.transform.position = new Vector3 (hit.point.x, hit.point.y + 0.5f, hit.point.z);
							}
						} else {
							clickMarker = Instantiate (clickMarkerPrefab, new Vector3 (hit.point.x, hit.point.y + 0.5f, hit.point.z), myTransform.rotation) as Transform;
						}
						move = true;
						lastMoveCheck = transform.position;
						this.hit = hit;
					}
				}
			} else if (!Input.GetMouseButton (0) && playerReleasedPress != true) {
				playerReleasedPress = true;
			}
	
			if (move) {
				// The target is rebuilt each frame from the stored hit. For NPCs it is replaced
				// below by the base of the NPC's collider.
				wantedPosition = new Vector3(hit.point.x, hit.point.y + 1, hit.point.z);
                Vector3 Position = wantedPosition;
                // Flattening the target to the character's own height makes the rotation yaw only.
                Position.y = myTransform.position.y;

                var moveRotation = Quaternion.LookRotation(Position - myTransform.position);
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, moveRotation, Time.deltaTime * turningSpeed);

				// SimpleMove pushes along the current facing, not straight at the target, so the
				// path curves while the rotation catches up.
				controller.SimpleMove (myTransform.TransformDirection (Vector3.forward) * speed);
				animator.CrossFade ("run1", 0.2f);
				var distToTarget = 1f;
				
				if(hit.transform != null)
				{
					if (hit.transform.tag == "NPC" || hit.transform.tag == "Lemure")
					{
						if(foundNPC ==  true)
						{
							var colliderBox = (CapsuleCollider)hit.transform.GetComponent (typeof(CapsuleCollider));
							wantedPosition = colliderBox.bounds.center;
							wantedPosition.y = colliderBox.bounds.min.y;
							// The stop radius is the collider's half-width plus 2; an extents.x of
							// 0.5 stops the character within 2.5 units of the collider base.
							distToTarget = colliderBox.bounds.extents.x + 2;
						} 
						else
						{
							distToTarget = 1;
						}

					}

					if (Vector3.Distance(myTransform.position, wantedPosition) < distToTarget) {
						this.move = false;
						myTransform.rotation = moveRotation;
						
						if(hit.transform.tag == "NPC")
						{
							// The talking and interactionDelay guards stop the interaction from
							// re-running on every frame the character stays in range.
							if (!talking && !interactionDelay)
							{
								StartCoroutine(InteractionDelay(1.0f));
								activeNPC = hit.transform.GetComponent("NPC") as NPC;
								SceneController.instance.SetCurrentNPC(activeNPC);
								
								// A pending reward is consumed and spawned half a second later by
								// DelayedZenSpawn; otherwise the progression chart opens.
								if(SceneController.instance.NPCHasReward)
								{
									SceneController.instance.NPCHasReward = false;
									Invoke("DelayedZenSpawn",0.5f);
								}
								else
								{
									if (GameObject.FindGameObjectWithTag("Trigger"))
									{
										SceneController.instance.questTriggerActive = true;
									}
									else
									{
										SceneController.instance.questTriggerActive = false;
									}
									if (SceneController.instance.currentNPC)
									{
										SceneController.instance.SetCurrentTier();
									}
									SceneController.instance.CalculateTotalStars();
									SceneController.instance.OpenProgressionChart();
								}
								// A Completed quest becomes Rewarded; a quest that is already
								// Rewarded triggers the quest and reward dependency checks
								// instead.
								if(activeNPC.questList[activeNPC.GetQuestCurrent()].m_state == QuestState.Completed)
								{
										activeNPC.questList[activeNPC.GetQuestCurrent()].UpdateStatus(QuestState.Rewarded);
								}
								else if(activeNPC.questList[activeNPC.GetQuestCurrent()].m_state == QuestState.Rewarded)
								{
									StaticController.instance.QuestDependencyCheck(activeNPC);
									StaticController.instance.RewardDependencyCheck(activeNPC);
								}
                                StartCoroutine(activeNPC.LookAt(transform));
							}
						}
					} else 
					{
						// Still out of range: talking is cleared and the active NPC stops talking
						// on every walking frame.
						talking = false;
                        if (activeNPC)
                        {
                            activeNPC.StopTalking();
                        }
					}
					
				}
					// Only one CheckMovement call is pending at a time, so the stall check runs
					// about every 0.2 seconds.
					if(!IsInvoking("CheckMovement"))
					{
						Invoke ("CheckMovement", 0.2f);
					}
			} else if (isThrowing) {
				animator.CrossFade ("throwcoins", 0.2f);
			} else if (talking) {
				animator.CrossFade ("talk1", 0.2f);
			} else {
				animator.CrossFade ("idle1", 0.2f);
			}
		}
		else if (this.pauseTalking)
		{
			animator.CrossFade ("talk1", 0.2f);
		} else {
			animator.CrossFade ("idle1", 0.2f);
		}
		return;
	}
	
	public virtual void LateUpdate () {
		return;
	}
	
	/// <summary>
	/// Holds interactionDelay for the given number of seconds.
	/// </summary>
	public virtual IEnumerator InteractionDelay (float time) {
		interactionDelay = true;
		yield return new WaitForSeconds(time);
		interactionDelay = false;
		yield break;
	}
	
	public virtual void DelayedZenSpawn () {
		// Uses activeNPC, which Update sets before scheduling this. The reward appears 1 unit
		// ahead of and 6 units above the NPC, with a launch vector of forward*6 plus 6 up.
		StartCoroutine(SceneController.instance.CreateZenReward(SceneController.instance.zenToGet, this.activeNPC.transform.position + (this.activeNPC.transform.forward*1) + new Vector3(0,6,0), this.activeNPC.transform.rotation, activeNPC.transform.forward*6 + new Vector3(0,6,0)));
	}
	
	/// <summary>
	/// Takes the Animation from this object or, failing that, from a child. run1 and idle1 loop at
	/// the configured speeds, and throwcoins plays once, which the throw timing relies on.
	/// </summary>
	public virtual void Main () { 
		if (this.GetComponent<Animation>() == null)
			animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
		else
			animator = this.GetComponent<Animation>();	
		
		animator["run1"].clip.wrapMode = WrapMode.Loop;
		animator["idle1"].clip.wrapMode = WrapMode.Loop;
		
		animator["run1"].speed = runAnimSpeed;
		animator["idle1"].speed = idleAnimSpeed;
		
		animator["throwcoins"].clip.wrapMode = WrapMode.Once;
	}        
}
