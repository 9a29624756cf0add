/*
 * Keeps the object facing the main camera and makes it bounce by pulsing its scale while moving is
 * false. Rise and RiseFast float it upward and destroy it, Rise pausing for a laugh played through
 * the Hake cinematic's audio source. Awake needs the main camera's CameraControl and objects named
 * HakeCinematic(Clone) and Shop2Assets, or later calls hit null.
 */
using UnityEngine;
using System.Collections;

public class GhostHamster : MonoBehaviour
{
    private CameraControl cameraScript;

    private int dir;

    private float startX;

    private bool moving;

    private GameObject hake;

    private AssetScript shopAssets;

    public virtual void Awake()
    {
        cameraScript = ((CameraControl) ((Camera.main.GetComponent("CameraControl"))));
        startX = transform.position.x;
        transform.LookAt(cameraScript.transform);
        hake = GameObject.Find("HakeCinematic(Clone)");
        var temp = GameObject.Find("Shop2Assets");
        shopAssets = ((AssetScript) ((temp.GetComponent("AssetScript"))));
        StartCoroutine("BoingStart");
    }

    public virtual IEnumerator Rise()
    {
        // Lerping toward 5 slows as it nears, so the loop stops at 4 rather than waiting for 5;
        // the later climb is linear at 3 units per second up to 10.
        while (transform.position.y < 4f)
        {
            var pos = transform.position;
            pos.y = Mathf.Lerp(pos.y, 5, Time.deltaTime * 1);
            transform.position = pos;
            yield return null;
        }

        hake.GetComponent<AudioSource>().PlayOneShot(shopAssets.ghostSinisterLaugh) ;
        yield return new WaitForSeconds(3f);
        while (transform.position.y < 10)
        {
            var pos = transform.position;
            pos.y = pos.y + 3 * Time.deltaTime;
            transform.position = pos;
            yield return null;
        }

        Destroy(gameObject);
    }

    public virtual IEnumerator RiseFast()
    {
        while (transform.position.y < 15)
        {
            var pos = transform.position;
            pos.y = pos.y + 4 * Time.deltaTime;
            transform.position = pos;
            yield return null;
        }

        Destroy(gameObject);
    }

    public virtual void BoingStart()
    {
        StartCoroutine(Boing());
    }

    public virtual IEnumerator Boing()
    {
        while (!moving)
        {
            int i;
            for (i = 0; (i < 3); i++)
            {
                float time = 1.15f;
                float elapsedTime = 0;
                // Each pulse runs 1.15 s; with timeScale at 0 the loop exits without yielding, so
                // pulses are skipped and the scale snaps back to 1.
                while (!(elapsedTime >= time) && Time.timeScale > 0)
                {
                    // For the first quarter, about 0.29 s, x and z grow by 0.006 per frame, then
                    // shrink by 0.002 per frame, so the swell depends on frame rate.
                    if (!(elapsedTime >= (time / 4)))
                    {
                        transform.localScale =
                            transform.localScale - new Vector3(-0.006f, 0, -0.006f) ;
                    }
                    else
                    {
                        transform.localScale =
                            transform.localScale + new Vector3(-0.002f, 0, -0.002f) ;
                    }

                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
            }

            transform.localScale = new Vector3(1, 1, 1);
            yield return null;
        }
    }

    public virtual void Update()
    {
        transform.LookAt(cameraScript.transform);
    }
}
