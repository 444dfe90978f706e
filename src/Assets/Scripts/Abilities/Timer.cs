/*
 * Shrinks a time bar while the level runs and greys out each of the three star markers that lie
 * right of lineend. Add lengthens the bar by speed/10 and relights markers back in range. CheckEnd
 * takes one star for each greyed marker.
 */
using UnityEngine;

public class Timer : MonoBehaviour {

	public Transform line;
	public Transform lineend;
	public float speed;
	private bool[] passed = new bool[3];
	public Transform[] children;
	
	// Update is called once per frame
	void Update () {
		if(!LevelManager.instance.end && LevelManager.instance.start) {
			// With speed 1 the bar loses 3 units a second, so one Add restores about a thirtieth
			// of a second.
			line.localScale = new Vector3(line.localScale.x-Time.deltaTime*3f*speed,5,1);
			for (int i = 0; i < 3; i++) {
				if (children[i].position.x > lineend.position.x) {
					children[i].GetComponent<SpriteRenderer>().color = new Color(0.4f,0.4f,0.4f);
					passed[i] = true;
				}
			}	
		}
	}	
	
	public void Add () {
		line.localScale = new Vector3(line.localScale.x+speed/10f,5,1);
		for (int i = 0; i < 3; i++) {
			if (children[i].position.x <= lineend.position.x) {
				children[i].GetComponent<SpriteRenderer>().color = new Color(1f,1f,0f);
				passed[i] = false;
			}
		}
	}
	
	public void CheckEnd () {
		for (int i = 0; i < 3; i++) {
			if (passed[i] == true) {
				LevelManager.instance.stars--;
			}
		}
	}
}
