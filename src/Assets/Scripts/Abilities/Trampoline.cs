/*
 * Bounces a ball off this trampoline, then shrinks and destroys it. On contact, the distance from
 * the line's midpoint becomes a ratio that scales and redirects the ball's velocity and picks a
 * strong or weak bounce, while a brick snaps the trampoline instead. Each removal path checks the
 * decreased flag, so GameplayManager.decreaseTrampolines runs at most once per trampoline.
 */
using UnityEngine;
using System.Collections;
using VolumetricLines;

public class Trampoline : MonoBehaviour {
	
    public Vector2 linestart;
    public Vector2 lineend;
	public Animation anim;
	private bool decreased = false;
	
	/// <summary>
	/// Shared by all trampolines: lifetime is the seconds timedkill waits before shrinking starts,
	/// and killspeed is the shrink rate of x scale per second before the size factor.
	/// </summary>
	public static float THRESHOLD = 15f, lifetime = 3, killspeed = 15;
	public Rigidbody2D rigid;
	
	public float NormalVelocityMultiplier;
	public float NormalVelocityAdder;
	public float sizeCoefficient;
	public GameObject sweetspot;
	
	private Vector2 middle;
	private float dist, maxdist;
	private float ratio;
	
	public VolumetricLineBehavior left, right;
	
	/// <summary>
	/// min and max clamp the contact ratio to 0.3..0.8.
	/// </summary>
	float life = 2f, max = 0.8f, min = 0.3f;
	void Start () {
		left.GetComponent<MeshRenderer>().sortingOrder = 100;
		right.GetComponent<MeshRenderer>().sortingOrder = 100;
		Invoke("fix",0.3f);
	}
	
	/// <summary>
	/// Runs 0.3 s after Start and removes a trampoline whose x scale is still zero.
	/// </summary>
	void fix() {
		if (transform.localScale.x == 0) {
			Destroy(gameObject);
		}
		
		
	}
	
	void OnCollisionEnter2D(Collision2D other) {	
		middle = Vector2.Lerp(linestart, lineend, 0.5f);
		dist = Vector2.Distance(middle, other.contacts[0].point);
		maxdist = Vector2.Distance(middle, linestart);
		
		// Contact at the midpoint gives 1, clamped to 0.8; at an end dist equals maxdist, giving
		// 0, raised to 0.3; halfway gives 0.5.
		ratio = Mathf.Min(Mathf.Max(1-dist/maxdist, min), max);
		
		if (other.gameObject.CompareTag("circle")) {
		
			//score
			Ball b = other.gameObject.GetComponent<Ball>();
			if (b.ability.GetType () != typeof(Egg)) {
				GameplayManager.instance.combo(b);
			}
			b.resetGravity();
			if (LineSpawn.instance.currentTram != null) 
				if (LineSpawn.instance.currentTram.transform.Equals(transform) && b.ability.GetType () != typeof(Egg)) {
					 
					LineSpawn.instance.currentTram = null;
				}
			// The scale term is x/10+0.6, so a trampoline of x scale 4 multiplies by 1.0; the
			// adder adds a fixed speed along the current direction.
			b.rigid.velocity = b.rigid.velocity*ratio*NormalVelocityMultiplier*b.bounceCoefficient*(transform.localScale.x/10+0.6f) + b.rigid.velocity.normalized * NormalVelocityAdder;
			b.rigid.velocity = Vector2.ClampMagnitude(b.rigid.velocity, 30);
			
			// Near either side edge the ball is pushed 2 units back toward the centre.
			if (b.transform.position.x > 3.3f) {
				b.rigid.velocity -= new Vector2(2,0);
			} else if (b.transform.position.x < -3.3f) {
				b.rigid.velocity += new Vector2(2,0);
			}
			
			
			
			// A mostly sideways or falling ball is sent along the trampoline's up axis, negated
			// when z rotation lies between 90 and 270 so the ball leaves upward.
			if (Mathf.Abs(b.rigid.velocity.x) > Mathf.Abs(b.rigid.velocity.y) || b.rigid.velocity.y < 0) {
	
				if(transform.rotation.eulerAngles.z > 90 && transform.rotation.eulerAngles.z < 270) {
					b.rigid.velocity = -transform.up*b.rigid.velocity.magnitude;
				} else {
					b.rigid.velocity = transform.up*b.rigid.velocity.magnitude;
				}
			}
			
			// Above 0.65 means the contact lay within 35% of the half-length from the midpoint: a
			// boosted bounce that freezes the trampoline.
			if (ratio > 0.65f) {
				rigid.isKinematic = true;	
				b.rigid.velocity = b.rigid.velocity*1.3f;
				anim.Play("trampolineBounce");
				AudioManager.instance.playSound(9);
				Shake.instance.shake(2, 1);
				b.activate();
				if (!b.notASmashy) {
					StartCoroutine(firekill());
				}
				
			} else {
				rigid.angularVelocity = rigid.angularVelocity*5;
				AudioManager.instance.playSound(21);
				b.activate();
				anim.Play("trampolinebounce2");
				if(!b.notASmashy) {
					StartCoroutine(kill());
				}
			}
		} else if (other.gameObject.CompareTag("brick")) {
			BrickFalling b = other.gameObject.GetComponent<BrickFalling>();

			if (b != null)  {
				b.Collide(null, 2);
				Achievements.addToAchievement(22, 1);
			}
			fallingkill();
			
		} 
		
		
		
		
		
	}
	
