/*
 * Moves a UI view between an "in" pose and an "out" pose using GoKit tween flows, optionally
 * fading its Image between its original colour and a transparent copy. Initalize records the in
 * pose once and, when initializeInOutPosition is set, snaps the view to the out pose. TransitionIn
 * and TransitionOut call it lazily, so they work even when Start skipped it. While a ThemeNotifier
 * is attached and no theme has arrived, TransitionIn is deferred and later replayed by
 * ThemeChanged. isInOutPosition tracks which side the view is on, and currentAnimation is non-null
 * only while a flow runs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;


using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class TransitionView : MonoBehaviour {

	public Vector3 inPosition { get; set; }
	public Quaternion inRotation { get; set; }
	public Transform outTransform;

	GoTweenFlow currentAnimation;

	public float inDelay = 0.1f;
	public float outDelay = 0.1f;
	public float animationDuration = 0.4f;
	public GoEaseType inEaseType = GoEaseType.QuadOut;
	public GoEaseType outEaseType = GoEaseType.QuadIn;

	public bool fadeImageComponent;
	public bool IsTransitionInProgress
	{
		get { return currentAnimation == null ? false : true; }
	}

	public bool initializeInOutPosition = true;
	public bool isInOutPosition { get; protected set; }
	public bool initalized { get; protected set; }

	Color inColor;
	Color outColor = Color.clear;
	Image transitionImage;

	/// <summary>
	/// Called with true when a transition in starts and with false when a transition out starts,
	/// before any animation.
	/// </summary>
	public Action<bool> onTransition;

	public UnityEvent OnTransitionInComplete = new UnityEvent();
	public UnityEvent OnTransitionOutComplete = new UnityEvent();

	public Action<string> onThemeChange;
	ThemeNotifier themeNotifier;
	bool themeSet = false;

	bool transitionPendingOnTheme = false;

	bool lastTransitionIn;

	public void SimulationTransition()
	{
		// Toggles direction on each call; the first call goes in because lastTransitionIn starts
		// false.
		if (lastTransitionIn)
		{
			lastTransitionIn = false;
			SimulateTransitionOut();
		}
		else
		{
			lastTransitionIn = true;
			SimulateTransitionIn();
		}
	}

	public void SimulateTransitionIn()
	{
		TransitionIn();
	}

	public void SimulateTransitionOut()
	{
		TransitionOut();
	}

	private void Awake() {
		// Runs in Awake so the Image's colour is captured before Start can move the view or hide
		// it.
		SetupColor();
	}

	protected virtual void Start() {
		if (initializeInOutPosition) {
			Initalize();
		}
	}

	protected virtual void OnDestroy()
	{
		AnimationHelper.StopAnimation(currentAnimation);
		if(themeNotifier != null)
		{
			themeNotifier.GetComponent<ThemeNotifier>().kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged);
		}
	}

	void SetupColor() {

		//Setup transparent background color
		transitionImage = GetComponent<Image>();
		if(transitionImage != null) {
			inColor = transitionImage.color;
		outColor = inColor;
		// outColor is the Image's colour with alpha 0, the target of the fade out.
		outColor.a = 0.0f;
			// The Image starts transparent only when the view will begin at the out pose.
			if (fadeImageComponent && initializeInOutPosition) {
				transitionImage.color = outColor;
			}
		}
	}

	public void SetThemeNotifier(ThemeNotifier aThemeNotifier)
	{
		if (themeNotifier != null)
		{
			// Removes the observer from any previous notifier so a swap leaves no stale
			// subscription; passing null only detaches.
			themeNotifier.GetComponent<ThemeNotifier>().kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged);
		}

		themeNotifier = aThemeNotifier;

		if(themeNotifier != null)
		{
			themeNotifier.GetComponent<ThemeNotifier>().kv.AddValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged, true);
		}
	}

	protected void ThemeChanged(System.Object sender, System.Object key, string theme, string oldTheme)
	{
		// Any notification, even an empty theme, counts as set, but a deferred TransitionIn is
		// released only for a non-empty theme.
		themeSet = true;
		if(onThemeChange != null)
		{
			onThemeChange(theme);
		}

		if (theme.IsNullOrEmpty() == false && transitionPendingOnTheme)
		{
			transitionPendingOnTheme = false;
			TransitionIn();
		}
	}

	void Initalize() {
		// The guard records the in pose only once; a later run would capture a moved or out
		// position as the in pose.
		if (initalized) {	
			return;
		}
		initalized = true;

		if (this.GetRectTransform () != null) {
			inPosition = this.GetRectTransform().anchoredPosition;
			// For RectTransforms the in pose uses anchoredPosition, matching what the tweens
			// animate.
			inRotation = this.GetRectTransform().rotation;
		} else {
			inPosition = transform.position;
			inRotation = transform.rotation;
		}
		if (initializeInOutPosition) {
			isInOutPosition = true;
			// Without outTransform the view stays where it is, and only isInOutPosition is set.
			if (outTransform != null) {
				RectTransform outRectTransform = outTransform as RectTransform;
				if(outRectTransform != null) {
					gameObject.GetRectTransform().anchoredPosition = outRectTransform.anchoredPosition;
					gameObject.GetRectTransform().rotation = outTransform.rotation;
				} else {
					gameObject.transform.position = outTransform.position;
					gameObject.transform.rotation = outTransform.rotation;
				}
			}
		}
	}

    public virtual float TransitionIn(bool animated = true)
    {
		// Returns 0 and marks the transition pending; ThemeChanged calls TransitionIn again once a
		// theme arrives, unless TransitionOut clears the flag first.
		if (themeNotifier != null && themeSet == false)
		{
			transitionPendingOnTheme = true;
			return 0.0f;
		}
        Initalize();
        isInOutPosition = false;

        if (onTransition != null) {
		    onTransition(true);
        }

        if (this.GetRectTransform () == null) {
			VelrilixDebug.LogWarning("Error TransitionIn - This scene has not been ported to UGUI: "+this);

			// Fail-safe.
			transform.position = inPosition;
			transform.rotation = inRotation;
			TransitionInComplete();

            return 0.0f;
		}

		// A call during a running flow, or with animated false, snaps straight to the in pose and
		// completes at once.
		if (IsTransitionInProgress || !animated) {
			AnimationHelper.StopAnimation(currentAnimation);
			currentAnimation = null;
			this.GetRectTransform().anchoredPosition = inPosition;
			this.GetRectTransform().rotation = inRotation;
			if(fadeImageComponent && transitionImage != null) {
				transitionImage.color = inColor;
			}

			TransitionInComplete();

            return 0.0f;
		}

		GoTweenFlow flow = new GoTweenFlow();
		// Tweens are inserted at inDelay. With the defaults the view starts moving after 0.1 s,
		// and the returned duration is 0.1 + 0.4 = 0.5 s.
		flow.insert(inDelay,new GoTween(this.GetRectTransform(),animationDuration,new GoTweenConfig().anchoredPosition(inPosition).rotation(inRotation).setEaseType(inEaseType)));
		if(fadeImageComponent && transitionImage != null){
			flow.insert(inDelay,new GoTween(transitionImage, animationDuration, new GoTweenConfig().colorProp("color",inColor).setEaseType(inEaseType)));
		}
		flow.setOnCompleteHandler(_ => TransitionInComplete());
		flow.play();
		
		currentAnimation = flow;

        return inDelay+animationDuration;
	}

	public virtual float TransitionOut(System.Action completion = null) {
		// With no outTransform the target is the current pose, so only the fade and the completion
		// events happen.
		if (outTransform == null) {
			if(this.GetRectTransform () != null) {
				return TransitionOut(this.GetRectTransform ().anchoredPosition, this.GetRectTransform ().rotation, completion);
			} else {
				return TransitionOut(transform.position, transform.rotation, completion);
			}
		} else {
			RectTransform outRectTransform = outTransform as RectTransform;
			if(outRectTransform != null) {
				// A RectTransform outTransform acts as an offset from the current position: at
				// (100, 0) with an out anchoredPosition of (0, -800), the target is (100, -800).
				return TransitionOut(this.GetRectTransform().anchoredPosition + outRectTransform.anchoredPosition, outRectTransform.rotation, completion);
			} else {
				return TransitionOut(outTransform.position, outTransform.rotation, completion);
			}
		}
	}

    public float TransitionOut(Vector3 outPosition, Quaternion outRotation, System.Action completion = null)
    {
        transitionPendingOnTheme = false;
        Initalize();
		// When the view is already out, completion still runs, but no events fire and 0 is
		// returned.
		if (isInOutPosition) {
			if (completion != null) {
				completion();
			}
			return 0.0f;
		}
		isInOutPosition = true;

        if (onTransition != null) {
		    onTransition(false);
        }
		if (this.GetRectTransform () == null) {
			VelrilixDebug.LogWarning("Error TransitionOut - This scene has not been ported to UGUI: "+this);
			TransitionOutComplete();
			if (completion != null) {
				completion();
			}

            return 0.0f;
		}

		// Interrupting a running flow snaps the view to the out pose instead of animating from
		// mid-flight.
		if (IsTransitionInProgress) {
			if(currentAnimation != null) {
				AnimationHelper.StopAnimation(currentAnimation);
			}
			currentAnimation = null;
			this.GetRectTransform().anchoredPosition = outPosition;
			this.GetRectTransform().rotation = outRotation;
			if(fadeImageComponent && transitionImage != null) {
				transitionImage.color = outColor;
			}

			TransitionOutComplete();
			if (completion != null) {
				completion();
			}
			return 0.0f;
		}

		GoTweenFlow flow = new GoTweenFlow();
		flow.insert(outDelay,new GoTween(this.GetRectTransform(),animationDuration,new GoTweenConfig().anchoredPosition(outPosition).rotation(outRotation).setEaseType(outEaseType)));
		if(fadeImageComponent && transitionImage != null){
			flow.insert(outDelay, new GoTween(transitionImage, animationDuration, new GoTweenConfig().colorProp("color", outColor).setEaseType(outEaseType)));
		}
		// completion runs after OnTransitionOutComplete on each path that reaches the out pose.
		flow.setOnCompleteHandler(_ => {
			TransitionOutComplete();
			if (completion != null) {
				completion();
			}
		});
		flow.play();
		
		currentAnimation = flow;

        return outDelay+animationDuration;
	}

	public virtual void TransitionInComplete() {
		// Clearing currentAnimation after the event marks that no transition is in progress.
		OnTransitionInComplete.Invoke();
        currentAnimation = null;
    }

	public virtual void TransitionOutComplete() {
		OnTransitionOutComplete.Invoke();
        currentAnimation = null;
    }
}
