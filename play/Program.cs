// The start: does the host's part of Unity for this game. It registers one builder per scene, loads the flavour's
// first scene and runs frames on the commands it reads, one a line, from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static Options options = new Options();

	public class Options
	{
		public string game = "shop";
		public string shop = "1";
		public bool edu;
		public string backend = "";
		public string prefs = "player.prefs";
		public int seed = 1;
	}

	/// <summary>
	/// Value flags consume the following argument; an unknown flag prints the usage and exits with
	/// code 2, while a run that reads to the end of input exits with 0.
	/// </summary>
	public static int Main(string[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			// A value flag given last gets an empty value.
			string next = i + 1 < args.Length ? args[i + 1] : "";
			switch (args[i])
			{
				case "--game": options.game = next; i++; break;
				case "--shop": options.shop = next; i++; break;
				case "--edu": options.edu = true; break;
				case "--backend": options.backend = next; i++; break;
				case "--prefs": options.prefs = next; i++; break;
				case "--seed": options.seed = int.Parse(next); i++; break;
				default:
					Console.Error.WriteLine("usage: play --game shop|hamster|farm [--shop 1|2|3] [--edu] [--backend URL] [--prefs FILE] [--seed N]");
					return 2;
			}
		}
		if (options.game != "shop" && options.game != "hamster" && options.game != "farm")
		{
			Console.Error.WriteLine("--game takes shop, hamster or farm");
			return 2;
		}
		Engine.Settings.BackendUrl = options.backend;
		Engine.Settings.Seed = options.seed;
		Engine.Settings.PrefsFile = Path.GetFullPath(options.prefs);
		Engine.Settings.ResourcesPath = Scenes.FindResources();
		UnityEngine.Random.InitState(options.seed);
		PlayerPrefs.Load();
		Scenes.Register();
		Engine.LoadSceneNow(Scenes.MenuScene());
		// One frame runs before any command is read, so the first scene has already had a frame
		// when the first line arrives.
		Engine.Frame();
		string line;
		// The loop ends at end of input or once a quit has been requested, whichever comes first.
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			// Echoing each command with "> " keeps its output next to it; a failing command prints
			// "! " and the message, and the loop goes on with the next line.
			Console.WriteLine("> " + line);
			try
			{
				Commands.Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
		}
		// Quit is called here only when no command has already requested it.
		if (!Engine.QuitRequested) Engine.Quit();
		return 0;
	}
}

public static class Commands
{
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

	public static void Run(string line)
	{
		string verb = line.Split(' ')[0];
		// The verb is the text before the first space and the rest is trimmed: for "click  Play",
		// verb is "click" and rest is "Play".
		string rest = line.Length > verb.Length ? line.Substring(verb.Length + 1).Trim() : "";
		switch (verb)
		{
			// Seconds become whole frames, rounded up: with a frame length of 0.02, "wait 0.05"
			// gives 2.5 and so runs 3 frames.
			case "wait": Frames((int)Math.Ceiling(float.Parse(rest, Invariant) / Time.FrameLength)); break;
			case "frames": Frames(int.Parse(rest)); break;
			case "screen": Console.WriteLine(GUIRecorder.Dump()); break;
			case "click": Click(rest); break;
			case "tap": Click(Point(rest)); break;
			case "drag": Drag(rest); break;
			case "type": Input.TypeText(rest); Frames(1); break;
			case "key": Key(rest); break;
			case "objects": Objects(rest); break;
			// Ordinal sorting makes the listing the same from run to run.
			case "prefs": foreach (var kv in PlayerPrefs.All.OrderBy(k => k.Key, StringComparer.Ordinal)) Console.WriteLine(kv.Key + " = " + kv.Value); break;
			case "scene": Console.WriteLine(Engine.ActiveScene); break;
			case "quit": Engine.Quit(); break;
			default: Console.WriteLine("! unknown command " + verb); break;
		}
	}

	static void Frames(int n)
	{
		// Stops early once a quit is requested, so later commands don't step a quitting engine.
		for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
	}

