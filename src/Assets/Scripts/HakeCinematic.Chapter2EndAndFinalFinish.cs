/*
 * Two ending coroutines for Hake's cinematic. Each silences it, fades out, hands the camera back
 * to the player, shows Hake's NPC and question mark again, hides this object and re-enables the
 * player. It then fades in, turns the HUD on and destroys this object. Chapter2EndFinish also
 * stops, resets and deactivates each party drape and destroys the five cinematic actors.
 * Chapter2FinalFinish resets the lighting to "Normal" instead.
 */
using UnityEngine;
using System.Collections;

public partial class HakeCinematic : MonoBehaviour {

	public IEnumerator Chapter2EndFinish() {
		GetComponent<AudioSource>().volume = 0f;
		yield return cameraScript.StartCoroutine ("FadeOut");
		yield return new WaitForSeconds(0.5f);

		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		// Everything from here to the fade-in happens while the screen is black.
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
        
        if (qMark)
        	SceneController.instance.ToggleRendererInHierarchy(qMark, true);
        // The cinematic's renderers are hidden so it is not seen during the fade-in before its
        // destruction at the end.
        SceneController.instance.ToggleRendererInHierarchy (gameObject, false);
        SceneController.instance.PlayerEnabled(true);
        
		foreach (GameObject curtain in partyDrapes) {
			
			partyDrapesScript = (PartydrapesScript) curtain.GetComponent ("PartydrapesScript") as PartydrapesScript;
			// The drape's Open coroutine is stopped before Reset, so it cannot move the drape
			// after the reset.
			partyDrapesScript.StopCoroutine ("Open");
			partyDrapesScript.Reset ();
			partyDrapesScript.Deactivate();
		}
        
        Destroy (plagneta.gameObject);
        Destroy (gunnart.gameObject);
        Destroy (josanna.gameObject);
        Destroy (malte.gameObject);
        Destroy (ostrich.gameObject);
        
        // FadeIn gets 0 as its argument.
        yield return cameraScript.StartCoroutine ("FadeIn", (float)0);

        SceneController.instance.HUDActive = true;
		Destroy (gameObject);
	}
	
	IEnumerator Chapter2FinalFinish() {
		GetComponent<AudioSource>().volume = 0f;
		yield return cameraScript.StartCoroutine ("FadeOut");
		yield return new WaitForSeconds(0.5f);

        StaticController.instance.SetLighting("Normal");
		
		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);

        if (qMark)
        	SceneController.instance.ToggleRendererInHierarchy(qMark, true);
        SceneController.instance.ToggleRendererInHierarchy (gameObject, false);
        SceneController.instance.PlayerEnabled(true);

        yield return cameraScript.StartCoroutine ("FadeIn", (float)0);

        SceneController.instance.HUDActive = true;
		Destroy (gameObject);
	}
}
