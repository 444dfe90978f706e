using UnityEngine;

public class FlameSortLayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
}
