using UnityEngine;
using System.Collections;

// Zen coin (or bonus star) in the dig game. Flies to the zen counter when collected;
// leaves the controller's coin list when collected or when its time is up.
[System.Serializable]
public class DigCoin : MonoBehaviour
{
	public bool onTimer = false;
	public DigController digControllerScript;
	public int val = 1;
	public int type = 0; // 1 = star
	public Transform starEffect;
	public float lifeTime = 5.0f;

	private Transform myTransform;
	private Vector3 scale;
	private bool collected = false;

	public virtual void Awake()
	{
		myTransform = transform;
		scale = myTransform.localScale;
	}

	public virtual void Update()
	{
		if (type == 1)
			myTransform.Rotate(0, 0, 90 * Time.deltaTime);
		else
			myTransform.Rotate(0, 180 * Time.deltaTime, 0);
	}

	public virtual IEnumerator Init(float delay)
	{
		myTransform.localScale = Vector3.zero;
		yield return new WaitForSeconds(delay);

		while (Vector3.Distance(myTransform.localScale, scale) > 0.01f)
		{
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, scale, Time.deltaTime * 8);
			yield return null;
		}
		myTransform.localScale = scale;

		if (!onTimer)
			yield break;

		yield return new WaitForSeconds(lifeTime);

		// Time is up: the coin shrinks away
		collected = true;
		while (myTransform.localScale.x > 0.01f)
		{
			myTransform.localScale = Vector3.MoveTowards(myTransform.localScale, Vector3.zero, Time.deltaTime * 2);
			yield return null;
		}
		digControllerScript.RemoveCoin(gameObject);
		Destroy(gameObject);
	}

	public virtual void Collected()
	{
		if (collected)
			return;
		collected = true;
		StopCoroutine("Init");

		Collider col = GetComponent<Collider>();
		if (col != null)
			col.enabled = false;

		StartCoroutine(FlyToZen());
	}

	// Flies towards the zen counter, which then counts the coin
	public virtual IEnumerator FlyToZen()
	{
		Vector2 zenPos = digControllerScript.GetZenTextPosition();
		float depth = Camera.main.WorldToScreenPoint(myTransform.position).z;
		Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(StaticController.Rescale(zenPos.x), StaticController.ScreenHeight() - StaticController.Rescale(zenPos.y), depth));

		float t = 0;
		while (t < 0.5f)
		{
			t += Time.deltaTime;
			myTransform.position = Vector3.Lerp(myTransform.position, target, Time.deltaTime * 10);
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, scale * 0.5f, Time.deltaTime * 10);
			yield return null;
		}

		digControllerScript.AddPrintedCoins(val);
		digControllerScript.RemoveCoin(gameObject);
		Destroy(gameObject);
	}

	// Removed without reward (the caller clears the coin list)
	public virtual void Kill()
	{
		StopAllCoroutines();
		collected = true;
		Destroy(gameObject);
	}
}
