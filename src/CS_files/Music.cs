/*
 * Acts as a single persistent music source; volume changes apply only when GameManager.settings[2]
 * is true, and otherwise the music is muted.
 */
using UnityEngine;

public class Music : MonoBehaviour {

	public static Music instance;
	public AudioSource source;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		source = GetComponent<AudioSource>();
		DontDestroyOnLoad(gameObject);
	}

	public void setVolume(float v) {
		source.volume = GameManager.settings[2] ? v : 0f;
	}

	public void lowerVolume() {
		setVolume(0.2f);
	}

	public void raiseVolume() {
		setVolume(1f);
	}
}
