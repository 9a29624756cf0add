/*
 * Hides this object and the scene object named "fossilcover" on wake and shows or hides both
 * together. Open is a coroutine that hides the cover and slides this object 10 units along z.
 * Reset returns it to the position recorded in Awake.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PartydrapesScript : MonoBehaviour
{
    public GameObject cover;
    public Vector3 startPos;

    public PartydrapesScript() { }
    public virtual void Awake() {
        GetComponent<Renderer>().enabled = false; 
        startPos = transform.position;
        cover = GameObject.Find("fossilcover");
        cover.GetComponent<Renderer>().enabled = false;
    }
    public virtual void Activate() {
        GetComponent<Renderer>().enabled = true; 
        cover.GetComponent<Renderer>().enabled = true;
    }
    public virtual void Deactivate() {
        GetComponent<Renderer>().enabled = false; 
        cover.GetComponent<Renderer>().enabled = false;
    }
    public virtual IEnumerator Open() {
        float targetZ = 0;
        GameObject assets = GameObject.Find("Shop2Assets");
        cover.GetComponent<Renderer>().enabled = false;
        // The object moves away from "Shop2Assets" along z: at z 5 with the assets at z 3, the
        // target is 15.
        if (transform.position.z >= assets.transform.position.z)
            targetZ = transform.position.z + 10;
        else
            targetZ = transform.position.z - 10;
        while (Vector3.Distance(transform.position, new Vector3(transform.position.x, transform.position.y, targetZ)) > 0.1f)
        {
            // Each frame covers a fraction of the remaining gap, so motion slows near the end; the
            // loop stops within 0.1.
            transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y,
                targetZ), Time.deltaTime * 0.5f);
            yield return null;
        }
 
    }
    public virtual void Reset() {
        transform.position = startPos;
    }
    public virtual void Main() {}
}
