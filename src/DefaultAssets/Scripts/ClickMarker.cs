/*
 * Spawns a marker that grows from a thin sliver past full size, settles back, then waits for the
 * left mouse button to be released before shrinking and destroying itself. Start launches that
 * sequence as AnimTall, and Update supplies the release signal through goAway.
 */
using UnityEngine;
using System.Collections;

public class ClickMarker : MonoBehaviour {
	
	public bool isAnimating;
	public Transform myTransform;
	public bool goAway;
	
	public virtual void Awake () {
		// The transform is cached for the per-frame scale and rotation writes; every later scale
		// assignment keeps y at 0.5.
		myTransform = transform;
		myTransform.localScale = new Vector3(0.8f, 0.5f, 0.8f);
	}

	public virtual void Start () {
		goAway = false;
		StartCoroutine ("AnimTall");
	}
	
	/// <summary>
	/// Grows by 0.03 per frame for the first 0.25 s, shrinks for the next 0.125 s, then holds until
	/// 1.5 s and destroys the object.
	/// </summary>
	public virtual IEnumerator Anim () {
		isAnimating = true;
		float elapsedTime = 0;
		float time = 1.5f;
		Vector3 scale = new Vector3 (0.03f, 0.03f, 0.03f);
		
		while (elapsedTime < time) {
			if (elapsedTime < time / 6) {
				myTransform.localScale += scale*Time.timeScale;
			} else if (elapsedTime < ((time / 6) + (time / 12))) {
				myTransform.localScale -= scale*Time.timeScale;
			}
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		isAnimating = false;
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Each Lerp loop stops at a threshold short of its target (1.1 of 1.2, 0.9 of 0.85, 0.2 of
	/// 0.15), because Lerp only approaches its target and never lands on it exactly.
	/// </summary>
	public virtual IEnumerator AnimTall () {
		myTransform.localScale = new Vector3(0.1f, 0.5f, 0.1f);
		while (myTransform.localScale.x < 1.1f) {
			myTransform.localScale = Vector3.Lerp (myTransform.localScale, new Vector3(1.2f, 0.5f, 1.2f), 8*Time.deltaTime);
			yield return null;
		}
		while (myTransform.localScale.x > 0.9f) {
			myTransform.localScale = Vector3.Lerp (myTransform.localScale, new Vector3(0.85f, 0.5f, 0.85f), 5*Time.deltaTime);
			yield return null;
		}
		myTransform.localScale = new Vector3(0.9f, 0.5f, 0.9f);
		
		yield return new WaitForSeconds(0.3f);
		
		while (!goAway) {
			yield return null;
		}
		
		while (myTransform.localScale.x > 0.2f) {
			myTransform.localScale = Vector3.Lerp (myTransform.localScale, new Vector3(0.15f, 0.05f, 0.15f), 4*Time.deltaTime);
			yield return null;
		}
		Destroy (gameObject);
	}

	public virtual void Update () {
		Quaternion rotation = myTransform.rotation;
		rotation.y = myTransform.rotation.y + 3*Time.deltaTime;
		myTransform.rotation = rotation;
		if (!Input.GetMouseButton (0)) {
			goAway = true;
		}
	}
}
