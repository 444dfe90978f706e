using UnityEngine;

/// <summary>
/// Only power balls are able to destroy this brick.
/// Can regenerate if it's supposed to.
/// </summary>
public class BrickPower : MonoBehaviour, IBrick {

    private DestroyBrick brick;
    public AudioClip sound;
    public bool regen;
    private Rigidbody2D rigid;
    private bool collided;
    private float regenTime = 1f;

    void Start() {
        brick = GetComponent<DestroyBrick>();
        rigid = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// This brick only breaks if powerballed.
    /// </summary>
    /// <param name="b">Ball that hit it.</param>
    /// <param name="special">The ball's rank in smashiness.</param>
    public void Collide(Ball b, int special) {
        if (b != null && b.powerBall()) {
            AudioManager.instance.playSound(sound);
            ParticleManager.instance.breakBrick(transform.position, 5);
            Shake.instance.shake(0.5f, 1);
            if (!regen) {
                brick.die();
            }
            else {
                GetComponent<MeshRenderer>().enabled = false;
                Invoke("TurnVisible", regenTime);
            }
        }
    }

    public void TurnVisible() {
        GetComponent<MeshRenderer>().enabled = true;
    }
}
