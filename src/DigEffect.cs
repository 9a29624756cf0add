/*
 * Emits ten particles from effectList at the given index, clamped to the last entry, and keeps the
 * unclamped index in activeParts, which starts at -1.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DigEffect : UnityEngine.MonoBehaviour
{
    public ParticleSystem[] effectList;

    private int activeParts;

    public DigEffect()
    {
        activeParts = -1;
    }

    public virtual void Awake()
    {
    }

    public virtual void Emit(int val)
    {
        effectList[Mathf.Min(val, effectList.Length - 1)].Emit(10);
        activeParts = val;
    }

    public virtual void Main()
    {
    }
}
