/*
 * Drives whole levels through the host. Play picks a smashy, loads the level, draws one trampoline
 * and returns the ball. The tests then send contacts between the ball and trampolines, bricks or
 * named walls. After each step they read static and singleton state: score, multiplier and ace,
 * trampolines left, power and special modes that turn bricks into triggers, relay deaths, scenes
 * loaded, clips played, and the boss's health and rewards. Many checks rest on waits in seconds,
 * so changing a level's timings changes these tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Helpers for a level of the example: loaded with its bricks in, a trampoline drawn, contacts sent as the host would.
public abstract class LevelTest : GameTest {
	/// <summary>
	/// Sound effects are switched on before loading. The three seconds match the bricks' descent
	/// checked in the first test, and the stroke from (-2,-4) to (2,-4) starts play.
	/// </summary>
	protected static Ball Play(string scene, int smashy = 0) {
		GameManager.currentSmashy = smashy;
		AudioManager.settingenabled = true;
		Load(scene, 3);
		Draw(new Vector2(-2, -4), new Vector2(2, -4));
		return Find<Ball>();
	}
	protected static GameObject Tram() { return GameObject.FindGameObjectWithTag("line"); }
	/// <summary>
	/// The contact point is the trampoline's own position. With no trampoline given it uses the
	/// object tagged line, and it fails if there is none.
	/// </summary>
	protected static void Bounce(Ball b, GameObject t = null) { t = t ?? Tram(); Host.Collide(b.gameObject, t, t.transform.position); }
	/// <summary>
	/// Three bounces in a row, which the power tests below treat as a full charge.
	/// </summary>
	protected static void Charge(Ball b) { for (int i = 0; i < 3; i++) Bounce(b); }
	protected static GameObject[] Bricks() { return GameObject.FindGameObjectsWithTag("brick"); }
	protected static GameObject Brick<T>() where T : Component { return Find<T>().gameObject; }
	protected static void Hit(Ball b, GameObject brick) { Host.Collide(b.gameObject, brick, brick.transform.position); }
	/// <summary>
	/// Uses Unity's overloaded equality, under which a destroyed object compares equal to null.
	/// </summary>
	protected static bool Gone(Object g) { return g == null; }
	/// <summary>
	/// True when every brick's collider is a trigger, so the ball passes through them; with no
	/// bricks left it is also true.
	/// </summary>
	protected static bool Penetrating() { return Bricks().All(b => b.GetComponent<Collider2D>().isTrigger); }
}

// Playing a level, the multiplier and ace, winning and losing; the smashies' abilities; the boss.
public class LevelTests : LevelTest {
	[Fact]
	public void PlayingALevelScoresBricksAndWins() {
		Load("Level_1_4");
		Host.Step();
		LevelStyle.instance.colors = LevelStyle.instance.colors.Take(1).ToArray(); // a style of one colour
		// Right after loading, the bricks wait at height 9; three seconds later they sit at 3.4
		// and the level is active.
		Assert.All(Bricks(), b => Assert.Equal(9, b.transform.position.y));
		Host.Run(3);
		Assert.True(LevelManager.instance.active);
		Assert.All(Bricks(), b => Assert.Equal(3.4f, b.transform.position.y, 3));
		Ball ball = Find<Ball>();
		Assert.True(ball.rigid.isKinematic);
		Draw(new Vector2(-2, -4), new Vector2(2, -4));
		Assert.True(LevelManager.instance.start);
		Assert.Equal(4, GameplayManager.instance.trampolinesLeft);
		Host.Run(.5f);
		Assert.True(ball.rigid.velocity.y < 0);
		Bounce(ball);
		Assert.True(ball.rigid.velocity.y > 0);
		GameObject[] bricks = Bricks();
		// The first brick at x1 scores 100 and the next bounce raises the multiplier to x2, so the
		// second brick scores 200 for a total of 300; the 200 also appears as text.
		Hit(ball, bricks[0]);
		Bounce(ball);
		Assert.Equal("x2", GameplayManager.instance.multiplierText.text);
		Hit(ball, bricks[1]);
		Host.Step();
		Assert.Equal(300, GameplayManager.instance.score);
		Assert.True(Shows("200"));
		foreach (GameObject b in bricks.Skip(2)) Hit(ball, b);
		Host.Step();
		Assert.Empty(Bricks());
		// The level ends about a second after the last brick; a stroke drawn in the end screen no
		// longer spends a trampoline.
		Host.Run(1.2f);
		Assert.True(LevelManager.instance.end);
		Assert.NotNull(Find<EndLevelUI>());
		Draw(new Vector2(-2, -4), new Vector2(2, -4));
		Assert.Equal(4, GameplayManager.instance.trampolinesLeft);
	}

	[Fact]
	public void TheBottomCostsATrampolineThenLosesAndReloads() {
		Ball ball = Play("Level_1_4");
		GameObject bottom = GameObject.Find("Bottom");
		// Each of the first four contacts with the bottom throws the ball up at speed 15 and
		// spends one trampoline, from 3 down to 0.
		for (int left = 3; left >= 0; left--) {
			Host.Collide(ball.gameObject, bottom, ball.transform.position);
			Assert.Equal(15, ball.rigid.velocity.y);
			Assert.Equal(left, GameplayManager.instance.trampolinesLeft);
			Host.Run(.4f);
		}
		Assert.Equal("0", GUIManager.instance.trampolines.text);
		Assert.False(LevelManager.instance.end);
		// The fifth contact, with none left, ends the level; the reload after it loads the same
		// level again and counts one try.
		Host.Collide(ball.gameObject, bottom, ball.transform.position);
		Assert.True(LevelManager.instance.end);
		Host.Run(1.1f);
		Assert.Equal(new[] { "Level_1_4", "Level_1_4" }, Host.loaded);
		Assert.Equal(1, EndLevelUI.tries);
	}

	[Fact]
	public void PauseResumeRestartAndMenu() {
		Play("Level_1_4");
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.Equal(0, Time.timeScale);
		Assert.True(GUIManager.instance.pausewindow.activeSelf);
		Assert.False(LevelManager.instance.active);
		GUIManager.instance.pauseButton(false);
		Assert.Equal(1, Time.timeScale);
		Assert.True(LevelManager.instance.active);
		// Restart is called while paused and still reloads and counts a try. Menu saves, shown by
		// coins set to 7, zeroed, and read back as 7 from the save.
		GUIManager.instance.pauseButton(true);
		GUIManager.instance.restart();
		Host.Run(1.1f);
		Assert.Equal(2, Host.loaded.Count);
		Assert.Equal(1, EndLevelUI.tries);
		Host.Run(3);
		GameManager.coins = 7;
		GUIManager.instance.menu();
		Host.Step();
		Assert.Equal("menu", Host.scene);
		GameManager.coins = 0;
		GameManager.Load();
		Assert.Equal(7, GameManager.coins);
	}

	[Fact]
	public void MultiplierRisesToThreeOnlyWhileBouncesBreakBricks() {
		Ball ball = Play("Level_1_4");
		GameObject[] bricks = Bricks();
		// The first bounce, with no brick since play began, stays at x1. Each bounce after a
		// broken brick adds one up to x3, so the bricks score 100, 200 and 300.
		Bounce(ball);
		for (int i = 0; i < 3; i++) {
			Hit(ball, bricks[i]);
			Bounce(ball);
			Assert.Equal(i < 1 ? "x2" : "x3", GameplayManager.instance.multiplierText.text);
		}
		Assert.Equal(GameplayManager.instance.multiplierColor, GameplayManager.instance.multiplierText.color);
		Assert.Equal(100 + 200 + 300, GameplayManager.instance.score);
		Assert.True(GameplayManager.ace);
		// A bounce with no brick since the last one clears both the multiplier text and ace.
		Bounce(ball);
		Assert.Equal("", GameplayManager.instance.multiplierText.text);
		Assert.False(GameplayManager.ace);
	}

	[Fact]
	public void HittingTheBottomResetsTheMultiplierAndAce() {
		Ball ball = Play("Level_1_4");
		Bounce(ball);
		Hit(ball, Bricks()[0]);
		Bounce(ball);
		// Touching the bottom resets the multiplier to 1 and clears ace, wherever the contact
		// point is.
		Host.Collide(ball.gameObject, GameObject.Find("Bottom"), Vector2.zero);
		Assert.Equal(1, GameplayManager.instance.scoreMultiplier);
		Assert.False(GameplayManager.ace);
	}

	[Fact]
	public void LosingInRelayModeMarksTheSmashyDead() {
		// In relay mode a restart counts as losing the current smashy (here index 3) and leaves
		// the others alive.
		LevelManager.RELAY_MODE = true;
		Play("Level_1_4", 3);
		GUIManager.instance.restart();
		Assert.True(LevelManager.RELAY_DEAD[3]);
		Assert.False(LevelManager.RELAY_DEAD[0]);
	}

	[Fact]
	public void AFullChargeFiresTheSuperAPowerBallThenBack() {
		Ball ball = Play("Level_1_9");
		// A full charge makes a power ball, sets the achievement flag and turns every brick into a
		// trigger. After 3.1 s the power is 0 and the bricks are solid again.
		Charge(ball);
		Assert.True(ball.powerBall());
		Assert.True(SmashyFire.achievement);
		Assert.True(Penetrating());
		Host.Run(3.1f);
		Assert.False(ball.powerBall());
		Assert.Equal(0, ball.power);
		Assert.DoesNotContain(Bricks(), b => b.GetComponent<Collider2D>().isTrigger);
	}

	[Fact]
	public void CactyThrowsNeedlesWhenLoadedAndTouchingATrampoline() {
		Ball ball = Play("Level_1_4", 5);
		// The first bounce only loads the needles, so no Egg exists yet. The second bounce, on a
		// newly drawn trampoline, destroys the ball and spawns eight.
		Bounce(ball);
		Host.Step();
		Assert.Empty(Object.FindObjectsOfType<Egg>());
		Draw(new Vector2(-2, -5), new Vector2(2, -5));
		Bounce(ball, LineSpawn.instance.currentTram.gameObject);
		Host.Step();
		Assert.True(Gone(ball.gameObject));
		Assert.Equal(8, Object.FindObjectsOfType<Egg>().Length);
		ball = Find<CactusBrick>().GetComponent<Ball>(); // gone as to the bottom: back for a trampoline
		Assert.Equal(2, GameplayManager.instance.trampolinesLeft);
		Assert.Equal(-1, ball.transform.position.y, 1);
		// These two strokes spend the last trampolines, so the next throw, which costs one, finds
		// none and loses the level.
		for (int i = 0; i < 2; i++) Draw(new Vector2(-2, -5), new Vector2(2, -5));
		Bounce(ball, LineSpawn.instance.currentTram.gameObject);
		Assert.True(LevelManager.instance.end); // none left: lost
	}

	[Fact]
	public void ShellyDashesAlongANewTrampoline() {
		// A trampoline drawn 0.3 s into play turns the ball along the trampoline's up vector at
		// more than 1.8 times its speed.
		Ball ball = Play("Level_1_4", 1);
		Host.Run(.3f);
		float speed = ball.rigid.velocity.magnitude;
		Draw(new Vector2(-2, -6), new Vector2(2, -4));
		Assert.True(Vector3.Dot(ball.rigid.velocity.normalized, LineSpawn.instance.currentTram.transform.up) > .99f);
		Assert.True(ball.rigid.velocity.magnitude > 1.8f * speed);
	}

	[Fact]
	public void DunkyThrowsItsTeamAndItsSuperPowersThemThroughBricks() {
		// Smashy 4 brings three balls, and one stroke sends all of them upward faster than 4. Its
		// super sets each ball's special to 2 and turns the bricks into triggers; ten seconds
		// later all are back at 1 with solid bricks.
		Ball ball = Play("Level_1_4", 4);
		Ball[] team = Object.FindObjectsOfType<Ball>();
		Assert.Equal(3, team.Length);
		Host.Run(.3f);
		Draw(new Vector2(-2, -6), new Vector2(2, -6));
		Assert.All(team, b => Assert.True(b.rigid.velocity.y > 4));
		Charge(ball);
		Host.Run(.2f);
		Assert.All(team, b => Assert.Equal(2, b.special));
		Assert.True(Penetrating());
		Host.Run(10);
		Assert.All(team, b => Assert.Equal(1, b.special));
		Assert.DoesNotContain(Bricks(), b => b.GetComponent<Collider2D>().isTrigger);
	}

	[Fact]
	public void DunkysHitSoundsComeBackAfterALevelLeftRightAfterOne() {
		for (int run = 0; run < 2; run++) { // the second level loads in the frame of the first level's sound
			Ball ball = Play("Level_1_4", 4);
			SmashyDunky d = ball.GetComponent<SmashyDunky>();
			List<AudioClip> played = AudioManager.instance.source.played;
			int before = played.Count;
			// Only clips played since before count, so the first run's sounds cannot satisfy the
			// second. Up to 50 wall contacts are tried, stopping at the first one that plays a hit
			// clip.
			for (int i = 0; i < 50 && !played.Skip(before).Any(d.soundFX.Contains); i++) Host.Collide(ball.gameObject, GameObject.Find("WallLeft"), ball.transform.position);
			Assert.Contains(played.Skip(before), d.soundFX.Contains);
		}
	}

	[Fact]
	public void IxmeniaPlaysItsJumpSounds() {
		// Smashy 12's ball is an IxmeniaBall, and a bounce plays one of its jump clips.
		IxmeniaBall ball = (IxmeniaBall)Play("Level_1_4", 12);
		Bounce(ball);
		Assert.Contains(AudioManager.instance.source.played, c => ball.jumps.Contains(c));
	}

	[Fact]
	public void TheBossFirstPlaysTheCutscene() {
		// With tutorial 7 unseen, the boss level goes straight to cutscene2 and saves the tutorial
		// as seen.
		Load("level_3_31", .1f);
		Assert.Equal(new[] { "level_3_31", "cutscene2" }, Host.loaded);
		GameManager.tutorials[7] = false;
		GameManager.Load();
		Assert.True(GameManager.tutorials[7]);
	}

	[Fact]
	public void TheBossLosesHealthChangesPhasesDiesAndRollsTheCredits() {
		// With tutorial 7 seen, the level plays instead of sending the player to the cutscene.
		GameManager.tutorials[7] = true;
		Ball ball = Play("level_3_31");
		Boss boss = Boss.instance;
		GameObject body = GameObject.Find("Body");
		AudioSource music = Music.instance.source;
		// Twenty hits two seconds apart take health from 20 to 0. The bar width is 6.5 × hp / 20,
		// so 3.25 at hp 10, when the music pitch rises to 1.5. At hp 5 the pitch reaches 1.75 and
		// a BrickPower appears.
		for (int hp = 19; hp >= 0; hp--) {
			Host.Run(2);
			Host.Collide(ball.gameObject, body, body.transform.position);
			Assert.Equal(hp, boss.health);
			Assert.Equal(6.5f * hp / 20, boss.HP.sizeDelta.x, 3);
			if (hp == 10) Assert.Equal(1.5f, music.pitch);
			if (hp == 5) Assert.Equal(1.75f, music.pitch);
			if (hp == 5) Assert.NotNull(Find<BrickPower>());
		}
		// At zero health, time slows to 0.2 and the ball freezes. 5.5 s later smashy 7 is unlocked
		// and bought, smashystars[0, 2, 30] holds 3, achievement 27 is set and the credits load.
		Assert.Equal(3, boss.head.childCount);
		Assert.Equal(0, boss.hotlava.position.y, 3);
		Assert.Equal(.2f, Time.timeScale);
		Assert.False(LevelManager.instance.active);
		Assert.True(ball.rigid.isKinematic);
		Host.Run(5.5f);
		Assert.True(GameManager.unlockedsmashies[7] && GameManager.boughtsmashies[7]);
		Assert.Equal(3, GameManager.smashystars[0, 2, 30]);
		Assert.Equal(1, GameManager.achievements[27]);
		Assert.Equal("credits", Host.scene);
	}
}
