/*
 * Drives one hamster in a pop-up hitting minigame: it rises out of its spawn gap, can be hit for
 * its number, can die, mock or leave, and finally sinks and destroys itself. Awake caches the
 * child Animation and sets up its clips, and Start finds the spawned controller that Return and
 * the Die and Mock effects rely on, then begins Popup. The moving flag is the shared state: while
 * it is true, Hit refuses the hit and JumpEagerly stops bouncing. Every exit path goes through
 * Return, which clears the spawn's text and frees its spawn slot on the controller.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Hamster : MonoBehaviour {
	public bool moving;			// Hamster popping up or down
	/// <summary>
	/// Indexes the controller's spawnTexts and hamsterSpawnBusy arrays in Return, so it must be a
	/// valid index into both.
	/// </summary>
	public int  spawnPos;		// Spawn index of hamster, which gap is it in
	public int  numberValue;	// Number printed on the hamster
	public bool autoReturn = true;	// Should hamster automatically return to its place?

	private int skins = 3; 							// How many skins does the game contain?
	public Material[] hamsterMaterial;	// Array which holds special materials to apply to the hamster machine for each skin
	public Material hamsterMaterialDefault;			// Special materials for default
	public int[] myRewardID;	// ID used to check for activation
	

	// Component and object refrences
	Animation animator;
	private HamsterSmashController hamsterSmashControllerScript;
	public Transform dieEffect;
	public Transform mockEffect;


	/// <summary>
	/// Sizes both arrays to the three skins so that SpecialMaterials can index 0..2.
	/// </summary>
	public Hamster() {
		hamsterMaterial = new Material[skins];
		myRewardID = new int[skins];
	}

	public void Awake () {
		// The Animation is found on a child, not on this object.
		animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));

		// Each clip set up below is looked up by name, so all eight must exist on the Animation or
		// Awake throws.
		animator.GetComponent<Animation>()["idle1"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle1"].speed = 1;

		animator.GetComponent<Animation>()["idle2"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle2"].speed = 1;

		animator.GetComponent<Animation>()["idle3"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["idle3"].speed = 1;

		animator.GetComponent<Animation>()["landed1"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["landed1"].speed = 1;

		animator.GetComponent<Animation>()["landed2"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["landed2"].speed = 1;
		
		animator.GetComponent<Animation>()["landed3"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["landed3"].speed = 1;

		animator.GetComponent<Animation>()["lifted"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["lifted"].speed = 1;
		
		animator.GetComponent<Animation>()["falling"].clip.wrapMode = WrapMode.Loop;
		animator.GetComponent<Animation>()["falling"].speed = 1;
		
	
		
		
		// Runs at the end of Awake, so the skin is applied before the hamster first appears in
		// Start.
		SpecialMaterials();
		
	}
	
	
	public void SpecialMaterials(){
		for (int i = 0; i< skins; i++){
			// Skins are checked in order and each activated one overwrites the first child
			// renderer's material, so the highest activated index wins; with none activated the
			// prefab material stays.
			if(StaticController.instance.GetRewardByOriginalPosition(myRewardID[i]).m_activated == true){
				Material rend = null;
				Renderer objRenderer = null;
				
				
				objRenderer = (Renderer)GetComponentInChildren(typeof(Renderer));
				rend = objRenderer.material;
			
				rend = hamsterMaterial[i];
				
				objRenderer.material = rend;
			}
		}
	}
	
	public void Start(){
		// Looks up the controller by its instantiated clone name, so the controller must already
		// be spawned when a hamster starts.
		GameObject hamsterSmashControllerObject = GameObject.Find("HamsterSmash Controller(Clone)");
		hamsterSmashControllerScript = hamsterSmashControllerObject.GetComponent("HamsterSmashController") as HamsterSmashController;

		AudioController.instance.PlaySoundEffect("HamsterAppear");
		StartCoroutine(Popup());
	}
	
	public IEnumerator Popup(){
		
		moving = true;
		animator.GetComponent<Animation>().CrossFade("idle1", 0.2f);
		
		Vector3 dest = this.transform.position + new Vector3(0,0.3f,0);
		
		float counter = 0;
		float lerpTime = 0.05f;
		
		Vector3 startPos = this.transform.position;
		// With lerpTime 0.05 the counter grows by deltaTime × 20 per frame; at 60 fps that is
		// about 0.33, so the 0.3 unit rise takes about three frames.
		while (counter < 1f)
		{
			this.transform.position = Vector3.Lerp(startPos, dest, counter);
			counter += Time.deltaTime * (1.0f / lerpTime);
			yield return null;
		}
		// Snaps to the exact target, because the last lerp step stops short of counter 1.
		this.transform.position = dest;
		moving = false;
		
		// Schedules Leave 3–4 seconds after rising; Die and Mock cancel this pending call.
		if(autoReturn)
			Invoke("Leave", Random.Range(3f, 4f));	// Leave in x seconds
	}
	
	public IEnumerator LastFurballStanding(){
		// Blocks hits and stops JumpEagerly during the one second wait before sinking.
		moving = true;
		
		yield return new WaitForSeconds(1f);
		
		StartCoroutine(Return());
	}
	
	public void Leave(){
		StartCoroutine(Return());
	}
	
	public IEnumerator Return(){
		hamsterSmashControllerScript.spawnTexts[spawnPos].text = string.Empty;
	

		moving = true;
		float time = 0.2f;
		float elapsedTime = 0 ;
	
		// At −5 units per second over 0.2 seconds the hamster sinks about one unit before it is
		// destroyed.
		int speed = -5;			// The speed at which the object travels in units/second
				
		
		// If the game is paused (timeScale 0), the loop is skipped and the hamster is removed at
		// once.
		while(elapsedTime < time && Time.timeScale > 0){
			transform.position = transform.position + new Vector3(0, speed* Time.deltaTime, 0);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		moving = false;
		// Frees the spawn gap so the controller can use it again.
		hamsterSmashControllerScript.hamsterSpawnBusy[spawnPos] = false;
		Destroy(gameObject);
	}
	
	public IEnumerator Die(float delay){
		// Stops the scheduled Leave and the eager bouncing so neither competes with the death
		// animation.
		CancelInvoke("Leave");
		StopCoroutine("JumpEagerly");
		
		moving = true;
		Instantiate(dieEffect, this.transform.position, Quaternion.identity);
		
		
		// Scale up
		float time = 0.15f;
		float elapsedTime = 0 ;
		
		while(elapsedTime < time && Time.timeScale > 0){
				// Grows taller and thinner by a fixed step each frame, so the total stretch
				// depends on frame count: at 60 fps about nine frames add roughly 0.45 to the y
				// scale.
				transform.localScale = transform.localScale + new Vector3(-0.03f, 0.05f, -0.03f);
				elapsedTime += Time.deltaTime;
				yield return null;
		}
		
		yield return new WaitForSeconds(delay);
		
		// Scale down
		elapsedTime = 0 ;
		
		// Takes back the same per-frame step for the same duration to undo the stretch.
		while(elapsedTime < time && Time.timeScale > 0){
		if (transform != null)		transform.localScale = transform.localScale - new Vector3(-0.03f, 0.05f, -0.03f);
				elapsedTime += Time.deltaTime;
				yield return null;
		}
		
		Transform chewEffect = Instantiate(hamsterSmashControllerScript.chewEffectPrefab, transform.position + new Vector3(0f, 0f, 0.1f), Quaternion.identity) as Transform;
		AudioController.instance.PlaySoundEffect("HamsterChew");

		// Three chew pulses of 0.15 seconds each, stretching in the first half and squashing back
		// in the second.
		for(int j = 0; j < 3; j++){
			time = 0.15f;
			elapsedTime = 0;
			
			while(elapsedTime < time && Time.timeScale > 0){
				if (transform != null){
					if( elapsedTime > time/2){
						transform.localScale = transform.localScale - new Vector3(-0.03f, 0.05f, -0.03f);
					}else{
						transform.localScale = transform.localScale + new Vector3(-0.03f, 0.05f, -0.03f);
					}
				}
				
				elapsedTime += Time.deltaTime;
				yield return null;
			}	
		}		
		
		
		StartCoroutine(Return());
	}
	
	public IEnumerator JumpEagerly(){
		yield return new WaitForSeconds(0.5f);
		
		// Keeps bouncing until something sets moving; the flag is only checked after each full set
		// of three bounces.
		while(!moving){
			for(int i= 0; i <3; i++){
				float time = 0.45f;
				float elapsedTime = 0 ;
							
				while(elapsedTime < time && Time.timeScale > 0){
					if( elapsedTime > time/2){
						transform.localScale = transform.localScale - new Vector3(-0.015f, 0.025f, -0.015f);
					}else{
						transform.localScale = transform.localScale + new Vector3(-0.015f, 0.025f, -0.015f);
					}
					
					elapsedTime += Time.deltaTime;
					yield return null;
				}
			}
			// Resets to a uniform 0.7 scale after each set, so small per-frame drift in the
			// bounces does not add up.
			transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			yield return null;
		}
	}
	
	public IEnumerator Mock(float delay, bool goAway){
		Instantiate(mockEffect, this.transform.position, Quaternion.identity);

		// Cancels the automatic Leave, so with goAway false the hamster stays until something else
		// removes it.
		CancelInvoke("Leave");
		
		moving = true;
		
		yield return new WaitForSeconds(delay);
		
		
		if(animator != null)
			animator.GetComponent<Animation>().CrossFade("landed1", 0.2f);
		
		float time = 0.3f;
		float elapsedTime = 0 ;
		
		while(elapsedTime < time && Time.timeScale > 0){
			if( elapsedTime > time/2){
				if (transform != null)		transform.localScale = transform.localScale - new Vector3(-0.05f, 0.05f, -0.05f);}
			else{
				if (transform != null)		transform.localScale = transform.localScale + new Vector3(-0.05f, 0.05f, -0.05f);
			}
			
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		if(animator != null)
			animator.GetComponent<Animation>().CrossFade("idle1", 0.2f);
		
		// Clears moving once the mock is done, so the hamster can be hit again.
		moving = false;
	
		if (transform != null){
			// Spawns a carrot 0.3 units above the hamster and starts its spin and scale routine by
			// name.
			Transform carrot = Instantiate(hamsterSmashControllerScript.carrotPrefab, transform.position + new Vector3(0, 0.3f, 0), Quaternion.identity) as Transform;
			Carrot carrotScript = carrot.GetComponent("Carrot") as Carrot;
			carrotScript.StartCoroutine("SpinAndScale");			
		}
		
		if(goAway)
			StartCoroutine(Return());
	}
	
	public int Hit(){
		// Returns −1 while the hamster is moving, so hits during rising, dying, mocking or sinking
		// do not count; otherwise returns its number.
		if(moving)
			return -1;
		else
			return numberValue;
	}
	
	public void DoDelayedDestroy(){
		StartCoroutine(DelayedDestroy());	
	}
	
	public IEnumerator DelayedDestroy(){
		// Hides the renderer on this object, or on the first child that has one, so the hamster
		// disappears at once while destruction waits.
		Renderer rend = (Renderer)GetComponent(typeof(Renderer));
		if(rend==null)
			rend = (Renderer)GetComponentInChildren(typeof(Renderer));	
		
		if(rend!=null)
			rend.enabled = false;
		
		// A random 0.1–0.5 second delay spreads out destruction when several hamsters are removed
		// together.
		float timer = Random.Range(0.1f, 0.5f);
		yield return new WaitForSeconds(timer);
		Destroy(gameObject);
	}
	
	
}
