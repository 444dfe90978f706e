/*
 * Holds only a static loaded flag and has no behaviour.
 */
using UnityEngine;

public class SmashyTouchEvent : MonoBehaviour {
	public static bool loaded;
}
