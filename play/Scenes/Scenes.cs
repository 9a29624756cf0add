// The host's part of each scene: the GameObjects, tags, colliders and prefabs that the scene's code finds, the game's own
// components on them and the inspector values the code needs. No game logic lives here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	static readonly List<GameObject> building = new List<GameObject>();

	public static string FindResources()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			string p = Path.Combine(d.FullName, "src", "Assets", "Resources");
			if (Directory.Exists(p)) return p;
		}
		return Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets", "Resources");
	}

	// A new object, inactive until Done() so that inspector values are set before Awake, as in a loaded scene.
	public static GameObject Make(string name, string tag = "Untagged", Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null) go.transform.SetParent(parent, false);
		else
		{
			go.SetActive(false);
			building.Add(go);
		}
		return go;
	}

	public static GameObject Make(string name, Vector3 position, string tag = "Untagged", Transform parent = null)
	{
		GameObject go = Make(name, tag, parent);
		go.transform.position = position;
		return go;
	}

	// A prefab: built like a scene object, then kept out of every scene; Instantiate makes active clones.
	public static GameObject Prefab(string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.SetActive(false);
		Engine.MakePrefab(go);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		FillArt(c);
		return c;
	}

	public static BoxCollider Box(GameObject go, Vector3 size)
	{
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size;
		return b;
	}

	// Activates what this builder made, in the order it was made.
	public static void Done()
	{
		GameObject[] list = building.ToArray();
		building.Clear();
		foreach (GameObject go in list)
		{
			if (go) go.SetActive(true);
		}
	}

	// Art is blank: each art field left empty gets a placeholder named after the field (arrays with as many as the code indexes).
	public static void FillArt(Component c, int arrayLength = 12)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			Type t = f.FieldType;
			if (t.IsArray && IsArt(t.GetElementType()))
			{
				Array arr = (Array)f.GetValue(c);
				if (arr == null)
				{
					arr = Array.CreateInstance(t.GetElementType(), arrayLength);
					f.SetValue(c, arr);
				}
				for (int i = 0; i < arr.Length; i++)
				{
					if (arr.GetValue(i) == null) arr.SetValue(Blank(t.GetElementType(), f.Name + i), i);
				}
			}
			else if (IsArt(t) && f.GetValue(c) == null) f.SetValue(c, Blank(t, f.Name));
		}
	}

	static bool IsArt(Type t)
	{
		return t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(Material) || t == typeof(AudioClip) || t == typeof(Font)
			|| t == typeof(Mesh) || t == typeof(AnimationClip) || t == typeof(GUISkin);
	}

	static UnityEngine.Object Blank(Type t, string name)
	{
		UnityEngine.Object o;
		if (t == typeof(Texture2D) || t == typeof(Texture)) o = new Texture2D(64, 64);
		else if (t == typeof(Material)) o = new Material(Shader.Find("Diffuse"));
		else o = (UnityEngine.Object)Activator.CreateInstance(t);
		o.name = name;
		return o;
	}
}
