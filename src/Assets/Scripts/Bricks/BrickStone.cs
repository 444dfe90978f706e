/*
 * A two-hit brick: the first hit drops health from 1 to 0, swaps in the broken mesh and makes the
 * brick invincible for 0.5 s; a later hit at zero health destroys it unless it is still
 * invincible. Contact with a death-tagged object destroys it at any health.
 */
using UnityEngine;

/// <summary>
/// A brick with multiple hitpoints. When it loses all its hitpoints it is destroyed.
/// </summary>
public class BrickStone : MonoBehaviour, IBrick {

    public Mesh brokenstone;
    private bool invincible;
    private int health = 1;

    public void Collide(Ball b, int special) {
        // A ball closer than 1 unit is stopped on every hit, including the one that breaks the
        // brick.
        if (b != null && Vector2.Distance(b.transform.position, transform.position) < 1) {
            b.rigid.velocity = Vector2.zero;
        }
        if (health == 0) {
            if (!invincible) {
                AudioManager.instance.playSound(1);
                ParticleManager.instance.breakBrick(transform.position, 1);
                Shake.instance.shake(0.5f, 1);
                GetComponent<DestroyBrick>().die();
            }
            else {
                // A hit during the 0.5 s window only queues another vincible call.
                Invoke("vincible", 0.5f);
            }
        }
        else {
            health--;
            GetComponentInChildren<MeshFilter>().mesh = brokenstone;
            ParticleManager.instance.breakBrick(transform.position, 1);
            AudioManager.instance.playSound(1);
            Shake.instance.shake(0.5f, 1);
            invincible = true;
            Invoke("vincible", 0.5f);
        }
    }

    void OnCollisionEnter2D(Collision2D other) {

        if (other.gameObject.CompareTag("death")) {
            AudioManager.instance.playSound(1);
            ParticleManager.instance.breakBrick(transform.position, 1);
            Shake.instance.shake(0.5f, 1);
            GetComponent<DestroyBrick>().die();
        }
    }

    void vincible() {
        invincible = false;
    }
}
