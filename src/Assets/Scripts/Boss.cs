/*
 * Runs a boss fight: it waits until LevelManager reports the level has started, then tracks
 * health, drives the boss Animator through spawn, hurt, dodge and dead states, and escalates at
 * health 10 and 5. Phase changes raise the music pitch, grow a new flower on the head, raise the
 * lava once and start an endless sliding mega object. Hits arrive through collide, which then
 * switches the boss colliders off until enableBricks turns them back on. Death slows time and
 * freezes every ball, and goToCredits saves progress before loading the credits scene. Several
 * private methods here have no caller inside this class.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Boss : MonoBehaviour {

	public static Boss instance;

	private Animator anim;
	public Animator face;

	private Collider2D c;
	public GameObject[] bricks;
	public GameObject spawner;
	public GameObject[] flower;
	public Transform head;

	List<BoxCollider2D[]> brickColliders;
	List<GameObject> brickcircles;

	public RectTransform HP;
	public Image HPImage;
	private int maxhealth;
	public int health = 20;
	private bool vulnerable = true;

	public PolygonCollider2D swiper;

	private int phase;
	private Color color;

	public Light red;

	private bool started = false;

	public static int brickAmount;

	public int swiping = 0;

	public Transform hotlava;
	private bool lava = false;

	public GameObject mega;

	public AudioClip spawnFX;
	public AudioClip dieFX;
	public AudioClip flameydieFX;
	public AudioClip[] swipeFX;
	public AudioClip[] swipeFX2;
	public AudioClip[] hurtFX;
	public AudioClip evolve1, evolve2;

	void Awake(){
		instance = this;

		// On the first load only, tutorial flag 7 is set and saved and the cutscene is loaded
		// instead. Later loads skip this and run the fight.
		if(!GameManager.tutorials[7]){
			GameManager.tutorials[7] = true;
			GameManager.Save();
			Application.LoadLevel ("cutscene2");
		}
	}

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();

		// The Animator is held on its spawn state at speed 0 until StartBoss sets the speed to 1.
		anim.SetBool("spawn", true);
		anim.speed = 0;

		if(Music.instance != null){
			Music.instance.source.volume = 0;
		}

		// The circle collider stays off until enableBricks runs.
		c = GetComponentInChildren<CircleCollider2D>();
		c.enabled = false;
	}

	void StartBoss(){
		phase = 0;
		playSound(spawnFX);
		anim.speed = 1;

		// The inspector value of health becomes the maximum, and the health bar width is scaled
		// against it.
		maxhealth = health;
		GameplayManager.instance.bricks = 1000000;

		brickcircles = new List<GameObject>();

		brickColliders = new List<BoxCollider2D[]>();

		HPImage = HP.GetComponent<Image>();
		color = HPImage.color;

		brickAmount = 0;

		if(Music.instance != null){
			if(GameManager.settings[2]){ Music.instance.source.volume = 1;}
			Music.instance.source.pitch = 1.25f;
			Music.instance.source.Play();
		}
	}

	// Update is called once per frame
	void Update () {
		if(!started){
			// This is polled every frame until the start flag is set, and started makes sure
			// StartBoss runs only once.
			if(LevelManager.instance.start){
				StartBoss();
				started = true;
			}
		}
	}

	public IEnumerator unSwipe(Rigidbody2D rigid, Vector2 vel){
		// The delay runs on scaled time, so it takes longer in real time when timeScale is below
		// 1.
		yield return new WaitForSeconds(0.03f);
		Time.timeScale = 1;
		rigid.velocity = vel;
	}

	public void collide(GameObject other){
		print (other.name);
		if (vulnerable){
			if(other.CompareTag("circle") || other.CompareTag("explosion")){
				// Hits that land while the lavabossswipe state is playing are ignored.
				if(!anim.GetCurrentAnimatorStateInfo(0).IsName("lavabossswipe")){
					ParticleManager.instance.fireBoom(other.transform.position);
					Shake.instance.shake(2, 2);
					AudioManager.instance.playSound(10);
					decreaseHealth(1);
					c.enabled = false;

					playSound(hurtFX[Random.Range(0, hurtFX.Length)]);

					anim.SetTrigger("hurt");

					instance.disableBricks();
				}
			}
		}
	}

	public void enableBricks(){
		BoxCollider2D[] boxes = GetComponentsInChildren<BoxCollider2D>();
		for(int i = 0; i < boxes.Length; i++){
			boxes[i].enabled = true;
		}
		c.enabled = true;
	}

	public void startSwipe(int x){
		swiping = x;
	}

	public void endSwipe(){
		swiping = 0;
	}

	public void randomizeAttack(){
		// Range(0, 4) yields 0 to 3, so a dodge has a 1 in 4 chance. Blend is ±0.5 times 2 to 2.5,
		// which lands in -1.25 to -1 or 1 to 1.25.
		if(Random.Range(0, 4) == 2){
			anim.SetTrigger("dodge");
			anim.SetFloat("Blend", (Random.Range(0, 2) - 0.5f) * (2 + Random.value/2));
		}else{
			anim.SetInteger("random", Random.Range(0, 2));
		}
	}

	public void disableBricks(){
		BoxCollider2D[] boxes = GetComponentsInChildren<BoxCollider2D>();
		for(int i = 0; i < boxes.Length; i++){
			boxes[i].enabled = false;
		}
		c.enabled = false;
	}

	void spawn(){
		StartCoroutine(spawning());
	}

	void playSound(AudioClip a){
		AudioManager.instance.playSound(a);

		// Sets a face trigger named "0" or "1".
		face.SetTrigger("" + UnityEngine.Random.Range(0, 2));
	}

	void swipe1sound(){
		playSound(swipeFX[Random.Range(0, swipeFX.Length)]);
	}

	void swipe2sound(){
		playSound(swipeFX2[Random.Range(0, swipeFX2.Length)]);
	}

	void destroy(){
		AudioManager.instance.playSound(5);
		DestroyBrick[] bricks = GameObject.FindObjectsOfType<DestroyBrick> ();
		for(int i = 0; i < bricks.Length; i++){
			// Kills every brick whose brick field is null or not a BrickPower.
			if(bricks[i].brick == null || bricks[i].brick.GetType() != typeof(BrickPower)){
				bricks[i].die();
			}
		}
	}

	void startup(){
		StartCoroutine(fullhealth());
	}

	void decreaseHealth(int lost){
		StartCoroutine(flash());

		health -= lost;
		// For example, 6.5 × 15 / 20 gives a width of 4.875 at 15 of 20 health.
		HP.sizeDelta = new Vector2(6.5f * health / maxhealth, 0.6f);
		// Because of the else-if, one call can move the boss forward by only one phase. A phase is
		// reached only while the previous one is current.
		if(health <= 10 && phase == 0){
			phase = 1;
			if(Music.instance != null){
				Music.instance.source.pitch = 1.5f;
			}
			anim.SetBool("spawn", true);
			
		}else if(health <= 5 && phase == 1){
			phase = 2;
			if(Music.instance != null){
				Music.instance.source.pitch = 1.75f;
			}
			StartCoroutine(spawnMega());
			anim.SetBool("spawn", true);
		}

		// This death check runs whatever the current phase is.
		if(health <= 0){
			if(Music.instance != null){
				Music.instance.source.pitch = 1;
				Music.instance.source.Stop();
			}
			death();
		}
	}

	void death(){
		if (GameManager.currentSmashy == 0) {
			playSound(flameydieFX);
		} else {
			playSound(dieFX);
		}
		anim.SetTrigger ("dead");
		// The slowed time scale stays in place until goToCredits resets it to 1.
		Time.timeScale = 0.2f;

		Ball[] balls = GameObject.FindObjectsOfType<Ball>();
		for(int i = 0; i < balls.Length; i++){
			balls [i].rigid.isKinematic = true;
		}

		LevelManager.instance.active = false;
	}	

	void goToCredits(){
		analytics();
		GameManager.unlockedsmashies[7] = true;
		GameManager.boughtsmashies[7] = true;
		// The achievement is counted only when this entry had fewer than 3 stars, because it is
		// set to 3 right afterward.
		if(GameManager.smashystars[GameManager.currentSmashy, 2, 30] < 3){
			Achievements.addToAchievement(27, 1);
		}
		GameManager.smashystars[GameManager.currentSmashy, 2, 30] = 3;
		GameManager.Save();
		Time.timeScale = 1;
		Application.LoadLevel ("credits");
	}

	/// <summary>
	/// Runs three on/off cycles of 0.2 s each, about 0.6 s of scaled time.
	/// </summary>
	IEnumerator flash(){
		int i = 0;
		while(i < 3){
			red.enabled = true;
			HPImage.color = Color.white;
			yield return new WaitForSeconds(0.1f);
			red.enabled = false;
			HPImage.color = color;
			yield return new WaitForSeconds(0.1f);
			i++;
		}
	}

	IEnumerator fullhealth(){
		float size = 0;

		// Fills the bar to its full width of 6.5 over about one second.
		while(size < 1){
			size += Time.deltaTime;
			HP.sizeDelta = new Vector2(6.5f * size, 0.6f);
			yield return null;
		}
	}

	IEnumerator hotlavaComeup(){
		float size = 0;

		PaddleControl paddle = GameObject.FindObjectOfType<PaddleControl>();
		if(paddle != null){
			while(size < 1){
				size += Time.deltaTime;
				// The paddle keeps its x and rises from y -5.25 to -3. The lava rises only after
				// this, or at once if no paddle exists.
				paddle.transform.position = Vector3.Lerp(new Vector3(paddle.transform.position.x, -5.25f, 0), new Vector3(paddle.transform.position.x, -3, 0), size);
				yield return null;
			}
		}

		size = 0;
		while(size < 1){
			size += Time.deltaTime;
			hotlava.transform.position = Vector3.Lerp(new Vector3(0, -4.3f, 0), new Vector3(0, 0, 0.3f), size);
			yield return null;
		}
	}

	/// <summary>
	/// The current bricks are cleared first. Then a flower picked by phase grows from 0.5 to 1 in
	/// 0.3 s steps with a sound at each step, so the flower array needs an entry for every phase
	/// reached.
	/// </summary>
	IEnumerator spawning(){
		destroy();
		yield return new WaitForSeconds(0.3f);
		GameplayManager.instance.trampolinesLeft = 1000000;
		GameObject newFlower = Instantiate (flower [phase]);
		newFlower.transform.parent = head;
		newFlower.transform.localPosition = Vector3.zero;
		newFlower.transform.localRotation = Quaternion.identity;
		newFlower.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		AudioManager.instance.playSound(1);
		yield return new WaitForSeconds (0.3f);
		newFlower.transform.localScale = new Vector3 (0.66f, 0.66f, 0.66f);
		AudioManager.instance.playSound(1);
		yield return new WaitForSeconds (0.3f);
		newFlower.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
		AudioManager.instance.playSound(1);
		yield return new WaitForSeconds (0.3f);
		AudioManager.instance.playSound(1);
		newFlower.transform.localScale = new Vector3 (1, 1, 1);
		// The lava rises only once, the first time a flower spawns in phase 1.
		if(phase == 1 && !lava){
			lava = true;
			StartCoroutine(hotlavaComeup());
		}
		anim.SetBool("spawn", false);
	}

	void fallingBricks(){
		StartCoroutine(fall());
	}

	void analytics(){
		// Averages three percentages and sends the result as the BeatBoss analytics event.
		float allPct = (GameManager.adPressedPct(0) + GameManager.adPressedPct(1) + GameManager.adPressedPct(2))/3;
		string type = "BeatBoss";
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("WatchedAdsPct", allPct);
		Analytics.CustomEvent (type, data);
	}

	IEnumerator fall(){
		int i = 1;
		// Spawns phase + 1 falling bricks, for example 1 in phase 0 and 3 in phase 2, each counted
		// in GameplayManager.
		while(i < phase + 2){
			Vector3 spot = new Vector3(Random.Range(-3.5f, 3.5f), 7, 0);
			GameObject falling = Instantiate (bricks [2], spot, Quaternion.identity) as GameObject;
			ParticleManager.instance.normalCollide(spot);
			falling.GetComponent<BrickFalling>().fall();
			GameplayManager.instance.bricks++;
			yield return new WaitForSeconds(0.1f);
			i++;
		}
	}

	IEnumerator spawnMega(){
		// Loops until the coroutine stops: the mega object slides from x -4 to 4 over about 4 s,
		// is destroyed, and then 2 s pass before the next one.
		while(true){
			GameObject newMega = Instantiate (mega, Vector3.zero, Quaternion.identity) as GameObject;
			Destroy(newMega.GetComponent<BrickAnimation>());
			float size = 0;

			while(size < 1){
				size += Time.deltaTime/4;
				// The object may already have been destroyed during the slide, so it is checked
				// before each move.
				if(newMega != null){
					newMega.transform.position = Vector3.Lerp(new Vector3(-4, 0, 0), new Vector3(4, 0, 0), size);
				}
				yield return null;
			}

			if(newMega != null){
				Destroy (newMega);
			}

			yield return new WaitForSeconds(2);
		}
	}

	void OnDestroy(){
		if(Music.instance != null){
			// Resets the music pitch and, if setting 2 is on, the volume when the boss object goes
			// away.
			Music.instance.source.pitch = 1f;
			if(GameManager.settings[2]){
				Music.instance.source.volume = 1f;
			}
		}
	}
}
