/*
 * Animator state behaviour that invokes OnReelGlowComplete each time the animator exits the state
 * it is attached to.
 */
using UnityEngine;
using UnityEngine.Events;

public class SlotMachineReelPopBehaviour : StateMachineBehaviour
{
	public UnityEvent OnReelGlowComplete = new UnityEvent();
	
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		OnReelGlowComplete.Invoke(); 
	}
}
