// Stand-in for Unity (UnityEngine): sound kept as data; an AudioSource remembers what it was asked to play.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, isPlaying;
		[NonSerialized] public List<AudioClip> played = new();
		public void Play() { isPlaying = true; played.Add(clip); }
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => played.Add(clip);
	}
}
