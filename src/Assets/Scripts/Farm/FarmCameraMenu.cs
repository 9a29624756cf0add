/*
 * Runs the menu's iris blackout. Start records the start pose, then builds an iris parented to
 * this camera and a hidden full-screen black texture. FadeIn and FadeOut animate these the same
 * way as the game camera, coordinating through the public fading flag. SetPosition and
 * SetToStartPosition only record a target point, a rotation and Static mode.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FarmCameraMenu : MonoBehaviour
{
	// Only used for blackout FX in the menu
	public int fading = 0;
	
	private Vector3 startPos;
	/// <summary>
	/// Unlike the game camera, rotations here are Euler angles taken from localRotation, not look
	/// directions.
	/// </summary>
	private Vector3 startRot;
	
	private Transform blackHole;
	private Transform blackScreen;
	private Transform myTransform;
	
	private Vector3 targetPosition;
	private Vector3 targetRot;
	private Vector3 stationaryPosition;
	
	private CameraMode cMode;
	private Transform target;
	private Vector3 targetOffset;
	
	public Transform blackHolePrefab;
	public Transform blackScreenPrefab;
	
	public virtual void Start () 
	{
		myTransform = transform;
		startPos = myTransform.position;
		startRot = myTransform.localRotation.eulerAngles;
		
		cMode = CameraMode.Static;
		stationaryPosition = myTransform.position;
		
		// create iris hole
		blackHole = (Transform)Instantiate( blackHolePrefab, transform.position, transform.rotation * Quaternion.Euler(270, 0, 0));
		// Parented to this transform rather than to Camera.main.
		blackHole.parent = transform;
		blackHole.transform.Translate(0, -0.5f, 0);
		blackHole.GetComponent<Renderer>().enabled = false;
		
		// create fullscreen black
		blackScreen = (Transform)Instantiate( blackScreenPrefab, Vector3.zero, Quaternion.identity);
		blackScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0,0,0); // hide for now
	}
	
	public virtual void SetPosition(Vector3 pos, Vector3 rot)
	{
		stationaryPosition = pos;
		targetRot = rot;
		cMode = CameraMode.Static;
	}
	
	public virtual void SetToStartPosition()
	{
		stationaryPosition = startPos;
		targetRot = startRot;
		cMode = CameraMode.Static;
	}
	
	public virtual Vector3 GetRotation()
	{
		// Reads the current local rotation, not targetRot.
		return myTransform.localRotation.eulerAngles;
	}
	
	public virtual IEnumerator FadeIn(float delay)
	{
		// kill other coroutines
		if(fading != 0)
		{
			StopCoroutine("FadeIn");
			StopCoroutine("FadeOut");
		}
		
		fading = 1;
		
		// enable iris hole
		blackHole.GetComponent<Renderer>().enabled = true;
		
		if(delay > 0)
		{
			Debug.Log("BlackedOut!");
			// With a positive delay, the screen stays fully black for that long before the iris
			// opens.
			blackScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0,StaticController.ScreenWidth(),StaticController.ScreenHeight()); // show black instantly
			yield return new WaitForSeconds(delay);
		}
		
		// close hole
		blackScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0,0,0); // hide black
		blackHole.transform.localScale = new Vector3(0.15f, 0, 0.15f);
		
		float counter = 1.0f; // accelerate over time
		while(fading != 0)
		{
			// Same accelerating per-frame growth as the game camera: at 1024 pixels wide, the iris
			// opens from 0.15 to 8.
			float newScale = blackHole.transform.localScale.x + 0.04f * counter;
			blackHole.transform.localScale = new Vector3(newScale,0, newScale);
			
			if(blackHole.transform.localScale.x > 8.0f * (StaticController.ScreenWidth() / 1024.0f)) // fully open
			{
				break;
			}
			counter += 1 * Time.deltaTime;
			yield return null;
		}
		
		// disable iris hole
		blackHole.GetComponent<Renderer>().enabled = false;
		// Clearing fading also ends any other fade loop on this component at its next check.
		fading = 0;
	}
	
	public virtual IEnumerator FadeOut()
	{
		// kill other coroutines
		if(fading != 0)
		{
			StopCoroutine("FadeIn");
			StopCoroutine("FadeOut");
		}
		
		fading = -1;
		
		// enable iris hole
		blackHole.GetComponent<Renderer>().enabled = true;
		
		// open hole
		blackHole.transform.localScale = new Vector3(8.0f * (StaticController.ScreenWidth() / 1024.0f),0, 8.0f * (StaticController.ScreenWidth() / 1024.0f));
		
		float counter = 1.0f; // accelerate over time
		while(fading != 0)
		{
			float newScale = blackHole.transform.localScale.x - 0.04f * counter;
			blackHole.transform.localScale = new Vector3(newScale,0, newScale);
			
			if(blackHole.transform.localScale.x < 0.15f) // fully closed
			{
				// The black stays up after the iris closes, until FadeIn hides it.
				blackScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0,StaticController.ScreenWidth(), StaticController.ScreenHeight()); // show black instantly
				break;
			}
			counter += 1 * Time.deltaTime;
			yield return null;
		}
		
		// disable iris hole
		blackHole.GetComponent<Renderer>().enabled = false;
		fading = 0;
	}
	
	
	public virtual void Main()
	{
	}
}
