/*
 * Shows or hides a dauber cell element by state, like its base watcher. It also squashes the
 * element vertically in or out when the item moves between this element's states and a partner
 * element's states. The tweens run localScale between the scale captured in Awake and a
 * zero-height copy of it. animatingIn stops a late AnimateOut completion from hiding the object
 * after an AnimateIn has started.
 */
using UnityEngine;

// Extends the DauberListViewStateWatcher to include animation functionality
public class DauberListViewAnimatedStateWatcher : DauberListViewStateWatcher {

    private static float AnimationDuration = 0.4f;

    public DauberListViewItem.State[] partnerState;

    protected float backgroundRadius;

    Vector3 inScale;
    /// <summary>
    /// Keeps the resting width, with zero height and a depth of 1.
    /// </summary>
    Vector3 outScale
    {
        get
        {
            return new Vector3(inScale.x, 0, 1);
        }
    }

    void Awake()
    {
        inScale = transform.localScale;
        backgroundRadius = this.GetRectTransform().rect.height;
    }

    bool animatingIn = false;

    public virtual void AnimateIn(float duration, float delay = 0) {
        animatingIn = true;
        transform.localScale = outScale;
        Go.to(transform, duration, new GoTweenConfig()
            .vector3Prop("localScale", inScale)
            .setEaseType(GoEaseType.QuadOut)
            .setDelay(delay)
            .onComplete((_) => animatingIn = false)
        );
    }

    public virtual void AnimateOut(float duration, float delay = 0) {
        transform.localScale = inScale;
        Go.to(transform, duration, new GoTweenConfig()
            .vector3Prop("localScale", outScale)
            .setEaseType(GoEaseType.QuadIn)
            .setDelay(delay)
            .onComplete((_) => {
                // The object is deactivated only if no AnimateIn is still in progress; otherwise
                // the incoming animation keeps it visible.
                if (!animatingIn) { gameObject.SetActive(false); }
            })
        );
    }


    protected override void OnStateChanged(object sender, object key, DauberListViewItem.State state, DauberListViewItem.State oldState)
    {
        bool thisStateActiveNew = false;
        bool thisStateActiveOld = false;
        bool partnerStateActiveNew = false;
        bool partnerStateActiveOld = false;

        // Because of the else-if, a state that equals both the new and the old state sets only the
        // "new" flag.
        foreach (DauberListViewItem.State s in showForState)
        {
            if (s == state)
            {
                thisStateActiveNew = true;
            }
            else if (s == oldState)
            {
                thisStateActiveOld = true;
            }
        }
        foreach (DauberListViewItem.State s in partnerState)
        {
            if (s == state)
            {
                partnerStateActiveNew = true;
            }
            else if (s == oldState)
            {
                partnerStateActiveOld = true;
            }
        }

        // Entering one of this element's states from a partner state animates in over 0.2 s after
        // a 0.2 s delay. Entering from any other state snaps straight to full scale. Leaving for a
        // partner state animates out over 0.2 s, and every other change hides the object at once.
        if (thisStateActiveNew)
        {
            gameObject.SetActive(true);
            if (partnerStateActiveOld)
            {
                AnimateIn(AnimationDuration / 2, AnimationDuration / 2);
            }
            else
            {
                transform.localScale = inScale;
            }
        }
        else if (partnerStateActiveNew && thisStateActiveOld)
        {
            AnimateOut(AnimationDuration / 2, 0);            
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
