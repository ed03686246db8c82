/*
 * Event data for a global collection: collection rarity, per-card minimum and maximum, reward
 * group, tiers, per-stage ranges, and sound, particle and image settings. Two texts each have a
 * plain value and a localization key. They are set through public setters and read back only
 * through getters that can localize.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalCollectionData : EventInfo
{
	public GlobalCollectionData() {
		eventType = EventTypeKey.GlobalCollection;
	}

	public float globalCollectionRarity;
	public int globalCollectionMinPerCard;
	public int globalCollectionMaxPerCard;
	public string rewardGroup;
	public string[] globalCollectionCollectionTiers;
	public Dictionary<string, Dictionary<string, int>> collectionRangesPerStage;
	public string collectionName;
	public string gameSummarySound;
	public int daubParticleFrameCount;
	public string daubParticleAnimationName;
	public string eventHelpImageName;
	public float bonusTileAlpha;
	public string goodBingoImagePath;

	/// <summary>
	/// Getters are private, so other code reads these texts only through GetNewMountainText and
	/// GetEventAddButtonText.
	/// </summary>
	public string newMountainText { private get; set; }
	public string newMountainTextLocalized { private get; set; }
	public string eventAddButtonText { private get; set; }
	public string eventAddButtonTextLocalized { private get; set; }
	public virtual string GetNewMountainText(bool localized = true) {
		// When localized is true and the key passes IsNullOrEmptyOrTextNull, this returns LM.Text
		// of the key with the plain text. Otherwise it returns the plain text, which may be null.
		if (localized && !StringExtensions.IsNullOrEmptyOrTextNull(newMountainTextLocalized)) {
			return LM.Text(newMountainTextLocalized, newMountainText);
		}
		return newMountainText;
	}
	public virtual string GetEventAddButtonText(bool localized = true) {
		// Follows the same rule as GetNewMountainText, using the add-button key and text.
		if (localized && !StringExtensions.IsNullOrEmptyOrTextNull(eventAddButtonTextLocalized)) {
			return LM.Text(eventAddButtonTextLocalized, eventAddButtonText);
		}
		return eventAddButtonText;
	}
}
