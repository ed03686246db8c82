/*
 * Moves the slot-machine lever handle: the player drags it along a straight track from its start
 * position to sliderEndPosition, or taps it, and a release past 80% or a tap pulls the machine.
 * Each frame Update either follows the pointer, advances an automatic pull after a tap, or eases
 * the handle back to start, then scrubs the "Lever" animation to the handle's fraction along the
 * track. Until the first press the handle only plays its wiggle animation. After a full pull it
 * returns at a fixed speed and ends with a short tween bounce, and while that tween exists the
 * return logic waits.
 */
using UnityEngine;

public class SlotMachineLever : MonoBehaviour
{
    /// <summary>
    /// Easing factor for the return after a partial drag: each frame moves 5 × deltaTime of the
    /// remaining distance, about 8% per frame at 60 fps.
    /// </summary>
    private const float PULL_DISTANCE_CUT = 5f;
    /// <summary>
    /// After a full pull the handle returns at 6 track lengths per second, so from 0.8 it reaches
    /// start in about 0.13 seconds.
    /// </summary>
    private const float SNAP_SPEED = 6f;
    private const float BOUNCE_ANIMATION_SPEED = 10f;
    /// <summary>
    /// With no tokens, dragging is held at 20% of the track.
    /// </summary>
    private const float LIMIT_LEVER = 0.2f;
    /// <summary>
    /// A press and release less than 20 screen pixels apart counts as a tap.
    /// </summary>
    private const float LEVER_TAP_PIXEL_DIFF = 20f;
    /// <summary>
    /// Added per frame, not scaled by time: from 0 the handle passes 0.8 on the sixth frame (0.9),
    /// and the next frame ends the pull.
    /// </summary>
    private const float AUTOMATIC_PULL_SPEED = 0.15f;
    /// <summary>
    /// A release at 80% of the track or more counts as a full pull.
    /// </summary>
    private const float PULL_LEVER_DISTANCE = 0.8f;

    public SlotMachineController slotMachineController;
    public Animator slotMachineAnimator;

    public Vector3 sliderEndPosition;
    public SlotMachinePrizeListHandle prizesHandle;
    public SlotTokensNumberReelView numberReelView;
    public Vector3 sliderStartPosition { get; set; }

    public AudioClip slotMachineSpinSound;
    public AudioClip slotMachinePullSound;

    private Vector3 touchScreenPositionOnDragStart = Vector3.zero;
    private Vector3 myLocalPositionOnDragStart = Vector3.zero;
    private float sliderLength;
    private bool dragging;
    private bool automaticallyPull;
    private bool snapBack;
    private bool shouldWiggle = true;

    private GoTweenChain bounce;

    /// <summary>
    /// Reads 0 at start and 1 at the end by dividing distance from start by track length; the
    /// setter clamps to 0..1 and puts the handle on the track line.
    /// </summary>
    public float percentAlongSlider
    {
        get
        {
            return (transform.localPosition - sliderStartPosition).magnitude / sliderLength;
        }
        set
        {
            transform.localPosition = sliderStartPosition + (sliderEndPosition - sliderStartPosition) * Mathf.Clamp01(value);
        }
    }

    void Start()
    {
        // The handle's scene position becomes the track start, so it must be at rest when Start
        // runs.
        sliderStartPosition = transform.localPosition;
        sliderLength = (sliderStartPosition - sliderEndPosition).magnitude;
        slotMachineAnimator.Play("SlotMachineLeverWiggle");
    }

    private void ActivateLever()
    {
        if (prizesHandle.IsPrizesMenuUp)
            prizesHandle.ClosePrizePanel();
        slotMachineController.PlaySlotMachine();
        Singleton<BingoPop>.Instance.audioManager.PlaySound(this.slotMachineSpinSound);
        Singleton<BingoPop>.Instance.audioManager.PlaySound(this.slotMachinePullSound);
    }

    void Update()
    {
        // Only OnMouseDown clears shouldWiggle, so the handle stays idle until the first press.
        if (shouldWiggle)
        {
            return;
        }

        if (dragging)
        {
            DragHandleAlongSlider();
        }
        else if (automaticallyPull)
        {
            AnimateAutomaticPull();
        }
        else
        {
            AnimateHandleBackToStart();
        }

        // Scrubs layer 0 of the "Lever" state to the handle's fraction, capped at 0.999.
        slotMachineAnimator.Play("Lever", 0, Mathf.Clamp(percentAlongSlider, 0f, 0.999f));
    }

