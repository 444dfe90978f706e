/*
 * Opens a gate once enough switches report presses and closes it again when they release.
 * SwitchPressed counts presses and hides the Cylinder barrier when the count reaches switchMin.
 * SwitchDone decrements the count and restarts WaitToLock. With keepOpenIfSmashyInside set,
 * WaitToLock waits until the GateMiddle child reports nothing inside, then restores the barrier
 * and its collider.
 */
using UnityEngine;
using System.Collections;

public class SmashyGate : MonoBehaviour, ISwitch {
	
	public bool keepOpenIfSmashyInside = false;
	public int switchMin = 1;
	private bool passedThrough = false;
	private bool smashyInside = false;
	private GameObject cylinder;
	private BoxCollider2D boxCollider;
	private bool gateUnlocked = false;
	private GateMiddle gateMiddle;
	private int switchCount;
	
	// Use this for initialization
	void Start () {

		cylinder = transform.Find("Cylinder").gameObject;
		boxCollider = cylinder.GetComponent<BoxCollider2D>();
		gateMiddle = GetComponentInChildren<GateMiddle>();
		
		if (!cylinder || !gateMiddle) {
			Debug.LogError("Smashy Gate had a problem grabbing something");
		}
		
	}
	
	public void SwitchDone() {
		switchCount--;
		// Stopping by name first keeps only one WaitToLock loop running; without
		// keepOpenIfSmashyInside the loop clears the flag at once and locks a frame later.
		StopCoroutine("WaitToLock");
		StartCoroutine("WaitToLock");
	}
	
	public void SwitchPressed() {
		switchCount++;
		if (switchCount >= switchMin) {
			Debug.Log ("Gate Unlocked!");
			cylinder.gameObject.SetActive(false);
			gateUnlocked = true;
		}
	}
	public void SwitchWarning() {
		boxCollider.enabled = false;
		cylinder.gameObject.SetActive(!cylinder.gameObject.activeSelf); 
	}
	
	private IEnumerator WaitToLock() {
		while(gateUnlocked) {
			if (!SmashyInside()) {
				gateUnlocked = false;
			}
			yield return null;
		}
		LockGate();
	}
	
	private bool SmashyInside () {
		if (!keepOpenIfSmashyInside) {
			return false;
		}
		return gateMiddle.SmashyInside();
	}
	
	private void LockGate() {
		Debug.Log ("Gate Locked!");
		cylinder.gameObject.SetActive(true);
		boxCollider.enabled = true;
	}
}
