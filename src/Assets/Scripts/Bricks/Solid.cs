using UnityEngine;

/// <summary>
/// Tough material that doesn't buckle under attack.
/// </summary>
public class Solid : MonoBehaviour, IBrick {

    private DestroyBrick me;
    

    // Use this for initialization
    void Start() {
        me = GetComponent<DestroyBrick>();
    }

    /// <summary>
    /// Can only be destroyed by power balls.
    /// </summary>
    /// <param name="special">The ball's rank in smashiness.</param>
    public void Collide(Ball b, int special) {
        if (special > 1) {
            AudioManager.instance.playSound(1);
            ParticleManager.instance.breakBrick(transform.position, 7);
            Shake.instance.shake(0.5f, 1);
            me.die();
        }
    }
}
