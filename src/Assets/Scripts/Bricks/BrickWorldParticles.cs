/*
 * Each frame, follows the target's x while pinning y to 0 and z to 15.
 */
using UnityEngine;

public class BrickWorldParticles : MonoBehaviour {

    public Transform x;

    void Update() {
        transform.position = new Vector3(x.position.x, 0 , 15);
    }
}
