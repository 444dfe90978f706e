/*
 * Pushes or pulls balls inside its trigger each physics step with force scaled by deltaTime×1000,
 * and knocks "circle" objects away on contact.
 */
using UnityEngine;

public class GravityField : MonoBehaviour {
	public float force;
	public bool push;

	private bool active;
	private float tooLong = 0;

	void OnTriggerStay2D(Collider2D other){
		if(other.gameObject.CompareTag("ballcollider") && active){
			Rigidbody2D rigid = other.transform.GetComponentInParent<Rigidbody2D>();
			if(push){
				rigid.AddForce((other.transform.position - transform.position).normalized*force*Time.deltaTime*1000);
			} else {
				rigid.AddForce((other.transform.position - transform.position).normalized*-force*Time.deltaTime*1000);
				// Only pulling accumulates time, so only pulling can shut the field off for its
				// one-second reactivate delay.
				tooLong += Time.deltaTime;
			}
		}
		if(tooLong > 8){
			active = false;
			Invoke("reactivate", 1);
		}
	}

	/// <summary>
	/// Any exit re-arms the field and cancels a pending reactivate, since CancelInvoke with no
	/// arguments clears all invokes on this script.
	/// </summary>
	void OnTriggerExit2D(Collider2D other){
		active = true;
		tooLong = 0;
		CancelInvoke();
	}

	void reactivate(){
		tooLong = 0;
		active = true;
	}

	void OnCollisionEnter2D(Collision2D other){
		if(other.gameObject.CompareTag("circle")){
			Rigidbody2D rigid = other.transform.GetComponentInParent<Rigidbody2D>();
			rigid.AddForce((other.transform.position - transform.position).normalized*force*100);
		}
	}

	// Use this for initialization
	void Start () {
		active = true;
	}
}
