/*
 * Breaks only when a ball comes from the side of child 2, judged by which of children 2 and 3 is
 * nearer, or when special is 2; the dead flag stops a second break.
 */
using UnityEngine;

public class OneSidedBrick : MonoBehaviour, IBrick {

    private DestroyBrick me;
    private bool dead;

    void Start() {
        me = GetComponent<DestroyBrick>();
    }

    public void Collide(Ball b, int special) {
        if (!dead) {
            if ((b != null && checkSide(b.transform.position)) || special == 2) {
                AudioManager.instance.playSound(1);
                ParticleManager.instance.breakBrick(transform.position, 0);
                ParticleManager.instance.breakBrick(transform.position, 7);
                Shake.instance.shake(0.5f, 1);
                dead = true;
                me.die(b);
            }
        }
    }

    public bool checkSide(Vector3 pos) {
        // Needs at least four children; distances use only x and y.
        return !dead && Vector2.Distance(transform.GetChild(2).position, pos) < Vector2.Distance(transform.GetChild(3).position, pos);
    }

    void destroy() {
        AudioManager.instance.playSound(1);
        ParticleManager.instance.breakBrick(transform.position, 0);
        Shake.instance.shake(1, 1);
        dead = true;
        me.die();
    }
}