    private void DragHandleAlongSlider()
    {
        Vector3 nowTouchScreenPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector3 startTouchScreenPosition = Camera.main.ScreenToWorldPoint(touchScreenPositionOnDragStart);
        Vector3 diff = nowTouchScreenPosition - startTouchScreenPosition;
        // The drag delta is taken in world space from the press and current screen positions,
        // converted to local space, added to the press-time position, then projected onto the
        // track.
        transform.localPosition = myLocalPositionOnDragStart + (Vector3)(transform.worldToLocalMatrix * diff);
        SnapToSlider();

        if (percentAlongSlider > LIMIT_LEVER)
        {
            // With no tokens in inventory and the number reel also at zero, the handle stops at
            // 20%; otherwise passing 20% closes the prize panel.
            if (Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("slot_tokens") <= 0 && numberReelView.lastRecordedQuantity <= 0)
                percentAlongSlider = LIMIT_LEVER;
            else if (prizesHandle.IsPrizesMenuUp)
                prizesHandle.ClosePrizePanel();
        }

        // Past 30% the tutorial arrow is removed and cleared, so TryShowTutorialArrow can create
        // it again later.
        if (percentAlongSlider > 0.3f && slotMachineController.tutorialArrow != null)
        {
            Singleton<BingoPop>.Instance.tutorialController.RemoveArrow(TutorialController.TutorialStep.SawSlotMachine, slotMachineController.tutorialArrow);
            slotMachineController.tutorialArrow = null;
        }
    }

    private void AnimateAutomaticPull()
    {
        if (percentAlongSlider < PULL_LEVER_DISTANCE)
        {
            percentAlongSlider += AUTOMATIC_PULL_SPEED;
        }
        else
        {
            automaticallyPull = false;
        }
    }

    private void AnimateHandleBackToStart()
    {
        if (IsBounceAnimationPlaying)
        {
            return;
        }
        if (percentAlongSlider > float.Epsilon)
        {
            // The full-pull return uses a fixed speed; a partial release eases back by a share of
            // the remaining distance instead.
            if (snapBack)
                percentAlongSlider -= SNAP_SPEED * Time.deltaTime;
            else
                transform.localPosition += (sliderStartPosition - transform.localPosition) * PULL_DISTANCE_CUT * Time.deltaTime;
        }
        else if (snapBack)
        {
            // Clearing snapBack first makes the bounce play only once per full pull.
            snapBack = false;
            PlayBounceAnimation();
        }
    }

    public void OnMouseDown()
    {
        // Cancels any automatic pull, snap-back and bounce so the drag takes full control.
        dragging = true;
        shouldWiggle = false;
        touchScreenPositionOnDragStart = Input.mousePosition;
        myLocalPositionOnDragStart = transform.localPosition;
        snapBack = false;
        automaticallyPull = false;
        CancelBounceAnimation();
    }

    public void OnMouseUp()
    {
        dragging = false;
        if (percentAlongSlider >= PULL_LEVER_DISTANCE)
        {
            // A full pull without a token or during a spin does nothing, and the handle eases
            // back.
            if (slotMachineController.canPlaySlots)
            {
                ActivateLever();
                snapBack = true;
                CancelBounceAnimation();
            }
        }
        else if ((touchScreenPositionOnDragStart - Input.mousePosition).magnitude < LEVER_TAP_PIXEL_DIFF && slotMachineController.canPlaySlots)
        {
            // A tap pulls the machine at once and then animates the handle out to 80%; snapBack
            // stays false, so the return eases back without a bounce.
            ActivateLever();
            automaticallyPull = true;
        }
        // After a pull that started a spin, spinningSlots is true, so the arrow is only offered
        // again after releases that did not spin.
        if (slotMachineController.spinningSlots == false && Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("slot_tokens") > 0)
        {
            slotMachineController.TryShowTutorialArrow();
        }
    }

    /// <summary>
    /// Projects the handle's offset onto the track, caps it at the track length and zeroes it when
    /// it points back past start; a drag to 1.5 track lengths stops at the end.
    /// </summary>
    private void SnapToSlider()
    {
        var fromStart = transform.localPosition - sliderStartPosition;
        var whole = sliderEndPosition - sliderStartPosition;
        var position = Vector3.Project(fromStart, whole);
        position = Vector3.ClampMagnitude(position, whole.magnitude);
        if (Vector3.Dot(whole, position) < 0f)
        {
            position = Vector3.zero;
        }
        transform.localPosition = sliderStartPosition + position;
    }

    private void PlayBounceAnimation()
    {
        // Two 0.1-second tweens move the handle out to 10% and back to 0; the completion handler
        // clears bounce, which ends IsBounceAnimationPlaying.
        bounce = new GoTweenChain();
        bounce.append(new GoTween(this, 0.1f,
            new GoTweenConfig().floatProp("percentAlongSlider", 0.1f)));
        bounce.append(new GoTween(this, 0.1f,
            new GoTweenConfig().floatProp("percentAlongSlider", 0f)));
        bounce.setOnCompleteHandler((tween) => {
            bounce = null;
        });
        bounce.play();
    }

    private void CancelBounceAnimation()
    {
        if (bounce == null)
        {
            return;
        }
        bounce.destroy();
        bounce = null;
    }

    private bool IsBounceAnimationPlaying { get { return bounce != null; } }
}
