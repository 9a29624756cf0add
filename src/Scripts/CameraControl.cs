/*
 * Drives the camera in one of three modes chosen through SetCamera: Standard orbits a target with
 * right-mouse yaw, touch zoom and pull-in when blocked; Static glides to an offset from the
 * target; Stationary holds a point while facing the target. LateUpdate positions the camera per
 * mode from distance, height and targetOffset, which the setters change. FadeIn and FadeOut
 * animate a prefab parented to the main camera plus a full-screen GUITexture, sharing the fading
 * flag. Shake and Update add a decaying jitter, and CameraPan starts Tilt coroutines from mouse
 * position.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour {
	
	// inspector variables
	public Transform target;
	public float baseDistance = 15.0f;
	public float minDistance = 2.0f;
	public float baseHeight = 14.0f;
	public Transform blackHolePrefab;
	public Transform blackScreenPrefab;
	public Vector3 originPosition;
	public Quaternion originRotation;
	public float shake_decay;
	public float shake_intensity;
	
	// private member variables;
	private Transform blackHole;
	private Transform blackScreen;
	private float distance = 0;
	private float height = 0;
	private float xSpeed = 250.0f;
	public float x = 0.0f;
	private float y = 0.0f;
	private Vector3 targetOffset = new Vector3(0, 0, 0);
	private Transform targetTransform;
	/// <summary>
	/// Added to the yaw so that with x = 0 the offset (0, height, -distance) is turned 180 degrees,
	/// putting the camera on the target's +z side.
	/// </summary>
	private float startRotationOffset = 180;
	
	private Vector3 staticModeRotation = new Vector3(0, 0, 0);
	private float staticSlerpSpeed = 5.0f;
	
	private Vector3 stationaryPosition;
	
	/// <summary>
	/// Fade state: 0 idle, 1 while FadeIn runs, -1 while FadeOut runs; each fade reads it to skip a
	/// duplicate start and stop the opposite fade.
	/// </summary>
	private int fading = 0;
	
	/// <summary>
	/// Captured on every non-zooming frame, so a pinch is measured from the values at its start
	/// instead of compounding each frame.
	/// </summary>
	private float setDistance = 0;
	private float setHeight = 0;
	
	private CameraMode cMode = CameraMode.Standard;
	
	/// <summary>
	/// Set once Static or Stationary positioning comes within 0.01 units; SetCamera clears it for
	/// those two modes.
	/// </summary>
	private bool inPosition = false;
	public bool isTilting = false;
	
	private float staticMaxRot = 20;
	private float staticMinRot = 340;
	
	public virtual void Awake () {
		blackHole = (Transform)Transform.Instantiate (blackHolePrefab, transform.position, transform.rotation * Quaternion.Euler (270, 0, 0));
		blackHole.parent = Camera.main.transform; // parent for scaling effect. change to child in position
		blackHole.transform.Translate (0, -0.5f, 0); // raise the camera cuz it clips the background
		blackHole.GetComponent <Renderer>().enabled = false; // hide
		
		blackScreen = (Transform)Transform.Instantiate (blackScreenPrefab, Vector3.zero, Quaternion.identity);
		// A zero inset makes the black screen cover nothing until FadeOut or a delayed FadeIn
		// sizes it to the full screen.
		blackScreen.GetComponent <GUITexture>().pixelInset = new Rect (0, 0, 0, 0);
		
		distance = baseDistance;
		height = baseHeight;
	}

	/** Set a new camera mode (Standard, Static, Stationary) and target
	 */
	public virtual void SetCamera (CameraMode newMode, Transform newTarget) {
		// Every mode resets targetOffset to zero and distance and height to base values, so
		// earlier SetCameraDist, SetCameraHeight or SetTargetOffset calls must be repeated after a
		// mode change; newTarget must not be null, since its transform is read.
		switch (newMode) {
			case CameraMode.Standard:
			cMode = newMode;
			target = newTarget;
			targetTransform = target.transform;
			targetOffset = new Vector3(0, 0, 0);
			
			distance = baseDistance;
			height = baseHeight;
			break;
			
			case CameraMode.Static:
			inPosition = false;
			cMode = newMode;
			target = newTarget;
			targetTransform = target.transform;
			targetOffset = new Vector3(0, 0, 0);
			
			distance = baseDistance;
			height = baseHeight;
			break;
			
			case CameraMode.Stationary:
			inPosition = false;
			cMode = newMode;
			target = newTarget;
			targetTransform = target.transform;
			targetOffset = new Vector3(0, 0, 0);
			
			distance = baseDistance;
			height = baseHeight;
			
			// Stationary mode holds the camera where it is at the moment of the switch, until
			// SetCameraStationaryPosition moves that point.
			stationaryPosition = transform.position;
			break;
			
			default: break;
		}
	}
	
	/** Set a new distance for current mode
	 */
	public virtual void SetCameraDist (float newDistance) {
		distance = newDistance;
	}
	
	/** Set a new height for current mode
	 */
	public virtual void SetCameraHeight (float newHeight) {
		height = newHeight;
	}

	/** Set a new stationary position
	 */
	public virtual void SetCameraStationaryPosition (Vector3 newOffset) {
		stationaryPosition = newOffset;
	}

	/** Set a new target and offset for the camera
	 */
	public virtual void SetTarget (Transform newTarget, Vector3 newOffset) {
		target = newTarget;
		targetTransform = target.transform;
		targetOffset = newOffset;
	}

	/** Set a new offset for the camera
	 */
	public virtual void SetTargetOffset (Vector3 newOffset) {
		targetOffset = newOffset;
	}
	
	/** Get targetOffset
	 */
	public virtual Vector3 GetTargetOffset () {
		return targetOffset;
	}
	
	/** Set new camera rotation for static mode
	 */
	public virtual void SetStaticRotation (Vector3 newRot) {
		staticModeRotation = newRot;
	}

	/** Return inPosition
	 */
	public virtual bool IsInPosition () {
		return inPosition;
	}

	
	/** Fade the screen to black
	 */
	public virtual IEnumerator FadeIn (float delay) {
		// A running FadeIn makes this call do nothing; a running FadeOut is stopped first so both
		// don't scale the same object.
		if (fading == 1) yield break;
		if (fading == -1) StopCoroutine ("FadeOut");
		fading = 1;
		blackHole.GetComponent <Renderer>().enabled = true;
		
		// With a delay, the full-screen black texture shows for that many seconds before scaling
		// starts.
		if (delay > 0) {
			blackScreen.GetComponent <GUITexture>().pixelInset = new Rect(0, 0, StaticController.ScreenWidth(), StaticController.ScreenHeight());
			yield return new WaitForSeconds (delay);
		}
		blackScreen.GetComponent <GUITexture>().pixelInset = new Rect (0, 0, 0, 0);
		blackHole.transform.localScale = new Vector3(0.15f, 0, 0.15f);
		float counter = 1;
		
		while (fading != 0) {
			// The step is 0.04 times a counter that grows by 1 per second, so growth speeds up:
			// 0.04 on the first frame, about 0.12 per frame after two seconds.
			float newScale = blackHole.transform.localScale.x + (0.04f * counter);
			blackHole.transform.localScale = new Vector3(newScale, 0, newScale);
			// The end scale follows screen width: 8 at 1024 pixels, 16 at 2048.
			if (blackHole.transform.localScale.x > 8f * (StaticController.ScreenWidth () / 1024f)) { // scaling done
				break;
			}
			counter += 1 * Time.deltaTime;
			yield return null;
		}
		blackHole.GetComponent <Renderer>().enabled = false;
		fading = 0;
	}

	public virtual IEnumerator FadeOut () {
		if (fading == -1) yield break;
		if (fading == 1) StopCoroutine ("FadeIn");
		fading = -1;
		blackHole.GetComponent <Renderer>().enabled = true;
		// Starts from the same width-dependent size at which FadeIn ends, then shrinks with the
		// same accelerating step.
		blackHole.transform.localScale = new Vector3 (8f * (StaticController.ScreenWidth () / 1024f), 0, 8f * (StaticController.ScreenWidth () / 1024f));
		float counter = 1;
		
		while (fading != 0) {
			float newScale = blackHole.transform.localScale.x - (0.04f * counter);
			blackHole.transform.localScale = new Vector3(newScale, 0, newScale);
			if (blackHole.transform.localScale.x < 0.15f) { // scaling done
				// When the shrink ends the black screen covers everything and stays until FadeIn
				// clears it.
				blackScreen.GetComponent <GUITexture>().pixelInset = new Rect (0, 0, StaticController.ScreenWidth(), StaticController.ScreenHeight());
				break;
			}
			counter += 1 * Time.deltaTime;
			yield return null;
		}
		blackHole.GetComponent <Renderer>().enabled = false;
		fading = 0;
	}
	
	/** The shop uses the left half of the screen, the camera then shows the right half
	 */
	public virtual void SetHalfScreen (bool half) {
		// Normalized viewport rect: x 0.5 with width 0.5 keeps the right half.
		GetComponent<Camera>().rect = half ? new Rect(0.5f, 0, 0.5f, 1) : new Rect(0, 0, 1, 1);
	}
	
	public virtual void CameraPan (Vector3 wantedPosition) {
		transform.position = wantedPosition;
		
		// Tilting depends only on mouse position, so on iPhone the camera is just moved.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
			return;
		
		// Only the outer sixths react: on a 1200-pixel-wide screen, x below 200 or above 1000.
		if (StaticController.InputMousePosition().x < StaticController.ScreenWidth () / 6 || StaticController.InputMousePosition().x > StaticController.ScreenWidth () / 6 * 5)
		 // rotate in the direction of mouse input
		{
			// This limit is computed from screen width: a width of 1200 gives y below 900.
			if (StaticController.InputMousePosition().y < StaticController.ScreenWidth () - (StaticController.ScreenWidth () / 4)) {
				float orient = StaticController.InputMousePosition().x;
				if (orient < StaticController.ScreenWidth () / 2) {
					// Each tilt turns 20 degrees at 50 degrees per second; calls during a running
					// tilt do nothing.
					StartCoroutine (TiltLeft (20, 50)); // Rotate left
				} else {
					StartCoroutine (TiltRight (20, 50)); // Rotate right
				}
			}
		}
	}

	public virtual void Update () {
		// Jitters around the position Shake recorded; intensity 0.12 with decay 0.01 falls to zero
		// after about 12 frames.
		if (shake_intensity > 0) {
			transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
			shake_intensity -= shake_decay;
		}
	}
	public virtual IEnumerator Shake () {
		// Waits one frame's worth of seconds before recording the origin position and rotation.
		yield return new WaitForSeconds(1 * Time.deltaTime);
		originPosition = transform.position;
		originRotation = transform.rotation;
		shake_intensity = 0.12f;
		shake_decay = 0.01f;
	}
	public virtual void LateUpdate () {
		switch (cMode) {
		case CameraMode.Standard:
		// Without a target, takes the object tagged Player and skips positioning until the next
		// frame.
		if (!target) {
			if (GameObject.FindWithTag ("Player")) {
				target = GameObject.FindWithTag ("Player").transform;
				targetTransform = target.transform;
			}
			return;
		}
		
		targetTransform = target.transform;
		// Right-button drag changes the yaw x; the axis is clamped to [-1, 1] and scaled by 250
		// degrees per second.
		if (Input.GetMouseButton (1)) // hold down for mouse rotation
			x += Mathf.Clamp (Input.GetAxis("Mouse X"), -1, 1) * xSpeed * Time.deltaTime;
			
		Quaternion rotation = Quaternion.Euler (y, x + startRotationOffset, 0);
		
		// Check if two fingers are on screen and a change in the distance between them occurring,
		// assuming a zooming gesture is occurring.
		if (TouchInput.zooming) {
			
			// "zoom" the gameworld by changing the camera's distance to the target (zoom-in is minimum 5, zoom-out is maximum 15)
			if (TouchInput.zoomDistance > 0) { // closer
				// Example: setDistance 10 and zoomDistance 100 give distance 12; setHeight 14 plus
				// 100/75 gives 15.33, capped at 15. baseDistance follows, so the pull-back step
				// below returns to the zoomed distance.
				distance = Mathf.Min(setDistance + (Mathf.Abs (TouchInput.zoomDistance)/50f), 15f);
				baseDistance = distance;
				height = Mathf.Min(setHeight + (Mathf.Abs (TouchInput.zoomDistance)/75f), 15f);
			}
			else if (TouchInput.zoomDistance < 0) { // might be faster to just separate the gestures instead of using one if and then redo it in the else. less tests
				// The negative case mirrors this with a floor of 5 for distance and height.
				distance = Mathf.Max(setDistance - (Mathf.Abs (TouchInput.zoomDistance)/50f), 5f);
				baseDistance = distance;
				height = Mathf.Max(setHeight - (Mathf.Abs (TouchInput.zoomDistance)/75f), 5f);
			}
			
			// Debug
			Debug.Log("Zooming! Dist: " + TouchInput.zoomDistance + ", baseDist: " + baseDistance + ", dist: " + distance);
				
		}
		// else nothing, update other variables
		else {
			setDistance = distance;
			setHeight = height;
		}
			
		// Ray from the target toward the camera; pos lies one unit past the camera's distance from
		// the target's top.
		Ray ray = new Ray (targetTransform.position, (transform.position - targetTransform.position).normalized);
			
		float maxDistance = Vector3.Distance (transform.position, targetTransform.position + new Vector3 (0, target.GetComponent<Collider>().bounds.size.y , 0));
		Vector3 pos = ray.GetPoint (maxDistance + 1.0f); // us +1 to compensate for camera visual width
		
		RaycastHit hit = new RaycastHit ();
		
		// If anything blocks the line from the target's top to the camera, the camera moves 0.1
		// closer and 0.1 higher per frame down to minDistance; the target needs a Collider for its
		// height.
		if (Physics.Linecast (target.position + new Vector3 (0, target.GetComponent<Collider>().bounds.size.y , 0), ray.GetPoint (maxDistance), out hit)) {
			if (distance > minDistance) {
				distance -= 0.1f;
				height += 0.1f;
			}
		} 
		else if (!Physics.Linecast (target.position + new Vector3 (0, target.GetComponent<Collider>().bounds.size.y , 0), new Vector3 (pos.x, target.position.y + baseHeight, pos.z), out hit) && distance < baseDistance) {
			// Moves back out 0.1 per frame only while a test point beyond the camera at baseHeight
			// above the target is clear and distance is below baseDistance.
			distance += 0.1f;
			height -= 0.1f;
		}
		
		// The offset is rotated by pitch y and yaw x + 180, then placed around the target.
		transform.position = rotation * new Vector3 (0, height, -distance) + target.position;
		transform.LookAt (target);
		break;
		
		case CameraMode.Static:
		if (!target) {
			return;
		}
		
		// Static mode uses +distance on z plus targetOffset; position and rotation approach the
		// goal by 5 times deltaTime per frame.
		Vector3 targetPosition = target.position + new Vector3 (0, height, distance) + targetOffset;
		Quaternion rot = Quaternion.Euler (staticModeRotation);
		
		// Once within 0.01 units the camera stops moving and inPosition stays true until SetCamera
		// clears it.
		if (Vector3.Distance (transform.position, targetPosition) > 0.01f) {
			transform.position = Vector3.Slerp (transform.position, targetPosition, Time.deltaTime * staticSlerpSpeed);
			transform.rotation = Quaternion.Slerp (transform.rotation, rot, Time.deltaTime * staticSlerpSpeed);
		} else {
			inPosition = true;
		}
		break;
		
		case CameraMode.Stationary:
		if (!target) {
			return;
		}
		
		Quaternion rotMod = Quaternion.LookRotation (targetTransform.position);
		
		// Approaches stationaryPosition plus targetOffset at a rate of deltaTime per frame.
		if (Vector3.Distance (transform.position, stationaryPosition + targetOffset) > 0.01f)
			transform.position = Vector3.Slerp (transform.position, stationaryPosition + targetOffset, Time.deltaTime * 1f);
		else
			inPosition = true;
		
		// Faces the target with the look direction raised by 2 units.
		Quaternion lookAtRot = Quaternion.LookRotation (target.position - transform.position + new Vector3 (0, 2, 0));
		transform.rotation = lookAtRot;
		break;
		
		default: break;
		}
	}
	
	public virtual IEnumerator TiltLeft (float limit, float speed) {
		if (isTilting) yield break;
		isTilting = true;
		Quaternion startRot = transform.rotation;
		// Rotates about world up through the camera's own position until the yaw has changed by
		// the limit.
		while (Mathf.Abs (Mathf.DeltaAngle (startRot.eulerAngles.y, transform.rotation.eulerAngles.y)) < limit) {
			transform.RotateAround (transform.position, Vector3.up, -1 * speed * Time.deltaTime);
			yield return null;
		}
		// Snaps to exactly start yaw minus limit, removing the last frame's overshoot.
		transform.rotation = Quaternion.Euler (startRot.eulerAngles.x, startRot.eulerAngles.y - limit, startRot.eulerAngles.z);
		isTilting = false;
	}
	
	public virtual IEnumerator TiltRight (float limit, float speed) {
		if (isTilting) yield break;
		isTilting = true;
		Quaternion startRot = transform.rotation;
		while (Mathf.Abs (Mathf.DeltaAngle (startRot.eulerAngles.y, transform.rotation.eulerAngles.y)) < limit) {
			transform.RotateAround (transform.position, Vector3.up, 1 * speed * Time.deltaTime);
			yield return null;
		}
		// Same snap as TiltLeft, in the positive direction.
		transform.rotation = Quaternion.Euler (startRot.eulerAngles.x, startRot.eulerAngles.y + limit, startRot.eulerAngles.z);
		isTilting = false;
	}

}
