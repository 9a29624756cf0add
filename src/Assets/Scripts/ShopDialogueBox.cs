/**
 Moves and animates the dialogue box for the shopping game
 */

using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Shows the register game's dialogue in a speech box. Awake finds the register controller, builds
/// a black TextMesh child that faces the camera through a LookAt component, and starts the pop-in.
/// Update copies the controller's dialogueText into the label every frame. Jiggle repeats the
/// overshoot-and-settle scale from the current size.
/// </summary>
[System.Serializable]
public class ShopDialogueBox : MonoBehaviour{
	public string text;
	private TextMesh textMesh;
	private RegisterGameController registerControllerScript;

public virtual void Awake () {
	GameObject registerObject = GameObject.Find("RegisterGame Controller(Clone)");
	registerControllerScript = registerObject.GetComponent("RegisterGameController") as RegisterGameController;
	Add3DText();
	StartCoroutine(StartJiggle());
}

public virtual IEnumerator StartJiggle(){
	float offset = 1.2F;
	// The time step is sampled once and clamped to 0.01..0.02, so the lerp rate stays fixed for
	// the whole animation.
	float myDeltaTime = Mathf.Clamp(Time.deltaTime, 0.01F, 0.02F);
	transform.localScale = new Vector3(0,0,0);
	// The lerp aims at 1.3 so that x passes 1.2 in finite time, then aims at 0.9 until x drops
	// below 1, and finally snaps to exactly 1.
	while(transform.localScale.x < offset){			//Scale up no matter what and scale back down again
		transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(offset+0.1F, offset+0.1F, offset+0.1F), myDeltaTime*9);
		yield return null;
	}
	
	while(transform.localScale.x > 1){
		transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.9F, 0.9F, 0.9F), myDeltaTime*7);
		yield return null;
	}
	transform.localScale = new Vector3(1,1,1);
}
	
/// <summary>
/// Same overshoot as StartJiggle, but it starts from the current scale instead of zero.
/// </summary>
public virtual IEnumerator Jiggle(){
	float offset = 1.2F;
	float myDeltaTime = Mathf.Clamp(Time.deltaTime, 0.01F, 0.02F);
		
	while(transform.localScale.x < offset){			//Scale up no matter what and scale back down again
		transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(offset+0.1F, offset+0.1F, offset+0.1F), myDeltaTime*9);
		yield return null;
	}
	
	while(transform.localScale.x > 1){
		transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0.9F, 0.9F, 0.9F), myDeltaTime*7);
		yield return null;
	}
	transform.localScale = new Vector3(1,1,1);
}
	
public virtual void Update () {
	textMesh.text = registerControllerScript.dialogueText;
}

public virtual void Add3DText (){							//Create a 3d text on our gameObject to display the dialogue
	GameObject obj = new GameObject();
	// The text sits 0.15 above the box's origin, and offsetZ pulls it slightly forward.
	obj.transform.position = transform.position + new Vector3(0,0.15F,0);
	obj.transform.parent = transform;
    textMesh = obj.AddComponent<TextMesh>();
    MeshRenderer meshRenderer = null;
    meshRenderer = obj.GetComponent("MeshRenderer") as MeshRenderer;
    if (meshRenderer == null) meshRenderer = obj.AddComponent<MeshRenderer>();
    
    LookAt look = gameObject.AddComponent<LookAt>();        
        
	textMesh.font = StaticController.instance.fontLarge;
	textMesh.characterSize = 0.05F;
	textMesh.anchor = TextAnchor.MiddleCenter;
	textMesh.alignment = TextAlignment.Center;
	textMesh.offsetZ = -0.05F;
	textMesh.lineSpacing = 1;
	
	meshRenderer.material = StaticController.instance.fontMaterialLarge;
  	meshRenderer.material.SetColor("_Color", Color.black);
  	
  	look.target = Camera.main.transform;
  	look.selectedAxis = new Vector3(0,1,1);
	
}


public virtual void Main () {

}
}
