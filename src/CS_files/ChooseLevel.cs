/*
 * Holds only a static int, StarsForBonus, and has no behaviour.
 */
using UnityEngine;

public class ChooseLevel : MonoBehaviour {

	public static int StarsForBonus;
}
