/*
 * Runs the scripted cutscenes for one shop character. OnGUI draws subtitle text and a
 * tap-to-reveal skip button, which stops the named cinematic coroutine that matches the recorded
 * stage and starts its finishing coroutine. Harlem stages a party: it records the previous stage,
 * turns off game logic, fades, hides the local character, spawns dancing NPCs, waits for Fire1,
 * then regroups them around a rotating floor. Grooving and Rotate loop without end, so they run
 * until Unity stops them. Main caches the Animation component and sets clip wrap modes and layers.
 */
using UnityEngine;
using System.Collections;

public partial class HakeCinematic : MonoBehaviour{
	
public virtual void OnGUI(){
	// The GUI matrix is set on every OnGUI pass, so all rects below are in unscaled coordinates;
	// Unscale turns the real screen size into that same space.
	GUI.matrix=StaticController.instance.GetGUIMatrix();
	GUI.skin=StaticController.instance.customSkin;
	if(printText!=string.Empty)GUI.Label(new Rect(0,0,StaticController.Unscale (StaticController.ScreenWidth()),StaticController.Unscale(StaticController.ScreenHeight())),printText,GUI.skin.GetStyle("mediumwhiteTextLabel"));
	// An invisible full-screen button catches the first tap and sets showingStopButton, so the X
	// appears from the next GUI pass on. Once cinematicStopped is set, neither button is drawn, so
	// a skip can be triggered only once.
	if(!showingStopButton&&!cinematicStopped){if(GUI.Button(new Rect(0,0,StaticController.Unscale (StaticController.ScreenWidth()),StaticController.Unscale(StaticController.ScreenHeight())),string.Empty,GUI.skin.GetStyle("empty")))showingStopButton=true;}
	if(showingStopButton&&!cinematicStopped){
		// A 64x64 button sits in the top-right corner of the unscaled screen. On iPhone it is
		// rescaled and stays anchored to that corner.
		Rect stopButton=new Rect(StaticController.Unscale(StaticController.ScreenWidth())-64,0,64,64);
		if(StaticController.iPhoneCheck)stopButton=StaticController.RescaleButton(stopButton,AnchorPoint.TopRight);
		if(GUI.Button(stopButton,"X",GUI.skin.GetStyle("updatedRedButtonRound"))){
			Debug.Log(cinematicCheck);
			cinematicStopped=true;
			showingStopButton=false;
			// The stage chooses which coroutine to stop by its string name. StopCoroutine with a
			// string only stops coroutines that were started with the string overload. The
			// Chapter3 stage maps to the Chapter3Transform pair.
			if(cinematicCheck== CinematicStage.Start) {
				StopCoroutine("IntroCinematic");
				StartCoroutine(IntroCinematicFinish());
			}else if(cinematicCheck== CinematicStage.Chapter1End) {
				StopCoroutine("Chapter1End");
				StartCoroutine(Chapter1EndFinish());
			}else if(cinematicCheck== CinematicStage.Chapter2Start) {
				StopCoroutine("Chapter2Start");
				StartCoroutine(Chapter2StartFinish());
			}else if(cinematicCheck== CinematicStage.Chapter2End) {
				StopCoroutine("Chapter2End");
				StartCoroutine(Chapter2EndFinish());
			}else if(cinematicCheck== CinematicStage.Chapter2Final) {
				StopCoroutine("Chapter2Final");
				StartCoroutine(Chapter2FinalFinish());
			}else if(cinematicCheck== CinematicStage.Chapter3){
				StopCoroutine("Chapter3Transform");
				StartCoroutine(Chapter3TransformFinish());
			}else if(cinematicCheck== CinematicStage.Chapter3Start){
				StopCoroutine("Chapter3Start");
				StartCoroutine(Chapter3StartFinish());
			}else if(cinematicCheck== CinematicStage.Chapter3End){
				StopCoroutine("Chapter3End");
				StartCoroutine(Chapter3EndFinish());
			}
			else {
				// Any stage without a matching pair destroys the whole cinematic object instead of
				// finishing it.
				Destroy(gameObject);
			}
		}
	}
}
	
	//Actual Cinematics--------------------------------------------------
	
