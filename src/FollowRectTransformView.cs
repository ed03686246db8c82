/*
 * Moves this RectTransform toward a target RectTransform each physics step, using acceleration,
 * drag and a speed cap. It snaps to the target once close or settled, and it can lock either axis.
 */
using UnityEngine;

public class FollowRectTransformView:MonoBehaviour
{

	public RectTransform targetTransform;

	public float accelerationSpeed;
	public float dragFactor;
	public float maxSpeed;

	public float snapThreshold;

	public float maxSpeedToSnap;

	public bool lockX;
	public bool lockY;

	public AudioClip onMoveSound;

	private Vector2 currentVelocity = Vector2.zero;

	public void SetTargetTransform(RectTransform newTarget) 
	{
		// The sound plays only when an existing target is replaced by one at a different anchored
		// position.
		if(targetTransform != null && onMoveSound != null && newTarget.anchoredPosition != targetTransform.anchoredPosition)
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(onMoveSound, "sound_effects");
		}
		targetTransform = newTarget;
	}

	void FixedUpdate()
	{
		if(targetTransform != null)
		{
			// Aims at the target's anchored position plus half its size: a target at (100, 50)
			// sized 40 by 20 gives (120, 60).
			Vector2 targetPosition = targetTransform.anchoredPosition + targetTransform.rect.size*0.5f;

			Vector2 desiredMovementVector = targetPosition - this.GetRectTransform().anchoredPosition;

			if(lockX)
			{
				desiredMovementVector.x = 0;
			}

			if(lockY)
			{
				desiredMovementVector.y = 0;
			}

			if((currentVelocity.magnitude < maxSpeedToSnap && desiredMovementVector.x == 0 && desiredMovementVector.y == 0) || desiredMovementVector.magnitude < snapThreshold)
			{
				// Snapping keeps locked axes at their current value and clears the velocity.
				Vector2 position = targetPosition;

				if(lockX)
				{
					position.x = this.GetRectTransform().anchoredPosition.x;
				}

				if(lockY)
				{
					position.y = this.GetRectTransform().anchoredPosition.y;
				}

				this.GetRectTransform().anchoredPosition = position;
				currentVelocity = Vector2.zero;
			}
			else
			{
				// Velocity grows by accelerationSpeed toward the target, is then scaled by
				// dragFactor and is clamped to maxSpeed. With 2 and 0.9, starting from rest, it
				// goes 1.8, then 3.42, and approaches 18 per step if maxSpeed allows.
				currentVelocity += desiredMovementVector.normalized*accelerationSpeed;
				currentVelocity *= dragFactor; 
				if(currentVelocity.magnitude > maxSpeed)
				{
					currentVelocity = currentVelocity.normalized*maxSpeed;
				}

				this.GetRectTransform().anchoredPosition += currentVelocity;
			}
		}

	}
}
