/*
 * Drives the in-level heads-up display: coin and trampoline counters, pooled score popups, the
 * pause window, and the pop-up windows for tutorials and trial characters. Awake publishes one
 * instance through the static field, and other scripts call its public methods to update counters
 * or open windows. The static smashymenu flag is shared state: once set, it blocks changeSmashy
 * and menu and marks that a window is up. checkTutorialWindow only decides; it sets
 * hasTrialSmashy, which showTrySmashyWindow later reads, and the show methods open their windows
 * after an Invoke delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class GUIManager : MonoBehaviour {

	/// <summary>
	/// Denominators of the one-in-N rolls in checkTutorialWindow: 1 in 50 with no earlier tries, 1
	/// in 15 after a loss.
	/// </summary>
	private const int CHANCE_OF_TRIAL = 50;
	private const int LOSS_CHANCE_OF_TRIAL = 15;

	public static GUIManager instance;
	[HideInInspector]
	public static bool smashymenu = false;
    public GameObject pausewindow;
    public GameObject pauseRESTART;
    public GameObject pauseMENU;
	public static int newSmashy = 0;
	public GameObject tutorialWindow;
	public GameObject trySmashyWindow;
	public GameObject points;
	public Text coin;
	public Text trampolines;
	public Text level;
	public Text tutorial1;
	public Text tutorial2;
	public Toggle pause;
	public GameObject chooseSmashy;
	public GameObject chooseSmashyButton;
	public GameObject menuButton;

	[HideInInspector]
	public Animator tramanim;
	[HideInInspector]
	public bool flashing;

	public ParticleSystem loveParticle;

	public Color def;
	public Color pink;

	public AudioClip notifySFX;

	public Animation coinAnim;

	/// <summary>
	/// Popups in spawn order; spawnPoints reuses the front one once its first child is inactive,
	/// and killPointQueue destroys them all.
	/// </summary>
	public Queue<GameObject> pointQueue;

	/// <summary>
	/// Time scale saved on pause, so unpausing restores it rather than forcing 1.
	/// </summary>
	private float timeScale = 1f;

    void Awake()
    {
        instance = this;
			pointQueue = new Queue<GameObject> ();
			// Static fields outlive scene loads, so the flag is cleared for each new level.
			smashymenu = false;
    }

	// Use this for initialization
	void Start () {
		if (Fade.instance != null)
			Fade.instance.fadeFromYellow ();
		coin.text = "" + GameManager.coins;
		trampolines.text = "" + LevelManager.instance.trampolines;
		tramanim = trampolines.gameObject.GetComponent<Animator> ();
		if (level != null)
			level.text = "" + LevelManager.instance.world + "-" + LevelManager.instance.level;

		// In relay mode the pause window offers the menu button in place of restart.
		if (LevelManager.RELAY_MODE) {
			pauseRESTART.SetActive (false);
			pauseMENU.SetActive (true);
		}

		if (GUIManager.newSmashy > 0) {
			chooseSmashyButton.GetComponent<Animator> ().SetTrigger ("flash");
			AudioManager.instance.playSound (notifySFX);
		}

	}
	
	// Update is called once per frame
	void Update () {

			// Escape pauses a running level and leaves to the menu before the level starts. It
			// does nothing after the end or while inactive, which includes while paused, because
			// pausing clears active.
			if (Input.GetKeyDown (KeyCode.Escape))
			if (LevelManager.instance.active) {
				if (LevelManager.instance.start && !LevelManager.instance.end)
					pauseButton (true);
				else if (!LevelManager.instance.start) {
					menu ();
				}
			}
	}

	/// <summary>
	/// Sets flags only. It first flags world 0 levels 0 to 2 whose tutorial is unseen. Otherwise,
	/// with no trial running and the player past world 0 level 5, some characters locked and level
	/// at most 30, it rolls: Range(0, 50) yields 0 to 49, so exactly one value in 50 hits.
	/// </summary>
	public void checkTutorialWindow() {
		if (GameManager.currentworld == 0 && GameManager.currentlevel[GameManager.currentworld] < 3 && !GameManager.tutorials[GameManager.currentlevel[GameManager.currentworld]] && !GUIManager.smashymenu) {
			GUIManager.smashymenu = true;
		}else if (GameManager.trialSmashy == 0) {
			if (GameManager.currentlevel[GameManager.currentworld] > 5 || GameManager.currentworld > 0) {
				if (!GameManager.areAllSmashiesUnlocked()&& LevelManager.instance.level <= 30) {
					UnityEngine.Random.seed = (int) Time.time;
					if ((EndLevelUI.tries == 0 && UnityEngine.Random.Range (0, CHANCE_OF_TRIAL) == 0) || (EndLevelUI.tries > 0 && UnityEngine.Random.Range(0, LOSS_CHANCE_OF_TRIAL) == 0) ) {
						GUIManager.smashymenu = true;
						hasTrialSmashy = true;
					}
				}
			}
		}
	}

	private bool hasTrialSmashy = false;
	public Image hitBottomNotifier;

	/// <summary>
	/// Returns true when a trial was rolled; the window opens 1.5 s later, and Invoke delays follow
	/// the time scale.
	/// </summary>
	public bool showTrySmashyWindow() {
		if (hasTrialSmashy) {
			GUIManager.smashymenu = true;
			Invoke ("showTrySmashyWindow2", 1.5f);
			return true;
		}

		return false;
	}

	public bool showTutorialWindow() {
		if (GameManager.currentworld == 0 && GameManager.currentlevel[GameManager.currentworld] < 3 && !GameManager.tutorials[GameManager.currentlevel[GameManager.currentworld]]) {
			GUIManager.smashymenu = true;
			Invoke ("showTutorialWindow2", 1.5f);
			return true;
		}
		return false;
	}

	void showTutorialWindow2() {
		AudioManager.instance.playSound (notifySFX);
		GameObject _tutorial = GameObject.Instantiate (tutorialWindow);
		TutorialWindow tutWin = _tutorial.GetComponent<TutorialWindow> ();
		tutWin.BuildTutorial ();
	}

	void showTrySmashyWindow2() {
		print ("WHYYY");
		AudioManager.instance.playSound (notifySFX);
		GameObject _tutorial = GameObject.Instantiate (trySmashyWindow);
		TutorialWindow tutWin = _tutorial.GetComponent<TutorialWindow> ();
		int rand = pickRandomTrialSmashy ();
		tutWin.BuildTrySmashy (rand);
	}

	/// <summary>
	/// Candidates are indices from 1 up that are locked, not the current character and not one of
	/// three excluded names. The loop body runs at most once and picks one candidate uniformly; for
	/// candidates [2, 5, 7] and randNum 1, the result is 5. With no candidates it returns 0.
	/// </summary>
	int pickRandomTrialSmashy() {
		List<int> validSmashies = new List<int> ();

		int randNum = 1;
		int smashyType = 0;

		for (int i = 1; i < GameManager.smashies.Length; i++) {
			if(!GameManager.unlockedsmashies[i] && i!=GameManager.currentSmashy && !GameManager.smashies[i].Equals("Steve") && !GameManager.smashies[i].Equals("Greedy") && !GameManager.smashies[i].Equals("Ixmenia"))
				validSmashies.Add (i);
		}

		for (bool y = false; validSmashies.Count > 0 && !y; y = true) {
			randNum = UnityEngine.Random.Range (0, validSmashies.Count);
			smashyType = validSmashies.ToArray () [randNum];		
		}

		return smashyType;
	}

	public void showTutorialDunky() {
		GUIManager.smashymenu = true;
		AudioManager.instance.playSound (notifySFX);
		GameObject _tutorial = GameObject.Instantiate (tutorialWindow);
		TutorialWindow tutWin = _tutorial.GetComponent<TutorialWindow> ();
		tutWin.dunky ();
	}

	public void showTutorialSmashy() {
		GUIManager.smashymenu = true;
		Invoke ("showTutorialSmashy2", 0.3f);
	}

	void showTutorialSmashy2() {
		AudioManager.instance.playSound (notifySFX);
		GameObject _tutorial = GameObject.Instantiate (tutorialWindow);
		TutorialWindow tutWin = _tutorial.GetComponent<TutorialWindow> ();
		tutWin.BuildSmashy ();
	}

	/// <summary>
	/// Popups sit one unit nearer the camera on z. Both reused and new popups go to the back of the
	/// queue.
	/// </summary>
	public void spawnPoints(Vector3 pos, int score) {
		GameObject popup;
		// Only the oldest popup is checked; if it is still showing, a new one is instantiated even
		// when later ones have finished.
		if (pointQueue.Count > 0 && !pointQueue.Peek().transform.GetChild(0).gameObject.activeSelf) {
			popup = pointQueue.Dequeue ();
			popup.transform.position = pos + new Vector3 (0, 0, -1);
			popup.GetComponent<Animation> ().Play ();
		} else {
			popup = GameObject.Instantiate (points, pos + new Vector3 (0, 0, -1), Quaternion.identity) as GameObject;
			popup.transform.SetParent (transform);
		}

		Text text = popup.transform.GetChild (0).GetComponent<Text> ();
		if (score == 300) {
			text.color = GameplayManager.instance.multiplierColor;
		} else {
			text.color = Color.white;
		}
		text.text = ""+ score;
		// Integer division: a score of 100 gives size 22 and 300 gives 39; exactly 300 also takes
		// the multiplier colour.
		text.fontSize = 14+score/12;
		pointQueue.Enqueue (popup);
			
	}

	public void killPointQueue() {
		while (pointQueue.Count > 0) {
			Destroy (pointQueue.Dequeue ());
		}

	}

	/// <summary>
	/// Both cases pulse the counter, and a bad update also flashes the red overlay; the counter
	/// text changes 0.3 s later.
	/// </summary>
	public void updateTrampolines(bool bad) {
		if (bad) {
			if (tramanim != null)
				tramanim.SetTrigger ("pulse");
			StartCoroutine (flash ());
		} else {
			if (tramanim != null)
				tramanim.SetTrigger ("pulse");
		}
		Invoke ("updateTrampolinesInvoke", 0.3f);
	}

	/// <summary>
	/// t climbs from 0 to 1 in half a second, and alpha is 0.5·sin(πt), peaking at 0.5 near 0.25 s
	/// and fading back. The coroutine uses scaled time, so a pause freezes it.
	/// </summary>
	IEnumerator flash() {
		float t = 0f;
		while(t < 1f) {
			t += Time.deltaTime * 2;
			hitBottomNotifier.color = new Color (1f, 0,0, 0.5f*Mathf.Sin (t*Mathf.PI));
			yield return null;
		}
	}

	private void updateTrampolinesInvoke() {
		trampolines.text = "" + GameplayManager.instance.trampolinesLeft;
		// The red tint at one trampoline left is never reset in this class.
		if (GameplayManager.instance.trampolinesLeft == 1)
			trampolines.color = new Color (1f, 0.1f, 0.1f, 0.6f);
	}

	/// <summary>
	/// Opens the chooser only once, destroys objects tagged "circle" that lack a CactusBrick, then
	/// slides the buttons out.
	/// </summary>
	public void changeSmashy() {
		if (!GUIManager.smashymenu) {
			chooseSmashyButton.GetComponent<Animator> ().SetTrigger ("stop");
			Instantiate (chooseSmashy);
			GUIManager.smashymenu = true;
			GameObject[] balls = GameObject.FindGameObjectsWithTag ("circle");
			for (int i = 0; i < balls.Length; i++) {
				if (balls [i].GetComponent<CactusBrick> () == null) {
					Destroy (balls [i]);
				}
			}
			fadeOut ();
		}
	}

	public void fadeOut() {
		StartCoroutine (fadeout (menuButton));
		StartCoroutine (fadeout (chooseSmashyButton));
	}

	public void fadeOutAndDie() {
		StartCoroutine (fadeoutanddie (menuButton));
		StartCoroutine (fadeoutanddie (chooseSmashyButton));
	}

	public void fadeIn() {
		StartCoroutine (fadein(menuButton));
		StartCoroutine (fadein (chooseSmashyButton));
	}

	public void addCoin() {
		GameManager.addCoin();
		coin.text = "" + GameManager.coins;
		coinAnim.Play ();
	}

	public void addCoin(int coins) {
		// Amounts over 10 go through addCoins and smaller ones through addCoin(int).
		if (coins > 10) {
			GameManager.addCoins (coins);
		} else {
			GameManager.addCoin (coins);
		}
		coin.text = "" + GameManager.coins;
		coinAnim.Play ();
	}

	public void subtractCoin(int coins) {
		GameManager.subtractCoin(coins);
		coin.text = "" + GameManager.coins;
		coinAnim.Play ();
	}

	public void pauseButton(bool paused) {
		// Ignored before the start, after the end, or while SmashyTouchEvent.loaded is set.
		// Pausing needs active to be true, so a second pause request cannot overwrite the saved
		// scale with 0.
		if (LevelManager.instance.start && !LevelManager.instance.end && !SmashyTouchEvent.loaded) {
			if (paused) {
				if (LevelManager.instance.active) {
					timeScale = Time.timeScale;
					Time.timeScale = 0f;
					AudioManager.instance.playSound (2);
					LevelManager.instance.active = false;
					pausewindow.SetActive (true);
					Shake.instance.StopAllCoroutines ();
				}
			}  else {
				AudioManager.instance.playSound (2);
				pausewindow.SetActive (false);
				pause.isOn = false;
				if(!LevelManager.instance.end)
					LevelManager.instance.active = true;
				Time.timeScale = timeScale;
			}
		}

	}

	public void notifyTrampoline() {
		StartCoroutine (notifyTrampoline2 ());
	}

	/// <summary>
	/// Waits 0.4 s of scaled time, then raises the counter's canvas to sorting order 500 so it
	/// draws above lower-ordered canvases.
	/// </summary>
	IEnumerator notifyTrampoline2() {
		yield return new WaitForSeconds(0.4f);
		tramanim.SetTrigger ("notice");
		tramanim.GetComponent<Canvas> ().sortingOrder = 500;
	}

    /// <summary>
    /// Unlike unpausing, this forces the time scale to 1 and ends the attempt through forceLose.
    /// </summary>
    public void restart(){
        pausewindow.SetActive(false);
        pause.isOn = false;
		if(!LevelManager.instance.end)
			LevelManager.instance.active = true;
        Time.timeScale = 1f;
		AudioManager.instance.playSound (19);
		LevelManager.instance.forceLose ();
    }

    public void menu() {
		// The time scale resets even when smashymenu blocks leaving.
		Time.timeScale = 1;
		if (!GUIManager.smashymenu) {
			AudioManager.instance.playSound (19);
			LevelManager.RELAY_MODE = false;
			// Relay state is cleared with a fresh all-false array sized to the character count,
			// and progress is saved before the scene loads.
			LevelManager.RELAY_DEAD = new bool[GameManager.smashies.Length];
			GameManager.Save ();
			Application.LoadLevel ("menu");
    }
    }

	/// <summary>
	/// Slides the button outward, on the side given by the sign of x, at 10 units/s until |x|
	/// reaches 4.5. Mathf.Sign(0) returns 1, so a button at 0 moves right.
	/// </summary>
	IEnumerator fadeout(GameObject button) {
		RectTransform rect = button.GetComponent<RectTransform>();
		float sign = Mathf.Sign (rect.anchoredPosition.x);

		while(Mathf.Abs (rect.anchoredPosition.x) < 4.5f) {
			rect.anchoredPosition += new Vector2(Time.deltaTime*sign*10f, 0);
			yield return null;
		}
	}

	IEnumerator fadeoutanddie(GameObject button) {
		RectTransform rect = button.GetComponent<RectTransform>();
		float sign = Mathf.Sign (rect.anchoredPosition.x);

		while(Mathf.Abs (rect.anchoredPosition.x) < 4.5f) {
			rect.anchoredPosition += new Vector2(Time.deltaTime*sign*10f, 0);
			yield return null;
		}
		Destroy (button);
	}

	/// <summary>
	/// Snaps the button to 4.5 on its side, then slides it inward at 8 units/s until |x| is at most
	/// 2.3. The loop stops early if the button is destroyed.
	/// </summary>
	IEnumerator fadein(GameObject button) {
		RectTransform rect = button.GetComponent<RectTransform>();
		float sign = Mathf.Sign (rect.anchoredPosition.x);

		rect.anchoredPosition = new Vector2(4.5f*sign, rect.anchoredPosition.y);
		while(rect != null && Mathf.Abs (rect.anchoredPosition.x) > 2.3f) {
			rect.anchoredPosition += new Vector2(Time.deltaTime*sign*-8f, 0);
			yield return null;
		}
	}

	/// <summary>
	/// The scene change runs 0.5 s later through toWorld2.
	/// </summary>
	public void toWorld() {
		Invoke ("toWorld2", 0.5f);
	}

	public void toWorld2() {
		Application.LoadLevel ("worlds");
    }
}
