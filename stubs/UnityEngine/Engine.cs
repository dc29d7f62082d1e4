// Stand-in for the Unity engine: Time, Input, Screen, Debug, Application and the small value holders (Camera, Renderer, ParticleSystem, ...).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at 1/60 in this stub, unlike Unity, where it is the measured time of the last
		/// frame.
		/// </summary>
		public static float deltaTime = 1f / 60;
	}

	// set by the Driver for one frame
	public static class Input
	{
		internal static bool down;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		internal static void endFrame() { down = false; keys.Clear(); keysDown.Clear(); }
	}

	public static class Screen
	{
		public static int width = 640, height = 1136;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogException(Exception e) { Console.Error.WriteLine(e); Driver.errors.Add(e.ToString()); }
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		internal static string dataDir;
		public static string persistentDataPath
		{
			get
			{
				dataDir ??= Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "save");
				Directory.CreateDirectory(dataDir);
				return dataDir;
			}
		}
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		// reachable when the setting GAME_SERVER_URL names a server (the only one WWW talks to)
		public static NetworkReachability internetReachability => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
		public static void OpenURL(string url) => Driver.openedUrl = url;
		public static void Quit() { }
	}

	public enum KeyCode { Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public enum EventType { Repaint = 7, Layout = 8 }
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Layout;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindObjectOfType<Camera>();
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		public Material sharedMaterial { get => m_Material ??= new Material(); set => m_Material = value; }
		public Material material { get => sharedMaterial; set => m_Material = value; }
	}
	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		/// <summary>
		/// This stub reports playOnAwake, unlike Unity, which reports whether the system is
		/// actually playing.
		/// </summary>
		public bool isPlaying => playOnAwake;
	}

	// its object's RectTransform rectangle; two trigger colliders that overlap get OnTriggerStay2D each frame (World.triggers)
	public class Collider2D : Behaviour { public bool isTrigger; }
}
