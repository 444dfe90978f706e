/*
 * Short-lived trampoline that sets a circle-tagged parent's vertical velocity to strength while
 * keeping its horizontal speed. It removes itself on its first trigger contact or after 0.1
 * seconds.
 */
using UnityEngine;

public class TapTrampoline : MonoBehaviour {
	
	public float strength;

	// Use this for initialization
	void Start () {
		Destroy(gameObject,0.1f);
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		if(other.transform.parent.gameObject.CompareTag("circle")){
			other.transform.parent.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(other.transform.parent.gameObject.GetComponent<Rigidbody2D>().velocity.x, strength);
		}
		Destroy(gameObject);
	}
}