	public float getRatio() {
		return ratio;
	}
	
	public void timerKill () {
		if (this != null) {
			StartCoroutine(timedkill());
		}
	}
	
	public void publicKill () {
		StartCoroutine(kill());
	}
	
	public void blowup () {
		transform.GetChild(0).GetComponent<ParticleSystem>().Emit(30);
	}
	
	private IEnumerator timedkill () {
		if (!decreased) {
			GameplayManager.instance.decreaseTrampolines();
			decreased = true;
		}
		yield return new WaitForSeconds(lifetime-0.5f);
		anim.Play("trampolinejiggle");
		// mult is at least 1; at x scale 4 it is 2.8, so the width drops 42 units per second with
		// killspeed 15.
		float mult = Mathf.Max (1, transform.localScale.x*0.7f);
		yield return new WaitForSeconds(0.5f);
		while(transform.localScale.x > 0.1f) {

					transform.localScale-=new Vector3(Time.deltaTime*killspeed*mult,0,0);	
			
				
				
				yield return null;
			}
			
			ParticleManager.instance.normalCollide(transform.position);
			Destroy(gameObject);
	}
	private IEnumerator kill () {
		if (!decreased) {
			GameplayManager.instance.decreaseTrampolines();
			decreased = true;
		}
		float mult = Mathf.Max (1, transform.localScale.x*0.7f);
		yield return new WaitForSeconds(0.25f);
		while(transform.localScale.x > 0.1f) {

					transform.localScale-=new Vector3(Time.deltaTime*killspeed*mult,0,0);	
			
				
				
				yield return null;
			}
			ParticleManager.instance.normalCollide(transform.position);
			Destroy(gameObject);
	}
	void fallingkill(){
		snapkill();
	}
	public void snapkill() {
		// Before the level starts the count is left alone.
		if (!decreased && LevelManager.instance.start) {
			GameplayManager.instance.decreaseTrampolines();
			decreased = true;
		}
		AudioManager.instance.playSound(22);
		anim.Play("trampolineSnap");
		Destroy(gameObject, 0.3f);
	}
	private IEnumerator firekill () {
		// Unlike kill, the count is decreased only after the delay.
		yield return new WaitForSeconds(0.25f);
		if (!decreased) {
			GameplayManager.instance.decreaseTrampolines();
			decreased = true;
		}
		float mult = Mathf.Max (1, transform.localScale.x*0.7f);
		while(transform.localScale.x > 0.1f) {

					transform.localScale-=new Vector3(Time.deltaTime*killspeed*mult,0,0);	
			
				
				
				yield return null;
			}
			ParticleManager.instance.normalCollide(transform.position);
			Destroy(gameObject);
	}
}
