/*
 * Makes a brick drop on its first ordinary ball hit and break on the next one. The first hit
 * detaches the brick, turns on gravity and removes any hinge. It also schedules destruction three
 * seconds later, with the effects just before it. Half a second of invincibility stops the same
 * contact from breaking the brick at once. A hit with special above 1, or any hit after falling,
 * breaks it immediately through DestroyBrick.
 */
using UnityEngine;

public class BrickFalling : MonoBehaviour, IBrick {

	DestroyBrick brick;

	Ball ball;

	bool collided = false;

	bool invincible = false;

	void Start(){
		brick = GetComponent<DestroyBrick>();
	}

	public void Collide(Ball b, int special){
		ball = b;
		if(!invincible){
			if(special > 1){
				fx();
				brick.die(b);
			}else if(!collided){
				Shake.instance.shake(0.5f, 1);
				AudioManager.instance.playSound(1);
				fall(b);
				Invoke("stopInvincible", 0.5f);
				invincible = true;
			}else{
				fx();
				brick.die(b);
			}
		}
	}

	void stopInvincible(){
		invincible = false;
	}

	/// <summary>
	/// This overload has no ball, and it fetches DestroyBrick itself rather than relying on the
	/// field set in Start.
	/// </summary>
	public void fall(){
		brick = GetComponent<DestroyBrick>();

		Rigidbody2D rigid = GetComponent<Rigidbody2D>();

		Invoke("sound", 0.1f);

		transform.SetParent(null);
		rigid.isKinematic = false;
		collided = true;
		rigid.gravityScale = 1;
		transform.Translate(0, 0, -0.5f);

		if(GetComponent<HingeJoint2D>() != null){
			Destroy(GetComponent<HingeJoint2D>());
		}

		Invoke("fx", 2.9f);

		brick.dieTime(3);
	}

	public void fall(Ball ball){
		Rigidbody2D rigid = GetComponent<Rigidbody2D>();
		
		Invoke("sound", 0.1f);
		
		transform.SetParent(null);
		rigid.isKinematic = false;
		collided = true;
		rigid.gravityScale = 1;
		transform.Translate(0, 0, -0.5f);

		if(GetComponent<HingeJoint2D>() != null){
			Destroy(GetComponent<HingeJoint2D>());
		}
		
		Invoke("fx", 2.9f);
		
		brick.dieTime(ball, 3);
	}

	void sound(){
		AudioManager.instance.playSoundNoPitch(11);
	}

	void fx(){
		ParticleManager.instance.breakBrick(transform.position, 5);
		AudioManager.instance.playSound(1);
		Shake.instance.shake(0.5f, 1);
	}
}
