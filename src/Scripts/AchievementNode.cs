/*
 * Fills an achievement row with its title, its description and its progress as stored count over
 * requirement, or COMPLETE.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementNode : MonoBehaviour {

	public Text title, description, progress;

	public void Spawn(int index) {
		Spawn(Achievements.achievements[index]);
	}

	public void Spawn(Cheevo c) {
		title.text = c.name;
		description.text = c.description;
		progress.text = GameManager.achievements[c.index] + "/" + c.requirement;
	}

	public void SpawnComplete(int index) {
		Spawn(index);
		progress.text = "COMPLETE";
	}
}
