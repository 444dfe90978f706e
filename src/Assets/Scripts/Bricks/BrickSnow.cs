using UnityEngine;

/// <summary>
/// This brick is soft and squishy.
/// </summary>
public class BrickSnow : MonoBehaviour, IBrick {
    public DestroyBrick brick;

    /// <summary>
    /// Slows down balls and is destroyed.
    /// </summary>
    /// <param name="b">Ball that hit it.</param>
    /// <param name="special">The ball's rank in smashiness.</param>
    public void Collide(Ball b, int special) {
        if (b != null) {
            if (b.ability.GetType() == typeof(SmashyFire) || b.ability.GetType() == typeof(SmashyPuff)) {
                if (b.special == 0) {
                }
            }
            else {
                b.rigid.velocity = b.rigid.velocity * 0.8f;
            }
            AudioManager.instance.playSound(23);
            ParticleManager.instance.breakSnow(transform.position);
            brick.die();

        }
    }
}
