/*
 * Plays tutorial hand animations until the first level has a star. step moves from 0 to 1 when the
 * level starts and to 2 once the ball falls after a brick was lost; next then increments it,
 * restores time scale and destroys the hand.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class TutorialHand : MonoBehaviour {
	
    Rigidbody2D ball;
    public int step = 0;
	private int bricks;
    void Awake () {
       
    }

	// Use this for initialization
	void Start () {
		step = 0;
		if (GameManager.stars[0, 0] > 0) {
			Destroy(gameObject);
		} else {
		string eventName = "Tutorial";
	        Dictionary<string, object> eventValues = new Dictionary<string, object> 
	            { { "Seconds", (int)Time.time} };
	
	        Analytics.CustomEvent(eventName, eventValues);
			}
		GameObject go = GameObject.FindGameObjectWithTag("circle");
		
	    

		if (go != null)  {
		ball = go.GetComponent<Rigidbody2D>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (ball != null) {
		if (LevelManager.instance.start && step == 0) {
			bricks = GameplayManager.instance.bricks;
			GetComponent<Animation>().Play("tutorial2");
		    step = 1;
		}
		// bricks holds the count taken at step 1, so this fires only after a brick was removed.
		if (ball.velocity.y < -4 && bricks > GameplayManager.instance.bricks && step == 1) {
		    
			GetComponent<Animation>().Play("tutorial");
		     step = 2;
			Invoke("next", 0.5f);
		}
	}
	else {
		if (step == 0) {
			GameObject go = GameObject.FindGameObjectWithTag("circle");
		
		    

		if (go != null)  {
		ball = go.GetComponent<Rigidbody2D>();
		}
		} else if (step != -1) {
			step = -1;
			Time.timeScale = 1;
		}
		
	}
	}
    void next () {
		    step++;
            Time.timeScale = 1;
			GetComponent<Animation>().Play("tutorial2");
		    Destroy(gameObject, 1f);
    }
}
