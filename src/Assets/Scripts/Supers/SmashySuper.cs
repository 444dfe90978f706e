/*
 * SuperActivate starts a coroutine that sets the ball's special to 2 and makes brick colliders
 * passable for SUPER_TIME seconds, then ends the super and restores those colliders. Activate and
 * Shoot do nothing.
 */
using UnityEngine;
using System.Collections;

public class SmashySuper : MonoBehaviour, IAbility {

	public const float SUPER_TIME = 3f;
	protected Ball ball;

	protected void Awake() {
		ball = GetComponent<Ball>();
	}

	public void Activate() {
	}

	public virtual void SuperActivate() {
		StartCoroutine(power());
	}

	IEnumerator power() {
		ball.special = 2;
		GameplayManager.instance.smashyPenetrate(true);
		AudioManager.instance.playSound(8);
		yield return new WaitForSeconds(SUPER_TIME);
		ball.superEnd();
		GameplayManager.instance.smashyPenetrate(false);
	}

	public bool Shoot() {
		return false;
	}
}
