// The game's rotation helper for flat UI pieces.
using UnityEngine;

public static class RotationHelper
{
	public static Quaternion zRotation(float degrees)
	{
		return Quaternion.Euler(0f, 0f, degrees);
	}
}
