/*
 * Reads the first level's star entry on Awake and takes no action either way.
 */
using UnityEngine;

public class TutorialHelper : MonoBehaviour {
	void Awake () {
		if (GameManager.stars[0,0] == 0) {
		}
	
	}
}
