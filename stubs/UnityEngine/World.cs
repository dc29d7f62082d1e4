// Stand-in for the Unity engine: the scene (a static world), the frame loop, component lifetimes, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		// behaviours in the scene, in creation order
		internal static readonly List<Component> comps = new List<Component>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> msgs = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> serial = new Dictionary<Type, FieldInfo[]>();

		internal static IEnumerable<GameObject> all()
		{
			foreach (GameObject r in roots.ToArray()) foreach (GameObject g in tree(r)) yield return g;
		}
		internal static IEnumerable<GameObject> tree(GameObject g)
		{
			yield return g;
			foreach (Transform k in g.tr.kids.ToArray()) foreach (GameObject x in tree(k.go)) yield return x;
		}

		// the old scene's objects become null, as when the engine unloads a scene
		internal static void clear()
		{
			foreach (GameObject g in all()) { g.destroyed = true; foreach (Component c in g.comps) c.destroyed = true; }
			roots.Clear(); comps.Clear(); doomed.Clear(); touching.Clear();
		}

		// ---- messages (the game's Start/Update/... are private, found by reflection)
		static MethodInfo msg(Type t, string n, Type[] args)
		{
			if (msgs.TryGetValue((t, n), out MethodInfo m)) return m;
			for (Type x = t; m == null && x != null && x != typeof(Object); x = x.BaseType)
				m = x.GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
			return msgs[(t, n)] = m;
		}
		internal static void send(Component c, string n) => send(c, n, Type.EmptyTypes, null);
		internal static void send(Component c, string n, Type[] types, object[] args)
		{
			MethodInfo m = msg(c.GetType(), n, types);
			if (m == null) return;
			try { m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}
		internal static void sendAll(string n, Type[] types, object[] args)
		{
			foreach (Component c in comps.ToArray()) if (!c.destroyed) send(c, n, types, args);
		}

		// ---- lifetimes: Awake on first being active, OnEnable/OnDisable as active+enabled changes
		internal static void syncTree(GameObject g)
		{
			foreach (GameObject x in tree(g)) foreach (Component c in x.comps.ToArray()) sync(c);
		}
		internal static void sync(Component c)
		{
			if (!(c is Behaviour b) || c.destroyed) return;
			if (!c.go.activeInHierarchy)
			{
				if (c.onEnabled) { c.onEnabled = false; send(c, "OnDisable"); }
				return;
			}
			if (!c.awoken) { c.awoken = true; send(c, "Awake"); }
			if (b.enabled && !c.onEnabled && c.go.activeInHierarchy) { c.onEnabled = true; send(c, "OnEnable"); }
			else if (!b.enabled && c.onEnabled) { c.onEnabled = false; send(c, "OnDisable"); }
		}

		internal static Component addComponent(GameObject g, Type t)
		{
			if (typeof(Transform).IsAssignableFrom(t)) return g.tr;
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = g;
			g.comps.Add(c);
			if (g.scene && c is Behaviour) comps.Add(c);
			sync(c);
			return c;
		}

		internal static void reparent(Transform t, Transform p)
		{
			if (t.parentT != null) t.parentT.kids.Remove(t); else roots.Remove(t.go);
			t.parentT = p;
			if (p != null) p.kids.Add(t); else if (t.go.scene) roots.Add(t.go);
			if (p != null && p.go.scene && !t.go.scene) enter(t.go);
			syncTree(t.go);
		}

		static void enter(GameObject g)
		{
			foreach (GameObject x in tree(g))
			{
				x.scene = true;
				foreach (Component c in x.comps) if (c is Behaviour) comps.Add(c);
			}
		}

		// ---- the frame loop
		internal static void frame()
		{
			Component[] list = startPending();
			triggers(list);
			foreach (Component c in list) if (c.onEnabled && !c.destroyed && c.started) send(c, "Update");
			foreach (Component c in list) if (c.onEnabled && !c.destroyed && c.started) send(c, "LateUpdate");
			// Animators step after LateUpdate here, unlike Unity, where the animation update runs
			// between Update and LateUpdate, so a LateUpdate in this stub sees the previous
			// frame's animated values.
			foreach (Component c in list) if (c is Animator a && a.onEnabled && !a.destroyed) a.step();
			Object[] due = doomed.ToArray();
			doomed.Clear();
			foreach (Object o in due) destroyNow(o);
			comps.RemoveAll(c => c.destroyed);
			Input.endFrame();
		}

		// ---- trigger colliders, before Update as the engine's physics step: OnTriggerStay2D to both objects while their
		// rectangles (position, sizeDelta times scale) overlap, OnTriggerExit2D once they stop or one is gone
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		/// <summary>
		/// Runs exactly once per frame, unlike Unity, whose physics step runs on a fixed timestep
		/// and so may run zero, one or several times in a frame.
		/// </summary>
		static void triggers(Component[] list)
		{
			var cs = new List<Collider2D>();
			foreach (Component c in list) if (c is Collider2D k && k.isTrigger && k.onEnabled && !k.destroyed) cs.Add(k);
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
					if (overlap((RectTransform)cs[i].transform, (RectTransform)cs[j].transform)) now.Add((cs[i], cs[j]));
			// No OnTriggerEnter2D is ever sent, unlike Unity, which sends it when two triggers
			// begin to touch; a pair's first message here is OnTriggerStay2D.
			foreach (var (a, b) in now) { hit(a, b, "OnTriggerStay2D"); hit(b, a, "OnTriggerStay2D"); }
			foreach (var (a, b) in touching)
				if (!now.Contains((a, b)) && !now.Contains((b, a))) { hit(a, b, "OnTriggerExit2D"); hit(b, a, "OnTriggerExit2D"); }
			touching = now;
		}
		static bool overlap(RectTransform a, RectTransform b)
		{
			Vector3 d = a.position - b.position, sa = a.lossyScale, sb = b.lossyScale;
			return Mathf.Abs(d.x) < (a.sizeDelta.x * sa.x + b.sizeDelta.x * sb.x) / 2 && Mathf.Abs(d.y) < (a.sizeDelta.y * sa.y + b.sizeDelta.y * sb.y) / 2;
		}
		static void hit(Collider2D to, Collider2D other, string n)
		{
			if (to.destroyed || to.go.destroyed) return;
			foreach (Component c in to.go.comps.ToArray()) if (!c.destroyed) send(c, n, new[] { typeof(Collider2D) }, new object[] { other });
		}

		// Start for the components that have not started; input waits for it too
		internal static Component[] startPending()
		{
			Component[] list = comps.ToArray();
			foreach (Component c in list) if (c.onEnabled && !c.destroyed && !c.started) { c.started = true; send(c, "Start"); }
			return list;
		}

		// ---- Destroy: at the end of the frame
		internal static void destroy(Object o)
		{
			if (o != null) doomed.Add(o);
		}
		internal static void destroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject g)
			{
				foreach (GameObject x in tree(g))
				{
					foreach (Component c in x.comps.ToArray()) kill(c);
					x.destroyed = true;
				}
				if (g.tr.parentT != null) g.tr.parentT.kids.Remove(g.tr); else roots.Remove(g);
			}
			else if (o is Component c)
			{
				// Destroying a Transform is silently ignored, unlike Unity, which refuses the call
				// and logs an error.
				if (c is Transform) return;
				kill(c);
				c.go?.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void kill(Component c)
		{
			if (c.onEnabled) { c.onEnabled = false; send(c, "OnDisable"); }
			if (c.awoken) send(c, "OnDestroy");
			c.destroyed = true;
		}

		// ---- Instantiate: a deep copy of the hierarchy; references inside the copy are remapped to the copy
		internal static Object instantiate(Object orig, Transform parent, bool worldStays)
		{
			if (orig == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = orig as GameObject ?? (orig as Component)?.go;
			if (src == null) { Object o = orig.shallowCopy(); o.destroyed = false; o.name = orig.name + "(Clone)"; return o; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = cloneTree(src, map);
			foreach (KeyValuePair<object, object> kv in map)
				if (kv.Key is Component oc) copyFields(oc, kv.Value, map, 0);
			copy.name = src.name + "(Clone)";
			copy.tr.parentT = null;
			roots.Add(copy);
			enter(copy);
			if (parent != null) copy.tr.SetParent(parent, worldStays);
			syncTree(copy);
			return orig is GameObject ? copy : (Object)map[orig];
		}
		static GameObject cloneTree(GameObject src, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, self = src.self };
			map[src] = g;
			map[src.tr] = g.tr;
			foreach (Component c in src.comps)
			{
				if (c == src.tr || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform k in src.tr.kids)
			{
				if (k.go.destroyed) continue;
				GameObject kc = cloneTree(k.go, map);
				kc.tr.parentT = g.tr;
				g.tr.kids.Add(kc.tr);
			}
			return g;
		}
		static void copyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in fields(from.GetType())) f.SetValue(to, cloneValue(f.GetValue(from), map, depth));
		}
		static object cloneValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(cloneValue(a.GetValue(i), map, depth), i);
				return r;
			}
			if (v is IList l)
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object x in l) r.Add(cloneValue(x, map, depth));
				return r;
			}
			if (depth > 10) return null;
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			copyFields(v, n, map, depth + 1);
			return n;
		}
		// the fields the engine serializes: public or [SerializeField], of a serializable type
		internal static FieldInfo[] fields(Type t)
		{
			if (serial.TryGetValue(t, out FieldInfo[] r)) return r;
			var l = new List<FieldInfo>();
			for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
				foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && serializable(f.FieldType))
						l.Add(f);
			return serial[t] = l.ToArray();
		}
		static bool serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}
	}
}
