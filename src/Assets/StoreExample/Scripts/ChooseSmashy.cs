/*
 * Drives a horizontal carousel menu for choosing the active smashy. Start instantiates every mesh
 * from Resources under the slider, greys or freezes the locked, relay-dead or heartbroken ones,
 * and centres the current one. Each frame, Update turns touch drags into forces on the slider's
 * Rigidbody2D, springs it back toward the slot of GameManager.currentSmashy, and passes a new
 * centre slot to changeCenterObject, which writes currentSmashy and rebuilds the title, price,
 * hearts and buttons. Button handlers play, buy, revive with coins or a rewarded ad, or close.
 * Shared state lives in GameManager's static arrays, indexed by smashy index, while slider
 * children are ordered by slot and converted with smashysort (index to slot) and reversesort (slot
 * to index).
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

using UnityEngine.Advertisements;
using Soomla.Store;
using Soomla.Store.Example;

public class ChooseSmashy : MonoBehaviour {

    /// <summary>
    /// Coin cost of reviving one heartbroken smashy, and the threshold below which the coin button
    /// is greyed.
    /// </summary>
    private const int REVIVE_COINS = 25;

    /// <summary>
    /// Static so it outlives the menu; when true, choosing a smashy logs an analytics event, and
    /// choosing or reviving clears it.
    /// </summary>
    public static bool recentdeath = false;
	public Transform slider;
	public Rigidbody2D sliderrigid;
	private float prevpoint = 0.0f;
    public Text text;
    public Material greyout;
    public Material steveout;

    public GameObject button;
    public GameObject sharebutton;
    public GameObject paybutton;
    public GameObject adbutton;
    public GameObject coinbutton;

    /// <summary>
    /// Slider child currently treated as centred; it stays null until reset() runs in Start, and
    /// Update calls reset() whenever it is null.
    /// </summary>
    GameObject centerObject = null;
	/// <summary>
	/// Smashy that was current when the menu opened; xout returns to it if it still has hearts.
	/// </summary>
	private int mysmashy;
    /// <summary>
    /// Set once a smashy is picked or the menu is closed; after that Update ignores input and
    /// changeCenterObject stops updating the display.
    /// </summary>
    bool chosen = false;

    public AudioClip menuScrollSFX;
    public AudioClip buttonFX;
    public AudioClip cash;

    public AudioClip[] sounds;
    public AudioClip[] dunkeysounds;

    public Text flavor;
    public string[] flavorText;

    /// <summary>
    /// The slider's original drag, captured in Start and restored while a finger drags, because
    /// releasing sets drag to 12.
    /// </summary>
    private float friction = 0;

	public MeshRenderer[] hearts;
	public Color yellow;
    public Color grey;
    public Color pink;
	public Color green;

    public Text price;

    public ParticleSystem greedy;

    public Material brokenheart;
    public GameObject infiniteheart;
    public Material beatingheart;

    public ParticleSystem exclusive;
    public ParticleSystem loveParticle;
	
	public Text revivetext;

    /// <summary>
    /// Static input lock set by pressDunkyButton; while it is true, Update ignores input, and xout
    /// and pressChallenge do nothing.
    /// </summary>
    public static bool locked = false;

	void Awake()
	{
		if (LevelManager.instance != null)
		{
			LevelManager.instance.active = false;//PAUSES THE LEVEL MANAGER WHILE IN SMASHY MENU.
		}
        // Published statically so other scripts can reach the open menu.
        instance = this;
	} 

	// Use this for initialization
	void Start () {
        mysmashy = GameManager.currentSmashy;

        // Assigning null drops every earlier subscriber before this handler is added, so a
        // purchase reaches only this menu; OnDestroy removes the handler again.
        StoreEvents.OnMarketPurchase = null;
        StoreEvents.OnMarketPurchase += onMarketPurchase;

		// Convert.ToDateTime(null) yields DateTime.MinValue, which serves as the unset marker; if
		// a revive timer is set and already past, every smashy's hearts are refilled and the timer
		// is cleared.
		if (Convert.ToDateTime(GameManager.revive_timer).Equals(Convert.ToDateTime(null)) == false && DateTime.Compare(GameManager.revive_timer, DateTime.UtcNow) < 0){
            print("revive!");
            GameManager.revive_timer = Convert.ToDateTime(null);
			GameManager.refreshAllHearts();
		}

        LevelManager.instance.balls = 0;

		// Places the current smashy's slot at world x 0: children sit 1.2 apart, so slot 3 puts
		// the slider at x -3.6 and its child at local 3.6 (with unit scale).
		slider.position = new Vector3(-GameManager.smashysort[GameManager.currentSmashy]*(1.2f) , 0,0);

		chosen = false;
        // Children are added in slot order, so slot i holds the prefab at reversesort[i], placed
        // at 1.2*i along x and at z -4.
        UnityEngine.Object[] smashies = Resources.LoadAll("SmashyMeshes");
		for (int i = 0; i < smashies.Length; i++)
		{
            GameObject newSmashy = (GameObject)Instantiate(smashies[GameManager.reversesort[i]]);
			
			newSmashy.transform.parent = slider;
			newSmashy.transform.localPosition = new Vector3(1.2f*i,0,-4);
            // While smashy 7 is still locked, every material in slot 11 is replaced by steveout;
            // the greyout pass below skips that slot so this look stays.
            if (i==11 && GameManager.unlockedsmashies[7]==false)
            {
                MeshRenderer[] children = newSmashy.transform.GetComponentsInChildren<MeshRenderer>();
                if (children.Length > 0 )
                {
                    for (int j = 0; j < children.Length; j++)
                    {
                        int lengthMaterials = children[j].materials.Length;
                        Material[] newMaterials = new Material[lengthMaterials];

                        for (int k = 0; k < lengthMaterials; k++)
                        {
                            newMaterials[k] = steveout;
                        }
                        children[j].materials = newMaterials;
                    }
                }
            }
		}

        // Centres and displays the current smashy before friction is read and the greyout pass
        // runs.
        reset();

		int n = 0;
        friction = sliderrigid.drag;
        GUIManager.instance.loveParticle.emissionRate = 0;

        // With fewer than 25 coins, the coin button starts grey and shows its nested child.
        if (GameManager.coins < REVIVE_COINS)
        {
            coinbutton.GetComponent<Image>().color = Color.grey;
            coinbutton.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
        }

        // n counts slots in child order, so reversesort[n] is the smashy held by this child.
        foreach (Transform child in slider)
        {
            // Locked smashies, and in relay mode the dead ones, are greyed (except slot 11) and
            // frozen by setting animator speed to 0; unlocked smashies with no hearts keep their
            // colours but are frozen too.
            if (GameManager.unlockedsmashies[GameManager.reversesort[n]] == false || (LevelManager.RELAY_MODE == true && LevelManager.RELAY_DEAD[GameManager.reversesort[n]] == true))
			{
                if (n != 11)
                {
                    MeshRenderer[] children = child.transform.GetComponentsInChildren<MeshRenderer>();
                    if (children.Length > 0)
                    {
                        for (int j = 0; j < children.Length; j++)
                        {
                            int lengthMaterials = children[j].materials.Length;
                            Material[] newMaterials = new Material[lengthMaterials];

                            for (int k = 0; k < lengthMaterials; k++)
                            {
                                newMaterials[k] = greyout;
                            }
                            children[j].materials = newMaterials;
                        }
                    }
                    SkinnedMeshRenderer[] skinnedchildren = child.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (skinnedchildren.Length > 0)
                    {
                        for (int j = 0; j < skinnedchildren.Length; j++)
                        {
                            int lengthMaterials = skinnedchildren[j].materials.Length;
                            Material[] newMaterials = new Material[lengthMaterials];

                            for (int k = 0; k < lengthMaterials; k++)
                            {
                                newMaterials[k] = greyout;
                            }
                            skinnedchildren[j].materials = newMaterials;
                        }
                    }
                }
				
				
				Animator[] animators = child.transform.GetComponentsInChildren<Animator>();
				if (animators.Length > 0 )
				{
					for (int j = 0; j < animators.Length; j++)
					{
						animators[j].speed = 0;
					}
				}
			}
            else if (GameManager.smashyhearts[GameManager.reversesort[n]] <= 0) 
            {
                Animator[] animators = child.transform.GetComponentsInChildren<Animator>();
				if (animators.Length > 0 )
				{
					for (int j = 0; j < animators.Length; j++)
					{
						animators[j].speed = 0;
					}
				}
            }
            n++;
        }
    }

	/// <summary>
	/// Scratch value for the centre scan in Update.
	/// </summary>
	float distance;
	// Update is called once per frame
	void Update () {

        
        // Input and snapping run only while the menu is open and unlocked; the centre scan and the
        // bounds below run every frame regardless.
        if (chosen == false && locked == false)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                xout();
            }
            #region touch
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Moved)
                {
                    // Horizontal finger movement becomes a force scaled by frame time; for
                    // example, 20 px in a 1/60 s frame gives 20 × 1/60 × 50 ≈ 16.7.
                    float input = touch.deltaPosition.x;
                    sliderrigid.AddForce(new Vector2(input * Time.deltaTime * 50f, 0));
                    sliderrigid.drag = friction;
                }
                else
                {
                    // When the finger is not moving, the slider springs toward the current
                    // smashy's slot: outside a 0.05 band, each frame adds 0.2 velocity toward it,
                    // and drag 12 damps the overshoot.
                    if (slider.transform.position.x < (-GameManager.smashysort[GameManager.currentSmashy] * (1.2f)) - 0.05f)
                    {
                        sliderrigid.velocity += new Vector2(0.2f, 0);
                    }
                    else if (slider.transform.position.x > (-GameManager.smashysort[GameManager.currentSmashy] * (1.2f)) + 0.05f)
                    {
                        sliderrigid.velocity -= new Vector2(0.2f, 0);
                    }
                    sliderrigid.drag = 12f;
                }
            }
            else
            {
                // Same spring as above, for when no finger is down.
                if (slider.transform.position.x < (-GameManager.smashysort[GameManager.currentSmashy] * (1.2f)) - 0.05f)
                {
                    sliderrigid.velocity += new Vector2(0.2f, 0);
                }
                else if (slider.transform.position.x > (-GameManager.smashysort[GameManager.currentSmashy] * (1.2f)) + 0.05f)
                {
                    sliderrigid.velocity -= new Vector2(0.2f, 0);
                }
                sliderrigid.drag = 12f;
            }
            #endregion
		}
		

		distance = 10000;
		Transform closestGameObject = null;
		// Scans every child while counting slots and takes a candidate centre; if it differs from
		// centerObject it becomes the new centre, which also changes GameManager.currentSmashy and
		// so the spring target above.
		if(centerObject != null)
		{
			closestGameObject = centerObject.transform;
			int counter = 0, closestIndex = 0;
			foreach(Transform child in slider) 
			{
				float childDistance = Mathf.Abs(child.position.x);
								if(child.position.x < distance)
								{
										distance = childDistance;
										closestGameObject = child;
										closestIndex = counter; //THIS SHOULD BE FOR WHAT PIC YOU ARE ON
								}
				
								counter++;
			}

			if(centerObject != null && closestGameObject.Equals(centerObject.transform) == false)
			{
                changeCenterObject(closestGameObject.gameObject, closestIndex);
			}
		} 
        else reset();

		// Hard bounds: past x 0.5, or past the far end (with 13 smashies that is -(15.6 - 0.5) =
		// -15.1), the slider is pinned and pushed back at 3 units per second.
		if (slider.transform.position.x > 0.5f)
		{
			slider.transform.position = new Vector2(0.5f,0);
			sliderrigid.velocity = new Vector2(-3,0);
		}
		else if (slider.transform.position.x < -(GameManager.smashies.Length*1.2f - 0.5f))
		{
			slider.transform.position = new Vector2(-(GameManager.smashies.Length*1.2f - 0.5f),0);
			sliderrigid.velocity = new Vector2(3,0);
		}
	}

    /// <summary>
    /// Replaces the current smashy's slider child with a fresh instance, which drops greyed
    /// materials and frozen animators. The copy takes the old name, parent, local position and
    /// sibling index, so GetChild(smashysort[...]) finds it at once; Unity destroys the old object
    /// at the end of the frame.
    /// </summary>
    public void resetSmashy()
    {
        Transform target = slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]);
        GameObject replacement = Instantiate(GameManager.smashyResourceLoader(GameManager.currentSmashy));
        replacement.name = target.name;
        replacement.transform.SetParent(target.parent);
        replacement.transform.localPosition = target.localPosition;
        replacement.transform.SetSiblingIndex(target.GetSiblingIndex());
        Destroy(target.gameObject); 
    }

	/// <summary>
	/// Recentres on the current smashy's slot and refreshes the display through changeCenterObject.
	/// </summary>
	public void reset()
	{
		changeCenterObject(slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).gameObject, GameManager.smashysort[GameManager.currentSmashy]);
	}

    /// <summary>
    /// Receives a slot index, clamps it to the last slot and converts it to a smashy index, so i
    /// means smashy index from here on. Apart from the particles, it acts only while chosen is
    /// false. It writes GameManager.currentSmashy, which the spring in Update and every handler
    /// read.
    /// </summary>
    private void changeCenterObject(GameObject newCO, int i)
    {
        if (i >= GameManager.smashies.Length) i = GameManager.smashies.Length - 1;
        i = GameManager.reversesort[i];
        // Love particles show only for an unlocked, unbought, living smashy other than index 0;
        // the rate is love/25 per second, so love 50 gives 2.
        if (GameManager.boughtsmashies[i] == false && GameManager.smashyhearts[i] > 0 && i > 0 && GameManager.unlockedsmashies[i])
        {
            loveParticle.Emit(1);
            loveParticle.emissionRate = GameManager.smashylove[i] / 25f;
            loveParticle.Play();
        }
        else
        {
            loveParticle.emissionRate = 0;
            loveParticle.Clear();
        }

        print(GameManager.smashies[i] + " " + GameManager.smashylove[i]);
        print(GameManager.smashyMAXhearts[i]);

        if (chosen == false)
        {

            // The previous centre shrinks back to normal size; grow enlarges the new one.
            if (centerObject != null) centerObject.transform.localScale = new Vector3(1f,1f,1f);
            AudioManager.instance.playSound(menuScrollSFX); 
            centerObject = newCO;

            string defaultPrice = "0.99";

            // Index 9 gets a green screen, its two particle systems and a 2.99 fallback price;
            // every other index uses pink and 0.99.
            if (i == 9)
            {
                transform.FindChild("screen").GetComponent<SpriteRenderer>().color = green;
                greedy.enableEmission = true;
				exclusive.enableEmission = true;
				defaultPrice = "2.99";
            }
            else
            {
                transform.FindChild("screen").GetComponent<SpriteRenderer>().color = pink;
                greedy.enableEmission = false;
                greedy.Clear();
				exclusive.enableEmission = false;
                exclusive.Clear();
            }

            // The price comes from the store's market item when one is found; any exception, such
            // as the as-cast giving null for a non-market purchase type, falls back to
            // defaultPrice.
            try
            {
                var item = StoreInfo.GetPurchasableItemWithProductId(SmashyAssets.product(i));
                var market = (item.PurchaseType as PurchaseWithMarket).MarketItem;
                if (market != null)
                {
                    if (market.MarketPriceAndCurrency != null && !string.IsNullOrEmpty(market.MarketCurrencyCode))
                    {
                        print("Price and code");
                        price.text = market.Price.ToString("n2") + " " + market.MarketCurrencyCode;
                    }
                    else
                    {
                        print("Price but no code");
                        price.text = market.Price.ToString("n2");
                    }
                }
                else
                {
                    print("Can't find item");
                    price.text = defaultPrice;
                }
            } catch
            {
                print("Null error");
                price.text = defaultPrice;
            }

            // Title and flavour depend on state: a living smashy shows its name and flavour text;
            // an unlocked one with no hearts shows HEARTBROKEN on a grey screen; otherwise LOCKED
            // appears with per-index unlock hints.
            if (GameManager.unlockedsmashies[i] && GameManager.smashyhearts[i] > 0)
            {
                text.text = GameManager.smashies[i];
                flavor.text = flavorText[i];
            }
            else if (GameManager.unlockedsmashies[i] && GameManager.smashyhearts[i] <= 0)
            {
                transform.FindChild("screen").GetComponent<SpriteRenderer>().color = grey;
                text.text = "HEARTBROKEN";
                flavor.text = "Pay coins to revive " + GameManager.smashies[i] + " or watch an ad to revive everyone";
            }					
            else
            {
                text.text = "LOCKED";
                if (i == 9) flavor.text = "Greedy turns bricks into coins and never gets heartbroken. Have spare change? Greedy can shoot coins at bricks.";
                else if (i == 12) flavor.text = "To unlock Ixmenia, share Smashy Brick with a friend (or enemy).";
                else flavor.text = "Try Pachinko to unlock smashies! Or unlock " + GameManager.smashies[i] + " for " + defaultPrice;
            }

            // The global selection follows the scroll; xout restores mysmashy, while choosing
            // keeps this one.
            GameManager.currentSmashy = i;

            checkHearts();

            // Play needs the smashy unlocked and alive, pay shows only when it is locked, and the
            // ad revive shows only when it is heartbroken; the popup trigger is set on every
            // centre change.
            button.SetActive(GameManager.unlockedsmashies[i] && GameManager.smashyhearts[GameManager.currentSmashy] > 0);

            paybutton.SetActive(GameManager.unlockedsmashies[i] == false);

            adbutton.SetActive(GameManager.smashyhearts[GameManager.currentSmashy] <= 0);
            adbutton.GetComponent<Animator>().SetTrigger("popup");
			
			revivetext.text = "revive " + GameManager.smashies[i];

            sharebutton.SetActive(false);

            // Overrides for two locked indices: 7 hides its name, flavour and both buttons, and 12
            // swaps play and pay for the share button.
            if (i == 7 && GameManager.unlockedsmashies[7] == false)
            {
                text.text = "?";
                flavor.text = string.Empty;
                button.SetActive(false);
                paybutton.SetActive(false);
            }
            else if (i == 12 && GameManager.unlockedsmashies[12] == false)
            {
                button.SetActive(false);
                paybutton.SetActive(false);
                sharebutton.SetActive(true);
            }

            // For a living smashy the coin button is hidden at once; for a heartbroken one it
            // appears only after the 0.25 s Invoke below.
            if (GameManager.smashyhearts[GameManager.currentSmashy] > 0)
            {
                coinbutton.SetActive(false);
            }

            Invoke("delayTheCoinALittleBit", 0.25f);

            if (GameManager.smashyhearts[i] > 0)
            {
                StartCoroutine(grow(centerObject.transform, i));
            }

            // A trial smashy other than index 0 overrides the title and flavour set above.
            if (GameManager.trialSmashy == GameManager.currentSmashy && GameManager.currentSmashy != 0)
            {
                text.text = "TRIAL";
                flavor.text = "You can try " + GameManager.smashies[GameManager.trialSmashy] + " until you win!";
            }
        }
    }

    /// <summary>
    /// Runs 0.25 s after each centre change: shows the coin button for a heartbroken smashy, greys
    /// it when coins are short, and pops it up.
    /// </summary>
    void delayTheCoinALittleBit()
    {
        if (GameManager.smashyhearts[GameManager.currentSmashy] <= 0)
        {
            coinbutton.SetActive(true);
        }
        
        if (GameManager.coins < REVIVE_COINS)
        {
            coinbutton.GetComponent<Animator>().SetBool("greyout", true);
        }
        
        coinbutton.GetComponent<Animator>().SetTrigger("popup");
    }

    /// <summary>
    /// Enlarges t by 5% per frame until it reaches 2, is destroyed, or the selection moves away;
    /// starting from 1 this takes 15 frames (1.05^15 ≈ 2.08). It then snaps to exactly 2, or back
    /// to 1 if another smashy was selected in the meantime.
    /// </summary>
    IEnumerator grow(Transform t, int i)
    {
        while (t != null && t.localScale.x < 2f && GameManager.currentSmashy == i)
        {
            t.localScale = t.localScale * 1.05f;
            yield return null;
        }
        if (t != null)
        {
            if (GameManager.currentSmashy == i)
            {
                t.localScale = new Vector3(2f, 2f, 2f);
            }
            else
            {
                t.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Shows heart icons for the current smashy in one of three modes. All are hidden when it is
    /// locked, or is index 0 with FLAGS[0] false. A single infinite heart shows for index 0, a
    /// bought smashy, or more than 5 max hearts. Otherwise there is one icon per max heart, beating
    /// for remaining hearts and broken for lost ones.
    /// </summary>
    void checkHearts()
    {
        for (int i = 0; i < hearts.Length; i++)
        {
            if (GameManager.unlockedsmashies[GameManager.currentSmashy] == false || (GameManager.currentSmashy == 0 && GameManager.FLAGS[0] == false))
            {
                hearts[i].enabled = false;
                infiniteheart.SetActive(false);
            }
            else if (GameManager.currentSmashy == 0 || GameManager.boughtsmashies[GameManager.currentSmashy] || GameManager.smashyMAXhearts[GameManager.currentSmashy] > 5)
            {
                hearts[i].enabled = false;
                infiniteheart.SetActive(true);
			}
			else
            {
                infiniteheart.SetActive(false);

                if (GameManager.smashyMAXhearts[GameManager.currentSmashy] > i) hearts[i].enabled = true;
                else hearts[i].enabled = false;

                // Centres the row: max 5 moves the parent to x -0.7, and max 3 leaves it at 0.
                hearts[0].transform.parent.transform.localPosition = new Vector3((GameManager.smashyMAXhearts[GameManager.currentSmashy] - 3) * -0.35f, -1.3f, 0.0f);

                if (GameManager.smashyhearts[GameManager.currentSmashy] > i)
                {
                    hearts[i].material = beatingheart;
                    hearts[i].GetComponent<Animation>().Play();
                }
                else
                {
                    // Stopping the animation can leave a heart mid-pulse, so its scale is reset.
                    hearts[i].material = brokenheart;
                    hearts[i].GetComponent<Animation>().Stop();
                    hearts[i].transform.localScale = new Vector3(1, 1, 1);
                }

                
            }
		}
    }

    /// <summary>
    /// Sets the static lock before showing the tutorial, so scrolling, closing and the challenge
    /// button stay disabled while locked is true.
    /// </summary>
    public void pressDunkyButton()
    {
        if (chosen == false && GameManager.smashies.Length > GameManager.currentSmashy && locked == false)
        {
            locked = true;
            GUIManager.instance.showTutorialDunky();
            AudioManager.instance.playSound(buttonFX);
            button.GetComponent<Animation>().Play();
        }
    }

	/// <summary>
	/// Commits the current smashy once: chosen blocks repeats and freezes the carousel, the centred
	/// model jumps, and pbutton finishes the switch after a second.
	/// </summary>
	public void pressButton()
	{
		if (chosen == false && GameManager.smashies.Length > GameManager.currentSmashy)
		{
            chosen = true;
            
            // Logs only when the menu was opened after a death.
            if (recentdeath)
            {
                int alive = GameManager.getSmashiesAlive();
                int dead = GameManager.getSmashiesDead();

                Analytics.CustomEvent("DifferentSmashyChosenOnDeath", new Dictionary<string, object>()
    			{
    				{"Coins", GameManager.coins},
    				{"Alive Smashies", alive},
    				{"Dead Smashies", dead},
    			});
            }
            recentdeath = false;
            sliderrigid.velocity = Vector2.zero;

        AudioManager.instance.playSound(buttonFX);
			Animator current = slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).GetComponentInChildren<Animator>();
			if (current != null) current.SetTrigger("jump");
			
			button.GetComponent<Animation>().Play();
			StartCoroutine(pbutton());
		}
	}

    /// <summary>
    /// Closes without choosing: the smashy from when the menu opened comes back if it still has
    /// hearts, otherwise index 0 is used; the level resumes and this menu is destroyed.
    /// </summary>
    public void xout()
    {
        if (locked == false)
        {
            if (GameManager.smashyhearts[mysmashy] > 0)
            {
                GameManager.currentSmashy = mysmashy;
            }
            else
            {
                GameManager.currentSmashy = 0;
            }
			chosen = true;
            Trampoline.killspeed = 7f;
            GameplayManager.instance.spawnBall();
            AudioManager.instance.playSound(buttonFX);
            LevelManager.instance.active = true;

            GUIManager.smashymenu = false;
            GUIManager.instance.fadeIn();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Plays the chosen smashy's voice (a random clip for index 12) when sounds covers every
    /// smashy, and clears any trial. After one second it spawns the ball, resumes the level unless
    /// a tutorial window opens, saves, and destroys the menu.
    /// </summary>
    IEnumerator pbutton()
	{
        if (sounds.Length >= GameManager.smashies.Length && sounds[GameManager.currentSmashy] != null)
        {
            if (GameManager.currentSmashy != 12) AudioManager.instance.playSound(sounds[GameManager.currentSmashy]);
            else AudioManager.instance.playSound(dunkeysounds[UnityEngine.Random.Range(0, dunkeysounds.Length)]);
                
        }
        
        GameManager.trialSmashy = 0;
        sliderrigid.velocity = Vector2.zero;
        yield return new WaitForSeconds(1);
        Trampoline.killspeed = 7f;
        GameplayManager.instance.spawnBall();
        GUIManager.smashymenu = false;
        if (GUIManager.instance.showTutorialWindow() == false)
        {
            LevelManager.instance.active = true;
        }
        else
        {
            GUIManager.instance.flashing = false;
            GUIManager.instance.chooseSmashyButton.GetComponent<Animation>().Play("flashreset");
        }
        GUIManager.instance.fadeIn();
        GameManager.Save();
        // If the chosen smashy is the newly unlocked one, the level stays paused and its tutorial
        // opens instead.
        if (GUIManager.newSmashy > 0 && GameManager.currentSmashy == GUIManager.newSmashy)
        {
            GUIManager.newSmashy = 0;
            LevelManager.instance.active = false;
            GUIManager.smashymenu = true;
            GUIManager.instance.showTutorialSmashy();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Starts a store purchase only for a locked smashy; the unlock arrives later and is picked up
    /// by waitForPurchase.
    /// </summary>
    public void pressPAYBUTTON()
    {
        AudioManager.instance.playSound(buttonFX);
        if (GameManager.unlockedsmashies[GameManager.currentSmashy] == false)
        {
            IAPManager.instance.purchase(GameManager.currentSmashy);
        }
    }

    /// <summary>
    /// Called for every market purchase while this menu exists. Revenue is logged in USD at a fixed
    /// price, 2.99 for the Greedy item id and 0.99 otherwise, not at the store's price.
    /// </summary>
    public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        decimal defaultPrice = new decimal(0.99);
        if (pvi.ItemId == "Greedy")
        {
            defaultPrice = new decimal(2.99);
        }
        Analytics.Transaction(pvi.ItemId, defaultPrice, "USD", null, null);

        Analytics.CustomEvent("SmashyPurchased", new Dictionary<string, object>
        {
            {"Bought Smashy", pvi.ItemId},
            {"Levels Beat", GameManager.getLevelsBeat()},
            {"Current Smashies", GameManager.howManySmashiesUnlocked()}
        });

        StartCoroutine(waitForPurchase());       
    }

    /// <summary>
    /// Polls once per frame until whichever smashy is current becomes unlocked. It then clears that
    /// smashy's trial, swaps in a fresh model, and refreshes the display, voice and animation.
    /// </summary>
    IEnumerator waitForPurchase()
    {
        while (GameManager.unlockedsmashies[GameManager.currentSmashy] == false)        
        {
            yield return null;
        }

        if (GameManager.trialSmashy == GameManager.currentSmashy)
        {
            GameManager.trialSmashy = 0;
        }

        resetSmashy();
        reset();
        AudioManager.instance.playSound(sounds[GameManager.currentSmashy]);
        slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).GetComponent<Animation>().Play();
    }

    public void pressAD()
    {
        AudioManager.instance.playSound(19);
        loadAdvertisement2();
    }

    /// <summary>
    /// Tries three paths in order. If PlayV4VCAd on the MyV4VC component returns true, nothing more
    /// is done. Otherwise a ready Unity Ads rewardedVideo is shown with HandleShowResult as its
    /// callback. Failing both, the ad button is greyed and its first child is swapped for its
    /// third.
    /// </summary>
    void loadAdvertisement2()
    {
        if (GetComponent<MyV4VC>().PlayV4VCAd(MyV4VC.getZoneID(1), false, false)) {}
        else if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            adbutton.GetComponentInChildren<Text>().fontSize = 30;
            adbutton.GetComponent<Animator>().SetBool("greyout", true);
            adbutton.transform.GetChild(0).gameObject.SetActive(false);
            adbutton.transform.GetChild(2).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lets outside code report a completed ad, handled exactly like a finished Unity ad.
    /// </summary>
    public void ShowResultAdColony()
    {
        HandleShowResult(ShowResult.Finished);
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished ad revives: every smashy's hearts are refilled, the revive timer is
            // cleared, the model is rebuilt and animated, and the ad time, count and achievement
            // progress are saved.
            case ShowResult.Finished:
                recentdeath = false;

                int alive = GameManager.getSmashiesAlive();
                int dead = GameManager.getSmashiesDead();

                Analytics.CustomEvent("ReviveAllPressed", new Dictionary<string, object>()
    			{
    				{"Coins", GameManager.coins},
    				{"Alive Smashies", alive},
    				{"Dead Smashies", dead},
    			});

            for (int i = 0; i < hearts.Length; i++)
            {
                hearts[i].material = beatingheart;
                hearts[i].GetComponent<Animation>().Play();
            }

			GameManager.refreshAllHearts();
            loveParticle.Emit(3);

                GameManager.revive_timer = Convert.ToDateTime(null);
                resetSmashy();
                reset();
                slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).GetComponent<Animation>().Play();

                Debug.Log("The ad was successfully shown.");

                // Unfreezes the centred model's animators, which Start stopped for heartbroken
                // smashies.
                Animator[] animators = centerObject.transform.GetComponentsInChildren<Animator>();
				if (animators.Length > 0 )
				{
					for (int j = 0; j < animators.Length; j++)
					{
						animators[j].speed = 1;
					}
				}
                GameManager.recentAd = Time.time;
                GameManager.adAccumulator++;
                Achievements.addToAchievement(12, 1);
				GameManager.Save();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

	/// <summary>
	/// For an unlocked smashy whose challenge value has magnitude 5, flips its sign (5 to -5 and
	/// back) and rebuilds the model; otherwise it only plays the voice, chosen at random for index
	/// 12.
	/// </summary>
	public void pressChallenge()
	{
        if (GameManager.unlockedsmashies[GameManager.currentSmashy] && locked == false)
        {

            if (Mathf.Abs(GameManager.activeChallenges[GameManager.currentSmashy]) == 5)
            {
                GameManager.activeChallenges[GameManager.currentSmashy] = -GameManager.activeChallenges[GameManager.currentSmashy];
                resetSmashy();
            }
            else if (GameManager.currentSmashy != 12)
            {
                AudioManager.instance.playSound(sounds[GameManager.currentSmashy]);
            }
            else
            {
                AudioManager.instance.playSound(dunkeysounds[UnityEngine.Random.Range(0, dunkeysounds.Length)]);
            }
        }
	}

    /// <summary>
    /// Revives only the current smashy for 25 coins: hearts return to max, love rises by 1, and the
    /// model is rebuilt; then pressButton selects it and closes the menu through pbutton.
    /// </summary>
    public void pressCOIN()
    {
        if (GameManager.coins >= REVIVE_COINS)
        {
            recentdeath = false;

            int alive = GameManager.getSmashiesAlive();
            int dead = GameManager.getSmashiesDead();

            Analytics.CustomEvent("ReviveSmashyPressed", new Dictionary<string, object>()
    			{
    			    {"Smashy", "" + GameManager.smashies[GameManager.currentSmashy]},
    				{"Coins", GameManager.coins},
    				{"Alive Smashies", alive},
    				{"Dead Smashies", dead},
    			});

            GUIManager.instance.addCoin(-REVIVE_COINS);
            AudioManager.instance.playSound(12);

            for (int i = 0; i < hearts.Length; i++)
            {
                hearts[i].material = beatingheart;
                hearts[i].GetComponent<Animation>().Play();
            }

            Animator[] animators = centerObject.transform.GetComponentsInChildren<Animator>();
            if (animators.Length > 0)
            {
                for (int j = 0; j < animators.Length; j++)
                {
                    animators[j].speed = 1;
                }
            }

            GameManager.revive_timer = Convert.ToDateTime(null);
            GameManager.smashyhearts[GameManager.currentSmashy] = GameManager.smashyMAXhearts[GameManager.currentSmashy];
            GameManager.smashylove[GameManager.currentSmashy] = (GameManager.smashylove[GameManager.currentSmashy] + 1);
            loveParticle.Emit(10);
            AudioManager.instance.playSound(cash);
            
            resetSmashy();
            reset();
            // pressButton does nothing if a smashy was already chosen.
            pressButton();
            StartCoroutine(grow(centerObject.transform, GameManager.currentSmashy));
            slider.GetChild(GameManager.smashysort[GameManager.currentSmashy]).GetComponent<Animation>().Play();
        }
    }

    /// <summary>
    /// Unsubscribes so a destroyed menu no longer receives purchase events.
    /// </summary>
    void OnDestroy()
    {
        StoreEvents.OnMarketPurchase -= onMarketPurchase;
    }

    /// <summary>
    /// Set in Awake to the most recently created menu.
    /// </summary>
    public static ChooseSmashy instance;
}
