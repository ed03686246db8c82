// The game's HUD button base (missing from the first commit): a lobby HUD button that the
// EventHudController keeps by its identifier and drops once it has expired.
using UnityEngine;

public class HudView : ButtonDelegate
{
	public string identifier;
	public TransitionView transitionView;

	protected override void Awake()
	{
		base.Awake();
		if (transitionView == null)
		{
			transitionView = gameObject.GetOrAddComponent<TransitionView>();
		}
	}

	public virtual bool IsExpired()
	{
		return false;
	}

	public override void OnClick()
	{
	}
}
