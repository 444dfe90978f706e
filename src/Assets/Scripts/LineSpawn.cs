/*
 * Turns a mouse press and release into a trampoline that runs from the press point to the release
 * point. The first trampoline starts play. Each later one calls Activate on every ball not flagged
 * notASmashy.
 */
using UnityEngine;

public class LineSpawn : MonoBehaviour {

	public const float MIN_LENGTH = 0.5f;
	public static LineSpawn instance;
	public GameObject trampoline;
	[HideInInspector] public Trampoline currentTram;

	Vector2 down;
	bool pressing;

	void Awake() {
		instance = this;
	}

	void Update() {
		// A press is dropped while the level is inactive, the smashy menu is open or no
		// trampolines are left.
		if (!LevelManager.instance.active || GUIManager.smashymenu || GameplayManager.instance.trampolinesLeft <= 0) {
			pressing = false;
		} else if (Input.GetMouseButtonDown(0)) {
			down = point();
			pressing = true;
		} else if (pressing && Input.GetMouseButtonUp(0)) {
			pressing = false;
			spawn(down, point());
		}
	}

	Vector2 point() {
		Vector3 p = Input.mousePosition;
		// The depth is the camera's distance, so a camera facing +z maps the mouse onto the z = 0
		// plane.
		p.z = -Camera.main.transform.position.z;
		return Camera.main.ScreenToWorldPoint(p);
	}

	void spawn(Vector2 a, Vector2 b) {
		float length = Vector2.Distance(a, b);
		if (length < MIN_LENGTH)
			return;
		// From (-1,-4) to (1,-4): centre (0,-4), angle 0, x scale 2. A stroke under 0.5 units
		// spawns nothing.
		GameObject t = (GameObject)Instantiate(trampoline, (a + b) / 2, Quaternion.Euler(0, 0, Mathf.Atan2(b.y - a.y, b.x - a.x) * Mathf.Rad2Deg));
		t.transform.localScale = new Vector3(length, t.transform.localScale.y, t.transform.localScale.z);
		currentTram = t.GetComponent<Trampoline>();
		currentTram.linestart = a;
		currentTram.lineend = b;
		currentTram.timerKill();
		if (!LevelManager.instance.start) {
			GameplayManager.instance.beginPlay();
		} else {
			foreach (Ball ball in FindObjectsOfType<Ball>())
				if (!ball.notASmashy)
					ball.ability.Activate();
		}
	}
}
