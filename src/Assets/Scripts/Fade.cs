/*
 * Fades a sprite's colour in or out over about a third of a second. A static instance is kept; a
 * later copy makes that instance fade in and destroys itself. skip makes the next fade-in clear at
 * once. isYellow passes the last fade-out colour to the next fadeFromBlack.
 */
using UnityEngine;
using System.Collections;

public class Fade : MonoBehaviour {

	public static Fade instance;
	public static bool skip;
	SpriteRenderer renderer;

	Color black;
	Color yellow;

	public static bool isYellow;

	void Awake () {
		if(instance!=null){
			// Destroy is deferred, so the rest of Awake still runs on this copy and starts its own
			// fade.
			instance.fadeFromBlack();
			Destroy(this.gameObject);
		} else {
			instance = this;
		}
		renderer = GetComponent<SpriteRenderer>();

		black = new Color(28/255f, 15/255f, 31/255f);
		yellow = new Color(0.8235294f, 0.5921569f, 0);

		fadeFromBlack();
	}

	public void fadeToBlack(){
		StartCoroutine(fadeOut(black));
		isYellow = false;
	}

	public void fadeToYellow(){
		StartCoroutine(fadeOut(yellow));
		isYellow = true;
	}

	public void fadeFromBlack(){
		if(skip){
			skip = false;
			renderer.color = new Color(black.r,black.g, black.b, 0);
		} else if(isYellow){
			StartCoroutine(fadeIn(yellow));
		} else {
			StartCoroutine(fadeIn(black));
		}
	}

	public void fadeFromYellow(){
		if(skip){
			skip = false;
			renderer.color = new Color(yellow.r,yellow.g, yellow.b, 0);
		} else {
			StartCoroutine(fadeIn(yellow));
		}
	}

	IEnumerator fadeOut(Color c){
		float x =0;
		while(x < 1){
			// Alpha rises 3 per second, so at 60 frames each step adds 0.05 and the fade takes
			// about 20 frames. The final assignment pins alpha to exactly 1 because x can
			// overshoot.
			x += Time.deltaTime*3;
			renderer.color = new Color(c.r, c.g, c.b, x);
			yield return null;
		}
		renderer.color = new Color(c.r, c.g, c.b, 1);
	}

	IEnumerator fadeIn(Color c){
		float x =0;
		while(x < 1){
			x += Time.deltaTime*3;
			renderer.color = new Color(c.r, c.g, c.b, 1-x);
			yield return null;
		}
		renderer.color = new Color(c.r, c.g, c.b, 0);
		// Clearing isYellow means only the fadeFromBlack right after a yellow fade-out uses
		// yellow.
		isYellow = false;
	}

}
