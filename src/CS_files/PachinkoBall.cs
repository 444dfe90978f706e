/*
 * Reports to the PachinkoManager, by the slot object's name, only the first trigger this ball
 * enters.
 */
using UnityEngine;

public class PachinkoBall : MonoBehaviour {

	public PachinkoManager pm;
	public bool used;

	void OnTriggerEnter2D(Collider2D other) {
		if (!used) {
			used = true;
			pm.slot(other.gameObject.name);
		}
	}
}
