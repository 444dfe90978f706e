/*
 * When GameManager.fucked is set, turns the Light off and removes this script.
 */
using UnityEngine;

public class Fucked : MonoBehaviour {
	void Start () {
		if(GameManager.fucked){
			GetComponent<Light>().enabled=false;
			GetComponent<Light>().intensity=0;
			Destroy(this);
		}
	}
}
