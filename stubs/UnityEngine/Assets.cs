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
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => data;
		public override string ToString() => text;
	}

	public class Texture : Object
	{
		public int width = 100, height = 100;
		public FilterMode filterMode;
		public TextureWrapMode wrapMode;
	}
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public void SetPixel(int x, int y, Color c) { }
		public Color GetPixel(int x, int y) => Color.clear;
		public void Apply() { }
		public bool LoadImage(byte[] data) => true;
		public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public float pixelsPerUnit = 100;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
			=> new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
	}

	public class AudioClip : Object
	{
		public float length = 1;
		public int samples, channels = 1, frequency = 44100;
	}
	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}
	public class RuntimeAnimatorController : Object { }
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> layouts = new Dictionary<string, GameObject>();
		internal static string dir => Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Type[] placeholders = { typeof(Sprite), typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Font), typeof(Material), typeof(RuntimeAnimatorController), typeof(Shader) };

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
			if (type == typeof(Texture)) type = typeof(Texture2D);
			if (type == typeof(Sprite))
			{
				var tex = new Texture2D(100, 100) { name = name };
				return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			}
			Object o = type == typeof(Texture2D) ? new Texture2D(100, 100) : (Object)Activator.CreateInstance(type);
			o.name = name;
			return o;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] a = LoadAll(path, typeof(T));
			var r = new T[a.Length];
			Array.Copy(a, r, a.Length);
			return r;
		}
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		// a sliced sheet: as many sprites as Resources/<path>.sheet says (else 1), named <name>_0, <name>_1, ...
		public static Object[] LoadAll(string path, Type type)
		{
			if (type != typeof(Sprite)) { Object o = Load(path, type); return o == null ? new Object[0] : new[] { o }; }
			string f = Path.Combine(dir, path + ".sheet");
			int n = File.Exists(f) ? int.Parse(File.ReadAllText(f).Trim()) : 1;
			var r = new Object[n];
			for (int i = 0; i < n; i++) r[i] = placeholder(typeof(Sprite), Path.GetFileName(path) + "_" + i);
			return r;
		}
		public static void UnloadAsset(Object o) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}
	public class AsyncOperation { public bool isDone = true; public float progress = 1; }

	// nothing is heard: what is played is recorded in Driver.played
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true;
		bool playing;
		public bool isPlaying => playing;
		public float time;
		public void Play() { if (clip != null) { playing = true; Driver.played.Add(clip.name); } }
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) => Play();
		public void Stop() => playing = false;
		public void Pause() => playing = false;
		public void UnPause() => playing = clip != null;
		public void PlayOneShot(AudioClip clip) { if (clip != null) Driver.played.Add(clip.name); }
		public void PlayOneShot(AudioClip clip, float volumeScale) => PlayOneShot(clip);
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { if (clip != null) Driver.played.Add(clip.name); }
	}
	public class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}
}
