// The game's any-action button (missing from the first commit): runs the action set on it.
using System;
using UnityEngine;

public class BDAction : ButtonDelegate
{
	private Action action;

	public void SetOnClick(Action onClick)
	{
		action = onClick;
	}

	public override void OnClick()
	{
		if (action != null)
		{
			action();
		}
	}
}
