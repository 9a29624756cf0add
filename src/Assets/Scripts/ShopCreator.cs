/**
 Creates an item on the shopping mini-game shelf or register area
 */

using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Acts as a stock source for one shop item. On wake it sets up its collider, its animation layers
/// and any reward material, then pops into place with a two-stage scale. It hands out configured
/// copies of the item prefab until its quantity runs out. Start looks for either the register or
/// the shelf controller in the scene. On the register it lifts the source onto the counter top and
/// keeps it kinematic, and Landed, invoked after ScaleUp, adds a price tag. SpawnItem decrements
/// the shared quantityLeft, which Update reads every frame to show or hide the renderers and
/// sparkle.
/// </summary>
[System.Serializable]
public class ShopCreator : MonoBehaviour{
	/// <summary>
	/// When true, Awake configures the child Animation's clips and Update drives the idle
	/// cross-fades.
	/// </summary>
	public bool animated = false;
	
	/// <summary>
	/// Change items skip the counter snap, the scale-up pop and the register price tag.
	/// </summary>
	public bool isChange = false;
	public GameObject item;
	/// <summary>
	/// Price copied into each spawned ShopItem and shown on labels; the register tag appears only
	/// when it is above zero.
	/// </summary>
	public int itemValue = 0;
	
	public Collider itemCollider;
	
	public AudioClip[] audioSingleList = new AudioClip[5];
	public AudioClip[] audioMultiList = new AudioClip[5];
	
	public RegisterGameController registerControllerScript;
	public ShelfGameController shelfControllerScript;
	public Transform mySparkle;
	
	/// <summary>
	/// Seconds of cooldown after a special idle plays on the plushy; Update picks a new one only
	/// once this is zero or below.
	/// </summary>
	public float idleSpecial = 0;
	
	public Material myRewardMaterial;
	/// <summary>
	/// -1 means no reward material; otherwise Awake swaps in myRewardMaterial when that reward is
	/// activated.
	/// </summary>
	public int myRewardID = -1;
	
	/// <summary>
	/// Captured in Awake, before Start shrinks the object, and used by ScaleUp as the resting size.
	/// </summary>
	public Vector3 startScale;
	
