/*
 * PickedUp spawns the effect prefab at this object's position and rotation, then destroys this
 * object.
 */
using UnityEngine;

public class CollectibleScript : MonoBehaviour {
	public Transform effect;
	
	public virtual void Start ()
	{
	}
	
	public virtual void OnDestroy ()
	{

	}
	
	public virtual void Remove ()
	{

	}

	public virtual void PickedUp ()
	{
		Transform texTra = (Transform)Instantiate (effect, transform.position, transform.rotation);
		
		Destroy (gameObject);
	}
}
