/*
 * Runs three scripted cutscenes for the Hake character, each as a coroutine pair: a main coroutine
 * that stages the scene and a Finish coroutine that restores play. Each main coroutine first
 * copies StaticController.cinematicStage into cinematicCheck, writes the new stage and saves, then
 * hides the regular hakeNPC and qMark and swaps in this animated copy with a hat. It then drives
 * the camera, voice clips and props through timed waits. Each main coroutine fades out this
 * object's audio and starts its Finish coroutine without waiting for it. The Finish coroutine
 * returns the camera to the player, shows the NPC again, hides this object, re-enables controls
 * and HUD, and destroys this object.
 */
using UnityEngine;
using System.Collections;

public partial class HakeCinematic : MonoBehaviour 
{
	public virtual IEnumerator Chapter2Start ()
	{
		// Save progress
		cinematicCheck = StaticController.cinematicStage;
		
		// A stored oldCinematicStage other than Start is put back; otherwise the stage moves to
		// the next enum value, so a stage n becomes n + 1.
		if(oldCinematicStage != CinematicStage.Start)
			StaticController.cinematicStage = oldCinematicStage;
		else
			StaticController.cinematicStage = StaticController.cinematicStage + 1;
		
		// The save runs before any staging, so the stored stage already holds the value just set.
		SaveProgress();
		
		// Disable HUD and controls
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerEnabled(false);
		
		// Change soundtrack
		AudioController.instance.PlaySong(partySong, 0.05f);
		
		// Adjust camera
		cameraScript.StartCoroutine("FadeIn", 3.0f);
		SceneController.instance.CloseProgressionChart();
		
		// Adjust the hat, broom, and "?" symbol
		IndianalMaterials();
		// The shop is given the stage from before this cutscene changed it; Chapter2StartFinish
		// later passes the new stage.
		shopScript.DinoSettings(cinematicCheck);
		
		// The hat is parented to the headtip bone so it follows the head animation.
		Transform headAttach = transform.Find("Hake/pelvis/spine1/spine2/neck/head/headtip");
		GameObject myHat = (GameObject)Instantiate(indianaHat, headAttach.position, headAttach.rotation);
		myHat.transform.parent = headAttach;
		Destroy(hakeBroom);
		
		// This absolute path matches only when this object's root is named "HakeCinematic(Clone)".
		GameObject ballon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(ballon);
		
		// Deactivate party drapes
		foreach(GameObject drapeObject in partyDrapes)
		{
			// partyDrapesScript is a shared field reused as loop scratch; here partyDrapes must
			// already be filled, whereas Chapter2End fills it itself by tag.
			partyDrapesScript = drapeObject.GetComponent("PartydrapesScript") as PartydrapesScript;
			partyDrapesScript.Deactivate();
		}
		
		// Toggle off renderers in hierarchy for dino
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
		
		// Question mark
		if(qMark)
		{
			SceneController.instance.ToggleRendererInHierarchy(qMark, false);
		}
		
		// Tracking vars
		GameObject dinoTarget2 = GameObject.Find("cameraTargetDinoIntro2");
		// The state string is set to "talk" only while a voice clip plays and back to "idle"
		// afterwards.
		state = "idle";
		
		// The camera holds a fixed spot 12 up and 20 back from the intro target, then pans by
		// offset: centre for 6 s, 12 left for 2 s, 12 right for 5 s.
		cameraScript.SetCamera(CameraMode.Stationary, dinoTarget2.transform);
		cameraScript.SetCameraStationaryPosition(dinoTarget2.transform.position + new Vector3(0, 12, 20));
		cameraScript.SetTargetOffset(new Vector3(0, 0, -7));
		yield return new WaitForSeconds(6.0f);
		
		cameraScript.SetTargetOffset(new Vector3(-12, 0, -7));
		yield return new WaitForSeconds(2.0f);
		
		cameraScript.SetTargetOffset(new Vector3(12, 0, -7));
		yield return new WaitForSeconds(5.0f);
		
		// The second shot frames this object for 1 s at offset 30, then 5 s centred, so about 19 s
		// pass before Hake turns.
		cameraScript.SetCamera(CameraMode.Stationary, transform);
		cameraScript.SetCameraStationaryPosition(transform.position + new Vector3(6, 5, 0));
		
		cameraScript.SetTargetOffset(new Vector3(30, 5, 0));
		yield return new WaitForSeconds(1.0f);
		cameraScript.SetTargetOffset(new Vector3(0, 0, 0));
		yield return new WaitForSeconds(5.0f);
		
		// The turn is awaited so the voice line starts only once Hake faces the camera.
		yield return StartCoroutine(LookAt(cameraScript.transform));
		
		state = "talk";
		GetComponent<AudioSource>().PlayOneShot(shopAssets.hakeIntro);
		// Waiting the clip's length returns the state to "idle" exactly when the line ends.
		yield return new WaitForSeconds(shopAssets.hakeIntro.length);
		state = "idle";
		
		// Both sources drop 0.005 per frame, and the loop ends as soon as either reaches zero; a
		// source starting at 1.0 takes 200 frames. Chapter2StartFinish then stops both sources
		// outright.
		while(GetComponent<AudioSource>().volume > 0 && AudioController.instance.GetComponent<AudioSource>().volume > 0)
		{
			GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume - 0.005f;
			AudioController.instance.GetComponent<AudioSource>().volume = AudioController.instance.GetComponent<AudioSource>().volume - 0.005f;
			yield return null;
		}
		
		// Not yielded; this coroutine ends here and the finish runs as its own coroutine on this
		// object.
		StartCoroutine(Chapter2StartFinish());
	}
	
