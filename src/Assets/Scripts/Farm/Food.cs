using UnityEngine;
using System.Collections;

// Food carried by the player (or thrown by Gunnart) to the animals
[System.Serializable]
public class Food : MonoBehaviour
{
	private Transform myTransform;
	private Vector3 destination;
	private bool held = false;
	private int myType = 0;

	public virtual void Awake()
	{
		myTransform = transform;
		destination = myTransform.position;
	}

	public virtual void Update()
	{
		if (held)
			myTransform.position = Vector3.Lerp(myTransform.position, destination, Time.deltaTime * 10);
	}

	// Picked up from the food bar, for the animal type of the pen
	public virtual void PickedUp(int type)
	{
		myType = type;
		destination = myTransform.position;
		SetHeld(true);
	}

	public virtual int GetMyType()
	{
		return myType;
	}

	// Held food follows the cursor; free food is moved by physics
	public virtual void SetHeld(bool val)
	{
		held = val;
		Rigidbody body = GetComponent<Rigidbody>();
		if (body != null)
			body.isKinematic = val;
	}

	public virtual void SetDestination(Vector3 pos)
	{
		destination = pos;
	}

	// Let go: falls to the ground
	public virtual IEnumerator Release()
	{
		held = false;
		float spd = 2;
		while (myTransform.position.y > 0)
		{
			Vector3 pos = myTransform.position;
			pos.y = Mathf.Max(0, pos.y - spd * Time.deltaTime);
			myTransform.position = pos;
			spd = Mathf.Lerp(spd, 15f, Time.deltaTime * 7);
			yield return null;
		}
	}
}
