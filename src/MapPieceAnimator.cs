// The game's own: plays the pieces flying onto the pirates map one after another, then calls back.
using System;
using System.Collections;
using UnityEngine;

public class MapPieceAnimator : MonoBehaviour
{
	public Animator pieceAnimator;
	public float animationDuration = 0.6f;
	public int numberOfAnimations;

	public void StartAnimations(Action onComplete)
	{
		StartCoroutine(PlayAnimations(onComplete));
	}

	private IEnumerator PlayAnimations(Action onComplete)
	{
		for (int i = 0; i < numberOfAnimations; i++)
		{
			pieceAnimator.Play("AddPiece", 0, 0f);
			yield return new WaitForSeconds(animationDuration);
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}
}