	/// <summary>
	/// Items left to spawn; -1 means unlimited and is never decremented, and 0 hides the source.
	/// </summary>
	private int quantityLeft = 10;
	private Animation itemAnimator;
	
public virtual void  Awake (){
	// A collider on this object takes precedence over one in its children.
	if(GetComponent<Collider>() == null){
		itemCollider = (Collider)GetComponentInChildren(typeof(Collider));
	}else{
		itemCollider = GetComponent<Collider>();
	}
	if(animated){
		itemAnimator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
		// Layers set priority: looping idle1 on layer 0 sits under the one-shot idles on layer 1,
		// lifted and falling loop on layer 2, and the landed clips on layer 3 override all of
		// them.
		itemAnimator.GetComponent<Animation>()["idle1"].clip.wrapMode = WrapMode.Loop;
		itemAnimator.GetComponent<Animation>()["idle1"].speed = 1F;
	    itemAnimator.GetComponent<Animation>()["idle1"].layer = 0;

	    itemAnimator.GetComponent<Animation>()["idle2"].clip.wrapMode = WrapMode.Once;
		itemAnimator.GetComponent<Animation>()["idle2"].speed = 1F;
	    itemAnimator.GetComponent<Animation>()["idle2"].layer = 1;

	    itemAnimator.GetComponent<Animation>()["idle3"].clip.wrapMode = WrapMode.Once;
		itemAnimator.GetComponent<Animation>()["idle3"].speed = 1F;
	    itemAnimator.GetComponent<Animation>()["idle3"].layer = 1;

	    itemAnimator.GetComponent<Animation>()["landed1"].clip.wrapMode = WrapMode.Once;
		itemAnimator.GetComponent<Animation>()["landed1"].speed = 1F;
	    itemAnimator.GetComponent<Animation>()["landed1"].layer = 3;

	    itemAnimator.GetComponent<Animation>()["landed2"].clip.wrapMode = WrapMode.Once;
		itemAnimator.GetComponent<Animation>()["landed2"].speed = 1F;
	    itemAnimator.GetComponent<Animation>()["landed2"].layer = 3;

	    itemAnimator.GetComponent<Animation>()["landed3"].clip.wrapMode = WrapMode.Once;
		itemAnimator.GetComponent<Animation>()["landed3"].speed = 1F;
	    itemAnimator.GetComponent<Animation>()["landed3"].layer = 3;

		itemAnimator.GetComponent<Animation>()["lifted"].clip.wrapMode = WrapMode.Loop;
		itemAnimator.GetComponent<Animation>()["lifted"].speed = 1F;
	    itemAnimator.GetComponent<Animation>()["lifted"].layer = 2;

		itemAnimator.GetComponent<Animation>()["falling"].clip.wrapMode = WrapMode.Loop;
		itemAnimator.GetComponent<Animation>()["falling"].speed = 1F;
	    itemAnimator.GetComponent<Animation>()["falling"].layer = 2;

		// Only the plushy has the extra idle4 and idle5 clips that Update can cross-fade to.
		if(name == "Item_Plushy_Creator(Clone)"){
			itemAnimator.GetComponent<Animation>()["idle4"].clip.wrapMode = WrapMode.Once;
			itemAnimator.GetComponent<Animation>()["idle4"].speed = 1F;
		    itemAnimator.GetComponent<Animation>()["idle4"].layer = 1;

		    itemAnimator.GetComponent<Animation>()["idle5"].clip.wrapMode = WrapMode.Once;
			itemAnimator.GetComponent<Animation>()["idle5"].speed = 1F;
		    itemAnimator.GetComponent<Animation>()["idle5"].layer = 1;
		}
	}
	// The hamster ignores myRewardID and takes its material from the shop controller's lists
	// instead.
	if(name == "Item_Hamster_Creator(Clone)"){
		SpecialHamsterMaterials();
	}else if(myRewardID != -1){
		SpecialMaterials();
	}
	startScale = transform.localScale;
}
	
public virtual int GetQuantity(){return quantityLeft;}
public virtual void SetQuantity(int q){quantityLeft = q;}

public virtual void  SpecialMaterials (){			//Add special materials
	bool activated = true;
	if(StaticController.instance.GetRewardByOriginalPosition(myRewardID).m_activated == activated){		//Magic material
		// Only the first renderer found is changed, so other renderers in the hierarchy keep their
		// materials.
		Renderer myRend = (Renderer)GetComponentInChildren(typeof(Renderer));	//Use my parts renderer
		myRend.material = myRewardMaterial;
	}	
}
		
public virtual void  SpecialHamsterMaterials (){			//Add special materials
	bool activated = true;
	GameObject shopGameObject = GameObject.Find("ShopGame Controller(Clone)");
	ShopGameController controllerScript = shopGameObject.GetComponent("ShopGameController") as ShopGameController;
	
	// Checks the first three hamster rewards in order, and each activated one overwrites the
	// material, so the last activated one wins; e.g. with entries 0 and 2 activated, the material
	// at index 2 remains.
	for(int i = 0; i < 3; i++){
		if(StaticController.instance.GetRewardByOriginalPosition(controllerScript.shopHamsterSpecial[i]).m_activated == activated){		//Magic material
			Renderer myRend = (Renderer)GetComponentInChildren(typeof(Renderer));	//Use my parts renderer
			myRend.material = controllerScript.shopHamsterMaterial[i];
		}
	}	
}	

public virtual void SetMaterial(int randomMat){
	bool activated = true;
	Renderer myRend = (Renderer)GetComponentInChildren(typeof(Renderer));	//Use my parts renderer
	// Case 1 always applies white; cases 2 and 3 apply pink or robot only when the reward at
	// original position 12 or 13 is activated, and any other value leaves the current material.
	switch(randomMat){
		case 1:		//White
			myRend.material = SceneController.instance.plushyMatWhite;
			break;
		case 2:		//Pink
			if(StaticController.instance.GetRewardByOriginalPosition(12).m_activated == activated){
				myRend.material = SceneController.instance.plushyMatPink;
			}
			break;
		case 3:		//Robot
			if(StaticController.instance.GetRewardByOriginalPosition(13).m_activated == activated){
				myRend.material = SceneController.instance.plushyMatRobot;
			}
			break;
	}	
}


public virtual void  Start (){
	GameObject registerObject = GameObject.Find("RegisterGame Controller(Clone)");
	GameObject shelfObject = GameObject.Find("ShelfGame Controller(Clone)");
	
	// The register branch takes precedence, so if both controllers exist the shelf controller is
	// never looked up.
	if(registerObject){			//Only bop item if we are in the register
		GameObject shopTable = GameObject.FindGameObjectWithTag("ShopTable");
		Transform counterTop = shopTable.transform.Find("Cube");
		// Height of the counter's top surface: the collider's center plus half its size.
		float newY = counterTop.transform.GetComponent<Collider>().bounds.center.y + counterTop.transform.GetComponent<Collider>().bounds.size.y/2;

		//Only snap onto check if its not a check change item
		if(!isChange){
			// The extra term reduces to half the collider's height, so with a counter top at 1.0
			// and a collider 0.6 tall the position becomes 1.0 + 0.125 + 0.3 = 1.425.
			float y = newY+0.125F+(itemCollider.bounds.center.y+itemCollider.bounds.size.y/2)-itemCollider.bounds.center.y;
			Vector3 pos = transform.position;
			pos.y = y;
			transform.position = pos;
		
		}
		
		// Kinematic trigger, so the source stays put on the counter without physics pushing other
		// objects.
		GetComponent<Rigidbody>().isKinematic = true;
		
		itemCollider.isTrigger = true;
		registerControllerScript = registerObject.GetComponent("RegisterGameController") as RegisterGameController;
			
	}else if(shelfObject){	//On the shelf
		shelfControllerScript = shelfObject.GetComponent("ShelfGameController") as ShelfGameController;
	}
	if(!isChange){		//No scale if a change item
		// Starts tiny so that ScaleUp can grow it back to startScale with an overshoot.
		transform.localScale = new Vector3(0.1F, 0.1F, 0.1F);
		StartCoroutine("ScaleUp", startScale);
		
		//Special case for cereal box to have rotation app to children
		if(name == "Item_Cereal_Creator(Clone)"){
			// Only the first child is turned, so the root transform keeps its orientation.
			transform.GetChild(0).Rotate(new Vector3(0,0,180));
		}
	}
}
	
/// <summary>
/// Needs an Item_Plushy/plush_pelvis child and a shelfControllerScript; the label is parented to
/// the pelvis, so it follows the plushy's animation.
/// </summary>
public virtual TextMesh Add3DText (Vector3 pos){							//Create a 3d text on our gameObject to display the price
	GameObject obj = new GameObject();
	obj.transform.position = transform.Find("Item_Plushy/plush_pelvis").position;
	obj.transform.parent = transform.Find("Item_Plushy/plush_pelvis");
	obj.transform.localPosition = new Vector3(-0.4F, -0.6F, 0);
	obj.transform.localRotation = Quaternion.Euler(-90, 90, 0);
    TextMesh textMesh = obj.AddComponent<TextMesh>();
    MeshRenderer meshRenderer = null;
    meshRenderer = obj.GetComponent("MeshRenderer") as MeshRenderer;
    if (meshRenderer == null) meshRenderer = obj.AddComponent<MeshRenderer>();
        
	textMesh.font = StaticController.instance.fontLarge;
	textMesh.characterSize = 0.06F;
	if(shelfControllerScript.GetGameLevel() == 10){
		textMesh.characterSize = 0.04F;
	}
	textMesh.anchor = TextAnchor.MiddleCenter;
	textMesh.alignment = TextAlignment.Center;
	textMesh.lineSpacing = 1;
	textMesh.text = String.Empty;
	
	meshRenderer.material = StaticController.instance.fontMaterialLarge;
  	// Assigning material gives the renderer its own instance, so the black color affects only this
  	// label.
  	meshRenderer.material.SetColor("_Color", Color.black);
  	 
  	return textMesh;
  	
}

/// <summary>
/// Runs half a second after ScaleUp ends; it freezes the object and, on the register, puts a price
/// tag box on non-change shop items priced above zero.
/// </summary>
public virtual void  Landed (){
	GetComponent<Rigidbody>().isKinematic = true;
	itemCollider.isTrigger = true;
	if(registerControllerScript && item.CompareTag("ShopItem") && itemValue > 0 && !isChange){		//Only occures if we are in the register
		// The tag sits above the collider bottom by its height clamped to 0.1..0.8, so a collider
		// 1.2 tall puts it 0.8 up, shifted 0.25 left in x and 0.25 in z.
		float newY = Mathf.Clamp(itemCollider.bounds.size.y, 0.1F, 0.8F);
		float newX = itemCollider.bounds.center.x - 0.25F;
		Bounds bounds = itemCollider.bounds;
		Vector3 center = bounds.center;
		Vector3 targetPos = new Vector3(newX,(itemCollider.bounds.min.y)+newY,center.z+0.25F);
		GameObject textBox = Instantiate(registerControllerScript.textBox, targetPos, Quaternion.identity);
   		textBox.transform.tag = "ShopPriceTag";
   		ShopTextBox textBoxInstance = textBox.GetComponent("ShopTextBox") as ShopTextBox;
   		textBoxInstance.creator = transform;
   		
   		// English uses a period suffix and any other language a colon, e.g. value 5 shows "5.-" or
   		// "5:-".
   		if(StaticController.instance.language ==  "eng"){
			textBoxInstance.SetText(itemValue + ".-");
	   	}else{
			textBoxInstance.SetText(itemValue + ":-");
	   	}
	   		
	}
	TextMesh textMesh = null;
	// The plushy gets a new label and turns toward the camera, while the coin check reuses a
	// TextMesh already in its children.
	if(name == "Item_Plushy_Creator(Clone)"){
		textMesh = Add3DText(transform.position);
		textMesh.text = ""+itemValue;
		StartCoroutine(LookAtCamera());
	}else if(name == "Coin_Check_Creator(Clone)"){
		textMesh = (TextMesh)gameObject.GetComponentInChildren(typeof(TextMesh));
		textMesh.text = ""+itemValue;
	}	
}	
	
	
public virtual void  CreateParticles (Transform sparks){
	// Kept in mySparkle so that Update can toggle its emission every frame.
	mySparkle = Instantiate(sparks, transform.position, transform.rotation);
}

public virtual void  ToggleSparkle (bool on){
	Component[] particleObjs = null;
	// Every ParticleSystem under the sparkle is switched, including nested ones.
	particleObjs = mySparkle.gameObject.GetComponentsInChildren(typeof(ParticleSystem));
	foreach (Component particleObj in particleObjs){
		ParticleSystem ps = particleObj as ParticleSystem;
		ParticleSystem.EmissionModule psem = ps.emission;
		if (on){
			psem.enabled = true;
		}else{
			psem.enabled = false;
		}
	}
}

/// <summary>
/// With quantityLeft at 3, three calls return copies and leave 0, and the fourth returns null; at
/// -1 calls never run out.
/// </summary>
public virtual GameObject SpawnItem(){
	if(quantityLeft > 0 || quantityLeft == -1){
		if(quantityLeft > 0){
			quantityLeft -= 1;
		}
		GameObject copy = Instantiate(item,transform.position,transform.rotation);
		ShopItem shopItem = copy.transform.GetComponent("ShopItem") as ShopItem;
		shopItem.itemValue = itemValue;										//Set correct values in new item
		shopItem.pickedUp = true;

		//Traverse down hierarchy to discover renderers for materialchange	
		Renderer myRend = (Renderer)GetComponentInChildren(typeof(Renderer));	//Use my parts renderer
		Renderer childRend = (Renderer)shopItem.GetComponentInChildren(typeof(Renderer));
		// The copy takes the source's current material, so reward or plushy materials set on the
		// source carry over.
		childRend.material = myRend.material;
		shopItem.creator = transform;
		shopItem.master = gameObject;
		// Uses the copy's own startScale rather than the source's current, possibly mid-pop,
		// scale.
		shopItem.transform.localScale = shopItem.startScale;
		return copy;
	}else{
		return null;
	}
}

public virtual void OnDestroy(){
}
	
/// <summary>
/// Two-phase pop: 0.2 seconds from the current scale up to 1.5 times the target, then 0.15 seconds
/// back down to the target; e.g. for a target of 1 it goes 0.1 to 1.5 to 1. Each phase snaps to its
/// exact end value because the loop stops before the lerp reaches 1.
/// </summary>
public virtual IEnumerator ScaleUp(Vector3 targetScale){
	Vector3 start = transform.localScale;
	Vector3 target = targetScale + (targetScale*0.5F);
	float time = 0;
	float targetTime = 0.2F;
	
	GetComponent<Rigidbody>().isKinematic = true;
	
	while(time < targetTime){
		transform.localScale = Vector3.Lerp(start, target, time/targetTime);
		time += Time.deltaTime;
		yield return new WaitForEndOfFrame();
	}
	transform.localScale = target;
	
	start = transform.localScale;
	target = targetScale;
	time = 0;
	targetTime = 0.15F;
	
	while(time < targetTime){
		transform.localScale = Vector3.Lerp(start, target, time/targetTime);
		time += Time.deltaTime;
		yield return new WaitForEndOfFrame();
	}
	transform.localScale = target;
	GameObject registerController = GameObject.Find("RegisterGame Controller(Clone)");
	// Physics is re-enabled only away from the register, so shelf items fall, and Landed still
	// runs 0.5 seconds later in both cases.
	if(!registerController){										//Do note turn on gravity if register since we need to instantiate special textbox
		GetComponent<Rigidbody>().isKinematic = false;
	}
	
	
	float fallTime = 0.5F;
	Invoke("Landed",fallTime);
}

public virtual void  Update (){
	Renderer myRend = (Renderer)gameObject.GetComponentInChildren(typeof(Renderer));	//Use my parts renderer
	//Hide or show the creator depending on what is left
	if(quantityLeft > 0 || quantityLeft == -1){
		SceneController.instance.ToggleRendererInHierarchy(gameObject, true);
		if(mySparkle){
			ToggleSparkle(true);
		}
	}else{
		SceneController.instance.ToggleRendererInHierarchy(gameObject, false);
		if(mySparkle){
			ToggleSparkle(false);
		}
	}
	
	if(animated){
		if(itemAnimator.GetComponent<Animation>().GetClip("idle1") != null){
			itemAnimator.GetComponent<Animation>().CrossFade("idle1", 0.2F);
		}
		if(name == "Item_Plushy_Creator(Clone)"){
			// With no cooldown, each frame rolls in [0, 300), and values under 0.8 pick one of
			// four idles in 0.2-wide bands, about a 0.27% chance per frame. Any pick sets a 10
			// second cooldown.
			if(idleSpecial <= 0){
				float randIdle = UnityEngine.Random.Range(0F, 300F);
				if(randIdle < 0.2F){
					itemAnimator.GetComponent<Animation>().CrossFade("idle2", 0.2F);
					itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
					idleSpecial = 10;
				}else if(randIdle < 0.4F){
					itemAnimator.GetComponent<Animation>().CrossFade("idle3", 0.2F);
					itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
					idleSpecial = 10;
				}else if(randIdle < 0.6F){
					itemAnimator.GetComponent<Animation>().CrossFade("idle4", 0.2F);
					itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
					idleSpecial = 10;
				}else if(randIdle < 0.8F){
					itemAnimator.GetComponent<Animation>().CrossFade("idle5", 0.2F);
					itemAnimator.GetComponent<Animation>().wrapMode = WrapMode.Once;
					idleSpecial = 10;
				}
			}
		}
		
		if(idleSpecial > 0){
			idleSpecial -= 1*Time.deltaTime;
		}
	}	
}

	
public virtual IEnumerator LookAtCamera(){
	// The direction from the camera to the item has its z component dropped, so the item turns
	// within the x-y plane.
	Quaternion rot = Quaternion.LookRotation(new Vector3(transform.position.x - Camera.main.transform.position.x,transform.position.y - Camera.main.transform.position.y,0));
	
	//Look at a position with slerp
	while(Quaternion.Angle(transform.rotation,Camera.main.transform.rotation) > 0.1F){
		transform.rotation = Quaternion.Lerp(transform.rotation,rot, Time.deltaTime * 5.0F);
		GetComponent<Rigidbody>().isKinematic = true;
		GetComponent<Rigidbody>().useGravity = false;
		yield return null;
	}
}


public virtual void DoDelayedDestroy(){
	// Starts the coroutine on this object, so it runs on this MonoBehaviour and stops if this
	// object is destroyed.
	StartCoroutine(DelayedDestroy());
}

public virtual IEnumerator DelayedDestroy(){
	// Zeroing the stock first makes SpawnItem return null and Update hide the source during the
	// wait.
	quantityLeft = 0;
	Renderer rend = (Renderer)GetComponent(typeof(Renderer));
	if(rend == null){
		rend = (Renderer)GetComponentInChildren(typeof(Renderer));
	}
	if(rend != null){
		rend.enabled = false;
	}
	animated = false;
	if(itemAnimator != null){
		itemAnimator.Stop();
	}
	// Destroys the object after a random delay of 0.1 to 0.5 seconds.
	float timer = UnityEngine.Random.Range(0.1F,0.5F);
	yield return new WaitForSeconds(timer);
	Destroy(gameObject);
}

public virtual void Main () {

}
}
