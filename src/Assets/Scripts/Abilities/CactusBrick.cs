/*
 * Runs a cactus ball that starts frozen: either riding 0.75 units above its assigned brick or,
 * with no brick, waiting for the player to start. Enabling turns on both colliders, gives the
 * rigidbody gravity and plays the cry. Activate or SuperActivate arms it. The next hit on a
 * "circle" or "line" object then fires eight shrapnel pieces, reports the ball gone and destroys
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CactusBrick : MonoBehaviour, IAbility {
	public GameObject brick;
	private Ball ball;
	public GameObject shrapnel;
	private bool loaded;
	private bool super;

	private Vector3 offset;

	public CircleCollider2D collider;

	public AudioClip cry;
	public CircleCollider2D collider2;
	public bool falling;


	void Start(){
		ball = GetComponent<Ball>();
		// With no brick to sit on, the ball waits for the playerStart event, or enables at once if
		// the level has already started.
		falling = brick==null;
		collider.enabled = false;
		collider2.enabled = false;
		if(GameplayManager.instance!=null && falling){
			GameplayManager.instance.playerStart += enable;
			if(LevelManager.instance.start){
				enable();
			}
		}
	}

	void enable(){
		if(collider!=null){
			collider.enabled = true;
		}
		if(collider2!=null){
			collider2.enabled = true;
		}
		ball.rigid.gravityScale = 1f;
		ball.rigid.isKinematic = false;
		AudioManager.instance.playSound(cry);
	}

	void Update(){
		// Colliders stay off while it rides the brick, so the brick's position drives it until
		// something enables it.
		if(!collider.enabled && brick!=null){
			transform.position = brick.transform.position + new Vector3(0, 0.75f, 0);
		} else {
			if(ball.rigid.isKinematic && !falling){
				enable();
			}
		}
	}

	public void Activate() {
		loaded = true;
	}

	public void SuperActivate(){
		loaded = true;
	}

	public bool Shoot(){
		return false;
	}

	private void cactus(Collision2D other){

		loaded = false;
		AudioManager.instance.playSound(6);
		// Horizontal offset is (i-4)/6, giving -0.667 for i=0 up to 0.5 for i=7, added to the hit
		// object's up vector and scaled by 24. For example, i=4 with up (0,1) gives velocity
		// (0,24).
		for(int i=0; i<8; ++i){
			if (shrapnel != null) {
				GameObject shrap = Instantiate (shrapnel, transform.position, Quaternion.identity) as GameObject;
				Rigidbody2D shrappy = shrap.GetComponent<Rigidbody2D> ();
				shrappy.velocity = (new Vector2((i-4)/6f, 0)+(Vector2)other.transform.up)*24;
			}
		}
	}

	void OnCollisionEnter2D(Collision2D other) {

		if (other.gameObject == brick) {
			return;
		}

		if(other.gameObject.CompareTag("circle") || other.gameObject.CompareTag("line")){
			if(ball.rigid.isKinematic){
				enable();
			}
			if(loaded){
				cactus(other);
				GetComponentInChildren<ParticleSystem>().Play();
				// The particles are scheduled to die in 1s and then unparented, so they outlive
				// the ball destroyed below.
				Destroy(transform.FindChild("Particles").gameObject, 1f);
				transform.FindChild("Particles").parent = null;
				GameplayManager.instance.ballGone(ball);
				Destroy(this.gameObject);
			}
		}
	}



}
