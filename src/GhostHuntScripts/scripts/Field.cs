/*
 * Hides the renderer on start, so the object is never drawn.
 */
using UnityEngine;

public class Field : MonoBehaviour
{
    public virtual void Start()
    {
        GetComponent<Renderer>().enabled = false;
    }
}