	static void Click(string what)
	{
		string[] parts = what.Split(' ');
		float x, y;
		// "click 100 200" clicks that GUI point; anything else is looked up as shown text and
		// clicked at its rectangle's centre: for x=10, y=20, w=100, h=30, that is (60, 35).
		if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, Invariant, out x) && float.TryParse(parts[1], NumberStyles.Float, Invariant, out y))
		{
			Click(new Vector2(x, y));
			return;
		}
		GUIRecorder.Entry e = GUIRecorder.Find(what);
		if (e == null) throw new Exception("nothing on screen shows " + what);
		Click(new Vector2(e.Rect.x + e.Rect.width / 2f, e.Rect.y + e.Rect.height / 2f));
	}

	// p is in GUI coordinates (top-left origin), as the screen listing prints them.
	static void Click(Vector2 p)
	{
		// The mouse works bottom-up: with Screen.height 600, GUI y 35 becomes 565.
		Input.SetMousePosition(p.x, Screen.height - p.y);
		// The button is held for one frame, then two frames follow the release.
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(2);
	}

	static Vector2 Point(string what)
	{
		string[] xy = what.Split(',');
		float x, y;
		// Points here are "x,y" with a comma, unlike click's space; any other text names an active
		// object, whose world position is projected by the main camera and turned back to top-left
		// GUI y.
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, Invariant, out x) && float.TryParse(xy[1], NumberStyles.Float, Invariant, out y)) return new Vector2(x, y);
		GameObject go = GameObject.Find(what);
		if (go == null) throw new Exception("no active object named " + what);
		if (Camera.main == null) throw new Exception("no main camera");
		Vector3 s = Camera.main.WorldToScreenPoint(go.transform.position);
		return new Vector2(s.x, Screen.height - s.y);
	}

	static void Drag(string rest)
	{
		string[] parts = rest.Split(' ');
		if (parts.Length != 2) throw new Exception("drag FROM TO");
		Vector2 from = Point(parts[0]), to = Point(parts[1]);
		Input.SetMousePosition(from.x, Screen.height - from.y);
		Input.SetMouseButton(0, true);
		Frames(1);
		// Ten steps of i/10 move the pointer one frame at a time, and the last one lands exactly
		// on the target.
		for (int i = 1; i <= 10; i++)
		{
			Vector2 p = Vector2.Lerp(from, to, i / 10f);
			Input.SetMousePosition(p.x, Screen.height - p.y);
			Frames(1);
		}
		Input.SetMouseButton(0, false);
		Frames(2);
	}

	static void Key(string name)
	{
		// The key name matches KeyCode ignoring case; an unknown name throws, which Main prints as
		// an error line.
		KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		Input.SetKey(key, true);
		Frames(1);
		Input.SetKey(key, false);
		Frames(1);
	}

	static void Objects(string filter)
	{
		foreach (GameObject go in GameObject.All)
		{
			// An empty filter lists every object; otherwise the name must contain the filter,
			// ignoring case.
			if (filter.Length > 0 && go.name.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0) continue;
			Vector3 p = go.transform.position;
			string comps = string.Join(",", go.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
			TextMesh text = go.GetComponent<TextMesh>();
			string screen = "";
			if (Camera.main != null && go.activeInHierarchy)
			{
				Vector3 s = Camera.main.WorldToScreenPoint(p);
				// Only points in front of the camera (z > 0) get a screen position, printed in GUI
				// coordinates to whole pixels.
				if (s.z > 0f) screen = " screen=" + s.x.ToString("0", Invariant) + "," + (Screen.height - s.y).ToString("0", Invariant);
			}
			Console.WriteLine(go.name + " tag=" + go.tag + (go.activeInHierarchy ? "" : " inactive") + " [" + comps + "] ("
				+ p.x.ToString("0.##", Invariant) + ", " + p.y.ToString("0.##", Invariant) + ", " + p.z.ToString("0.##", Invariant) + ")" + screen
				+ (text != null ? " text=\"" + text.text + "\"" : ""));
		}
	}
}
