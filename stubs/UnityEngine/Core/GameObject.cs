// Stand-in for UnityEngine.GameObject: components, tag, layer, active state, lookups by name, path and tag, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent;
		internal bool prefab;
		bool activeSelfValue = true;
		public string tag = "Untagged";
		/// <summary>
		/// Any int is kept here with no check; Unity accepts only layers 0 to 31 and reports an
		/// error otherwise.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			AddComponent(typeof(Transform));
		}

		public GameObject(string name, params Type[] types) : this(name)
		{
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfValue; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		internal bool InPrefab
		{
			get { return transform.root.gameObject.prefab; }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			Engine.ActiveChanged(this, wasActive);
		}

		internal void SetActiveQuiet(bool value)
		{
			activeSelfValue = value;
		}

		public bool CompareTag(string t)
		{
			return tag == t;
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.name = name;
			c.go = this;
			components.Add(c);
			c.OnAttached();
			Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(string typeName)
		{
			foreach (Component c in components)
			{
				for (Type t = c.GetType(); t != null && !c.destroyed; t = t.BaseType)
				{
					if (t.Name == typeName) return c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return (Component[])ToTypedArray(list, type);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform.children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return (Component[])ToTypedArray(list, type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, list);
			return list.ConvertAll(c => (T)(object)c).ToArray();
		}

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			foreach (Transform child in transform.children) child.gameObject.CollectInChildren(type, includeInactive, list);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent) received |= Engine.Send(t.gameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == parts[i];
				}
				if (match && (!rooted || t.parent == null)) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// Any tag string is searched here, and an unknown one simply finds nothing and gives
			// null; Unity throws for a tag that is not defined in its tag list.
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && go.tag == tag) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// As with FindWithTag, an undefined tag gives an empty array here instead of Unity's
			// exception.
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && go.tag == tag) list.Add(go);
			}
			return list.ToArray();
		}

		public static IEnumerable<GameObject> All
		{
			get { return Engine.SceneObjects(); }
		}
	}
}
