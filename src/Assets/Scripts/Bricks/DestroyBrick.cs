/*
 * Sends hits from balls and "death" objects to the brick's IBrick behaviour, or kills the brick
 * directly when it has none. die and dieTime do their bookkeeping once per brick. They credit the
 * combo to the last ball, play default effects only for plain bricks, spawn coins, report the kill
 * to GameplayManager and schedule destruction. Whether the brick holds a coin is fixed in Awake,
 * before any hit. Behaviour components call back into die or dieTime themselves when they decide
 * to break.
 */
using UnityEngine;

/// <summary>
/// Manages the destruction of a brick. Should be attached as root component to all bricks.
/// </summary>
public class DestroyBrick : MonoBehaviour {

    /// <summary>
    /// Set by the first die or dieTime call, so a brick is scored, counted and given coins only
    /// once.
    /// </summary>
    [HideInInspector]
    public bool dead;
    private bool combo;
    /// <summary>
    /// Static, so every brick shares it: a random brick gets a coin with odds of 1 in COIN_CHANCE,
    /// 1 in 25 by default.
    /// </summary>
    public static int COIN_CHANCE = 25;
    public bool forceCoin;
    public bool noCoin;
    [HideInInspector]
    public IBrick brick;
    private bool coin;
    [HideInInspector]
    public Color brickColor;
    /// <summary>
    /// The last ball to touch the brick. It is set before each collide or die, so scoring and coins
    /// credit that ball.
    /// </summary>
    [HideInInspector]
    public Ball b;
    public bool ignoreScore;
    /// <summary>
    /// When false, the kill still adds to bricksDestroyed but killBrick is not called.
    /// </summary>
    public bool destroyMe = true;

    /// <summary>
    /// setCoin runs first and reads GameplayManager.instance, which must already exist unless
    /// forceCoin or noCoin is set.
    /// </summary>
    void Awake() {
        setCoin();
        brick = (IBrick)gameObject.GetComponent(typeof(IBrick));
    }

    /// <summary>
    /// The behaviour receives the strength and decides whether to die; without a behaviour, every
    /// hit kills.
    /// </summary>
    private void collide(int strength) {
        if (brick != null) {
            brick.Collide(b, strength);
        }
        else {
            die();
        }
    }

    void OnCollisionEnter2D(Collision2D other) {

        GameObject go = other.gameObject;
        // Overwritten on every contact; it is null when the object has no Ball, so such a kill
        // credits no combo and drops no coin.
        b = go.GetComponent<Ball>();

        if (go.CompareTag("circle")) {
            collide(b.special);
        }
        else if (other.gameObject.CompareTag("death")) {
            // Death objects always hit with a fixed strength of 1.
            collide(1);
        }
    }

    /// <summary>
    /// Runs on every physics step while a ball stays in contact, so the behaviour gets a hit on
    /// each step.
    /// </summary>
    void OnCollisionStay2D(Collision2D other) {

        GameObject go = other.gameObject;
        b = go.GetComponent<Ball>();

        if (go.CompareTag("circle")) {
            collide(b.special);
        }
    }

    void OnTriggerEnter2D(Collider2D other) {

        GameObject go = other.gameObject;
        b = go.GetComponent<Ball>();
        // Trigger colliders may sit on a child of the ball, so the parent chain is searched as
        // well.
        if (b == null) {
            b = go.GetComponentInParent<Ball>();
        }

        if (go.CompareTag("circle")) {
            collide(b.special);
        }
        else if (other.gameObject.CompareTag("death")) {
            collide(1);
        }

    }

    /// <summary>
    /// Hits the brick on behalf of a given ball with a chosen strength, going through the same
    /// behaviour check as a contact.
    /// </summary>
    public void explode(Ball ball, int strength) {
        b = ball;
        collide(strength);
    }

    public void die(Ball ball) {
        b = ball;
        die();
    }

