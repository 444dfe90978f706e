/*
 * Runs one level. Start resets the combo, the ace flag and the achievement flags of four supers,
 * counts the destructible bricks, loads the trampoline allowance and spawns the current smashy,
 * then animates the bricks in half a second later. Once every brick animation has reported back,
 * bricksIn raises levelStart and activates the level. During play, balls and bricks call combo,
 * ballGone, hitBottom and killBrick, which move the multiplier and the trampoline count and end
 * the level through win or forceLose. Other scripts reach this object through the static instance
 * set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameplayManager : MonoBehaviour {

	public static GameplayManager instance;
	/// <summary>
	/// Cleared by hitBottom or by a bounce with no running combo, so it stays true only through a
	/// level that has neither.
	/// </summary>
	public static bool ace;

	public delegate void startLevel();
	public delegate void startPlay();
	public event startLevel levelStart;
	public event startPlay playerStart;

	public GameObject[] smashyBalls;
	public Transform spawnPoint;
	public GameObject coin;
	public GameObject explosion;
	public Text multiplierText;
	public Color multiplierColor;

	[HideInInspector] public int bricks, totalbricks, bricksDestroyed, score, trampolinesLeft;
	[HideInInspector] public float scoreMultiplier = 1;
	public System.Random rand;

	GameObject ball;
	int lerping;
	bool bounced;
	List<Collider2D> penetrated = new List<Collider2D>();

	void Awake() {
		instance = this;
		rand = new System.Random(Random.seed);
	}

	void Start() {
		ace = true;
		Ball.runningcombo = false;
		Ball.combocount = 0;
		SmashyFire.achievement = SmashyPuff.achievement = SmashyBunny.achievement = SmashyBully.achievement = false;
		setMultiplier(1);
		bricks = 0;
		// Only bricks with destroyMe set count toward the win.
		foreach (DestroyBrick d in FindObjectsOfType<DestroyBrick>())
			if (d.destroyMe)
				bricks++;
		totalbricks = bricks;
		trampolinesLeft = LevelManager.instance.trampolines;
		spawnBall();
		GUIManager.instance.checkTutorialWindow();
		Invoke("lerpBricks", 0.5f);
	}

	void lerpBricks() {
		BrickAnimation[] anims = FindObjectsOfType<BrickAnimation>();
		// Each BrickAnimation calls brickDoneLerping once, and the count reaching zero runs
		// bricksIn; with no animations, bricksIn runs at once.
		lerping = anims.Length;
		if (lerping == 0)
			bricksIn();
		foreach (BrickAnimation a in anims)
			a.Lerp();
	}

	public void brickDoneLerping() {
		if (--lerping == 0)
			bricksIn();
	}

	void bricksIn() {
		if (levelStart != null)
			levelStart();
		// While either window is shown, the level stays inactive until TutorialWindow.close
		// activates it.
		if (!GUIManager.instance.showTutorialWindow() && !GUIManager.instance.showTrySmashyWindow())
			LevelManager.instance.active = true;
	}

	public void spawnBall() {
		if (ball != null)
			Destroy(ball);
		ball = (GameObject)Instantiate(smashyBalls[GameManager.currentSmashy], spawnPoint.position, Quaternion.identity);
		Ball[] balls = ball.GetComponentsInChildren<Ball>();
		LevelManager.instance.balls = balls.Length;
		foreach (Ball b in balls)
			b.rigid.isKinematic = !LevelManager.instance.start;
	}

	public void beginPlay() {
		LevelManager.instance.start = true;
		foreach (Ball b in ball.GetComponentsInChildren<Ball>())
			b.rigid.isKinematic = false;
		if (playerStart != null)
			playerStart();
	}

	public void combo(Ball b) {
		// The first bounce of a level only sets bounced. On later bounces with a running combo,
		// multiplier 1 becomes 2 and plays sound 13, then 3 and plays sound 14, then stays at 3. A
		// bounce without a running combo drops the multiplier to 1 and clears ace.
		if (bounced) {
			if (Ball.runningcombo) {
				if (scoreMultiplier < 3) {
					setMultiplier(scoreMultiplier + 1);
					if (AudioManager.comboenabled)
						AudioManager.instance.playSound(11 + (int)scoreMultiplier);
				}
				ParticleManager.instance.fireworkTrampoline(b.transform.position);
			} else {
				setMultiplier(1);
				ace = false;
			}
		}
		bounced = true;
		Ball.runningcombo = false;
		Ball.combocount = 0;
	}

	void setMultiplier(float m) {
		scoreMultiplier = m;
		multiplierText.text = m > 1 ? "x" + m : "";
		multiplierText.color = m >= 3 ? multiplierColor : Color.white;
	}

	public void hitBottom() {
		setMultiplier(1);
		ace = false;
		Ball.runningcombo = false;
		if (trampolinesLeft > 0) {
			trampolinesLeft--;
			AudioManager.instance.playSound(3);
			GUIManager.instance.updateTrampolines(true);
		} else {
			LevelManager.instance.forceLose();
		}
	}

	public void ballGone(Ball b) {
		// Only the last real smashy lost while the level is active costs a trampoline; a new ball
		// spawns unless that loss ended the level.
		if (!b.notASmashy && --LevelManager.instance.balls == 0 && LevelManager.instance.active) {
			hitBottom();
			if (!LevelManager.instance.end)
				spawnBall();
		}
	}

	public void decreaseTrampolines() {
		trampolinesLeft--;
		GUIManager.instance.updateTrampolines(false);
	}

	public void addTrampolines(int n) {
		trampolinesLeft += n;
		GUIManager.instance.updateTrampolines(false);
	}

	public void killBrick() {
		bricks--;
		if (bricks <= 0 && !LevelManager.instance.end)
			LevelManager.instance.win();
	}

	public void addBrick() {
		bricks++;
	}

	public void spawnCoin(Vector3 pos) {
		GameObject c = (GameObject)Instantiate(coin, pos, Quaternion.identity);
		c.tag = "coin";
		GUIManager.instance.addCoin();
	}

	public void spawnExplosionQuick(Vector3 pos, Ball b) {
		GameObject e = (GameObject)Instantiate(explosion, pos, Quaternion.identity);
		e.GetComponent<Explosion>().ball = b;
		ParticleManager.instance.fireBoom(pos);
		AudioManager.instance.playSound(10);
		Destroy(e, 0.5f);
	}

	/// <summary>
	/// Records only the colliders it turns into triggers, so turning off leaves colliders that were
	/// already triggers alone; destroyed bricks are skipped by the null check.
	/// </summary>
	public void smashyPenetrate(bool on) {
		if (on) {
			foreach (DestroyBrick d in FindObjectsOfType<DestroyBrick>())
				foreach (Collider2D c in d.GetComponentsInChildren<Collider2D>())
					if (!c.isTrigger) {
						c.isTrigger = true;
						penetrated.Add(c);
					}
		} else {
			foreach (Collider2D c in penetrated)
				if (c != null)
					c.isTrigger = false;
			penetrated.Clear();
		}
	}
}
