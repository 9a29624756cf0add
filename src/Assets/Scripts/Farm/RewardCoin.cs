/*
 * A reward coin grows from zero scale while rising 1.5 units, spins, and then either is collected,
 * crediting its value to the controller, or expires after lifeTime. Both paths end in Leave, which
 * removes it from the controller's coinList and destroys it.
 */
using UnityEngine;
using System.Collections;

// Zen coin in the farm; the round goes on once the controller's coinList is empty
[System.Serializable]
public class RewardCoin : MonoBehaviour
{
	public int value = 1;
	public FarmGameController controller;
	public float lifeTime = 15.0f;

	private Transform myTransform;
	private Vector3 scale;
	private bool collected = false;

	public virtual void Awake()
	{
		myTransform = transform;
		scale = myTransform.localScale;
		// Starts invisible; Emerge grows it back to the scale saved above.
		myTransform.localScale = Vector3.zero;
	}

	public virtual void Start()
	{
		StartCoroutine("Emerge");
	}

	public virtual void Update()
	{
		myTransform.Rotate(0, 180 * Time.deltaTime, 0);
	}

	public virtual IEnumerator Emerge()
	{
		Vector3 top = myTransform.position + new Vector3(0, 1.5f, 0);
		while (Vector3.Distance(myTransform.localScale, scale) > 0.01f)
		{
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, scale, Time.deltaTime * 8);
			myTransform.position = Vector3.Lerp(myTransform.position, top, Time.deltaTime * 8);
			yield return null;
		}
		myTransform.localScale = scale;

		// Not picked up in time: the coin is lost
		yield return new WaitForSeconds(lifeTime);
		// Marks the coin as taken, so a late Collected call cannot credit it during the exit.
		collected = true;
		yield return StartCoroutine(Leave());
	}

	public virtual int GetValue()
	{
		return value;
	}

	public virtual void Collected()
	{
		if (collected)
			return;
		collected = true;
		// Stopping by name works because Start launched Emerge by name; it keeps the expiry from
		// firing a second Leave.
		StopCoroutine("Emerge");

		Collider col = GetComponent<Collider>();
		if (col != null)
			col.enabled = false;

		controller.AddTempZen(value);
		controller.AddPrintedCoins(value);
		StartCoroutine(Leave());
	}

	// Rises and shrinks away, then leaves the coin list
	public virtual IEnumerator Leave()
	{
		float t = 0;
		while (t < 0.4f)
		{
			t += Time.deltaTime;
			myTransform.position += new Vector3(0, 6 * Time.deltaTime, 0);
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, Vector3.zero, Time.deltaTime * 10);
			yield return null;
		}

		controller.coinList.Remove(gameObject);
		Destroy(gameObject);
	}
}
