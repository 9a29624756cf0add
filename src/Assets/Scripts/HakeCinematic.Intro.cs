/*
 * Plays the shop intro cinematic: it advances or restores the cinematic stage and saves, then
 * turns off the HUD and player control and hides the NPC props. The camera moves through a timed
 * series of offsets while the state string and two voice clips drive the character, and the music
 * fades out. IntroCinematicFinish fades the screen, hands the camera back to the player, shows the
 * props again, starts the tutorial if it has not begun, and destroys this cinematic object.
 */
using UnityEngine;
using System.Collections;

public partial class HakeCinematic : MonoBehaviour{
	
	IEnumerator IntroCinematic(){
		cinematicCheck=StaticController.cinematicStage;
		// A stage other than Start in oldCinematicStage is put back; otherwise the stage moves up
		// by one, and either way it is saved before anything plays.
		if(oldCinematicStage!=CinematicStage.Start)StaticController.cinematicStage=oldCinematicStage;
		else StaticController.cinematicStage=StaticController.cinematicStage+1;
		SaveProgress();
		SceneController.instance.HUDActive=false;
	 	SceneController.instance.PlayerEnabled(false);
		cameraScript.StartCoroutine("FadeIn",3f);
		AudioController.instance.PlaySong(partySong,0.05f);
		SceneController.instance.CloseProgressionChart();
		
		printText=textManager.GetText("CINEMATIC_STORE_START");
		
		// The balloon is found by its full hierarchy path under the cloned cinematic object and
		// removed.
		GameObject ballon=GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(ballon);
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC,false);
		SceneController.instance.ToggleRendererInHierarchy(broom,false);
		if(qMark)SceneController.instance.ToggleRendererInHierarchy(qMark,false);
		
		//Rotate Camera around Store
		GameObject boogieStand=GameObject.Find("BaseShelf");
		cameraScript.SetCamera(CameraMode.Stationary,transform);
		cameraScript.SetCameraStationaryPosition(transform.position+new Vector3(5,7,5));
		cameraScript.SetTargetOffset(new Vector3(2,0,-2));
		state="swoop";
		yield return new WaitForSeconds(2.5f);
		
		//Play a little introduction song
		GetComponent<AudioSource>().clip=shopAssets.soundStoryIntroa;
		GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(0.5f);
		printText=string.Empty;
		
		//Focus on Hake
		yield return StartCoroutine(LookAt(cameraScript.transform));
		yield return new WaitForSeconds(1.5f);
		yield return StartCoroutine(LookAt(boogieStand.transform));
		//Walk to boogie stand
		cameraScript.SetTargetOffset(new Vector3(-5,-1,0));
		state="broomwalk";
		yield return new WaitForSeconds(6f);
		
		//Hake's introductions
		cameraScript.SetTargetOffset(new Vector3(-5,-2,2));
		state="swoop";
		yield return StartCoroutine(LookAt(cameraScript.transform));
		yield return new WaitForSeconds(0.5f);
		
		
		state="swoop";
		cameraScript.SetTargetOffset(new Vector3(-14,-2,9.5f));
		yield return new WaitForSeconds(5);
		yield return new WaitForSeconds(1.5f);
		
		while(GetComponent<AudioSource>().isPlaying)yield return 0;
		yield return StartCoroutine(LookAt(cameraScript.transform));
		
		
		state="broomtalk";
		GetComponent<AudioSource>().clip=shopAssets.soundStoryIntrob;
		GetComponent<AudioSource>().Play();
		while(GetComponent<AudioSource>().isPlaying)yield return 0;
		// Lowers the music volume by 0.005 per frame; from 0.3 that takes 60 frames.
		while(AudioController.instance.GetComponent<AudioSource>().volume>0){
			AudioController.instance.GetComponent<AudioSource>().volume-=0.005f;
			yield return 0;
		}
		// Started without waiting, so this coroutine ends while the finish sequence runs.
		StartCoroutine(IntroCinematicFinish());
	}

	IEnumerator IntroCinematicFinish(){
		AudioController.instance.GetComponent<AudioSource>().volume=0;
		GetComponent<AudioSource>().Stop();
		AudioController.instance.GetComponent<AudioSource>().Stop();
		yield return cameraScript.StartCoroutine("FadeOut");
		yield return new WaitForSeconds(0.5f);
		Debug.Log("ending cinematic");
		
		
		cameraScript.SetCamera(CameraMode.Standard,SceneController.instance.player);
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC,true);
		SceneController.instance.ToggleRendererInHierarchy(broom,true);
		if(qMark)SceneController.instance.ToggleRendererInHierarchy(qMark,true);
		
		// Hides this cinematic object before it is destroyed at the end.
		SceneController.instance.ToggleRendererInHierarchy(gameObject,false);
		
		SceneController.instance.PlayerEnabled(true);
		yield return cameraScript.StartCoroutine("FadeIn",0f);
		// Restores the music volume after it was forced to zero above.
		AudioController.instance.GetComponent<AudioSource>().volume=0.3f;
		
		if(StaticController.tutorialStage== TutorialStage.Inactive){
			StaticController.tutorialStage= TutorialStage.Interact;
			SceneController.instance.NextTutorialStage(StaticController.tutorialStage,true);
			
		}
		
		SceneController.instance.HUDActive=true;
		Destroy(gameObject);
	}
}
