/*
 * Sets up the energy display when a level starts and may queue a random protip. A trial run spends
 * no heart. An infinite-energy smashy shows a single infinite heart. Any other smashy gets one
 * heart icon per max heart, with spent hearts greyed, and loses one heart at once, which is saved.
 * If it had a heart to lose, the six-hour revive timer starts when unset, and breakheart animates
 * the loss half a second later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class EnergySystem : MonoBehaviour {

	private const int hours_to_revive = 6;


	public int minutes_recharge;


	public GameObject heart;
	public Transform canvas;
	GameObject[] hearts;

	public GameObject sellingout;
	public Material grey;
	public Text heartbroken;

	public GameObject infiniteheart;

	public Text protip;
	public ParticleSystem redshard;

	List<string> tip_options = new List<string>(){
		"PROTIP: break the bricks",
		"PROTIP: read a book.",
		"PROTIP: Get 3 stars for the ads banner to pop up!",
		"PROTIP: Win the level without whiffing a shot to get the ACE bonus",
		"PROTIP: Win a level on your last trampoline to get the CLUTCH bonus",
		"PROTIP: Smashies will revive after a while, always come back later!",
		"PROTIP: Play pachinko to unlock smashies!",
		"PROTIP: If you hit a gold brick with a 3x multiplier, 3 coins will pop out!",
		"PROTIP: The more you play with a Smashy, the more it loves you!",
	};

	void Start () {

		if(GameManager.currentSmashy == 11){
			tip_options.Add("PROTIP: You can touch to aim Spooky's power smash");
		}
		if(GameManager.currentSmashy == 5){
			tip_options.Add("PROTIP: Cacty's needles bounce off your trampoline. Strategize!");
		}
		Invoke("pro", .25f);

		// && binds tighter than ||, so this is a trial when smashy 0 runs before FLAGS[0] is set,
		// or when the current smashy is the trial smashy.
		if(GameManager.currentSmashy == 0 && GameManager.FLAGS[0] == false || GameManager.trialSmashy != 0 && GameManager.trialSmashy == GameManager.currentSmashy){
			//trial run: no hearts are used
		} else if (
			GameManager.currentSmashy == 0 ||			//ixmenia has infinite energy
			GameManager.boughtsmashies[GameManager.currentSmashy] ||	//you bought the infinite energy upgrade
			GameManager.smashyMAXhearts[GameManager.currentSmashy] > 5) //bought infinite hearts from shop
		{
			infiniteheart.SetActive(true);
		} else {
			hearts = new GameObject[GameManager.smashyMAXhearts[GameManager.currentSmashy]];

			for(int i=0; i<GameManager.smashyMAXhearts[GameManager.currentSmashy]; ++i){
				GameObject h = Instantiate(heart, Vector3.zero, Quaternion.identity) as GameObject;
				h.transform.parent = canvas;
				// Icons are centred on x=0 in 1.4-unit steps. With 5 max hearts, i=0 sits at
				// (0-2.5+0.5)*1.4 = -2.8 and i=4 at 2.8.
				h.transform.localPosition = new Vector3((i - GameManager.smashyMAXhearts[GameManager.currentSmashy]/2f + 0.5f)*1.4f, 1, -2);
				h.transform.localScale = new Vector3(1, 1, 1);
				hearts[i] = h;
				if(i>=GameManager.smashyhearts[GameManager.currentSmashy]){
					hearts[i].GetComponentInChildren<Animation>().enabled = false;
					hearts[i].GetComponentInChildren<MeshRenderer>().material = grey;
				}
			}

			if(GameManager.smashyhearts[GameManager.currentSmashy] > 0){

				print(GameManager.revive_timer);

				// Convert.ToDateTime(null) is DateTime.MinValue, so a timer that was never set
				// starts counting now, while a running one is kept.
				if(GameManager.revive_timer.Equals(Convert.ToDateTime(null))){
					GameManager.revive_timer = DateTime.UtcNow.AddHours(hours_to_revive);
				}

				print(GameManager.revive_timer);
				Invoke("breakheart", .5f);
			}

			// This runs even when the count is already 0, so the count can go below zero. The
			// out-of-hearts panel then shows for any value ≤ 0.
			GameManager.smashyhearts[GameManager.currentSmashy]--;
			GameManager.FLAGS[0] = true;
			GameManager.Save ();
			sellingout.SetActive(GameManager.smashyhearts[GameManager.currentSmashy]<=0);
		}
	}

	void pro(){
		// A tip appears with 1-in-2 chance, dropping to 1-in-10 once unlockedworlds[1] is set.
		// Random.Range excludes its upper bound.
		int i = 2;
		if(GameManager.unlockedworlds[1]){
			i = 10;
		}
		if(UnityEngine.Random.Range(0,i)==0)
		{
			AudioManager.instance.playSound(GUIManager.instance.notifySFX);
			protip.GetComponent<Animator>().SetTrigger("popup");
			protip.text = tip_options[UnityEngine.Random.Range(0,tip_options.Count)];
		}
	}

	/// <summary>
	/// Runs after Start has decremented the count, so the index is the heart just lost. For
	/// example, 3 hearts become 2, and hearts[2], the third icon, is greyed.
	/// </summary>
	void breakheart(){
		ChooseSmashy.recentdeath = true;
		heartbroken.text = GameManager.smashies[GameManager.currentSmashy] + " is HEARTBROKEN!";
		print("HEARTS: " + GameManager.smashyhearts[GameManager.currentSmashy]);
		redshard.transform.position = 
			hearts[GameManager.smashyhearts[GameManager.currentSmashy]].transform.position;
		redshard.Emit(15);
		hearts[GameManager.smashyhearts[GameManager.currentSmashy]].GetComponentInChildren<Animation>().enabled = false;
		hearts[GameManager.smashyhearts[GameManager.currentSmashy]].GetComponentInChildren<MeshRenderer>().material = grey;
		AudioManager.instance.playSound(15);
	}
}
