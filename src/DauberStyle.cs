using UnityEngine;
using System.Collections.Generic;

public class DauberStyle {
	public string prefab;
	public FontSpecifier fontSpecifier;
	public Vector3 labelOffset;
	public bool doHueShift = true;
	public string sprite;
	public string freeSprite;
	public float randomRotation;

	public List<string> sounds;		//sounds played in sequence when applying daub to cell
}
