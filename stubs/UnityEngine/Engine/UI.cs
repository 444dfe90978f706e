// Stand-in for Unity (UnityEngine.UI, UnityEngine.Events): UI widgets kept as data, and UnityEvent listeners.
using System.Collections.Generic;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { internal abstract UnityEventBase Clone(); }

	public class UnityEvent : UnityEventBase {
		List<UnityAction> calls = new();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveListener(UnityAction call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
		/// <summary>
		/// Only listeners added with AddListener run here; Unity's UnityEvent also calls listeners
		/// set in the Inspector.
		/// </summary>
		public void Invoke() { foreach (var c in calls.ToArray()) c(); }
		internal override UnityEventBase Clone() { var e = (UnityEvent)MemberwiseClone(); e.calls = new(calls); return e; }
	}

	public class UnityEvent<T0> : UnityEventBase {
		List<UnityAction<T0>> calls = new();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
		internal override UnityEventBase Clone() { var e = (UnityEvent<T0>)MemberwiseClone(); e.calls = new(calls); return e; }
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class Graphic : Behaviour { public Color color = Color.white; }
	public class Text : Graphic { public string text = ""; public int fontSize = 14; }
	public class Image : Graphic { public Sprite sprite; }

	public class Button : Behaviour {
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new();
	}

	public class Toggle : Behaviour {
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new();
		bool on = true;
		public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
	}
}
