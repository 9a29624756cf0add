/*
 * Coroutines for a scripted character scene. MoveTo runs the character across the ground to a
 * point and then chains LookAt to face a target. SpawnGold arcs a copy of cursedGold into a chest,
 * and Victory makes three small hops. Each coroutine crossfades named clips on the Animation found
 * in Awake, so it needs Awake to have run first. The callers start and chain these coroutines.
 */
using UnityEngine;
using System.Collections;

public class CinematicPlayer : MonoBehaviour
{
	public Transform cursedGold;
	public float speed = 6.0f;
	public float turningSpeed = 10.0f;
	private Animation animator;

	public virtual void Awake()
	{
		// The Animation on this object is used if there is one; otherwise it is taken from a
		// child.
		if (GetComponent<Animation>() == null)
			animator = (Animation)GetComponentInChildren(typeof(Animation));
		else
			animator = GetComponent<Animation>();
	}

	public virtual IEnumerator LookAt(Transform target)
	{
		Vector3 lookPosition = target.position;
		// Keeping the character's own height makes the turn yaw only.
		lookPosition.y = transform.position.y;
		Quaternion rotation = Quaternion.LookRotation(lookPosition - transform.position);

		// Turning stops within 10 degrees of the target, so the last few degrees are never closed.
		while (Quaternion.Angle(transform.rotation, rotation) > 10)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * turningSpeed);
			yield return null;
		}
	}

	// Runs to the position, then turns to the target
	public virtual IEnumerator MoveTo(Vector3 position, Transform target)
	{
		// The destination takes the character's current height, so it runs level.
		Vector3 destination = new Vector3(position.x, transform.position.y, position.z);

		animator.CrossFade("run1", 0.2f);
		// MoveTowards never overshoots, so the loop ends once the character is within 0.1 units.
		while (Vector3.Distance(transform.position, destination) > 0.1f)
		{
			Quaternion rotation = Quaternion.LookRotation(destination - transform.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * turningSpeed);
			transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
			yield return null;
		}
		animator.CrossFade("idle1", 0.2f);

		yield return StartCoroutine(LookAt(target));
	}

	// Throws the cursed gold back into the chest
	public virtual IEnumerator SpawnGold(Transform chest)
	{
		animator.CrossFade("throwcoins", 0.2f);

		// The gold appears 1 unit in front of the character and 2 units up.
		Transform gold = (Transform)Instantiate(cursedGold, transform.position + transform.forward + new Vector3(0, 2, 0), Quaternion.identity);
		Vector3 start = gold.position;
		Vector3 end = chest.position + new Vector3(0, 1, 0);
		float time = 0;

		while (time < 1)
		{
			// Time is clamped to 1 so the last frame lands exactly on the end point.
			time = Mathf.Min(1, time + Time.deltaTime);
			// The sine adds up to 2 units of height at time 0.5 and nothing at either end, which
			// makes an arc.
			gold.position = Vector3.Lerp(start, end, time) + new Vector3(0, Mathf.Sin(time * Mathf.PI) * 2, 0);
			yield return null;
		}

		Destroy(gold.gameObject);
		animator.CrossFade("idle1", 0.2f);
	}

	// Jumps for joy
	public virtual IEnumerator Victory()
	{
		Vector3 ground = transform.position;

		for (int i = 0; i < 3; i++)
		{
			float time = 0;
			while (time < 0.5f)
			{
				time = Mathf.Min(0.5f, time + Time.deltaTime);
				// Each hop lasts 0.5 s and peaks 1 unit above the starting height at 0.25 s. Only
				// y is set, so x and z are left as they are.
				transform.position = new Vector3(transform.position.x, ground.y + Mathf.Sin(time / 0.5f * Mathf.PI), transform.position.z);
				yield return null;
			}
		}
		// This puts the character back on the starting height after the last hop.
		transform.position = new Vector3(transform.position.x, ground.y, transform.position.z);
	}
}
