using UnityEngine;

public class DestroyAfter : MonoBehaviour {

	public float seconds;

	// Use this for initialization
	void Start () {
		// Counted from Start; 0 destroys the object after this frame.
		Destroy(gameObject, seconds);
	}
}
