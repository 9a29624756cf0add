/*
 * Grows an apple from zero scale, pulses it, then drops it to y -2 and destroys it, unless Hit
 * comes first. Emerge, Wiggle and FallDown are started by name, so the string StopCoroutine calls
 * can halt them. Hit bursts the apple, waits for the controller's coin spawn at its spot, then
 * removes it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FarmApple : MonoBehaviour
{
	private Transform myTransform;
	/// <summary>
	/// Set by the first Hit, so later hits return at once and spawn no more coins.
	/// </summary>
	private bool hit = false;
	public GameObject deathEffect;
		
	public virtual void Awake()
	{
		myTransform = transform;
		myTransform.localScale = new Vector3(0,0,0);
	}
	
	public virtual void Start () 
	{
		StartCoroutine("Emerge");
	}
	
	public virtual IEnumerator Emerge()
	{
		// With uniform scale, the loop ends once each axis is within about 0.058 of 1 (0.1 / √3).
		while(Vector3.Distance (myTransform.localScale, new Vector3(1,1,1)) > 0.1f)
		{
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, new Vector3(1,1,1), Time.deltaTime * 8);
			yield return null;
		}
		StartCoroutine("Wiggle");
		yield return new WaitForSeconds(5.0f);
		StartCoroutine("FallDown");
	}
	
	public virtual IEnumerator Blow()
	{
		while(Vector3.Distance (myTransform.localScale, new Vector3(1.6f,1.6f,1.6f)) > 0.1f)
		{
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, new Vector3(1.6f,1.6f,1.6f), Time.deltaTime * 7);
			yield return null;
		}
		Instantiate (deathEffect, myTransform.position, Quaternion.identity);
	}
	
	public virtual IEnumerator Wiggle()
	{
		bool wiggle = true;
		while(wiggle)
		{
			while(Vector3.Distance (myTransform.localScale, new Vector3(1.15f,1.15f,1.15f)) > 0.05f)
			{
				myTransform.localScale = Vector3.Lerp(myTransform.localScale, new Vector3(1.15f,1.15f,1.15f), Time.deltaTime * 3.0f);
				yield return null;
			}
			while(Vector3.Distance (myTransform.localScale, new Vector3(0.9f,0.9f,0.9f)) > 0.05f)
			{
				myTransform.localScale = Vector3.Lerp(myTransform.localScale, new Vector3(0.9f,0.9f,0.9f), Time.deltaTime * 3.0f);
				yield return null;
			}
		}
	}
	
	public virtual IEnumerator FallDown()
	{
		StopCoroutine("Wiggle");
		float spd = 2;
		while(myTransform.position.y > -2)
		{
			float yValue = myTransform.position.y - spd * Time.deltaTime;
			Vector3 newVec = myTransform.position;
			newVec.y = yValue;
			myTransform.position = newVec;
			// Speed eases from 2 toward 15; at 60 fps the first frame raises it by about 1.5.
			spd = Mathf.Lerp(spd, 15f, Time.deltaTime * 7);
			yield return null;
		}
		GoAway();
	}
	
	public virtual void GoAway()
	{
		StopCoroutine("Emerge");
		StopCoroutine("FallDown");
		StopCoroutine("Wiggle");
		Destroy(gameObject);
	}
	
	public virtual IEnumerator Hit(FarmGameController ctrl)
	{
		if(hit) yield break;
		hit = true;
		StopCoroutine("FallDown");
		StopCoroutine("Emerge");
		StopCoroutine("Wiggle");
		yield return StartCoroutine(Blow());
		// y is clamped to 0, so an apple hit below y 0 still drops its coins at y 0.
		yield return StartCoroutine(ctrl.SpawnDelayedCoins(2, 1, new Vector3(myTransform.position.x, Mathf.Max(0, myTransform.position.y), myTransform.position.z)));
		StartCoroutine("GoAway");
	}
	
	public virtual void Main()
	{
	}
}
