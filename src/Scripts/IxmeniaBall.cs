/*
 * Plays a random jumps clip as the jump sound and the gotcha clip on request through AudioManager,
 * skipping when jumps is empty or gotcha unset.
 */
using UnityEngine;

public class IxmeniaBall : Ball {

	public AudioClip[] jumps;
	public AudioClip gotcha;

	public override void jumpSound(){
		if(jumps.Length > 0){
			print(gameObject.name);
			AudioManager.instance.playSound(jumps[Random.Range(0,jumps.Length)]);
		}
	}

	public void playGotcha(){
		if(gotcha != null){
			AudioManager.instance.playSound(gotcha);
		}
	}
	
	
}
