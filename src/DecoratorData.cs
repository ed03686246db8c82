/*
 * Configures window decoration: which windows get it, an optional event it depends on, and
 * randomisation settings.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DecoratorData 
{
	public List<string> decoratedWindows = new List<string>();
	public string decorationResourceName;
	public float PulseScale;
	public float RotationRange = 60f;
	public float RandomScale = .1f;
	public float PositionRange = .1f;
	public int pixelDensity = 35;
	public bool bRandomizeColors = true;
	public Color[] sourceColors;
	//Event Specific Stuff
	public string eventName = string.Empty;
	public List<string> packages = new List<string>();
	
	
	public bool ShouldBeDecorated(string windowName)
	{
		// An inactive named event turns decoration off. ALL in the list decorates every window.
		if(!string.IsNullOrEmpty(eventName) && !BingoPop.Instance.userController.events.GetEvent(eventName).IsActive())
			return false;
		
		if(decoratedWindows.Contains("ALL"))
			return true;
		
		return decoratedWindows.Contains(windowName);
	}
}
