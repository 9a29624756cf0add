/*
 * Slides the object along its local x axis at speed units per second for time seconds, then snaps
 * it back to where it started; the defaults cover 5 units. isAnimating is set for the length of
 * each run.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Scanner : MonoBehaviour{
    public bool isAnimating = false;
    public float speed = 2f;
    public float time = 2.5f;
    
    public void Start() {
        
    }
    
    public IEnumerator Anim() {
        isAnimating = true;

        Vector3 dir = Vector3.right;
        
        float elapsedTime = 0;
        Vector3 pos = transform.position;
        while(elapsedTime < time) {
            transform.Translate(dir * Time.deltaTime * speed);
            
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.position = pos;
        isAnimating = false;
    }
}
