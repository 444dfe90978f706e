// Stand-in for Unity (UnityEngine): Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool dead;
		string nm = "";
		public virtual string name { get => nm; set => nm = value; }
		public override string ToString() => name + " (" + GetType().Name + ")";
		internal Object Copy() => (Object)MemberwiseClone();
		public static implicit operator bool(Object o) => !(o is null) && !o.dead;
		public static bool operator ==(Object a, Object b) { bool x = a, y = b; return x && y ? ReferenceEquals(a, b) : x == y; }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static T Instantiate<T>(T original) where T : Object => (T)Host.Clone(original, null, null, null, false);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.Clone(original, position, rotation, null, false);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Host.Clone(original, position, rotation, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object => (T)Host.Clone(original, null, null, parent, worldPositionStays);
		public static void Destroy(Object obj, float t = 0) { if (obj) Host.doomed.Add((obj, Host.time + t)); }
		public static void DestroyImmediate(Object obj) { if (obj) Host.Kill(obj, true); }
		public static void DontDestroyOnLoad(Object obj) { var g = obj as GameObject ?? (obj as Component)?.gameObject; if (g) g.ddol = true; }
		public static T[] FindObjectsOfType<T>() where T : Object => Host.Find(typeof(T)).Cast<T>().ToArray();
		public static T FindObjectOfType<T>() where T : Object => (T)Host.Find(typeof(T)).FirstOrDefault();
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new();
		internal bool active = true, template, ddol;
		public Transform transform { get; internal set; }
		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when a tag not defined in the
		/// project is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer;
		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { this.name = name; Host.objects.Add(this); transform = new Transform { gameObject = this }; comps.Add(transform); }
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.p is null || transform.p.gameObject.activeInHierarchy);
		internal bool IsTemplate => transform.root.gameObject.template;
		/// <summary>
		/// A plain string comparison here, whereas Unity logs an error when the tag asked about is
		/// not defined.
		/// </summary>
		public bool CompareTag(string t) => tag == t;
		public void SetActive(bool value) => Host.SetActive(this, value);
		public T AddComponent<T>() where T : Component => (T)Host.Add(this, typeof(T));
		public Component AddComponent(Type t) => Host.Add(this, t);
		public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		internal IEnumerable<GameObject> Tree(bool all) {
			if (!all && !activeInHierarchy) yield break;
			yield return this;
			foreach (var k in transform.kids.ToArray()) foreach (var g in k.gameObject.Tree(all)) yield return g;
		}
		public Component GetComponentInChildren(Type t, bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).FirstOrDefault(t.IsInstanceOfType);
		public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();
		public T GetComponentInParent<T>() {
			for (var t = transform; !(t is null); t = t.p) if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) is T c) return c;
			return default;
		}
		public void SendMessage(string methodName, object value = null) => Host.Send(this, methodName, value, value != null, true);
		/// <summary>
		/// The name is matched whole, so "Parent/Child" finds only an object literally named that,
		/// while Unity's Find walks such a path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Host.Live().FirstOrDefault(g => g.tag == tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public bool CompareTag(string t) => gameObject.tag == t;
		public Component GetComponent(Type t) => gameObject.GetComponent(t);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component {
		internal bool en = true;
		public bool enabled { get => en; set { if (en == value) return; en = value; if (this is MonoBehaviour m) Host.Toggled(m); } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Inv { o = this, m = methodName, due = Host.time + time, rate = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.invokes.Add(new Host.Inv { o = this, m = methodName, due = Host.time + time, rate = repeatRate });
		public void CancelInvoke() => Host.Cancel(i => ReferenceEquals(i.o, this));
		public void CancelInvoke(string methodName) => Host.Cancel(i => ReferenceEquals(i.o, this) && i.m == methodName);
		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCo(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) => Host.StartNamed(this, methodName, value);
		public void StopCoroutine(string methodName) => Host.StopCo(c => ReferenceEquals(c.owner, this) && c.name == methodName);
		public void StopCoroutine(Coroutine routine) => Host.StopCo(c => c == routine);
		public void StopAllCoroutines() => Host.StopCo(c => ReferenceEquals(c.owner, this));
		public static void print(object message) => Debug.Log(message);
	}
}
