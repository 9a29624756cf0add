/*
 * Drives one pen animal through flags: while walking it moves toward targetPos each frame. On
 * arrival it eats if feeding, faces front and shows its preferred food if attracted, or else idles
 * until idleTimer runs out and it walks to a random point. GotFood, GotAttracted, ForceSleepCall,
 * WakeUp and Poked are the outside entry points. Sleeping or eating stops Update. Effects and
 * sounds come from master.controller, so master must be set before the animal is fed, attracted or
 * poked.
 */
using UnityEngine;
using System.Collections;

// An animal in a pen: wanders, comes over to eat what it is given, sleeps at night.
// Added to the animal by Pen.AddAnimal, which sets it up; effects come from the pen's controller.
[System.Serializable]
public class FarmAnimal : MonoBehaviour
{
	public Pen master;
	public int[] fed_correctly = new int[0];
	public bool feeding = false;
	/// <summary>
	/// Kept in 0..4 by ModMood; with mood 3, ModMood(3) gives 4.
	/// </summary>
	public int mood = 2;

	private Transform myTransform;
	private Animation animator;
	private Collider myCollider;
	private float speed = 2.0f;
	private int preferedFood = 0;

	private Vector3 areaStart;
	private float areaWidth;
	private float areaHeight;

	private Vector3 targetPos;
	private bool walking = false;
	private bool attracted = false;
	private bool eating = false;
	private bool sleeping = false;
	private float idleTimer = 0;
	private int hops = 0;
	private float hopBaseY;
	private Food currentFood;
	private GameObject sleepObject;

	public virtual void Awake()
	{
		myTransform = transform;
		animator = GetComponentInChildren(typeof(Animation)) as Animation;
		idleTimer = Random.Range(1.0f, 4.0f);
	}

	public virtual void Start()
	{
		if (!sleeping)
			PlayAnimation("idle");
	}

	public virtual void SetArea(float w, float h, Vector3 start)
	{
		areaWidth = w;
		areaHeight = h;
		areaStart = start;
	}

	public virtual void SetSpeed(float spd)
	{
		speed = spd;
	}

	public virtual void SetFeedingTimes(int val)
	{
		fed_correctly = new int[val];
	}

	public virtual void SetPreferedFood(int val)
	{
		preferedFood = val;
	}

	// The first animal of a pen is the biggest
	public virtual void SetScale(int val)
	{
		// Multiplies the current scale, so val 2 makes it 0.8 as big; repeated calls compound.
		transform.localScale = transform.localScale * (1.0f - val * 0.1f);
	}

	public virtual void SetSize(Collider col)
	{
		myCollider = col;
	}

	public virtual void SetMaterial(Material mat)
	{
		Renderer body = GetComponentInChildren(typeof(Renderer)) as Renderer;
		body.material = mat;
	}

