/*
 * Shared scene-building helpers and the non-level scenes. RegisterAll registers resources and
 * scene builders with Host, including the level scenes. Each builder calls Persistent first, so
 * the audio, purchase and music objects are created once and reused across scenes. Add fills a new
 * component's empty public references with placeholder objects that builders then rename, reparent
 * or replace. Timed cutscene calls go through AnimationEvents, and the credits text scrolls with
 * Scroll.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes {
	static readonly string[] WorldNames = { "SMASHY HILLS", "FROSTY PEAKS", "LAVA LAND", "PYRAMIDS", "SPACE" };

	/// <summary>
	/// Registers two separate prefabs for every smashy, one under SmashyMeshes/ and one under
	/// SmashySkins/. Only Ixmenia's copies get a WinSound.
	/// </summary>
	public static void RegisterAll() {
		foreach (string s in GameManager.smashies)
			foreach (string f in new[] { "SmashyMeshes/", "SmashySkins/" }) {
				GameObject g = Mesh3D(Host.Prefab(s));
				g.AddComponent<Animation>();
				if (s == "Ixmenia") g.AddComponent<WinSound>().sounds = Clips(3);
				Host.RegisterResource(f + s, g);
			}
		for (int i = 1; i <= 5; i++) Host.RegisterResource("Planets/" + i, Mesh3D(Host.Prefab("Planet" + i)));
		Host.RegisterScene("title", Title);
		Host.RegisterScene("worlds", Worlds);
		Host.RegisterScene("menu", Menu);
		Host.RegisterScene("pachinko", Pachinko);
		Host.RegisterScene("credits", CreditsScene);
		Host.RegisterScene("cutscene2", Cutscene);
		RegisterLevels();
	}

	public static GameObject Obj(string name, Transform parent = null, string tag = null) {
		GameObject g = new GameObject(name);
		// worldPositionStays is false, so a new child keeps a zero local offset from its parent.
		if (parent != null) g.transform.SetParent(parent, false);
		if (tag != null) g.tag = tag;
		return g;
	}

	/// <summary>
	/// For each public instance field that is still null and not marked HideInInspector, it creates
	/// a value. GameObject and Transform fields get a child named after the field. Concrete
	/// component fields get a child carrying that component, arrays become empty, and other
	/// concrete UnityEngine.Object types are constructed directly. Fields of other types are left
	/// as they are.
	/// </summary>
	public static T Add<T>(GameObject go) where T : Component {
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type t = f.FieldType;
			if (f.GetValue(c) != null || f.IsDefined(typeof(HideInInspector), false)) continue;
			// Transform is matched before the general component branch, so the child's existing
			// transform is used instead of adding another one.
			if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, go.transform));
			else if (t == typeof(Transform)) f.SetValue(c, Obj(f.Name, go.transform).transform);
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, Obj(f.Name, go.transform).AddComponent(t));
			else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			else if (typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(c, Activator.CreateInstance(t, true));
		}
		return c;
	}

	public static AudioClip[] Clips(int n) {
		return Enumerable.Range(0, n).Select(i => new AudioClip()).ToArray();
	}

	public static Text Txt(string name, Transform parent, string s = "") {
		Text t = Obj(name, parent).AddComponent<Text>();
		t.text = s;
		return t;
	}

	public static GameObject Btn(string name, Transform parent, UnityAction a) {
		GameObject g = Obj(name, parent);
		g.AddComponent<Button>().onClick.AddListener(a);
		return g;
	}

	static Toggle Tog(string name, Transform parent, UnityAction<bool> a) {
		Toggle t = Obj(name, parent).AddComponent<Toggle>();
		t.onValueChanged.AddListener(a);
		return t;
	}

	static GameObject Mesh3D(GameObject g) {
		g.AddComponent<MeshFilter>();
		g.AddComponent<MeshRenderer>();
		return g;
	}

	public static GameObject Cam() {
		GameObject c = Obj("Main Camera", null, "MainCamera");
		c.transform.position = new Vector3(0, 0, -10);
		c.AddComponent<Camera>();
		c.AddComponent<Animation>();
		c.AddComponent<Shake>();
		return c;
	}

	public static GameObject FadeObj() {
		GameObject g = Obj("Fade");
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<Fade>();
		return g;
	}

	public static GameObject AudioMgr(GameObject g) {
		AudioManager a = Add<AudioManager>(g);
		a.sounds = Clips(26);
		a.source = g.AddComponent<AudioSource>();
		return g;
	}

	public static GameObject ParticleMgr(GameObject g) {
		ParticleManager p = Add<ParticleManager>(g);
		foreach (GameObject o in new[] { p.normal, p.breakbrick, p.fireworks, p.fireboom, p.breakcoin, p.snow, p.sand, p.breakglass }) o.AddComponent<ParticleSystem>();
		p.breakbrick.AddComponent<ParticleSystemRenderer>();
		p.mats = Enumerable.Range(0, 8).Select(i => new Material()).ToArray();
		return g;
	}

	/// <summary>
	/// Each manager is created only when its static instance is null. Music is reused if one
	/// exists, and its source is returned so Title can pass it on.
	/// </summary>
	public static AudioSource Persistent() {
		if (AudioManager.instance == null) AudioMgr(Obj("AudioManager"));
		if (IAPManager.instance == null) Obj("IAPManager").AddComponent<IAPManager>();
		if (Music.instance != null) return Music.instance.source;
		GameObject m = Obj("Music");
		m.AddComponent<Music>();
		AudioSource a = m.AddComponent<AudioSource>();
		a.clip = new AudioClip();
		return a;
	}

	static void Title() {
		AudioSource music = Persistent();
		Cam();
		FadeObj();
		// StarryNight, the title bricks and the title object are marked DontDestroyOnLoad so they
		// stay when the next scene loads.
		Obj("StarryNight").AddComponent<DontDestroyOnLoad>();
		GameObject bricks = Obj("Bricks");
		bricks.AddComponent<DontDestroyOnLoad>();
		for (int i = 0; i < 5; i++) {
			GameObject b = Obj("Brick", bricks.transform);
			b.transform.position = new Vector3(i - 2, -3, 0);
			b.AddComponent<BrickAnimation>();
		}
		GameObject t = Obj("Title");
		t.AddComponent<SpriteRenderer>();
		t.AddComponent<AudioSource>();
		t.AddComponent<Animation>();
		t.AddComponent<MyV4VC>();
		t.AddComponent<DontDestroyOnLoad>();
		Titlepage tp = Add<Titlepage>(t);
		tp.music = music;
		tp.explosion = Host.Prefab("Explosion");
	}

	static void Worlds() {
		Persistent();
		Cam();
		FadeObj();
		GameObject go = Obj("ChooseWorld");
		ChooseWorld cw = Add<ChooseWorld>(go);
		GameObject objs = Obj("Objects", go.transform);
		cw.slider = objs.transform;
		cw.sliderrigid = objs.AddComponent<Rigidbody2D>();
		cw.sliderrigid.gravityScale = 0;
		cw.sliderrigid.drag = 3;
		cw.distanceBetween = 5;
		// Planets are placed 5 units apart, matching distanceBetween, under the slider that the
		// zero-gravity body with drag 3 moves.
		for (int i = 0; i < 5; i++) {
			GameObject p = Obj(WorldNames[i], objs.transform, "Planet");
			p.transform.localPosition = new Vector3(i * 5, 0, 0);
			p.AddComponent<Animation>();
			Mesh3D(Obj("Mesh", p.transform));
			Obj("locked", p.transform).SetActive(false);
			Obj("NewPlanet", p.transform);
		}
		Transform ui = Obj("Canvas").transform;
		cw.button = Btn("Enter", ui, cw.pressButton);
		cw.button.AddComponent<Animation>();
		cw.relaybutton = Btn("Relay", ui, cw.pressRelay);
		cw.relaybutton.AddComponent<Animation>();
		cw.music = Clips(5);
		cw.audioManager = AudioMgr(Host.Prefab("AudioManager"));
		cw.bgparticle.SetActive(false);
		cw.greyout.color = Color.grey;

		GameObject so = Obj("Settings", ui);
		GameObject panel = Obj("Panel", so.transform);
		panel.SetActive(false);
		Settings s = Add<Settings>(so);
		s.gear = Btn("Gear", ui, () => s.toggleSettings(true)).transform;
		s.trophy = Btn("Trophy", ui, () => s.toggleAchievements(true)).transform;
		// The settings OK button is the same object as the world Enter button.
		s.okbutton = cw.button;
		s.graphics = Tog("Graphics", panel.transform, s.toggleGraphics);
		s.sfx = Tog("SFX", panel.transform, s.toggleSFX);
		s.music = Tog("Music", panel.transform, s.toggleMusic);
		s.combo = Tog("Combo", panel.transform, s.toggleCombo);
		s.text = Txt("GraphicsText", panel.transform);
		s.restoretext = Txt("RestoreText", panel.transform, "RESTORE PURCHASES");
		Btn("Close", panel.transform, () => s.toggleSettings(false));
		Btn("Clear", panel.transform, s.clearButton);
		Btn("Unlock", panel.transform, s.unlockButton);
		Btn("Credits", panel.transform, s.watchCredits);
		Btn("Restore", panel.transform, s.restorePurchases);
		Btn("Feedback", panel.transform, s.SendEmail);
		s.achievements.SetActive(false);
		s.slider = Obj("Slider", s.achievements.transform).transform;
		Btn("Close", s.achievements.transform, () => s.toggleAchievements(false));
		s.achievementNode = Host.Prefab("AchievementNode");
		Add<AchievementNode>(s.achievementNode);
	}

	// The level select: a button per level of the current world, the boss once 3-30 is beaten, and Back.
	static void Menu() {
		Persistent();
		Cam();
		Transform ui = Obj("Canvas").transform;
		int w = GameManager.currentworld;
		for (int l = 1; l <= 30; l++) {
			int L = l;
			// w is the zero-based current world, so the scene name uses w + 1. Whether the level
			// is unlocked is checked when clicked, not when the button is built.
			Txt("Text", Btn("Level" + l, ui, () => { if (GameManager.unlockedlevels[w, L - 1]) Application.LoadLevel("Level_" + (w + 1) + "_" + L); }).transform, "" + l);
		}
		// Index [2, 29] is world 3, level 30, and the button appears only while that world is
		// open.
		if (w == 2 && GameManager.highscores[2, 29] > 0) Txt("Text", Btn("Boss", ui, () => Application.LoadLevel("level_3_31")).transform, "BOSS");
		Btn("Back", ui, () => Application.LoadLevel("worlds"));
	}

	static void Pachinko() {
		Persistent();
		Cam();
		FadeObj();
		GameObject go = Obj("PachinkoManager");
		PachinkoManager pm = Add<PachinkoManager>(go);
		pm.ball = Host.Prefab("PachinkoBall");
		pm.ball.AddComponent<Rigidbody2D>();
		pm.ball.AddComponent<CircleCollider2D>();
		pm.ball.AddComponent<PachinkoBall>();
		pm.audioManager = AudioMgr(Host.Prefab("AudioManager"));
		pm.particleManager = ParticleMgr(Host.Prefab("ParticleManager"));
		pm.tutorialWindow = Win("TutorialWindow");
		pm.smashyCries = Clips(13);
		Txt("Text", pm.window.transform);
		pm.trophy.gameObject.AddComponent<Animation>();
		pm.dottedline.position = new Vector3(0, -1, 0);
		pm.winbar.SetActive(false);
		pm.losebar.SetActive(false);
		pm.flavor = Txt("Flavor", pm.winbar.transform);
		Btn("Back", go.transform, pm.backToMenu);
		Btn("WindowClose", pm.window.transform, () => pm.windowAnimate(true));
		GameObject pegs = Obj("Pegs");
		for (int i = 0; i < 12; i++) {
			GameObject p = Obj("Peg", pegs.transform);
			// Twelve pegs in 4 columns at x = -2.4, -0.8, 0.8 and 2.4, and 3 rows at y = -4.5, -3
			// and -1.5.
			p.transform.position = new Vector3(i % 4 * 1.6f - 2.4f, i / 4 * 1.5f - 4.5f, 0);
			p.AddComponent<CircleCollider2D>();
		}
		GameObject pocket = Obj("SmashyPocket", pegs.transform);
		pocket.transform.position = new Vector3(0, -7, 0);
		Obj("Cup", pocket.transform);
		for (int i = 0; i < 5; i++) {
			// Five trigger slots, 1.4 apart from x = -2.8. The middle one is named Smashy and
			// placed under the pocket, the others under Pegs; world positions are set after
			// parenting.
			GameObject slot = Obj(i == 2 ? "Smashy" : "Slot" + i, i == 2 ? pocket.transform : pegs.transform);
			slot.transform.position = new Vector3(i * 1.4f - 2.8f, -7.5f, 0);
			slot.AddComponent<BoxCollider2D>().isTrigger = true;
		}
	}

	static void CreditsScene() {
		Persistent();
		Cam();
		FadeObj();
		GameObject go = Obj("Credits");
		Credits c = Add<Credits>(go);
		c.name = Host.Prefab("Credit");
		c.name.AddComponent<Text>();
		c.text.text = "THE END";
		c.story.text = "Flamey put out the lava monster. Steve joined the smashies.";
		c.smashycredits = GameManager.smashies.Select(s => s.ToUpper() + " - THE SMASHY TEAM").ToArray();
		go.AddComponent<Scroll>().velocity = new Vector3(0, 2, 0);
		Btn("Back", null, c.title);
	}

	static void Cutscene() {
		Persistent();
		Cam();
		Obj("LavaDie").AddComponent<ParticleSystem>();
		GameObject go = Obj("Cutscene");
		CutsceneFunctions cf = Add<CutsceneFunctions>(go);
		cf.textFX = Clips(3);
		cf.source = go.AddComponent<AudioSource>();
		// AnimationEvents fires these in order, so the times must stay ascending. Null arguments
		// are sent without a parameter.
		go.AddComponent<AnimationEvents>().events = new (float, string, object)[] {
			(0f, "setSpeed", 0.06f), (0.2f, "type", "DEEP IN THE VOLCANO..."), (2f, "turnOnLights", null),
			(2.2f, "setFlameySpeed", 1.5f), (2.5f, "type", "SOMETHING STIRS"), (3.5f, "red", null), (3.6f, "shake", 2),
			(4f, "type", "WHO DARES WAKE ME?"), (5.5f, "stoperupt", null), (5.8f, "moveCamera", null),
			(6.2f, "stopMusic", null), (7f, "boss", null) };
	}
}

public class Scroll : MonoBehaviour {
	public Vector3 velocity;
	/// <summary>
	/// Moves the object by velocity units per second, independent of frame rate.
	/// </summary>
	void Update() { transform.position += velocity * Time.deltaTime; }
}

public class AnimationEvents : MonoBehaviour {
	public (float time, string method, object arg)[] events;
	float t;
	int i;
	void Update() {
		// Time accumulates and i only moves forward, so each event fires once. A long frame fires
		// every event that has come due, in array order.
		for (t += Time.deltaTime; i < events.Length && events[i].time <= t; i++)
			if (events[i].arg == null) SendMessage(events[i].method); else SendMessage(events[i].method, events[i].arg);
	}
}
