// Stand-in for UnityEngine.MonoBehaviour with its coroutines and Invoke timers, and the yield instructions the game uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		internal float resumeAt;
		internal bool endOfFrame;
		internal Coroutine waitFor;
		internal int lastStepFrame = -1;

		internal void Step()
		{
			lastStepFrame = Time.frameCount;
			while (!finished)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Engine.LogException(e);
					finished = true;
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) finished = true;
					continue;
				}
				object y = top.Current;
				if (y is WaitForSeconds)
				{
					resumeAt = Time.time + ((WaitForSeconds)y).seconds;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					endOfFrame = true;
					return;
				}
				if (y is Coroutine)
				{
					Coroutine c = (Coroutine)y;
					if (c.finished) continue;
					waitFor = c;
					return;
				}
				if (y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				// Every other yield, WaitForFixedUpdate included, just resumes on a later frame
				// here, whereas Unity resumes after WaitForFixedUpdate only once the next physics
				// step has run.
				return;
			}
		}

		internal bool Ready
		{
			get
			{
				if (finished || endOfFrame || lastStepFrame == Time.frameCount) return false;
				if (waitFor != null)
				{
					if (!waitFor.finished) return false;
					waitFor = null;
				}
				return Time.time >= resumeAt;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, Engine.NoArg);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			if (!Engine.Call(this, methodName, value, out result) || !(result is IEnumerator))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, (IEnumerator)result, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, c => c.methodName == methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutines(this, c => c.routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutines(this, c => c == routine);
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Engine.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