	public virtual IEnumerator Chapter2StartFinish ()
	{
		GetComponent<AudioSource>().Stop();
		AudioController.instance.GetComponent<AudioSource>().Stop();
		
		// The music source is reset to 0.3 after the fade drained it, so later songs play at that
		// level.
		AudioController.instance.GetComponent<AudioSource>().volume = 0.3f;
		
		GetComponent<AudioSource>().volume = 0.0f;
		
		// Put back to normal
		yield return cameraScript.StartCoroutine("FadeOut");
		yield return new WaitForSeconds(0.5f);
		
		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		
		// Toggle renderers in hierarchy for NPC
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
		
		// Question mark
		if(qMark)
		{
			SceneController.instance.ToggleRendererInHierarchy(qMark, true);
		}
		
		// Toggle renderers in hierarchy for this cutscene
		SceneController.instance.ToggleRendererInHierarchy(gameObject, false);

		// Enable player controls
		SceneController.instance.PlayerEnabled(true);
		// Now passes the stage written at the start of the cutscene.
		shopScript.DinoSettings(StaticController.cinematicStage);
		
		yield return cameraScript.StartCoroutine("FadeIn", 0.0f);
		
		// The volume is restored only after the fade-in, so this object's source is silent until
		// then.
		GetComponent<AudioSource>().volume = 1.0f;
		
		// Activate Tutorial
			if(StaticController.tutorialStage == TutorialStage.Inactive)
			{
				// The tutorial is started only if it was never begun; any later tutorial stage is
				// left alone.
				StaticController.tutorialStage = TutorialStage.Interact;
				SceneController.instance.NextTutorialStage(StaticController.tutorialStage, true);
			}
		
		// Re-enable HUD
		SaveProgress();
		SceneController.instance.HUDActive = true;
		Destroy(gameObject);
	}
	
