/*
 * Provides cutscene actions: silencing the shared Music source at start and restoring it later,
 * camera placement, scene loads, screen shakes, toggling the LavaDie particle emission, and a
 * typewriter text effect. The typewriter's per-letter delay shrinks after every line.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class CutsceneFunctions : MonoBehaviour {

	public Text t;
	public Animator flamey;
	private float speed = 0.17f;

	public AudioClip[] textFX;
	public AudioSource source;
	public AudioClip shutFX;

	void Start(){
		// Music.instance may be missing here, but turnOnLights and stopMusic use it without this
		// check.
		if(Music.instance != null){
			Music.instance.source.volume = 0;
			Music.instance.source.Stop();
		}
	}

	void moveCamera(){
		Camera.main.transform.localPosition = new Vector3(-0.37f, 7.11f, -3.58f);
		Camera.main.transform.localRotation = Quaternion.Euler(30, 498.3f, 0);
	}

	void turnOnLights(){
		RenderSettings.ambientLight = Color.white;
		Music.instance.source.volume = 1;
		Music.instance.source.Play();
		Shake.instance.shake(1,1);
	}

	void title(){
		Application.LoadLevel("title");
	}

	void boss(){
		Application.LoadLevel("level_3_31");
	}

	void stopMusic(){
		Music.instance.source.Stop();
		source.PlayOneShot(shutFX);
	}

	void type(string s){
		StartCoroutine(typer (s));
		Shake.instance.shake(1.0f, 1.0f);
	}

	void red(){
		t.color = Color.red;
	}

	void shake(int s){
		Shake.instance.shake(s,0.7f);
		// erupt turns on LavaDie emission 1.2 seconds after the shake and stoperupt turns it off;
		// GameObject.Find only locates an active object with that name.
		Invoke ("erupt", 1.2f);
	}

	void erupt(){
		GameObject.Find("LavaDie").GetComponent<ParticleSystem>().enableEmission = true;
	}

	void stoperupt(){
		GameObject.Find("LavaDie").GetComponent<ParticleSystem>().enableEmission = false;
	}

	void setSpeed(float f){
		speed = f;
	}

	void setFlameySpeed(float x){
		flamey.speed = x;
	}
	
	IEnumerator typer(string s){
		for(int i=0; i<s.Length; ++i){
			// Each step shows one more character. Every non-space character plays a random textFX
			// clip, so textFX must not be empty.
			t.text = s.Substring(0, i+1);
			if(!t.text.Substring(i,1).Equals(" ")){
				source.PlayOneShot(textFX[Random.Range(0,textFX.Length)]);
			}
			yield return new WaitForSeconds(speed);
		}
		// After each line the delay halves, and it resets to 0.12 once it is 0.026 or less: from
		// 0.17 it becomes 0.085, then 0.0425, then 0.02125, which resets to 0.12.
		speed/=2;
		if(speed<= 0.026f){
			speed=0.12f;
		}
	}
}
