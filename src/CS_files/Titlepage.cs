/*
 * Plays the title intro on timers and then loads the worlds scene. Start schedules a shake at 0.5
 * s, an explosion at 3, the sprite reveal at 3.2, the brick animation at 4.5 and the scene change
 * at 5.5. It also loads saved data once and copies settings into the audio and style statics.
 */
using UnityEngine;

public class Titlepage : MonoBehaviour {

    public AudioClip crumble;
    public GameObject explosion;
    public AudioSource music;
    public Animation brickanim;
    public Sprite smashyBrick; 
    void Start () {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }
        BrickAnimation[] ba = FindObjectsOfType<BrickAnimation>();
        for (int i = 0; i < ba.Length; i++)
        {
            ba[i].Lerp();
        }
        Invoke("First", .5f);
        Invoke("boom", 3);
        Invoke("boom2", 3.2f);
        Invoke("Next", 5.5f);
        Invoke("anim", 4.5f);

        if (!GameManager.loaded)
        {
            GameManager.Load();
            // A saved current character that is not unlocked falls back to index 0.
            if (GameManager.unlockedsmashies[GameManager.currentSmashy] == false)
            {
                GameManager.currentSmashy = 0;
            }
        }

        LevelStyle.simple = GameManager.settings[0];
        AudioManager.settingenabled = GameManager.settings[1];
        AudioManager.comboenabled = GameManager.settings[3];

        Music.instance.setVolume(1f);
        Fade.skip = true;

        GetComponent<MyV4VC>().Initialize();
        print(GameManager.totalStarsInLatestGroup());
        ChooseLevel.StarsForBonus = GameManager.totalStarsInLatestGroup();
    }

    void boom()
    {
        Instantiate(explosion, transform.position, Quaternion.Euler(0f, 0f, Random.Range(0, 360)));
        music.Play();

        AudioManager.instance.playSound(5);
        AudioManager.instance.playSound(4);

        // The new sprite starts transparent and becomes opaque 0.2 s later in boom2.
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        GetComponent<SpriteRenderer>().sprite = smashyBrick;
        
    }
    void boom2()
    {
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
    }

    void OnCollisionStay2D(Collision2D other)
    {
        // Everything that touches this object must carry DestroyBrick.
        other.gameObject.GetComponent<DestroyBrick>().die();
    }

    void First()
    {
        Shake.instance.shake(15f, .5f);
        GetComponent<AudioSource>().PlayOneShot(crumble);
    }

    void Next()
    {
        GetComponent<Animation>().Play();
        Invoke("deeeestroy",1);
        Application.LoadLevel("worlds");
    }

    void anim()
    {
        brickanim.Play();
    }

    void deeeestroy()
    {
        Destroy(gameObject);
    }
    
}
