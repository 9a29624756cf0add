/*
 * Drives the tractor along the waypoints in a loop while SetMoving is on; Reset puts it back at
 * its Awake pose and first waypoint.
 */
using UnityEngine;

// The tractor driving around the farm in the menu
[System.Serializable]
public class Tractor : MonoBehaviour
{
	public Transform[] waypoints;
	public float speed = 4.0f;

	Transform myTransform;
	Vector3 startPos;
	Quaternion startRot;
	int currentWaypoint = 0;
	bool moving = false;

	public virtual void Awake()
	{
		myTransform = transform;
		startPos = myTransform.position;
		startRot = myTransform.rotation;
	}

	public virtual void SetMoving(bool val)
	{
		moving = val;
	}

	public virtual void Reset()
	{
		myTransform.position = startPos;
		myTransform.rotation = startRot;
		currentWaypoint = 0;
	}

	public virtual void Update()
	{
		if (!moving || waypoints == null || waypoints.Length == 0)
			return;

		Vector3 target = waypoints[currentWaypoint].position;
		// The target is flattened to the tractor's height, so the tractor stays level and the
		// arrival check ignores height.
		target.y = myTransform.position.y;

		if (Vector3.Distance(myTransform.position, target) < 0.2f)
		{
			// Within 0.2 units it moves on to the next waypoint, wrapping around: with 4
			// waypoints, index 3 goes to 0.
			currentWaypoint = (currentWaypoint + 1) % waypoints.Length;
			return;
		}

		myTransform.rotation = Quaternion.Slerp(myTransform.rotation, Quaternion.LookRotation(target - myTransform.position), Time.deltaTime * 3);
		myTransform.position = Vector3.MoveTowards(myTransform.position, target, Time.deltaTime * speed);
	}
}
