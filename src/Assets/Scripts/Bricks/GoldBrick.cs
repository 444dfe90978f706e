using UnityEngine;

public class GoldBrick : MonoBehaviour, IBrick {

    private DestroyBrick me;

    // Use this for initialization
    void Start () {
        me = GetComponent<DestroyBrick>();
	}

    /// <summary>
    /// Just spawns coins and then destroys itself.
    /// </summary>
    /// <param name="special">The ball's rank in smashiness.</param>
    public void Collide(Ball b, int special) {
        // Stops a second hit from spawning more coins while the brick is dying.
        if (me.dead) return;
        // The integer upper bound is exclusive, so one to three coins.
        int coins = Random.Range(1, 4);
        for (int i = 0; i < coins; i++) {
            GameplayManager.instance.spawnCoin(transform.position + new Vector3(0, 0, 0.1f));
        }
        AudioManager.instance.playSound(1);
        ParticleManager.instance.breakCoin(transform.position);
        Shake.instance.shake(0.5f, 1);
        me.die();
    }
}
