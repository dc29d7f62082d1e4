// Stand-in for the Unity engine: Resources and the asset types (text assets, layouts, placeholder art and sound) and AudioSource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public class Texture : Object { }
	public class Sprite : Object { public Rect rect; }
	public class AudioClip : Object { }

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> layouts = new Dictionary<string, GameObject>();
		internal static string dir => Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Type[] placeholders = { typeof(Sprite), typeof(Texture), typeof(AudioClip) };

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		// a layout (.json) -> its template; a text (.txt) -> TextAsset; art and sound -> a blank placeholder; else null
		public static Object Load(string path, Type type)
		{
			string f = Path.Combine(dir, path);
			bool comp = typeof(Component).IsAssignableFrom(type);
			if ((type == typeof(Object) || type == typeof(GameObject) || comp) && File.Exists(f + ".json"))
			{
				GameObject g = template(path);
				return comp ? g.GetComponent(type) : g;
			}
			if ((type == typeof(Object) || type == typeof(TextAsset)) && File.Exists(f + ".txt"))
				return new TextAsset(File.ReadAllBytes(f + ".txt")) { name = Path.GetFileName(path) };
			if (Array.IndexOf(placeholders, type) >= 0) return placeholder(type, Path.GetFileName(path));
			return null;
		}
		internal static GameObject template(string path)
		{
			if (layouts.TryGetValue(path, out GameObject g)) return g;
			layouts[path] = g = Layout.load(File.ReadAllText(Path.Combine(dir, path + ".json")), out Action wire);
			wire();
			return g;
		}
		static Object placeholder(Type type, string name)
		{
			Object o = type == typeof(Sprite) ? new Sprite { rect = new Rect(0, 0, 100, 100) } : (Object)Activator.CreateInstance(type);
			o.name = name;
			return o;
		}
		// a sliced sheet: as many sprites as Resources/<path>.sheet says (else 1), named <name>_0, <name>_1, ...
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string f = Path.Combine(dir, path + ".sheet");
			int n = File.Exists(f) ? int.Parse(File.ReadAllText(f).Trim()) : 1;
			var r = new T[n];
			for (int i = 0; i < n; i++) r[i] = (T)placeholder(typeof(T), Path.GetFileName(path) + "_" + i);
			return r;
		}
	}

	// nothing is heard: what is played is recorded in Driver.played
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public void Play() { if (clip != null) Driver.played.Add(clip.name); }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip) { if (clip != null) Driver.played.Add(clip.name); }
	}
}
