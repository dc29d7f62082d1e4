// Stand-in for the Unity engine: the driver that plays the engine's part for the host and the tests
// (load Main, run frames, click, tap, drag, type, slide, print the screen, quit). Paths are object names from a scene root joined by '/'.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Driver
	{
		// what the game did that a player would notice (cleared by start)
		public static readonly List<string> played = new List<string>();
		public static string openedUrl;
		// exceptions and errors logged while the game ran
		public static readonly List<string> errors = new List<string>();

		// clears the world, sets the save folder (when given) and puts Main in the scene (Awake and OnEnable run); runs no frame yet
		public static void start(string dataPath = null)
		{
			World.clear();
			Input.endFrame();
			Input.mousePosition = Vector3.zero;
			played.Clear(); errors.Clear();
			openedUrl = null;
			Random.reset();
			if (dataPath != null) Application.dataDir = Path.GetFullPath(dataPath);
			GameObject main = Resources.Load<GameObject>("Main");
			if (main == null) throw new FileNotFoundException("no layout Resources/Main.json", Path.Combine(Resources.dir, "Main.json"));
			var scene = (GameObject)Object.Instantiate(main);
			scene.name = main.name;
			// a root with no components of its own stands for the scene: its children are the scene's root objects
			if (scene.comps.Count > 1) return;
			foreach (Transform k in scene.tr.kids.ToArray()) k.SetParent(null, false);
			World.destroyNow(scene);
		}

		public static void frames(int n)
		{
			for (int i = 0; i < n; i++) World.frame();
		}

		// invokes the Button.onClick of the active object at path, then runs one frame
		public static bool click(string path)
		{
			World.startPending();
			Button b = activeAt<Button>(path);
			if (b == null || !clickable(b)) return false;
			try { b.onClick.Invoke(); } catch (Exception e) { Debug.LogException(e); }
			World.frame();
			return true;
		}
		static bool clickable(Button b) => b.enabled && b.interactable;
		// the component T of the active object at path, or null
		static T activeAt<T>(string path) where T : Component
		{
			GameObject g = find(path);
			return g != null && g.activeInHierarchy ? g.GetComponent<T>() : null;
		}

		// a tap at screen pixel (x, y) (origin bottom left): mouse button 0 down for the next frame, which runs
		public static void tap(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.down = true;
			World.frame();
		}

		// a finger on the object at path: pressed a little off its centre (pointer down), moved to screen pixel (x, y) over
		// 10 frames (drag each frame), then lifted (end drag, pointer up), and one more frame runs; no click follows a drag
		public static bool drag(string path, float x, float y)
		{
			World.startPending();
			EventTrigger t = activeAt<EventTrigger>(path);
			if (t == null) return false;
			// world (0, 0) is the screen's centre
			Vector3 from = t.transform.position + new Vector3(Screen.width / 2f + 10, Screen.height / 2f + 10, 0), to = new Vector3(x, y, 0);
			Input.mousePosition = from;
			t.send(EventTriggerType.PointerDown);
			for (int i = 1; i <= 10; i++)
			{
				Input.mousePosition = from + (to - from) * (i / 10f);
				t.send(EventTriggerType.Drag);
				World.frame();
			}
			t.send(EventTriggerType.EndDrag);
			t.send(EventTriggerType.PointerUp);
			World.frame();
			return true;
		}

		// a key held and pressed for the next frame, which runs
		public static void key(KeyCode k)
		{
			Input.keys.Add(k); Input.keysDown.Add(k);
			World.frame();
		}

		// sets the InputField text at path
		public static bool type(string path, string text)
		{
			World.startPending();
			InputField f = find(path)?.GetComponent<InputField>();
			if (f == null) return false;
			f.text = text;
			return true;
		}

		// moves the Slider at path to value (0 to 1) as a drag does (its onValueChanged runs), then runs one frame
		public static bool slide(string path, float value)
		{
			World.startPending();
			Slider s = activeAt<Slider>(path);
			if (s == null) return false;
			s.value = value;
			World.frame();
			return true;
		}

		public static void pause(bool paused) => World.sendAll("OnApplicationPause", new[] { typeof(bool) }, new object[] { paused });

		// OnApplicationQuit to all, then the world is cleared
		public static void quit()
		{
			World.sendAll("OnApplicationQuit", Type.EmptyTypes, null);
			World.clear();
		}

		// the object at path from a scene root (active or not), or null; "Name#2" is the second sibling of that name
		public static GameObject find(string path)
		{
			List<GameObject> level = World.roots;
			GameObject g = null;
			foreach (string seg in path.Split('/'))
			{
				int hash = seg.LastIndexOf('#');
				string name = hash > 0 ? seg.Substring(0, hash) : seg;
				int n = hash > 0 ? int.Parse(seg.Substring(hash + 1)) : 1;
				g = null;
				foreach (GameObject k in level.ToArray())
					if (!k.destroyed && k.name == name && --n == 0) { g = k; break; }
				if (g == null) return null;
				level = g.tr.kids.ConvertAll(k => k.go);
			}
			return g;
		}

		// the active objects as a tree: name, a Text's contents, an Image's sprite, an InputField's text, a Slider's value, a button's click path
		public static string screen()
		{
			var sb = new StringBuilder();
			dumpAll(World.roots, "", "", sb);
			return sb.ToString();
		}
		static void dump(GameObject g, string indent, string path, StringBuilder sb)
		{
			if (!g.activeInHierarchy) return;
			sb.Append(indent).Append(g.name);
			Text t = g.GetComponent<Text>();
			if (t != null && t.enabled) sb.Append(" \"").Append(t.text.Replace("\n", "\\n")).Append('"');
			Image im = g.GetComponent<Image>();
			if (im != null && im.enabled && im.sprite != null) sb.Append(" <").Append(im.sprite.name).Append('>');
			InputField f = g.GetComponent<InputField>();
			if (f != null) sb.Append(" [input: ").Append(f.text).Append(']');
			Slider sl = g.GetComponent<Slider>();
			if (sl != null) sb.Append(" [slider: ").Append(sl.value).Append(']');
			Button b = g.GetComponent<Button>();
			if (b != null) sb.Append(clickable(b) ? " [button: " : " [button off: ").Append(path).Append(']');
			sb.Append('\n');
			dumpAll(g.tr.kids.ConvertAll(k => k.go), indent + "  ", path + "/", sb);
		}
		static void dumpAll(List<GameObject> level, string indent, string path, StringBuilder sb)
		{
			var seen = new Dictionary<string, int>();
			foreach (GameObject k in level.ToArray())
			{
				if (k.destroyed) continue;
				seen[k.name] = seen.TryGetValue(k.name, out int n) ? n + 1 : 1;
				dump(k, indent, path + k.name + (seen[k.name] > 1 ? "#" + seen[k.name] : ""), sb);
			}
		}
	}
}
