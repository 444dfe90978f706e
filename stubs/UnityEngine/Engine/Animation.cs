// Stand-in for Unity (UnityEngine): animation kept as data (last clip played, animator parameters, a state the host sets).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Animation : Behaviour {
		public string lastClip;
		public bool isPlaying;
		public int plays;
		public bool Play() => Play("");
		/// <summary>
		/// Only records the call and always returns true. isPlaying stays true until Stop, unlike
		/// Unity, where it clears when the clip ends.
		/// </summary>
		public bool Play(string animation) { lastClip = animation; isPlaying = true; plays++; return true; }
		public void Stop() => isPlaying = false;
	}

	public struct AnimatorStateInfo {
		internal string name;
		public bool IsName(string n) => name != null && (n == name || n.EndsWith("." + name));
	}

	public class Animator : Behaviour {
		public string state = "";
		public float speed = 1;
		[NonSerialized] public Dictionary<string, object> parameters = new();
		[NonSerialized] public List<string> triggers = new();
		public void SetTrigger(string n) { parameters[n] = true; triggers.Add(n); }
		public void SetBool(string n, bool v) => parameters[n] = v;
		public void SetFloat(string n, float v) => parameters[n] = v;
		public void SetInteger(string n, int v) => parameters[n] = v;
		public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && v is bool b && b;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new() { name = state };
	}

	public class ScriptableObject : Object { }
	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
