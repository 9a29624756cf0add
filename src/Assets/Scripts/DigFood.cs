/*
 * Food piece that destroys itself one second after Awake; Throw can move it earlier to a target
 * along a raised path while it spins and shrinks, then removes it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DigFood : MonoBehaviour
{
	
	public virtual void Start ()
	{
	}
	
	public virtual void Update ()
	{
	}
	
	public virtual void Awake ()
	{
		Invoke ("Remove", 1);
	}
	
	public virtual void Remove ()
	{
		Object.Destroy (gameObject);
	}
	
	public virtual IEnumerator SpinAndScale ()
	{
		// Once timeScale reaches 0 the loop ends for good rather than pausing.
		while (Time.timeScale>0) {
		transform.localScale = transform.localScale-(new Vector3 (0.03f, 0.03f, 0.03f));
		transform.Rotate (new Vector3 (4, 10, 6));
		yield return null;
		}
	}
	
	
	public virtual void BurstForce (Vector3 dir)
	{
		float burstForceZ = 5;
		float burstForceY = 5;
		float burstForceX = 5;
		
		Vector3 dirNormalized = dir.normalized;
		
		// Gives a speed of 5 along dir, whatever the mass.
		Vector3 scaledForce = new Vector3(dirNormalized.x*burstForceX, dirNormalized.y*burstForceY, dirNormalized.z*burstForceZ);
		
		GetComponent<Rigidbody>().AddForce(scaledForce, ForceMode.VelocityChange);
	}

	public virtual IEnumerator Throw (Vector3 target)
	{
		
		StartCoroutine (SpinAndScale ());
		Vector3 mid = Vector3.Lerp (transform.position, target, 0.5f)+new Vector3 (0, 0.5f, 0);
		float counter = 0;
		float lerpTime = 0.5f;
		Vector3 startPos = transform.position;
		while (counter < 1f) {
		// Counter rises by twice deltaTime, so the path takes about half a second: at 0.25 the
		// piece is halfway to mid, and at 0.75 halfway from mid to target.
		if (counter < 0.5f)
		transform.position = Vector3.Lerp (startPos, mid, (counter * 2)); else
		transform.position = Vector3.Lerp (mid, target, (counter * 2) - 1);
		counter += Time.deltaTime * (1f / lerpTime);
		yield return null;
		}
		Remove ();
	}

	public virtual void Main ()
	{
	}
}
