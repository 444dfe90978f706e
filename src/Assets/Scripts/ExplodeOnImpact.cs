/*
 * A collision whose combined speed exceeds 0.6 after the level has started triggers this object's
 * ExplodeBrick. Half a second later it pushes the other body away from this one with an added
 * velocity of 5.
 */
using UnityEngine;

public class ExplodeOnImpact : MonoBehaviour {

	private ExplodeBrick b;
	private Rigidbody2D rigid;
	private Vector2 explosionForce;
	private Rigidbody2D otherRigid;

	void Start () {
		b = GetComponent<ExplodeBrick>();
		rigid = GetComponent<Rigidbody2D>();
		if(rigid==null){
			// Falls back to the parent's Rigidbody2D, so an object without its own body must have
			// a parent.
			rigid = transform.parent.GetComponent<Rigidbody2D>();
		}
	}

	void OnCollisionEnter2D(Collision2D other){

		otherRigid = other.gameObject.GetComponent<Rigidbody2D>();
		Vector2 otherSpeed = Vector2.zero;
		if(otherRigid != null){
			otherSpeed = otherRigid.velocity;
		}

		Vector2 mySpeed = Vector2.zero;
		if(rigid != null){
			mySpeed = rigid.velocity;
		}

		// Adds the two speeds rather than taking their relative velocity, so two bodies moving
		// together still count.
		float speed = mySpeed.magnitude + otherSpeed.magnitude;

		if(speed > 0.6f && LevelManager.instance.start){
			b.Collide(null,1);

			explosionForce = (transform.position - other.transform.position).normalized*5;

			// otherRigid and explosionForce are fields, so a second hit within the delay replaces
			// what boom pushes.
			Invoke("boom", .5f);
		}
	}

	void boom(){
		if(otherRigid != null){
			otherRigid.velocity += explosionForce;
		}
	}
}
