/*
 * Plays two scripted cutscenes: a party that closes chapter 1 and an introduction that opens
 * chapter 2. Each runs as a coroutine that records and saves the cinematic stage, locks the player
 * and HUD, times camera moves and voice clips with waits, fades audio down, then starts a finish
 * coroutine that fades the screen out, restores the NPC and player, and destroys this object.
 * Update turns the character toward the player every frame, and the state string set by the
 * coroutines decides how it turns.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class HakeCinematic : MonoBehaviour
{
	private PlatformDartController hakeController;
	private AudioSource music;
	private Transform radio;
	private Transform partyFloorInstance;
	private CinematicStage cinematicCheck;
	private Transform ostrich;
	private Transform josanna;
	private Transform malte;
	private Transform plagneta;
	private Transform gunnart;
	
	public Transform radioParty;
	public Transform dancingOstrich;
	public Transform dancingMalte;
	public Transform dancingJosanna;
	public Transform talkingGunnart;
	public Transform talkingPlagneta;
	
	public GameObject hakeNPC;
	public AudioClip ostrichCheer;
	public AudioClip malteCheer;
	public AudioClip josannaCheer;
	public AudioClip gunnartCheer;
	public AudioClip partySong;
	private string state;
	public GameObject indianaHat;
	
	public GameObject hakeBroom;
	
	public GameObject[] partyDrapes;
	
	private PartydrapesScript partyDrapesScript;
	private ShopGameController shopScript;
	private CinematicStage oldCinematicStage;
	
	/// <summary>
	/// Only the exact value "idle" snaps the full 3D facing to the player; any other value,
	/// including the initial null, takes the smooth branch.
	/// </summary>
	void Update() {
		if (state == "idle") {
			
			transform.LookAt(SceneController.instance.player);
 		} else {	  
			
			var lookPos = SceneController.instance.player.position - transform.position;
			// Zeroing the height keeps the turn to the vertical axis, so the character never tilts
			// up or down toward the player.
			lookPos.y = 0;
			var rotation = Quaternion.LookRotation(lookPos);
			// Slerp covers a fraction of the remaining angle each frame: at 60 fps that is 3/60,
			// about 5%, so the turn eases out instead of snapping.
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 3);
		}
	}
	
	public IEnumerator Chapter1End() {
		// Save the cinematic stage - to skip when scene is reloaded
		cinematicCheck = StaticController.cinematicStage;
		StaticController.cinematicStage = CinematicStage.Chapter1End;
		SaveProgress();
		
		// Move self to where player has an easy view
		transform.position = new Vector3(-15,0.1f,20);
		
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerMoveable(false);
		SceneController.instance.player.position = new Vector3(-15, 0.1f, 23);

		SceneController.instance.player.LookAt(transform);
		
		MainChar mainChar = SceneController.instance.player.GetComponent("MainChar") as MainChar;
		mainChar.pauseTalking = true;
		
		// Resolve the text for the first text bubble
		printText = textManager.GetText("CINEMATIC_STORE_PARTY_1") + "\n" + textManager.GetText("CINEMATIC_STORE_PARTY_2") + "\n" + textManager.GetText("CINEMATIC_STORE_PARTY_3");
		
		SpecialMaterials();
		
		// Close the chart to show party
		SceneController.instance.CloseProgressionChart();
		
		// Fade in after the party is fully in view and play the cheering.
		cameraScript.StartCoroutine("FadeIn", gunnartCheer.length+shopAssets.gunnartCongratulations.length+shopAssets.malteBadCake.length);
		
		Destroy(hakeBroom);
		
		// The path starts at the instance name "HakeCinematic(Clone)", so the lookup only matches
		// when this object carries that name in the scene root.
		GameObject balloon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(balloon);
		
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
		if( qMark )
			SceneController.instance.ToggleRendererInHierarchy(qMark, false);

		radio = (Transform)(Instantiate(radioParty, new Vector3(transform.position.x, transform.position.y+2.8f, transform.position.z-14.2f), Quaternion.Euler(0, 180, 0) ));
		// Started by name so that StopCoroutine("Grooving") in Chapter1EndFinish can stop it; a
		// coroutine started from an IEnumerator could not be stopped by name.
		StartCoroutine("Grooving", radio);
		
		music = AudioController.instance.AddAudio(partySong, 0.3f);
        music.Play(); 
        
        // Instantiate party floor and start rotation
		partyFloorInstance = (Transform)(Instantiate(shopAssets.partyFloor, new Vector3(transform.position.x, transform.position.y+0.3f, transform.position.z), Quaternion.identity));
		// Also started by name for the same reason, paired with StopCoroutine("Rotate").
		StartCoroutine("Rotate", partyFloorInstance );
		
		// Dancers and talkers are spread around this object's new position at (-15, 0.1, 20), each
		// with a yaw chosen for this layout.
		ostrich = (Transform)(Instantiate(dancingOstrich, new Vector3(transform.position.x,transform.position.y,transform.position.z-5), Quaternion.Euler(0,90,0) ));
		malte = (Transform)(Instantiate(dancingMalte, new Vector3(transform.position.x+7,transform.position.y,transform.position.z-1), Quaternion.Euler(0,315,0) ));
		josanna = (Transform)(Instantiate(dancingJosanna, new Vector3(transform.position.x+4,transform.position.y,transform.position.z-1), Quaternion.Euler(0,45,0) ));
		gunnart = (Transform)(Instantiate(talkingGunnart, new Vector3(transform.position.x-4,transform.position.y,transform.position.z-1), Quaternion.Euler(0,315,0) ));
		plagneta = (Transform)(Instantiate(talkingPlagneta, new Vector3(transform.position.x-6,transform.position.y,transform.position.z+2), Quaternion.Euler(0,135,0) ));
		cameraScript.SetCamera(CameraMode.Stationary , transform);
		cameraScript.SetCameraStationaryPosition(transform.position + new Vector3(2,0,2));

		// The four cheers overlap because PlayOneShot does not cancel earlier shots on the same
		// source.
		GetComponent<AudioSource>().PlayOneShot(malteCheer);
		GetComponent<AudioSource>().PlayOneShot(josannaCheer);
		GetComponent<AudioSource>().PlayOneShot(ostrichCheer, 0.5f);
		GetComponent<AudioSource>().PlayOneShot(gunnartCheer);
		
		// The wait is timed to Gunnart's cheer alone, whatever the lengths of the other three.
		yield return new WaitForSeconds(gunnartCheer.length);
		
		GetComponent<AudioSource>().PlayOneShot(shopAssets.gunnartCongratulations);
		
		yield return new WaitForSeconds(shopAssets.gunnartCongratulations.length);
		
		GetComponent<AudioSource>().PlayOneShot(shopAssets.malteBadCake);
		
		yield return new WaitForSeconds(shopAssets.malteBadCake.length);
		
		printText = string.Empty;
		
		GetComponent<AudioSource>().PlayOneShot(shopAssets.hakeThanks);
		state = "talk";
		
		// Yielding on the nested coroutine holds this one until LookAt has finished.
		yield return StartCoroutine(LookAt(SceneController.instance.player));
		cameraScript.SetTargetOffset(new Vector3(5,7,5));
		
		yield return new WaitForSeconds(2.5f);
		
		cameraScript.SetTargetOffset(new Vector3(0,7,5));
		
		// Subtracts the 2.5 s already waited so the camera moves when the thanks clip ends; a clip
		// shorter than 2.5 s makes this wait end at once.
		yield return new WaitForSeconds(shopAssets.hakeThanks.length-2.5f);
		
		cameraScript.SetTargetOffset(new Vector3(-9,7,5));
		state = "sit_talk1";
		
		mainChar.pauseTalking = false;
		
		yield return new WaitForSeconds(2.0f);
		
		// Volume drops 0.005 per frame, so from the 0.3 it was added at the loop runs 60 frames,
		// about one second at 60 fps.
		while(music.volume > 0) {
			music.volume = music.volume-0.005f;
			yield return 0;
		}
		
		// Not yielded, so this coroutine ends while the finish runs on its own on the same object.
		StartCoroutine(Chapter1EndFinish());

		yield break;
	}
	
	private IEnumerator Chapter1EndFinish() {
		music.volume = 0;
		// Yielding on the camera's coroutine waits for the fade to black before anything is
		// swapped out of view.
		yield return cameraScript.StartCoroutine("FadeOut");
		yield return new WaitForSeconds(0.5f);

		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
		if( qMark )
			SceneController.instance.ToggleRendererInHierarchy(qMark, true);

		// Hidden behind the black screen so the swap back to the scene NPC is not seen.
		SceneController.instance.ToggleRendererInHierarchy(gameObject, false);

		SceneController.instance.PlayerEnabled(true);

		Debug.Log(partyFloorInstance);
		StopCoroutine("Grooving");
		StopCoroutine("Rotate");
		
		
		Destroy(plagneta.gameObject);
		Destroy(gunnart.gameObject);
		Destroy(josanna.gameObject);
		Destroy(malte.gameObject);
		Destroy(ostrich.gameObject);
		Destroy(partyFloorInstance.gameObject);
		Destroy(radio.gameObject);
		
		// Fade in before moving again, decresing excessive movement.
		yield return cameraScript.StartCoroutine("FadeIn", 0f);
		
		// Normal HUD with level buttons
		SceneController.instance.HUDActive = true;

		// Destroying the object last also ends any coroutine still running on it, so every cleanup
		// step above must come before this.
		Destroy(gameObject);
		
		yield break;
	}

	private IEnumerator Chapter2Start() {
		cinematicCheck = StaticController.cinematicStage;
		
		// A stored earlier stage other than Start is restored; otherwise the enum advances by one
		// to the next stage.
		if( oldCinematicStage != CinematicStage.Start )
			StaticController.cinematicStage = oldCinematicStage;
		else
			StaticController.cinematicStage += 1;
		SaveProgress();
		
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerEnabled(false);
				
		AudioController.instance.PlaySong(partySong,0.05f);
		// Fade in moving, so the player doesnt see the cake being position relative to the screen
		cameraScript.StartCoroutine("FadeIn", 3.0f);

		SceneController.instance.CloseProgressionChart();
		
		// Set skins, remember this is meant to only occur once
		IndianalMaterials();
		
		// Receives the stage from before this change; the finish later calls it again with the new
		// stage.
		shopScript.DinoSettings(cinematicCheck);
		
		Transform headtip = transform.Find("Hake/pelvis/spine1/spine2/neck/head/headtip");
		GameObject tmpObject = (GameObject)(Instantiate(indianaHat, headtip.position, headtip.rotation));
		// Parenting to the head tip makes the hat follow the head's animation.
		tmpObject.transform.parent = headtip;
		
		Destroy(hakeBroom);
		
		GameObject balloon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(balloon);
		
		
		// Party Drapes
		for(int i = 0; i < partyDrapes.Length; i++){
			partyDrapesScript = partyDrapes[i].GetComponent("PartydrapesScript") as PartydrapesScript;
			partyDrapesScript.Deactivate();
		}
		
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
		if( qMark )
			SceneController.instance.ToggleRendererInHierarchy(qMark, false);
		
		// Found by scene name, so the cutscene relies on an object called cameraTargetDinoIntro2
		// being present.
		GameObject cameraTarget = GameObject.Find("cameraTargetDinoIntro2");
		
		state = "idle";
		cameraScript.SetCamera(CameraMode.Stationary, cameraTarget.transform);
		cameraScript.SetCameraStationaryPosition(cameraTarget.transform.position + new Vector3(0,12,20));
		// The camera pans in steps: centre for 6 s, 12 units left for 2 s, 12 units right for 5 s,
		// then it cuts to a view beside Hake.
		cameraScript.SetTargetOffset(new Vector3(0,0,-7));
		
		
		yield return new WaitForSeconds(6.0f);
		
		cameraScript.SetTargetOffset(new Vector3(-12,0,-7));
		
		yield return new WaitForSeconds(2.0f);
		
		cameraScript.SetTargetOffset(new Vector3(12,0,-7));
		
		yield return new WaitForSeconds(5.0f);
		
		cameraScript.SetCamera(CameraMode.Stationary, transform);
		cameraScript.SetCameraStationaryPosition(transform.position + new Vector3(6,5,0));
		cameraScript.SetTargetOffset(new Vector3(30,5,0));
		yield return new WaitForSeconds(1.0f);
		cameraScript.SetTargetOffset(new Vector3(0,0,0));
		
		yield return new WaitForSeconds(5.0f);
		
		// Hake turns to the camera before speaking, so the intro line is delivered to the viewer.
		yield return StartCoroutine(LookAt(cameraScript.transform));
		
		state = "talk";
		
		GetComponent<AudioSource>().PlayOneShot(shopAssets.hakeIntro);
		
		yield return new WaitForSeconds(shopAssets.hakeIntro.length);
		
		state = "idle";
		
		// Both sources fade 0.005 per frame, and the loop stops as soon as either one reaches
		// zero.
		while(GetComponent<AudioSource>().volume > 0 && AudioController.instance.GetComponent<AudioSource>().volume > 0) {
			GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume-0.005f;
			AudioController.instance.GetComponent<AudioSource>().volume = AudioController.instance.GetComponent<AudioSource>().volume-0.005f;
			yield return 0;
		}
		
		StartCoroutine(Chapter2StartFinish());
		
		yield break;
	}
	
	private IEnumerator Chapter2StartFinish() {
		// Both sources are stopped before their volumes are reset, so the reset cannot be heard.
		GetComponent<AudioSource>().Stop();
		AudioController.instance.GetComponent<AudioSource>().Stop();	
		// The music source gets 0.3 back for later songs; this source stays silent until the
		// fade-in is over.
		AudioController.instance.GetComponent<AudioSource>().volume = 0.3f;
		GetComponent<AudioSource>().volume = 0;
		yield return cameraScript.StartCoroutine("FadeOut");
		yield return new WaitForSeconds(0.5f);
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
		if( qMark )
			SceneController.instance.ToggleRendererInHierarchy(qMark, true);
		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);

		SceneController.instance.ToggleRendererInHierarchy(gameObject, false);
		
		SceneController.instance.PlayerEnabled(true);
		
		shopScript.DinoSettings(StaticController.cinematicStage);

		yield return cameraScript.StartCoroutine("FadeIn", 0f);
		
		GetComponent<AudioSource>().volume = 1;
		
		//Only do this transition if wanted
		if( StaticController.tutorialStage == TutorialStage.Inactive ) {
			StaticController.tutorialStage = TutorialStage.Interact;
			SceneController.instance.NextTutorialStage(StaticController.tutorialStage, true);
		}
		
		// Saved again because the tutorial stage may have just changed.
		SaveProgress();
		

		SceneController.instance.HUDActive = true;
		
		Destroy(gameObject);

		yield break;
	}
	
}
