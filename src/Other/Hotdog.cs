using UnityEngine;

public class Hotdog : MonoBehaviour {

	Vector3 rot;

	// Use this for initialization
	void Start () {
		if(!GameManager.unlockedsmashies[12]){
			Destroy(this.gameObject);
		}
		rot = new Vector3(Random.value - 0.5f,Random.value - 0.5f,Random.value - 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(rot);
	}
}