	public virtual IEnumerator Chapter2End ()
	{
		// Disable HUD and controls
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerEnabled(false);
		
		// Save progress
		cinematicCheck = StaticController.cinematicStage;
		// The stage is set to a fixed value rather than advanced, unlike in Chapter2Start.
		StaticController.cinematicStage = CinematicStage.Chapter2End;
		SaveProgress();
		
		// Adjust camera
		cameraScript.StartCoroutine("FadeIn", 3.0f);
		SceneController.instance.CloseProgressionChart();
		
		// Adjust the hat, broom, and "?" symbol
		IndianalMaterials();
		
		Transform headAttach = transform.Find("Hake/pelvis/spine1/spine2/neck/head/headtip");
		GameObject myHat = (GameObject)Instantiate(indianaHat, headAttach.position, headAttach.rotation);
		myHat.transform.parent = headAttach;
		
		// The broom is found by absolute path here, whereas Chapter2Start destroys the hakeBroom
		// reference.
		GameObject broom = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
		Destroy(broom);
		
		GameObject ballon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(ballon);
		
		GameObject shopGame = GameObject.Find("ShopGame Controller(Clone)");
		// This local variable shadows the shopScript field and is looked up by the controller's
		// clone name.
		ShopGameController shopScript = shopGame.GetComponent("ShopGameController") as ShopGameController;
		shopScript.DinoSettings(cinematicCheck);
		
		// The tagged drapes are stored in the field so Chapter2EndFinish can stop and reset the
		// same objects.
		partyDrapes = GameObject.FindGameObjectsWithTag("Partydrapes");
		foreach(GameObject drapeObject in partyDrapes)
		{
			partyDrapesScript = drapeObject.GetComponent("PartydrapesScript") as PartydrapesScript;
			partyDrapesScript.Activate();
		}
		
		// Spawn props
		plagneta = (Transform)Instantiate(talkingPlagneta,
										new Vector3(transform.position.x + 6, transform.position.y,
													transform.position.z + 7),
										Quaternion.Euler(0, 135, 0)
										);
		// Each prop stands at a fixed offset from this object on the same height, turned about the
		// y axis; plagneta, for example, goes 6 along x and 7 along z, facing 135 degrees. The
		// transforms are kept in fields so Chapter2EndFinish can destroy them.
		AnimSingle plagnetaScript = plagneta.GetComponent("AnimSingle") as AnimSingle;
		
		malte = (Transform)Instantiate(dancingMalte,
										new Vector3(transform.position.x + 6, transform.position.y,
													transform.position.z + 2),
										Quaternion.Euler(0, 315, 0)
										);
		AnimSingle malteScript = malte.GetComponent("AnimSingle") as AnimSingle;
		
		josanna = (Transform)Instantiate(dancingJosanna,
										new Vector3(transform.position.x + 2, transform.position.y,
													transform.position.z + 8),
										Quaternion.Euler(0, 45, 0)
										);
		AnimSingle josannaScript = josanna.GetComponent("AnimSingle") as AnimSingle;
		
		gunnart = (Transform)Instantiate(talkingGunnart,
										new Vector3(transform.position.x + 3, transform.position.y,
													transform.position.z - 3),
										Quaternion.Euler(0, 315, 0)
										);
		AnimSingle gunnartScript = gunnart.GetComponent("AnimSingle") as AnimSingle;
		
		ostrich = (Transform)Instantiate(dancingOstrich,
										new Vector3(transform.position.x - 5, transform.position.y,
													transform.position.z + 10),
										Quaternion.Euler(0, 90, 0)
										);
		AnimSingle ostrichScript = ostrich.GetComponent("AnimSingle") as AnimSingle;
		
		// Toggle renderers in hierarchy for dino
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
		
		// Question mark
		if(qMark)
		{
			SceneController.instance.ToggleRendererInHierarchy(qMark, false);
		}
		
		// Start
		state = "idle";
		yield return new WaitForSeconds(2.5f);
		
		// Not yielded, so Hake turns while the props below are set up.
		StartCoroutine(LookAt(cameraScript.transform));
		
			// The four shop characters face assetsObject while the ostrich dances facing Hake.
			plagnetaScript.ChangeAnimation("shopidle");
			StartCoroutine(plagnetaScript.LookAt(assetsObject.transform));
		
			malteScript.ChangeAnimation("shopidle");
			StartCoroutine(malteScript.LookAt(assetsObject.transform));
		
			josannaScript.ChangeAnimation("shopidle");
			StartCoroutine(josannaScript.LookAt(assetsObject.transform));
		
			gunnartScript.ChangeAnimation("shopidle");
			StartCoroutine(gunnartScript.LookAt(assetsObject.transform));
		
			ostrichScript.ChangeAnimation("dancing");
			StartCoroutine(ostrichScript.LookAt(transform));
		
		GameObject dinoTarget3 = GameObject.Find("dinosaurpodium");
		
		cameraScript.SetCamera(CameraMode.Stationary, dinoTarget3.transform);
		cameraScript.SetCameraStationaryPosition(dinoTarget3.transform.position + new Vector3(27, 10, 0));
		
		// The podium is shown from 27 along x for 3.5 s, then from a closer spot at (20, 12, 3).
		yield return new WaitForSeconds(3.5f);
		
		cameraScript.SetCamera(CameraMode.Stationary, dinoTarget3.transform);
		cameraScript.SetCameraStationaryPosition(dinoTarget3.transform.position + new Vector3(20, 12, 3));
		
		StartCoroutine(LookAt(cameraScript.transform));
		
		state = "talk";
		GetComponent<AudioSource>().PlayOneShot(shopAssets.hakeOutroStart);
		yield return new WaitForSeconds(shopAssets.hakeOutroStart.length);
		state = "idle";
		
		cameraScript.SetTargetOffset(new Vector3(-3, -2, 0));
		
		// Open party drapes
		foreach(GameObject drapeObject in partyDrapes)
		{
			partyDrapesScript = drapeObject.GetComponent("PartydrapesScript") as PartydrapesScript;
			// Started by name so that Chapter2EndFinish can stop it by name with
			// StopCoroutine("Open").
			partyDrapesScript.StartCoroutine("Open");
		}
		
		// The five-second wait lets the drapes open before Plagneta moves.
		yield return new WaitForSeconds(5.0f);
		
		plagnetaScript.ChangeAnimation("walk");
		// The walk is awaited so Plagneta reaches the spot 4 along z from Hake before talking.
		yield return StartCoroutine(plagnetaScript.MoveTo(transform.position + new Vector3(0, 0, 4), transform));
		StartCoroutine(plagnetaScript.LookAt(cameraScript.transform));
		
		plagnetaScript.ChangeAnimation("shoptalk");
		StartCoroutine(LookAt(transform));
		GetComponent<AudioSource>().PlayOneShot(shopAssets.plagnetaOutroTalk);
		// Each reaction clip is awaited by its length, so Plagneta, Malte, Gunnart and then Hake
		// speak strictly one after another.
		yield return new WaitForSeconds(shopAssets.plagnetaOutroTalk.length);
		plagnetaScript.ChangeAnimation("shopidle");
		
		cameraScript.SetTargetOffset(new Vector3(3, 0, -5));
		
		malteScript.ChangeAnimation("shophappy");
		StartCoroutine(LookAt(malteScript.transform));
		GetComponent<AudioSource>().PlayOneShot(shopAssets.malteOutroCheer);
		yield return new WaitForSeconds(shopAssets.malteOutroCheer.length);
		malteScript.ChangeAnimation("shopidle");
		
		gunnartScript.ChangeAnimation("shophappy");
		StartCoroutine(LookAt(gunnartScript.transform));
		GetComponent<AudioSource>().PlayOneShot(shopAssets.gunnartOutroCheer);
		yield return new WaitForSeconds(shopAssets.gunnartOutroCheer.length);
		gunnartScript.ChangeAnimation("shopidle");
		
		cameraScript.SetTargetOffset(new Vector3(-3, -2, 0));
		StartCoroutine(LookAt(cameraScript.transform));
		state = "talk";
		GetComponent<AudioSource>().PlayOneShot(shopAssets.hakeOutroThank);
		yield return new WaitForSeconds(shopAssets.hakeOutroThank.length);
		state = "idle";
		
		cameraScript.SetTargetOffset(new Vector3(-20, 3, -9));
		yield return new WaitForSeconds(5.0f);
		
		// Only this object's source is faded here, so the party music keeps its volume.
		while(GetComponent<AudioSource>().volume > 0)
		{
			GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume - 0.005f;
			yield return null;
		}
		
		StartCoroutine(Chapter2EndFinish());
	}
	
