/*
 * Moves the farm camera in one of three modes, applied each LateUpdate. Static eases toward a
 * fixed point, Stationary eases toward a recorded target position plus an offset while looking
 * just above it, and Pan moves at a set speed. Every setter clears inPosition, which turns true
 * once the camera is close enough. It also owns an iris-wipe blackout built in Start from two
 * prefabs, which FadeIn and FadeOut run as coroutines that share the public fading flag. Clock
 * counters, a watch wobble animation and a half-screen viewport switch are also driven from here.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FarmCamera : MonoBehaviour
{
	private Vector3 startPos;
	private Quaternion startRot;
	
	private Transform myTransform;
	
	// Game mode vars
	private CameraMode cMode;
	private Transform target;
	private Vector3 targetOffset;
	private Vector3 stationaryPosition;
	private Vector3 overviewPosition;
	private Vector3 panPosition;
	private float panSpeed;
	/// <summary>
	/// Used as a forward direction for Quaternion.LookRotation, not as Euler angles.
	/// </summary>
	private Vector3 targetRot;
	private Vector3 targetPosition;
	private bool inPosition;
	
	// Game clock vars
	private Transform gameWatch;
	private Transform gameWatchHour;
	private Transform gameWatchMinute;
	
	private float gameTime;
	private int passedMinutes;
	private int passedDigitalMinutes;
	private bool watchWobble;
	private bool clockActive;
	private float clockSpeed = 0.5f;
	private float clockHold;
	
	private FarmGameController farmController;
	
	// Overwiev vars
	private Vector3 overviewRotation;
	
	// Blackout vars
	public int fading = 0;
	/// <summary>
	/// The iris mesh is scaled on x and z to open or close the view. blackScreen is a GUITexture
	/// whose pixelInset is zero when hidden and full screen when shown. fading is 0 when idle, 1
	/// during FadeIn and -1 during FadeOut.
	/// </summary>
	private Transform blackHole;
	private Transform blackScreen;
	public Transform blackHolePrefab;
	public Transform blackScreenPrefab;
	
	public GameObject watchPlane;
	
	public virtual void Start () 
	{
		// create iris hole
		blackHole = (Transform)Instantiate( blackHolePrefab, transform.position, transform.rotation * Quaternion.Euler(270, 0, 0));
		// Parented to Camera.main rather than to this transform, so it follows whichever camera is
		// tagged main.
		blackHole.parent = Camera.main.transform;
		blackHole.transform.Translate(0, -0.5f, 0);
		blackHole.GetComponent<Renderer>().enabled = false;
		
		// create fullscreen black
		blackScreen = (Transform)Instantiate( blackScreenPrefab, Vector3.zero, Quaternion.identity);
		blackScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0,0,0); // hide for now
		
		myTransform = transform;
		startPos = myTransform.position;
		startRot = myTransform.rotation;
		cMode = CameraMode.Static;
		
		// A direction, not a point: it runs from the starting camera position toward (30.5, 0,
		// 30), and is later fed to LookRotation.
		overviewRotation = new Vector3(30.5f, 0, 30.0f) - myTransform.position;
		overviewPosition = new Vector3(30.5f, 23.0f, 18.0f);
		SetPosition(overviewPosition, overviewRotation);
		
		gameTime = 0;
		passedMinutes = 0;
		passedDigitalMinutes = 0;
		
		GameObject fC = GameObject.Find("FarmGameController");
		// GameObject.Find returns null if no object has this name, and this line would then throw.
		farmController = fC.GetComponent("FarmGameController") as FarmGameController;
	}
	
	public virtual Vector3 GetPosition()
	{
		return myTransform.position;
	}
	
	public virtual Vector3 GetStartPosition()
	{
		return startPos;
	}
	
	public virtual Vector3 GetOverviewPosition()
	{
		return overviewPosition;
	}
	
	public virtual Vector3 GetRotation()
	{
		return targetRot;
	}
	
	public virtual void SetPosition(Vector3 pos, Vector3 rot)
	{
		stationaryPosition = pos;
		targetRot = rot;
		cMode = CameraMode.Static;
		inPosition = false;
	}
	
	/// <summary>
	/// spd is in world units per second, since LateUpdate passes Time.deltaTime * spd to
	/// MoveTowards.
	/// </summary>
	public virtual void SetPanPosition(Vector3 pos, Vector3 rot, float spd)
	{
		panPosition = pos;
		targetRot = rot;
		panSpeed = spd;
		cMode = CameraMode.Pan;
		inPosition = false;
	}
	
	public virtual Vector3 GetOverviewRotation()
	{
		return overviewRotation;
	}
	
	public virtual void SetTargetPosition(Transform tar, Vector3 offset)
	{
		// Copies the target's position once, so the camera does not follow tar if it moves later.
		targetPosition = tar.position;
		stationaryPosition = targetPosition;
		targetOffset = offset;
		cMode = CameraMode.Stationary;
		inPosition = false;
	}
	
	public virtual void LateUpdate()
	{
		Quaternion targetRotation = default(Quaternion);
		Quaternion targetRotation2 = default(Quaternion);
		
		switch (cMode)
		{
			case CameraMode.Static:
				if(Vector3.Distance(myTransform.position, stationaryPosition) > 0.05f)
				{
					// Slerp on positions interpolates angle and length about the world origin, so
					// the path curves. A factor of deltaTime * 5 closes about 8% of the gap per
					// frame at 60 fps.
					myTransform.position = Vector3.Slerp(myTransform.position, stationaryPosition, Time.deltaTime * 5.0f);
				}
				else
				{
					inPosition = true;	
				}
				targetRotation2 = Quaternion.LookRotation(targetRot);
				myTransform.rotation = targetRotation2;
				
				break;
				
			case CameraMode.Stationary:
				
				targetRotation = Quaternion.LookRotation(targetPosition);
				
				if(Vector3.Distance(myTransform.position, stationaryPosition + targetOffset) > 0.05f)
				{
					myTransform.position = Vector3.Slerp(myTransform.position, stationaryPosition + targetOffset, Time.deltaTime * 5f);
				}
				else
				{
					inPosition = true;	
				}
				// Looks at a point 2 units above the recorded target; the Pan case below uses a
				// coarser 0.1 arrival threshold.
				targetRotation2 = Quaternion.LookRotation(targetPosition - myTransform.position + new Vector3(0, 2, 0));
				myTransform.rotation = targetRotation2;
				
				break;
			case CameraMode.Pan:
				if(Vector3.Distance(myTransform.position, panPosition) > 0.1f)
				{
					myTransform.position = Vector3.MoveTowards(myTransform.position, panPosition, Time.deltaTime * panSpeed);
				}
				else
				{
					inPosition = true;	
				}
				targetRotation2 = Quaternion.LookRotation(targetRot);
				myTransform.rotation = targetRotation2;
				
				break;
		}
	}
	
	public virtual bool InPosition()
	{
		return inPosition;
	}
	
	public virtual void FixedUpdate()
	{
	}
	
	public virtual void SetPassedMinutes(int minutes)
	{
		passedMinutes = minutes;
	}
	
	public virtual int GetPassedMinutes()
	{
		return passedMinutes;
	}
	
	public virtual int GetPassedDigitalMinutes()
	{
		return passedDigitalMinutes;
	}
	
	public virtual void StartClock(int val)
	{
		clockActive = true;
		gameTime = 0;
	}
	
	public virtual void SetClockState(bool val)
	{
		clockActive = val;
		gameTime = 0;
		
		clockHold = 10.0f;
		
	}
	
	public virtual void SetClockSpeed(float val)
	{
		clockSpeed = val;
	}
	
	public virtual float GetClockSpeed()
	{
		return clockSpeed;
	}
	
	public virtual Vector3 GetWatchBorder()
	{
		// Transform.Find returns null if this child path is missing, and reading .position then
		// throws.
		return myTransform.Find("Watch/klocka/kl_center/kl3").position;
	}
	
	public virtual void ResetTime()
	{
		gameTime = 0;
		passedMinutes = 0;
		passedDigitalMinutes = 0;
	}
	
	
	
	// Animates stressed wobbling clock
	public virtual IEnumerator WobbleWatch()
	{
		watchWobble = true;
		while(watchWobble)
		{
			// Each phase lerps toward a scale just past the one it tests (0.4 while checking 0.5),
			// so the scale crosses the threshold instead of only approaching it. With uniform
			// scale, each phase exits when every axis is within about 0.029 of the tested value.
			while(Vector3.Distance (gameWatch.localScale, new Vector3(0.5f, 0.5f, 0.5f)) > 0.05f)
			{
				gameWatch.localScale = Vector3.Lerp(gameWatch.localScale, new Vector3(0.4f, 0.4f, 0.4f), Time.deltaTime * 0.4f);
				yield return null;
			}
			while(Vector3.Distance (gameWatch.localScale, new Vector3(1.5f, 1.5f, 1.5f)) > 0.05f)
			{
				gameWatch.localScale = Vector3.Lerp(gameWatch.localScale, new Vector3(1.6f, 1.6f, 1.6f), Time.deltaTime * 0.4f);
				yield return null;
			}
			while(Vector3.Distance (gameWatch.localScale, new Vector3(0.8f, 0.8f, 0.8f)) > 0.05f)
			{
				gameWatch.localScale = Vector3.Lerp(gameWatch.localScale, new Vector3(0.7f, 0.7f, 0.7f), Time.deltaTime * 0.4f);
				yield return null;
			}
			while(Vector3.Distance (gameWatch.localScale, new Vector3(1.1f, 1.1f, 1.1f)) > 0.05f)
			{
				gameWatch.localScale = Vector3.Lerp(gameWatch.localScale, new Vector3(1.2f, 1.2f, 1.2f), Time.deltaTime * 0.4f);
				yield return null;
			}
			while(Vector3.Distance (gameWatch.localScale, new Vector3(1f, 1f, 1f)) > 0.05f)
			{
				gameWatch.localScale = Vector3.Lerp(gameWatch.localScale, new Vector3(0.95f, 0.95f, 0.95f), Time.deltaTime * 0.4f);
				yield return null;
			}
			// Snaps to exactly 1 and clears the flag, so the sequence runs once per call.
			gameWatch.localScale = new Vector3(1f, 1f, 1f);
			watchWobble = false;
		}
	}
	
	/// <summary>
	/// The loop stops on reaching full size, or when fading becomes 0 elsewhere, including when
	/// another fade finishes.
	/// </summary>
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
			// A positive delay holds the screen fully black for that many seconds before the iris
			// starts opening.
			blackScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0, StaticController.ScreenWidth(), StaticController.ScreenHeight()); // show black instantly
			yield return new WaitForSeconds(delay);
		}
		
		// close hole
		blackScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0,0,0); // hide black
		blackHole.transform.localScale = new Vector3(0.15f, 0, 0.15f);
		
		float counter = 1.0f; // accelerate over time
		while(fading != 0)
		{
			// Growth is per frame and speeds up, since counter rises by 1 per second. At 60 fps
			// and 1024 pixels wide, the iris goes from 0.15 to 8 in about 105 frames, under two
			// seconds. The open size scales with screen width: it is 16 at 2048 pixels.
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
		// Resetting to 0 also ends the loop of any other fade still running on this component at
		// its next check.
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
		blackHole.transform.localScale = new Vector3(8.0f * (StaticController.ScreenWidth() / 1024.0f) ,0, 8.0f * (StaticController.ScreenWidth() / 1024.0f));
		
		float counter = 1.0f; // accelerate over time
		while(fading != 0)
		{
			// Shrinks with the same accelerating per-frame step as FadeIn, from the width-based
			// open size down to 0.15.
			float newScale = blackHole.transform.localScale.x - 0.04f * counter;
			blackHole.transform.localScale = new Vector3(newScale,0, newScale);
			
			if(blackHole.transform.localScale.x < 0.15f) // fully closed
			{
				// The black screen stays shown after this fade ends, until a FadeIn hides it.
				blackScreen.GetComponent<GUITexture>().pixelInset = new Rect(0,0, StaticController.ScreenWidth(), StaticController.ScreenHeight()); // show black instantly
				
				break;
			}
			counter += 1 * Time.deltaTime;
			yield return null;
		}
		
		// disable iris hole
		blackHole.GetComponent<Renderer>().enabled = false;
		fading = 0;
	}
	
	// The shop uses the left half of the screen, the camera then shows the right half
	public virtual void SetHalfScreen(bool half)
	{
		// Rect is in normalized viewport units, so x 0.5 with width 0.5 is the right half.
		GetComponent<Camera>().rect = half ? new Rect(0.5f, 0, 0.5f, 1) : new Rect(0, 0, 1, 1);
	}
	
	public virtual void Main()
	{
	}
}
