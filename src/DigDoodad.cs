/*
 * Hides this object and spawns destroyEffect at its position whenever NewLevel passes a level
 * above the one set by SetExitLevel, and each such call spawns another effect.
 */
using UnityEngine;

[System.Serializable]
public class DigDoodad : UnityEngine.MonoBehaviour
{
    private int exitLevel;

    public Transform destroyEffect;

    public virtual void SetExitLevel(int val)
    {
        exitLevel = val;
    }

    public virtual void NewLevel(int val)
    {
        if ((val > exitLevel))
        {
            gameObject.GetComponent<Renderer>().enabled = false;
            Object.Instantiate(destroyEffect, transform.position, Quaternion.identity);
        }
    }

    public virtual void Main()
    {
    }
}
