/*
 * Animates one register key as a short burst of presses. Awake caches the transform and its
 * resting local position. DoAnimate restarts the Animate coroutine by name, so a new call cancels
 * any press already in progress.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class RegisterButton : MonoBehaviour
{
    Transform MyTransform;
    Vector3 startPosition;

	public virtual void Awake ()
	{
        MyTransform = this.transform;
        this.startPosition = MyTransform.localPosition;
	}

    public virtual void DoAnimate()
    {
        StopCoroutine("Animate");
        StartCoroutine("Animate");
    }

    public virtual IEnumerator Animate()
    {
        Vector3 end = this.startPosition - new Vector3(0, 0.05f, 0.05f);

        // When StaticController.instance.shopVersion is empty, the press becomes a straight 0.06
        // drop with no z travel.
        if (StaticController.instance.shopVersion == string.Empty)
            end = this.startPosition - new Vector3(0, 0.06f, 0f);

        float time = 0;
        float target = 0.1f;

        // The int overload excludes its upper bound, so each call makes 1 to 3 presses. Each press
        // waits a random 0.05 to 0.45 seconds, goes down in 0.15 seconds and up in 0.25, then
        // snaps to rest.
        int loops = Random.Range(1, 4);
        for (int i = 0; i < loops; i++)
        {
            time = 0;
            target = 0.15f;

            yield return new WaitForSeconds(Random.Range(0.05f, 0.45f));

            while (time < target)
            {
                MyTransform.localPosition = Vector3.Lerp(startPosition, end, time / target);

                time += Time.deltaTime;
                yield return null;
            }

            time = 0;
            target = 0.25f;

            while (time < target)
            {
                MyTransform.localPosition = Vector3.Lerp(end, startPosition, time / target);
                time += Time.deltaTime;
                yield return null;
            }

            MyTransform.localPosition = this.startPosition;
        }
    }
}
