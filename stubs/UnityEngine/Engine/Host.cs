// Stand-in for Unity (UnityEngine): the player loop, scenes, prefabs, messages, time and loading, driven by a host program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		public static float fixedDeltaTime = 1 / 60f;
		public static string scene;
		public static List<string> loaded = new(), urls = new(), log = new();
		public static List<Exception> errors = new();
		public static bool quit, echo = true;
		public static Action<string> onSceneLoaded;
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<MonoBehaviour> scripts = new();
		internal static readonly List<Rigidbody2D> bodies = new();
		internal static readonly List<(Object o, double t)> doomed = new();
		internal static readonly List<Inv> invokes = new();
		internal static readonly List<Coroutine> cos = new();
		static readonly List<(string n, Action b)> scenes = new();
		static readonly List<(string p, Object o)> res = new();
		internal static string pendingLoad;
		internal static bool holding;
		internal static int cloning, frame;
		internal static double time;
		internal class Inv { public MonoBehaviour o; public string m; public double due; public float rate; public bool gone; }

		static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
		public static void RegisterScene(string name, Action build) { int i = scenes.FindIndex(s => Eq(s.n, name)); if (i < 0) scenes.Add((name, build)); else scenes[i] = (name, build); }
		public static void RegisterResource(string path, Object asset) { int i = res.FindIndex(r => Eq(r.p, path)); if (i < 0) res.Add((path, asset)); else res[i] = (path, asset); }
		internal static Object Load(string path) => res.FirstOrDefault(r => Eq(r.p, path)).o;
		internal static Object[] LoadAll(string dir) => res.Where(r => r.p.StartsWith(dir.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase)).Select(r => r.o).ToArray();
		internal static string SceneName(int i) => i >= 0 && i < scenes.Count ? scenes[i].n : null;
		public static GameObject Prefab(string name) => new GameObject(name) { template = true };

		public static void LoadScene(string name) {
			int i = scenes.FindIndex(s => Eq(s.n, name));
			if (i < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered"); return; }
			foreach (var g in objects.ToArray()) if (!g.dead && g.transform.p is null && !g.template && !g.ddol) Kill(g, true);
			scene = scenes[i].n; loaded.Add(scene);
			Application.loadedLevel = i; Application.loadedLevelName = scene;
			holding = true;
			try { scenes[i].b(); } finally { holding = false; }
			foreach (var m in scripts.ToArray()) Wake(m);
			Prune();
			onSceneLoaded?.Invoke(scene);
		}

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
		public static void Run(float seconds) => Step((int)Math.Ceiling(seconds / fixedDeltaTime - 1e-3));

		static void Frame() {
			frame++;
			// Every frame advances by exactly fixedDeltaTime times timeScale, unlike Unity, where
			// deltaTime is the measured frame time.
			Time.deltaTime = fixedDeltaTime * Time.timeScale; time += Time.deltaTime;
			Input.NextFrame();
			foreach (var m in scripts.ToArray()) if (!m.started && Runs(m)) { m.started = true; Call(m, "Start"); }
			// Only Start, Update and LateUpdate run each frame. FixedUpdate is never called, and
			// bodies move after Update, whereas Unity steps physics and FixedUpdate before Update.
			Each("Update");
			foreach (var b in bodies.ToArray()) if (!b.dead && b.gameObject.activeInHierarchy && !b.gameObject.IsTemplate) b.Move(Time.deltaTime);
			foreach (var i in invokes.ToArray()) {
				if (i.gone) continue;
				if (i.o.dead || !i.o.gameObject.activeInHierarchy) { i.gone = true; continue; }
				if (time + 1e-5 < i.due) continue;
				if (i.rate > 0) i.due += i.rate; else i.gone = true;
				if (!Exec(i.o, i.m, null, false, out _)) Debug.LogError("Trying to Invoke method: " + i.o.GetType().Name + "." + i.m + " couldn't be called.");
			}
			invokes.RemoveAll(i => i.gone);
			foreach (var c in cos.ToArray()) {
				if (c.done) continue;
				if (c.owner.dead || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.frame < frame && time + 1e-5 >= c.until && (c.child == null || c.child.done)) Advance(c);
			}
			cos.RemoveAll(c => c.done);
			Each("LateUpdate");
			for (int k = 0; k < 20; k++) {
				var due = doomed.FindAll(d => d.t <= time + 1e-5);
				if (due.Count == 0) break;
				doomed.RemoveAll(d => d.t <= time + 1e-5);
				foreach (var d in due) Kill(d.o, true);
			}
			Prune();
			if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadScene(n); }
		}
		static bool Runs(MonoBehaviour m) => m.awoken && !m.dead && m.en && m.gameObject.activeInHierarchy;
		static void Each(string n) { foreach (var m in scripts.ToArray()) if (m.started && Runs(m)) Call(m, n); }
		static void Prune() { objects.RemoveAll(g => g.dead || g.IsTemplate); scripts.RemoveAll(m => m.dead || m.gameObject.IsTemplate); bodies.RemoveAll(b => b.dead || b.gameObject.IsTemplate); }

		public static void Reset() {
			foreach (var g in objects.ToArray()) if (!g.dead && g.transform.p is null && !g.template) Kill(g, false);
			Prune();
			invokes.Clear(); cos.Clear(); doomed.Clear(); pendingLoad = null; Input.Clear();
			time = 0; frame = 0; Time.timeScale = 1; Time.deltaTime = fixedDeltaTime;
			scene = null; loaded.Clear(); urls.Clear(); log.Clear(); errors.Clear(); quit = false;
			Application.loadedLevel = 0; Application.loadedLevelName = null; Random.seed = 12345;
		}

		public static void SetMouse(Vector3 screenPos, bool held) { Input.mousePosition = screenPos; Input.next = held; }
		public static void PressKey(KeyCode k) => Input.nextKeys.Add(k);
		public static void SetTouches(params Touch[] t) => Input.touches = t ?? new Touch[0];

		/// <summary>
		/// Collisions happen only when the host calls this, with a contact normal pointing from the
		/// point to the object's position. In Unity, the physics engine finds contacts and their
		/// surface normals.
		/// </summary>
		public static void Collide(GameObject a, GameObject b, Vector2 point, string phase = "Enter") {
			if (!a || !b || !a.activeInHierarchy || !b.activeInHierarchy) return;
			Collider2D ca = Col(a), cb = Col(b);
			if (phase != "Exit" && (ca is null && a.GetComponent<Collider2D>() != null || cb is null && b.GetComponent<Collider2D>() != null)) return;
			if (ca != null && ca.isTrigger || cb != null && cb.isTrigger) {
				Send(a, "OnTrigger" + phase + "2D", cb, true, false);
				Send(b, "OnTrigger" + phase + "2D", ca, true, false);
			} else {
				Send(a, "OnCollision" + phase + "2D", Hit(a, b, cb, point), true, false);
				Send(b, "OnCollision" + phase + "2D", Hit(b, a, ca, point), true, false);
			}
		}
		static Collider2D Col(GameObject g) => g.GetComponents<Collider2D>().FirstOrDefault(c => c.en);
		static Collision2D Hit(GameObject self, GameObject o, Collider2D oc, Vector2 p) {
			Rigidbody2D ro = o.GetComponentInParent<Rigidbody2D>(), rs = self.GetComponentInParent<Rigidbody2D>();
			var n = ((Vector2)self.transform.position - p).normalized;
			if (n == Vector2.zero) n = Vector2.up;
			return new Collision2D {
				gameObject = o, transform = o.transform, collider = oc, rigidbody = ro, contacts = new[] { new ContactPoint2D { point = p, normal = n } },
				relativeVelocity = (ro ? ro.velocity : Vector2.zero) - (rs ? rs.velocity : Vector2.zero)
			};
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.dead && g.activeInHierarchy && !g.IsTemplate);
		internal static IEnumerable<Object> Find(Type t) {
			foreach (var g in Live().ToArray()) {
				if (t.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.comps) if (t.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Component Add(GameObject g, Type t) {
			if (t == typeof(Transform) || t == typeof(RectTransform) && g.transform is RectTransform) return g.transform;
			var c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = g;
			if (c is RectTransform rt) {
				var o = g.transform;
				rt.lp = o.lp; rt.lr = o.lr; rt.ls = o.ls; rt.p = o.p; rt.kids.AddRange(o.kids);
				foreach (var k in o.kids) k.p = rt;
				if (!(o.p is null)) o.p.kids[o.p.kids.IndexOf(o)] = rt;
				g.comps[g.comps.IndexOf(o)] = rt; g.transform = rt; o.dead = true;
				return rt;
			}
			g.comps.Add(c);
			Track(c);
			if (c is MonoBehaviour m) Wake(m);
			return c;
		}
		static void Track(Component c) { if (c is MonoBehaviour m) scripts.Add(m); else if (c is Rigidbody2D b) bodies.Add(b); }

		internal static void Wake(MonoBehaviour m) {
			if (m.awoken || m.dead || holding || cloning > 0 || !m.gameObject.activeInHierarchy || m.gameObject.IsTemplate) return;
			m.awoken = true;
			Call(m, "Awake");
			if (m.en && !m.dead && m.gameObject.activeInHierarchy) Call(m, "OnEnable");
		}
		internal static void Toggled(MonoBehaviour m) { if (m.awoken && !m.dead && !holding && m.gameObject.activeInHierarchy) Call(m, m.en ? "OnEnable" : "OnDisable"); }
		internal static void SetActive(GameObject g, bool v) {
			if (g.active == v) return;
			bool was = g.activeInHierarchy;
			g.active = v;
			if (!holding && !g.IsTemplate && was != g.activeInHierarchy) Walk(g, v);
		}
		static void Walk(GameObject g, bool on) {
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m && !m.dead) {
				if (!on) StopCo(x => ReferenceEquals(x.owner, m));
				if (!m.awoken) { if (on) Wake(m); } else if (m.en) Call(m, on ? "OnEnable" : "OnDisable");
			}
			foreach (var t in g.transform.kids.ToArray()) if (t.gameObject.active) Walk(t.gameObject, on);
		}

		internal static void Kill(Object o, bool cb) {
			if (o.dead) return;
			if (o is GameObject g) {
				if (cb) foreach (var c in g.comps.ToArray()) Gone(c as MonoBehaviour);
				foreach (var k in g.transform.kids.ToArray()) Kill(k.gameObject, cb);
				foreach (var c in g.comps) c.dead = true;
				g.dead = true;
				g.transform.p?.kids.Remove(g.transform);
			} else if (o is Component c) {
				if (c is Transform) return;
				if (cb) Gone(c as MonoBehaviour);
				c.dead = true; c.gameObject.comps.Remove(c);
			} else o.dead = true;
		}
		static void Gone(MonoBehaviour m) {
			if (m is null || !m.awoken || m.dead) return;
			if (m.en && m.gameObject.activeInHierarchy) Call(m, "OnDisable");
			Call(m, "OnDestroy");
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new();
		static MethodInfo Method(Type t, string n, int argc) {
			if (cache.TryGetValue((t, n, argc), out var m)) return m;
			for (var x = t; m == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
				m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(q => q.Name == n && q.GetParameters().Length == argc);
			return cache[(t, n, argc)] = m;
		}
		internal static bool Exec(MonoBehaviour o, string n, object arg, bool hasArg, out object r) {
			r = null;
			var m = Method(o.GetType(), n, hasArg ? 1 : 0) ?? (hasArg ? Method(o.GetType(), n, 0) : null);
			if (m == null) return false;
			try {
				var ps = m.GetParameters();
				if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, ps[0].ParameterType);
				r = m.Invoke(o, ps.Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException x) { Error(x.InnerException, o, n); }
			return true;
		}
		internal static bool Call(MonoBehaviour o, string n, object arg = null, bool hasArg = false) {
			if (!Exec(o, n, arg, hasArg, out var r)) return false;
			if (r is IEnumerator e) StartCo(o, e, n);
			return true;
		}
		internal static void Send(GameObject g, string n, object v, bool hasArg, bool require) {
			bool any = false;
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour m && !m.dead) any |= Call(m, n, v, hasArg);
			if (!any && require) Debug.LogError("SendMessage " + n + " has no receiver!");
		}
		static readonly HashSet<string> told = new();
		internal static void Error(Exception x, Object o, string where) {
			errors.Add(x);
			if (told.Add(where + x.Message + x.StackTrace)) Console.Error.WriteLine("Exception in " + o?.GetType().Name + "." + where + ": " + x);
		}
		internal static void Print(string s) { log.Add(s); if (echo) Console.WriteLine(s); }

		internal static Coroutine StartNamed(MonoBehaviour o, string n, object v) {
			if (!Exec(o, n, v, v != null, out var r)) Debug.LogError("Coroutine '" + n + "' couldn't be started!");
			return StartCo(o, r as IEnumerator, n);
		}
		internal static Coroutine StartCo(MonoBehaviour o, IEnumerator e, string n) {
			var c = new Coroutine { owner = o, e = e, name = n };
			if (e == null || o.dead || !o.gameObject.activeInHierarchy) {
				if (e != null) Debug.LogError("Coroutine couldn't be started because the game object '" + o.name + "' is inactive!");
				c.done = true; return c;
			}
			cos.Add(c); Advance(c); return c;
		}
		static void Advance(Coroutine c) {
			bool more;
			try { more = c.e.MoveNext(); } catch (Exception x) { Error(x, c.owner, c.name ?? "coroutine"); more = false; }
			if (!more) { c.done = true; return; }
			var y = c.e.Current;
			c.frame = frame; c.until = 0; c.child = null;
			if (y is WaitForSeconds w) c.until = time + w.s;
			else if (y is Coroutine k) c.child = k;
			else if (y is IEnumerator ie) c.child = StartCo(c.owner, ie, null);
		}
		internal static void StopCo(Func<Coroutine, bool> f) { foreach (var c in cos) if (f(c)) c.done = true; }
		internal static void Cancel(Func<Inv, bool> f) { foreach (var i in invokes) if (f(i)) i.gone = true; }

		internal static Object Clone(Object o, Vector3? pos, Quaternion? rot, Transform parent, bool stays) {
			if (!o) throw new ArgumentException("The Object you want to instantiate is null.");
			var sg = o as GameObject ?? (o as Component)?.gameObject;
			if (sg is null) { var a = o is Material mt ? new Material(mt) : o.Copy(); a.name = o.name + "(Clone)"; return a; }
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component s, Component d)>();
			cloning++;
			try {
				var g = CloneGo(sg, map, pairs);
				foreach (var (s, d) in pairs) CopyFields(s, d, map);
				g.name = sg.name + "(Clone)";
				Transform t = g.transform, st = sg.transform;
				if (!(parent is null)) t.SetParent(parent, false);
				if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
				else if (parent is null || stays) { t.position = st.position; t.rotation = st.rotation; }
			} finally { cloning--; }
			foreach (var (_, d) in pairs) if (d is MonoBehaviour m) Wake(m);
			return map[o];
		}
		static GameObject CloneGo(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
			map[s] = g;
			if (s.transform is RectTransform) Add(g, typeof(RectTransform));
			Transform t = g.transform, st = s.transform;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			map[st] = t; pairs.Add((st, t));
			foreach (var c in s.comps) if (!(c is Transform)) {
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				d.gameObject = g; g.comps.Add(d); map[c] = d; pairs.Add((c, d)); Track(d);
			}
			foreach (var k in st.kids) if (!k.gameObject.dead) { var cg = CloneGo(k.gameObject, map, pairs); cg.transform.p = t; t.kids.Add(cg.transform); }
			return g;
		}
		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map) {
			for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType) {
				bool eng = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				// Readonly fields are copied too, which Unity's serializer skips.
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (eng || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(d, Map(f.GetValue(s), map));
			}
			if (s is Behaviour b) ((Behaviour)d).en = b.en;
		}
		static object Map(object v, Dictionary<Object, Object> map) {
			switch (v) {
				case Object o: return map.TryGetValue(o, out var c) ? c : o;
				case Array a when a.Rank == 1:
					var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
					return n;
				case Array a: return a.Clone();
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(Map(x, map));
					return nl;
				case Events.UnityEventBase e: return e.Clone();
				// Other values, including serializable class instances and dictionaries, are
				// shared with the original. Unity deep-copies serializable classes and gives
				// dictionaries the clone's own initial value.
				default: return v;
			}
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner; internal IEnumerator e; internal string name; internal bool done; internal int frame; internal double until; internal Coroutine child;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; } = 1 / 60f;
		public static float time => (float)Host.time;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }
	public static class Application {
		static string path;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always reports Android and never the editor, unlike Unity, which reports the platform
		/// actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string persistentDataPath {
			// Settable here, and taken from SMASHY_SAVE_DIR or else from a save folder under the
			// working directory, which is created. In Unity this path is read-only and set by the
			// platform.
			get { var p = path ?? Environment.GetEnvironmentVariable("SMASHY_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save"); Directory.CreateDirectory(p); return p; }
			set => path = value;
		}
		public static void LoadLevel(string name) => Host.pendingLoad = name;
		public static void LoadLevel(int index) => Host.pendingLoad = Host.SceneName(index);
		/// <summary>
		/// Only sets a flag, whereas Unity closes the player.
		/// </summary>
		public static void Quit() => Host.quit = true;
		/// <summary>
		/// Records and prints the URL instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Host.urls.Add(url); Host.Print("OpenURL: " + url); }
	}

	public static class Resources {
		/// <summary>
		/// Finds only assets registered with Host.RegisterResource, whereas Unity loads them from
		/// the project's Resources folders.
		/// </summary>
		public static Object Load(string path) => Host.Load(path);
		public static Object[] LoadAll(string path) => Host.LoadAll(path);
	}
}