	public virtual IEnumerator Chapter2EndFinish ()
	{
		// Forced to zero because the fade loop can stop a little below zero.
		GetComponent<AudioSource>().volume = 0.0f;
		
		// Put back to normal
		yield return cameraScript.StartCoroutine("FadeOut");
		yield return new WaitForSeconds(0.5f);
		
		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		
		// Toggle renderers in hierarchy for NPC
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
		
		// Question mark
		if(qMark)
		{
			SceneController.instance.ToggleRendererInHierarchy(qMark, true);
		}
		
		// Toggle renderers in hierarchy for this cutscene
		SceneController.instance.ToggleRendererInHierarchy(gameObject, false);
		
		// Enable player controls
		SceneController.instance.PlayerEnabled(true);
		
		foreach(GameObject drapeObject in partyDrapes)
		{
			partyDrapesScript = drapeObject.GetComponent("PartydrapesScript") as PartydrapesScript;
			// Open is stopped before Reset so a drape still opening cannot move again after being
			// reset.
			partyDrapesScript.StopCoroutine("Open");
			partyDrapesScript.Reset();
			partyDrapesScript.Deactivate();
		}
		
		// Removes the five props spawned in Chapter2End through the transforms it stored.
		Destroy(plagneta.gameObject);
		Destroy(gunnart.gameObject);
		Destroy(josanna.gameObject);
		Destroy(malte.gameObject);
		Destroy(ostrich.gameObject);
		
		yield return cameraScript.StartCoroutine("FadeIn", 0.0f);
		
		// Re-enable HUD
		SceneController.instance.HUDActive = true;
		Destroy(gameObject);
	}
	
