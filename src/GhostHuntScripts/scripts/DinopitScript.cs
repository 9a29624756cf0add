/*
 * In the Chapter2 cinematic stage, swaps the dinopit mesh by which reward is purchased, checking
 * reward 17 before 19; otherwise the scene's mesh stays.
 */
using UnityEngine;

public class DinopitScript : MonoBehaviour
{
    public Mesh[] meshState = new Mesh[4];

    public virtual void Start()
    {
        if (StaticController.cinematicStage == CinematicStage.Chapter2)
        {
            if (StaticController.instance.rewardList[17].m_purchased)
            {
                SetMesh(1);
            }
            else
            {
                if (StaticController.instance.rewardList[19].m_purchased)
                {
                    SetMesh(2);
                }
                else
                {
                    if (StaticController.instance.rewardList[19].m_purchased)
                    {
                        SetMesh(3);
                    }
                }
            }
        }
    }

    public virtual void SetMesh(System.Int32 state)
    {
        // State indexes meshState directly, so values outside 0 to 3 throw; the mesh goes on the
        // first MeshFilter found on this object or its children.
        var mesh = meshState[state];
        ((MeshFilter) GetComponentInChildren(typeof(MeshFilter))).mesh = mesh;
    }
}
