/*
 * Plain cherry conversion settings, inactive with zero rates by default.
 */
using UnityEngine;
using fastJSON;

public class CherryConverterData
{
	public bool active = false;
	public int coinsPerCherry = 0;
	public float startingCherryPercentage = 0;
}
