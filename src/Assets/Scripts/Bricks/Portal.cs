/*
 * Pairs two portal-tagged objects and moves a circle-tagged body entering one to the other,
 * keeping its offset. Only non-exit portals set active, 3 s after Awake, so an exit-only portal
 * can receive but never send. After a jump both portals drop their colliders for 1 s.
 */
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
        // Automatic pairing happens only with exactly two portal-tagged objects; otherwise
        // otherend keeps its inspector value.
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
            // The paired end is recoloured too, so this needs otherend set.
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

            Rigidbody2D rigid = other.GetComponent<Rigidbody2D>();
            Transform target = other.transform;

            // Without a Rigidbody2D on the collider, or for the SmashyFairy, the root transform is
            // moved; the root's Rigidbody2D is read only in the first case.
            if (rigid == null || GameManager.currentSmashy == GameManager.SmashyMonsterNames.SmashyFairy) {
                target = other.transform.root;
                if (GameManager.currentSmashy != GameManager.SmashyMonsterNames.SmashyFairy) {
                    rigid = other.transform.root.GetComponent<Rigidbody2D>();
                }
            }

            Vector2 velocity = rigid.velocity;

            a.Play();
            StartCoroutine(bloop(target, velocity));
        }
    }

    IEnumerator bloop(Transform target, Vector2 velocity) {
        disable();
        otherend.disable();
        otherend.a.Play();
        AudioManager.instance.playSound(portalbloop);

        // Shifts by the vector between the portals plus 0.45 up. Example: entrance at (0,0), exit
        // at (5,2), body at (0.2,0.1) ends at (5.2,2.55).
        target.position += otherend.transform.position + new Vector3(0, 0.45f, 0) - transform.position;
        target.position = new Vector3(target.position.x, target.position.y, 0);
        
        if (limitMovement) {
            // Needs a Rigidbody2D on the moved transform.
            target.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        }
        Animator[] anims = target.GetComponentsInChildren<Animator>();
        for (int i = 0; i < anims.Length; i++) {
            anims[i].SetTrigger("jump");
        }

        yield return null;
    }

    public void disable() {
        // Child 0 is switched on, and the collider stays off for 1 s so the body arriving at the
        // other end does not trigger it straight away.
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
