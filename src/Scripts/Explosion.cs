/*
 * Passes this explosion's ball and strength to explode on any DestroyBrick component its trigger
 * touches.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

	public Ball ball;
	public int strength = 1;

	// Use this for initialization
	void Start () {

	}

	void OnTriggerEnter2D(Collider2D other){
		
		DestroyBrick dest = other.gameObject.GetComponent<DestroyBrick>();
		if(dest != null){
			dest.explode(ball, strength);
		}
	}
}
