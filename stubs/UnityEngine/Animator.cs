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
		public float length { get; internal set; }
		public bool loop => false;
		public int shortNameHash => Animator.StringToHash(name ?? "");
		public int fullPathHash => Animator.StringToHash("Base Layer." + name);
		public int nameHash => fullPathHash;
		public bool IsName(string n) => name != null && (n == name || n == "Base Layer." + name);
	}

	public class Animator : Behaviour
	{
		public List<AnimatorState> states = new List<AnimatorState>();
		public List<AnimatorTransition> transitions = new List<AnimatorTransition>();
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1;
		public bool applyRootMotion;
		readonly Dictionary<string, object> param = new Dictionary<string, object>();
		readonly HashSet<string> triggers = new HashSet<string>();
		AnimatorState cur;
		float elapsed;

		// any stable hash of the name
		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
		}
		public void SetTrigger(string name) => triggers.Add(name);
		public void ResetTrigger(string name) => triggers.Remove(name);
		public void SetBool(string name, bool value) => param[name] = value;
		public bool GetBool(string name) => param.TryGetValue(name, out object v) && v is bool b && b;
		public void SetInteger(string name, int value) => param[name] = value;
		public int GetInteger(string name) => param.TryGetValue(name, out object v) && v is int i ? i : 0;
		public void SetFloat(string name, float value) => param[name] = value;
		public float GetFloat(string name) => param.TryGetValue(name, out object v) && v is float f ? f : 0;
		public void Play(string stateName) => Play(stateName, 0, 0);
		public void Play(string stateName, int layer) => Play(stateName, layer, 0);
		public void Play(string stateName, int layer, float normalizedTime)
		{
			AnimatorState s = states.Find(x => x.name == stateName || "Base Layer." + x.name == stateName);
			if (s != null) { cur = s; elapsed = normalizedTime * s.length; }
		}
		public void Rebind() { cur = null; elapsed = 0; }
		// as the engine does, an animator switched off starts again from its entry state
		void OnDisable() { Rebind(); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorState s = state();
			if (s == null) return new AnimatorStateInfo { normalizedTime = 1 };
			return new AnimatorStateInfo { name = s.name, length = s.length, normalizedTime = s.length > 0 ? elapsed / s.length : 1 };
		}
		public bool IsInTransition(int layerIndex) => false;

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
			elapsed += Time.deltaTime * speed;
			if (s.length > 0 && elapsed >= s.length && s.next != null) enter(s.next);
		}
	}
}
