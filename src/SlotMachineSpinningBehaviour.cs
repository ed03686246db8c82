/*
 * Animator state behaviour that invokes OnSpinComplete each time the animator exits the state it
 * is attached to.
 */
using UnityEngine;
using UnityEngine.Events;

public class SlotMachineSpinningBehaviour : StateMachineBehaviour {

	public UnityEvent OnSpinComplete = new UnityEvent();
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		OnSpinComplete.Invoke(); 
	}

}
