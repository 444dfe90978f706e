/*
 * Slows time to half and pulls the camera in when the object nears the first object tagged
 * "brick". Camera z is -2.5 times the distance, so 2 units gives -5.
 */
using UnityEngine;

public class LastBrickZoom : MonoBehaviour {

	Transform cam;
	Transform lastbrick;

	void Start () {
		cam = GameObject.Find("Camera").transform;
		lastbrick = GameObject.FindGameObjectWithTag("brick").transform;
	}
	
	void Update () {
		if(lastbrick != null && Vector3.Distance(lastbrick.position,transform.position) < 2){
			cam.position = new Vector3(cam.position.x,cam.position.y,-5*Vector3.Distance(lastbrick.position,transform.position)/2);
			Time.timeScale = 0.5f;
		}
	}
}
