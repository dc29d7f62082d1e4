// Stand-in for the Unity engine: Animator as a small state machine given by the layout (states, lengths, trigger/bool transitions).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimatorState
	{
		public string name;
		public float length;
		public string next;
	}
	[Serializable]
	public class AnimatorTransition
	{
		public string from = "*", to, trigger, @bool;
		public bool value = true;
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime { get; internal set; }
		public int shortNameHash => Animator.StringToHash(name ?? "");
		public bool IsName(string n) => name != null && (n == name || n == "Base Layer." + name);
	}

	public class Animator : Behaviour
	{
		public List<AnimatorState> states = new List<AnimatorState>();
		public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
		readonly Dictionary<string, bool> param = new Dictionary<string, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();
		AnimatorState cur;
		float elapsed;

		// any stable hash of the name
		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
		}
		public void SetTrigger(string name) => triggers.Add(name);
		public void SetBool(string name, bool value) => param[name] = value;
		public bool GetBool(string name) => param.TryGetValue(name, out bool b) && b;
		// as the engine does, an animator switched off starts again from its entry state
		void OnDisable() { cur = null; elapsed = 0; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorState s = state();
			if (s == null) return new AnimatorStateInfo { normalizedTime = 1 };
			return new AnimatorStateInfo { name = s.name, normalizedTime = s.length > 0 ? elapsed / s.length : 1 };
		}

		AnimatorState state()
		{
			if (cur == null && states.Count > 0) cur = states[0];
			return cur;
		}
		void enter(string n)
		{
			AnimatorState s = states.Find(x => x.name == n);
			if (s != null) { cur = s; elapsed = 0; }
		}
		// one frame: the first matching transition fires (using up its trigger), else the state's time runs on
		internal void step()
		{
			AnimatorState s = state();
			if (s == null) return;
			foreach (AnimatorTransition t in transitions)
			{
				if (t.from != "*" && t.from != s.name || t.trigger == null && t.to == s.name) continue;
				if (t.trigger != null ? !triggers.Contains(t.trigger) : t.@bool == null || GetBool(t.@bool) != t.value) continue;
				if (t.trigger != null) triggers.Remove(t.trigger);
				enter(t.to);
				return;
			}
			elapsed += Time.deltaTime;
			if (s.length > 0 && elapsed >= s.length && s.next != null) enter(s.next);
		}
	}
}
