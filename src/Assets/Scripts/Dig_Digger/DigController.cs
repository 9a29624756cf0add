/*
 * Runs the per-frame input loop of a digging minigame. It decides whether a click should be
 * ignored because of GUI buttons or a non-game screen, raycasts a left click, and then responds to
 * whatever was hit: a hamster, a coin, a breakable or plain block, or a chest. SmashBlock replaces
 * a smashed block with a tool and a randomly textured crack, which is kept in crackList.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

public partial class DigController : MonoBehaviour
{
    public virtual void Update()
    {
        AudioUpdate();
        var vector = StaticController.GUIMousePosition();
        shopScroll.DoUpdate(true);
        progressionScroll.DoUpdate(true);
        DebugInput();
        if (StaticController.instance)
        {
            // Clicks are ignored while the GUI is locked, while the pointer is over the back or
            // shop button, while it is over the tutorial panel or its close button with the
            // tutorial showing, or in any menu-like state. Without a StaticController instance,
            // the previous value is kept.
            ignoringRaycast = StaticController.instance.GUILocked
                              || StaticController.ScaledRect(backButtonRect).Contains(vector)
                              || StaticController.ScaledRect(shopButtonRect).Contains(vector)
                              || StaticController.ScaledRect(tutCloseButton).Contains(vector) && displayGameTutorial
                              || StaticController.ScaledRect(tutRect).Contains(vector) && displayGameTutorial
                              || GUIState == DigGUIState.Menu
                              || GUIState == DigGUIState.Progression
                              || GUIState == DigGUIState.Practice
                              || GUIState == DigGUIState.Cinematic
                              || GUIState == DigGUIState.Shop;
        }

        var ray = Camera.main.ScreenPointToRay(StaticController.InputMousePosition());
        // The cast starts at the camera, follows the ray's direction with no length limit and
        // stores the result in the hit field. No click counts while throwing is true.
        if (Input.GetMouseButtonDown(0) && !ignoringRaycast
                                        &&
                                        Physics.Raycast(Camera.main.transform.position, ray.direction, out hit,
                                            float.PositiveInfinity) && !throwing)
        {
            var point = new Vector3();
            var distance = 0f;
            if (plane.Raycast(ray, out distance))
                point = ray.GetPoint(distance);
            if (hit.transform.tag == "Hamster")
            {
                var hamster = hit.transform.GetComponent("DigHamster") as DigHamster;
                GotHamsterHit(hamster);
            }
            else if (hit.transform.tag == "ZenCoin")
            {
                var coin = hit.transform.GetComponent("DigCoin") as DigCoin;
                AddZen(coin.val);
                coin.Collected();
                PlayRegularAudio("CoinPickup", false, 0.4f);
            }
            else if (hit.transform.gameObject.CompareTag("DigBlock") && playerClickToBreak > 0)
            {
                // Each smash spends one playerClickToBreak. At zero, block clicks fall through to
                // the tap branch below, which only plays an effect and a sound.
                playerClickToBreak--;
                SmashBlock(hit.transform.gameObject);
                StartCoroutine(digToolShower.Use());
                PlayRegularAudio("LevelComplete2", false);
            }
            else if (hit.transform.gameObject.CompareTag("DigBlock"))
            {
                var tobj = Instantiate(blockTapEffect, hit.point + new Vector3(0, 0.5f, 0), Quaternion.identity);
                var digEffect = tobj.GetComponent("DigEffect") as DigEffect;
                digEffect.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                digEffect.Emit((int)digMaterial);
                PlayRegularAudio("LevelComplete1", false);
            }
            else if (hit.transform.gameObject.name == "DigChest(Clone)")
            {
                var chest = hit.transform.GetComponent("DigChest") as DigChest;
                StartCoroutine(chest.Open(this, (int)currentProgItem.m_content.m_content));
            }
        }

        if (GUIState == DigGUIState.Game)
            for (var i = 0; i < gui_objects.Count; i++)
            {
                var obj = gui_objects[i];
                obj.Update();
            }

        // CheckDead runs in every GUI state, even when the Update calls above were skipped.
        for (var i = 0; i < gui_objects.Count; i++) gui_objects[i].CheckDead();
    }

    public virtual void LateUpdate()
    {
        // This runs after every Update of the frame, so prevClickCheck only holds within a single
        // frame.
        prevClickCheck = false;
    }

    public virtual void SmashBlock(GameObject obj)
    {
        // Destroy takes effect at the end of the frame, so untagging stops the block from counting
        // as a DigBlock before then.
        obj.tag = "Untagged";
        // The tool goes 0.2 above the block's top face and the crack goes 0.1 above it. For a
        // block at y 1 with a collider half-height of 0.5, the tool sits at 1.7 and the crack at
        // 1.6.
        var gobj = Instantiate(digTool, obj.transform.position + new Vector3(0, obj.transform.GetComponent<Collider>().bounds.extents.y + 0.2f, 0), Quaternion.identity);
        var tool = gobj.GetComponent("DigTool") as DigTool;
        tool.SpawnTool((int)digMaterial);
        var cobj = Instantiate(digCrack, obj.transform.position + new Vector3(0, obj.transform.GetComponent<Collider>().bounds.extents.y + 0.1f, 0), Quaternion.identity);
        var crackMaterial = cobj.GetComponent<Renderer>().material;
        crackMaterial.mainTexture = crackTextures[UnityEngine.Random.Range(0, crackTextures.Length)];
        crackList.Add(cobj);
        Destroy(obj);
    }
}
