/*
 * A pet follows a target transform near the player, runs to a spawned fetch object and plays idle
 * animations when it stands still. Each frame Update picks a destination: a scene object named
 * "FetchObject(Clone)" wins when the pet carries nothing and no special idle is playing; otherwise
 * it heads for gotoObject and stops near it or near the player. While moving, CheckMovement is
 * scheduled to stop the pet when it barely moves. SizeUp and Flatten share the sizeUp flag and
 * both end in SizeReturn, which restores unit scale after ten seconds. Update needs animator set,
 * either in the inspector or by Main.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
[Serializable]
public class PlayerPet : MonoBehaviour
{
  //Vars
  private CharacterController controller;
  private Vector3 wantedPosition;
  private Vector3 playerPosition;
  private Vector3 destination;
  private Vector3 playerDestination;
  public Animation animator;
  public Transform gotoObject;
  public Transform playerObject;
  public GameObject myFetch;
  public GameObject fireSystem;
  /// <summary>
  /// Seconds left of a special idle clip; while positive, the pet neither fetches nor starts
  /// moving.
  /// </summary>
  private float idleSpecial;
  public float speed = 2f;
  public float stopDistance = 2f;
  public float runAnimSpeed = 2f;
  public float idleAnimSpeed = 2f;
  public float turningSpeed = 10;
  private bool idling = true;
  private bool sizeUp;
  private bool sizeDown;
  /// <summary>
  /// Position sampled at move start and by each CheckMovement, used to tell whether the pet is
  /// stuck.
  /// </summary>
  private Vector3 lastMoveCheck;
  /// <summary>
  /// Gates all targeting and movement; idle and run animations still update when false.
  /// </summary>
  public bool can_move;
  public bool move;

  public virtual void Start ()
  {
    //Get a reference to the CharacterController component
    this.controller = (CharacterController)GetComponent(typeof(CharacterController));
  }

  //Update Function, look at any function of note
  public virtual void Update ()
  {
    if (can_move)
    {


      //Find the game object we want to go to
      var fetching = false;
      var thingToFetch = GameObject.Find("FetchObject(Clone)");
      // A fetch is taken only with empty hands and no special idle playing.
      if (thingToFetch != null && myFetch == null && !(idleSpecial > 0)) {
        // Record the start point only when starting from rest, so the first stuck check compares
        // against it.
        if (!move)
          lastMoveCheck = transform.position;
        destination = thingToFetch.transform.position;
        playerDestination = thingToFetch.transform.position;
        fetching = true;
        move = true;
      }
      else {
        destination = gotoObject.position;
        playerDestination = playerObject.position;
      }

      //Store its position as our "wantedPosition"
      wantedPosition = new Vector3(destination.x, transform.position.y, destination.z);
      playerPosition = new Vector3(playerDestination.x, transform.position.y, playerDestination.z);

      //Make us look at the object (Except for the Y axis :D)
      if (move && !(idleSpecial > 0))
      {
        //Y position
        Vector3 posTemp = wantedPosition;
        posTemp.y = transform.position.y;
        Quaternion rotation = Quaternion.LookRotation(posTemp - transform.position);
        transform.rotation = Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * turningSpeed);
          
        // Speed tiers by distance: 2 units away gives 2, 4 gives 5, 7 gives 11; the run clip plays
        // at speed/2, so 11 gives 5.5.
        if (Vector3.Distance(transform.position, wantedPosition) < 2.5f)
        {
          speed = 2f;
        } 
        else if (Vector3.Distance(transform.position, wantedPosition) < 5f)
        {
          speed = 5f;
        }
        else
        {
          speed = 11f;
        }
        animator.GetComponent<Animation>()["run"].speed = (float)(speed / 2);
          
        //Move forwards at our current speed
        this.controller.SimpleMove(transform.TransformDirection(Vector3.forward) * speed);
        // The IsInvoking check keeps a single pending check, so stuck detection runs about every
        // half second while moving.
        if (!IsInvoking("CheckMovement"))
          Invoke("CheckMovement", 0.5f);
      }

      //Move To Object Code
      if (fetching && !(idleSpecial > 0)) {
        idling = false;
        //Stop when we are near the object
        if (Vector3.Distance(transform.position, wantedPosition) < 1)
        {
          // Pickup waits until the object is below height 1, so a thrown object is only collected
          // once it is low.
          if (thingToFetch.transform.position.y < 1)
          {
            FetchObject fetchScript = thingToFetch.GetComponent("FetchObject") as FetchObject;
            fetchScript.Fetched(this);
            fetching = false;
            move = false;
          }
        }
      } else {
        //Stop when we are near the target or the player, start moving again when far away
        if (Vector3.Distance(transform.position, wantedPosition) < stopDistance || Vector3.Distance(transform.position, playerPosition) < stopDistance)
        {
          move = false;
          idling = true;
          if (myFetch != null)
            Object.Destroy(myFetch);
        }
        else if (Vector3.Distance(transform.position, wantedPosition) > (stopDistance * 2) && !(idleSpecial > 0) && move == false)
        {
          move = true;
          idling = false;
          lastMoveCheck = transform.position;
        }
      }
    }

    if (idling)
    {
      animator.GetComponent<Animation>().CrossFade("standidle1", 0.2f);

      //Pick Idle
      if (!(idleSpecial > 0))
      {
        // Six thresholds 0.2 apart up to 1.2 out of 150 give each frame a 0.8% chance of a special
        // idle, each clip equally likely.
        var pick = UnityEngine.Random.Range(0f, 150f);
        if (pick < 0.2f)
        {
          animator.GetComponent<Animation>().CrossFade("standidle2", 0.2f);
          // Play the special clip once, and set idleSpecial to its length so no new idle is picked
          // until it ends.
          animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
          idleSpecial = animator.GetComponent<Animation>()["standidle2"].length;
        }
        else if (pick < 0.4f)
        {
          animator.GetComponent<Animation>().CrossFade("standidle3", 0.2f);
          animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
          idleSpecial = animator.GetComponent<Animation>()["standidle3"].length;
        }
        else if (pick < 0.6f)
        {
          animator.GetComponent<Animation>().CrossFade("standidle4", 0.2f);
          animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
          idleSpecial = animator.GetComponent<Animation>()["standidle4"].length;
        }
        else if (pick < 0.8f)
        {
          animator.GetComponent<Animation>().CrossFade("standidle5", 0.2f);
          animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
          idleSpecial = animator.GetComponent<Animation>()["standidle5"].length;
        }
        else if (pick < 1)
        {
          animator.GetComponent<Animation>().CrossFade("standidle6", 0.2f);
          animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
          idleSpecial = animator.GetComponent<Animation>()["standidle6"].length;
        }
        else if (pick < 1.2f)
        {
          animator.GetComponent<Animation>().CrossFade("standidle7", 0.2f);
          animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
          idleSpecial = animator.GetComponent<Animation>()["standidle7"].length;
        }
      }

      // The countdown runs only while idling, so a special idle is not timed down during a run.
      if (!(idleSpecial <= 0))
        idleSpecial -= 1 * Time.deltaTime;
    }
    else
    {
      animator.GetComponent<Animation>().CrossFade("run", 0.2f);
    }
  }

  public virtual IEnumerator SizeUp()
  {
    if (!sizeUp)
    {
      var OldScale = transform.localScale.x;
      var targetScale = 3f;
      sizeUp = true;
      // The lerp aims at 3.1 because an exponential approach to 3 itself would never reach it and
      // the loop would not end.
      while (transform.localScale.x < targetScale)
      {
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(targetScale + 0.1f, targetScale + 0.1f, targetScale + 0.1f), 2 * Time.deltaTime);
        yield return null;
      }
      
      sizeUp = false;
      StartCoroutine(SizeReturn());
    }
    yield break;
  }


  public virtual IEnumerator Flatten()
  {
    if (!sizeUp)
    {
      var OldScale = transform.localScale.y;
      var targetScale = 0.2f;
      sizeUp = true;
      while (transform.localScale.y > targetScale)
      {
        // Height aims at 0.1 past the 0.2 target for the same reason, while width and depth ease
        // toward 1.7.
        transform.localScale = transform.localScale.WithY(Mathf.Lerp(transform.localScale.y, targetScale - 0.1f, 2 * Time.deltaTime));
        transform.localScale = transform.localScale.WithX(Mathf.Lerp(transform.localScale.x, 1.7f, 3 * Time.deltaTime));
        transform.localScale = transform.localScale.WithZ(Mathf.Lerp(transform.localScale.z, 1.7f, 3 * Time.deltaTime));
        yield return null;
      }
      
      sizeUp = false;
      StartCoroutine(SizeReturn());
    }
    yield break;
  }

  public virtual IEnumerator SizeReturn()
  {
    yield return new WaitForSeconds(10);
    // sizeDown keeps a second SizeReturn from running while one is already shrinking the pet.
    if (!sizeDown)
    {
      var OldScale = transform.localScale.x;
      sizeDown = true;
      // Aiming at 0.95 lets x fall below 1 and lets a flattened y rise past 0.9, then scale snaps
      // to exactly 1.
      while (transform.localScale.x >= 1 || transform.localScale.y < 1 - 0.1f)
      {
      transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.95f, 0.95f, 0.95f), 2 * Time.deltaTime);
      yield return null;
      }
      
      transform.localScale = new Vector3(1, 1, 1);
      sizeDown = false;
    }
    yield break;
  }

  //Check if we are stuck, and stop if we are
  public virtual void CheckMovement()
  {
    // Moving less than 0.1 units since the last sample counts as stuck; destroying the fetch
    // object stops Update from chasing it again.
    if (Vector3.Distance(this.lastMoveCheck, transform.position) < 0.1f)
    {
      move = false;
      var thingToFetch = GameObject.Find("FetchObject(Clone)");
      if (thingToFetch != null)
        Object.Destroy(thingToFetch);
    }
    else
    {
      lastMoveCheck = transform.position;
    }
  }

  public virtual void Fire()
  {
    var myFireSystem = (GameObject)Object.Instantiate(fireSystem, transform.position, Quaternion.identity);
    // Transform.Find with a plain name searches direct children only, so the fire follows the
    // pelvis child if one exists there.
    myFireSystem.transform.parent = transform.Find("pelvis");
  }

  public virtual void Main()
  {
    // Prefer an Animation on this object, else take the first one found in children.
    if (GetComponent<Animation>() == null)
      animator = (Animation)gameObject.GetComponentInChildren(typeof (Animation));
    else
      animator = GetComponent<Animation>();

    // The base idle and run clips are on layer 0 and the special idles on layer 1, so a special
    // idle takes precedence over the base clips while it plays.
    animator.GetComponent<Animation>()["standidle1"].clip.wrapMode = WrapMode.Loop;
    animator.GetComponent<Animation>()["standidle1"].speed = 1;
    animator.GetComponent<Animation>()["standidle1"].layer = 0;
    animator.GetComponent<Animation>()["standidle2"].clip.wrapMode = WrapMode.Loop;
    animator.GetComponent<Animation>()["standidle2"].speed = 1;
    animator.GetComponent<Animation>()["standidle2"].layer = 1;
    animator.GetComponent<Animation>()["standidle3"].clip.wrapMode = WrapMode.Loop;
    animator.GetComponent<Animation>()["standidle3"].speed = 1;
    animator.GetComponent<Animation>()["standidle3"].layer = 1;
    animator.GetComponent<Animation>()["standidle4"].clip.wrapMode = WrapMode.Loop;
    animator.GetComponent<Animation>()["standidle4"].speed = 1;
    animator.GetComponent<Animation>()["standidle4"].layer = 1;
    animator.GetComponent<Animation>()["standidle5"].clip.wrapMode = WrapMode.Loop;
    animator.GetComponent<Animation>()["standidle5"].speed = 1;
    animator.GetComponent<Animation>()["standidle5"].layer = 1;
    animator.GetComponent<Animation>()["standidle6"].clip.wrapMode = WrapMode.Loop;
    animator.GetComponent<Animation>()["standidle6"].speed = 1;
    animator.GetComponent<Animation>()["standidle6"].layer = 1;
    animator.GetComponent<Animation>()["standidle7"].clip.wrapMode = WrapMode.Loop;
    animator.GetComponent<Animation>()["standidle7"].speed = 1;
    animator.GetComponent<Animation>()["standidle7"].layer = 1;
    animator.GetComponent<Animation>()["run"].clip.wrapMode = WrapMode.Loop;
    animator.GetComponent<Animation>()["run"].speed = 1;
    animator.GetComponent<Animation>()["run"].layer = 0;
  }
}