	public virtual IEnumerator Grooving (Transform trans){
		float time;
		float elapsedTime;
		Vector3 startPos = trans.position;
		bool grooving=true;
		
		while(grooving){
			// Each outer pass runs two 0.45 s bounces. In the first half of a bounce, the y scale
			// grows by 0.03 per frame while x and z shrink by 0.015, and the object rises by 0.02;
			// the second half reverses this. The z step is 0.02 for i=0 and 0.02-0.04=-0.02 for
			// i=1, so the two bounces lean in opposite directions.
			for(var i=0;i<2;i++){
			    time=0.45f;
			    elapsedTime=0;
			    // Steps are per frame, not scaled by time, so the distance covered depends on the
			    // frame rate. With timeScale at 0 the inner loop is skipped, and the object snaps
			    // straight to the reset below.
			    while (!(elapsedTime >= time)&&Time.timeScale>0) {
			        if(elapsedTime > time/2){
			            trans.localScale-=new Vector3(-0.015f,0.03f,-0.015f);
			            trans.position+=new Vector3(0,-0.02f,-0.02f+0.02f*Mathf.Min(2,i*2));
			        }else{
			            trans.localScale+=new Vector3(-0.015f,0.03f,-0.015f);
			            trans.position+=new Vector3(0,0.02f,0.02f-0.02f*Mathf.Min(2,i*2));
			        }
			        elapsedTime += Time.deltaTime;
			        yield return null;
			    }
			}
	        // The up and down halves can run different numbers of frames, so this hard reset keeps
	        // scale and position from drifting across passes.
	        trans.localScale=new Vector3(1,1,1);
	        trans.position=startPos;
			yield return null;
		}
	}
	
	public virtual IEnumerator Rotate(Transform trans){
		bool rotating=true;
		
		while(rotating){
			// Turns 0.5 degrees per frame about the local y axis, so the spin speed depends on the
			// frame rate.
			trans.Rotate(new Vector3(0,0.5f,0));
			yield return null;
		}
	}
	
	public virtual IEnumerator Harlem(){
		// The skip button dispatches on cinematicCheck, which holds the stage from before this
		// cinematic, while the global stage moves on to Chapter1End.
		cinematicCheck=StaticController.cinematicStage;
		StaticController.cinematicStage=CinematicStage.Chapter1End;
		transform.position=new Vector3(-16,0.1f,15);
		//Disable Game Logic
		SceneController.instance.HUDActive=false;
	 	SceneController.instance.PlayerEnabled(false);
		SceneController.instance.CloseProgressionChart();
	 	
		
		//Black out
		cameraScript.StartCoroutine("FadeIn",3f);
		
		//Destroy local Hake and prepare scene
		SceneController.instance.ToggleRendererInHierarchy(gameObject,false);
		Destroy(hakeBroom);
		// The path only matches an object named with the "(Clone)" suffix, which is the name Unity
		// gives an instantiated copy.
		GameObject ballon=GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(ballon);
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC,false);
		if(qMark)SceneController.instance.ToggleRendererInHierarchy(qMark,false);
		radio=Instantiate(radioParty,new Vector3(-15,2.9f,6),Quaternion.Euler(0,180,0));
		music=AudioController.instance.AddAudio(partySong,0.3f);
		music.Play();
		
		//Assign NPCs
		AnimSingle[] npcScripts=new AnimSingle[8];
		plagneta=Instantiate(talkingPlagneta,new Vector3(-18,0,12),Quaternion.Euler(0,90,0)) as Transform;
		npcScripts[0]=plagneta.GetComponent("AnimSingle") as AnimSingle;
		malte=Instantiate(dancingMalte,new Vector3(-18,0,1),Quaternion.Euler(0,-15,0)) as Transform;
		npcScripts[1]=malte.GetComponent("AnimSingle") as AnimSingle;
		josanna=Instantiate(dancingJosanna,new Vector3(-33,0,6),Quaternion.Euler(0,-167,0)) as Transform;
		npcScripts[2]=josanna.GetComponent("AnimSingle") as AnimSingle;
		gunnart=Instantiate(talkingGunnart,new Vector3(-15,0,12),Quaternion.Euler(0,-90,0)) as Transform;
		npcScripts[3]=gunnart.GetComponent("AnimSingle") as AnimSingle;
		ostrich=Instantiate(dancingOstrich,new Vector3(-8,0,13),Quaternion.Euler(0,118,0)) as Transform;
		npcScripts[4]=ostrich.GetComponent("AnimSingle") as AnimSingle;
		hamster=Instantiate(dancingHamster,new Vector3(-8,0,21),Quaternion.Euler(0,-150,0)) as Transform;
		npcScripts[5]=hamster.GetComponent("AnimSingle") as AnimSingle;
		lemure=Instantiate(dancingLemure,new Vector3(-9,0,20),Quaternion.Euler(0,90,0)) as Transform;
		npcScripts[6]=lemure.GetComponent("AnimSingle") as AnimSingle;
		hake=Instantiate(talkingHake,new Vector3(-19,0,18),Quaternion.Euler(0,0,0)) as Transform;
		AnimSingle hakeScript=hake.GetComponent("AnimSingle") as AnimSingle;
		hakeScript.IndianaMaterials();
		StartCoroutine(hakeScript.LookAt(cameraScript.transform));
		
		//Start animations
		yield return new WaitForSeconds(1.0f);
		// Tries idle clips in order of preference. An NPC that has none of them keeps whatever
		// clip it already plays.
		for(int i=0;i<7;i++){
			if(npcScripts[i].HaveAnimation("shopidle"))
				npcScripts[i].ChangeAnimation("shopidle");
			else if(npcScripts[i].HaveAnimation("idle")) npcScripts[i].ChangeAnimation("idle");
			else if(npcScripts[i].HaveAnimation("standidle1")) npcScripts[i].ChangeAnimation("standidle1");
		}
			
