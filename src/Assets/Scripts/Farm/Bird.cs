/*
 * Plays idle on a bird until FlyOff sends it along a random upward heading for four seconds and
 * then destroys it. The flying flag keeps a second FlyOff from running and stops Start from
 * switching back to idle.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Bird : MonoBehaviour
{
	public float flySpeed = 8.0f;

	Transform myTransform;
	Animation animator;
	bool flying = false;

	public virtual void Awake()
	{
		myTransform = transform;
		animator = GetComponentInChildren(typeof(Animation)) as Animation;
	}

	public virtual void Start()
	{
		if (animator != null && !flying)
			animator.CrossFade("idle", 0.2f);
	}

	// Flies up and away, then is gone; randomDelay lets a flock take off one by one
	public virtual IEnumerator FlyOff(bool randomDelay)
	{
		if (flying)
			yield break;
		flying = true;

		if (randomDelay)
			yield return new WaitForSeconds(Random.Range(0.0f, 0.6f));

		// The up component is drawn from 0.6 to 1 before normalizing, so the bird always climbs;
		// the model turns to the flat part of the heading.
		Vector3 direction = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(0.6f, 1.0f), Random.Range(-1.0f, 1.0f)).normalized;
		myTransform.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
		if (animator != null)
			animator.CrossFade("fly", 0.2f);

		float timer = 4.0f;
		while (timer > 0)
		{
			myTransform.position += direction * flySpeed * Time.deltaTime;
			timer -= Time.deltaTime;
			yield return null;
		}

		Destroy(gameObject);
	}

	public virtual void DelayedDestroy()
	{
		Destroy(gameObject, Random.Range(0.1f, 0.5f));
	}
}
