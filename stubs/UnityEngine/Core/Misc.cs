// Stand-ins for UnityEngine's Time, Debug, Random, Application, SystemInfo, scenes, Resources, TextAsset and inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public const float FrameLength = 1f / 30f;
		static float scale = 1f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		public static float deltaTime
		{
			// Each frame is taken as a fixed 1/30 second times timeScale, where Unity measures the
			// real time the last frame took.
			get { return FrameLength * scale; }
		}

		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		internal static void Advance()
		{
			time += deltaTime;
			unscaledTime += FrameLength;
			frameCount++;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Log("log", message == null ? "Null" : message.ToString());
		}

		public static void LogWarning(object message)
		{
			Engine.Log("log", "Warning: " + message);
		}

		public static void LogError(object message)
		{
			Engine.Log("log", "Error: " + message);
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random(Engine.Settings.Seed);

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			// The result stays below max because NextDouble is under 1, while Unity's float Range
			// can also return max itself.
			return min + (float)rng.NextDouble() * (max - min);
		}

		public static float value
		{
			get { return (float)rng.NextDouble(); }
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		WebGLPlayer = 17,
		WSAPlayerX86 = 18,
		WSAPlayerX64 = 19,
		WSAPlayerARM = 20
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static bool isEditor = false;
		public static bool isWebPlayer = false;
		public static string srcValue = "";

		public static NetworkReachability internetReachability
		{
			// Always reports a local network connection, whatever the machine's real state, unlike
			// Unity, which reports the actual reachability.
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Engine.Settings.DataPath ?? Path.Combine(Path.GetTempPath(), "unity-standin-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			// Only logs the URL under "url"; unlike Unity, nothing is opened.
			Engine.Log("url", url);
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return "device-" + Environment.MachineName.ToLowerInvariant(); }
		}
	}

	public sealed class TextAsset : Object
	{
		readonly string content;

		public TextAsset(string text)
		{
			content = text ?? "";
		}

		public string text
		{
			get { return content; }
		}

		public byte[] bytes
		{
			get { return System.Text.Encoding.UTF8.GetBytes(content); }
		}

		public override string ToString()
		{
			return content;
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(TextAsset));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			// Only text files under ResourcesPath are found, tried with each extension in turn;
			// any other requested type gives null, where Unity loads assets of every type.
			if (type != typeof(TextAsset) && type != typeof(Object) || Engine.Settings.ResourcesPath == null) return null;
			foreach (string ext in new[] { ".txt", ".json", ".bytes", ".csv", "" })
			{
				string file = Path.Combine(Engine.Settings.ResourcesPath, path + ext);
				if (File.Exists(file))
				{
					TextAsset asset = new TextAsset(File.ReadAllText(file));
					asset.name = Path.GetFileName(path);
					return asset;
				}
			}
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return ToArray(type);
		}

		static Object[] ToArray(Type type)
		{
			List<Object> list = new List<Object>(Object.Live(type));
			return Object.ToTypedArray(list, type);
		}
	}

	public struct Scene
	{
		public string name;
	}

	namespace SceneManagement
	{
		public static class SceneManager
		{
			public static void LoadScene(string sceneName)
			{
				Engine.LoadScene(sceneName);
			}

			public static Scene GetActiveScene()
			{
				return new Scene { name = Engine.ActiveScene };
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
