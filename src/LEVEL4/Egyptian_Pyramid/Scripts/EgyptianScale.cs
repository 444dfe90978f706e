/*
 * Moves two sides like a balance. When side1 has more children it rises by speed each frame while
 * side2 falls, and the reverse happens when side2 has more. Movement stops once side1 is more than
 * area.y/2 above or below this object, and equal counts leave both still.
 */
using UnityEngine;

public class EgyptianScale : MonoBehaviour {

	public GameObject side1;
	public GameObject side2;
	public GameObject top;

	public Vector2 area;
	public float speed;

	// Update is called once per frame
	void Update () {
		float dy1 = 0;
		float dy2 = 0;

		if(side1.transform.childCount > side2.transform.childCount){
			if(side1.transform.position.y - transform.position.y <= area.y/2){
				// The step is a fixed amount per frame, not scaled by time; the deltaTime test
				// only stops movement while time is frozen.
				dy1 = 0 + speed*(Time.deltaTime != 0 ? 1 : 0);
				dy2 = 0 - speed*(Time.deltaTime != 0 ? 1 : 0);
			}
		}

		else if(side1.transform.childCount < side2.transform.childCount){
			if(side1.transform.position.y - transform.position.y >= -area.y/2){
				dy1 = 0 - speed*(Time.deltaTime != 0 ? 1 : 0);
				dy2 = 0 + speed*(Time.deltaTime != 0 ? 1 : 0);
			}
		}

		side1.transform.position = new Vector3(side1.transform.position.x, side1.transform.position.y+dy1, side1.transform.position.z);
		side2.transform.position = new Vector3(side2.transform.position.x, side2.transform.position.y+dy2, side2.transform.position.z);

		// A height difference of 1 gives a 7 degree roll, positive when side2 is higher.
		top.transform.rotation = Quaternion.Euler(0,0, (side2.transform.position.y-side1.transform.position.y)*7);
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, area);
	}
}
