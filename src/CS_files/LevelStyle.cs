/*
 * Hides every detailed object while the static simple flag is set, both on Awake and whenever
 * swapStyle is called again.
 */
using UnityEngine;

public class LevelStyle : MonoBehaviour {

	public static bool simple;
	public static LevelStyle instance;
	public Color[] colors;
	public GameObject[] detailed;

	void Awake() {
		instance = this;
		swapStyle();
	}

	public void swapStyle() {
		foreach (GameObject g in detailed) g.SetActive(!simple);
	}
}
