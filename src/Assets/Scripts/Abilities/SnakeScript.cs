/*
 * Moves a grid snake built from this object's children, with the first child as the head, one cell
 * every delay seconds after a two-second start. On each move, every tail segment is scheduled to
 * take its predecessor's current position and the head steps xSnapSize or ySnapSize in its
 * direction. A new random direction is drawn every stepsTillChangeDirection+1 moves. Head steps
 * must stay inside the area box centred on this object and must not land on any segment's cell.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SnakeScript : MonoBehaviour {
	
	public Vector2 area;
	public float xSnapSize;
	public float ySnapSize;
	public float delay;
	public int stepsTillChangeDirection;
	
	private enum Direction {up,down,left,right,stay};
	Direction direction = Direction.right;


	int currentSteps;
	List<GameObject> snakeSegments; 
	
	// Use this for initialization
	void Start () {
		snakeSegments = new List<GameObject>();
		InvokeRepeating("move",2f,delay);


	}

	void updateSegments(){
		snakeSegments.Clear();
		foreach(Transform child in transform){
			snakeSegments.Add (child.gameObject);
		}
	}

	void move(){
		// Moves are skipped while time is paused, since deltaTime is then zero.
		if(Time.deltaTime != 0){
		updateSegments();
		if(snakeSegments.Count == 0){
			CancelInvoke();
			return;
		}
		//move the tail
		for(int i = snakeSegments.Count-1; i>0; i--){
			// The destination is read now, before the head moves, so each segment lands on its
			// predecessor's old cell; the coroutine applies it after a yield.
			StartCoroutine(moveSegment(snakeSegments[i],snakeSegments[i-1].transform.position));
		}
		if(currentSteps == 0){
			currentSteps = stepsTillChangeDirection;
			// Integer Random.Range excludes 4, so only up, down, left or right is chosen, never
			// stay.
			direction = (Direction)Random.Range(0,4);
		}
		else{
			currentSteps--;
		}
		moveHeadSegment();
		}

	}

    void moveHeadSegment(){
		if(direction == Direction.up){
			if(checkChosenDirection(new Vector2(snakeSegments[0].transform.position.x,snakeSegments[0].transform.position.y+ySnapSize))){
				snakeSegments[0].transform.position = new Vector2(snakeSegments[0].transform.position.x,snakeSegments[0].transform.position.y+ySnapSize);
				return;
			}
		}
		if(direction == Direction.down){
			if(checkChosenDirection(new Vector2(snakeSegments[0].transform.position.x,snakeSegments[0].transform.position.y-ySnapSize))){
				snakeSegments[0].transform.position = new Vector2(snakeSegments[0].transform.position.x,snakeSegments[0].transform.position.y-ySnapSize);
				return;
			}
		}
		if(direction == Direction.right){
			if(checkChosenDirection(new Vector2(snakeSegments[0].transform.position.x+xSnapSize,snakeSegments[0].transform.position.y))){
				snakeSegments[0].transform.position = new Vector2(snakeSegments[0].transform.position.x+xSnapSize,snakeSegments[0].transform.position.y);
				return;
			}
		}
		if(direction == Direction.left){
			if(checkChosenDirection(new Vector2(snakeSegments[0].transform.position.x-xSnapSize,snakeSegments[0].transform.position.y))){
				snakeSegments[0].transform.position = new Vector2(snakeSegments[0].transform.position.x-xSnapSize,snakeSegments[0].transform.position.y);
				return;
			}
		}
		Vector2 head = snakeSegments[0].transform.position;
		// If all four neighbouring cells are blocked, the head stays put for this move.
		if(!checkChosenDirection(head + new Vector2(0,ySnapSize)) && !checkChosenDirection(head - new Vector2(0,ySnapSize)) && !checkChosenDirection(head + new Vector2(xSnapSize,0)) && !checkChosenDirection(head - new Vector2(xSnapSize,0))){
			return;
		}
		direction = (Direction)Random.Range(0,4);
		// Retries with a random direction; at least one direction is free here, so repeated draws
		// eventually reach it.
		moveHeadSegment();
	}

	bool checkChosenDirection(Vector3 position){
		if(Mathf.Abs(transform.position.x-position.x) > area.x/2){
			return false;
		}
		if(Mathf.Abs(transform.position.y-position.y) > area.y/2){
			return false;
		}
		foreach(GameObject segment in snakeSegments){
			if(position == segment.transform.position){
				return false;
			}
		}
		return true;
	}

	IEnumerator moveSegment(GameObject segment,Vector3 destination){
		yield return new WaitForSeconds(0);
		if(segment == null){
			yield break;
		}
		segment.transform.position = destination;
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position,area);
	}
}