			hakeScript.ChangeAnimation("harlem");
		
		//Black out to finish
		cameraScript.SetCamera(CameraMode.Stationary,transform);
		cameraScript.SetCameraStationaryPosition(transform.position+new Vector3(0,12.5f,14));
		// Polls once per frame until Fire1 is held; yield return 0 waits a frame just as null
		// does.
		while(!Input.GetButton("Fire1")){
			yield return 0;
			}
		// Yielding on the camera's coroutine makes the scene rebuild wait until the fade has
		// finished.
		yield return cameraScript.StartCoroutine("FadeOut");
		
		//Setup new scene
		StartCoroutine("Grooving",radio);
		plagneta.transform.position=new Vector3(-24,0,6);
		plagneta.transform.rotation=Quaternion.Euler(new Vector3(0,90,0));
		gunnart.transform.position=new Vector3(-11,0,21);
		gunnart.transform.rotation=Quaternion.Euler(new Vector3(0,315,0));
		malte.transform.position=new Vector3(-24,0,16);
		malte.transform.rotation=Quaternion.Euler(new Vector3(0,30,0));
		josanna.transform.position=new Vector3(-10,0,14);
		josanna.transform.rotation=Quaternion.Euler(new Vector3(0,-47,0));
		ostrich.transform.position=new Vector3(-20,3,6);
		ostrich.transform.rotation=Quaternion.Euler(new Vector3(0,73,0));
		hake.transform.position=new Vector3(-19,0,18);
		hake.transform.rotation=Quaternion.Euler(new Vector3(0,0,0));
		lemure.transform.position=new Vector3(-13.2f,6.6f,-1);
		lemure.transform.rotation=Quaternion.Euler(new Vector3(0,60,0));
		hamster.transform.position=new Vector3(-11.7f,5,6.2f);
		hamster.transform.rotation=Quaternion.Euler(new Vector3(0,-104,0));
		// Each NPC uses its harlem clip if it has one, otherwise dancing, and turns to face the
		// spawned Hake.
		for(int i=0;i<7;i++){
			if(npcScripts[i].HaveAnimation("harlem"))
				npcScripts[i].ChangeAnimation("harlem");
			else npcScripts[i].ChangeAnimation("dancing");
			StartCoroutine(npcScripts[i].LookAt(hakeScript.transform));
		}
		
		//Manage inside animations
		partyFloorInstance=Instantiate(shopAssets.partyFloor,new Vector3(transform.position.x,transform.position.y+0.3f,transform.position.z),Quaternion.identity) as Transform;
		StartCoroutine("Rotate",partyFloorInstance);
		
		//BlackIn, it finished.
		yield return cameraScript.StartCoroutine("FadeIn",0f);
	}
	
	public virtual void Main(){
		// An Animation on this object is preferred; otherwise the first one found in its children
		// is used.
		if(GetComponent<Animation>()==null)animator=gameObject.GetComponentInChildren(typeof(Animation)) as Animation;
		else animator=GetComponent<Animation>();
		// shopidle and attention are optional, and a missing state tests false here. Every clip
		// after them is indexed without a check, so each must exist or .clip throws.
		if(animator["shopidle"]){
			animator["shopidle"].clip.wrapMode=WrapMode.Loop;
			animator["shopidle"].speed=1;
		}
		if(animator["attention"]){
			animator["attention"].clip.wrapMode=WrapMode.Once;
			animator["attention"].speed=1;
			// In legacy Animation, higher layers take precedence, so attention on layer 1 plays
			// over the layer-0 idle.
			animator["attention"].layer=1;
		}
		animator["shoptalk"].clip.wrapMode=WrapMode.Loop;
		animator["shoptalk"].layer=1;
		animator["tidying"].clip.wrapMode=WrapMode.Loop;
		animator["broomtalk"].clip.wrapMode=WrapMode.Loop;
		animator["broomwalk"].clip.wrapMode=WrapMode.Loop;
		animator["sittingonflooridle"].clip.wrapMode=WrapMode.Loop;
		animator["sittingonflooridle"].layer=1;
		animator["sittingonfloorlookingaround"].clip.wrapMode=WrapMode.Once;
		// The layer-2 sitting clips play over sittingonflooridle on layer 1.
		animator["sittingonfloorlookingaround"].layer=2;
		animator["sittingonfloortalk1"].clip.wrapMode=WrapMode.Loop;
		animator["sittingonfloortalk1"].layer=2;
		animator["sittingonfloortalk2"].clip.wrapMode=WrapMode.Loop;
		animator["sittingonfloortalk2"].layer=2;
		animator["ghostappear"].clip.wrapMode=WrapMode.Loop;
		animator["ghostappear"].layer=0;
	}
}
