/*
 * Keeps the object facing the main camera through an added LookAt component and bobs it in a loop.
 * Update starts Anim whenever no run is active, and isAnimating keeps the runs from overlapping.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Pointer : MonoBehaviour { 
    public bool isAnimating = false;
    
    public void Start() {
        LookAt lookAt = gameObject.AddComponent(typeof(LookAt)) as LookAt;
        lookAt.target = Camera.main.transform;
    }
    
    public IEnumerator Anim() {
        isAnimating = true;
        
        float speed = 0.5f;
        float time = 0.6f;
        Vector3 dir = -Vector3.up;
        
        float elapsedTime = 0;
        Vector3 pos = transform.position;
        while(elapsedTime < time) {
            // Over 0.6 s at 0.5 units/s, the object moves about 0.15 units along its local down
            // for the first 0.3 s and then back up for the rest.
            if (elapsedTime <= time/2) {
                transform.Translate(dir * Time.deltaTime * speed);
            }
            else {
                transform.Translate(-dir * Time.deltaTime * speed);
            }
            
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Snapping back to the stored position removes the drift left by uneven frame steps.
        transform.position = pos;
        isAnimating = false;
    }
    
    public void Update() {
        if (!isAnimating) StartCoroutine(Anim());
    }
}
