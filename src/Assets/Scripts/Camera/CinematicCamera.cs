/*
 * Drives the camera toward one of three goals and reports when it has arrived. SetPosition selects
 * Static mode, SetPanPosition selects Pan and SetTargetPosition selects Stationary. Each setter
 * stores its goal and clears inPosition. LateUpdate then moves and rotates the transform every
 * frame according to the current mode, and sets inPosition once the camera is close enough.
 * Callers poll InPosition after calling a setter to know when a shot is ready. Awake caches the
 * transform and start position, and Reset depends on both.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour
{
	
	/// <summary>
	/// Captured once in Awake and restored by Reset.
	/// </summary>
	Vector3 startPos;
	Quaternion startRot;
	Transform myTransform;
	CameraMode cMode;
	Transform target;
	Vector3 targetOffset;
	Vector3 stationaryPosition;
	Vector3 overviewPosition;
	Vector3 panPosition;
	float panSpeed;
	
	Vector3 targetRot;
	Vector3 targetPosition;
	
	bool inPosition;

	FarmGameController farmController;
	Vector3 overviewRotation;

	public virtual void Awake()
	{
		//Record our startup position
		myTransform = transform;
		startPos = myTransform.position;
		cMode = CameraMode.Static;
		// LookRotation of (0,0,-1) makes the camera face world -Z by default.
		targetRot = new Vector3 (0, 0, -1);
	}

	public virtual void Reset()
	{
		cMode = CameraMode.Static;
		targetRot = new Vector3(0,0,-1);
		myTransform.position = startPos;
		stationaryPosition = startPos;
		targetPosition = startPos;
	}

	public virtual void SetPosition(Vector3 pos, Vector3 rot)
	{
		stationaryPosition = pos;
		targetRot = rot;
		cMode = CameraMode.Static;
		// Each setter clears this flag, so InPosition returns false until LateUpdate reaches the
		// new goal.
		inPosition = false;
	}

	public virtual void SetPanPosition(Vector3 pos, Vector3 rot, float spd)
	{
		panPosition = pos;
		targetRot = rot;
		// Speed is in units per second for MoveTowards; a speed of zero leaves the camera still,
		// so inPosition is never set.
		panSpeed = spd;
		cMode = CameraMode.Pan;
		inPosition = false;
	}

	public virtual void SetTargetPosition(Transform tar, Vector3 offset)
	{
		// The target's position is sampled only once here, so later movement of the target is not
		// followed.
		targetPosition = tar.position;
		stationaryPosition = targetPosition;
		targetOffset = offset;
		cMode = CameraMode.Stationary;
		inPosition = false;
	}

	public virtual Vector3 GetPosition()
	{
		return myTransform.position;
	}

	public virtual Vector3 GetRotation()
	{
		return targetRot;
	}

	public virtual bool InPosition()
	{
		return inPosition;
	}

	public virtual void LateUpdate()
	{
		Quaternion newRotation = new Quaternion ();

		switch (cMode) 
		{
		case CameraMode.Static:
			//Follow the set position, looking at the target
			if (Vector3.Distance (myTransform.position, stationaryPosition) > 0.05f) {
				// A factor of deltaTime*5 is about 0.083 at 60 fps, which closes roughly 8% of the
				// remaining gap per frame and eases out until the 0.05 threshold stops it.
				myTransform.position = Vector3.Slerp (myTransform.position, stationaryPosition, Time.deltaTime * 5f);
			} 
			else 
			{
				inPosition = true;
			}
			
			newRotation = Quaternion.LookRotation (targetRot);
			myTransform.rotation = newRotation;
			
			break;
			
		case CameraMode.Stationary:
			//Stay at a stead position, looking at the target
			
			newRotation = Quaternion.LookRotation (targetPosition);
			
			//Lerp the camera to the destination position
			if (Vector3.Distance (myTransform.position, stationaryPosition + targetOffset) > 0.05f) {
				myTransform.position = Vector3.Slerp (myTransform.position, stationaryPosition + targetOffset, Time.deltaTime * 5f);
			} 
			else 
			{
				inPosition = true;
			}
			
			// Aims from the camera toward the target, with the look point raised 2 units.
			newRotation = Quaternion.LookRotation (targetPosition - myTransform.position + new Vector3 (0, 2, 0));
			myTransform.rotation = newRotation;
			
			break;
			
		case CameraMode.Pan:
			//Lerp the camera to the pan position
			if (Vector3.Distance (myTransform.position, panPosition) > 0.1f) {
				// Moves at a constant speed rather than easing, and counts as arrived within 0.1.
				myTransform.position = Vector3.MoveTowards (myTransform.position, panPosition, Time.deltaTime * panSpeed);
			} 
			else 
			{
				inPosition = true;
			}
			
			newRotation = Quaternion.LookRotation (targetRot);
			myTransform.rotation = newRotation;
			
			break;
		}
	}
}
