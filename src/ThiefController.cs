/*
 * Moves a thief creature over a bingo card and may take the card's most recently found hidden
 * item. Awake rolls the number of path points and the speed and loads the stage's sound lists, and
 * Configure must then be called with the card view. Configure decides whether there is an item to
 * take and calls StartAnimation. StartAnimation builds a random path and plays it as a GoKit tween
 * chain, which ends in either the steal or the no-steal hide animation. The path, the per-leg
 * times, the total time and the taken item are fields shared by these steps, and OnDestroy stops
 * the chain and any pending hide timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class ThiefController : MonoBehaviour
{
    const int FlyPointsMin = 2;
    const int FlyPointsRange = 2;
    const float FlySpeed = 120;
    const float FlySpeedVariance = 0.3f;
    const float MinimumFlyTime = 0.75f;
    const float thiefEdgePadding = 0.45f;

    public Animator animator;
    private StageData stage;

    protected GameObject parent;
    private GameObject collectible;
    private BPTimer timer;

    private int flyPoints;
    private float flySpeed;
    
    private List<Vector3> path = new List<Vector3>();
    private List<float> pathTimes = new List<float>();
    private float totalPathTime = 0;

    private GoTweenChain chain;

    private List<string> theifAppearSounds;
    private List<string> theifStealSounds;
    private List<string> theifExitSounds;

    public ThemedAnimation themedAnimation;

    void Awake()
    {
        // Random.Range with ints excludes the upper bound, so this is 2 + (0 or 1): the thief
        // always flies to 2 or 3 points.
        flyPoints = FlyPointsMin + UnityEngine.Random.Range(0, FlyPointsRange);
        // The float Range includes both ends, so the speed falls between 120 and 240 units per
        // second.
        flySpeed = FlySpeed + UnityEngine.Random.Range(0.0f, FlySpeed);

        // The stage must be read before the sound lists, because their search paths come from it.
        stage = GameController.CurrentStage();

        theifAppearSounds = ResourceHelper.GetAssetPathsMatching( stage.thiefAppearSoundsPath );
        theifStealSounds = ResourceHelper.GetAssetPathsMatching( stage.thiefStealSoundsPath );
        theifExitSounds = ResourceHelper.GetAssetPathsMatching( stage.thiefExitSoundsPath );

        // themedAnimation is optional; it is wired to the game scene's theme notifier only when it
        // is assigned.
        if (themedAnimation != null)
        {
            themedAnimation.themeNotifier = Singleton<BingoPop>.Instance.gameController.gameSceneController.themeNotifier.GetComponent<ThemeNotifier>();
        }
    }

    void Start()
    {
        animator.Play("thiefReveal");
    }

    void OnDestroy()
    {
        // Cancelling here keeps a HideAfterDelay callback from playing an animation on a destroyed
        // object.
        if (timer != null)
        {
            timer.Cancel();
        }
        if (chain != null)
        {
            // The chain is paused and destroyed so it no longer moves this transform or runs its
            // completion handler after the thief is gone.
            chain.pause();
            chain.destroy();
        }
    }

    public void Configure(CardView parentCardView)
    {
        PlayThiefAppearSound();
        parent = parentCardView.gameObject;
        // worldPositionStays is true, so the thief keeps its on-screen position when it moves
        // under the card.
        transform.SetParent(parent.transform, true);
        CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(parentCardView.cardIndex);
        CardLogicHiddenObject hiddenLogic = (CardLogicHiddenObject)Singleton<BingoPop>.Instance.gameController.logic.cardLogic;
        // A result of -1 means no item has been found on this card, and the thief then flies
        // without taking anything.
        int latestFoundIndex = hiddenLogic.GetLatestFoundItem(cardData);
        if (latestFoundIndex > -1)
        {
            GameObject holder = parentCardView.GetCollectableHolder(latestFoundIndex);
            // The found item's view is expected as the holder's first child; an empty holder means
            // there is nothing visible to take.
            if (holder.transform.childCount > 0)
            {
                DoTakeCollectible(cardData, holder, parentCardView, latestFoundIndex);
                StartAnimation(true, parentCardView);
            }
            else
            {
                StartAnimation(false, parentCardView);
            }
        }
        else
        {
            // Thief appears even without an item so we can trick the player with multiple thieves
            StartAnimation(false, parentCardView);
        }
    }

    /// <summary>
    /// Removes the HiddenObject reward and the found item from the card data before any animation
    /// runs. The data is already updated while the item's view still sits on the card, and
    /// collectible points at that view.
    /// </summary>
    void DoTakeCollectible(CardData cardData, GameObject holder, CardView cardView, int index)
    {
        cardData.RemoveReward(RewardConstants.Context.HiddenObject);
        CardLogicHiddenObject hiddenLogic = (CardLogicHiddenObject)Singleton<BingoPop>.Instance.gameController.logic.cardLogic;
        hiddenLogic.RemoveFoundItem(cardData, index);
        collectible = holder.transform.GetChild(0).gameObject;
    }

    public void StartAnimation(bool stealPending, CardView cardView)
    {
        //if collectible is not null, mark it as stolen
        if (collectible != null)
        {
            // Flags the item view as stolen before the flight starts.
            CollectibleRewardView collectibleRewardView = collectible.GetComponent<CollectibleRewardView>();
            if (collectibleRewardView != null)
            {
                collectibleRewardView.stolen = true;
            }
        }

        // The path lists are appended to and never cleared, so this method runs once per thief.
        GenerateEntirePath( cardView );

        chain = new GoTweenChain();
        // Each tween moves the anchored position to path[i] over pathTimes[i], and the chain plays
        // the legs one after another.
        for (int i = 0; i < path.Count; i++)
        {
            Vector3 toPos = path[i];
            GoTween tween = new GoTween(
                this.GetRectTransform(),
                pathTimes[i],
                new GoTweenConfig().anchoredPosition(toPos, false).setEaseType(GoEaseType.QuadInOut)
            );
            chain.append(tween);
        }

        if (stealPending)
        {
            // The item pull starts together with the chain and is timed to finish just before the
            // last leg ends.
            DoTelekinesisPull();
            chain.setOnCompleteHandler(_ => { StealCollectible(); });
        }
        else
        {
            chain.setOnCompleteHandler(_ =>
            {
                animator.Play("thiefHideNoSteal");
            });
        }

        chain.play();
    }

    /// <summary>
    /// Tweens the taken item toward the thief's final path point, so it appears to be drawn along
    /// over the whole flight.
    /// </summary>
    void DoTelekinesisPull()
    {
        if (collectible == null)
        {
            VelrilixDebug.LogError("Error: Thief is trying to pull null collectible.", null);
        }

        if (collectible != null)
        {
            //Derive last known location from the last position of the thief
            Vector3 toPos = parent.transform.TransformPoint(path[path.Count - 1]);
            toPos.z -= 0.1f;
            toPos = collectible.transform.parent.worldToLocalMatrix.MultiplyPoint(toPos);

            //Currently transitioning into tween, merging using a hack for the time being:
            Vector3 collectablePosition = collectible.transform.position;
            // The item's current z is lowered by 0.1, and so is the target z.
            collectible.transform.position = new Vector3(collectablePosition.x, collectablePosition.y, collectablePosition.z - 0.1f);
            // Duration is the total path time minus 0.1, with a floor of 0.1: for example, a total
            // of 1.8 s gives 1.7 s, and a total of 0.15 s gives 0.1 s.
            Go.to(
                collectible.transform,
                Mathf.Max(0.1f, totalPathTime - 0.1f),
                new GoTweenConfig().localPosition(toPos, false).setEaseType(GoEaseType.QuadInOut)
                );
        }
    }

    /// <summary>
    /// Fills path and pathTimes with flyPoints random points inside the card rect. The rect is
    /// narrowed by 0.45 on x and on y. Each time is the leg length divided by
    /// flySpeed. The first leg is measured from the thief's local position, and later legs from the
    /// previous point.
    /// </summary>
    void GenerateEntirePath(CardView cardView)
    {
        Vector2 min = cardView.GetRectTransform().rect.min;
        Vector2 max = cardView.GetRectTransform().rect.max;

        min.x += thiefEdgePadding;
        min.y += thiefEdgePadding;
        max.x -= thiefEdgePadding;
        max.y -= thiefEdgePadding;
        
        for (int flySpot = 0; flySpot < flyPoints; flySpot++)
        {
            float x = UnityEngine.Random.Range(min.x, max.x);
            float y = UnityEngine.Random.Range(min.y, max.y);
            // z is taken from the thief's world position, not its local position.
            Vector3 newFlyPoint = new Vector3(x, y, this.transform.position.z);

            float flyDistance = 5.0f;//default high value
            float timeOfJourney = (newFlyPoint - this.transform.localPosition).magnitude;
            if (path.Count == 0)
            {
                flyDistance = (newFlyPoint - this.transform.localPosition).magnitude;
                timeOfJourney = flyDistance / flySpeed;
            }
            else
            {
                flyDistance = (newFlyPoint - path[path.Count - 1]).magnitude;
                timeOfJourney = flyDistance / flySpeed;
                // A later leg shorter than 0.75 s keeps its direction but is lengthened to the
                // distance from the thief's start to the candidate, plus 0.45. Example: previous
                // point (0,0), candidate (30,40), start (-100,40). The length becomes 130 + 0.45 =
                // 130.45, so the new point is about (78.27,104.36), and at speed 120 that leg
                // takes about 1.09 s.
                if (timeOfJourney < MinimumFlyTime)
                {
                    float extendedLength = (newFlyPoint - this.transform.localPosition).magnitude + thiefEdgePadding;
                    //Just extend the longer journey by extraTime and matching directions
                    newFlyPoint = path[path.Count - 1] + (newFlyPoint - path[path.Count - 1]).normalized * extendedLength;
                    flyDistance = (newFlyPoint - path[path.Count - 1]).magnitude;
                    timeOfJourney = flyDistance / flySpeed;
                }
            }
            
            // pathTimes stays index-aligned with path, and totalPathTime is the sum that
            // DoTelekinesisPull uses.
            pathTimes.Add(timeOfJourney);
            totalPathTime += timeOfJourney;

            path.Add(newFlyPoint);
        }
    }

    /// <summary>
    /// Runs as the chain's completion handler when an item was taken.
    /// </summary>
    void StealCollectible()
    {
        animator.Play("thiefSteal");
    }

    /// <summary>
    /// Plays thiefHide after 3 seconds; the timer is kept so OnDestroy can cancel it.
    /// </summary>
    public void HideAfterDelay()
    {
        timer = BPTimerController.ScheduleTimer(3f, () => { animator.Play("thiefHide"); }, 0, "_timer");
    }

    /// <summary>
    /// Each Play*Sound method plays a random clip from its list and does nothing if the stage
    /// provided no matching assets.
    /// </summary>
    public void PlayThiefAppearSound()
    {
        if (theifAppearSounds.Count > 0)
        {
            Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(theifAppearSounds);
        }
    }

    public void PlayThiefStealSound()
    {
        if (theifStealSounds.Count > 0)
        {
            Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(theifStealSounds);
        }
    }

    public void PlayThiefExitSound()
    {
        if (theifExitSounds.Count > 0)
        {
            Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(theifExitSounds);
        }
    }

    /// <summary>
    /// Removes the taken item's view; with no item taken, it does nothing.
    /// </summary>
    public void DestroyCollectible()
    {
        if (collectible != null)
            Destroy(collectible);
    }

    public void DestroyThief()
    {
        if (this.gameObject != null)
            Destroy( this.gameObject);
    }
}
