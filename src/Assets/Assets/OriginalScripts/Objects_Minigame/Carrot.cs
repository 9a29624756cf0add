/*
 * A carrot that removes itself lifeTime seconds after Awake unless something removes it sooner.
 * Throw flies it kinematically in an arc to a target and then hands it back to physics.
 * SpinAndScale twirls it upward, grows it and shrinks it to nothing, then removes it at once.
 */
using UnityEngine;
using System.Collections;

// A carrot in the hamster game: thrown at the machine, or popping up over a hamster; it removes itself after a while
[System.Serializable]
public class Carrot : MonoBehaviour {
	public float lifeTime = 2.0f;
	public float throwTime = 0.4f;
	public float throwHeight = 0.5f;
	
	public void Awake() {
		Invoke("Remove", lifeTime);
	}
	
	public IEnumerator Throw(Vector3 target) {
		GetComponent<Rigidbody>().isKinematic = true;
		Vector3 start = transform.position;
		float elapsedTime = 0;
		while(elapsedTime < throwTime) {
			float t = elapsedTime / throwTime;
			// The arc rises by sin(t·π)·throwHeight above the straight line, so with the default
			// 0.5 it peaks 0.5 up at t = 0.5 and is back down at t = 1.
			transform.position = Vector3.Lerp(start, target, t) + Vector3.up * Mathf.Sin(t * Mathf.PI) * throwHeight;
			transform.Rotate(Vector3.right, 720 * Time.deltaTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		transform.position = target;
		// let it drop where it landed
		GetComponent<Rigidbody>().isKinematic = false;
	}
	
	public IEnumerator SpinAndScale() {
		GetComponent<Rigidbody>().isKinematic = true;
		Vector3 startScale = transform.localScale;
		float time = 0.6f;
		float elapsedTime = 0;
		while(elapsedTime < time) {
			float t = elapsedTime / time;
			transform.Rotate(Vector3.up, 720 * Time.deltaTime);
			transform.position += Vector3.up * Time.deltaTime;
			// The first half grows the carrot to 1.5 times its size and the second half shrinks it
			// to zero: at t = 0.75 it is 0.75 times its start scale.
			if(t < 0.5f)
				transform.localScale = Vector3.Lerp(startScale, startScale * 1.5f, t * 2);
			else
				transform.localScale = Vector3.Lerp(startScale * 1.5f, Vector3.zero, (t - 0.5f) * 2);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		Remove();
	}
	
	public void Remove() {
		// This cancels the pending timed Remove, so a carrot removed early by SpinAndScale is not
		// destroyed a second time.
		CancelInvoke("Remove");
		Destroy(gameObject);
	}
}
