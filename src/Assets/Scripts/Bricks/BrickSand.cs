/*
 * Slows a non-null ball that hits it and then breaks; fire and puff abilities are slowed only when
 * the ball's special is 0.
 */
using UnityEngine;

public class BrickSand : MonoBehaviour, IBrick {

    public DestroyBrick brick;

    public void Collide(Ball b, int special) {
        if (b != null) {
            if (b.ability.GetType() == typeof(SmashyFire) || b.ability.GetType() == typeof(SmashyPuff)) {
                if (b.special == 0) {
                    b.rigid.velocity = b.rigid.velocity * 0.65f;
                }
            }
            else {
                // Example: a velocity of (10, 4) halves to (5, 2).
                b.rigid.velocity = b.rigid.velocity * 0.5f;
            }
            AudioManager.instance.playSound(23);
            ParticleManager.instance.breakSand(transform.position);
            brick.die();

        }
    }
}
