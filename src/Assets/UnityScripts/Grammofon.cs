/*
 * Plays a record when an object tagged MusicDisc enters its trigger. It notifies the pen, has the
 * incoming disc remove itself, and shows and spins its own disc for ten seconds. While idle,
 * SetWiggle can pulse its scale. Start turns off emission on every child particle system and hides
 * the disc.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Grammofon : MonoBehaviour
{
	public Pen myPen;

	public bool playing = false;

	public Transform myDisc;

	private ParticleSystem partSystem;

	private bool wiggle;

	public virtual void Start()
	{
		var particle_components = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem ps in particle_components)
		{
			var em = ps.emission;
			em.enabled = false;
		}
		myDisc.GetComponent<Renderer>().enabled = false;
	}

	public virtual void Update()
	{
		if (playing) myDisc.Rotate(new Vector3(0, 5, 0));
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		print("Collided with " + other.gameObject.tag);
		// The !playing check ignores discs that arrive during playback.
		if (other.gameObject.tag == "MusicDisc" && !playing)
		{
			SetWiggle(false);
			myPen.MusicPlayed();
			playing = true;
			MusicDisc musicComp = other.gameObject.GetComponent("MusicDisc") as MusicDisc;
			musicComp.KillMe();
			myDisc.GetComponent<Renderer>().enabled = true;
			// Stopping before starting keeps a single Play timer running.
			StopCoroutine("Play");
			StartCoroutine("Play");
		}
	}
	public virtual void SetWiggle(bool val)
	{
		// Requests are ignored during playback, so the wiggle switched off on entry stays off.
		if (playing) return;
		wiggle = val;
		StopCoroutine("Wiggle");
		if (wiggle) StartCoroutine("Wiggle");
	}

	public virtual IEnumerator Wiggle()
	{
		Vector3 defaultScale = transform.localScale;
		while (wiggle)
		{
			// The offset swings between 0 and 0.14, so each axis varies by ±0.07 around its
			// default. At offset 0 each axis is 0.07 smaller than its default.
			float offset = Mathf.PingPong(Time.time * 0.5f, 0.14f);
			transform.localScale = new Vector3(defaultScale.x - 0.07f + offset, defaultScale.y - 0.07f + offset, defaultScale.z - 0.07f + offset);
			yield return null;
		}
	}
	public virtual IEnumerator Play()
	{
		yield return new WaitForSeconds(10);
		playing = false;
		myDisc.GetComponent<Renderer>().enabled = false;
		yield return new WaitForSeconds(15);
	}

	public virtual void Main()
	{
	}
}
