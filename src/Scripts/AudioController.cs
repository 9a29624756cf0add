using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The game's sound player, one for the whole game (instance). Sounds are asked for by name:
// soundStringList[i] names the clip soundClipList[i]. Everything plays through this object's AudioSource.
[System.Serializable]
public class AudioController : MonoBehaviour {
	[System.NonSerialized]
	public static AudioController instance;
	
	public List<string> soundStringList = new List<string>();
	public List<AudioClip> soundClipList = new List<AudioClip>();
	
	private Dictionary<string, AudioClip> soundDictionary = new Dictionary<string, AudioClip>();
	private List<string> errorFeedbackList = new List<string>();
	private bool errorFeedbackPlaying = false;
	
	public virtual void Awake() {
		instance = this;
		soundDictionary.Clear();
		for(int i = 0; i < soundStringList.Count; i++)
			soundDictionary[soundStringList[i]] = soundClipList[i];
	}
	
	// Music on the controller's own source, looping at the given volume
	public virtual void PlaySong(AudioClip song, float volume) {
		AudioSource source = GetComponent<AudioSource>();
		source.Stop();
		source.clip = song;
		source.loop = true;
		source.volume = volume;
		source.Play();
	}
	
	// A second source for music that runs beside the first; the caller starts it
	public virtual AudioSource AddAudio(AudioClip clip, float volume) {
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		source.volume = volume;
		return source;
	}
	
	// Spoken lines and button sounds; the coroutine lasts as long as the clip
	public virtual IEnumerator PlayRegularAudio(string type) {
		AudioClip clip = null;
		if(!soundDictionary.TryGetValue(type, out clip) || clip == null)
			yield break;
		GetComponent<AudioSource>().PlayOneShot(clip);
		float endTime = Time.realtimeSinceStartup + clip.length;
		while(Time.realtimeSinceStartup < endTime)
			yield return null;
	}
	
	public virtual void PlaySoundEffect(string type) {
		AudioClip clip = null;
		if(soundDictionary.TryGetValue(type, out clip) && clip != null)
			GetComponent<AudioSource>().PlayOneShot(clip);
	}
	
	// Says what went wrong; several faults at once are said one after the other, each once
	public virtual void AddErrorFeedback(string type) {
		if(!errorFeedbackList.Contains(type))
			errorFeedbackList.Add(type);
		if(!errorFeedbackPlaying)
			StartCoroutine(PlayErrorFeedback());
	}
	
	private IEnumerator PlayErrorFeedback() {
		errorFeedbackPlaying = true;
		while(errorFeedbackList.Count > 0) {
			yield return StartCoroutine(PlayRegularAudio(errorFeedbackList[0]));
			errorFeedbackList.RemoveAt(0);
		}
		errorFeedbackPlaying = false;
	}
}
