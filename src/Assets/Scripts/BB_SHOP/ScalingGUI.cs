/*
 * On each OnGUI pass, sets GUI.matrix from the offset, rotation and scale fields, so GUI drawn
 * under that matrix is transformed; by default x and y are doubled.
 */
using UnityEngine;

[System.Serializable]
public class ScalingGUI : MonoBehaviour {
    public Vector3 tOffset=new Vector3(0, 0, 0);
    public Quaternion tRotation=Quaternion.Euler(0, 0, 0);
    public Vector3 tScale = new Vector3(2f, 2f, 1f);
    
    public void Start() {}
    
    public void OnGUI() {
        Matrix4x4 matrix = Matrix4x4.TRS( tOffset, tRotation, tScale );
        GUI.matrix = matrix;
    }
}
