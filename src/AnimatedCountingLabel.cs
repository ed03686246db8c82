/*
 * Shows a number on a BPText that counts toward its target in timed steps instead of jumping
 * straight to it. The target is count plus offset. Each setter stores its part and calls
 * RefreshData, which either shows the target at once or starts a BPTimer. Each timer tick steps
 * the float displayed value and re-renders it with a bounce tween on the text and on the optional
 * icon. Only one timer runs at a time, because every refresh, every new animation and OnDestroy
 * cancel the current one first.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BPText))]
public class AnimatedCountingLabel : MonoBehaviour
{
	public int maxAnimateTicks = 5;
	public float animateInterval = 0.5f;
	public float durationOfEachAnimation = 0.1f;
	public float initialAnimationDelay = 2f;
	public float textScaleFactor = 1.3f;
	public float iconScaleFactor = 1.23f;

	/// <summary>
	/// float.MinValue marks that nothing has been shown yet, so the first refresh never animates.
	/// </summary>
	private float displayed = float.MinValue;

	public TextAnimateAnchor textAnimateAnchor;
	public GameObject icon;

	private BPTimer animationTimer;
	
	private Vector3 baseTextScale;
	private Vector3 baseIconScale;

	private int count;
	private int offset;
	private float animationIncrement;

	public enum TextAnimateAnchor
	{
		TopLeft,
		Center
	};

	void Awake()
	{
		this.baseTextScale = transform.localScale;
		if (this.icon != null) this.baseIconScale = icon.transform.localScale;
	}

	void OnDestroy()
	{
		if (this.animationTimer != null) animationTimer.Cancel();
	}

	public void SetCount( int count, bool animated = true )
	{
		this.count = count;
		this.RefreshData(animated);
	}

	public void IncrementCount( int increment, bool animated = true )
	{
		SetCount(this.count + increment, animated);
	}

	public void SetCountOffset( int offset, bool animated = true )
	{
		this.offset = offset;
		this.RefreshData(animated);
	}

	public void IncrementCountOffset( int increment, bool animated = true )
	{
		SetCountOffset(this.offset + increment, animated);
	}

	private void RefreshData(bool animated)
	{
		CancelAnimation();

		if (!animated || displayed == float.MinValue)
		{
			displayed = count + offset;
			UpdateText(false);
		}
		else
		{
			StartAnimation();
		}
	}

	private void StartAnimation()
	{
		if (count + offset != displayed)
		{
			// The step is the gap divided by maxAnimateTicks. With the default 5, going from 100
			// to 150 adds 10 per tick: 110, 120, 130, 140, then 150. A gap smaller than
			// maxAnimateTicks gives a step under 1, which is rounded to plus or minus 1 so the
			// count still moves.
			animationIncrement = (count + offset - displayed)/maxAnimateTicks;
			if (Mathf.Abs(animationIncrement) < 1) animationIncrement = System.Math.Sign(animationIncrement);

			CancelAnimation();

			// The first tick comes after initialAnimationDelay plus animateInterval, which is 2.5
			// seconds with the defaults.
			animationTimer = BPTimerController.ScheduleTimer(initialAnimationDelay + animateInterval, UpdateDisplayed, animateInterval, "_timer");
		}
	}

	private void CancelAnimation()
	{
		if (this.animationTimer != null)
		{
			this.animationTimer.Cancel();
			this.animationTimer = null;
		}
	}

	private void UpdateDisplayed()
	{
		float newDisplayed = displayed + animationIncrement;
		float newDistance = (count + offset) - newDisplayed;

		// Stops when the next step lands within 1 of the target or would pass it. The value then
		// snaps to the exact target, so a fractional step such as 1.4 still ends on a whole
		// number.
		if (Mathf.Abs(newDistance) < 1 ||
		     System.Math.Sign(newDistance) != System.Math.Sign(animationIncrement))
		{
			CancelAnimation();
			displayed = count + offset;
		}
		else 
		{
			displayed = newDisplayed;
		}

		UpdateText(true);
	}

	protected void UpdateText( bool animated )
	{
		var str = TextHelper.AbbreviateWithThousandsThreshold(displayed);
		GetComponent<BPText>().SetText(str);
		
		if (animated) {
			if (this.icon != null) {
				Go.to(
					this.icon.GetRectTransform(),
					durationOfEachAnimation,
					new GoTweenConfig()
					.scale(this.baseIconScale * iconScaleFactor)
					.localRotation(new Vector3(0f, 0f, 15f))
					.setEaseType(GoEaseType.BounceOut)
					.onComplete(_ => {
						Go.to(
							this.icon.transform,
							durationOfEachAnimation,
							new GoTweenConfig()
							.scale(this.baseIconScale)
							.localRotation(Quaternion.identity)
							.setEaseType(GoEaseType.BounceInOut)
							);
					})
					);
			}
			Go.to(
				this.GetRectTransform(),
				durationOfEachAnimation,
				new GoTweenConfig()
				.scale(this.baseTextScale * textScaleFactor)
				.setDelay(durationOfEachAnimation)
				.setEaseType(GoEaseType.BounceOut)
				.onComplete(_ => {
					Go.to(
						this.transform,
						durationOfEachAnimation,
						new GoTweenConfig()
						.scale(this.baseTextScale)
						.setEaseType(GoEaseType.BounceInOut)
						);
				})
				);
		}
	}
}
