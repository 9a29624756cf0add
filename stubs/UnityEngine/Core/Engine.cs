// The headless host of this Unity stand-in: settings, the log, the life cycle of behaviours, the frame loop, scenes and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Engine keeps static lists of objects, behaviours, coroutines, invokes and timed destroys,
	/// and Frame drives them in a fixed order: pending Starts, a queued scene change, FixedUpdate,
	/// physics, Update, animation, coroutines, invokes, LateUpdate, GUI passes, end-of-frame
	/// coroutines, due destroys, a second scene check, then advancing time. Messages go through
	/// Call, which finds a method by name and argument count through cached reflection and logs any
	/// exception it throws. Clone builds the copied tree while suspendAwake holds back Awake,
	/// copies fields so that references inside the tree point at the copies, and only then
	/// activates the new behaviours.
	/// </summary>
	public static class Engine
	{
		public static class Settings
		{
			public static string BackendUrl = "";
			public static int Seed = 1;
			public static string PrefsFile;
			public static string ResourcesPath;
			public static string DataPath;
		}

		public static Action<string, string> LogSink = (kind, text) => Console.WriteLine("[" + kind + "] " + text);
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
		public static string ActiveScene = "";
		public static bool QuitRequested;
		internal static readonly object NoArg = new object();

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static int suspendAwake;

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string name;
			public float at;
			public float rate;
		}

		public static void Log(string kind, string text)
		{
			LogSink(kind, text);
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string where = "";
			if (e.StackTrace != null)
			{
				string[] lines = e.StackTrace.Split('\n');
				where = lines.Length > 0 ? " " + lines[0].Trim() : "";
			}
			Log("log", "Exception: " + e.GetType().Name + ": " + e.Message + where);
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !go.InPrefab) yield return go;
			}
		}

		public static void MakePrefab(GameObject go)
		{
			go.prefab = true;
			go.persistent = true;
		}

		// ---- life cycle ----

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.Add(mb);
			if (suspendAwake == 0) Activate(mb);
		}

		static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.activeInHierarchy || mb.gameObject.InPrefab) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake");
				if (mb.destroyed) return;
			}
			if (mb.enabled) Message(mb, "OnEnable");
			if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive || go.InPrefab) return;
			foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (now)
				{
					if (mb.gameObject.activeInHierarchy) Activate(mb);
				}
				else if (mb.awoken)
				{
					if (mb.enabled) Message(mb, "OnDisable");
					StopCoroutines(mb, c => true);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			Message(mb, mb.enabled ? "OnEnable" : "OnDisable");
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		static void RunStarts()
		{
			for (int round = 0; round < 10 && pendingStart.Count > 0; round++)
			{
				MonoBehaviour[] list = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (MonoBehaviour mb in list)
				{
					if (mb.destroyed || mb.started) continue;
					if (!Live(mb))
					{
						pendingStart.Add(mb);
						continue;
					}
					mb.started = true;
					Message(mb, "Main");
					object result;
					if (!mb.destroyed && Call(mb, "Start", NoArg, out result) && result is IEnumerator)
					{
						StartCoroutine(mb, (IEnumerator)result, "Start");
					}
				}
				if (pendingStart.TrueForAll(mb => !Live(mb))) break;
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && Live(mb)) Message(mb, message);
			}
		}

		// ---- the frame ----

		public static void Frame()
		{
			Input.BeginFrame();
			RunStarts();
			// a scene change asked for by a Start (a redirecting first scene) happens before that scene updates or draws
			if (pendingScene != null) DoLoadScene();
			// FixedUpdate and Physics.Simulate run exactly once per frame and use Time.deltaTime,
			// whereas Unity runs them zero or more times per frame on its fixed timestep.
			Broadcast("FixedUpdate");
			Physics.Simulate(Time.deltaTime);
			Broadcast("Update");
			Animation.StepAll(Time.deltaTime);
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!c.finished && OwnerGone(c)) c.finished = true;
				if (c.Ready) c.Step();
			}
			RunInvokes();
			Broadcast("LateUpdate");
			while (GUIRecorder.EventPending) GUIPass();
			GUIPass();
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.endOfFrame && !c.finished)
				{
					c.endOfFrame = false;
					if (OwnerGone(c)) c.finished = true;
					else c.Step();
				}
			}
			coroutines.RemoveAll(c => c.finished);
			RunDestroys();
			if (pendingScene != null) DoLoadScene();
			Time.Advance();
		}

		static void GUIPass()
		{
			GUIRecorder.BeginPass();
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.started || !Live(mb) || FindMethod(mb.GetType(), "OnGUI", 0) == null) continue;
				GUIRecorder.BeginOnGUI();
				Message(mb, "OnGUI");
			}
			GUIRecorder.EndPass();
		}

		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name, int args)
		{
			string key = type.FullName + "|" + name + "|" + args;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition)
					{
						m = mi;
						break;
					}
				}
			}
			methodCache[key] = m;
			return m;
		}

		internal static bool Call(Component target, string name, object arg, out object result)
		{
			result = null;
			MethodInfo m = arg == NoArg ? FindMethod(target.GetType(), name, 0) : FindMethod(target.GetType(), name, 1);
			if (m == null && arg != NoArg && arg == null) m = FindMethod(target.GetType(), name, 0);
			if (m == null && arg != NoArg) m = FindMethod(target.GetType(), name, 0);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { Convert(arg, m.GetParameters()[0].ParameterType) };
			try
			{
				result = m.Invoke(target, args);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return true;
		}

		static object Convert(object arg, Type type)
		{
			if (arg == null || type.IsInstanceOfType(arg)) return arg;
			try
			{
				if (type.IsEnum) return Enum.ToObject(type, arg);
				return System.Convert.ChangeType(arg, type);
			}
			catch (Exception)
			{
				return arg;
			}
		}

		static void Message(MonoBehaviour mb, string name)
		{
			object result;
			Call(mb, name, NoArg, out result);
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				object result;
				if (Call(mb, name, value == null ? NoArg : value, out result))
				{
					received = true;
					if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, name);
				}
			}
			return received;
		}

		// ---- coroutines and invokes ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		static bool OwnerGone(Coroutine c)
		{
			return c.owner.destroyed || !c.owner.gameObject.activeInHierarchy;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == owner && which(c)) c.finished = true;
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, name = name, at = Time.time + time, rate = rate });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			invokes.RemoveAll(i => i.owner == owner && (name == null || i.name == name));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string name)
		{
			return invokes.Exists(i => i.owner == owner && (name == null || i.name == name));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (!invokes.Contains(i) || i.at > Time.time) continue;
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.rate > 0f) i.at += i.rate;
				else invokes.Remove(i);
				if (!i.owner.gameObject.activeInHierarchy) continue;
				object result;
				if (!Call(i.owner, i.name, NoArg, out result)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			}
		}

		// ---- destruction ----

		internal static void ScheduleDestroy(Object o, float t)
		{
			o.destroyPending = true;
			destroys.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				destroys.Remove(d);
				if (!d.Key.destroyed) DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				Transform t = go.transform;
				foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
				if (t.parent != null) t.parent.children.Remove(t);
				go.components.Clear();
				go.components.Add(t);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				DestroyComponent(comp, comp.gameObject.activeInHierarchy);
				comp.gameObject.components.Remove(comp);
				return;
			}
			o.destroyed = true;
			o.OnEngineDestroy();
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (active && mb.enabled) Message(mb, "OnDisable");
				Message(mb, "OnDestroy");
			}
			c.destroyed = true;
			c.OnEngineDestroy();
			if (mb != null)
			{
				behaviours.Remove(mb);
				pendingStart.Remove(mb);
				StopCoroutines(mb, x => true);
				CancelInvoke(mb, null);
			}
		}

		// ---- scenes ----

		internal static void LoadScene(string name)
		{
			pendingScene = name;
		}

		public static void LoadSceneNow(string name)
		{
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && go.transform.parent == null && !go.persistent) DestroyNow(go);
			}
			ActiveScene = name;
			Log("scene", name);
			Action builder;
			if (SceneBuilders.TryGetValue(name, out builder)) builder();
			else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it.");
		}

		static void DoLoadScene()
		{
			LoadSceneNow(pendingScene);
		}

		// ---- cloning ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject;
			Component sourceComp = original as Component;
			if (sourceGo == null && sourceComp == null)
			{
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (sourceGo == null) sourceGo = sourceComp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			suspendAwake++;
			GameObject clone;
			try
			{
				clone = CloneTree(sourceGo, null, map);
				clone.name = sourceGo.name + "(Clone)";
				// Here an inactive prefab root still yields an active clone, whereas Unity's
				// Instantiate keeps the original's active state.
				if (sourceGo.prefab && !sourceGo.activeSelf) clone.SetActiveQuiet(true);
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
				clone.transform.position = position ?? sourceGo.transform.position;
				clone.transform.rotation = rotation ?? sourceGo.transform.rotation;
			}
			finally
			{
				suspendAwake--;
			}
			foreach (MonoBehaviour mb in clone.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (mb.gameObject.activeInHierarchy) Activate(mb);
			}
			return sourceComp != null ? map[sourceComp] : clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActiveQuiet(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = go.AddComponent(c.GetType());
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabledQuiet = ((Behaviour)from).enabled;
			bool engineType = from.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (!engineType && (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))) continue;
					object value;
					if (CopyValue(f.GetValue(from), f.FieldType, map, out value)) f.SetValue(to, value);
				}
			}
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static bool CopyValue(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (value == null || type.IsValueType || value is string) return true;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped)) result = mapped;
				return true;
			}
			Array arr = value as Array;
			if (arr != null)
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					object v;
					if (CopyValue(copy.GetValue(i), arr.GetType().GetElementType(), map, out v)) copy.SetValue(v, i);
				}
				result = copy;
				return true;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					object v;
					CopyValue(item, typeof(object), map, out v);
					copy.Add(v);
				}
				result = copy;
				return true;
			}
			if (value.GetType().IsSerializable && !(value is Delegate) && !(value is IDictionary))
			{
				result = memberwiseClone.Invoke(value, null);
				return true;
			}
			return false;
		}
	}
}
