// Stand-in for UnityEngine.Object: names, destruction at the end of the frame, cloning, and the "destroyed equals null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal static readonly List<WeakReference<Object>> all = new List<WeakReference<Object>>();
		int instanceId;
		string objectName = "";
		internal bool destroyed;
		internal bool destroyPending;

		public Object()
		{
			instanceId = nextId++;
			all.Add(new WeakReference<Object>(this));
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			// Uses the short type name, giving "Cube (GameObject)", whereas Unity prints the full
			// name, as in "Cube (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other) || (other == null && destroyed);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object o)
		{
			Destroy(o, 0f);
		}

		public static void Destroy(Object o, float t)
		{
			if (IsNull(o)) return;
			Engine.ScheduleDestroy(o, t);
		}

		public static void DestroyImmediate(Object o)
		{
			if (IsNull(o)) return;
			Engine.DestroyNow(o);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject;
			if (go == null && o is Component) go = ((Component)o).gameObject;
			// A child object makes its whole root persistent here, whereas Unity logs a warning
			// that this only works for root GameObjects.
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		internal virtual void OnEngineDestroy()
		{
		}

		internal Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = nextId++;
			all.Add(new WeakReference<Object>(o));
			return o;
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Engine.Clone(original, position, rotation);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (Object o in Live(type))
			{
				Component c = o as Component;
				GameObject go = c != null ? c.gameObject : o as GameObject;
				if (go != null && (!go.activeInHierarchy || go.InPrefab)) continue;
				if (c is Behaviour && !((Behaviour)c).enabled) continue;
				list.Add(o);
			}
			return ToTypedArray(list, type);
		}

		internal static IEnumerable<Object> Live(Type type)
		{
			all.RemoveAll(w => !w.TryGetTarget(out Object t) || t.destroyed);
			foreach (WeakReference<Object> w in all.ToArray())
			{
				if (w.TryGetTarget(out Object o) && type.IsInstanceOfType(o)) yield return o;
			}
		}

		internal static Object[] ToTypedArray(IList list, Type type)
		{
			Array arr = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
			return (Object[])arr;
		}
	}
}
