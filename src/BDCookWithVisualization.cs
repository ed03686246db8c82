/*
 * Extends the base recipe cook so that, after a successful cook, each inventory reward for tokens,
 * cash or xp in the recipe's reward bundle is shown as floating text over a target object. A
 * counter passed by reference gives each text its own timer delay, so the texts appear one after
 * another, and each reward kind has its own font specifier.
 */
using System;
using UnityEngine;

public class BDCookWithVisualization : BDCookRecipe
{
	public GameObject target;
	public float repeatDelay = 0.5f;
	public Vector3 targetOffset;
	public float initialDelay;

	/// <summary>
	/// Returns the base result unchanged. Visuals are only scheduled when the base cook succeeds,
	/// and bundle entries of any other type or item are ignored.
	/// </summary>
	protected override bool Cook ()
	{
		if (base.Cook ()) {

			// Shared by all matched entries, so each later text is scheduled one repeatDelay after
			// the one before it.
			int count = 0;
			foreach (ContextualGameRewardDataElement entry in recipeData.gameRewards.bundle) {
				if (entry.type == "inventory") {
					switch (entry.item) {
					case "tokens":
						VisualizeText ("+{0} " + LM.Text ("BP#cherry"), "+{0} " + LM.Text ("BP#cherries"), entry.quantity, DefaultFontSpecifierCherryReward (), ref count);
						break;
					case "cash":
						VisualizeText ("+{0} " + LM.Text ("BP#coins"), "+{0} " + LM.Text ("BP#coins"), entry.quantity, DefaultFontSpecifierCoinReward (), ref count);
						break;
					case "xp":
						VisualizeText ("+{0} " + LM.Text ("BP#xp"), "+{0} " + LM.Text ("BP#xp"), entry.quantity, DefaultFontSpecifierXpReward (), ref count);
						break;
					}
				}
			}

			return true;
		}

		return false;
	}

	private void VisualizeText (string format, string formatPlural, int quantity, FontSpecifier fontSpecifier, ref int count)
	{
		string text;
		// Any quantity other than 1, including 0, uses the plural format.
		if (quantity != 1) {
				text = string.Format (formatPlural, quantity);
		} else {
				text = string.Format (format, quantity);
		}

		// Example: initialDelay 0 and repeatDelay 0.5 give delays of 0, 0.5 and 1.0 for the first
		// three rewards.
		float delay = initialDelay + count * repeatDelay;

		count++;

		// The text object is only created when the timer fires. It is parented to target without
		// keeping its world position, shifted by targetOffset, and then floated to 80 units above
		// that offset over 1.3.
		BPTimerController.ScheduleTimer (delay, new System.Action (() => {
				GameObject textObject = AnimatedText.TextObject(text, fontSpecifier);
				textObject.transform.SetParent(target.transform, false);
				textObject.transform.localPosition += targetOffset;				
				textObject.transform.localScale = Vector3.one;
				AnimatedText.FloatAndFade(textObject, targetOffset + new Vector3(0f, 80f, 0f), 1.3f);
		}), 0f, "BDCookWithVisualization");
	}

	private FontSpecifier DefaultFontSpecifierXpReward ()
	{
		return new FontSpecifier () {
			fontName = "HammersmithOne",
			materialName = "HammersmithOne_OutlineBrown_Shadow",
			characterSize = 0.08f,
			fontSize = 24,
			anchor = TextAnchor.MiddleCenter,
			color = new Color (11f / 255f, 251f / 255f, 82f / 255f)
		};
	}

	private FontSpecifier DefaultFontSpecifierCherryReward ()
	{
		return new FontSpecifier () {
			fontName = "HammersmithOne",
			materialName = "HammersmithOne_OutlineBrown_Shadow",
			characterSize = 0.08f,
			fontSize = 24,
			anchor = TextAnchor.MiddleCenter,
			color = new Color (1f, 0f, 0f)
		};
	}

	private FontSpecifier DefaultFontSpecifierCoinReward ()
	{
		return new FontSpecifier () {
			fontName = "HammersmithOne",
			materialName = "HammersmithOne_OutlineBrown_Shadow",
			characterSize = 0.08f,
			fontSize = 24,
			anchor = TextAnchor.MiddleCenter,
			color = new Color (255f / 255f, 243f / 255f, 82f / 255f)
		};
	}
}
