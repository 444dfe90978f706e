/*
 * Shrinks when hit instead of dying: it counts as killed and plays "regen". After regenTime it
 * plays "regen2" and counts as a brick again. Hits are ignored while small is set or while the box
 * collider is a trigger.
 */
using UnityEngine;

/// <summary>
/// Temporarily destroys itself.
/// </summary>
public class RegenBrick : MonoBehaviour, IBrick {

    public float regenTime;
    private DestroyBrick brick;
    private DestroyBrick self;
    private BoxCollider2D r;
    private bool small;
    private Animation anim;
    public AudioClip regenSFX;
    private bool combo;

    void Start() {
        r = GetComponent<BoxCollider2D>();
        anim = GetComponent<Animation>();
    }

    public void Collide(Ball b, int special) {
        if (!r.isTrigger && !small) {
            small = true;
            AudioManager.instance.playSound(regenSFX);
            Shake.instance.shake(0.5f, 1);
            // combo is set by the first Disable, so only the first hit ever adds to a ball's
            // combo.
            if (b != null && !combo) {
                b.comboCount(transform.position);
            }
            Disable();
        }
    }

    void Disable() {
        combo = true;
        anim.Play("regen");
        Invoke("Enable", regenTime);
        if (GameplayManager.instance != null) {
            GameplayManager.instance.killBrick();
        }
    }

    void Enable() {
        // If the level is inactive, small stays true and the brick stays shrunk for good.
        if (LevelManager.instance.active) {
            small = false;
            anim.Play("regen2");
            if (GameplayManager.instance != null) {
                GameplayManager.instance.addBrick();
            }
        }
    }
}
