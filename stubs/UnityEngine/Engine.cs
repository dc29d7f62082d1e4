// Stand-in for the Unity engine: Time, Input, Screen, Debug, Application and the small value holders (Camera, Renderer, ParticleSystem, ...).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime = 1f / 60;
		public static float time;
		public static int frameCount;
		public static float timeScale = 1;
		public static float unscaledDeltaTime => deltaTime;
		public static float unscaledTime => time;
		public static float timeSinceLevelLoad => time;
		public static float realtimeSinceStartup => time;
		public static float fixedDeltaTime = 0.02f;
	}

	// set by the Driver for one frame
	public static class Input
	{
		internal static bool down, held, up;
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetKeyUp(KeyCode key) => false;
		public static bool anyKey => held || keys.Count > 0;
		public static bool anyKeyDown => down || keysDown.Count > 0;
		public static int touchCount => 0;
		public static bool multiTouchEnabled = false;
		internal static void endFrame() { down = held = up = false; keys.Clear(); keysDown.Clear(); }
	}

	public static class Screen
	{
		public static int width = 640, height = 1136;
		public static float dpi = 96;
		public static int sleepTimeout;
		public static bool fullScreen;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); Driver.errors.Add(message + ""); }
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) { Console.Error.WriteLine(e); Driver.errors.Add(e.ToString()); }
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
		public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void Break() { }
		public static bool isDebugBuild => false;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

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
		public static string dataPath => AppContext.BaseDirectory;
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string temporaryCachePath => Path.GetTempPath();
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static string version => "1.0";
		public static string productName => "Game";
		public static SystemLanguage systemLanguage => SystemLanguage.Japanese;
		// reachable when the setting GAME_SERVER_URL names a server (the only one WWW talks to)
		public static NetworkReachability internetReachability => string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static void OpenURL(string url) => Driver.openedUrl = url;
		public static void Quit() => Driver.quitRequested = true;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8 }
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Layout;
		public Vector2 mousePosition;
		public KeyCode keyCode;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindObjectOfType<Camera>();
		public float orthographicSize = 5;
		public bool orthographic = true;
		public float fieldOfView = 60;
		public Color backgroundColor = Color.black;
		public float depth;
		public Vector3 WorldToScreenPoint(Vector3 p) => p;
		public Vector3 ScreenToWorldPoint(Vector3 p) => p;
		public Vector3 ViewportToWorldPoint(Vector3 p) => p;
	}

	public class Renderer : Component
	{
		[SerializeField] Material m_Material;
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Material sharedMaterial { get => m_Material ??= new Material(); set => m_Material = value; }
		public Material material { get => sharedMaterial; set => m_Material = value; }
		public Material[] materials { get => new[] { sharedMaterial }; set => m_Material = value.Length > 0 ? value[0] : null; }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
		public Material(Shader shader) { this.shader = shader; }
		public void SetColor(string n, Color c) { if (n == "_Color") color = c; }
		public Color GetColor(string n) => color;
		public void SetFloat(string n, float v) { }
		public void SetTexture(string n, Texture t) { if (n == "_MainTex") mainTexture = t; }
		public void SetTextureOffset(string n, Vector2 v) => mainTextureOffset = v;
	}
	public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }

	public class ParticleSystem : Component
	{
		public bool playOnAwake = true;
		bool playing;
		bool begun;
		public bool isPlaying => begun ? playing : playOnAwake;
		public bool isStopped => !isPlaying;
		public bool isPaused => false;
		public bool IsAlive() => isPlaying;
		public bool IsAlive(bool withChildren) => isPlaying;
		public void Play() { begun = true; playing = true; }
		public void Play(bool withChildren) => Play();
		public void Stop() { begun = true; playing = false; }
		public void Stop(bool withChildren) => Stop();
		public void Pause() => Stop();
		public void Clear() { }
		public void Emit(int count) { }
	}

	public class Collider2D : Behaviour { public bool isTrigger; public Vector2 offset; }
	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
	public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1;
		public bool isKinematic;
	}
}
