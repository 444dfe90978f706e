/*
 * Runs the pachinko screen. Start loads saved data, creates the audio and particle managers if
 * missing, switches the music and calls setSlots to choose and show the prize in the pocket.
 * Update turns a press inside the allowed area into a paid ball that stays kinematic and follows
 * the pointer, then drops under physics on release. spawnBall gives the ball a reference back to
 * this manager, and the ball reports its landing through slot, which unlocks the prize and clears
 * the saved pachinko state. retryButton clears active once coins fall below the price, and that
 * ends all input handling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class PachinkoManager : MonoBehaviour {

    public GameObject ball;
    GameObject myBall;
    PachinkoBall myPachinkoBall;

    public GameObject audioManager;

    public GameObject particleManager;

    public Animation moneyslot;
    public Animation window;

    public Text coins;
    bool active;
    public GameObject winbar;
    public GameObject losebar;
    public Text flavor;

    public GameObject pocket;

    /// <summary>
    /// Price of one ball, read from EndLevelUI when the class is first used.
    /// </summary>
    static int coinsNeeded = EndLevelUI.PACHINKO_MONEY;

    public float[] velocity;

    public GameObject empty;

    public Transform dottedline;

    public Transform trophy;
    public GameObject lastTrophy;

    public bool testMode = false;
    public int smashyChoice = 0;

    GameObject mesh;

    public AudioClip pachinkoMusic;
    public AudioClip normalMusic;

    private AudioSource music;

    public AudioClip chaching, winFX;

    int choice = 0;

    public GameObject[] pegs;

    public AudioClip notifySFX;

    public GameObject tutorialWindow;
    public AudioClip[] smashyCries;
    
    public Animator button;
    
    bool menu;

    /// <summary>
    /// Set once the prize is won, which blocks buying more balls for the rest of this scene.
    /// </summary>
    bool got_the_smashy;
    /// <summary>
    /// Spent in this scene only, while GameManager.coinsSpentOnPachinko holds the saved total.
    /// </summary>
    int coinsUsed;
    
    void Start () {

        GUIManager.smashymenu = false;
        GameManager.Load();
        // Tutorial 8 shows only while its flag is false. The flag is set right after in either
        // case and is written out by the Save inside setSlots.
        if (GameManager.tutorials[8] == false)
        {
            showTutorialWindow();
            window.Play();
        }
        GameManager.tutorials[8] = true;
        // Each manager is created only when no object of that name exists, so
        // AudioManager.instance and ParticleManager have one target.
        if (GameObject.Find("AudioManager") == null)
        {
            GameObject am = Instantiate(audioManager);
            am.name = "AudioManager";
        }
        if (GameObject.Find("ParticleManager") == null)
        {
            GameObject pm = Instantiate(particleManager);
            pm.name = "ParticleManager";
        }
        GameObject m = GameObject.Find("Music");
        if (m != null)
        {
            music = m.GetComponent<AudioSource>();
        }
        if (music != null)
        {
            music.clip = pachinkoMusic;
            music.Play();
        }

        // Test mode adds 999 coins before the counter text is drawn.
        if (testMode)
        {
            GameManager.addCoins(999);
        }
        coins.text = "" + GameManager.coins;
        setSlots();
        active = true;
	}

    public void showTutorialWindow()
    {
        GUIManager.smashymenu = true;
        Invoke("showTutorialWindow2",2f);
    }

    void showTutorialWindow2()
    {
        AudioManager.instance.playSound(notifySFX);
        GameObject q = Instantiate(tutorialWindow);
        q.transform.localScale = new Vector3(.6f, .6f, 1f);
        q.GetComponent<TutorialWindow>().pachinko();

    }
	
	// Update is called once per frame
	void Update () {
        Vector3 mouse =  Input.mousePosition;
        mouse.z = 17.08f; //The distance between the camera and object
        mouse = Camera.main.ScreenToWorldPoint(mouse);
        // Clamps the pointer to a box: x from -2.8 to 2.8, y from 0.3 above the dotted line up to
        // 4.3. A pointer at x 3.5 becomes 2.8.
        mouse = new Vector3(Mathf.Max(mouse.x, -2.8f), Mathf.Max(mouse.y, dottedline.position.y + .3f), mouse.z);
        mouse = new Vector3(Mathf.Min(mouse.x, 2.8f), Mathf.Min(mouse.y, 4.3f), mouse.z);
        if (active)
        {
            if (Input.GetMouseButtonDown(0) && !GUIManager.smashymenu)
            {
                // The strict tests fail on the clamped edges. A press below the line has its y
                // raised to exactly line + 0.3, so it spawns no ball. The return skips the drag
                // code this frame, and the kinematic body stays still until release.
                if (mouse.y > dottedline.position.y + .3f && mouse.y < 4.3f && GameManager.coins >= coinsNeeded && !got_the_smashy)
                {
                    spawnBall(mouse);
                    myBall.GetComponent<Rigidbody2D>().isKinematic = true;
                    return;
                }
                


            }
            // While the button is held, the ball follows the clamped pointer. On release it gets
            // physics back and myBall is cleared so later frames leave it alone. retryButton then
            // checks whether another ball can still be paid for.
            if (myBall != null && !myPachinkoBall.used)
            {
                
                if (Input.GetMouseButton(0))
                {
                    myBall.transform.position = mouse;

                }
                else if (Input.GetMouseButtonUp(0))
                {

                    myBall.GetComponent<Rigidbody2D>().isKinematic = false;
                    myBall = null;
                    Shake.instance.shake(1f, 1f);
                    retryButton();
                }
            }
        }

        
    }

    void spawnBall(Vector3 v3)
    {
        // Charges the price and saves at once, so the spend is kept even if the scene is left
        // before the ball lands.
        moneyslot.Play();
        AudioManager.instance.playSound(chaching);
        myBall = Instantiate(ball,v3,Quaternion.identity) as GameObject;
        myPachinkoBall = myBall.GetComponent<PachinkoBall>();
        myPachinkoBall.pm = this;
        myPachinkoBall.used = false;

        GameManager.addCoins(-coinsNeeded);
        GameManager.coinsSpentOnPachinko += coinsNeeded;
        GameManager.Save();
        coinsUsed += coinsNeeded;
        coins.text = "" + GameManager.coins;
    }



    /// <summary>
    /// Only the "Smashy" slot is a win. Any other slot only flashes the button and plays a notice,
    /// and only when the player can no longer afford a ball. The analytics name uses the count
    /// taken before this unlock: with 3 unlocked it is "PachinkoWin3".
    /// </summary>
    public void slot(string s)
    {//triggered by trigger in pachinko

        if (s.Equals("Smashy"))
        {
            string eventName = "PachinkoWin" + GameManager.howManySmashiesUnlocked();
            Dictionary<string, object> eventParams = new Dictionary<string, object>();
            eventParams.Add("Coins it took", GameManager.coinsSpentOnPachinko);
            Analytics.CustomEvent(eventName, eventParams);
            AudioManager.instance.playSound(smashyCries[smashyChoice]);
            GameManager.unlockedsmashies[smashyChoice] = true;
            flavor.text = "You unlocked " + GameManager.smashies[smashyChoice] + "!!!";
            got_the_smashy = true;
            GUIManager.newSmashy = smashyChoice;
            getSlot(true);
            AudioManager.instance.playSound(winFX);
            // Zeroing the saved prize and spend lets setSlots draw a new prize on the next visit.
            GameManager.pachinkoSmashy = 0;
            GameManager.coinsSpentOnPachinko = 0;
            GameManager.Save();
        }else if (GameManager.coins < coinsNeeded)
        {
            button.GetComponent<Animator>().SetTrigger("flash");
            AudioManager.instance.playSound(notifySFX);
        }
    }

    /// <summary>
    /// A win moves the prize mesh from the pocket onto the trophy at four times its scale, and a
    /// loss does nothing. It depends on setSlots having created mesh.
    /// </summary>
    void getSlot(bool win)
    {
        if (win)
        {
            winbar.SetActive(true);
            trophy.GetComponent<Animation>().Play();
            mesh.transform.SetParent(trophy);
            mesh.transform.localScale = mesh.transform.localScale * 4f;
            mesh.transform.localPosition = Vector3.zero;
        }
        
    }

    /// <summary>
    /// The prize defaults to 1. Once prize 1 is owned, it collects locked indices from 1 upward,
    /// leaving out three names, and draws from them at random. Picks 11, 4 and 6 are drawn again
    /// unless more than four are unlocked. If no index is left, the choice stays 1.
    /// </summary>
    public void setSlots()
    {

        List<int> choices = new List<int>();
        int myRandomNumber = 1;
        smashyChoice = 1;
        if (GameManager.unlockedsmashies[1])
        {
            for (int i = 1; i < GameManager.smashies.Length; i++)
            {
                if (GameManager.unlockedsmashies[i] == false && !GameManager.smashies[i].Equals("Steve") && !GameManager.smashies[i].Equals("Greedy") && !GameManager.smashies[i].Equals("Ixmenia") )
                {
                    choices.Add(i);
                }
            }
            
            
            bool find = false;
            while (choices.Count > 0 && !find)
            {
                myRandomNumber = UnityEngine.Random.Range(0, choices.Count);
                smashyChoice = (choices.ToArray())[myRandomNumber];

                if (!(smashyChoice == 11 || smashyChoice == 4 || smashyChoice == 6) || GameManager.howManySmashiesUnlocked() > 4)
                {
                    find = true;
                }
            }
        }

        

        // An existing pocket in the scene is reused. Otherwise the peg layout is indexed by
        // unlocked count minus one, so 3 unlocked gives pegs[2]. Before prize 1 is owned, pegs[0]
        // is used.
        pocket = GameObject.Find("SmashyPocket");
        if (pocket == null)
        {
            if (pegs[GameManager.howManySmashiesUnlocked()-1] != null && GameManager.unlockedsmashies[1] == true)
            {
                Instantiate(pegs[GameManager.howManySmashiesUnlocked()-1]);
            } else
            {
                Instantiate(pegs[0]);
            }
            
            pocket = GameObject.Find("SmashyPocket");
        }

        // A saved prize other than 12 overrides the draw. It is saved again below, so the same
        // prize returns on every visit until it is won.
        if (GameManager.pachinkoSmashy > 0 && GameManager.pachinkoSmashy != 12) { smashyChoice = GameManager.pachinkoSmashy; }

        mesh = Instantiate(GameManager.smashyResourceLoader(smashyChoice));
        if (pocket.transform.childCount > 0)
        {
            // The mesh goes under the pocket's first child when the pocket has one.
            mesh.transform.parent = pocket.transform.GetChild(0);
        } else
        {
            mesh.transform.parent = pocket.transform;
        }
        mesh.transform.localPosition = new Vector3(0, .3f, 0);
        mesh.transform.localScale = new Vector3(.85f, .85f, .85f);

        GameManager.pachinkoSmashy = smashyChoice; GameManager.Save();
    }

    /// <summary>
    /// Runs at most once, because it clears active, and after that Update ignores all input.
    /// </summary>
    public void retryButton()
    {
        if (active && GameManager.coins < coinsNeeded)
        {
            active = false;
            window.GetComponentInChildren<Text>().text = "OUT OF COINS";
            window.Play("windowSwitch");
        }
    }
    /// <summary>
    /// Plays "windowClose" when open is true and "windowOpen" when it is false.
    /// </summary>
    public void windowAnimate(bool open)
    {
        if (open)
        {
            window.Play("windowClose");
        } else
        {
            window.Play("windowOpen");
        }
    }

    /// <summary>
    /// Does nothing while a menu such as the tutorial has set GUIManager.smashymenu. Otherwise it
    /// restores the normal music before loading the menu.
    /// </summary>
    public void backToMenu()
    {
        if (!GUIManager.smashymenu)
        {
            if (music != null)
            {
                music.clip = normalMusic;
                music.Play();
            }
            Application.LoadLevel("menu");
        }
        
    }
}
