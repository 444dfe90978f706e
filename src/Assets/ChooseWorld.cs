/*
 * Drives a sideways world-selection screen where the planets are children of a slider moved by a
 * Rigidbody2D. Touch drags push the slider, and when no finger moves it is nudged back toward the
 * position of GameManager.currentworld. Start works out which worlds are unlocked from the star
 * total and the previous world's last score, greys out locked planets, and may schedule an unlock
 * animation when the static unlock index is set. Each frame the planet closest to the centre
 * becomes the center object, which sets currentworld, the points total, the header and which
 * buttons show. The static flag able blocks input during the tutorial window and the unlock fade.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChooseWorld : MonoBehaviour {

	public Transform slider;
	public Rigidbody2D sliderrigid;
	
	float prevpoint;
	public Text text;
	public Text header;
	/// <summary>
	/// Set to false by activate when the tutorial opens and by WhitenPlanet while it runs, and set
	/// back to true when WhitenPlanet finishes.
	/// </summary>
	public static bool able = true;
	
	public Material greyout;
	
	public GameObject button;
	public GameObject relaybutton;
	
	GameObject centerObject;
	/// <summary>
	/// World n rests at slider x = -n * distanceBetween, so world 2 with a spacing of 10 sits at
	/// -20.
	/// </summary>
	public int distanceBetween;
	
	
	public AudioClip menuScrollSFX;
	public AudioClip buttonFX;
	
	
	public SpriteRenderer title;
	
	public Text points;
	
	public AudioClip[] music;
	
	public GameObject tutorialWindow;
	public AudioClip unlockworldFX;
	
	/// <summary>
	/// Index of a world to animate as newly unlocked; 0 means none, since Start only schedules
	/// UnlockWorld when it is above zero and WhitenPlanet resets it to 0.
	/// </summary>
	public static int unlock;
	
	public GameObject bgparticle;
	
	public GameObject audioManager;

    void Awake()
    {
        // Runs before Start so that unlockedworlds, highscores and currentworld are loaded before
        // they are read.
        GameManager.Load();
    }

    void Start () {

        // Creates an AudioManager only when none exists, and names it so later Find calls detect
        // it.
        if(GameObject.Find("AudioManager") == null)
        {
            GameObject audManObj = Instantiate(audioManager);
            audManObj.name = "AudioManager";
        }

        if (GameObject.Find("Title") != null)
        {
            title.enabled = false;
            Invoke("activate", 1f);
        }
        // World 0 is always open. World i needs at least UNLOCKSTARS[i] stars plus a nonzero score
        // in slot 29, the last of 30 levels, of world i-1.
        GameManager.unlockedworlds[0] = true;
        int s = GameManager.totalStars();
        for (int i = 1; i < GameManager.UNLOCKSTARS.Length; i++)
        {
            
            if(GameManager.UNLOCKSTARS[i] <= s && GameManager.highscores[i - 1, 29] > 0)
               GameManager.unlockedworlds[i] = true;
            else
                GameManager.unlockedworlds[i] = false;
               
        }
        
        
		// Jumps the slider so the current world is already centred, without scrolling to it.
		slider.transform.position = new Vector3(-GameManager.currentworld*distanceBetween, 0, 0);
        
		
		changeCenterObject(slider.GetChild(GameManager.currentworld).gameObject, GameManager.currentworld);
		
		int j = 0;
		
		// j counts only Planet-tagged children, so it matches the world index. The world being
		// unlocked is greyed too, so WhitenPlanet can fade it from grey to white.
		foreach(Transform planet in slider)
		{
			if(planet.CompareTag("Planet")) {
				if(!GameManager.unlockedworlds[j] || (unlock > 0 && unlock == j)) {
					MeshRenderer[] meshes = planet.GetComponentsInChildren<MeshRenderer>();
					for(int k = 0; k < meshes.Length; k++) {
						// The renderer takes a whole new array, so one is built with greyout in
						// every slot.
						Material[] mats = new Material[meshes[k].sharedMaterials.Length];
						for(int i = 0; i < meshes[k].sharedMaterials.Length; i++) {
							mats[i] = greyout;
						}
						meshes[k].materials = mats;
					}
					planet.FindChild("locked").gameObject.SetActive(true);
				}
				j++;
			}
			
			
		}
		
		
		for(int i = 0; i < GameManager.WORLDS; i++)
		{
			GameManager.currentlevel[i] = 0;
		}

        // The unlock animation starts one second after Start.
        if(unlock > 0)
            Invoke("UnlockWorld", 1f);



	
	}
	
	void activate()
	{

        title.enabled = true;

        // Shows the tutorial once, clears the flag so it does not show again, and turns input off.
        if (GameManager.update)
        {
            Instantiate(tutorialWindow);
            GameManager.update = false;
            ChooseWorld.able = false;
	    }
	}


    void UnlockWorld()
    {
        if (Music.instance != null)
        {
            Music.instance.lowerVolume();
        }
        AudioManager.instance.playSound(unlockworldFX);
        StartCoroutine(WhitenPlanet());
        // The unlock is saved straight away, before the animation ends.
        GameManager.unlockedworlds[unlock] = true;
        GameManager.Save();

        print("Planets/" + (unlock - 1));
        
        bgparticle.SetActive(true);

        bgparticle.transform.SetParent(transform.FindChild("Objects").GetChild(unlock));
        bgparticle.transform.localPosition = Vector3.zero;
        // The new planet prefab is loaded from Resources/Planets by unlock + 1 and placed under
        // the NewPlanet child of the planet at index unlock.
        GameObject g = Instantiate(Resources.Load("Planets/" + (unlock + 1))) as GameObject;

        g.transform.parent = transform.FindChild("Objects").GetChild(unlock).FindChild("NewPlanet");
        g.transform.localPosition = Vector3.zero;
        g.transform.localScale = new Vector3(1, 1, 1);
       
       
        transform.FindChild("Objects").GetChild(unlock).GetComponent<Animation>().Play();
        
    }
	
	IEnumerator WhitenPlanet ()
	{
		able = false;	
		float t = 0f;
		MeshRenderer[] meshes = transform.FindChild("Objects").GetChild(unlock).GetComponentsInChildren<MeshRenderer>();
		
		
		Shake.instance.shake(15f, 1f);
        

		
		// t grows by twice the frame time, so the fade takes about half a second. Each frame,
		// renderers not tagged metal get new copies of greyout lerped toward white, so at t = 0.5
		// the colour is halfway.
		while(t < 1)
		{
			t += Time.deltaTime*2;
			for(int i = 0; i < meshes.Length; i++)
			{
				Material[] mats = new Material[meshes[i].sharedMaterials.Length];
				
				for(int j = 0; j < meshes[i].sharedMaterials.Length; j++)
				{				
					if(!meshes[i].CompareTag("metal"))
                    {
                        mats[j] = new Material(greyout);
                        mats[j].color = Color.Lerp(greyout.color, Color.white, t);
                        meshes[i].materials = mats;
                    }
				}

			}
			
			yield return null;
			
		}
		able = true;

        if (Music.instance != null)
        {
            Music.instance.raiseVolume();
        }

        // Centres the unlocked world once the fade has finished.
        changeCenterObject(transform.FindChild("Objects").GetChild(unlock).gameObject, unlock);
        unlock = 0;
	}
	
	void Update () {

        if (able)
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }

            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
            {

                // The force grows with the finger's sideways movement this frame, scaled by
                // deltaTime * 100.
                float pos = Input.GetTouch(0).deltaPosition.x;

                sliderrigid.AddForce(new Vector2(pos * Time.deltaTime * 100, 0));
            }
            else
            {
                // Outside a 0.05 band around the target, the velocity moves 0.2 per frame toward
                // it. For example, with world 1 and a spacing of 10 the target is -10, and a
                // slider at -10.3 gets +0.2.
                if (slider.transform.position.x < (-(GameManager.currentworld * distanceBetween)) - .05f)
                {
                    sliderrigid.velocity = sliderrigid.velocity + new Vector2(.2f, 0);
                }
                else if (slider.transform.position.x > (-(GameManager.currentworld * distanceBetween)) + .05f)
                {
                    sliderrigid.velocity = sliderrigid.velocity - new Vector2(.2f, 0);
                }
            }
        }

		float min = 10000;
		Transform closest = centerObject.transform;

		int j = 0;
		int k = 0;
		foreach(Transform planet in slider)
		{
			if(planet.CompareTag("Planet")) {
				float f = Mathf.Abs(planet.position.x);
				if(planet.position.x < min) {
					min = f;
					closest = planet;
					k = j;
				}
				j++;
			}
		}
		// When the closest planet changes, plays sound 2 and switches the center object.
		if(!closest.Equals(centerObject.transform))
		{
            if (AudioManager.instance != null)
            {
                AudioManager.instance.playSound(2);

    		}
			changeCenterObject(closest.gameObject, k);
		}
		
		// Only an unlocked center planet spins.
		if(centerObject != null && GameManager.unlockedworlds[GameManager.currentworld]) {
			centerObject.transform.Rotate(new Vector3(0.1f, 0.3f, 0));
		}
		
		
		// Keeps the slider within half a unit past the first and last planets and bounces it back
		// at speed 3. j is the planet count, so the last planet rests at -distanceBetween*(j-1).
		if(slider.transform.position.x > .5f)
		{
			slider.transform.position = new Vector2(.5f, 0);
			sliderrigid.velocity = new Vector2(-3, 0);
		}
		else if(slider.transform.position.x < (-distanceBetween*(j - 1)) - .5f)
		{
			slider.transform.position = new Vector2(-distanceBetween*(j - 1) - .5f, 0);
			sliderrigid.velocity = new Vector2(3, 0);
		}
		
	}
	
	
	
	void changeCenterObject(GameObject newCO, int i)
	{
		
		centerObject = newCO;
		
		GameManager.currentworld = i;
		
		int p = 0;
        // Adds up the 30 level scores of world i. They are shown only when the sum is above 30 and
        // the last level has a score, with grouping, so 12345 becomes "12,345 PTS".
        for (int j = 0; j < 30; j++)
        {
            p = p + GameManager.highscores[i, j];
        }
        if (p > 30 && GameManager.highscores[i, 29] > 0)
        {
            points.text = string.Format("{0:#,###,###.##}", p) + " PTS";
        }
        else
        {
            points.text = string.Empty;
        }
		
		
		// A locked world shows LOCKED and hides the play button.
		if(GameManager.unlockedworlds[GameManager.currentworld])
		{
			setText(centerObject.name);
			header.text = "World " + (i + 1);
			
			button.SetActive(true);
		}
		else 
		{
			header.text = "LOCKED";
			if(i == 4) {
				setText("PROBABLY BEFORE NOVEMBER");
			} else {
				setText(centerObject.name);
			}
			button.SetActive(false);

		}
		
		// The relay button appears only for an unlocked world whose last level has stars.
		if(GameManager.stars[GameManager.currentworld, 29] > 0 && GameManager.unlockedworlds[GameManager.currentworld])
		{
		 	relaybutton.SetActive(true);
		}
		else
		{
			relaybutton.SetActive(false);
		}
		
	}

    void setText(string s)
    {
        // Cancels any earlier typing by stopping every coroutine on this component, including
        // WhitenPlanet if it is still running.
        StopAllCoroutines();
        StartCoroutine(typing(s));
    }

	IEnumerator typing(string s)
	{
		yield return new WaitForSeconds(0.05f);
		
		
		// Shows prefixes of length 0 to n-1, and the last line then shows the whole string, so
		// "Mars" types "", "M", "Ma", "Mar", "Mars", 0.05 s apart.
		for(int i = 0; i < s.Length; i++)
		{
			text.text = s.Substring(0,i);
			yield return new WaitForSeconds(0.05f);
		}
		
		text.text = s;
		
	}
	
	
	public void pressButton()
	{
		// Presses are ignored while able is false.
		if(able) 
		{
			GameManager.Save();
			
			button.GetComponent<Animation>().Play();
            if (AudioManager.instance != null)
            {
                AudioManager.instance.playSound(buttonFX);
            }
			Camera.main.GetComponent<Animation>().Play();
			Fade.instance.fadeToBlack();
			// Loads the menu one second later, after the button, camera and fade have started.
			Invoke("loadMenu", 1);
			
		}
	}
	
	public void pressRelay()
	{
		
		GameManager.Save();
		// Relay mode is set in a static before the level loads. The music changes only if this
		// world's clip is not already playing, so the track does not restart.
		LevelManager.RELAY_MODE = true;
		relaybutton.GetComponent<Animation>().Play();
		if(Music.instance != null && !Music.instance.source.clip.Equals(music[GameManager.currentworld]))
		{
			Music.instance.source.clip = music[GameManager.currentworld];
			Music.instance.source.Play();
		}
        if (AudioManager.instance != null)
        {
            AudioManager.instance.playSound(buttonFX);
        }
		Camera.main.GetComponent<Animation>().Play();
		Invoke("loadRelay", 1);
	}
	
	
	void loadMenu()
	{
		Destroy(GameObject.Find("Bricks"));
		Destroy(GameObject.Find("StarryNight"));
		Application.LoadLevel("Menu");
	}
	
	void loadRelay()
	{
		Destroy(GameObject.Find("Bricks"));
		Destroy(GameObject.Find("StarryNight"));
		
		// World index 0 loads "Level_1_1".
		Application.LoadLevel("Level_" + (GameManager.currentworld+1) + "_1");
	}
	

}
