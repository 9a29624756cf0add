/*
 * Drives a character through legacy Animation clips, switching between idling and one-off actions.
 * Update plays a looping angry or happy idle, sometimes adding a random angry variant. When not
 * idling and still angry, it plays the action that DoVolt, DoDisappear or DoHappy named in state,
 * and times it with noSpecial. When that timer runs out, idling turns true again, which also ends
 * the Disappear coroutine and destroys the object. Main finds the Animation component and sets the
 * wrap mode, speed and layer of each named clip; Rise and LookAt move or turn the transform over
 * several frames.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Retardo : MonoBehaviour
{
	
	public  Animation animator;

	/// <summary>
	/// True while the idle loop runs; clearing it hands Update to the action branch and keeps
	/// Disappear's loop going.
	/// </summary>
	bool  idling  =   true;
	
	 /// <summary>
	 /// Seconds left before another random angry variant may start.
	 /// </summary>
	 float  idleSpecial  =   0;
	
	 /// <summary>
	 /// Seconds left of the current action; when it reaches zero, idling resumes.
	 /// </summary>
	 float  noSpecial  =   0;
	
	 string  state;
	
	 /// <summary>
	 /// Makes sure vanishEffect is spawned once per disappearance.
	 /// </summary>
	 bool  effectCreated  =   false;
	
	 bool  angry  =   true;	
	
	public  Transform  vanishEffect;
	
	/// <summary>
	/// Requires animator to be set already, in the Inspector or by Main.
	/// </summary>
	public virtual void Start (){
		animator.CrossFade ("idle_angry1",0.2f);
	}
	
	
	
	public virtual void Update (){
		
		if (idling)
		{
			if (angry)
				animator.GetComponent<Animation>().CrossFade("idle_angry1", 0.2f);
			else
				animator.GetComponent<Animation>().CrossFade("idle_happy1", 0.2f);	
				
			if (idleSpecial<=0 && angry)
			{
				// Each of the four bands is 0.2 wide out of 150, so a variant starts with chance
				// 0.8/150, about 0.53% per frame.
				float chance=	Random.Range (0f,150f);
				if (chance < 0.2f){
						animator.GetComponent<Animation>().CrossFade("idle_angry2", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						// Blocks further variants for 8 seconds, counted down below.
						idleSpecial =	8f;
				}else if (chance < 0.4f){
						animator.GetComponent<Animation>().CrossFade("idle_angry3", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial =	8f;
				}else if (chance < 0.6f){
						animator.GetComponent<Animation>().CrossFade("idle_angry4", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial =	8f;
				}else if (chance < 0.8f){
						animator.GetComponent<Animation>().CrossFade("idle_angry5", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial =	8f;
				}
			}
			if (idleSpecial > 0)
				idleSpecial -= 1 * Time.deltaTime;
		} else if (angry)
		{
			// Starts the action only once its timer has expired, so an action playing now is not
			// restarted each frame.
			if(noSpecial<=0){
				switch (state)
				{
					case "angry_volt":
						animator.GetComponent<Animation>().CrossFade("volt_angry", 0.2f);
						idling = false;
						noSpecial =	animator.GetComponent<Animation>().clip.length;
						break;
					case "disappear":
						animator.GetComponent<Animation>().CrossFade("swirl_disappear", 0.2f);
						idling = false;
						// Uses twice the component's default clip length, giving the shrink in
						// Disappear longer before idling returns.
						noSpecial =	animator.GetComponent<Animation>().clip.length * 2;
						break;
					case "get_happy":
						animator.GetComponent<Animation>().CrossFade("angry_to_happy", 0.2f);
						idling = false;
						noSpecial =	animator.GetComponent<Animation>().clip.length;
						break;
					default:
						break;
				}
			}
			if ( noSpecial > 0 ){
				noSpecial -= 1 * Time.deltaTime;
					// Setting idling here also ends the loop in Disappear, which then destroys the
					// object.
					if (noSpecial<=0)
						idling=true;
			}
		}
			
	}

	
	public virtual void DoVolt(){
		state = "angry_volt";
		idling = false;	
	}
	
	public virtual void DoDisappear (){
		state = "disappear";
		idling = false;	
		

		
		StartCoroutine(Disappear());
		

	}
	
	/// <summary>
	/// Waits the full length of the angry_to_happy state, then switches to the happy idle set; once
	/// angry is false, Update no longer runs the action branch.
	/// </summary>
	public virtual  IEnumerator  DoHappy (){
		Debug.Log("Get happy!");
		state = "get_happy";
		idling = false;	
		yield return new WaitForSeconds(animator.GetComponent<Animation>()["angry_to_happy"].length);
		angry = false;
		idling = true;
		Debug.Log("Is happy!");	
	}
	
	public virtual  IEnumerator  Disappear (){

		
		float  defY = transform.position.y;


		// Repeats every frame until Update's timer sets idling back to true.
		while(!idling)
		{				
			animator.GetComponent<Animation>()["swirl_disappear"].speed += 3 * Time.deltaTime;
			// Lerp by deltaTime shrinks scale exponentially; from 1 it falls below 0.5 after about
			// 0.7 seconds (ln 2), which is when the effect spawns.
			transform.localScale = Vector3.Lerp(transform.localScale,new Vector3(0,0,0),1*Time.deltaTime);
			transform.position = new Vector3(transform.position.x,Mathf.Lerp(transform.position.y,defY+3,1*Time.deltaTime),transform.position.z);
			animator.GetComponent<Animation>().CrossFade("swirl_disappear", 0.2f);
			if (transform.localScale.y<0.5f && !effectCreated)
			{
				Instantiate(vanishEffect,transform.position,Quaternion.identity);
				effectCreated = true;	
			}
			yield return null;
		}
		animator.GetComponent<Animation>()["swirl_disappear"].speed = 1;
		Destroy(gameObject);
		

	}
	
	public virtual  IEnumerator  Rise ( Transform cam  ){
			Debug.Log("RetardoRise");
			// Rises 1.6 units per second while facing cam; from y=0 it stops after about 0.94
			// seconds.
			while(transform.position.y<1.5f)
			{
					transform.position = new Vector3(transform.position.x,(transform.position.y+1.6f*Time.deltaTime),transform.position.z);
					transform.LookAt(cam);
					yield return null;
			}
	}
	
	public virtual  IEnumerator  LookAt ( Transform target  ){
		Vector3 lookPosition = target.position;
		 // Flattening the target to this object's height limits the turn to yaw.
		 lookPosition.y = transform.position.y;
		 Quaternion rotation = Quaternion.LookRotation(lookPosition - transform.position);

		 // The target rotation is computed once, so a moving target is not followed; the loop
		 // stops within 10 degrees of it.
		 while (Quaternion.Angle (transform.rotation, rotation) > 10){
		 	transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 10.0f);
			yield return null;		
		 }
	}
	
	public virtual void Main (){
		
		// Uses this object's Animation if present, otherwise the first one in its children.
		if (GetComponent<Animation>()==null)
			animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
		else
			animator = GetComponent<Animation>();
		
		animator.GetComponent<Animation>()["idle_happy1"]		.clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle_happy1"]		.speed = 1;
		animator.GetComponent<Animation>()["idle_happy1"]		.layer = 0;
		
		animator.GetComponent<Animation>()["idle_angry1"]		.clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle_angry1"]		.speed = 1;
		animator.GetComponent<Animation>()["idle_angry1"]		.layer = 0;
		
		animator.GetComponent<Animation>()["idle_angry2"]		.clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle_angry2"]		.speed = 1;
		// Variants sit on layer 1 and actions on layer 2, so they take blend priority over the
		// layer 0 idles.
		animator.GetComponent<Animation>()["idle_angry2"]		.layer = 1;
		
		animator.GetComponent<Animation>()["idle_angry3"]		.clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle_angry3"]		.speed = 1;
		animator.GetComponent<Animation>()["idle_angry3"]		.layer = 1;
		
		animator.GetComponent<Animation>()["idle_angry4"]		.clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle_angry4"]		.speed = 1;
		animator.GetComponent<Animation>()["idle_angry4"]		.layer = 1;
		
		animator.GetComponent<Animation>()["idle_angry5"]		.clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle_angry5"]		.speed = 1;
		animator.GetComponent<Animation>()["idle_angry5"]		.layer = 1;
		
	
		animator.GetComponent<Animation>()["volt_angry"]		.clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["volt_angry"]		.speed = 1;
		animator.GetComponent<Animation>()["volt_angry"]		.layer = 2;
		
		animator.GetComponent<Animation>()["swirl_disappear"]	.clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["swirl_disappear"]	.speed = 1;
		animator.GetComponent<Animation>()["swirl_disappear"]	.layer = 2;
		
		animator.GetComponent<Animation>()["angry_to_happy"]	.clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["angry_to_happy"]	.speed = 1;
		animator.GetComponent<Animation>()["angry_to_happy"]	.layer = 2;
	}
}
