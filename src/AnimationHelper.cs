// The game's animation helper for GoKit tweens.
public static class AnimationHelper
{
	// Stops and drops the tween, chain or flow, if there is one.
	public static void StopAnimation(AbstractGoTween animation)
	{
		if (animation != null)
		{
			animation.destroy();
		}
	}
}
