/*
 * Tracks whether a ball has passed through the gate by where it leaves the trigger: exiting above
 * marks it inside, and exiting below while inside marks it outside.
 */
using UnityEngine;

public class GateMiddle : MonoBehaviour {

	bool smashyInside = false;

	public bool SmashyInside()
	{
		return smashyInside;
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.GetComponent<Ball> ()) {
			if (!smashyInside && other.transform.position.y > transform.position.y) {
				smashyInside = true;
				Debug.Log("Smashy now inside");
			} else if (smashyInside && other.transform.position.y < transform.position.y) {
				smashyInside = false;
				Debug.Log("Smashy now outside");
			}
		}
	}
}
