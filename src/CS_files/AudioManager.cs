/*
 * Acts as a single persistent sound player: duplicates destroy themselves, and each play method
 * sets a pitch, then plays a one-shot clip on the shared source. Nothing plays when settingenabled
 * is false.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager instance;
	public static bool settingenabled = true, comboenabled = true;
	public AudioClip[] sounds;
	public AudioSource source;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void playSound(int i) {
		playSound(sounds[i]);
	}

	public void playSound(AudioClip clip) {
		play(clip, Random.Range(0.9f, 1.1f));
	}

	public void playSoundNoPitch(int i) {
		play(sounds[i], 1f);
	}

	public void playSoundPitched(AudioClip clip) {
		play(clip, 1.5f);
	}

	public void playStars(int n) {
		// Each star raises the pitch by a quarter, so three stars play sound 3 at pitch 1.75.
		play(sounds[3], 1f + 0.25f * n);
	}

	void play(AudioClip clip, float pitch) {
		if (settingenabled) {
			source.pitch = pitch;
			source.PlayOneShot(clip);
		}
	}
}
