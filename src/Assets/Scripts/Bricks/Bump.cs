/*
 * Pushes a colliding "circle" away from its own center, plays its animation and shakes the screen;
 * with power set, it also activates the ball.
 */
using UnityEngine;

public class Bump : MonoBehaviour {

    public Animation a;
    public float force;
    public bool power;

    void OnCollisionEnter2D(Collision2D other) {
        if (other.gameObject.CompareTag("circle")) {
            AudioManager.instance.playSound(20);
            Rigidbody2D rigid = other.transform.GetComponentInParent<Rigidbody2D>();
            // The push is the unit direction away from the bump, scaled by force times 100.
            rigid.AddForce((other.transform.position - transform.position).normalized * force * 100);
            Ball b = other.transform.GetComponentInParent<Ball>();
            if (b != null && power) {
                b.activate();
            }
            a.Play();
            Shake.instance.shake(1, 1);
        }
    }
}
