/*
 * Holds the serialized settings for a fishing-themed stage: bait costs, the reward group tied to
 * each bait tier, star thresholds and display strings. GetRewardGroup maps a bait type string to
 * its reward group.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GoneFishinStageData
{
	public int standardBaitCost;

	public string standardRewardGroup;

	public int betterBaitCost = 10;

	public string betterRewardGroup;

	public int superBaitCost = 20;

	public string superRewardGroup;

	public List<float> starValues = new List<float> { 0.3f, 0.5f, 0.7f, 0.9f, 1f };

	public List<int> starsForReward = new List<int>();

	public string uncaughtText;

	public string collectionCardBackground;

	public List<string> dailyBonusReward = new List<string>();

	public string baitScreenTitle;

	public bool useCollectible;

	public string measurementType;

	/// <summary>
	/// Compares against the three bait type constants in turn; any other value, null included,
	/// falls back to the standard group.
	/// </summary>
	public string GetRewardGroup(string baitType)
	{
		if (baitType == GameDataGoneFishing.BaitType.standard)
		{
			return standardRewardGroup;
		}
		if (baitType == GameDataGoneFishing.BaitType.better)
		{
			return betterRewardGroup;
		}
		if (baitType == GameDataGoneFishing.BaitType.super)
		{
			return superRewardGroup;
		}
		return standardRewardGroup;
	}
}
