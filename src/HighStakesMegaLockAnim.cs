/*
 * Drives a lock graphic's Animator, together with burst animators and particle effects.
 * SetEnabled(false) shows the lock; SetEnabled(true) hides it and, with particles, plays the
 * bursts. Start waits one frame and reapplies the queued state without effects, so a state set
 * before the first frame appears silently.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(BPParticleSystem))]
public class HighStakesMegaLockAnim : MonoBehaviour
{
    public Animator[] Bursts;
    public GameObject ParticleParent;
    private Animator LockAnim;
    /// <summary>
    /// Last requested state; it defaults to false, which shows the lock.
    /// </summary>
    private bool queuedEnabledState;
    private BPParticleSystem[] Particles;

    private void Awake()
    {
        LockAnim = GetComponent<Animator>();
        Particles = ParticleParent.GetComponentsInChildren<BPParticleSystem>();
    }

    private void Start()
    {
        StartCoroutine(WaitAFrame());
    }

    private System.Collections.IEnumerator WaitAFrame()
    {
        yield return null;
        SetEnabled(queuedEnabledState, false);
    }

    public bool GetCurrentState()
    {
        return queuedEnabledState;
    }

    public void SetEnabled(bool isEnabled, bool withParticles = true)
    {
        if (!isEnabled)
        {
            LockAnim.SetBool("Shown", true);

            if (withParticles)
            {
                foreach (Animator burst in Bursts)
                {
                    burst.SetBool("Burst", false);
                }
            }
           
        }
        else if (isEnabled)
        {
            LockAnim.SetBool("Shown", false);
            if (withParticles)
            {
                foreach (Animator burst in Bursts)
                {
                    burst.SetBool("Burst", true);
                }
            }
           
            // Compared before queuedEnabledState is updated, so particles start emitting only on a
            // false-to-true change.
            if (isEnabled != queuedEnabledState && withParticles)
            {
                foreach (BPParticleSystem particle in Particles)
                {
                    particle.StartEmitting(true);
                }

            }
            
        }

        queuedEnabledState = isEnabled;
    }
}
