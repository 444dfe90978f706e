/*
 * Ability for a group of balls that share a parent. Activate flings the other balls upward
 * relative to this one. SuperActivate plays the dunk animation and starts mega for every ball.
 * Mega freezes the ball, optionally flies the camera shake object to it, pushes it for 1.5 seconds
 * and keeps steering it until it drops to y 0, then ends the super for all balls. Collision sounds
 * share one static cooldown across instances.
 */
using UnityEngine;
using System.Collections;

public class SmashyDunky : MonoBehaviour, IAbility {
	private Ball ball;
	public int spinMovePCT;
	private Ball[] otherballs;
	public AudioClip[] soundFX;
	public AudioClip[] megaFX;
	public AudioClip[] deathFX;
	public Transform front;
	private bool mega_already;
	static private bool audioready = true;
	
	void Start () {
		ball = transform.GetComponent<Ball>();
		ball.special = 1;
		otherballs = transform.parent.GetComponentsInChildren<Ball>();
	}
	
	public void Activate () {
		for (int i = 0; i < otherballs.Length; ++i) {
			if (otherballs[i] != null && !otherballs[i].Equals (ball)) {
				otherballs[i].rigid.velocity = new Vector2(ball.rigid.velocity.x * 1.5f, Mathf.Abs (ball.rigid.velocity.y) + 5f);
				// Speed is held between 5 and 22; for example, an own velocity of (2,-4) gives
				// (3,9), about 9.5, which is kept.
				otherballs[i].rigid.velocity = Vector2.ClampMagnitude(Mathf.Max (otherballs[i].rigid.velocity.magnitude, 5f) * otherballs[i].rigid.velocity.normalized, 22);
			}
		}
	}
	
	public void SuperActivate () {
		transform.root.GetComponentInChildren<Animator>().SetTrigger("dunk");
		AudioManager.instance.playSound(megaFX[Random.Range(0,2)]);
		for (int i = 0; i < otherballs.Length; ++i) {
			if (otherballs[i] == null) continue;
			otherballs[i].power = ball.power;
			// Each ball's own mega is started from here, this ball included.
			StartCoroutine(otherballs[i].GetComponent<SmashyDunky>().mega());
		}
	}
	
	public IEnumerator mega () {
		yield return new WaitForSeconds(0.1f);
		ball.special = 2;
		GameplayManager.instance.smashyPenetrate(true);
		ball.rigid.velocity = Vector2.zero;
		ball.rigid.isKinematic = true;
		ball.lavaImmune = true;
		if (spinMovePCT  > 0) {
			float t = 2.2f;
			Vector3 pos = Shake.instance.transform.position;
			while (t > 0f) {
				if (!mega_already) {
				// The lerp factor 4-2t is clamped, so the camera holds still for the first 0.2 s
				// and arrives at 0.7 s; only the first mega per ball moves it.
				Shake.instance.transform.position = Vector3.Lerp(pos, transform.GetChild(0).position - new Vector3(0,0,3) - transform.right, 4f-t*2);
				}
				t -= Time.deltaTime;
				yield return null;
			}
			if (!mega_already) {
			Shake.instance.transform.position = pos;
			}
		}
		
		else {
			yield return new WaitForSeconds(2f);
		}
		ball.rigid.isKinematic = false;
		
		float time = 1.5f;
		while (time > 0 && ball != null) {
			// Scaling by deltaTime keeps the push roughly the same per second at any frame rate.
			float tt = Time.deltaTime * 150f;
			if (spinMovePCT != 0) { //boss smashy
				ball.rigid.velocity += (Vector2)front.up*spinMovePCT*0.75f*tt + new Vector2(0, 0.4f*tt);
			}
			else if (ball.transform.position.y < 1){
				ball.rigid.velocity += new Vector2(0, 0.8f*tt);
			}
			time -= Time.deltaTime;
			yield return null;
		}
		while (ball != null && ball.transform.position.y > 0) {
			float tt = Time.deltaTime * 140f;
			if (spinMovePCT != 0) { //boss smashy
				ball.rigid.velocity += (Vector2)front.up*spinMovePCT*0.6f*tt + new Vector2(0, -0.4f*tt);
			}
			yield return null;
		}
		
		for (int i = 0; i < otherballs.Length; i++) {
			if (otherballs[i] != null) {
				// Whichever ball finishes first resets every ball still at special 2 and ends its
				// super.
				if (otherballs[i].special > 1) {
					otherballs[i].special = 1;
					otherballs[i].superEnd();
				}
			}
		}
		mega_already = true;
		ball.lavaImmune = false;
		
		GameplayManager.instance.smashyPenetrate(false);
	}
	
	public bool Shoot () {
		return false;
	}

	void OnCollisionEnter2D(Collision2D other) {

		if (!other.transform.root.Equals(transform.root) && audioready && Random.Range(0,7) == 0 && soundFX.Length > 0 && ball.special < 2) {
			Invoke ("ready", 0.5f);
			audioready = false;
			AudioManager.instance.playSound(soundFX[Random.Range(0,soundFX.Length)]);
		}
		
	}
	
	void ready () {
		audioready = true;
	}

	void OnDisable () {
		ready();
	}
	
}
