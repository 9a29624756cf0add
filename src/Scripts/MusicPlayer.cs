/*
 * Plays music through the AudioSource on the same object, with volume fades in and out at 0.3 per
 * second. Both fades share one fading flag, so any fade started while another is running ends at
 * once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MusicPlayer : MonoBehaviour {

	bool fading;
	/// <summary>
	/// Target volume for FadeIn; at 0.3 per second, a fade from 0 to 0.2 takes about two-thirds of
	/// a second.
	/// </summary>
	public float defaultVolume;

	public MusicPlayer()
	{
		defaultVolume = 0.2f;
	}
	
	public virtual void Play(AudioClip clip, bool loop, bool fromZero)
	{
		this.GetComponent<AudioSource>().clip = clip;
		this.GetComponent<AudioSource>().loop = loop;
		if(fromZero)
		{
			// Stopping all coroutines ends any running fade, which never got to clear fading, so
			// the flag is reset here to keep the fade-in below from being skipped.
			StopAllCoroutines();
			fading = false;
			this.GetComponent<AudioSource>().volume = 0;
			StartCoroutine(FadeIn());
		}
		this.GetComponent<AudioSource>().Play();
	}
	
	public virtual IEnumerator Play(AudioClip[] clips, bool loop, bool fromZero)
	{	
		yield return StartCoroutine(FadeOut(true));
		// clips needs at least one entry; Random.Range with ints excludes the upper bound, so any
		// index from 0 to Length-1 can be chosen.
		this.GetComponent<AudioSource>().clip = clips[Random.Range(0,clips.Length)];
		this.GetComponent<AudioSource>().loop = loop;
		if(fromZero)
		{
			this.GetComponent<AudioSource>().volume = 0;
			StartCoroutine(FadeIn());
		}
		this.GetComponent<AudioSource>().Play();
		StartCoroutine(FadeIn());
	}
	
	public virtual IEnumerator FadeOut(bool completely)
	{
		if(fading){yield break;}
		
		fading = true;
		// With completely false, the fade stops once the volume reaches 0.05 or below, leaving the
		// music quietly audible.
		while((this.GetComponent<AudioSource>().volume > 0 && completely == true) || (this.GetComponent<AudioSource>().volume > 0.05f && !completely))
		{
			this.GetComponent<AudioSource>().volume = Mathf.MoveTowards(this.GetComponent<AudioSource>().volume, 0, Time.deltaTime * 0.3f);
			yield return null;
		}
		fading = false;
	}
		
	public virtual IEnumerator FadeIn()
	{
		if(fading){yield break;}
		
		fading = true;
		while(this.GetComponent<AudioSource>().volume < defaultVolume)
		{
			this.GetComponent<AudioSource>().volume = Mathf.MoveTowards(this.GetComponent<AudioSource>().volume, defaultVolume, Time.deltaTime * 0.3f);
			yield return null;
		}
		fading = false;
	}
	
	public virtual void Stop()
	{
		this.GetComponent<AudioSource>().Stop();
	}
	
	public virtual void Main()
	{
	}
}
