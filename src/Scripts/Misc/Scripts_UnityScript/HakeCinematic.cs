/*
 * Scripted end-of-chapter cutscenes built from coroutines that share this component's fields.
 * Chapter3End hides the HUD and player and spawns five customers around this object. It plays a
 * dialogue driven by audio clips and the "idle"/"talk" state string, then hands off to
 * Chapter3EndFinish. Chapter3EndFinish fades out, restores music, camera, NPC renderers and the
 * player, then destroys the spawned characters and this object; it relies on Chapter3End having
 * filled the plagneta, malte, josanna, gunnart and ostrich fields. Chapter1End builds a party at
 * fixed world coordinates, waits for Fire1, then rearranges the characters and leaves Grooving and
 * Rotate running.
 */
using UnityEngine;
using System.Collections;

public partial class HakeCinematic : MonoBehaviour
{
	IEnumerator Chapter3End()
    {   	
    	SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerEnabled(false);
		// The previous stage is kept in cinematicCheck before being overwritten, and the new stage
		// is set before SaveProgress runs, so anything that call reads already sees Chapter3End.
		cinematicCheck = StaticController.cinematicStage;
		StaticController.cinematicStage = CinematicStage.Chapter3End;
    	SaveProgress();
    	AudioController.instance.PlaySong(partySong,0.05f);
		// The fade is started by name on the camera's component and not awaited, so the setup
		// below runs while it plays.
		cameraScript.StartCoroutine("FadeIn",3.0f);
		SceneController.instance.CloseProgressionChart();
    	
    	// destruye las llamadas
    	GameObject broom = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
        Destroy(broom);
        
        GameObject ballonHake = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
        Destroy(ballonHake);
        
    	shopScript.GhostSettings(false);
    	
		// pone los materiales correctos a hake
		PirateHakeMaterials();
		
		// arma los customers    
		GameObject kchest = GameObject.Find("GhostChest");
		// kchest is used again below as the spawn anchor for Retardo and as the camera target, so
		// the "GhostChest" object must exist in the scene.
		GhostChest ghostChest = kchest.GetComponent("GhostChest") as GhostChest;	
		ghostChest.SetModel(7);		
		
		
		// Each customer is placed at an offset from this object, for example Plagneta at x+1, z-7
		// facing 135 degrees. Each one gets ChangeCustomerMaterials with its own index: 2, 4, 5, 0
		// and 3 here, and 1 for this object later.
		plagneta = Instantiate(talkingPlagneta, new Vector3(transform.position.x+1, transform.position.y, transform.position.z-7), Quaternion.Euler(0,135,0)) as Transform; 
		AnimSingle plagnetaAnim = plagneta.GetComponent("AnimSingle") as AnimSingle;
		ChangeCustomerMaterials(false, plagnetaAnim.transform, 2);
		
		malte = Instantiate(dancingMalte, new Vector3(transform.position.x+4, transform.position.y, transform.position.z-6), Quaternion.Euler(0,315,0)) as Transform; 
		AnimSingle malteAnim = malte.GetComponent("AnimSingle") as AnimSingle;
		ChangeCustomerMaterials(false, malteAnim.transform, 4);
		
		josanna = Instantiate(dancingJosanna, new Vector3(transform.position.x+5, transform.position.y, transform.position.z-3), Quaternion.Euler(0,45,0)) as Transform; 
		AnimSingle josannaAnim = josanna.GetComponent("AnimSingle") as AnimSingle;
		ChangeCustomerMaterials(false, josannaAnim.transform, 5);
		
		gunnart = Instantiate(talkingGunnart, new Vector3(transform.position.x+2, transform.position.y, transform.position.z+4), Quaternion.Euler(0,315,0)) as Transform; 
		AnimSingle gunnartAnim = gunnart.GetComponent("AnimSingle") as AnimSingle;
		ChangeCustomerMaterials(false, gunnartAnim.transform, 0);
		
		ostrich = Instantiate(dancingOstrich, new Vector3(transform.position.x+5, transform.position.y, transform.position.z+3), Quaternion.Euler(0,90,0)) as Transform; 
		AnimSingle ostrichAnim = ostrich.GetComponent("AnimSingle") as AnimSingle;
		ChangeCustomerMaterials(false, ostrichAnim.transform, 3);
		
		// arma retardo
		GameObject retardo = GameObject.Find("Retardo(Clone)");
		// An existing Retardo clone is reused if one is found. Otherwise one is spawned 0.2 along
		// x and 1.0 above the chest, and the spawned one is stored in the field this.retardo
		// rather than the local of the same name.
		if(retardo != null)
			retardosScript = retardo.GetComponent("Retardo") as Retardo;
		else
		{
			this.retardo = Instantiate(shopAssets.retardoPrefab, new Vector3(kchest.transform.position.x+0.2f, kchest.transform.position.y+1.0f, kchest.transform.position.z), Quaternion.Euler(0,135,0)) as Transform;
			retardosScript = this.retardo.GetComponent("Retardo") as Retardo;
		}
		
		// The camera stays put and aims at the chest from a point 15 units along x and 10 units
		// above it.
		cameraScript.SetCamera(CameraMode.Stationary, kchest.transform);
		cameraScript.SetCameraStationaryPosition(kchest.transform.position+new Vector3(15,10,0));
	
		// wait three seconds before starting with the dialogue
		yield return new WaitForSeconds(3);
		
		// TALK START
		StartCoroutine(retardosScript.LookAt(cameraScript.transform));
		// Each LookAt runs as its own coroutine and is not awaited, so all turns happen in
		// parallel with the dialogue.
		plagnetaAnim.ChangeAnimation("shopidle"); StartCoroutine(plagnetaAnim.LookAt(this.transform));
		malteAnim.ChangeAnimation("shopidle"); StartCoroutine(malteAnim.LookAt(this.transform));
		josannaAnim.ChangeAnimation("shopidle"); StartCoroutine(josannaAnim.LookAt(this.transform));
		gunnartAnim.ChangeAnimation("shopidle"); StartCoroutine(gunnartAnim.LookAt(this.transform));
		ostrichAnim.ChangeAnimation("shopidle"); StartCoroutine(ostrichAnim.LookAt(this.transform));
		ChangeCustomerMaterials(false, this.transform, 1);
				
		// The regular NPC and its question mark, if assigned, are hidden so only the cinematic
		// model shows; Chapter3EndFinish turns them back on.
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC,false);
		if(qMark) SceneController.instance.ToggleRendererInHierarchy(qMark,false);
		state = "idle";
		StartCoroutine(LookAt(cameraScript.transform));
		yield return new WaitForSeconds(1.5f);
		
