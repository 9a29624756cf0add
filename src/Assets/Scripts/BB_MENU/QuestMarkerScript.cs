/*
 * Grows the child named Cylinder in x and z by 0.8 per second, once per frame, until its x scale
 * reaches 1, and then the coroutine ends.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class QuestMarkerScript : MonoBehaviour {
    public IEnumerator Start() {
        Transform cyl = transform.Find("Cylinder");
        while (cyl.localScale.x < 1f) {
            Vector3 scale = cyl.localScale;
            scale.x += 0.8f * Time.deltaTime;
            scale.z += 0.8f * Time.deltaTime;
            cyl.localScale = scale;
            yield return null;
        }
    }
}
