/*
 * Swings the brick back and forth: after sequenceNum/1.5 s it rotates by spin until 180 of spin.z
 * is used, waits holdingTime, then turns the other way. Nothing moves before the 3 s Activate.
 */
using UnityEngine;

public class RotateBrick : MonoBehaviour {

    public Vector3 spin;
    public float holdingTime;
    public int sequenceNum;

    private bool active;
    private Transform me;
    private float totalRotation;
    private int direction;
    private bool turn;

    void Start() {
        me = GetComponent<Transform>();

        Invoke("Turning", sequenceNum/1.5f);
        turn = false;
        totalRotation = 180;
        direction = 1;
        active = false;
        Invoke("Activate", 3f);
    }

    void Update() {

        if (turn && active) {
            if (totalRotation > 0) {
                me.Rotate(spin * direction * Time.deltaTime * 100);
                // Only spin.z counts toward the 180, so with spin.z at 0 a turn never ends.
                totalRotation -= spin.z * Time.deltaTime * 100;
            }
            else {
                turn = false;
                Invoke("Turning", holdingTime);
                direction = -direction;
            }
        }

    }


    void Activate() {
        active = true;
    }

    void Turning() {
        turn = true;
        totalRotation = 180;
    }
}
