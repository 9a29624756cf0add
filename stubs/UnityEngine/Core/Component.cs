// Stand-in for UnityEngine.Component and Behaviour: the parts attached to a GameObject.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Component passes its tag, name and every lookup or message call to the GameObject held in
	/// go; Behaviour tells Engine whenever enabled changes, and enabledQuiet skips that notice.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set { if (go != null) go.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		internal virtual void OnAttached()
		{
		}

		/// <summary>
		/// An undefined tag simply gives false here, whereas Unity reports an error.
		/// </summary>
		public bool CompareTag(string t)
		{
			return go.tag == t;
		}

		public Component GetComponent(Type type)
		{
			return go.GetComponent(type);
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}

		public Component GetComponent(string typeName)
		{
			return go.GetComponent(typeName);
		}

		public Component[] GetComponents(Type type)
		{
			return go.GetComponents(type);
		}

		public T[] GetComponents<T>()
		{
			return go.GetComponents<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return go.GetComponentInChildren(type);
		}

		public T GetComponentInChildren<T>()
		{
			return go.GetComponentInChildren<T>();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return go.GetComponentsInChildren(type);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return go.GetComponentsInChildren(type, includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return go.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			go.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			go.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			go.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessageUpwards(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				Engine.EnabledChanged(this);
			}
		}

		internal bool enabledQuiet
		{
			set { enabledValue = value; }
		}

		public bool isActiveAndEnabled
		{
			get { return enabledValue && go != null && go.activeInHierarchy; }
		}
	}
}
