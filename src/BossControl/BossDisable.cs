/*
 * When its animator state is entered, calls Boss.instance.disableBricks.
 */
using UnityEngine;

public class BossDisable : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		Boss.instance.disableBricks();
	}
}
