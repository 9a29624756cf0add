/*
 * Drives one draggable shop object, either an item or a coin, in either the register minigame or
 * the shelf minigame, whichever controller Start finds. Awake gathers colliders, renderer and
 * animation settings and records the spawn transform. Start picks the correct and wrong fields by
 * tag, then grows the object in with ScaleUp. OnTriggerStay raises contact flags with a 0.1
 * timeout that FixedUpdate drains, and Update reads those flags to mark the object as placed or
 * send it back with ReturnToSpawn. The public pickedUp flag and Dropped form the drag interface:
 * while held the object is kinematic and its colliders are triggers, and Dropped hands it back to
 * physics with a push.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ShopItem : MonoBehaviour {
	public bool		isChange;
	public bool 	animated 					= false;
	/// <summary>
	/// Shown on the text mesh of the plushy and the check coin, and credited by CheckLanded.
	/// </summary>
	public int		itemValue 					= 1;
	/// <summary>
	/// True for as long as ReturnToSpawn runs; it stops Update from starting a second return and
	/// blocks a shelf claim.
	/// </summary>
	public bool		movingBack					= false;
	public bool 	placedCorrectly				= false;
	public bool 	collidesWithCorrectField 	= false;
	public bool 	collidesWithWrongField		= false;
	public Collider	itemCollider;
	public Vector3 	startPos;
	public Quaternion 	startRot;
	public Vector3		startScale;
	/// <summary>
	/// When set, the ScaleUp loops are skipped and ReturnToSpawn flies the object to this transform
	/// and destroys it instead of restoring startPos.
	/// </summary>
	public Transform	creator;
	public bool		canBePickedUp				= true;
	public bool 	pickedUp					= false;
	public bool 	falling						= false;
	public Transform	buyer;
	/// <summary>
	/// Index into the shelf controller's shelfCompartmentBusy array; -1 means no compartment is
	/// claimed by this object.
	/// </summary>
	public int		shelfSpot					= -1;
	/// <summary>
	/// Must carry a ShopCreator, whose quantity ReturnToSpawn raises when the object goes back to
	/// its creator.
	/// </summary>
	public GameObject	master;
	/// <summary>
	/// Cooldown in seconds after a special idle animation; Update rolls a new one only once this
	/// reaches zero.
	/// </summary>
	public float	idleSpecial					= 0;
	public bool		snapping					= false;
	public Renderer	itemRenderer;
	public Animation	itemAnimator;
	
	private RegisterGameController		registerControllerScript;
	private ShelfGameController			shelfControllerScript;
	private GameObject	shopField;
	private GameObject	customerField;
	private GameObject	correctField;
	private GameObject	wrongField;
	private bool		containsItem				= false;
	/// <summary>
	/// Scaled by Time.deltaTime, so at 60 fps each frame covers about 5/60, roughly 8%, of the
	/// remaining distance.
	/// </summary>
	private float 		droppedLerpSpeed			= 5.0f;
	private float 		snapDistance				= 0.1f;
	/// <summary>
	/// OnTriggerStay resets this to 0.1 and FixedUpdate subtracts 0.025, so contact counts as lost
	/// four fixed steps after the last touch.
	/// </summary>
	private float 		rightFieldTimeOut			= 0.0f;
	private float 		wrongFieldTimeOut			= 0.0f;
	private Collider 	shelfCompartmentCollider;
	
	/// <summary>
	/// Filled in Awake from direct children that have colliders; slots stay null when fewer than
	/// three are found, which is why every loop here checks for null.
	/// </summary>
	public Collider[] childColliders = new Collider[3];
	
	public virtual void  Awake (){
	
		Collider childCollider = null;
		Collider parentCollider = null;
		// With no collider on the root, the item collider is taken from a child; otherwise the
		// root's own collider is used.
		if (GetComponent (typeof(Collider)) == null){
			childCollider = (Collider)GetComponentInChildren(typeof(Collider));
			itemCollider = (Collider)GetComponentInChildren(typeof(Collider));
		}
		else{
			childCollider = GetComponent(typeof(Collider)) as Collider;
			itemCollider = GetComponent(typeof(Collider)) as Collider;
		}
	
		// A root without a collider gets a SphereCollider centred on the child collider's bounds.
		// Its radius is divided by localScale.x, so a scale of 0.5 gives 0.1 local and 0.05 in
		// world units; itemCollider still refers to the child.
		if (GetComponent (typeof(Collider)) == null){
			parentCollider = (Collider)GetComponentInChildren(typeof(Collider));
			
			Vector3 centerDifference = parentCollider.bounds.center - transform.position;
			SphereCollider sphereCollider = gameObject.AddComponent(typeof(SphereCollider)) as SphereCollider;
			sphereCollider.center = centerDifference;
			sphereCollider.radius = 0.05f/transform.localScale.x;
		}
		else
			parentCollider = GetComponent(typeof(Collider)) as Collider;
		
		itemRenderer = GetComponent(typeof(Renderer)) as Renderer;
		if(!itemRenderer)
			itemRenderer = (Renderer)transform.GetComponentInChildren(typeof(Renderer));
		
		
		// Scans only the immediate children of the transform that holds the item collider.
		int itrIndex = 0;
		int iterNum = childCollider.transform.childCount;
		for (int ctr = 0; ctr < iterNum; ctr ++){
			Transform child = childCollider.transform.GetChild(ctr) as Transform;
			if ((Collider)child.GetComponent(typeof(Collider)) !=null){
				childColliders[itrIndex] = (Collider)child.GetComponent(typeof(Collider));
				itrIndex +=1;
			}
		
		}
		// Looping clips sit on layer 2 and the one-shot idles on layer 1. For the plushy, idle1
		// drops to layer 0 and tickled goes up to layer 3, so a tickle plays above the others.
		if (animated){
			itemAnimator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle1"].clip.wrapMode=WrapMode.Loop;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle1"].speed=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle1"].layer=2;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle2"].clip.wrapMode=WrapMode.Once;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle2"].speed=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle2"].layer=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle3"].clip.wrapMode=WrapMode.Once;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle3"].speed=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle3"].layer=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed1"].clip.wrapMode=WrapMode.Loop;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed1"].speed=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed1"].layer=2;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed2"].clip.wrapMode=WrapMode.Once;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed2"].speed=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed2"].layer=2;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed3"].clip.wrapMode=WrapMode.Once;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed3"].speed=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["landed3"].layer=2;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["lifted"].clip.wrapMode=WrapMode.Loop;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["lifted"].speed=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["lifted"].layer=2;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["falling"].clip.wrapMode=WrapMode.Loop;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["falling"].speed=1;
			((Animation)itemAnimator.GetComponent(typeof(Animation)))["falling"].layer=2;
			
			if(name == "Item_Plushy(Clone)"){
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle1"].layer=0;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle4"].clip.wrapMode=WrapMode.Once;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle4"].speed=1;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle4"].layer=1;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle5"].clip.wrapMode=WrapMode.Once;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle5"].speed=1;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["idle5"].layer=1;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["tickled"].clip.wrapMode=WrapMode.Once;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["tickled"].speed=1;
				((Animation)itemAnimator.GetComponent(typeof(Animation)))["tickled"].layer=3;
			}
		}
		
		// Recorded before Start shrinks the object, so startScale is the full size that ScaleUp
		// restores.
		startPos = transform.position;
		startRot = transform.rotation;
		startScale = transform.localScale;
	}
	
	public virtual void  Start (){
		// Controllers are found by their clone names; if both exist, the register controller wins
		// and the shelf branch is skipped.
		GameObject registerController = GameObject.Find ("RegisterGame Controller(Clone)");
		GameObject shelfController = GameObject.Find ("ShelfGame Controller(Clone)");
		
		if(registerController) {
			registerControllerScript = registerController.GetComponent ("RegisterGameController") as RegisterGameController;
			shopField = GameObject.Find ("Field_Shop");
			customerField = GameObject.Find ("Field_Customer");
			// Items belong on the shop field and coins on the customer field. Any other tag leaves
			// both fields null, so no field contact is ever flagged.
			if(gameObject.CompareTag ("ShopItem")){
				correctField = shopField;
				wrongField = customerField;
			}
			else if(gameObject.CompareTag ("ShopCoin")){
				correctField = customerField;
				wrongField = shopField;
			}
		} else if(shelfController) {
			shelfControllerScript = shelfController.GetComponent ("ShelfGameController") as ShelfGameController;
		}
		
		
		TextMesh text = null;
		// The plushy gets a new label on its pelvis bone, while the check coin reuses a TextMesh
		// already in its children.
		if(name == "Item_Plushy(Clone)") {
			text = Add3DText(transform.position);
			text.text = itemValue.ToString();
		} else if(name == "Coin_Check(Clone)"){
			text = (TextMesh)gameObject.GetComponentInChildren(typeof(TextMesh));
			text.text = itemValue.ToString();
		}
	
		// Starts at 0.1 so that ScaleUp can grow the object to startScale.
		transform.localScale = new Vector3(0.1f,0.1f,0.1f);
		StartCoroutine("ScaleUp",startScale);
	}
	
	/// <summary>
	/// Creates a holder under the plushy's pelvis bone with a fixed local offset and rotation, then
	/// gives it a TextMesh and a MeshRenderer. Reading .material gives this renderer its own
	/// material copy, so the black colour does not change other texts.
	/// </summary>
	public virtual TextMesh Add3DText (Vector3 pos){
		GameObject textHolder = new GameObject();
		textHolder.transform.position = transform.Find("Item_Plushy/plush_pelvis").position;
		textHolder.transform.parent = transform.Find("Item_Plushy/plush_pelvis");
		textHolder.transform.localPosition = new Vector3(-0.4f,-0.6f,0);
		textHolder.transform.localRotation = Quaternion.Euler(-90,90,0);
		
		TextMesh _3Dtext = textHolder.AddComponent<TextMesh>();
		MeshRenderer meshRend = null;
		meshRend = textHolder.GetComponent("MeshRenderer") as MeshRenderer;
		if(meshRend == null)
			meshRend = textHolder.AddComponent<MeshRenderer>();
		
		// numbers in game
		_3Dtext.font = StaticController.instance.fontLarge;
		_3Dtext.characterSize = 0.06f;
		_3Dtext.anchor = TextAnchor.MiddleCenter;
		_3Dtext.alignment = TextAlignment.Center;
		_3Dtext.lineSpacing = 1.0f;
		
		_3Dtext.text = string.Empty;
		meshRend.material = StaticController.instance.fontMaterialLarge;
		meshRend.material.SetColor("_Color",Color.black);
		return _3Dtext;
	}
	
	/// <summary>
	/// Runs every physics step while the object stays inside a trigger, keeping the timeouts topped
	/// up. In the shelf game, any trigger tagged ItemPlacement counts as correct, and the last one
	/// touched is remembered.
	/// </summary>
	public virtual void  OnTriggerStay ( Collider other  ){
	
		if(other.gameObject == correctField){
			collidesWithCorrectField = true;
			rightFieldTimeOut = 0.1f;
		}
		else if(other.gameObject == wrongField){
			collidesWithWrongField = true;
			wrongFieldTimeOut = 0.1f;
		}
		
		if(shelfControllerScript && other.gameObject.tag == "ItemPlacement") {
			collidesWithCorrectField = true;
			shelfCompartmentCollider = other;
			rightFieldTimeOut = 0.1f;
		}
	}
	
	/// <summary>
	/// With the default fixed step of 0.02 s, a 0.1 timeout lasts about 0.08 s.
	/// </summary>
	public virtual void  FixedUpdate (){
		rightFieldTimeOut -= 0.025f;
		wrongFieldTimeOut -= 0.025f;
	}
	
	
	/// <summary>
	/// Overshoots to 1.2× the target in 0.3 s, then settles back in 0.1 s. For a target of 1, the
	/// scale goes 0.1 → 1.2 → 1. The rigidbody is freed afterwards only if the object is not held.
	/// </summary>
	public virtual IEnumerator ScaleUp ( Vector3 targetScale  ){
		Vector3 start = transform.localScale;
		Vector3 target = targetScale + targetScale * 0.2f;
		float time = 0;
		float targetTime = 0.3f;
		GetComponent<Rigidbody>().isKinematic = true;
		while (time < targetTime && creator ==null) {
			transform.localScale = Vector3.Lerp(start, target, time/targetTime);
			time += Time.deltaTime ;
			yield return new WaitForEndOfFrame();
		}
		transform.localScale = target;
		start = transform.localScale;
		target = targetScale;
		time = 0;
		targetTime = 0.1f;
		while (time < targetTime && creator==null) {
			transform.localScale = Vector3.Lerp(start, target, time/targetTime);
			time += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		transform.localScale = target;
		if(!pickedUp)
			GetComponent<Rigidbody>().isKinematic = false;
	}
	
	public virtual void  Update (){
		
		// In the register game nothing happens before the round starts, not even a return to
		// spawn; after that, placement simply mirrors CheckCurrentField.
		if(registerControllerScript) {
			if(!registerControllerScript.roundStarted)
				return;
			else
				placedCorrectly = CheckCurrentField();
		} else if(shelfControllerScript) {
			
			// Claims a shelf compartment once the object rests on it untouched. The compartment's
			// name must contain an 'e' followed by an integer index into shelfCompartmentBusy;
			// split[1] is the text between the first and second 'e'.
			if(collidesWithCorrectField && !placedCorrectly  && !pickedUp && !movingBack && !snapping){
				
				
				string[] split = shelfCompartmentCollider.name.Split('e');
				int num; 
				if (int.TryParse(split[1], out num)){
					// A busy compartment is left alone, so the object stays unplaced and the next
					// Update sends it back to spawn.
					if(!shelfControllerScript.shelfCompartmentBusy[num]){
						shelfControllerScript.shelfCompartmentBusy[num] = true;
						shelfControllerScript.UpdateButtonState();
						shelfSpot = num;
						placedCorrectly = true;
						GetComponent<Rigidbody>().isKinematic = true;
						itemCollider.isTrigger = false;
						foreach(Collider coll in childColliders) {
							if (coll != null) coll.isTrigger = false;
						}
						movingBack = false;
						StartCoroutine("SnapTo", shelfCompartmentCollider.transform);
					}
				}
				
			} else if(!collidesWithCorrectField && placedCorrectly){
				string[] split = shelfCompartmentCollider.name.Split('e');
				int num; 
				if (int.TryParse(split[1], out num)){
					if(shelfSpot == num) {
						shelfControllerScript.shelfCompartmentBusy[num] = false;
						shelfControllerScript.UpdateButtonState();
						shelfSpot = -1;
					}
				}
				placedCorrectly = false;
			}
		}
		
		// A held object is kinematic and all its colliders are triggers, so it passes through the
		// scene while dragged.
		if(pickedUp){
			GetComponent<Rigidbody>().isKinematic = true;
			itemCollider.isTrigger = true;
			foreach(Collider coll in childColliders) {
				if (coll != null) coll.isTrigger = true;
			}
		}
		else if(!placedCorrectly && !movingBack && !falling && !snapping)
			StartCoroutine("ReturnToSpawn",0.0f);
		
		// The flags are cleared only after the checks above, so those checks saw the previous
		// contact state.
		if ( rightFieldTimeOut <= 0 )
			collidesWithCorrectField = false;
		if ( wrongFieldTimeOut <= 0 )
			collidesWithWrongField = false;
		
		// Plays lifted while held and landed1 while vertical speed is above 0.1. At rest the
		// plushy plays idle1 and other objects play landed1.
		if(animated) {
			if(pickedUp) {
				if(itemAnimator.GetComponent<Animation>().GetClip("lifted") != null)
					itemAnimator.GetComponent<Animation>().CrossFade("lifted", 0.2f);
			} else if( Mathf.Abs(GetComponent<Rigidbody>().velocity.y) > 0.1f ) {
				if(name == "Item_Plushy(Clone)" && itemAnimator.GetComponent<Animation>().GetClip("lifted") != null)
					itemAnimator.GetComponent<Animation>().Stop("lifted");
				if(itemAnimator.GetComponent<Animation>().GetClip("landed1") != null)
					itemAnimator.GetComponent<Animation>().CrossFade("landed1", 0.2f);
			} else {
				if(name == "Item_Plushy(Clone)" && itemAnimator.GetComponent<Animation>().GetClip("falling") != null)
					itemAnimator.GetComponent<Animation>().Stop("falling");
				if(name == "Item_Plushy(Clone)") {
					if(itemAnimator.GetComponent<Animation>().GetClip("idle1") != null)
						itemAnimator.GetComponent<Animation>().CrossFade("idle1", 0.2f);
				} else if(itemAnimator.GetComponent<Animation>().GetClip("landed1") != null)
					itemAnimator.GetComponent<Animation>().CrossFade("landed1", 0.2f);
			}
			
			// rand lies in [0,300), so each of the four special idles has a 0.2/300 chance per
			// frame, about one frame in 375 for any of them; each is followed by a 10 s cooldown.
			if(name == "Item_Plushy(Clone)" && !pickedUp && idleSpecial <= 0){
				float rand = Random.Range(0, 300f);
				if(rand < 0.2f) {
					itemAnimator.GetComponent<Animation>().CrossFade("idle2", 0.2f);
					itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
					idleSpecial = 10;
				} else if(rand < 0.4f) {
					itemAnimator.GetComponent<Animation>().CrossFade("idle3", 0.2f);
					itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
					idleSpecial = 10;
				} else if(rand < 0.6f) {
					itemAnimator.GetComponent<Animation>().CrossFade("idle4", 0.2f);
					itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
					idleSpecial = 10;
				} else if(rand < 0.8f) {
					itemAnimator.GetComponent<Animation>().CrossFade("idle5", 0.2f);
					itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
					idleSpecial = 10;
				}
			}
		}
		
		if(idleSpecial > 0)
			idleSpecial -= 1 * Time.deltaTime;
	}
	
	/// <summary>
	/// True only when the object is free, not returning, touching the correct field and not
	/// touching the wrong one.
	/// </summary>
	public virtual bool  CheckCurrentField (){
		return (!pickedUp && !movingBack && collidesWithCorrectField && !collidesWithWrongField) ? true : false;
	}
	
	/// <summary>
	/// Pushes the object horizontally away from the main camera, ignoring height and mass. A
	/// direction of (0.6, 0, 0.8) gives (0.9, 0, 2.0) in the register game and (3.0, 0, 4.8) in the
	/// shelf game.
	/// </summary>
	public virtual void  BurstForce (){
		float burstXFactor = 1.5f;
		float burstVFactor = 2.5f;
		
		if(shelfControllerScript) {
			burstXFactor = 5.0f;
			burstVFactor = 6.0f;
		}
		
		Vector3 burstDir = transform.position - Camera.main.transform.position;
		burstDir = burstDir.normalized;
		Vector3 burstVector = new Vector3 (burstDir.x  * burstXFactor , 0 ,burstDir.z  * burstVFactor );
		GetComponent<Rigidbody>().AddForce(burstVector, ForceMode.VelocityChange);
	}
	
	/// <summary>
	/// Gives the object back to physics. falling blocks ReturnToSpawn for 1 s, and when shopVersion
	/// is set, CheckLanded runs at 0.5 s, inside that window.
	/// </summary>
	public virtual void  Dropped (){
		GetComponent<Rigidbody>().isKinematic = false;
		itemCollider.isTrigger = false;
		foreach(Collider coll in childColliders) {
			if (coll != null) coll.isTrigger = false;
		}
		pickedUp = false;
		falling = true;
		Invoke ("StopFalling",1);
		if(StaticController.instance.shopVersion != string.Empty)
			Invoke ("CheckLanded",0.5f);
		BurstForce();
	}
	
	public virtual void  StopFalling (){
		falling = false;
	}
	
	/// <summary>
	/// A check coin resting on its correct field is cashed. The register compartment is opened if
	/// needed and the small drawer closed, the value is credited, and the coin is replaced by
	/// smoke; this relies on the register controller being present.
	/// </summary>
	public virtual void  CheckLanded (){
		if(placedCorrectly && name == "Coin_Check(Clone)" && !pickedUp){
			Transform compartment = registerControllerScript.register.transform.Find("compartment");
			Register register = compartment.GetComponent("Register") as Register;
			if(!register.opened)
				register.DoOpen();
			if(register.smallOpened)
				register.DoCloseSmall(0);
			registerControllerScript.CashInCheck(itemValue);
			Instantiate(registerControllerScript.smokeEffect, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Turns the object to a yaw of 270° over 0.1 s, then moves it so its collider's bottom rests
	/// on the compartment's lower bound. For example, with the pivot at y 1.0, the collider centre
	/// at 1.2, extents.y 0.2 and a compartment bottom at 0.5, the pivot target is 0.5. A pickup
	/// aborts either stage, and the rigidbody stays kinematic afterwards.
	/// </summary>
	public virtual IEnumerator  SnapTo ( Transform other  ){
		snapping = true;
		GetComponent<Rigidbody>().isKinematic = true;
		itemCollider.isTrigger = true;
		foreach(Collider coll in childColliders) {
			if (coll != null) coll.isTrigger = true;
		}
		
		float lerpTime = 0.1f;
		float elapsedTime = 0;
		
		while(elapsedTime < lerpTime) {
			if(pickedUp)
				break;
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0,270,0), elapsedTime * (1/lerpTime));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		elapsedTime = 0;
		lerpTime = 0.2f;
		Vector3 offset = new Vector3(0, transform.position.y - itemCollider.bounds.center.y, 0);
		Vector3 newPos = new Vector3(other.position.x, other.GetComponent<Collider>().bounds.min.y + itemCollider.bounds.extents.y, other.position.z) + offset;
		while(elapsedTime < lerpTime) {
			if(pickedUp)
				break;
			transform.position = Vector3.Lerp(transform.position, newPos, elapsedTime * (1/lerpTime));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		itemCollider.isTrigger = false;
		foreach(Collider coll in childColliders) {
			if (coll != null) coll.isTrigger = false;
		}
		snapping = false;
	}
	
	/// <summary>
	/// Strips physics and colliders, waits delay + 0.3 s, then glides toward the buyer's x and z at
	/// its own height, shrinking 0.01 per frame. The target is captured once, and the loop ends
	/// only when buyer is destroyed.
	/// </summary>
	public virtual IEnumerator  GoToCustomer ( float delay  ){
		Destroy(GetComponent<Rigidbody>());
		foreach(Collider coll in childColliders) {
			if (coll != null) Destroy(coll);
		}
		Destroy(itemCollider);
		Vector3 buyerTarget = new Vector3(buyer.position.x, transform.position.y, buyer.position.z);
		float speed = 2.0f;
		yield return new WaitForSeconds(delay + 0.3f);
		while(buyer) {
			transform.position = Vector3.Lerp(transform.position, buyerTarget, Time.deltaTime * speed);
			if(transform.localScale.x > 0)
				transform.localScale = transform.localScale - new Vector3(0.01f,0.01f,0.01f);
			yield return null;
		}
	}
		
	/// <summary>
	/// Disables all colliders while flying back. With a creator, the object returns there, raises
	/// the master quantity unless it is negative, and is destroyed at the end of the frame;
	/// otherwise it eases to startPos and is snapped exactly onto it.
	/// </summary>
	public virtual IEnumerator  ReturnToSpawn ( float delayAmount  ){
		movingBack = true;
		GetComponent<Rigidbody>().isKinematic = true;
		itemCollider.enabled = false;
		itemCollider.isTrigger = true;
		foreach(Collider coll in childColliders) {
			if (coll != null) {
				coll.isTrigger = true;
				coll.enabled = false;
			}
		}
		if(creator != null) {
			// Also stops if the creator is destroyed mid-flight.
			while(creator != null && Vector3.Distance(transform.position, creator.position) > snapDistance) {
				transform.position = Vector3.Lerp(transform.position, creator.position, Time.deltaTime * droppedLerpSpeed);
				transform.rotation = Quaternion.Lerp(transform.rotation, creator.rotation, Time.deltaTime * droppedLerpSpeed);
				yield return null;
			}
			ShopCreator masterScript = master.GetComponent("ShopCreator") as ShopCreator;
			if(masterScript.GetQuantity() > -1)
				masterScript.SetQuantity( masterScript.GetQuantity() + 1);
			yield return new WaitForEndOfFrame();
			Destroy(gameObject);
		} else {
			while(Vector3.Distance(transform.position, startPos) > snapDistance) {
				transform.position = Vector3.Lerp(transform.position, startPos, Time.deltaTime * droppedLerpSpeed);
				transform.rotation = Quaternion.Lerp(transform.rotation, startRot, Time.deltaTime * droppedLerpSpeed);
				yield return null;
			}
			transform.position = startPos;
		}
		
		if(itemCollider)
			itemCollider.enabled = true;
		foreach(Collider coll in childColliders) {
			if (coll != null) {
				coll.isTrigger = false;
				coll.enabled = true;
			}
		}
		movingBack = false;
	}
	
	/// <summary>
	/// Builds a box at 75% of obj's renderer size, shifted along world z by zOffset, and tests the
	/// item's four bound corners and its centre at obj's height, so effectively only x and z
	/// overlap matters. A renderer 2 wide gives a box 1.5 wide.
	/// </summary>
	public virtual bool  XZCollisionWithRenderer ( GameObject obj , float zOffset  ){
		Bounds bounds = new Bounds(
			obj.GetComponent<Renderer>().bounds.center + Vector3.forward * zOffset,
			new Vector3(obj.GetComponent<Renderer>().bounds.size.x * 0.75f, obj.GetComponent<Renderer>().bounds.size.y * 0.75f, obj.GetComponent<Renderer>().bounds.size.z * 0.75f)
		);
		bool xzCollision = bounds.Contains(new Vector3(itemRenderer.bounds.max.x, obj.transform.position.y, itemRenderer.bounds.max.z));
		if(!xzCollision) {
			xzCollision = bounds.Contains(new Vector3(itemRenderer.bounds.min.x, obj.transform.position.y, itemRenderer.bounds.max.z));
		}
		if(!xzCollision) {
			xzCollision = bounds.Contains(new Vector3(itemRenderer.bounds.max.x, obj.transform.position.y, itemRenderer.bounds.min.z));
		}
		if(!xzCollision) {
			xzCollision = bounds.Contains(new Vector3(itemRenderer.bounds.min.x, obj.transform.position.y, itemRenderer.bounds.min.z));
		}
		if(!xzCollision) {
			xzCollision = bounds.Contains(new Vector3(itemRenderer.bounds.center.x, obj.transform.position.y, itemRenderer.bounds.center.z));
		}
		return xzCollision;
	}

	public virtual void  DoDelayedDestroy (){
		StartCoroutine(DelayedDestroy());
	}

	/// <summary>
	/// Makes the object unpickable, hides it and stops its animation, then destroys it after a
	/// random 0.1–0.5 s.
	/// </summary>
	public virtual IEnumerator DelayedDestroy() {
		canBePickedUp = false;
		Renderer rend = (Renderer)GetComponent(typeof(Renderer));
		if (rend == null)
			rend = (Renderer)GetComponentInChildren(typeof(Renderer));
		
		if (rend != null)
			rend.enabled = false;

		animated = false;
		if (itemAnimator != null)
			itemAnimator.Stop();
		
		float timer = Random.Range (0.1f,0.5f);
		yield return new WaitForSeconds(timer);
			Destroy(gameObject);
		
	}

	public virtual void Main() {}
}
