/*
 * Turns a ball hit into extra trampolines: the first hit sets collided so repeat hits are ignored,
 * then a coroutine adds trampolines one at a time before the brick dies or, with regen, hides and
 * returns after regenTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds trampolines when hit.
/// </summary>
public class BrickTrampolineUp : MonoBehaviour, IBrick {

    private DestroyBrick brick;
    public AudioClip sound;
    public bool regen;
    private Rigidbody2D rigid;
    private bool collided;
    public int trampolines = 5;
    private float regenTime = 1f;

    void Start() {
        brick = GetComponent<DestroyBrick>();
        rigid = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Any ball that hits this brick adds trampolines.
    /// </summary>
    /// <param name="b">Ball that hit it.</param>
    /// <param name="special">The ball's rank in smashiness.</param>
    public void Collide(Ball b, int special) {
        if (b != null && !collided) {
            collided = true;
            AudioManager.instance.playSound(sound);
            ParticleManager.instance.breakBrick(transform.position, 5);
            Shake.instance.shake(0.5f, 1);
            StartCoroutine(increaseTrampolines(trampolines));
        }
    }
    
    /// <summary>
    /// With the default 5, one trampoline is added every 0.1 s, so the brick goes away about 0.5 s
    /// after the hit.
    /// </summary>
    IEnumerator increaseTrampolines(int n) {
        print("hoi");
        for (int i = 0; i < n; i++) {
            yield return new WaitForSeconds(0.1f);
            GameplayManager.instance.addTrampolines(1);
        }
        yield return new WaitForSeconds(0f);
        if (!regen) {
            brick.die();
        }
        else {
            GetComponent<MeshRenderer>().enabled = false;
            Invoke("TurnVisible", regenTime);
        }
    }

    public void TurnVisible() {
        GetComponent<MeshRenderer>().enabled = true;
        // Clearing collided here is what lets a regenerated brick be hit again; while hidden it
        // still ignores hits.
        collided = false;
    }
}