	public virtual void Update()
	{
		if (sleeping || eating)
			return;

		if (walking)
		{
			Vector3 target = targetPos;
			// The target is flattened to the animal's own height, so only horizontal distance
			// counts and LookRotation never tilts it.
			target.y = myTransform.position.y;
			Vector3 dir = target - myTransform.position;

			if (dir.magnitude < 0.1f)
			{
				walking = false;
				Arrived();
			}
			else
			{
				myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 8);
				myTransform.position = Vector3.MoveTowards(myTransform.position, target, speed * Time.deltaTime);
			}
		}
		else if (!feeding && !attracted)
		{
			idleTimer -= Time.deltaTime;
			if (idleTimer <= 0)
				WalkTo(RandomPosition());
		}
	}

	public virtual Vector3 RandomPosition()
	{
		// The area runs toward -z from areaStart. With w 10, h 12 and start (0, 0, 0), x falls in
		// 2..8 and z in -9..-4.
		return new Vector3(Random.Range(areaStart.x + 2, areaStart.x + areaWidth - 2), myTransform.position.y, Random.Range(areaStart.z - areaHeight + 3, areaStart.z - 4));
	}

	public virtual void WalkTo(Vector3 pos)
	{
		targetPos = pos;
		walking = true;
		PlayAnimation("walk");
	}

	public virtual void Arrived()
	{
		if (feeding)
		{
			StartCoroutine(Eat());
		}
		else if (attracted)
		{
			// Faces the visitor and shows what it likes to eat
			attracted = false;
			myTransform.rotation = Quaternion.LookRotation(Vector3.back);
			PlayAnimation("idle");
			// Shows the preferred food as a GUI object above the animal. The next wander waits 4
			// to 8 seconds.
			master.controller.AddGuiObject(0, EffectPosition(), myTransform, preferedFood);
			idleTimer = Random.Range(4.0f, 8.0f);
		}
		else
		{
			PlayAnimation("idle");
			idleTimer = Random.Range(2.0f, 6.0f);
		}
	}

	public virtual Vector3 EffectPosition()
	{
		// Effects appear at the top of the collider set by SetSize, or 1 unit up without one.
		float height = (myCollider != null) ? myCollider.bounds.size.y : 1.0f;
		return myTransform.position + new Vector3(0, height, 0);
	}

	// Food dropped near the animal: walks over and eats it
	public virtual void GotFood(Vector3 pos, Food food, int feedTime)
	{
		// Food wakes a sleeping animal and overrides being attracted; feedTime is not used.
		if (sleeping)
			WakeUp();

		feeding = true;
		attracted = false;
		currentFood = food;
		WalkTo(pos);
	}

	public virtual IEnumerator Eat()
	{
		eating = true;
		PlayAnimation("eat");
		yield return new WaitForSeconds(2.0f);

		if (currentFood != null)
			Destroy(currentFood.gameObject);
		currentFood = null;
		feeding = false;
		eating = false;

		if (master.controller.animalHeart != null)
			Instantiate(master.controller.animalHeart, EffectPosition(), Quaternion.identity);

		PlayAnimation("idle");
		idleTimer = Random.Range(2.0f, 5.0f);

		// feeding was cleared above, so ForceSleepCall's guard lets a meal eaten at night end in
		// sleep.
		if (!master.controller.GetDaytime())
			ForceSleepCall(false);
	}

	public virtual void ModMood(int val)
	{
		mood = Mathf.Clamp(mood + val, 0, 4);
	}

	// The player looks into the pen: the animal comes to the front
	public virtual void GotAttracted(Vector3 pos)
	{
		if (sleeping || feeding)
			return;

		attracted = true;
		WalkTo(pos);
	}

	// Night: sleeps at once (instant) or after a moment
	public virtual void ForceSleepCall(bool instant)
	{
		if (sleeping || feeding)
			return;

		walking = false;
		attracted = false;
		if (instant)
			GoToSleep();
		else
			Invoke("GoToSleep", Random.Range(0.2f, 1.5f));
	}

	public virtual void GoToSleep()
	{
		if (sleeping || feeding)
			return;

		sleeping = true;
		walking = false;
		PlayAnimation("sleep");

		if (master != null && master.controller.sleepEffect != null)
		{
			sleepObject = (GameObject)Instantiate(master.controller.sleepEffect, EffectPosition(), Quaternion.identity);
			sleepObject.transform.parent = myTransform;
		}
	}

	public virtual void WakeUp()
	{
		// The pending sleep is cancelled even when the animal is not yet asleep, so a fed animal
		// does not drop off after eating.
		CancelInvoke("GoToSleep");
		if (!sleeping)
			return;

		sleeping = false;
		if (sleepObject != null)
			Destroy(sleepObject);
		sleepObject = null;

		PlayAnimation("idle");
		idleTimer = Random.Range(0.5f, 2.0f);
	}

	public virtual void RemoveFood()
	{
		if (currentFood != null)
			Destroy(currentFood.gameObject);
		currentFood = null;
		feeding = false;
	}

	// Disappears in a puff of smoke
	public virtual void DelayedDestroy()
	{
		if (master != null && master.controller.smokePoof != null)
			Instantiate(master.controller.smokePoof, myTransform.position, Quaternion.identity);

		// Destroyed 0.1 seconds after the smoke effect appears.
		Destroy(gameObject, 0.1f);
	}

	// Clicked while zoomed in: hops with little hearts and makes its noise
	public virtual void Poked()
	{
		if (sleeping || eating)
			return;

		if (master.controller.miniHearts != null)
			Instantiate(master.controller.miniHearts, EffectPosition(), Quaternion.identity);

		// The sound name uses the pen's animal type plus one, so type 0 plays "animal_noise1". It
		// runs on the controller's coroutine.
		master.controller.StartCoroutine(master.controller.PlayRegularAudio("animal_noise" + (master.GetAnimalType() + 1).ToString()));
		StartCoroutine(Hop());
	}

	public virtual IEnumerator Hop()
	{
		// The base height is taken only when no hop is running, so a hop started mid-air lands
		// back on the ground. Each hop rises 0.5 and takes about a third of a second.
		if (hops == 0)
			hopBaseY = myTransform.position.y;
		hops++;
		float baseY = hopBaseY;
		float t = 0;
		while (t < 1)
		{
			t = Mathf.Min(1, t + Time.deltaTime * 3);
			Vector3 pos = myTransform.position;
			pos.y = baseY + Mathf.Sin(t * Mathf.PI) * 0.5f;
			myTransform.position = pos;
			yield return null;
		}
		hops--;
	}

	public virtual void PlayAnimation(string anim)
	{
		// Does nothing when no Animation was found among the children.
		if (animator != null)
			animator.CrossFade(anim, 0.2f);
	}
}
