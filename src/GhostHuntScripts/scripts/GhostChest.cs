/*
 * Shows one chest model from the object's children, picked by a level number, and attaches more
 * treasure effect copies as the level rises. SetModel clears effects left by an earlier call
 * through KillEffects, hides every child, then enables the chosen one and spawns effects parented
 * to the chest.
 */
using UnityEngine;

public class GhostChest : MonoBehaviour
{
    public int currentChest;

    public Transform[] effects = new Transform[5];

    public virtual void Start()
    {
        KillEffects();
    }

    public virtual void SetModel(int arg)
    {
        KillEffects();
        int childs = transform.childCount;
        int i;
        for (i = 0; (i < childs); i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // The level is clamped to a valid child index, so 5 with three children shows the last
        // child and a negative level shows the first.
        transform
            .GetChild(Mathf.Min(transform.childCount - 1, Mathf.Max(0, arg)))
            .gameObject
            .SetActive(true);

        Transform temp = null;
        // Thresholds add up: level 2 or 3 gets effect 0, 4 to 6 adds effect 1, and 7 or above adds
        // effects 2 to 4 as well.
        if (arg > 1)
        {
            temp = (Transform) Instantiate(effects[0], transform.position, transform.rotation);
            temp.transform.parent = transform;
        }

        if (arg > 3)
        {
            temp = (Transform) Instantiate(effects[1], transform.position, transform.rotation);
            temp.transform.parent = transform;
        }

        if (arg > 6)
        {
            temp = (Transform) Instantiate(effects[2], transform.position, transform.rotation);
            temp.transform.parent = transform;
            temp = (Transform) Instantiate(effects[3], transform.position, transform.rotation);
            temp.transform.parent = transform;
            temp = (Transform) Instantiate(effects[4], transform.position, transform.rotation);
            temp.transform.parent = transform;
        }
    }

    /// <summary>
    /// Instantiate names copies with a "(Clone)" suffix, so these names match spawned effects; Find
    /// checks direct children and removes one of each name per call.
    /// </summary>
    public virtual void KillEffects()
    {
        var e1 = transform.Find("EffectTreasure1(Clone)");
        if (e1 != null)
        {
            Destroy(e1.gameObject);
        }

        var e2 = transform.Find("EffectTreasure2(Clone)");
        if (e2 != null)
        {
            Destroy(e2.gameObject);
        }

        var e3 = transform.Find("EffectTreasure3(Clone)");
        if (e3 != null)
        {
            Destroy(e3.gameObject);
        }

        var e4 = transform.Find("EffectTreasure3_extra(Clone)");
        if (e4 != null)
        {
            Destroy(e4.gameObject);
        }

        var e5 = transform.Find("EffectTreasure3_shine(Clone)");
        if (e5 != null)
        {
            Destroy(e5.gameObject);
        }
    }
}
