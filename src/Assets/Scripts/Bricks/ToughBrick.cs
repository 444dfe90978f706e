/*
 * A weak hit (special at most 1) strips the outline brick, then 0.1 s later soften hands over to
 * the self brick and removes this component; hits in that gap are ignored. A stronger hit calls
 * superDie, which destroys both at once.
 */
using UnityEngine;

public class ToughBrick : MonoBehaviour, IBrick {

    public DestroyBrick outline;
    public DestroyBrick self;
    private bool tough = true;
    private bool outlineIntact = true;

    public void Collide(Ball ball, int special) {
        if (special <= 1) {
            if (tough) {
                if (outlineIntact) {
                    outlineIntact = false;
                    // The outline is pointed at this component and given self's b before its die
                    // call.
                    outline.brick = this;
                    
                    Invoke("soften", 0.1f);
                    ParticleManager.instance.breakBrick(transform.position, 4);
                    outline.b = self.b;
                    AudioManager.instance.playSound(1);
                    Shake.instance.shake(0.5f, 1);
                    outline.die();
                }
            }
            else {
                ParticleManager.instance.breakBrick(transform.position, 1);
                AudioManager.instance.playSound(1);
                Shake.instance.shake(0.5f, 1);
                self.die();
            }
        }
        else {
            superDie();
        }
    }

    public void superDie() {
            ParticleManager.instance.breakBrick(transform.position, 1);
            ParticleManager.instance.breakBrick(transform.position, 4);
            AudioManager.instance.playSound(1);
            Shake.instance.shake(0.5f, 1);
            outline.die();
            self.enabled = true;
            self.die();
    }

    /// <summary>
    /// Once this component is removed, later hits no longer reach it; self is left enabled with its
    /// brick field cleared.
    /// </summary>
    void soften() {
        tough = false;
        self.enabled = true;
        self.brick = null;
        Destroy(this);
    }
}
