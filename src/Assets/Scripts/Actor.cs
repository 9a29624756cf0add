/*
 * Makes a skinned character clickable and lets it play its animation clips. Start finds the
 * Animation on this object or a child, builds a MeshCollider from the child SkinnedMeshRenderer's
 * shared mesh, gets the PhotoSceneController from the object named "Controller", stores every
 * animation state in clipList and starts the first one looping. On each left click, Update casts a
 * ray through the pointer and, if it hits this object, makes this Actor the controller's current
 * target.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Actor : MonoBehaviour
{
    public AnimationState[] clipList;

    private Animation animator;

    private PhotoSceneController controller;


    // Use this for initialization
    public virtual void Start()
    {
        if (GetComponent<Animation>())
            this.animator = GetComponent<Animation>();
        else
            this.animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));


        // The collider reuses the skinned shared mesh so the raycast in Update can hit the
        // character.
        Mesh mesh = (gameObject.GetComponentInChildren(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer).sharedMesh;
        Debug.Log(mesh);
        MeshCollider meshCollider = gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
        meshCollider.sharedMesh = mesh;


        GameObject controllerObj = GameObject.Find("Controller");
        this.controller = controllerObj.GetComponent("PhotoSceneController") as PhotoSceneController;

        int clipCount = this.animator.GetClipCount();
        // clipList is filled in enumeration order, so clipList[0] is the first state the Animation
        // yields.
        this.clipList = new AnimationState[clipCount];

        int index = 0;
        foreach (AnimationState item in this.animator)
        {
            Debug.Log(item.name);
            this.clipList[index] = item;
            index++;
        }

        this.animator.wrapMode = WrapMode.Loop;
        // At least one clip is needed here.
        this.animator.CrossFade(this.clipList[0].name, 0.2f);
        
    }
    


    // Update is called once per frame
    public virtual void Update()
    {
        if (Input.GetMouseButtonDown(0) && Camera.main != null)
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(StaticController.InputMousePosition());

            // The ray starts at the camera position, follows the pointer ray's direction and has
            // no range limit.
            if (Physics.Raycast(Camera.main.transform.position, ray.direction, out hit, Mathf.Infinity) == true)
            {
                Debug.Log(hit.collider.gameObject.name);
                // Every Actor runs this check on the same click, but only the one owning the hit
                // collider becomes the target.
                if (hit.collider.gameObject == this.gameObject)
                {
                    this.controller.currentTarget = this;
                }
                   
            }
        }
    }


    public virtual void ChangeAnimation(string clip)
    {
        this.animator.CrossFade(clip, 0.2f);
    }
    
}
