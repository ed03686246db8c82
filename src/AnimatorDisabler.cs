/*
 * Turns off the assigned Animator and then this component once disableDelay seconds (10 by
 * default) have passed since Awake, which stops both per-frame costs.
 */
using UnityEngine;

public class AnimatorDisabler : MonoBehaviour 
{
    public Animator animator;
    public float disableDelay = 10.0f;
    private float disableTime = 0.0f;
    
	void Awake()
    {
        disableTime = Time.time + disableDelay;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(Time.time > disableTime)
        {
            animator.enabled = false;
            enabled = false;
        }
	}
}
