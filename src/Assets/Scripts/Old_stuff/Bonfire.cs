/*
 * Turns a bonfire on when an object tagged "Fire" enters its trigger. It tells the pen to start
 * its timer, consumes the Fire object and turns on all child particle emitters. The Burn coroutine
 * later winds the fire down in two steps. While it is not burning, the bonfire can pulse its scale
 * through SetWiggle and the Wiggle coroutine. The onFire flag blocks re-ignition and wiggling
 * until Burn clears it.
 */
using UnityEngine;
using System.Collections;

public class Bonfire : MonoBehaviour
{
	public Pen myPen;
	public bool onFire;
	ParticleSystem partSystem;
	/// <summary>
	/// Read by the Wiggle loop every frame; setting it false ends the loop.
	/// </summary>
	bool wiggle;

	public virtual void Start ()
	{
		Component[] particleSystems;
		
		// All emitters start off, so flames show only after ignition.
		particleSystems = gameObject.GetComponentsInChildren (typeof (ParticleSystem));
		foreach (Component aSystem in particleSystems) 
		{
			ParticleSystem typedPart;
			ParticleSystem.EmissionModule em;
			typedPart = aSystem as ParticleSystem;
			em = typedPart.emission;
			em.enabled = false;
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		Debug.Log ("Collided with " + other.gameObject.tag);
		
		if(other.gameObject.tag == "Fire" && !onFire)
		{//Wake up all the particle systems
			// This call must come before onFire is set, because SetWiggle ignores calls while
			// onFire is true.
			SetWiggle (false); //Stop wiggling

			//Start the fire timer
			myPen.FireStarted ();

			onFire = true;

			//Kill the fire
			Fire myFire = other.gameObject.GetComponent ("Fire") as Fire;
			myFire.KillMe (transform.position);

			//Wake the burn
			Component[] particleSystems;

			particleSystems = gameObject.GetComponentsInChildren (typeof (ParticleSystem));
			foreach (Component aSystem in particleSystems) 
			{
				ParticleSystem typedPart;
				ParticleSystem.EmissionModule em;
				typedPart = aSystem as ParticleSystem;
				em = typedPart.emission;
				em.enabled = true;
			}

			// Restarting the coroutine resets the timer, so an earlier Burn's 15-second shutdown
			// cannot cut short a later ignition.
			StopCoroutine ("Burn");
			StartCoroutine ("Burn");

			//Stop the tutorial "display"
			if(StaticController.tutorialStage >= TutorialStage.End)
				myPen.controller.ToggleTutorialDisplay(false);
		}
	}

	public virtual IEnumerator Burn()
	{
		yield return new WaitForSeconds (10f);
		
		//Shut down the burn particle systems
		Component[] parts;
		parts = gameObject.GetComponentsInChildren (typeof (ParticleSystem));
		foreach (Component aPart in parts) 
		{
			ParticleSystem typedPart;
			typedPart = aPart as ParticleSystem;
			// "FireSystem" keeps emitting, and onFire is cleared so the bonfire can be relit.
			if(typedPart.name != "FireSystem")
			{
				ParticleSystem.EmissionModule em = typedPart.emission;
				em.enabled = false;
				Debug.Log ("Shut down " + typedPart.name);
			}
		}

		onFire = false;

		// After 25 seconds in total, every emitter, "FireSystem" included, is off.
		yield return new WaitForSeconds (15f);
		
		//Shut down the burn particle systems
		parts = gameObject.GetComponentsInChildren (typeof (ParticleSystem));
		foreach (Component aPart in parts) 
		{
			ParticleSystem typedPart;
			typedPart = aPart as ParticleSystem;
			ParticleSystem.EmissionModule em = typedPart.emission;
			em.enabled = false;
			Debug.Log ("Shut down " + typedPart.name);
		}
	}

	//Wiggling
	public virtual void SetWiggle(bool val)
	{
		if (onFire)
			return;

		wiggle = val;
		
		if (wiggle) {
			// Stopping the coroutine first prevents two loops from fighting over the scale.
			StopCoroutine("Wiggle");
			StartCoroutine ("Wiggle");
		}
	}
	
	public virtual IEnumerator Wiggle()
	{
		//Get starting scale
		Vector3 defaultScale = transform.localScale;
		float offset;
		
		while (wiggle) {
			// The offset runs from 0 to 0.14 and back, so a scale of 1 pulses between 0.93 and
			// 1.07 about every 0.93 seconds.
			offset = Mathf.PingPong (Time.time * 0.3f, 0.14f);
			transform.localScale = new Vector3(defaultScale.x - 0.07f + offset, defaultScale.y - 0.07f + offset, defaultScale.z - 0.07f + offset);
			yield return null;
		}
		
		transform.localScale = defaultScale;
	}
}
