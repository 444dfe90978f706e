/*
 * On entering its animator state, re-enables the boss bricks and then picks a random attack.
 */
using UnityEngine;

public class BossIdleState : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		Boss.instance.enableBricks();
		Boss.instance.randomizeAttack();
	}
}
