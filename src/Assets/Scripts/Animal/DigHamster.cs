/*
 * Drives one hamster that pops up from a spawn hole, shows a number, and reacts to being hit by
 * sinking away. Start registers with the scene's DigController, then either plays a plain idle
 * (dressHamster) or attaches a number label and runs Popup. Update picks the animation from the
 * flags moving, wasHit and correctOne, and rolls for occasional special idles. Hit, Die, Mock,
 * Leave and LastFurballStanding lead into Return or InstantDestroy, which tell the controller to
 * drop the hamster and then call DelayedDestroy to remove the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DigHamster : MonoBehaviour
{
	
	public bool moving;
	
	/// <summary>
	/// Slot index handed back to DigController.SetSpawnBusy to free the hole when this hamster
	/// goes.
	/// </summary>
	public int	spawnPos;
	
	public int 	numberValue = -1; // -1=neutral furball
	
	public bool autoReturn = true;
	
	public TextMesh 	text;
	
	public Transform	dieEffect;
	public Transform	mockEffect;
	
	public bool correctOne;
	
	public bool dressHamster;
	
	public bool wasHit;
	public Transform frame;
	/// <summary>
	/// Own copy of the frame prefab, parented to the label; Return, InstantDestroy and Mock destroy
	/// it separately.
	/// </summary>
	private Transform myFrame;
	
	
	/// <summary>
	/// Countdown in seconds before another special idle may be rolled; Update lowers it each frame.
	/// </summary>
	private float idleSpecial;
	
	private Animation animator;
	
	private DigController digControllerScript;
	
	/// <summary>
	/// True only while Die waits on the success animation; Return exits at once while it is set.
	/// </summary>
	private bool jumping;
	
	/// <summary>
	/// Set by DelayedDestroy and LastFurballStanding so InstantDestroy and LastFurballStanding do
	/// nothing once removal has begun.
	/// </summary>
	private bool isRemoving;
	
	/// <summary>
	/// The looping clips sit on layer 0 and the one-shot special idles on layer 1, so a crossfaded
	/// special idle overrides the base loop until it ends.
	/// </summary>
	public virtual void Awake ()
	{
		animator = gameObject.GetComponentInChildren(typeof(Animation)) as Animation;
		
		animator.GetComponent<Animation>()["digdig1"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["digdig1"].speed = 1;
		
		animator.GetComponent<Animation>()["digidle1"].clip.wrapMode = WrapMode.Loop; 
		animator.GetComponent<Animation>()["digidle1"].speed = 1;
		animator.GetComponent<Animation>()["digidle1"].layer = 0;
		
		animator.GetComponent<Animation>()["digidle2"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle2"].speed = 1;
		animator.GetComponent<Animation>()["digidle2"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle3"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle3"].speed = 1;
		animator.GetComponent<Animation>()["digidle3"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle4"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle4"].speed = 1;
		animator.GetComponent<Animation>()["digidle4"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle5"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle5"].speed = 1;
		animator.GetComponent<Animation>()["digidle5"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle6"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle6"].speed = 1;
		animator.GetComponent<Animation>()["digidle6"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle7"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle7"].speed = 1;
		animator.GetComponent<Animation>()["digidle7"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle8"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle8"].speed = 1;
		animator.GetComponent<Animation>()["digidle8"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle9"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle9"].speed = 1;
		animator.GetComponent<Animation>()["digidle9"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle10"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle10"].speed = 1;
		animator.GetComponent<Animation>()["digidle10"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle11"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digidle11"].speed = 1;
		animator.GetComponent<Animation>()["digidle11"].layer = 1;
		
		animator.GetComponent<Animation>()["digsucces"].clip.wrapMode = WrapMode.Once;
		animator.GetComponent<Animation>()["digsucces"].speed = 2;
		animator.GetComponent<Animation>()["digidle11"].layer = 0;
		
		animator.GetComponent<Animation>()["digsad"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["digsad"].speed = 1;
		animator.GetComponent<Animation>()["digsad"].layer = 0;
		
		// A short first countdown lets special idles start soon after spawning.
		idleSpecial = Random.Range(.1f,.2f);
	}
	
	public virtual void Start ()
	{	
		GameObject go = GameObject.Find("DigController");
		digControllerScript = go.GetComponent("DigController") as DigController;
		
		// Numbered hamsters get a label placed 0.30 up and 0.3 forward; parenting it keeps it
		// moving with the hamster.
		digControllerScript.DressTheHamster(transform , -20);
		
		if (dressHamster){
			animator.GetComponent<Animation>().CrossFade ("digidle1", 0.2f);
		}
		else {
			text = digControllerScript.Add3DText(transform.position+new Vector3(0,.30f,0.3f)); 
			text.transform.parent = transform;
			
			myFrame = Object.Instantiate(frame, text.transform.position, Quaternion.identity) as Transform;
			myFrame.parent = text.transform;
			
			StartCoroutine(Popup());	
		}
	}

	public virtual void Update ()
	{
		
		if (dressHamster){
		}
		else
		{
			// The number shows only for real values (0 or more) on an unhit hamster; a neutral or
			// hit one shows an empty label.
			if (numberValue > -1 && !wasHit)
				text.text = numberValue.ToString();
			else
				text.text = string.Empty;
		}
		
		// Priority: a wrong hit plays the sad loop, otherwise standing still plays the idle loop,
		// and only a correct hamster that is moving plays the success clip.
		if (wasHit && !correctOne){
			animator.GetComponent<Animation>().CrossFade ("digsad", 0.2f);
		}
		else if (!moving)
			animator.GetComponent<Animation>().CrossFade ("digidle1", 0.2f);
		else if (correctOne)
			animator.GetComponent<Animation>().CrossFade ("digsucces", 0.2f);
		
		
		//IDLE LOGIC
		
		if (idleSpecial > 0){}
		else {
			// Each of the ten bands below is 0.1 wide in a 0 to 100 roll, so each special idle has
			// a 0.1% chance per frame (1% for any), followed by a 7 to 10 second cooldown.
			if (!wasHit || correctOne){
				if (!moving){
					float rand = Random.Range(0f, 100f);
					if (rand < .1f){
						animator.GetComponent<Animation>().CrossFade ("digidle2", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < .2f){
						animator.GetComponent<Animation>().CrossFade ("digidle3", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < .3f){
						animator.GetComponent<Animation>().CrossFade ("digidle4", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < .4f){
						animator.GetComponent<Animation>().CrossFade ("digidle5", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < .5f){ 
						animator.GetComponent<Animation>().CrossFade ("digidle6", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < .6f){
						animator.GetComponent<Animation>().CrossFade ("digidle7", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < .7f){
						animator.GetComponent<Animation>().CrossFade ("digidle8", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < .8f){
						animator.GetComponent<Animation>().CrossFade ("digidle9", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < .9f){
						animator.GetComponent<Animation>().CrossFade ("digidle10", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
					else if (rand < 1.0f){
						animator.GetComponent<Animation>().CrossFade ("digidle11", 0.2f);
						animator.GetComponent<Animation>().wrapMode = WrapMode.Once;
						idleSpecial = Random.Range(7f,10f);
					}
				}
			}
		}
		
		// Update scales the decrement by Time.deltaTime, so idleSpecial counts down in seconds.
		if (idleSpecial > 0)
			idleSpecial -= 1 * Time.deltaTime;
	}
	
	
	
	/// <summary>
	/// Rises 0.3 units; counter gains 20 times deltaTime per frame, so the rise takes about 0.05 s
	/// (about 3 frames at 60 fps) before the snap to dest.
	/// </summary>
	public virtual IEnumerator Popup ()
	{
		moving = true;
		animator.GetComponent<Animation>().CrossFade ("digidle1", 0.2f);
		
		Vector3 dest = transform.position + new Vector3 (0, 0.3f, 0);
		float counter = 0;
		float lerpTime = .05f;
		
		var startPos = transform.position;
		while (counter < 1.0f){
			transform.position = Vector3.Lerp(startPos, dest, counter);
			counter += Time.deltaTime * (1/lerpTime);
			yield return null;
		}	
		
		transform.position = dest;
		moving = false;
		
		// Hamsters that are not hit leave on their own after 3 to 4 seconds; Die and Mock cancel
		// this Invoke.
		if (autoReturn)
			Invoke("Leave", Random.Range(3f, 4f));
	}
	
	/// <summary>
	/// Frees the spawn slot and removes the hamster at once, without the sinking motion.
	/// </summary>
	public virtual void  InstantDestroy ()
	{
		if (!isRemoving){
			
			if (myFrame != null)
				Destroy(myFrame.gameObject);
			
			digControllerScript.SetSpawnBusy(spawnPos, false);
			digControllerScript.RemoveHamster(transform);
			StartCoroutine("DelayedDestroy");
		}
	}
	
	/// <summary>
	/// Frees the slot right away but waits a second before sinking, and marks removal so a repeat
	/// call does nothing.
	/// </summary>
	public virtual IEnumerator LastFurballStanding ()
	{
		if (!isRemoving){
			isRemoving = true;
			moving = true;
			digControllerScript.SetSpawnBusy(spawnPos, false);
			yield return new WaitForSeconds(1f);
			StartCoroutine(Return());
		}
	}
	
	public virtual void  Leave ()
	{
		StartCoroutine(Return());
	}
	
	
	/// <summary>
	/// Sinks at 5 units per second for 0.2 s, about 1 unit, then hands removal to the controller.
	/// </summary>
	public virtual IEnumerator  Return ()
	{
		if (jumping)
			yield break;
		
		// Resetting to neutral blanks the label in Update and makes Hit return -1.
		numberValue = -1; // set to neutral
		moving = true;
		float time = .2f;
		float elapsedTime = 0;
		int speed = -5; 
		
		if (myFrame != null)
			Destroy(myFrame.gameObject);
		
		// The timeScale check ends the loop while the game is paused, so the coroutine cannot hang
		// with zero deltaTime.
		while (!(elapsedTime >= time || Time.timeScale <= 0)){
			transform.position += new Vector3(0, speed * Time.deltaTime, 0);
			elapsedTime+= Time.deltaTime;
			yield return null;
		}	
		
		moving = false;
		digControllerScript.RemoveHamster(transform);
		StartCoroutine("DelayedDestroy");
	}
	
	public virtual IEnumerator  Die (float delay)
	{
		CancelInvoke("Leave");
		moving = true;
		Object.Instantiate(dieEffect, transform.position , Quaternion.identity);
		float time = .15f;
		float elapsedTime = 0;
		
		if (correctOne){
			// The loop runs exactly once, so a correct hit spawns one coin.
			int j = 0;
			while (j < 1){
				// Random.Range with ints excludes the upper bound, picking coinPrefab index 0 to
				// 3.
				Transform coin = Object.Instantiate(digControllerScript.coinPrefab[Random.Range(0,4)] , 
					new Vector3 (transform.position.x , transform.position.y + 0.75f , transform.position.z) 
					, Quaternion.identity) as Transform;
				
				DigCoin coinScr = coin.GetComponent("DigCoin") as DigCoin;
				coinScr.digControllerScript = digControllerScript;
				// The coin starts at zero scale and is grown by its own Init coroutine.
				coinScr.transform.localScale = new Vector3(0,0,0);
				coinScr.onTimer = true;
				coinScr.StartCoroutine("Init", 1f);
				digControllerScript.AddCoin(coin.gameObject);
				j++;
			}			
		}		
		
		Transform chewEffect = Object.Instantiate(digControllerScript.chewEffectPrefab, transform.position + 
			new Vector3(0,0,0.1f)
			, Quaternion.identity) as Transform;
		
		
		animator.CrossFade ("digsucces", .2f);
		
		// Return is blocked for half the success clip's length so the jump finishes before
		// sinking.
		jumping = true;
		yield return new WaitForSeconds(animator.GetComponent<Animation>()["digsucces"].length / 2);
		jumping = false;
		
		animator.CrossFade ("digidle1", .2f);
		
		StartCoroutine(Return());
	}
	
	
	/// <summary>
	/// Spawns the mock effect and a GUI object, waits delay seconds, then clears the label and
	/// squashes the hamster while moving it down.
	/// </summary>
	public virtual IEnumerator Mock (float delay, bool goAway){
		Object.Instantiate(mockEffect , transform.position , Quaternion.identity);
		CancelInvoke("Leave");
		moving = true;
		digControllerScript.AddGuiObject(4, transform.position + new Vector3(0,1,-1), null,0);		
		
		yield return new WaitForSeconds(delay);
		
		Destroy(myFrame.gameObject);
		text.text = string.Empty;
		
		
		float time = .3f;
		float elapsedTime = 0;
		Vector3 defaultPos = transform.position;
		Vector3 defaultScale = transform.localScale;
		
		while (!(elapsedTime >= time || Time.timeScale <= 0)){
			
			// Scale changes per frame, not per second, so the pulse size depends on frame rate;
			// restoring defaultScale afterwards keeps the hamster's size from drifting.
			if (elapsedTime <= time/2)
				transform.localScale = transform.localScale + new Vector3(-0.05f,0.05f,-0.05f);
			else
				transform.localScale = transform.localScale - new Vector3(-0.05f,0.05f,-0.05f);
			
			elapsedTime += Time.deltaTime;
			// Moves at 5 units per second toward 0.3 below and 0.1 behind where the mock began.
			transform.position = Vector3.MoveTowards(transform.position, defaultPos + new Vector3(0, -0.3f, .1f) , Time.deltaTime * 5);
			yield return null;
		}
		
		transform.localScale = defaultScale;
		
		moving = false;
		
		if (goAway)
			StartCoroutine(Return());
	}
	
	/// <summary>
	/// Counts only while the hamster stands still; a moving hamster returns -1, the same value a
	/// neutral hamster returns.
	/// </summary>
	public virtual int Hit ()
	{
		if (!moving){
			wasHit = true;
			return numberValue;
		}
		else
			return -1;
	}
	
	/// <summary>
	/// Hides the renderer at once, then destroys the object after a random 0.1 to 0.5 s wait.
	/// </summary>
	public virtual IEnumerator DelayedDestroy (){
		isRemoving = true;
		// Checks the object's own renderer first and falls back to the first one found in its
		// children.
		Renderer rend = GetComponent(typeof(Renderer)) as Renderer;
		if (rend == null)
			rend = GetComponentInChildren(typeof(Renderer)) as Renderer;

		if (rend != null)
			rend.enabled = false;
		
		float timer = Random.Range(.1f,.5f);
		yield return new WaitForSeconds(timer);
		
		Destroy(this.gameObject);
	}
}
