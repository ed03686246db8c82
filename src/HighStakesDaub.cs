/*
 * Plays the High Stakes daub transformation for a bingo level. It picks one of three sounds at
 * random and loads it. Once the clip has loaded, it plays the sound, swaps the sprite to the level
 * and fires the animator's "bingo" trigger.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HighStakesDaub : MonoBehaviour
{
	public static List<string> daubTransformSounds = new List<string>
	{
		"Audio/Game/Daubers/highStakesDaubTransform1",
		"Audio/Game/Daubers/highStakesDaubTransform2",
		"Audio/Game/Daubers/highStakesDaubTransform3"
	};

	public Animator animator;

	public SpriteSwapView spriteSwapView;

	public void SetBingoLevel(int level)
	{
		// Random.Range with ints excludes the maximum, so the index is 0 to 2. The sprite swap and
		// animator trigger happen only inside the load callback, which ignores the success flag.
		ResourceHelper.LoadAudioClip(daubTransformSounds[UnityEngine.Random.Range(0, daubTransformSounds.Count)], delegate(bool success, AudioClip randomSound)
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(randomSound, "sound_effects");
			spriteSwapView.SwapImage(level);
			animator.SetTrigger("bingo");
		});
	}
}
