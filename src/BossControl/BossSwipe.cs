/*
 * Strikes an object in this trigger once while Boss.instance.swiping equals x. It resets swiping
 * and plays effects. For a rigidbody it also slows time to a tenth and passes the body and vel to
 * the boss's unSwipe coroutine.
 */
using UnityEngine;

public class BossSwipe : MonoBehaviour {

	public Vector2 vel;
	public int x;

	void OnTriggerStay2D(Collider2D other){
		if(Boss.instance.swiping == x){
			Boss.instance.swiping = 0;
			ParticleManager.instance.fireBoom(other.transform.position);
			AudioManager.instance.playSound(5);
			Rigidbody2D rigid = other.GetComponent<Rigidbody2D>();
			Shake.instance.shake(0.5f, 5);
			if(rigid != null){
				Time.timeScale = 0.1f;
				StartCoroutine(Boss.instance.unSwipe(rigid, vel));
			}
		}
	}
}
