/*
 * Base component for every ball, smashy or not. It counts activations toward a super ability,
 * restores its gravity after a super, scores combo hits, and bounces the ball back up from a
 * death-tagged object.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

	public static bool runningcombo;
	public static int combocount;

	/// <summary>
	/// Scenes.Add skips HideInInspector fields; Awake fills these from the ball's own components.
	/// </summary>
	[HideInInspector] public Rigidbody2D rigid;
	[HideInInspector] public IAbility ability;
	public int special;
	public int power;
	public float bounceCoefficient = 1;
	public bool notASmashy;
	public bool lavaImmune;

	private float gravity;

	protected void Awake() {
		rigid = GetComponent<Rigidbody2D>();
		ability = (IAbility)GetComponent(typeof(IAbility));
		gravity = rigid.gravityScale;
	}

	public void activate() {
		jumpSound();
		// Only when special is below 2 does the count advance, and every third activation fires
		// SuperActivate and resets it: power goes 1, 2, then 3, which fires and returns to 0.
		if (special < 2 && ++power >= 3) {
			power = 0;
			ability.SuperActivate();
		}
	}

	public virtual void jumpSound() {
	}

	public bool powerBall() {
		return special > 1;
	}

	public void superEnd() {
		if (special > 1)
			special = 0;
		resetGravity();
	}

	public void resetGravity() {
		rigid.gravityScale = gravity;
	}

	public void comboCount(Vector3 pos) {
		runningcombo = true;
		combocount++;
		// Truncates toward zero, so a multiplier of 1.5 gives 150 points.
		int points = (int)(100 * GameplayManager.instance.scoreMultiplier);
		GameplayManager.instance.score += points;
		GUIManager.instance.spawnPoints(pos, points);
	}

	protected void OnCollisionEnter2D(Collision2D other) {
		bottom(other.gameObject);
	}

	protected void OnTriggerEnter2D(Collider2D other) {
		bottom(other.gameObject);
	}

	void bottom(GameObject other) {
		// Only between level start and end. The ball is bounced up at 15 while its x speed is
		// kept, and only smashies report a miss to hitBottom.
		if (other.CompareTag("death") && LevelManager.instance.start && !LevelManager.instance.end) {
			rigid.velocity = new Vector2(rigid.velocity.x, 15f);
			if (!notASmashy)
				GameplayManager.instance.hitBottom();
		}
	}
}
