/*
 * On its first hit, plays break effects, hides its first child and lets DestroyBrick score it,
 * with the object kept for 0.35 s. 0.3 s after the hit, it spawns an explosion credited to the
 * ball that hit it.
 */
using UnityEngine;

/// <summary>
/// When touched it creates an explosion and kills itself.
/// </summary>
public class ExplodeBrick : MonoBehaviour, IBrick {

    private DestroyBrick brick;
    private MeshRenderer mesh;
    private bool dead;
    private Ball ball;

    void Start() {
        brick = GetComponent<DestroyBrick>();
        mesh = GetComponent<MeshRenderer>();
    }

    public void Collide(Ball b, int special) {
        // dead stops later hits, such as contacts repeated every step, from setting off more
        // explosions.
        if (!dead) {
            ball = b;
            dead = true;
            AudioManager.instance.playSound(1);
            ParticleManager.instance.breakBrick(transform.position, 1);
            transform.GetChild(0).gameObject.SetActive(false);
            // The 0.35 s delay keeps the object alive past the 0.3 s splode, which still reads its
            // position.
            brick.dieTime(0.35f);
            Invoke("splode", 0.3f);
        }
    }

    void splode() {
        GameplayManager.instance.spawnExplosionQuick(transform.position, ball);
    }
}
