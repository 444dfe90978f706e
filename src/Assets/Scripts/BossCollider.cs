/*
 * Forwards each trigger entry and physics contact on this object to Boss.instance.collide, passing
 * the other object.
 */
using UnityEngine;

public class BossCollider : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D other){
		Boss.instance.collide(other.gameObject);
	}

	void OnCollisionEnter2D(Collision2D other){
		Boss.instance.collide(other.gameObject);
	}
}
