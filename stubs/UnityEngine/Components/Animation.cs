// Stand-ins for UnityEngine's legacy Animation, AnimationState, AnimationClip, WrapMode, QueueMode: named states made on demand, timed each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2
	}

	public enum QueueMode
	{
		PlayNow = 2
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	[Serializable]
	public sealed class AnimationState
	{
		string stateName;
		AnimationClip stateClip;
		WrapMode mode;
		public float speed = 1f;
		public int layer;
		public float time;
		public bool enabled;
		internal float weight;
		internal float targetWeight;
		internal float fadeRate;

		internal AnimationState(string name, AnimationClip clip)
		{
			stateName = name;
			stateClip = clip;
		}

		public static implicit operator bool(AnimationState s)
		{
			return s != null;
		}

		public string name
		{
			get { return stateName; }
		}

		public AnimationClip clip
		{
			get { return stateClip; }
		}

		public float length
		{
			get { return stateClip != null ? stateClip.length : 1f; }
		}

		// Default here means: the clip's wrap mode, else the Animation's.
		public WrapMode wrapMode
		{
			get { return mode != WrapMode.Default || stateClip == null ? mode : stateClip.wrapMode; }
			set { mode = value; }
		}

		internal void Rewind()
		{
			enabled = false;
			time = 0f;
			weight = 0f;
			targetWeight = 0f;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> instances = new List<Animation>();
		List<AnimationState> states = new List<AnimationState>();
		List<string> queued = new List<string>();
		AnimationClip defaultClip;
		public WrapMode wrapMode;

		internal override void OnAttached()
		{
			instances.Add(this);
		}

		internal override void OnEngineDestroy()
		{
			instances.Remove(this);
		}

		// Unknown names get a new state with a blank clip of that name (length 1 s).
		public AnimationState this[string name]
		{
			get { return State(name); }
		}

		AnimationState State(string name)
		{
			if (name == null) return null;
			foreach (AnimationState s in states)
			{
				if (s.name == name) return s;
			}
			AnimationClip clip = new AnimationClip();
			clip.name = name;
			AnimationState made = new AnimationState(name, clip);
			states.Add(made);
			if (defaultClip == null) defaultClip = clip;
			return made;
		}

		public AnimationClip clip
		{
			get { return defaultClip; }
			set { defaultClip = value; }
		}

		public bool isPlaying
		{
			get { return states.Exists(s => s.enabled); }
		}

		public IEnumerator GetEnumerator()
		{
			return states.ToArray().GetEnumerator();
		}

		public int GetClipCount()
		{
			return states.Count;
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = State(name);
			return s != null ? s.clip : null;
		}

		public void RemoveClip(string clipName)
		{
			states.RemoveAll(s => s.name == clipName);
			if (defaultClip != null && !states.Exists(s => s.clip == defaultClip)) defaultClip = null;
		}

		// Starts the state at once (going on if it already plays) and stops the others in its layer.
		public bool Play(string animation)
		{
			AnimationState s = State(animation);
			if (s == null) return false;
			foreach (AnimationState o in states)
			{
				if (o != s && o.layer == s.layer) o.Rewind();
			}
			s.enabled = true;
			s.weight = 1f;
			s.targetWeight = 1f;
			s.fadeRate = 0f;
			return true;
		}

		public void CrossFade(string animation)
		{
			CrossFade(animation, 0.3f);
		}

		// Fades the state in over fadeLength seconds and the others in its layer out; they stop when faded out.
		public void CrossFade(string animation, float fadeLength)
		{
			if (fadeLength <= 0f)
			{
				Play(animation);
				return;
			}
			AnimationState s = State(animation);
			if (s == null) return;
			if (!s.enabled)
			{
				s.time = 0f;
				s.weight = 0f;
				s.enabled = true;
			}
			s.targetWeight = 1f;
			s.fadeRate = 1f / fadeLength;
			foreach (AnimationState o in states)
			{
				if (o != s && o.layer == s.layer && o.enabled)
				{
					o.targetWeight = 0f;
					o.fadeRate = 1f / fadeLength;
				}
			}
		}

		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			AnimationState s = State(animation);
			if (queue == QueueMode.PlayNow || !isPlaying)
			{
				if (s != null) s.Rewind();
				Play(animation);
			}
			else if (s != null)
			{
				queued.Add(animation);
			}
			return s;
		}

		public void Stop()
		{
			foreach (AnimationState s in states) s.Rewind();
			queued.Clear();
		}

		public void Stop(string name)
		{
			AnimationState s = states.Find(x => x.name == name);
			if (s != null) s.Rewind();
		}

		// Once (the fallback) stops and rewinds a state at the end of its length; Loop runs on.
		void Step(float dt)
		{
			foreach (AnimationState s in states)
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				if (s.fadeRate > 0f)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.targetWeight, s.fadeRate * dt);
					if (s.weight == s.targetWeight) s.fadeRate = 0f;
					if (s.weight <= 0f && s.targetWeight <= 0f)
					{
						s.Rewind();
						continue;
					}
				}
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode != WrapMode.Loop && (s.time >= s.length || s.time < 0f)) s.Rewind();
			}
			if (queued.Count > 0 && !isPlaying)
			{
				string next = queued[0];
				queued.RemoveAt(0);
				Play(next);
			}
		}

		// Called by the engine's frame loop once a frame with the frame's (scaled) delta time.
		internal static void StepAll(float dt)
		{
			foreach (Animation a in instances.ToArray())
			{
				if (a.enabled && !a.destroyed && a.go.activeInHierarchy && !a.go.InPrefab) a.Step(dt);
			}
		}
	}
}
