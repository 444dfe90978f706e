using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine;

/// <summary>
/// Teleports balls to their paired end.
/// </summary>
public class Portal : MonoBehaviour {

    public CircleCollider2D myCollider;
    public bool exitOnly;
    public Portal otherend;
    [HideInInspector]
    public Animation a;
    public AudioClip portalbloop;
    public bool limitMovement;

    private GameObject otherendObj;
    private GameObject[] portals;
    private bool active;

    void Awake() {
        a = GetComponent<Animation>();
        active = false;
        if (GameObject.FindGameObjectsWithTag("portal").Length == 2) {
            for (int i = 0; i < 2; i++) {
                portals = GameObject.FindGameObjectsWithTag("portal");
                if (portals[i] != gameObject) {
                    otherendObj = portals[i];
                    otherend = otherendObj.GetComponent<Portal>();
                }
            }
        }
        if (exitOnly) {
            GetComponentInChildren<ParticleSystem>().startColor = new Color(36 / 255f, 12 / 255f, 7 / 255f, 0.5f);
            GetComponentInChildren<SpriteRenderer>().color = new Color(36 / 255f, 12 / 255f, 7 / 255f, 0.5f);
            if (GameObject.FindGameObjectsWithTag("portal").Length >= 2) {
                otherend.gameObject.GetComponentInChildren<ParticleSystem>().startColor = new Color(8 / 255f, 69 / 255f, 16 / 255f, 0.5f);
                otherend.gameObject.GetComponentInChildren<SpriteRenderer>().color = new Color(8 / 255f, 69 / 255f, 16 / 255f, 0.5f);
            }
        }
        else {
            Invoke("Activate", 3f);
        }
    }

    void Start() {

    }

    void OnTriggerEnter2D(Collider2D other) {

        if (other.gameObject.CompareTag("circle") && active) {

            AudioManager.instance.playSound(portalbloop);

            Rigidbody2D go = other.GetComponent<Rigidbody2D>();
            Transform transGo = other.transform;

            if (go == null || GameManager.currentSmashy == GameManager.SmashyMonsterNames.SmashyFairy) {
                transGo = other.transform.root;
                if (GameManager.currentSmashy != GameManager.SmashyMonsterNames.SmashyFairy) {
                    go = other.transform.root.GetComponent<Rigidbody2D>();
                }
            }

            Vector2 velocity = go.velocity;

            a.Play();
            StartCoroutine(bloop(transGo, velocity));
        }
    }

    IEnumerator bloop(Transform go, Vector2 velocity) {
        disable();
        otherend.disable();
        otherend.a.Play();
        AudioManager.instance.playSound(portalbloop);

        go.position += otherend.transform.position + new Vector3(0, 0.45f, 0) - transform.position;
        go.position = new Vector3(go.position.x, go.position.y, 0);
        
        if (limitMovement) {
            go.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
        Animator[] anims = go.GetComponentsInChildren<Animator>();
        for (int i = 0; i < anims.Length; i++) {
            anims[i].SetTrigger("jump");
        }

        yield return null;
    }

    public void disable() {
        transform.GetChild(0).gameObject.SetActive(true);
        myCollider.enabled = false;
        Invoke("enable", 1);
    }

    public void enable() {
        myCollider.enabled = true;
    }

    public void Activate() {
        active = true;
    }
}
