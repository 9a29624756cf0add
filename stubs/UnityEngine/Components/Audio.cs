// Stand-ins for UnityEngine's AudioSource and AudioListener: playing logs the clip's name and lasts the clip's length.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float startedAt;
		float oneShotsUntil = float.NegativeInfinity;

		public bool isPlaying
		{
			get
			{
				float now = Time.unscaledTime;
				if (now < oneShotsUntil) return true;
				return playing && clip != null && (loop || now < startedAt + clip.length);
			}
		}

		public void Play()
		{
			if (clip == null || !isActiveAndEnabled) return;
			Engine.Log("audio", clip.name);
			playing = true;
			startedAt = Time.unscaledTime;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !isActiveAndEnabled) return;
			Engine.Log("audio", clip.name);
			oneShotsUntil = Math.Max(oneShotsUntil, Time.unscaledTime + clip.length);
		}

		public void Stop()
		{
			playing = false;
			oneShotsUntil = float.NegativeInfinity;
		}
	}

	// Where sounds are heard from; volume is the master volume (sounds are still logged at 0).
	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