	public virtual IEnumerator Chapter2Final ()
	{
		// Save progress
		cinematicCheck = StaticController.cinematicStage;
		StaticController.cinematicStage = CinematicStage.Chapter2Final;
		SaveProgress();
		
		// Lighting
		StaticController.instance.SetLighting("Ghost");
		
		// Disable HUD and controls
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerEnabled(false);
		SceneController.instance.CloseProgressionChart();
		
		// Toggle renderers in hierarchy for dino
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
		
		// Question mark
		if(qMark)
		{
			SceneController.instance.ToggleRendererInHierarchy(qMark, false);
		}
		
		// Adjust camera
		cameraScript.StartCoroutine("FadeIn", 5.0f);
		SceneController.instance.CloseProgressionChart();
		
		// Adjust the hat, broom, and "?" symbol
		IndianalMaterials();
		
		Transform headAttach = transform.Find("Hake/pelvis/spine1/spine2/neck/head/headtip");
		GameObject myHat = (GameObject)Instantiate(indianaHat, headAttach.position, headAttach.rotation);
		myHat.transform.parent = headAttach;
		
		GameObject broom = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
		Destroy(broom);
		
		GameObject ballon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(ballon);
		
		GameObject shopGame = GameObject.Find("ShopGame Controller(Clone)");
		ShopGameController shopScript = shopGame.GetComponent("ShopGameController") as ShopGameController;
		shopScript.DinoSettings(cinematicCheck);
		
		// Hamster Machine stuff
		GameObject hamsterMachine = GameObject.Find("Hamstermachine");
		// The transform is cached for the child scan below.
		Transform hamsterMachineTransform = hamsterMachine.transform;
		HamsterMachine hamsterMachineScript = hamsterMachine.GetComponent("HamsterMachine") as HamsterMachine;
		
		cameraScript.SetCamera(CameraMode.Stationary, hamsterMachine.transform);
		cameraScript.SetCameraStationaryPosition(hamsterMachine.transform.position + new Vector3(0, 7, 6));
		
		// The camera holds 15 to the side of the machine for 7.5 s before centring on it.
		cameraScript.SetTargetOffset(new Vector3(-15, 0, 0));
		yield return new WaitForSeconds(7.5f);
		cameraScript.SetTargetOffset(new Vector3(0, 0, 0));
		
		// The first ghost starts 0.2 in front of the machine along z, and its rise is awaited
		// before the others appear.
		GameObject myGhost = (GameObject)Instantiate(ghost, hamsterMachine.transform.position - new Vector3(0, 0, 0.2f), Quaternion.identity);
		GhostHamster ghostScript = myGhost.GetComponent("GhostHamster") as GhostHamster;
		yield return StartCoroutine(ghostScript.Rise());
		
		
		
		Transform typedChild = null;
		// Children named exactly "hamsterSpawn" are stored in child order, with i counting
		// matches; the array holds six, and the spawn loop reads all six slots.
		Transform[] hamsterSpawns = new Transform[6];
		int i = 0;
       	int numChildren = hamsterMachineTransform.childCount;
		
       	for(int ii = 0; ii < numChildren; ii++)
       	{
			typedChild = hamsterMachineTransform.GetChild(ii) as Transform;
			if(typedChild.name == "hamsterSpawn") 
			{
				hamsterSpawns[i] = typedChild;
				i++;
			}
		}
		
		// Spawn ghost hamsters
		cameraScript.SetTargetOffset(new Vector3(0, 2, 4));
		// Each ghost's fast rise is not awaited, so they overlap; the random gaps of 0.2 to 0.5 s
		// add up to 1.2 to 3.0 s for six ghosts.
		for(int spawnI = 0; spawnI < 6; spawnI++)
		{
			myGhost = (GameObject)Instantiate(ghost, hamsterSpawns[spawnI].position, Quaternion.identity);
			ghostScript = myGhost.GetComponent("GhostHamster") as GhostHamster;
			StartCoroutine(ghostScript.RiseFast());
			
			yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
		}
		
		while(GetComponent<AudioSource>().volume > 0)
		{
			GetComponent<AudioSource>().volume = GetComponent<AudioSource>().volume - 0.005f;
			yield return null;
		}
		
		StartCoroutine(Chapter2FinalFinish());
	}
	
	public virtual IEnumerator Chapter2FinalFinish ()
	{
		GetComponent<AudioSource>().volume = 0.0f;
		
		
		// Put back to normal
		yield return cameraScript.StartCoroutine("FadeOut");
		yield return new WaitForSeconds(0.5f);
		
		// The lighting is reset after the fade-out finishes and before the fade-in below.
		StaticController.instance.SetLighting("Normal");
		
		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		
		// Toggle renderers in hierarchy for NPC
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
		
		// Question mark
		if(qMark)
		{
			SceneController.instance.ToggleRendererInHierarchy(qMark, true);
		}
		
		// Toggle renderers in hierarchy for this cutscene
		SceneController.instance.ToggleRendererInHierarchy(gameObject, false);

		// Enable player controls
		SceneController.instance.PlayerEnabled(true);
		
		yield return cameraScript.StartCoroutine("FadeIn", 0.0f);
		
		// Re-enable HUD
		SceneController.instance.HUDActive = true;
		// The ghost hamsters spawned in Chapter2Final have no reference kept here and are not
		// destroyed by this coroutine.
		Destroy(gameObject);
	}
}
