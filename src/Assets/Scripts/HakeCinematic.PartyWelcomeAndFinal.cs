/*
 * Two coroutines play the closing cutscenes of the Hake cinematic. Each one hides the HUD and
 * player and copies the current cinematic stage into cinematicCheck before overwriting it with
 * Chapter2End and saving. Each then dresses Hake with the hat and materials, removes his broom and
 * balloon, and passes the earlier stage to the shop controller. HakePartyWelcome spawns five
 * characters around Hake and runs a timed sequence of camera moves and voice clips. FinalCinematic
 * raises ghost hamsters from the hamster machine instead. Both then fade out this AudioSource and
 * start a separate finishing coroutine.
 */
using UnityEngine;
using System.Collections;

public partial class HakeCinematic : MonoBehaviour {

	/// <summary>
	/// Steps run across frames through yields. Each wait after a voice clip lasts exactly that
	/// clip's length, so the next line starts only when the previous one ends.
	/// </summary>
	IEnumerator HakePartyWelcome() {
		
		//Starting Cutscene and Going in Cutscene Mode
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerEnabled(false);
		
		//Getting CinematicCheck and Saving Progress
		cinematicCheck = StaticController.cinematicStage;
		StaticController.cinematicStage = CinematicStage.Chapter2End;
		// The save happens before the first yield, so Chapter2End is stored as soon as the
		// cutscene starts.
		SaveProgress ();
		
		//Fade In the Cinema 
		cameraScript.StartCoroutine("FadeIn", 3.0f);
		
        SceneController.instance.CloseProgressionChart();
		
		/* Dressing Hake Up */
		
		// Coloring up the Hake with Indiana Jones attributes
		this.IndianalMaterials ();
		
		// Put a hat on his head, childed to his head tip
		Transform headtip = transform.Find ("Hake/pelvis/spine1/spine2/neck/head/headtip");
		// The hat is created at the headtip's position and rotation and then parented to it, so it
		// follows the head's animation with no offset.
		GameObject indianaHat = (GameObject)Instantiate (this.indianaHat, headtip.position, headtip.rotation);
		indianaHat.transform.parent = headtip;
		
		/* Finding and destroying the brom */
		//Getting reference to the broom
		GameObject broom = GameObject.Find ("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
		//Destroying it :^)
		Destroy (broom);
		
		/* Finding and destroying the balloon */
		//Getting reference to the ballon
		GameObject ballon = GameObject.Find ("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		//Destroying it :^)
		Destroy (ballon);
		
		/* Setting the shop assets to the correct dino character*/
		GameObject shopController = GameObject.Find ("ShopGame Controller(Clone)");
		ShopGameController shopControllerScript = shopController.GetComponent("ShopGameController") as ShopGameController;
		shopControllerScript.DinoSettings(cinematicCheck);
        
        // Gather all the partydrape scripts
        partyDrapes = GameObject.FindGameObjectsWithTag("Partydrapes");

		// Activate the curtains
		foreach (GameObject curtain in partyDrapes) {
			
			// The shared partyDrapesScript field is overwritten on each pass and is left holding
			// the last curtain's script.
			partyDrapesScript = (PartydrapesScript) curtain.GetComponent ("PartydrapesScript") as PartydrapesScript;
			partyDrapesScript.Activate ();
		}
		
		/* Character instantiation and looping animations */
		plagneta = (Transform) Instantiate (talkingPlagneta, new Vector3(transform.position.x + 6, transform.position.y, transform.position.z + 7), Quaternion.Euler (0, 135, 0));
		AnimSingle plagnetaScript = (AnimSingle) plagneta.GetComponent ("AnimSingle") as AnimSingle;
		
		// Each character is placed at a fixed offset from Hake's own position with a fixed Y
		// rotation. For example, Malte goes to Hake plus (6, 0, 2), facing 315 degrees.
		malte = (Transform) Instantiate (dancingMalte, new Vector3(transform.position.x + 6, transform.position.y, transform.position.z + 2), Quaternion.Euler (0, 315, 0));
		AnimSingle malteScript = (AnimSingle) malte.GetComponent ("AnimSingle") as AnimSingle;
		
		josanna = (Transform) Instantiate (dancingJosanna, new Vector3(transform.position.x + 2, transform.position.y, transform.position.z + 8), Quaternion.Euler (0, 45, 0));
		AnimSingle josannaScript = (AnimSingle) josanna.GetComponent ("AnimSingle") as AnimSingle;
		
		gunnart = (Transform) Instantiate (talkingGunnart, new Vector3(transform.position.x + 3, transform.position.y, transform.position.z - 3), Quaternion.Euler (0, 315, 0));
		AnimSingle gunnartScript = (AnimSingle) gunnart.GetComponent ("AnimSingle") as AnimSingle;
		
		ostrich = (Transform) Instantiate (dancingOstrich, new Vector3(transform.position.x - 5, transform.position.y, transform.position.z + 10), Quaternion.Euler (0, 90, 0));
		AnimSingle ostrichScript = (AnimSingle) ostrich.GetComponent ("AnimSingle") as AnimSingle;
		
		//Hiding the Hake NPC model and qMark
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);

		// The question mark is optional, and Unity's object-to-bool test skips it when it is null
		// or destroyed.
		if(qMark)
			SceneController.instance.ToggleRendererInHierarchy(qMark, false);
			
		// state is switched to "talk" for the length of each Hake clip and back to "idle"
		// afterwards.
		state = "idle";
		
		// This 2.5 second wait covers most of the 3 second fade-in before anyone turns.
		yield return new WaitForSeconds (2.5f);

		//Turn Hake towards Camera
		StartCoroutine (LookAt(cameraScript.transform));

		//All these character facing Hake
		plagnetaScript.ChangeAnimation ("shopidle");
		// None of the LookAt coroutines is yielded, so all characters turn at the same time. They
		// run on this MonoBehaviour, not on the character.
		StartCoroutine(plagnetaScript.LookAt (assetsObject.transform));
		
		malteScript.ChangeAnimation ("shopidle");
		StartCoroutine(malteScript.LookAt (assetsObject.transform));
		
		josannaScript.ChangeAnimation ("shopidle");
		StartCoroutine(josannaScript.LookAt (assetsObject.transform));
			
		gunnartScript.ChangeAnimation ("shopidle");
		StartCoroutine(gunnartScript.LookAt (assetsObject.transform));
		
		// The ostrich keeps dancing and faces Hake, while the other four face assetsObject.
		ostrichScript.ChangeAnimation ("dancing");
		StartCoroutine(ostrichScript.LookAt (transform));
		
		GameObject podium = GameObject.Find ("dinosaurpodium");
		// The camera stays still and aims at the podium, placed 27 units along x and 10 units up
		// from it.
		cameraScript.SetCamera (CameraMode.Stationary, podium.transform);
		cameraScript.SetCameraStationaryPosition(podium.transform.position + new Vector3(27, 10, 0));
		
		//Wait
		yield return new WaitForSeconds (3.5f);
			
		/* Start of the conversation */
		cameraScript.SetCamera (CameraMode.Stationary, podium.transform);
		// The camera moves closer, to podium plus (20, 12, 3), for the start of the dialogue.
		cameraScript.SetCameraStationaryPosition(podium.transform.position + new Vector3(20, 12, 3));
		StartCoroutine (LookAt(cameraScript.transform));

		state = "talk";
		GetComponent<AudioSource>().PlayOneShot(shopAssets.hakeOutroStart);
		
		yield return new WaitForSeconds(shopAssets.hakeOutroStart.length);

		state = "idle";
		cameraScript.SetTargetOffset(new Vector3(-3, -2, 0));

		// Open the curtains
		foreach (GameObject curtain in partyDrapes) {
			
			partyDrapesScript = (PartydrapesScript) curtain.GetComponent ("PartydrapesScript") as PartydrapesScript;
			// Open is started by name on each drape's own MonoBehaviour, so all curtains open
			// together while this coroutine waits 5 seconds.
			partyDrapesScript.StartCoroutine ("Open");
		}

		yield return new WaitForSeconds (5f);

		//Plagneta walks up to Hake
		plagnetaScript.ChangeAnimation ("walk");
		// Yielding on StartCoroutine holds the sequence until Plagneta reaches the point 4 units
		// along +z from Hake.
		yield return StartCoroutine(plagnetaScript.MoveTo(transform.position + new Vector3(0, 0, 4), transform));

		//Plagneta talks
		StartCoroutine(plagnetaScript.LookAt (cameraScript.transform));
		plagnetaScript.ChangeAnimation ("shoptalk");
		StartCoroutine (LookAt(transform));
		GetComponent<AudioSource>().PlayOneShot(shopAssets.plagnetaOutroTalk);

		yield return new WaitForSeconds (shopAssets.plagnetaOutroTalk.length);

		//Malte cheers
		plagnetaScript.ChangeAnimation ("shopidle");
		// Shifting the camera target offset moves the framing toward Malte for his cheer.
		cameraScript.SetTargetOffset(new Vector3(3, 0, -5));
		malteScript.ChangeAnimation("shophappy");
		StartCoroutine (LookAt(malteScript.transform));
		GetComponent<AudioSource>().PlayOneShot(shopAssets.malteOutroCheer);
		
		yield return new WaitForSeconds (shopAssets.malteOutroCheer.length);

		//Gunnart cheers
		malteScript.ChangeAnimation("shopidle");
		gunnartScript.ChangeAnimation("shophappy");
		StartCoroutine (LookAt(gunnartScript.transform));
		GetComponent<AudioSource>().PlayOneShot(shopAssets.gunnartOutroCheer);
		
		yield return new WaitForSeconds (shopAssets.gunnartOutroCheer.length);
		
		//Hake thanks everyone
		gunnartScript.ChangeAnimation("shopidle");
		cameraScript.SetTargetOffset(new Vector3(-3, -2, 0));
		StartCoroutine (LookAt(cameraScript.transform));
		state = "talk";
		GetComponent<AudioSource>().PlayOneShot(shopAssets.hakeOutroThank);

		yield return new WaitForSeconds(shopAssets.hakeOutroThank.length);

		state = "idle";
		cameraScript.SetTargetOffset(new Vector3(-20, 3, -9));

		yield return new WaitForSeconds(5f);

		// Volume drops by 0.005 each frame, so from full volume 1.0 the fade takes 200 frames.
		// AudioSource clamps volume at 0, which ends the loop.
		while (GetComponent<AudioSource>().volume > 0) {
			GetComponent<AudioSource>().volume -= 0.005f;
			yield return null;
		}

		// This call is not yielded, so this coroutine ends while Chapter2EndFinish runs on its
		// own.
		StartCoroutine(Chapter2EndFinish());
	}

    /// <summary>
    /// Stage bookkeeping and dressing match HakePartyWelcome, but this version uses ghost lighting,
    /// a 5 second fade-in and the hamster machine scene.
    /// </summary>
    IEnumerator FinalCinematic() {

        // As in HakePartyWelcome, the old stage is captured before it is overwritten and saved.
        cinematicCheck = StaticController.cinematicStage;
        StaticController.cinematicStage = CinematicStage.Chapter2End;
        SaveProgress ();

        StaticController.instance.SetLighting("Ghost");

        SceneController.instance.HUDActive = false;
        SceneController.instance.PlayerEnabled(false);
        SceneController.instance.CloseProgressionChart();
        SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);

        if (qMark)
            SceneController.instance.ToggleRendererInHierarchy(qMark, false);

        cameraScript.StartCoroutine("FadeIn", 5.0f);
        SceneController.instance.CloseProgressionChart();

        // Coloring up the Hake with Indiana Jones attributes
        this.IndianalMaterials ();

        Transform headtip = transform.Find ("Hake/pelvis/spine1/spine2/neck/head/headtip");
        GameObject indianaHat = (GameObject)Instantiate (this.indianaHat, headtip.position, headtip.rotation);
        indianaHat.transform.parent = headtip;

        GameObject broom = GameObject.Find ("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
        Destroy (broom);

        GameObject ballon = GameObject.Find ("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
        Destroy (ballon);

        GameObject shopController = GameObject.Find ("ShopGame Controller(Clone)");
        ShopGameController shopControllerScript = shopController.GetComponent("ShopGameController") as ShopGameController;
        shopControllerScript.DinoSettings(cinematicCheck);

        GameObject hamsterMachine = GameObject.Find("Hamstermachine");
        Transform machineTransform = hamsterMachine.transform;

        cameraScript.SetCamera(CameraMode.Stationary, hamsterMachine.transform);
        cameraScript.SetCameraStationaryPosition(hamsterMachine.transform.position + new Vector3(0, 7, 6));
        cameraScript.SetTargetOffset(new Vector3(-15, 0, 0));

        yield return new WaitForSeconds(7.5f);

        cameraScript.SetTargetOffset(new Vector3(0, 0, 0));

        // The ghost is placed 0.2 units toward -z from the machine's position.
        GameObject machineGhost = (GameObject)Instantiate(ghost, hamsterMachine.transform.position - new Vector3(0, 0, 0.2f), Quaternion.identity);
        GhostHamster machineGhostScript = machineGhost.GetComponent("GhostHamster") as GhostHamster;

        // The scene waits for Rise to complete before looking for spawn points.
        yield return StartCoroutine(machineGhostScript.Rise());

        Transform child = null;
        Transform[] hamsterSpawns = new Transform[6];
        int counter = 0;

        for (int i = 0; i < machineTransform.childCount; i++) {
            child = (Transform)machineTransform.GetChild(i);
            if (child.name == "hamsterSpawn") {
                hamsterSpawns[counter] = child;
                counter++;
            }
        }

        // The camera target rises 2 units and moves 4 along z to frame the spawning ghosts.
        cameraScript.SetTargetOffset(new Vector3(0, 2, 4));

        for (int i = 0; i < 6; i++) {
            GameObject spawnedGhost = (GameObject)Instantiate(ghost, hamsterSpawns[i].position, Quaternion.identity);
            GhostHamster ghostScript = spawnedGhost.GetComponent("GhostHamster") as GhostHamster;
            // RiseFast is not yielded, so the ghosts rise at overlapping times. The random 0.2–0.5
            // second gaps make the six spawns take between 1.2 and 3.0 seconds.
            StartCoroutine(ghostScript.RiseFast());
            yield return new WaitForSeconds(Random.Range(0.2f, 0.5f));
        }

        // This is the same per-frame fade as the party scene, 200 frames from full volume.
        while (GetComponent<AudioSource>().volume > 0) {
            GetComponent<AudioSource>().volume -= 0.005f;
            yield return null;
        }

        // Chapter2FinalFinish is started without a yield, so this coroutine ends here.
        StartCoroutine(Chapter2FinalFinish());
    }
}
