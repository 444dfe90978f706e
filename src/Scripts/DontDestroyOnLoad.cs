using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Runs in Start, so the object persists only for loads after its first frame.
		DontDestroyOnLoad(this.gameObject);
	}
}
