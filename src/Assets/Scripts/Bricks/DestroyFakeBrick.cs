/*
 * Removes itself when an "explosion" trigger touches it, with no scoring.
 */
using UnityEngine;

public class DestroyFakeBrick : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.CompareTag("explosion")) {
            Destroy(gameObject);
        }
    }
}
