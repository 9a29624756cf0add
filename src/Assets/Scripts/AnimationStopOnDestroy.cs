/*
 * Finds an Animation component under this object during Awake and logs an error if there is none.
 * When the object is destroyed, it stops playback and removes the clip that was playing.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AnimationStopOnDestroy : MonoBehaviour
{
    private Animation animator;

    // Use this for initialization
    public virtual void Awake()
    {
        this.animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
        if (this.animator == null)
            this.animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
        if (this.animator == null)
            Debug.LogError("No animation component could be located");
    }

    public virtual void OnDestroy()
    {
        if (this.animator != null)
        {
            // The playing clip's name is read before Stop. If nothing was playing, the name stays
            // empty and no clip is removed.
            string animatorClip = string.Empty;
            if (this.animator.isPlaying)
            {
                animatorClip = this.animator.clip.name;
            }
            this.animator.Stop();
            if (animatorClip != string.Empty)
            {
                this.animator.RemoveClip(animatorClip);
            }
        }
    }
}
