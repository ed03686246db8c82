/*
 * Wraps an Animator so it runs only while being driven. Every SetBool or SetTrigger enables it and
 * pushes the timeout back, and Update disables it once the timeout lapses. It is not a component,
 * so its owner must call Update every frame. Example: a timeout of 10 and a trigger at 5 s keep
 * the Animator running until 15 s.
 */
using UnityEngine;

public class AnimatorOptimizer
{
    private Animator animator;
    private float timeout;
    private float timeoutTime;

    public AnimatorOptimizer(Animator anAnimator, float aTimeout = 10.0f)
    {
        animator = anAnimator;
        timeout = aTimeout;
        timeoutTime = Time.time + timeout;
    }

    private void EnableAnimator()
    {
        if (!animator.enabled)
        {
            animator.enabled = true;
        }
        timeoutTime = Time.time + timeout;
    }

    public void SetBool(string name, bool value)
    {
        EnableAnimator();
        animator.SetBool(name, value);
    }

    public void SetTrigger(string name)
    {
        EnableAnimator();
        animator.SetTrigger(name);
    }

    public void Update()
    {
        if (animator != null)
        {
            if (animator.enabled)
            {
                if (Time.time > timeoutTime)
                {
                    animator.enabled = false;
                }
            }
        }
    }
}
