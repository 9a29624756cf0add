/*
 * Drives a character's looping animation and its costume variants. Awake uses
 * StaticController.instance.shopVersion (empty, "2" or "3") to pick a shop asset object and keeps
 * its AssetScript. Main resolves the Animation component, and Update crossfades toward
 * animationName every frame, so ChangeAnimation only has to switch the name. MoveTo and LookAt are
 * coroutines that ease position and heading toward targets. The two material methods swap the
 * renderer material and attach hat or sword prefabs to skeleton bones.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class AnimSingle : MonoBehaviour
{
    private GameObject assetsObject;
    private AssetScript shopAssets;

    private Animation animator;
    public String animationName = string.Empty;
    public GameObject indianaHat;
    public GameObject pirateHat;
    public GameObject pirateSword;

    // Use this for initialization
    public virtual void Awake()
    {
        // For any other shopVersion value, shopAssets stays unset, and IndianaMaterials reads it.
        if (StaticController.instance.shopVersion == string.Empty)
        {
            assetsObject = GameObject.Find("Shop1Assets");
            shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
        }

        else if (StaticController.instance.shopVersion == "2")
        {
            assetsObject = GameObject.Find("Shop2Assets");
            shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
        }
        else if (StaticController.instance.shopVersion == "3")
        {
            assetsObject = GameObject.Find("Shop3Assets");
            shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
        }

    }

    // Use this for initialization
    public virtual void Start()
    {
        // Start reads animator, so Main must have set it first. Only an existing clip gets loop
        // mode and normal speed.
        if (animator[animationName])
        {
            animator[animationName].clip.wrapMode = WrapMode.Loop;
            animator[animationName].speed = 1f;

        }

    }

    public virtual void Update()
    {
        // Repeating the 0.2 second crossfade each frame keeps blending toward animationName, so a
        // ChangeAnimation call takes effect on the next frame.
        animator.CrossFade(animationName, 0.2f);
    }

    public virtual bool HaveAnimation(String name)
    {
        return animator[name] ? true : false;
    }

    public virtual void ChangeAnimation(String name)
    {
        Debug.Log(animator[name]);
        // An unknown name is ignored and animationName keeps its previous clip.
        if (animator[name])
        {
            animator[name].clip.wrapMode = WrapMode.Loop;
            animator[name].speed = 1f;
            animationName = name;
        }
    }

    public virtual IEnumerator MoveTo(Vector3 dest, Transform lookTarget)
    {
        
        // Each frame the Lerp moves the object deltaTime of the remaining distance, so motion
        // slows near dest. For example, 10 units away at 60 fps, it moves about 0.17 units. The
        // loop ends within 0.5 units.
        while (Vector3.Distance(transform.position, dest) > 0.5)
        {
            transform.position = Vector3.Lerp(transform.position, dest, Time.deltaTime * 1);
            // A new LookAt coroutine is started on every frame of the move.
            StartCoroutine(LookAt(lookTarget));
            yield return null;
        }
    }

    public virtual IEnumerator LookAt(Transform target)
    {
        Vector3 lookPosition = target.position;
        // Setting the target's height to the character's own keeps the turn around the vertical
        // axis.
        lookPosition.y = transform.position.y;
        Quaternion rotation = Quaternion.LookRotation(lookPosition - transform.position);

        // Stops once within 10 degrees of the target rotation.
        while (Quaternion.Angle(transform.rotation, rotation) > 10)
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 10);
            yield return null;
        }
    }

    public virtual void PirateHakeMaterials()
    {
        // Looks up Shop3Assets directly rather than using the shopAssets chosen in Awake.
        GameObject assetsObject = GameObject.Find("Shop3Assets");
        AssetScript shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
        Renderer renderer = (Renderer)GetComponentInChildren(typeof(Renderer));

        renderer.material = shopAssets.ghostHakeMaterial;

        // The hat takes the headtip bone's pose and is parented to it so it follows the head.
        Transform headTip = transform.Find("pelvis/spine1/spine2/neck/head/headtip");
        GameObject hat = (GameObject)Instantiate(pirateHat, headTip.position, headTip.rotation);
        hat.transform.parent = headTip;

        Transform pelvis = transform.Find("pelvis");
        GameObject sword = (GameObject)Instantiate(pirateSword, pelvis.position, pelvis.rotation);
        sword.transform.parent = pelvis;
    }

    public virtual void IndianaMaterials()
    {
        Renderer renderer = (Renderer)GetComponentInChildren(typeof(Renderer));

        renderer.material = shopAssets.indianaMaterial;

        Transform headTip = transform.Find("pelvis/spine1/spine2/neck/head/headtip");
        GameObject hat = (GameObject)Instantiate(indianaHat, headTip.position, headTip.rotation);
        hat.transform.parent = headTip;
    }


    public virtual void Main()
    {
        if (GetComponent<Animation>() == null)
            animator = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
        else
        {
            animator = GetComponent<Animation>();
        }
    }
}
