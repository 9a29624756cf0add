/*
 * Looks up the component named "Register" on the master transform at Start and keeps it in
 * masterScript.
 */
using UnityEngine;

[System.Serializable]
public class RegisterTrayMarker : MonoBehaviour
{
	
	public Transform master;
	
	public Register masterScript;
	
	public virtual void Start ()
	{
		
		masterScript = (master.transform.GetComponent ("Register")) as Register;
	}
	
	public virtual void Main ()
	{		
	}
}
