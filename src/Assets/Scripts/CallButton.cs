/**
 A button or lever in the minigames (register lever, done button on the tray): lights up when it can be used and goes down when pressed
 */

using UnityEngine;
using System.Collections;

[System.Serializable]
public class CallButton : MonoBehaviour {
	public bool activated = false;
	public Material activeMaterial;
	public Material inactiveMaterial;
	public Vector3 pressOffset = new Vector3(0, -0.05f, 0);
	
	/// <summary>
	/// Rest position captured in Awake; both press phases lerp from or to it.
	/// </summary>
	private Vector3 startPosition;
	private bool pressing = false;
	
	public virtual void Awake() {
		startPosition = transform.localPosition;
	}
	
	public virtual void ToggleActive(bool on) {
		// Returns early when the state is unchanged, so repeated calls skip the renderer lookup.
		if(activated == on)
			return;
		activated = on;
		Renderer rend = GetComponent<Renderer>();
		if(rend == null)
			rend = (Renderer)GetComponentInChildren(typeof(Renderer));
		if(rend == null)
			return;
		// With no material assigned for the new state, the current material stays.
		if(on && activeMaterial)
			rend.material = activeMaterial;
		else if(!on && inactiveMaterial)
			rend.material = inactiveMaterial;
	}
	
	public virtual IEnumerator PressButton() {
		// A second press while one is running is ignored rather than stacking offsets.
		if(pressing)
			yield break;
		pressing = true;
		Vector3 end = startPosition + pressOffset;
		float time = 0;
		float target = 0.1f;
		while(time < target) {
			transform.localPosition = Vector3.Lerp(startPosition, end, time / target);
			time += Time.deltaTime;
			yield return null;
		}
		time = 0;
		target = 0.2f;
		while(time < target) {
			transform.localPosition = Vector3.Lerp(end, startPosition, time / target);
			time += Time.deltaTime;
			yield return null;
		}
		// The up phase stops before time/target reaches 1, so the position is snapped back
		// exactly.
		transform.localPosition = startPosition;
		pressing = false;
	}
}