		state = "talk";
		GetComponent<AudioSource>().clip = shopAssets.hakeShop3Outro1;
		GetComponent<AudioSource>().Play();
		// The camera offset changes halfway through the clip; an 8-second clip moves the camera at
		// 4 seconds. The loop below then polls every frame until playback stops.
		yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length/2f);
		cameraScript.SetTargetOffset(new Vector3(-7,-4,0));
		while(GetComponent<AudioSource>().isPlaying) yield return 0;
		StartCoroutine(LookAt(cameraScript.transform));
		state = "idle";
		
		yield return new WaitForSeconds(1);
		
		// Yielding the started coroutine makes the cutscene wait until DoHappy completes.
		yield return StartCoroutine(retardosScript.DoHappy());
		yield return new WaitForSeconds(1);
		
		state = "talk";
		GetComponent<AudioSource>().clip = shopAssets.hakeShop3Outro2;
		GetComponent<AudioSource>().Play();
		while(GetComponent<AudioSource>().isPlaying) yield return 0;
		state = "idle";
		cameraScript.SetTargetOffset(new Vector3(-3,-2,-7));
		yield return new WaitForSeconds(1);
		gunnartAnim.ChangeAnimation("shophappy"); StartCoroutine(LookAt(gunnartAnim.transform));
		
		GetComponent<AudioSource>().clip = shopAssets.gunnartShop3Outro1;
		GetComponent<AudioSource>().Play();
		// This clip is waited on by its fixed length rather than by polling isPlaying.
		yield return new WaitForSeconds(shopAssets.gunnartShop3Outro1.length);
		
		gunnartAnim.ChangeAnimation("shopidle");
		
		// LA DANZA
		cameraScript.SetTargetOffset(new Vector3(0,0,0));
		plagnetaAnim.ChangeAnimation("shophappy");
		malteAnim.ChangeAnimation("dancing"); StartCoroutine(malteAnim.LookAt(this.transform));
		josannaAnim.ChangeAnimation("dancing"); StartCoroutine(josannaAnim.LookAt(this.transform));
		gunnartAnim.ChangeAnimation("shophappy"); StartCoroutine(gunnartAnim.LookAt(this.transform));
		ostrichAnim.ChangeAnimation("dancing"); StartCoroutine(ostrichAnim.LookAt(this.transform));
		yield return new WaitForSeconds(3);
		
		// pone otro angle
		cameraScript.SetTargetOffset(new Vector3(10,3,0));
		yield return new WaitForSeconds(5);
		
		// The finish coroutine is started, not yielded, so it runs on its own after this one
		// returns.
		StartCoroutine(Chapter3EndFinish());
    }
	
	
	IEnumerator Chapter3EndFinish()
    {
    	// This object's voice audio is muted before the awaited screen fade-out.
    	GetComponent<AudioSource>().volume = 0.0f;
    	yield return cameraScript.StartCoroutine("FadeOut");
    	
    	// FadeOut del soundtrack
    	while(AudioController.instance.GetComponent<AudioSource>().volume > 0)
        {
            // Volume drops by 0.005 each frame, so from 0.3 it reaches 0 in about 60 frames. It is
            // then stopped and reset to 0.3 for whatever plays next.
            AudioController.instance.GetComponent<AudioSource>().volume -= 0.005f;	
            yield return 0;
        }
        AudioController.instance.GetComponent<AudioSource>().Stop();
        AudioController.instance.GetComponent<AudioSource>().volume = 0.3f;
		
    	
    	// reset the camera
    	cameraScript.SetCamera (CameraMode.Standard, SceneController.instance.player);  
    	
    	
    	// vuelve a prender el npc who actually does something
        SceneController.instance.ToggleRendererInHierarchy(hakeNPC,true);
		if(qMark) SceneController.instance.ToggleRendererInHierarchy(qMark,true);
		// The cinematic model is hidden here and destroyed at the end, after the fade-in.
		SceneController.instance.ToggleRendererInHierarchy(this.gameObject,false);
		SceneController.instance.PlayerEnabled(true);
		
		// Only the five customers spawned by Chapter3End are destroyed here.
		Destroy(plagneta.gameObject);
		Destroy(gunnart.gameObject);
		Destroy(josanna.gameObject);
		Destroy(malte.gameObject);
		Destroy(ostrich.gameObject);
		
        // A half-second pause while the screen is dark, then a fade-in with argument 0f before the
        // HUD comes back.
        yield return new WaitForSeconds(0.5f);       
		yield return cameraScript.StartCoroutine("FadeIn", 0f );
		SceneController.instance.HUDActive = true;
		
		// Destroying this object ends any coroutines still running on it.
		Destroy(this.gameObject);
	}


	
	// CHAPTER 1 END
	
	IEnumerator Chapter1End()
	{
		// The same stage bookkeeping as in Chapter3End is done here, without a SaveProgress call.
		cinematicCheck = StaticController.cinematicStage;
		StaticController.cinematicStage = CinematicStage.Chapter1End;
		
		// Later positions are derived from this spot: the camera sits at (-16, 12.6, 29) and the
		// party floor at (-16, 0.4, 15).
		transform.position = new Vector3(-16f, 0.1f, 15f);
		
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerEnabled(false);
		SceneController.instance.CloseProgressionChart();
		cameraScript.StartCoroutine("FadeIn",3.0f);
		
		// This model is hidden because a separate talkingHake instance is spawned below and does
		// the acting.
		SceneController.instance.ToggleRendererInHierarchy(this.gameObject,false);
		Destroy(hakeBroom);
		
		// destruye la llamada
		GameObject hakeHead = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
        Destroy(hakeHead);
        
        // apaga el npc original
      	SceneController.instance.ToggleRendererInHierarchy(hakeNPC,false);
		if(qMark) SceneController.instance.ToggleRendererInHierarchy(qMark,false);
		
		// setup
		radio = Instantiate(radioParty, new Vector3(-15f, 2.9f, 6f), Quaternion.Euler(0,180,0)) as Transform;
		// The party song is played as an added audio source at volume 0.3 and kept in music.
		music = AudioController.instance.AddAudio(partySong, 0.3f);
		music.Play();
		
		// Only indices 0 to 6 are filled, one per spawned guest. Both loops below stop at 7, so
		// the Hake instance is driven separately through hakeAnim.
		AnimSingle[] anims = new AnimSingle[8];
		
		plagneta = Instantiate(talkingPlagneta, new Vector3(-18f, 0,12f), Quaternion.Euler(0,90,0)) as Transform;
		anims[0] = plagneta.GetComponent("AnimSingle") as AnimSingle;
		
		malte = Instantiate(dancingMalte, new Vector3(-18f, 0, 1f), Quaternion.Euler(0,-15,0)) as Transform;
		anims[1] = malte.GetComponent("AnimSingle") as AnimSingle;
		
		josanna = Instantiate(dancingJosanna, new Vector3(-33f, 0, 6f), Quaternion.Euler(0,-167,0)) as Transform;
		anims[2] = josanna.GetComponent("AnimSingle") as AnimSingle;
		
		gunnart = Instantiate(talkingGunnart, new Vector3(-15f, 0, 12f), Quaternion.Euler(0,-90,0)) as Transform;
		anims[3] = gunnart.GetComponent("AnimSingle") as AnimSingle;
		
		ostrich = Instantiate(dancingOstrich, new Vector3(-8f, 0, 13f), Quaternion.Euler(0,118,0)) as Transform;
		anims[4] = ostrich.GetComponent("AnimSingle") as AnimSingle;
		
		hamster = Instantiate(dancingHamster, new Vector3(-8f, 0, 21f), Quaternion.Euler(0,-150,0)) as Transform;
		anims[5] = hamster.GetComponent("AnimSingle") as AnimSingle;
		
		lemure = Instantiate(dancingLemure, new Vector3(-9f, 0, 20f), Quaternion.Euler(0,90,0)) as Transform;
		anims[6] = lemure.GetComponent("AnimSingle") as AnimSingle;
		
		hake = Instantiate(talkingHake, new Vector3(-19f, 0, 18f), Quaternion.Euler(0,0,0)) as Transform;
		AnimSingle hakeAnim = hake.GetComponent("AnimSingle") as AnimSingle;
		hakeAnim.IndianaMaterials();
		StartCoroutine(hakeAnim.LookAt(cameraScript.transform));
		
	
		
		yield return new WaitForSeconds(1);
		
		for (int i = 0; i < 7; i++)
		{
			// The fallback order is shopidle, then idle, then standidle1. A guest with none of
			// these keeps its current animation.
			if(anims[i].HaveAnimation("shopidle"))
				anims[i].ChangeAnimation("shopidle");
			else if(anims[i].HaveAnimation("idle"))
				anims[i].ChangeAnimation("idle");
			else if(anims[i].HaveAnimation("standidle1"))
				anims[i].ChangeAnimation("standidle1");
		}
		
		hakeAnim.ChangeAnimation("harlem");
		
		// Setup the camera
		cameraScript.SetCamera (CameraMode.Stationary, this.transform);  
		cameraScript.SetCameraStationaryPosition(transform.position + new Vector3(0, 12.5f, 14f));
		
		// Wait until the player presses a key
		while( !Input.GetButton("Fire1")) yield return 1;
		// The fade-out is awaited so the guests are moved while the screen is dark.
		yield return cameraScript.StartCoroutine("FadeOut", 0f );
		// Grooving is started by name with the radio transform as its argument.
		StartCoroutine("Grooving", radio);
		
		// move characters to the dance floor
		plagneta.transform.position = new Vector3(-24f, 0f, 6f);
		plagneta.transform.rotation = Quaternion.Euler(new Vector3(0f,90,0));
			
		gunnart.transform.position = new Vector3(-11f, 0f, 21f);
		gunnart.transform.rotation = Quaternion.Euler(new Vector3(0f,315,0));
		
		malte.transform.position = new Vector3(-24f, 0, 16f);
		malte.transform.rotation = Quaternion.Euler(new Vector3(0f,30,0));	

		josanna.transform.position = new Vector3(-10f, 0f, 14f);
		josanna.transform.rotation = Quaternion.Euler(new Vector3(0f,-47,0));
		
		ostrich.transform.position = new Vector3(-20f, 3f, 6f);
		ostrich.transform.rotation = Quaternion.Euler(new Vector3(0f,73,0));
	
		// Hake is put back at its spawn point and facing.
		hake.transform.position = new Vector3(-19f, 0f, 18f);
		hake.transform.rotation = Quaternion.Euler(new Vector3(0f,0f,0));
		
		lemure.transform.position = new Vector3(-13.2f, 6.6f, -1);
		lemure.transform.rotation = Quaternion.Euler(new Vector3(0f,60,0));
		
		
		hamster.transform.position = new Vector3(-11.7f, 5, 6.2f);
		hamster.transform.rotation = Quaternion.Euler(new Vector3(0f,-104,0));
		
		
		// the party
		for (int i = 0; i < 7; i++)
		{
			// Guests with a "harlem" clip use it and the rest use "dancing"; each one turns toward
			// Hake.
			if(anims[i].HaveAnimation("harlem")) anims[i].ChangeAnimation("harlem");
			else anims[i].ChangeAnimation("dancing");
			StartCoroutine(anims[i].LookAt(hakeAnim.transform));
		}
		
		
		// Floor
		partyFloorInstance = Instantiate(shopAssets.partyFloor, new Vector3(transform.position.x, transform.position.y+0.3f, transform.position.z), Quaternion.identity ) as Transform;		
		
		// Rotate is started by name on the floor and keeps running after this coroutine ends,
		// since nothing here stops it.
		StartCoroutine("Rotate",partyFloorInstance);
		yield return cameraScript.StartCoroutine("FadeIn", 0f );
	}
}
