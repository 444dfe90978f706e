/*
 * Fills a popup's header and body for the early-level tutorials, a smashy trial offer, a new
 * smashy, Dunky or pachinko, and handles its buttons. trySmashy switches to the offered smashy,
 * and close restores play before destroying the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindow : MonoBehaviour {

	static readonly string[] TUTORIALS = {
		"Press, drag and let go to draw a trampoline. Bounce your smashy into the bricks!",
		"Hit the middle of a trampoline for a big bounce. Break bricks between bounces to raise the multiplier!",
		"Every bounce charges your smashy. Three bounces unleash its power: it smashes through everything!"
	};

	public Text header;
	public Text body;
	int smashy;

	public void BuildTutorial() {
		// The current world's level index picks the text. Only indices 0 to 2 have text, shown as
		// LEVEL 1 to 3, and the tutorial is saved as seen.
		int l = GameManager.currentlevel[GameManager.currentworld];
		header.text = "LEVEL " + (l + 1);
		body.text = TUTORIALS[l];
		GameManager.tutorials[l] = true;
		GameManager.Save();
	}

	public void BuildTrySmashy(int s) {
		// Kept for trySmashy, so this must run first.
		smashy = s;
		header.text = "TRY " + GameManager.smashies[s].ToUpper() + "?";
		body.text = "Play as " + GameManager.smashies[s] + " until you win!";
	}

	public void BuildSmashy() {
		header.text = "NEW SMASHY!";
		body.text = GameManager.smashies[GameManager.currentSmashy] + " joins you! Bounce three times to unleash its power.";
	}

	public void dunky() {
		header.text = GameManager.smashies[GameManager.SmashyMonsterNames.SmashyFairy].ToUpper();
		body.text = "Dunky brings the team! Each new trampoline throws the team up, and a full charge makes them all dunk.";
	}

	public void pachinko() {
		header.text = "PACHINKO";
		body.text = "Drop a ball for 75 coins. Land it in the Smashy pocket to unlock a new smashy!";
	}

	public void trySmashy() {
		// The smashy in use is kept in previousSmashy, and the offered one becomes both
		// trialSmashy and current. spawnBall then replaces the ball so the switch shows at once.
		GameManager.previousSmashy = GameManager.currentSmashy;
		GameManager.trialSmashy = smashy;
		GameManager.currentSmashy = smashy;
		GameplayManager.instance.spawnBall();
		close();
	}

	/// <summary>
	/// Unlocks smashy choice. When no smashy menu is open, it also activates the level that
	/// bricksIn left inactive.
	/// </summary>
	public void close() {
		ChooseSmashy.locked = false;
		if (ChooseSmashy.instance == null) {
			GUIManager.smashymenu = false;
			if (LevelManager.instance != null)
				LevelManager.instance.active = true;
		}
		Destroy(gameObject);
	}
}
