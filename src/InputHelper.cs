// The game's input helper: the back key (Escape, Android's back button).
using UnityEngine;

public static class InputHelper
{
	public static bool isEscapedPressed()
	{
		return Input.GetKeyDown(KeyCode.Escape);
	}
}
