/*
 * Hands back one clip from sounds at random, each index equally likely.
 */
using UnityEngine;

public class WinSound : MonoBehaviour {

	public AudioClip[] sounds;

	public AudioClip sound() {
		return sounds[Random.Range(0, sounds.Length)];
	}
}
