/*
 * Raises Boss.brickAmount when the brick starts and lowers it when the brick is destroyed.
 */
using UnityEngine;

public class BossBrick : MonoBehaviour {
	void Start () {
		Boss.brickAmount++;
	}

	void OnDestroy(){
		Boss.brickAmount--;
	}
}
