/*
 * A hamster that rises out of its hole, waits stayTime and sinks back, then destroys itself. Awake
 * uses the placed position as the shown spot and starts 1.5 units below it. PopUp and GoDown are
 * started by name so Hit can stop them. Hit makes it jump one unit, waits for the controller's
 * coins, then sends it down.
 */
using UnityEngine;
using System.Collections;

// Hamster popping up from its hole on the farm; clicking it gives coins
[System.Serializable]
public class FarmHamster : MonoBehaviour
{
	public GameObject hitEffect;
	public float stayTime = 4.0f;

	private Transform myTransform;
	private Vector3 shownPos;
	private Vector3 hiddenPos;
	private bool hit = false;

	public virtual void Awake()
	{
		myTransform = transform;
		shownPos = myTransform.position;
		hiddenPos = shownPos - new Vector3(0, 1.5f, 0);
		myTransform.position = hiddenPos;
	}

	public virtual void Start()
	{
		StartCoroutine("PopUp");
	}

	public virtual IEnumerator PopUp()
	{
		while (Vector3.Distance(myTransform.position, shownPos) > 0.05f)
		{
			// At 4 units per second, the 1.5-unit rise takes about 0.37 s.
			myTransform.position = Vector3.MoveTowards(myTransform.position, shownPos, Time.deltaTime * 4);
			yield return null;
		}
		yield return new WaitForSeconds(stayTime);
		StartCoroutine("GoDown");
	}

	public virtual IEnumerator GoDown()
	{
		while (Vector3.Distance(myTransform.position, hiddenPos) > 0.05f)
		{
			myTransform.position = Vector3.MoveTowards(myTransform.position, hiddenPos, Time.deltaTime * 4);
			yield return null;
		}
		Destroy(gameObject);
	}

	public virtual IEnumerator Hit(FarmGameController ctrl)
	{
		// A second hit while the first runs is ignored.
		if (hit) yield break;
		hit = true;
		StopCoroutine("PopUp");
		StopCoroutine("GoDown");

		if (hitEffect != null)
			Instantiate(hitEffect, myTransform.position, Quaternion.identity);

		// Jump of joy
		Vector3 top = myTransform.position + new Vector3(0, 1.0f, 0);
		while (Vector3.Distance(myTransform.position, top) > 0.05f)
		{
			myTransform.position = Vector3.Lerp(myTransform.position, top, Time.deltaTime * 12);
			yield return null;
		}

		// Coins spawn at the hamster's x and z, at the shown height, but never below y 0.
		yield return StartCoroutine(ctrl.SpawnDelayedCoins(2, 1, new Vector3(myTransform.position.x, Mathf.Max(0, shownPos.y), myTransform.position.z)));
		StartCoroutine("GoDown");
	}
}