    public void die() {
        if (!dead) {
            dead = true;

            // With ignoreScore set, the ball's comboCount is skipped, but the running combo still
            // grows by one.
            if (b != null) {
                if (!ignoreScore) {
                    b.comboCount(transform.position);
                }
                else {
                    Ball.runningcombo = true;
                    Ball.combocount++;
                }
            }

            // Bricks with a behaviour play their own effects in Collide, so these defaults are
            // only for plain bricks.
            if (brick == null) {
                if (coin) {
                    ParticleManager.instance.breakCoin(transform.position);
                }
                else {
                    ParticleManager.instance.breakBrick(transform.position, 1);
                }
                AudioManager.instance.playSound(1);
                Shake.instance.shake(0.5f, 1);
            }

            if (GameplayManager.instance != null) {
                // Coins drop only when a ball is credited with the kill.
                if (coin && b != null) {
                    AudioManager.instance.playSound(12);
                    // A multiplier of 3 or more spawns three coins. The 2.999 threshold still
                    // matches a value just under 3.0 caused by float rounding.
                    if (GameplayManager.instance.scoreMultiplier >= 2.999f) {
                        for (int i = 0; i < 3; i++) {
                            GameplayManager.instance.spawnCoin(transform.position + new Vector3(0, 0, 0.1f));
                        }
                    }
                    else {
                        GameplayManager.instance.spawnCoin(transform.position + new Vector3(0, 0, 0.1f));
                    }
                }
                if (destroyMe) {
                    GameplayManager.instance.killBrick();
                }
                GameplayManager.instance.bricksDestroyed++;
            }

            Destroy(this.gameObject, 0.001f);
        }
        else if (gameObject != null) {
            Destroy(this.gameObject, 0.001f);
        }
    }

    public void dieTime(Ball ball, float t) {
        b = ball;
        dieTime(t);
    }

    /// <summary>
    /// Does the same bookkeeping as die, but the object stays for t seconds. A repeat call does
    /// nothing at all.
    /// </summary>
    public void dieTime(float t) {
        if (!dead) {
            dead = true;

            if (b != null) {
                if (!ignoreScore) {
                    b.comboCount(transform.position);
                }
                else {
                    Ball.runningcombo = true;
                    Ball.combocount++;
                }
            }

            if (brick == null) {
                if (coin) {
                    ParticleManager.instance.breakCoin(transform.position);
                }
                else {
                    ParticleManager.instance.breakBrick(transform.position, 1);
                }
                AudioManager.instance.playSound(1);
                Shake.instance.shake(0.5f, 1);
            }

            if (GameplayManager.instance != null) {
                if (coin && b != null) {
                    AudioManager.instance.playSound(12);
                    if (GameplayManager.instance.scoreMultiplier >= 2.999f) {
                        for (int i = 0; i < 3; i++) {
                            GameplayManager.instance.spawnCoin(transform.position + new Vector3(0, 0, 0.1f));
                        }
                    }
                    else {
                        GameplayManager.instance.spawnCoin(transform.position + new Vector3(0, 0, 0.1f));
                    }
                }
                if (destroyMe) {
                    GameplayManager.instance.killBrick();
                }
                GameplayManager.instance.bricksDestroyed++;
            }

            Destroy(this.gameObject, t);
        }
    }

    /// <summary>
    /// Determines if the brick should spawn a coin when it breaks.
    /// </summary>
    void setCoin() {
        // A forced coin skips the random roll. This branch needs a BrickAnimation component, while
        // the random branch checks for one.
        if (forceCoin) {
            coin = true;
            GetComponent<BrickAnimation>().matNum = -1;
            GetComponentInChildren<MeshRenderer>().sharedMaterial = ParticleManager.instance.mats[3];
        }
        else if (noCoin) {
        }
        else if (GameplayManager.instance.rand == null) {
        }
        else if (GameplayManager.instance.rand.Next(0, COIN_CHANCE) == 0 && gameObject.GetComponent<BrickAnimation>() != null) {
            coin = true;
            GetComponent<BrickAnimation>().matNum = -1;
            GetComponentInChildren<MeshRenderer>().sharedMaterial = ParticleManager.instance.mats[3];
        }
    }
}
