/*
 * Holds one level's run state and ends the level. Awake reads the world and level from the scene
 * name when world is 0. win stops play, lets each Timer check its end and shows the end screen a
 * second later. forceLose counts a try and reloads the scene a second later. nextLevel loads the
 * next level.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

	public static LevelManager instance;
	public static bool RELAY_MODE;
	public static bool[] RELAY_DEAD = new bool[GameManager.smashies.Length];

	public int world, level;
	public int trampolines = 5;
	public int twoStars = 1, threeStars = 3;
	public float brickMultiplier = 1;
	public GameObject endLevelUI;

	[HideInInspector] public int stars = 3, balls;
	[HideInInspector] public bool active, start, end;

	void Awake() {
		instance = this;
		if (world == 0) {
			string[] s = Application.loadedLevelName.Split('_');
			// A scene named Level_1_4 splits into Level, 1 and 4, giving world 1, level 4.
			world = int.Parse(s[1]);
			level = int.Parse(s[2]);
		}
		GameManager.currentworld = world - 1;
		GameManager.currentlevel[world - 1] = level - 1;
	}

	public void win() {
		end = true;
		active = false;
		foreach (Timer t in FindObjectsOfType<Timer>())
			t.CheckEnd();
		GUIManager.instance.fadeOutAndDie();
		AudioManager.instance.playSound(17);
		Invoke("showEnd", 1f);
	}

	void showEnd() {
		Instantiate(endLevelUI);
	}

	public void forceLose() {
		// A loss that comes after the level has ended is ignored, so a try is counted only once.
		if (end)
			return;
		end = true;
		active = false;
		EndLevelUI.tries++;
		if (RELAY_MODE)
			RELAY_DEAD[GameManager.currentSmashy] = true;
		AudioManager.instance.playSound(16);
		Invoke("reload", 1f);
	}

	void reload() {
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void nextLevel() {
		if (EndLevelUI.dip())
			return;
		AudioManager.instance.playSound(19);
		// Past level 30 the worlds scene loads instead.
		Application.LoadLevel(level >= 30 ? "worlds" : "Level_" + world + "_" + (level + 1));
	}
}
