/*
 * Animates a treasure chest that swallows rewards and later bursts them back out.
 * setAnimationState drives the Animator through bools named after AnimationState, clearing the
 * previous one and optionally running a callback after the current clip's length. EatReward
 * tallies a reward, opens the chest, spawns a one-particle burst from the reward to the chest,
 * then closes it. RegurgitateRewards opens the chest and sends one burst per tallied reward to
 * animateOutTarget.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TreasureChestController : MonoBehaviour
{
    #region Members

    public GameObject currentTreasure;
    private ChestState chestState;
    public enum ChestState
    {
        None,
        Eating,
        Regurgitating
    }
    
    private ChestOrientation chestOrientation;
    public enum ChestOrientation
    {
        Right,
        Left
    }
    
    /// <summary>
    /// Its enum names double as Animator bool parameters. It starts as shouldAppear, the enum's
    /// first member.
    /// </summary>
    private AnimationState currentState;
    private enum AnimationState
    {
        shouldAppear,
        shouldDisappear,
        shouldOpen,
        shouldClose
    }
    
    private Animator treasureChestAnimator;
    public GameObject treasureChestGO;
    public Vector3 animateOutTarget { get; set; }
    private string particleSystemPrefab = "Prefabs/ParticleSystems/TreasureChestBurst";
    private Dictionary<GameObject, int> chestRewards;
    
    #endregion
    
    #region Methods
    public void Initialize(ChestState chestState, ChestOrientation chestOrientation, RectTransform startPosition = null, Dictionary<GameObject, int> chestRewards = null)
    {
        if (chestRewards == null)
        {
            this.chestRewards = new Dictionary<GameObject, int>();
        }
        else
        {
            this.chestRewards = chestRewards;
        }
        
        this.chestOrientation = chestOrientation;
        if (this.chestOrientation == ChestOrientation.Left)
        {
            // Left mirrors the anchored x, so 120 becomes -120, and a second Left call flips it
            // back.
            this.GetRectTransform().anchoredPosition = new Vector2(-this.GetRectTransform().anchoredPosition.x, this.GetRectTransform().anchoredPosition.y);
        }
        BounceInChest();
    }
    
    private void Awake()
    {
        treasureChestAnimator = GetComponentInChildren<Animator>();
        Initialize(TreasureChestController.ChestState.None, ChestOrientation.Right);
    }
    
    private void setAnimationState(AnimationState state, Action completion = null)
    {
        // Clearing the old bool first leaves only one state bool set. Passing the current state
        // turns the same bool back on.
        treasureChestAnimator.SetBool(currentState.ToString(), false);
        treasureChestAnimator.SetBool(state.ToString(), true);
        currentState = state;
        if (completion != null)
        {
            // The delay is the length of whatever clip layer 0 is playing now. This may still be
            // the previous state's clip, since the bool was only just changed.
            float i = treasureChestAnimator.GetCurrentAnimatorStateInfo(0).length;
            BPTimerController.ScheduleTimer(i, delegate
            {
                completion();
            });
        }
    }
    
    public void BounceInChest()
    {
        setAnimationState(AnimationState.shouldAppear, delegate
        {
            treasureChestAnimator.StopPlayback();
        });
    }

    private void CloseChest(bool waitForOtherItems = false, Action completion = null)
    {
        if (chestState != ChestState.None)
        {
            return;
        }

        if (currentState == AnimationState.shouldOpen)
        {
            setAnimationState(AnimationState.shouldClose, completion);
        }
    }
    
    private void OpenChest(Action completion = null)
    {
        // If the chest is already in shouldOpen, nothing happens and the completion is not run, so
        // EatReward's burst and close are skipped too.
        if (currentState == AnimationState.shouldAppear || currentState == AnimationState.shouldClose)
        {
            setAnimationState(AnimationState.shouldOpen, completion);
        }
    }
    
    public void BounceOutChest()
    {
        if (currentState == AnimationState.shouldDisappear)
        {
            return;
        }
        
        // Checks the clip actually playing rather than currentState. Either branch ends by setting
        // shouldDisappear from a completion callback.
        if (treasureChestAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("TreasureChestOpen"))
        {
            CloseChest(false, delegate
            {
                setAnimationState(AnimationState.shouldDisappear);
            });
        }
        else
        {
            setAnimationState(AnimationState.shouldClose, delegate
            {
                setAnimationState(AnimationState.shouldDisappear);
            });
        }
    }
    
    public void EatReward(GameObject rewardGO, int rewardQuantity = 1)
    {
        if (chestState != ChestState.Eating)
        {
            chestState = ChestState.Eating;
        }
        
        // Repeats add up: the same object eaten with 2 and then 3 is stored as 5.
        if (chestRewards.ContainsKey(rewardGO))
        {
            chestRewards[rewardGO] += rewardQuantity;
        }
        else
        {
            chestRewards.Add(rewardGO, rewardQuantity);
        }
        
        currentTreasure = rewardGO;
        
        if (treasureChestAnimator != null)
        {
            OpenChest(delegate
            {
                // Uses one particle whatever rewardQuantity is. AnimateChestParticle runs the
                // completion immediately, so the chest closes without waiting for the particle.
                AnimateChestParticle(rewardGO, 1, rewardGO.transform.position, gameObject.transform.position, delegate
                {
                    chestState = ChestState.None;
                    CloseChest(true);
                });
            });
        }
    }
    
    private void AnimateChestParticle(GameObject particle, int particleCount, Vector3 startingPos, Vector3 endingPos, Action onComplete = null)
    {
        // A count of zero or less spawns nothing but still runs onComplete.
        if (particleSystemPrefab != null && particleCount > 0)
        {
            GameObject particleWell = (GameObject)Instantiate(Resources.Load(particleSystemPrefab));
            particleWell.transform.SetParent(this.GetRectTransform());
            particleWell.transform.position = startingPos;
            
            BPParticleWell newWell = particleWell.GetComponent<BPParticleWell>();
            newWell.maxParticles = particleCount;
            // The reward object must carry a SpriteRenderer, whose sprite becomes the particle
            // image.
            newWell.particleSprite = particle.GetComponent<SpriteRenderer>().sprite;
            
            Vector3 endingPosition = endingPos;
            newWell.SetTarget(endingPosition);
        }
        
        if (onComplete != null)
        {
            onComplete();
        }
    }
    
    public void RegurgitateRewards(float delay = 0.0f)
    {
        if (chestState != ChestState.Regurgitating)
        {
            chestState = ChestState.Regurgitating;
        }
        
        if (treasureChestAnimator != null)
        {
            OpenChest(delegate
            {
                // Burst size is each reward's stored quantity, and the tally is left intact.
                foreach (KeyValuePair<GameObject, int> reward in chestRewards)
                {
                    AnimateChestParticle(reward.Key, reward.Value, transform.position, animateOutTarget);
                }
            });
        }
    }
    #endregion
}
