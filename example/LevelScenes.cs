/*
 * Builds every level scene in code. RegisterLevels maps the names Level_w_l (worlds 1 to 4, levels
 * 1 to 30), plus level_3_31, to Level. Level sets up the shared managers, camera, GUI,
 * end-of-level UI, trampoline spawner, energy system and screen walls, then adds either that
 * level's bricks or the boss. Prefabs come from Host.Prefab and are filled with AddComponent or
 * Scenes.Add; Swap replaces the placeholder objects Add created with purpose-built ones. Smashy
 * and Ball turn a smashy index into a ball whose power comes from Powers, and BrickP turns a Kinds
 * index into a brick prefab. BossAnimator then plays the boss's states from the Animator
 * parameters that Boss sets.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VolumetricLines;
using Obj_ = UnityEngine.Object;

public static partial class Scenes {
	/// <summary>
	/// The index into this array is the brick kind that BrickP takes. The prefab name is Kinds[k] +
	/// "Brick", and BrickP's switch uses the same indexes (1 to 14), so reordering entries changes
	/// which behaviour each brick gets. Bricks level 30 walks every index from 1 up.
	/// </summary>
	public static readonly string[] Kinds = { "Plain", "Stone", "Glass", "Sand", "Snow", "Power", "Solid", "Tough", "Gold", "Explode", "Falling", "OneSided", "Regen", "TrampolineUp", "Fake" };
	/// <summary>
	/// Indexed by smashy number in Ball, so entry i is the power component of smashy i. Level
	/// builds indexes 0 to 12, index 4 is used by each Dunky child ball, and index 5 also builds
	/// the cactus on level 29.
	/// </summary>
	static readonly Type[] Powers = { typeof(SmashyFire), typeof(SmashyShelly), typeof(SmashyPuff), typeof(SmashySuper), typeof(SmashyDunky), typeof(CactusBrick), typeof(SmashySuper),
		typeof(SmashySuper), typeof(SmashyBunny), typeof(SmashySuper), typeof(SmashySuper), typeof(SmashyBully), typeof(SmashySuper) };

	static void RegisterLevels() {
		for (int w = 1; w <= 4; w++)
			for (int l = 1; l <= 30; l++) {
				// C# for-loop variables are shared across iterations. Without these per-iteration
				// copies, every lambda would see the final values w = 5, l = 31 by the time it
				// runs.
				int W = w, L = l;
				Host.RegisterScene("Level_" + w + "_" + l, () => Level(W, L));
			}
		// The boss stage is registered under a lowercase name, and Menu loads exactly this string.
		// Because l = 31 is greater than 30, Level takes the BossLevel branch instead of Bricks.
		Host.RegisterScene("level_3_31", () => Level(3, 31));
	}

	/// <summary>
	/// Wraps Scenes.Obj and also sets the local position; z is always 0. Unity's bool conversion
	/// turns a missing or destroyed parent into a root object.
	/// </summary>
	static GameObject O(string n, GameObject p = null, float x = 0, float y = 0, string tag = null) {
		GameObject g = Obj(n, p ? p.transform : null, tag);
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}
	static Button On(GameObject g, UnityAction a) { Button b = g.AddComponent<Button>(); b.onClick.AddListener(a); return b; }
	/// <summary>
	/// Destroys the old object and returns the new one for assignment. When the old value is a
	/// component, its whole GameObject is destroyed, so the placeholder child that Add created for
	/// that field goes with it.
	/// </summary>
	static T Swap<T>(T old, T nu) where T : Obj_ { Obj_.DestroyImmediate(old is Component c ? c.gameObject : old); return nu; }
	static ParticleSystem PS(string n, GameObject p) => O(n, p).AddComponent<ParticleSystem>();
	/// <summary>
	/// Instantiates under the parent and then resets the name, because Instantiate appends a clone
	/// suffix. Every placed copy is scaled to 0.7.
	/// </summary>
	static GameObject Put(GameObject prefab, GameObject p, float x, float y) {
		GameObject g = Obj_.Instantiate(prefab, p.transform);
		g.name = prefab.name;
		g.transform.localPosition = new Vector3(x, y, 0);
		g.transform.localScale = Vector3.one * .7f;
		return g;
	}

	static void Level(int w, int l) {
		Persistent();
		// A size of 7 gives a visible half-height of 7 units, so the ceiling and bottom at y =
		// ±7.3 sit just outside the view.
		Cam().GetComponent<Camera>().orthographicSize = 7;
		FadeObj();
		ParticleMgr(Obj("ParticleManager"));
		LevelStyle st = Obj("LevelStyle").AddComponent<LevelStyle>();
		st.colors = new[] { new Color(1, .5f, .3f), new Color(.4f, .8f, 1), new Color(1, .9f, .3f) };
		st.detailed = new[] { O("Background", st.gameObject) };
		GameObject lt = Obj("Light");
		lt.AddComponent<Light>();
		lt.AddComponent<Fucked>();
		LevelManager lm = Obj("LevelManager").AddComponent<LevelManager>();
		lm.world = w;
		lm.level = l;
		lm.endLevelUI = EndUI();
		GameplayManager gm = Obj("GameplayManager").AddComponent<GameplayManager>();
		// One ball object per smashy index 0 to 12, built by Smashy. Index 4 yields a parent
		// holding three child balls rather than a single ball.
		gm.smashyBalls = Enumerable.Range(0, 13).Select(Smashy).ToArray();
		gm.spawnPoint = O("SpawnPoint", null, 0, -1).transform;
		gm.coin = Host.Prefab("Coin");
		// Tags are set on the prefab itself, so every coin and explosion spawned from these
		// prefabs carries them.
		gm.coin.tag = "coin";
		gm.coin.AddComponent<SpriteRenderer>();
		gm.coin.AddComponent<Animation>();
		gm.explosion = Host.Prefab("Explosion");
		gm.explosion.tag = "explosion";
		CircleCollider2D ec = gm.explosion.AddComponent<CircleCollider2D>();
		ec.isTrigger = true;
		ec.radius = 1.5f;
		gm.explosion.AddComponent<Explosion>();
		gm.multiplierColor = new Color(1, .3f, .6f);
		Gui(gm);
		Obj("LineSpawn").AddComponent<LineSpawn>().trampoline = Tram();
		Energy();
		// Four static box colliders enclose the play field. Only Bottom is tagged "death", which
		// is the tag Ball.bottom reacts to by bouncing the ball and reporting a miss.
		foreach (var (n, x, y, sx, sy) in new[] { ("WallLeft", -4.2f, 0f, .4f, 16f), ("WallRight", 4.2f, 0f, .4f, 16f), ("Ceiling", 0f, 7.3f, 9f, .4f), ("Bottom", 0f, -7.3f, 9f, .4f) })
			O(n, null, x, y, n == "Bottom" ? "death" : null).AddComponent<BoxCollider2D>().size = new Vector2(sx, sy);
		// Only the stage registered as level_3_31 has l > 30, so every Level_w_l scene gets
		// Bricks.
		if (l > 30) BossLevel();
		else Bricks(w, l);
		// The tutorial hand appears only on level 1-1.
		if (w == 1 && l == 1) {
			GameObject h = Obj("TutorialHand");
			h.AddComponent<Animation>();
			h.AddComponent<TutorialHand>();
		}
	}

	/// <summary>
	/// For every index except 4, the prefab itself becomes the ball. For 4, three child balls are
	/// made at local x = -0.6, 0 and 0.6, and the bare parent, which has no Ball component, is
	/// returned.
	/// </summary>
	static GameObject Smashy(int i) {
		GameObject g = Host.Prefab(GameManager.smashies[i]);
		if (i != 4) return Ball(g, i);
		for (int k = 0; k < 3; k++) Ball(O("Dunky" + k, g, k * .6f - .6f), i);
		return g;
	}

	/// <summary>
	/// An index below 0 marks a non-smashy ball such as a needle. It gets the Egg component instead
	/// of a power, and notASmashy is set, so hitting the bottom does not count against the player.
	/// </summary>
	static GameObject Ball(GameObject g, int i) {
		g.tag = "circle";
		Rigidbody2D r = g.AddComponent<Rigidbody2D>();
		CircleCollider2D c = g.AddComponent<CircleCollider2D>();
		c.radius = .35f;
		O("Model", g).AddComponent<Animator>();
		// A second, trigger-only collider with the same 0.35 radius sits on a child tagged
		// "ballcollider", alongside the solid collider on the ball itself.
		CircleCollider2D t = O("BallCollider", g, 0, 0, "ballcollider").AddComponent<CircleCollider2D>();
		t.isTrigger = true;
		t.radius = .35f;
		// Index 12 gets the IxmeniaBall subclass, which also receives three jump clips and a
		// gotcha clip below.
		Ball b = i == 12 ? g.AddComponent<IxmeniaBall>() : g.AddComponent<Ball>();
		b.rigid = r;
		b.notASmashy = i < 0;
		if (b is IxmeniaBall x) {
			x.jumps = Clips(3);
			x.gotcha = new AudioClip();
		}
		// Picks the power type by index. The pattern match that follows fills the extra references
		// that only SmashyDunky and CactusBrick need, and index 0 (SmashyFire in Powers) gets a
		// Flame child instead.
		Component a = g.AddComponent(i < 0 ? typeof(Egg) : Powers[i]);
		if (a is SmashyDunky d) {
			d.front = O("Front", g, 0, .4f).transform;
			d.soundFX = Clips(2);
			d.megaFX = Clips(2);
			d.deathFX = Clips(1);
		} else if (a is CactusBrick k) {
			PS("Particles", g);
			k.collider = c;
			k.collider2 = t;
			k.cry = new AudioClip();
			// The needle shrapnel is itself built with index -1, so it becomes an Egg ball with
			// notASmashy set. DestroyAfter removes each spawned needle after 2 seconds.
			k.shrapnel = Ball(Host.Prefab("Needle"), -1);
			k.shrapnel.AddComponent<DestroyAfter>().seconds = 2;
		} else if (i == 0) O("Flame", g).AddComponent<FlameSortLayer>();
		return g;
	}

	/// <summary>
	/// Builds the trampoline prefab for LineSpawn: zero gravity, a 1 by 0.2 box collider, tag
	/// "line", and two volumetric line ends at local x = ±0.5 from Line.
	/// </summary>
	static GameObject Tram() {
		GameObject g = Host.Prefab("Trampoline");
		g.tag = "line";
		PS("Particles", g);
		Trampoline t = g.AddComponent<Trampoline>();
		t.anim = g.AddComponent<Animation>();
		t.rigid = g.AddComponent<Rigidbody2D>();
		t.rigid.gravityScale = 0;
		t.left = Line("Left", g, -.5f);
		t.right = Line("Right", g, .5f);
		t.sweetspot = O("Sweetspot", g);
		t.NormalVelocityMultiplier = 1.5f;
		t.NormalVelocityAdder = 5;
		t.sizeCoefficient = 1;
		g.AddComponent<BoxCollider2D>().size = new Vector2(1, .2f);
		return g;
	}
	static VolumetricLineBehavior Line(string n, GameObject p, float x) {
		GameObject g = O(n, p, x);
		g.AddComponent<MeshRenderer>();
		return g.AddComponent<VolumetricLineBehavior>();
	}

	/// <summary>
	/// Starts from a GUIManager whose public fields Add filled with placeholders. Some are renamed
	/// and given components; the windows, points prefab and smashy chooser replace theirs through
	/// Swap.
	/// </summary>
	static void Gui(GameplayManager gm) {
		GameObject go = Obj("GUI");
		GUIManager g = Add<GUIManager>(go);
		g.trampolines.name = "TrampolineCount";
		g.trampolines.gameObject.AddComponent<Animator>();
		g.trampolines.gameObject.AddComponent<Canvas>();
		Txt("Score", go.transform);
		gm.multiplierText = Txt("Multiplier", go.transform);
		// Restart and menu are moved under the pause window before it is hidden, so they show and
		// hide together with it.
		g.pauseRESTART.transform.SetParent(g.pausewindow.transform, false);
		g.pauseMENU.transform.SetParent(g.pausewindow.transform, false);
		On(g.pauseRESTART, g.restart);
		On(g.pauseMENU, g.menu);
		Btn("Resume", g.pausewindow.transform, () => g.pauseButton(false));
		g.pausewindow.SetActive(false);
		// isOn is set before the listener is attached, so this reset does not call pauseButton.
		g.pause.isOn = false;
		g.pause.onValueChanged.AddListener(g.pauseButton);
		g.tutorialWindow = Swap(g.tutorialWindow, Win("TutorialWindow"));
		g.trySmashyWindow = Swap(g.trySmashyWindow, Win("TrySmashyWindow"));
		g.points = Swap(g.points, Host.Prefab("Points"));
		g.points.AddComponent<Animation>();
		Txt("Text", g.points.transform);
		g.chooseSmashy = Swap(g.chooseSmashy, Choose());
		On(g.menuButton, g.menu).gameObject.AddComponent<RectTransform>().anchoredPosition = new Vector2(-2.3f, 6);
		On(g.chooseSmashyButton, g.changeSmashy).gameObject.AddComponent<RectTransform>().anchoredPosition = new Vector2(2.3f, 6);
		g.chooseSmashyButton.AddComponent<Animator>();
		g.chooseSmashyButton.AddComponent<Animation>();
		g.pink = new Color(1, .4f, .7f);
	}

	static GameObject Win(string n) {
		GameObject g = Host.Prefab(n);
		Add<TutorialWindow>(g);
		// The Close and Try handlers look up a TutorialWindow with FindObjectOfType when clicked,
		// rather than holding a reference to this window g.
		Btn("Close", g.transform, () => Obj_.FindObjectOfType<TutorialWindow>().close());
		if (n == "TrySmashyWindow") Btn("Try", g.transform, () => Obj_.FindObjectOfType<TutorialWindow>().trySmashy());
		return g;
	}

	/// <summary>
	/// Sets the recharge to 360 minutes and replaces the heart placeholder with the Heart prefab,
	/// which gets a mesh child. The selling-out panel and infinite heart start hidden.
	/// </summary>
	static void Energy() {
		EnergySystem e = Add<EnergySystem>(Obj("EnergySystem"));
		e.minutes_recharge = 360;
		e.heart = Swap(e.heart, Host.Prefab("Heart"));
		Mesh3D(O("Mesh", e.heart)).AddComponent<Animation>();
		e.canvas.name = "Hearts";
		// heartbroken is reparented into sellingout, so hiding sellingout on the next line hides
		// both.
		e.heartbroken.transform.SetParent(e.sellingout.transform, false);
		e.sellingout.SetActive(false);
		e.infiniteheart.SetActive(false);
		e.protip.gameObject.AddComponent<Animator>();
	}

	/// <summary>
	/// Builds the end-of-level screen. Three stars sit at local x = -1, 0 and 1 on a panel, next to
	/// two dials, and the replay button starts hidden. Each result bar is replaced by one made with
	/// Bar. The headline strings are grouped by star count: smash3 through smash1, then smash0.
	/// </summary>
	static GameObject EndUI() {
		GameObject g = Host.Prefab("EndLevelUI");
		GameObject panel = O("Panel", g);
		g.AddComponent<MyV4VC>();
		EndLevelUI e = Add<EndLevelUI>(g);
		e.stars = Enumerable.Range(0, 3).Select(i => O("Star" + i, panel, i - 1, 1).AddComponent<Animator>()).ToArray();
		e.dials = new[] { O("Dial0", panel).transform, O("Dial1", panel).transform };
		On(e.replayButton, () => EndLevelUI.instance.loadReplay());
		e.replayButton.SetActive(false);
		e.nextBar.name = "NextBar";
		e.nextBar.AddComponent<Animator>();
		Txt("Text", e.nextBar.transform, "NEXT");
		On(e.nextBar, () => LevelManager.instance.nextLevel());
		e.worldbar = Swap(e.worldbar, Bar("WorldBar"));
		e.pachinkoBar = Swap(e.pachinkoBar, Bar("PachinkoBar", "PLAY PACHINKO"));
		e.showAdBar = Swap(e.showAdBar, Bar("AdBar"));
		e.cheevoBar = Swap(e.cheevoBar, Bar("CheevoBar"));
		Add<AchievementNode>(e.cheevoBar);
		e.trialBar = Swap(e.trialBar, Bar("TrialBar"));
		e.heartBar = Swap(e.heartBar, Bar("HeartBar"));
		e.challengeBar = Swap(e.challengeBar, Bar("ChallengeBar"));
		e.rateBar = Swap(e.rateBar, Bar("RateBar", "RATE US"));
		// Each of the ace and clutch texts is moved into its own new box under the panel, and the
		// box is hidden, so the text starts hidden along with it.
		foreach (Text t in new[] { e.ace, e.clutch }) {
			GameObject box = O(t.name + "Box", panel);
			t.transform.SetParent(box.transform, false);
			box.SetActive(false);
		}
		PS("Particles", e.treasure);
		e.smash3 = new[] { "SMASHTASTIC!", "BRICKTACULAR!" };
		e.smash2 = new[] { "GREAT SMASH!" };
		e.smash1 = new[] { "SMASHED!" };
		e.smash0 = "PHEW!";
		return g;
	}
	/// <summary>
	/// A bar prefab with a button, an animator, a "Text" label (empty unless a label is given) and
	/// an empty "Text2".
	/// </summary>
	static GameObject Bar(string n, string s = "") {
		GameObject g = Host.Prefab(n);
		g.AddComponent<Animator>();
		g.AddComponent<Button>();
		Txt("Text", g.transform, s);
		Txt("Text2", g.transform);
		return g;
	}

	/// <summary>
	/// Builds the smashy chooser shown from the GUI. Its flavour text and sounds are per smashy,
	/// and the five hearts are spaced 0.7 apart at local x = -1.4 to 1.4 under a Hearts holder.
	/// </summary>
	static GameObject Choose() {
		GameObject g = Host.Prefab("ChooseSmashy");
		g.AddComponent<MyV4VC>();
		O("screen", g).AddComponent<SpriteRenderer>();
		ChooseSmashy c = Add<ChooseSmashy>(g);
		// The placeholder sliderrigid child that Add created is destroyed. It is replaced by a
		// Rigidbody2D on the slider's own object, with no gravity and a drag of 12, so the
		// slider's movement comes to a stop.
		c.sliderrigid = Swap(c.sliderrigid, c.slider.gameObject.AddComponent<Rigidbody2D>());
		c.sliderrigid.gravityScale = 0;
		c.sliderrigid.drag = 12;
		c.flavorText = GameManager.smashies.Select(s => s + " loves smashing bricks!").ToArray();
		c.sounds = Clips(13);
		c.dunkeysounds = Clips(3);
		GameObject hs = O("Hearts", g, 0, -1.3f);
		c.hearts = Enumerable.Range(0, 5).Select(i => Mesh3D(O("Heart" + i, hs, i * .7f - 1.4f)).AddComponent<Animation>().GetComponent<MeshRenderer>()).ToArray();
		c.infiniteheart.SetActive(false);
		On(c.button, () => ChooseSmashy.instance.pressButton()).gameObject.AddComponent<Animation>();
		On(c.paybutton, () => ChooseSmashy.instance.pressPAYBUTTON());
		On(c.adbutton, () => ChooseSmashy.instance.pressAD()).gameObject.AddComponent<Animator>();
		Txt("Text", c.adbutton.transform, "REVIVE ALL");
		O("Icon", c.adbutton);
		O("NoAds", c.adbutton).SetActive(false);
		On(c.coinbutton, () => ChooseSmashy.instance.pressCOIN()).gameObject.AddComponent<Image>();
		c.coinbutton.AddComponent<Animator>();
		O("Grey", O("Cost", c.coinbutton)).SetActive(false);
		Btn("X", g.transform, () => ChooseSmashy.instance.xout());
		Btn("Challenge", g.transform, () => ChooseSmashy.instance.pressChallenge());
		Btn("DunkyButton", g.transform, () => ChooseSmashy.instance.pressDunkyButton());
		c.yellow = new Color(1, .9f, .2f);
		c.grey = Color.grey;
		c.pink = new Color(1, .4f, .7f);
		c.green = Color.green;
		return g;
	}

	/// <summary>
	/// anim is stored on BrickAnimation.animate. The plain bricks placed by Put, BrickCircle and
	/// the snake come from BrickP(0, false), while the grid layers use animated prefabs.
	/// </summary>
	static GameObject BrickP(int k, bool anim = true) {
		GameObject g = Host.Prefab(Kinds[k] + "Brick");
		MeshFilter mf = Mesh3D(O("Mesh", g)).GetComponent<MeshFilter>();
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(1, .5f);
		// Kind 14 (Fake) returns early. It has only a trigger collider and DestroyFakeBrick, with
		// no "brick" tag, DestroyBrick or BrickAnimation.
		if (k == 14) {
			box.isTrigger = true;
			g.AddComponent<DestroyFakeBrick>();
			return g;
		}
		g.tag = "brick";
		DestroyBrick d = g.AddComponent<DestroyBrick>();
		BrickAnimation a = g.AddComponent<BrickAnimation>();
		a.mesh = mf;
		a.animate = anim;
		switch (k) {
			case 1: Add<BrickStone>(g); break;
			case 2: Add<BrickGlass>(g); break;
			case 3: g.AddComponent<BrickSand>().brick = d; break;
			case 4: g.AddComponent<BrickSnow>().brick = d; break;
			case 5: Add<BrickPower>(g); break;
			case 6: g.AddComponent<Solid>(); break;
			case 7:
				// The tough brick's outline is a separate child with its own DestroyBrick.
				// destroyMe is false and noCoin is true, and ToughBrick holds both the outline and
				// the brick's own DestroyBrick.
				DestroyBrick od = Mesh3D(O("Outline", g)).AddComponent<DestroyBrick>();
				od.destroyMe = false;
				od.noCoin = true;
				ToughBrick t = g.AddComponent<ToughBrick>();
				t.outline = od;
				t.self = d;
				break;
			case 8: g.AddComponent<GoldBrick>(); break;
			case 9: g.AddComponent<ExplodeBrick>(); break;
			// Falling bricks start with a kinematic body, so physics does not move them on its
			// own.
			case 10: g.AddComponent<Rigidbody2D>().isKinematic = true; g.AddComponent<BrickFalling>(); break;
			case 11: O("Arrow", g); O("Open", g, 0, -.4f); O("Closed", g, 0, .4f); g.AddComponent<OneSidedBrick>(); break;
			case 12: g.AddComponent<Animation>(); Add<RegenBrick>(g).regenTime = 2; break;
			case 13: Add<BrickTrampolineUp>(g); break;
		}
		return g;
	}

	/// <summary>
	/// Every level gets a plain brick grid. Levels 5 to 18 add a second grid of kind l - 4 (kinds 1
	/// to 14, ending with Fake on level 18), and levels 19 to 30 add that level's special object
	/// from the switch.
	/// </summary>
	static void Bricks(int w, int l) {
		// s is one non-animated plain brick prefab, shared by every Put and moving-brick case
		// below.
		GameObject root = Obj("Bricks"), s = BrickP(0, false);
		// Rows cycle from 3 to 5 and columns depend on the world. For example, w = 2, l = 7 gives
		// 3 + 9 % 3 = 3 rows and 1 + 1 / 2 = 1 column, while worlds 3 and 4 get 2 columns.
		Layer(root, BrickP(0), 3 + (l + w) % 3, 1 + (w - 1) / 2, 3.6f);
		if (l >= 5 && l <= 18) Layer(root, BrickP(l - 4), 3, 1, 2.2f);
		switch (l) {
			case 19:
				for (int i = 0; i < 2; i++) {
					// Two linked portals, placed at (-2.5, -2) and (2.5, 1).
					GameObject p = O("Portal", root, i * 5 - 2.5f, i * 3 - 2, "portal");
					O("Effect", p).SetActive(false);
					PS("Particles", p);
					O("Sprite", p).AddComponent<SpriteRenderer>();
					p.AddComponent<Animation>();
					Portal pt = p.AddComponent<Portal>();
					pt.myCollider = p.AddComponent<CircleCollider2D>();
					pt.myCollider.isTrigger = true;
					pt.portalbloop = new AudioClip();
				}
				break;
			case 20:
				GameObject bp = O("Bump", root, 0, 1);
				bp.AddComponent<CircleCollider2D>();
				Bump bu = bp.AddComponent<Bump>();
				bu.a = bp.AddComponent<Animation>();
				bu.force = 5;
				break;
			case 21:
				GameObject gf = O("GravityField", root, 0, 1);
				CircleCollider2D gc = gf.AddComponent<CircleCollider2D>();
				gc.isTrigger = true;
				gc.radius = 2;
				gf.AddComponent<GravityField>().force = 1;
				break;
			case 22:
				GameObject tm = O("Timer", root, 0, 6.3f);
				Timer ti = tm.AddComponent<Timer>();
				ti.line = O("Line", tm, -3).transform;
				ti.line.localScale = new Vector3(6, 5, 1);
				ti.lineend = O("LineEnd", ti.line.gameObject, 1).transform;
				ti.children = new[] { -1.5f, .5f, 2.5f }.Select(x => O("Star", tm, x).AddComponent<SpriteRenderer>().transform).ToArray();
				ti.speed = .1f;
				break;
			case 23:
				GameObject gate = O("SmashyGate", root, 0, 1.2f);
				gate.AddComponent<SmashyGate>();
				Mesh3D(O("Cylinder", gate)).AddComponent<BoxCollider2D>();
				GameObject mid = O("Middle", gate);
				mid.AddComponent<BoxCollider2D>().isTrigger = true;
				mid.AddComponent<GateMiddle>();
				break;
			case 24:
				GameObject sn = O("Snake", root, 0, 1.5f);
				SnakeScript ss = sn.AddComponent<SnakeScript>();
				ss.area = new Vector2(6, 2.4f);
				ss.xSnapSize = .8f;
				ss.ySnapSize = .4f;
				ss.delay = .5f;
				ss.stepsTillChangeDirection = 3;
				// Four bricks spaced 0.8 apart, at local x = 1.2, 0.4, -0.4 and -1.2, which
				// matches the snake's xSnapSize.
				for (int i = 0; i < 4; i++) Put(s, sn, 1.2f - .8f * i, 0);
				break;
			case 25:
				for (int i = 0; i < 3; i++) {
					// Three rotating bricks at x = -1.2, 0 and 1.2. Their sequenceNum values 0, 1
					// and 2 give their order.
					RotateBrick r = Put(s, root, i * 1.2f - 1.2f, 1.5f).AddComponent<RotateBrick>();
					r.spin = new Vector3(0, 0, 1);
					r.holdingTime = 1;
					r.sequenceNum = i;
				}
				break;
			case 26:
				GameObject ch = O("Chain", root, -1.5f, 1.5f);
				ch.AddComponent<ChainMove>();
				// Four bricks spaced 0.72 apart, at local x = -1.08 to 1.08, inside a chain that
				// sits at x = -1.5.
				for (int i = 0; i < 4; i++) Put(s, ch, i * .72f - 1.08f, 0);
				break;
			case 27:
				GameObject sc = O("Scale", root, 0, 1);
				EgyptianScale es = sc.AddComponent<EgyptianScale>();
				es.side1 = O("Side1", sc, -2);
				es.side2 = O("Side2", sc, 2);
				es.top = O("Top", sc, 0, 1);
				es.area = new Vector2(6, 2);
				es.speed = .01f;
				Put(s, es.side1, -.4f, 0);
				Put(s, es.side1, .4f, 0);
				Put(s, es.side2, 0, 0);
				break;
			case 28:
				BrickCircle bc = O("BrickCircle", root, 0, 1.2f).AddComponent<BrickCircle>();
				bc.brick = s;
				bc.radius = 1.5f;
				bc.bricks = 8;
				bc.rotSpeed = .5f;
				break;
			case 29:
				// The cactus is a kinematic ball built with index 5, so it gets a CactusBrick that
				// is linked to the plain brick 0.75 below it. notASmashy is set so it is not
				// counted as the player's smashy.
				GameObject cb = Put(s, root, 1.2f, 1.5f), cac = Ball(O("Cactus", root, 1.2f, 2.25f), 5);
				cac.GetComponent<CactusBrick>().brick = cb;
				cac.GetComponent<Ball>().notASmashy = true;
				cac.GetComponent<Rigidbody2D>().isKinematic = true;
				Put(BrickP(9, false), root, -1.2f, 1.5f).AddComponent<ExplodeOnImpact>();
				break;
			case 30:
				// Places one brick of each kind 1 to 14 in two rows of seven. For example, k = 1
				// gives x = -2.4 and k = 7 gives 6 * 0.8 - 2.4 = 2.4, both at y = 2.2; k = 8 wraps
				// back to x = -2.4 at y = 1.6.
				for (int k = 1; k < Kinds.Length; k++) Put(BrickP(k), root, (k - 1) % 7 * .8f - 2.4f, k < 8 ? 2.2f : 1.6f);
				break;
		}
	}
	/// <summary>
	/// BrickLayer receives the prefab and its grid size. The layer object is placed at x = 0.4 and
	/// the given height.
	/// </summary>
	static void Layer(GameObject root, GameObject brick, int rows, int cols, float y) {
		BrickLayer b = O("Layer", root, .4f, y).AddComponent<BrickLayer>();
		b.brick = brick;
		b.rows = rows;
		b.columns = cols;
	}

	/// <summary>
	/// Like a brick kind with a BossBrick component. With falling set, it also gets a kinematic
	/// body and BrickFalling.
	/// </summary>
	static GameObject BossBrickP(bool falling) {
		GameObject g = Host.Prefab("BossBrick");
		g.tag = "brick";
		Mesh3D(O("Mesh", g));
		g.AddComponent<BoxCollider2D>().size = new Vector2(1, .5f);
		g.AddComponent<DestroyBrick>();
		g.AddComponent<BossBrick>();
		if (falling) {
			g.AddComponent<Rigidbody2D>().isKinematic = true;
			g.AddComponent<BrickFalling>();
		}
		return g;
	}

	/// <summary>
	/// Builds the boss with Add, then replaces its HP image and mega brick through Swap and sets
	/// the lava at y = -4.3. Boss receives three flower prefabs and two swipers, with the paddle at
	/// y = -5.25 below.
	/// </summary>
	static void BossLevel() {
		GameObject g = O("Boss", null, 0, 3);
		g.AddComponent<Animator>();
		Boss b = Add<Boss>(g);
		g.AddComponent<BossAnimator>();
		b.head.name = "Joint_Neck";
		b.HPImage = Swap(b.HPImage, b.HP.gameObject.AddComponent<Image>());
		b.HP.name = "HP";
		b.red.enabled = false;
		b.hotlava.name = "HotLava";
		b.hotlava.position = new Vector3(0, -4.3f, 0);
		GameObject bb = BossBrickP(false);
		// The same non-falling prefab fills two of the three slots; only the third falls.
		b.bricks = new[] { bb, bb, BossBrickP(true) };
		b.mega = Swap(b.mega, BrickP(5));
		// Flowers i = 0, 1 and 2 get radii 1.2, 1.5 and 1.8 and 6, 8 and 10 bricks.
		b.flower = Enumerable.Range(0, 3).Select(i => {
			GameObject f = Host.Prefab("Flower" + i);
			BrickCircle c = f.AddComponent<BrickCircle>();
			c.brick = bb;
			c.radius = 1.2f + .3f * i;
			c.bricks = 6 + 2 * i;
			c.rotSpeed = .5f;
			return f;
		}).ToArray();
		b.swipeFX = Clips(2);
		b.swipeFX2 = Clips(2);
		b.hurtFX = Clips(2);
		GameObject core = O("Core", g);
		core.AddComponent<CircleCollider2D>();
		core.AddComponent<BossCollider>();
		GameObject body = O("Body", g);
		body.AddComponent<BoxCollider2D>();
		body.AddComponent<BossCollider>();
		b.swiper.name = "Swiper1";
		PolygonCollider2D s2 = O("Swiper2", g).AddComponent<PolygonCollider2D>();
		// Swiper 1 launches toward the left at (-12, 6) and swiper 2 toward the right at (12, 6).
		foreach (var (p, x) in new[] { (b.swiper, 1), (s2, 2) }) {
			p.isTrigger = true;
			BossSwipe sw = p.gameObject.AddComponent<BossSwipe>();
			sw.x = x;
			sw.vel = new Vector2(x == 1 ? -12 : 12, 6);
		}
		BrickCircle ring = O("Ring", g).AddComponent<BrickCircle>();
		ring.boss = true;
		ring.brick = bb;
		O("Paddle", null, 0, -5.25f).AddComponent<PaddleControl>();
	}
}

// The host's part for the boss's Animator controller, as AnimationEvents is for the cutscene: from the parameters Boss sets,
// it plays the controller's states (the state IsName sees) with their animation events and state callbacks.
public class BossAnimator : MonoBehaviour {
	Animator a;
	/// <summary>
	/// Sets the state IsName sees, optionally sends the event message, and returns a wait. Where
	/// the caller does not yield it (spawn, idle, hurt), the wait is dropped and only the state
	/// change and message take effect.
	/// </summary>
	WaitForSeconds Play(string state, float seconds, string e = null, object arg = null) {
		a.state = state;
		if (e != null) SendMessage(e, arg);
		return new WaitForSeconds(seconds);
	}
	/// <summary>
	/// Reads a bool parameter and clears it in one step, so each trigger is acted on once.
	/// </summary>
	bool Take(string trigger) { bool on = a.GetBool(trigger); a.SetBool(trigger, false); return on; }
	IEnumerator Start() {
		a = GetComponent<Animator>();
		while (a.speed == 0 || !a.GetBool("spawn")) yield return null;
		yield return Play("startup", 1, "startup");
		while (true) {
			if (a.GetBool("spawn")) Play("spawn", 0, "spawn");
			while (a.GetBool("spawn")) yield return null;
			Play("idle", 0);
			// The idle state's enter callback is invoked directly, because this loop plays the
			// states without a real controller that would invoke it.
			new BossIdleState().OnStateEnter(a, a.GetCurrentAnimatorStateInfo(0), 0);
			// Idle lasts up to 3 seconds and ends early once hurt or dead is set.
			for (float t = 0; t < 3 && !a.GetBool("hurt") && !a.GetBool("dead"); t += Time.deltaTime) yield return null;
			// Dead is checked first, so it wins over hurt, dodge or a swipe. It plays for 1
			// second, sends destroy and goToCredits, and ends the coroutine.
			if (Take("dead")) {
				yield return Play("dead", 1, "destroy");
				SendMessage("goToCredits");
				yield break;
			}
			if (Take("hurt")) {
				Play("hurt", 0);
				new BossDisable().OnStateEnter(a, a.GetCurrentAnimatorStateInfo(0), 0);
				yield return new WaitForSeconds(.5f);
			} else if (Take("dodge")) yield return Play("fallingBricks", .5f, "fallingBricks");
			else {
				// The swipe side is 1 plus the "random" parameter. For example, random = 1 gives x
				// = 2, so the messages are startSwipe(2) and swipe2sound. The three steps wait
				// 0.3, 0.5 and 0.2 seconds, one second in all.
				int x = 1 + (int)a.parameters["random"];
				yield return Play("lavabossswipe", .3f, "startSwipe", x);
				yield return Play("lavabossswipe", .5f, "swipe" + x + "sound");
				yield return Play("lavabossswipe", .2f, "endSwipe");
			}
		}
	}
}
