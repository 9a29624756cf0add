/*
 * Finds an Animation on this object or a child during Awake and sets it to loop. Idle then plays
 * the idle1 clip, and Kill does nothing.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AnimLoop : MonoBehaviour
{
    

    private Animation animator;

    // Use this for initialization
    public virtual void Awake()
    {
        if (GetComponent<Animation>())
        {
            animator = GetComponent<Animation>();
        }

        else
        {
            animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
        }

        animator.wrapMode = WrapMode.Loop;
    }

    public virtual void Idle()
    {
        animator.Play("idle1");
    }

    public virtual void Kill()
    {
    }


}
