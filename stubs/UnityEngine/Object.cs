// Stand-in for the Unity engine: Object, Component, Behaviour, MonoBehaviour, GameObject and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // Equals stays by reference, so the world's own lists never mix objects up
	public class Object
	{
		internal bool destroyed;
		string objName;
		public virtual string name { get => objName; set => objName = value; }

		// a destroyed object compares equal to null, as in the engine
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override string ToString() => name + " (" + GetType().FullName + ")";
		internal Object shallowCopy() => (Object)MemberwiseClone();

		public static Object Instantiate(Object original) => World.instantiate(original, null, false);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static void Destroy(Object obj) => World.destroy(obj);
		public static T FindObjectOfType<T>() where T : Object { T[] a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (GameObject g in World.all())
				if (g.activeInHierarchy) { if (g is T gt) r.Add(gt); else r.AddRange(g.GetComponents<T>()); }
			return r.ToArray();
		}
	}

#pragma warning restore CS0660, CS0661

	public class Component : Object
	{
		internal GameObject go;
		// lifetime state kept by World
		internal bool awoken, onEnabled, started;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; if (go != null) World.sync(this); } }
	}

	public class MonoBehaviour : Behaviour { }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal readonly RectTransform tr;
		internal bool self = true, scene;
		/// <summary>
		/// A plain field that takes any string, unlike Unity, whose tag setter throws for a tag
		/// that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";

		// not in the scene until instantiated
		internal GameObject(string name)
		{
			// This constructor is internal, so game code cannot write new GameObject(name) here,
			// as it can in Unity, where that call also places the object in the active scene at
			// once.
			this.name = name;
			tr = new RectTransform { go = this };
			comps.Add(tr);
		}
		public Transform transform => tr;
		public bool activeSelf => self;
		public bool activeInHierarchy => scene && self && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
		public void SetActive(bool value) { if (self == value) return; self = value; World.syncTree(this); }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) => World.addComponent(this, t);
		public T GetComponent<T>() { foreach (Component c in comps) if (c is T x && !c.destroyed) return x; return default; }
		public Component GetComponent(Type t) { foreach (Component c in comps) if (t.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
		public T[] GetComponents<T>() { var r = new List<T>(); foreach (Component c in comps) if (c is T x && !c.destroyed) r.Add(x); return r.ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { T[] a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			collect(r, includeInactive);
			return r.ToArray();
		}
		void collect<T>(List<T> r, bool inactive)
		{
			if (!inactive && !activeInHierarchy) return;
			r.AddRange(GetComponents<T>());
			foreach (Transform k in tr.kids.ToArray()) k.go.collect(r, inactive);
		}

		// an active object in the scene, by name or by path from a root
		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string p = name.TrimStart('/'); int i = p.IndexOf('/');
				foreach (GameObject r in World.roots.ToArray())
					if (r.name == p.Substring(0, i) && !r.destroyed)
					{
						Transform t = r.tr.Find(p.Substring(i + 1));
						if (t != null && t.go.activeInHierarchy) return t.go;
					}
				return null;
			}
			foreach (GameObject g in World.all()) if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { }
}
