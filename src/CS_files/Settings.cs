/*
 * Drives the settings and achievements panels. Awake copies saved flags into the toggles and
 * statics: index 0 is low graphics, 1 sound effects, 2 music and 3 combo. The toggle handlers
 * write back to GameManager.settings, and closing the settings panel saves. Both panels use
 * ChooseWorld.able as a lock, so only one opens at a time. Achievement rows are built once, by a
 * coroutine started the first time that panel is toggled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Soomla.Store;


public class Settings : MonoBehaviour
{
    public GameObject okbutton;
    public GameObject achievements;
    public GameObject achievementNode;
    public GameObject everything;
    public GameObject twoseventy;
    public Transform slider;
    /// <summary>
    /// Vertical gap between achievement rows, in slider-local units.
    /// </summary>
    private float distanceBetween = .8f;
    private float prevpoint;
    public Toggle graphics;
    public Text text;
    public Toggle sfx, music, combo;
    public Transform gear;
    public Text restoretext;
    /// <summary>
    /// Set by restoredTransaction, after which restorePurchases does nothing.
    /// </summary>
    bool restored = false;
    public Transform trophy;
    public GameObject nebula;
    public static Settings instance;

    // Use this for initialization
    void Awake()
    {
        LevelStyle.simple = GameManager.settings[0];
        graphics.isOn = GameManager.settings[0];
        sfx.isOn = GameManager.settings[1];
        music.isOn = GameManager.settings[2];
        combo.isOn = GameManager.settings[3];

        instance = this;
    }
    void Start()
    {
        Achievements.Begin();

        if (LevelStyle.simple)
        {
            text.text = "GRAPHICS: LOW";
        }
        else
        {
            text.text = "GRAPHICS: HIGH";
        }

        nebula.SetActive(!GameManager.settings[0]);

        // Runs once per save: FLAGS[5] is set and saved before toggle270 is called. It is skipped
        // while GameManager.update is set.
        if (GameManager.totalStars() >= 270 && GameManager.FLAGS[5] == false && GameManager.update == false)
        {
            GameManager.FLAGS[5] = true;
            GameManager.Save();
            toggle270();
        }
    }
    // Update is called once per frame
    void Update()
    {
        gear.Rotate(0, 0, 1);

        // Resets every frame, then wobbles between -15 and 15 degrees about y while achievements
        // are shown.
        trophy.rotation = Quaternion.Euler(0, 0, 0);
        if (achievements.activeSelf)
        {
            trophy.rotation = Quaternion.Euler(0, Mathf.Cos(Time.time * 5f) * 15f, 0);
        }
    }


    bool spawnedAchievements = false;

    /// <summary>
    /// Builds one row per frame. stack marks groups that already show an unfinished entry, so each
    /// group lists its completed entries and only its first unfinished one, and group 0 is never
    /// limited. Index 25 is never shown. Groups must be below 5. Rows step down from 2.5, so row 2
    /// sits at 2.5 - 1.6 = 0.9.
    /// </summary>
    public IEnumerator spawnAchievements()
    {
        
        bool[] stack = new bool[5];
        int offset = 0;
        int row = 0;
        foreach (Cheevo c in Achievements.achievements.Values)
        {
            int i = c.index;
            int progress = GameManager.achievements[i];
            int group = c.group;
            
            if (group == 0 || !stack[group])
            {
                if (Achievements.achievements[i].index != 25)
                {
                    GameObject a = Instantiate(achievementNode);
                    a.transform.parent = slider;
                    a.transform.localPosition = new Vector3(0, -distanceBetween * row + 2.5f + offset * distanceBetween, -3);
                    if (progress == -1)
                    {
                        a.GetComponent<AchievementNode>().SpawnComplete(i);
                    }
                    else
                    {
                        a.GetComponent<AchievementNode>().Spawn(i);
                        stack[group] = true;
                    }
                    // row advances only for spawned nodes, so skipped entries leave no gap.
                    row++;
                }

            }
            yield return null;
        }
    }

    public void toggle270()
    {
    }

    /// <summary>
    /// Acts only if this panel is already open or no panel holds the lock. Opening clears
    /// ChooseWorld.able, and closing restores it and saves. The OK button hides while the panel is
    /// open, but only on an unlocked world.
    /// </summary>
    public void toggleSettings(bool toggle)
    {

        if (transform.GetChild(0).gameObject.activeSelf || ChooseWorld.able)
        {
            transform.GetChild(0).gameObject.SetActive(toggle);
            if (!toggle){
                GameManager.Save();
            }
            if (GameManager.unlockedworlds[GameManager.currentworld])
            {
                okbutton.SetActive(!toggle);
            }
            ChooseWorld.able = !toggle;
            if (AudioManager.instance != null) { AudioManager.instance.playSound(2); }
        }
    }

    /// <summary>
    /// Uses the same lock as settings, but closing this panel does not save.
    /// </summary>
    public void toggleAchievements(bool toggle)
    {
        if (achievements.activeSelf || ChooseWorld.able)
        {
            if (!spawnedAchievements)
            {
                spawnedAchievements = true;
                StartCoroutine(spawnAchievements());
            }
            
            achievements.SetActive(toggle);
            if (GameManager.unlockedworlds[GameManager.currentworld])
            {
                okbutton.SetActive(!toggle);
            }
            ChooseWorld.able = !toggle;
            if (AudioManager.instance != null) { AudioManager.instance.playSound(2); }
        }
    }


    /// <summary>
    /// Resyncs the graphics toggle whenever the object is enabled again.
    /// </summary>
    void OnEnable()
    {
        graphics.isOn = GameManager.settings[0];
    }

    /// <summary>
    /// unlock and clear both save and then reload the current scene, so it rebuilds from the
    /// changed data.
    /// </summary>
    public void unlockButton()
    {
        GameManager.unlockAll();
        GameManager.Save();
        Application.LoadLevel(Application.loadedLevel);
        ChooseWorld.able = true;
    }

    public void clearButton()
    {
        GameManager.Clear();
        GameManager.Save();
        Application.LoadLevel(Application.loadedLevel);
        ChooseWorld.able = true;
    }

    /// <summary>
    /// On means low graphics, and the nebula shows only on high.
    /// </summary>
    public void toggleGraphics(bool toggle)
    {
        GameManager.settings[0] = toggle;
        LevelStyle.simple = toggle;
        if (LevelStyle.simple)
        {
            text.text = "GRAPHICS: LOW";
        }
        else
        {
            text.text = "GRAPHICS: HIGH";
        }
        if (LevelStyle.instance != null) { LevelStyle.instance.swapStyle(); }
        nebula.SetActive(!GameManager.settings[0]);
        if (AudioManager.instance != null) { AudioManager.instance.playSound(2); }

    }

    public void toggleSFX(bool toggle)
    {
        GameManager.settings[1] = toggle;
        AudioManager.settingenabled = toggle;
        if (AudioManager.instance != null) { AudioManager.instance.playSound(2); }
    }

    public void toggleCombo(bool toggle)
    {
        GameManager.settings[3] = toggle;
        AudioManager.comboenabled = toggle;
        if (AudioManager.instance != null) { AudioManager.instance.playSound(2); }
    }

    /// <summary>
    /// Mutes through volume, so playback keeps going. It only affects an object named "Music".
    /// </summary>
    public void toggleMusic(bool toggle)
    {
        GameManager.settings[2] = toggle;
        GameObject g = GameObject.Find("Music");
        if (g != null)
        {
            if (toggle == true)
            {
                g.GetComponent<AudioSource>().volume = 1;
            }
            else
            {
                g.GetComponent<AudioSource>().volume = 0;
            }
        }
        if (AudioManager.instance != null) { AudioManager.instance.playSound(2); }
    }

    public void watchCredits()
    {
        ChooseWorld.able = true;
        Application.LoadLevel("credits");
    }

    /// <summary>
    /// Sends only the request. The text changes again only when restoredTransaction runs.
    /// </summary>
    public void restorePurchases()
    {
        if (!restored)
        {
            SoomlaStore.RestoreTransactions();
            restoretext.text = "RESTORE REQUESTED";
        }
    }

    public void restoredTransaction()
    {
        restoretext.text = "RESTORED!";
        restored = true;
    }

    public void SendEmail()
    {

        string email = "feedback@studio.example";
        string subject = MyEscapeURL("FEEDBACK");
        string body = MyEscapeURL("Smashy Brick sucks I hope you die.");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    /// <summary>
    /// EscapeURL turns spaces into "+", which a mailto link would keep literally, so they become
    /// %20.
    /// </summary>
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
