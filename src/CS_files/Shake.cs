/*
 * Shakes this object around the position it had in Awake, then snaps it back. Each shake call
 * starts its own coroutine.
 */
using UnityEngine;
using System.Collections;

public class Shake : MonoBehaviour {
    public static Shake instance;
    public Vector3 startTransform;
    void Awake()
    {
        instance = this;
        startTransform = transform.position;
    }

    //shakes the obj its put on
    public void shake(float t, float strength)
    {
        StartCoroutine(screenshake(t, strength));
    }

    IEnumerator screenshake(float t, float strength)
    {
        float z = transform.position.z;
        while (t > 0)
        {
            // t drops by 10 per second, so t = 1 lasts about 0.1 s and 15 lasts 1.5 s. Offsets
            // reach strength/8.
            t -= .1f * 100 * Time.deltaTime;
            transform.position = new Vector2(startTransform.x, startTransform.y) + Random.insideUnitCircle * strength/8;
            transform.position += new Vector3(0,0,z);
            yield return null;
        }
        transform.position = startTransform;
    }

   
}
