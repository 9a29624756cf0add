/*
 * Drives a drawer-style register. Coroutines slide the main body and a smaller compartment along
 * their local forward axis, swing a handle, and push rigidbodies it runs into. Each public Do
 * method only starts the matching coroutine, and the coroutines update the opened, smallOpened and
 * animating flags as they move. Slides depend on frame time, so the close paths snap back to
 * positions captured in Start instead of relying on the reverse slide to land exactly. Accept ties
 * the pieces together: it pulls the handle, presses every RegisterButton and closes whichever
 * drawers are open.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Register : MonoBehaviour
{
    /// <summary>
    /// World positions recorded in Start. After a close, Reset and ResetSmall snap back to them so
    /// small per-frame differences in slide distance never build up.
    /// </summary>
    Vector3 startPos;
    Vector3 smallStartPos;

    public bool isAnimating = false;
    public bool opened = false;
    public bool smallOpened = false;
    public bool smallAnimating = false;

    /// <summary>
    /// Lever rotated around its local x axis. handleStart is its rest rotation and the fixed base
    /// of the deny wobble.
    /// </summary>
    [SerializeField] Transform handle;
    Vector3 handleStart;

    public RegisterButton[] registerButtons;
    public Transform smallCompartment;

    public virtual void Start()
    {
        startPos = this.transform.position;

        // If a compartment exists at this hierarchy path, it replaces the inspector-assigned
        // smallCompartment. If none is found, the field keeps its serialized value.
        GameObject c = GameObject.Find("OptimizedRegister/Register/compartmentSmall");
        if (c)
        {
            smallCompartment = c.transform;
            smallStartPos = smallCompartment.position;
        }


        handleStart = handle.localEulerAngles;
    }

    public virtual IEnumerator MoveInDirection(Vector3 direction, float time)
    {
        // Speed is fixed, so time alone sets the distance: a time of 0.5 moves about 1.5 units
        // along direction in local space.
        float speed = 3f;

        float elapsedTime = 0;
        while (elapsedTime < time)
        {
            this.transform.Translate(direction * Time.deltaTime * speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    public virtual void DoOpen()
    {
        StartCoroutine(Open());
    }

    public virtual IEnumerator Open()
    {
        // Because opened is set before the first yield, a second call during the slide exits at
        // once.
        if (opened)
            yield break;

        opened = true;
        isAnimating = true;

        float speed = 3f;
        float time = 0.5f;
        Vector3 dir = Vector3.forward;

        float elapsedTime = 0;
        while (elapsedTime < time)
        {
            // Translate works in local space. At 3 units per second for 0.5 seconds, the drawer
            // moves about 1.5 units forward, varying slightly with frame timing.
            this.transform.Translate(dir * Time.deltaTime * speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        isAnimating = false;
    }

    public virtual void DoOpenSmall()
    {
        StartCoroutine(OpenSmall());
    }

    public virtual IEnumerator OpenSmall()
    {
        // With no small compartment, or one that is already open, the request falls through to
        // opening the main drawer.
        if (!smallCompartment || smallOpened)
        {
            StartCoroutine(Open());
            yield break;
        }

        smallOpened = true;
        smallAnimating = true;

        float speed = 1.5f;
        float time = 0.5f;
        Vector3 dir = Vector3.forward;

        float elapsedTime = 0;
        while (elapsedTime < time)
        {
            // At 1.5 units per second the compartment travels about 0.75 units, half the main
            // drawer's distance.
            smallCompartment.Translate(dir * Time.deltaTime * speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        smallAnimating = false;
    }

    public virtual void DoClose()
    {
        StartCoroutine(Close());
    }

    public virtual IEnumerator Close()
    {
        // The slide runs whatever opened was. The Reset afterwards pins the drawer to startPos, so
        // where it ends does not depend on how far it traveled.
        opened = false;
        isAnimating = true;

        float speed = 3f;
        float time = 0.5f;
        Vector3 dir = -Vector3.forward;

        float elapsedTime = 0;
        while (elapsedTime < time)
        {
            this.transform.Translate(dir * Time.deltaTime * speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        isAnimating = false;

        Reset();
    }

    public virtual void DoCloseSmall(float delay)
    {
        StartCoroutine(CloseSmall(delay));
    }

    public virtual IEnumerator CloseSmall(float delay)
    {
        if (!smallCompartment || !smallOpened)
            yield break;

        // The flag clears before the delay, so a second CloseSmall during the wait returns at
        // once.
        smallOpened = false;
        smallAnimating = true;

        yield return new WaitForSeconds(delay);

        float speed = 1.5f;
        float time = 0.5f;
        Vector3 dir = -Vector3.forward;

        float elapsedTime = 0;
        while (elapsedTime < time)
        {
            smallCompartment.Translate(dir * Time.deltaTime * speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        smallAnimating = false;

        ResetSmall();
    }

    public virtual void DoAccept()
    {
        StartCoroutine(Accept());
    }

    public virtual IEnumerator Accept()
    {
        float speed = 3f;
        float time = 0.5f;
        Vector3 dir = -Vector3.forward;

        float elapsedTime = 0;

        Transform parent = this.transform.parent;

        // StopCoroutine can only find a coroutine that was started by name, so the string overload
        // is used. Restarting it makes repeated accepts begin a fresh lever pull.
        StopCoroutine("LeverAcceptedSequence");
        StartCoroutine("LeverAcceptedSequence");

        for (int i = 0; i < registerButtons.Length; i++)
            registerButtons[i].DoAnimate();


        // This runs in parallel and returns at once if the small compartment is absent or closed.
        // The call therefore has no effect when only the main drawer is open.
        StartCoroutine(CloseSmall(0.7f));

        // The lever and buttons animate even when the drawer is shut; only the slide back is
        // skipped.
        if (!opened)
            yield break;

        isAnimating = true;
        opened = false;

        // This 0.7 second wait matches the CloseSmall delay above, so both drawers start moving
        // back at about the same time.
        yield return new WaitForSeconds(0.7f);

        while (elapsedTime < time)
        {
            this.transform.Translate(dir * Time.deltaTime * speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        isAnimating = false;

        Reset();
    }

    public virtual void DoDeny()
    {
        StartCoroutine(Deny());
    }

    public virtual IEnumerator Deny()
    {
        isAnimating = true;
        float speed = 1f;
        float time = 0.5f;

        Vector3 dir = -Vector3.forward;

        float elapsedTime = 0;

        Vector3 pos = this.transform.position;
        Transform parent = this.transform.parent;

        StopCoroutine("LeverDenySequence");
        StartCoroutine("LeverDenySequence");


        // After 0.2 seconds the drawer shakes: it moves back for the first half of the 0.5 seconds
        // and forward for the second half, about 0.25 units each way at speed 1. The saved
        // position is then restored to cancel any leftover offset.
        yield return new WaitForSeconds(0.2f);

        while (elapsedTime < time)
        {
            if (elapsedTime <= time / 2)
                this.transform.Translate(dir * Time.deltaTime * speed);
            else
                this.transform.Translate(-dir * Time.deltaTime * speed);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        this.transform.position = pos;

        isAnimating = false;
    }

    public virtual void Reset()
    {
        this.transform.position = startPos;
    }

    public virtual void ResetSmall()
    {
        smallCompartment.position = smallStartPos;

    }

    public virtual IEnumerator LeverAcceptedSequence()
    {
        // Starts from the handle's current angles, not handleStart. It swings 90 degrees on x over
        // 0.35 seconds, returns over 0.55 seconds, then sets those starting angles exactly.
        Vector3 start = handle.localEulerAngles;
        Vector3 end = start + new Vector3(90,0,0);

        float time = 0;
        float target = 0.35f;

        while (time < target)
        {
            handle.localEulerAngles = Vector3.Lerp(start, end, time / target);

            time += Time.deltaTime;
            yield return null;
        }

        time = 0;
        target = 0.55f;

        while (time < target)
        {
            handle.localEulerAngles = Vector3.Lerp(end, start, time / target);
            time += Time.deltaTime;
            yield return null;
        }

        handle.localEulerAngles = start;
    }

    public virtual IEnumerator LeverDenySequence()
    {
        // A 20 degree nudge from handleStart: out in 0.15 seconds and back in 0.25. The handle is
        // then set exactly to handleStart, because the last Lerp step stops short of it.
        Vector3 end = handleStart + new Vector3(20, 0, 0);

        float time = 0;
        float target = 0.15f;

        while (time < target)
        {
            handle.localEulerAngles = Vector3.Lerp(handleStart, end, time / target);

            time += Time.deltaTime;
            yield return null;
        }

        time = 0;
        target = 0.25f;

        while (time < target)
        {
            handle.localEulerAngles = Vector3.Lerp(end, handleStart, time / target);
            time += Time.deltaTime;
            yield return null;
        }

        handle.localEulerAngles = handleStart;
    }

    // When the register enters a pile of stuff, make it push them around
    public virtual void OnCollisionEnter(Collision collisionInfo)
    {
        // Pushes the other rigidbody along this register's own direction of travel with a fixed
        // magnitude of 10. Acceleration mode ignores the other body's mass. At rest, velocity is
        // zero and its normalized value is zero, so nothing is pushed. A Rigidbody must be on this
        // object.
        float speed = 10;
        Vector3 direction = this.GetComponent<Rigidbody>().velocity;
        Vector3 push = direction.normalized * speed;

        if (collisionInfo.rigidbody != null)
            collisionInfo.rigidbody.AddForce(push, ForceMode.Acceleration);
    }
}
