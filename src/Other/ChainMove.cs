/*
 * Moves the chain sideways at one unit per second, starting three seconds after Start. It pauses
 * three seconds at each end, then reverses.
 */
using UnityEngine;

public class ChainMove : MonoBehaviour {

	private int moveDirection;
	private float moveSpeed;
	private bool moving;
	private float waitTime;

	private float boundary;
	private float leftSide;
	private float rightSide;

	private bool active;

	void Start () {
		moveDirection = 1;
		moveSpeed = 1;
		waitTime = 3;
		moving = true;
		boundary = 3.76f;

		Invoke("Activate",3);
		active = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(moving & active){
			transform.position += new Vector3(moveDirection*moveSpeed*Time.deltaTime,0,0);
			// Each child counts as 0.72 units of width, so the edges are half the total width
			// either side of centre.
			leftSide = transform.position.x - (transform.childCount)*0.72f / 2f;
			rightSide = transform.position.x + (transform.childCount)*0.72f / 2f;

			// The right stop is x=0 and the left stop is -3.76. Moving is cleared so the wait is
			// scheduled only once.
			if((rightSide > 0 && moveDirection==1) || (leftSide < -boundary && moveDirection==-1)){
				moving = false;
				Invoke("Move", waitTime);
			}
		}
	}

	void Move(){
		moving = true;
		moveDirection *= -1;
	}

	void Activate(){	//Stop active flying off the world
		active = true;
	}
}
