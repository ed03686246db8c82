// Replaces the maker's framework: runs an action after a delay in game time.
using System;
using System.Collections;
using UnityEngine;

public static class VelrilixTimer
{
	public static void SetTimeout(float seconds, Action action)
	{
		VelrilixRunner.Instance.StartCoroutine(RunAfter(seconds, action));
	}

	static IEnumerator RunAfter(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}
}
