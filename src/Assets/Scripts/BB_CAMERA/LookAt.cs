using UnityEngine;
using System.Collections;

// Billboard: turns the object to face away from its target (the camera), so 3d text reads the right way round,
// but only around the axes set in selectedAxis (1 = turn, 0 = keep)
[System.Serializable]
public class LookAt : MonoBehaviour {
	public Transform target;
	public Vector3 selectedAxis = new Vector3(1,1,1);
	
	public virtual void LateUpdate() {
		if(target == null)
			return;
		Vector3 dir = transform.position - target.position;
		if(dir == Vector3.zero)
			return;
		Vector3 look = Quaternion.LookRotation(dir).eulerAngles;
		Vector3 current = transform.eulerAngles;
		if(selectedAxis.x != 0)
			current.x = look.x;
		if(selectedAxis.y != 0)
			current.y = look.y;
		if(selectedAxis.z != 0)
			current.z = look.z;
		transform.eulerAngles = current;
	}
}
