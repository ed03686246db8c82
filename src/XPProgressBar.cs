/*
 * A radial fill that shows progress through the current level and is tweened with Go when XP
 * changes. OnXPChanged works out the fraction of the new level reached. On a level-up it first
 * fills to 1, shows the next level, then animates from 0 to that fraction. The startCutoff field
 * holds where the fill stands when the next tween starts.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class XPProgressBar : MonoBehaviour
{
	public float animateSpeed = 1;
	public BPText xpLabel;

	public int currentXP { get; set; }

	private float startTime, desiredCutoff, startCutoff;
	private int newLevel;
	protected string keyPath;
	private Image xpFill;

	protected bool initialized;

	protected virtual void Start()
	{
		initialized = true;
		startCutoff = desiredCutoff = 0;
		
		newLevel = Singleton<BingoPop>.Instance.userController.Level;
		currentXP = Singleton<BingoPop>.Instance.userController.Xp;

		InitProgressFill();
	}

	void InitProgressFill()
	{
		// The Unity null check guards against a destroyed component.
		if(this)
		{
			xpFill = GetComponent<Image>();
			if (!(xpFill.type == Image.Type.Filled && xpFill.fillMethod == Image.FillMethod.Radial360))
			{
				xpFill.type = Image.Type.Filled;
				xpFill.fillMethod = Image.FillMethod.Radial360;
			}
			xpFill.fillAmount = 0;
		}
	}

	void AnimateProgressBar(float currentLevel, float newLevel, float startCutoff = 0)
	{
		if (currentLevel == newLevel)
		{
			// The parameter shadows the field. A shrinking target resets only this local copy, so
			// the duration below never takes the square root of a negative number.
			if (desiredCutoff < startCutoff)
			{
				startCutoff = 0;
			}
			// A target of 0 is raised to 0.01, so the fill still shows a sliver.
			if (desiredCutoff == 0.0f)
			{
				desiredCutoff = 0.01f;
			}

			// Duration is the square root of animateSpeed times the distance. For example, 0.2 to
			// 0.6 with speed 1 takes about 0.63 seconds. On completion, the label shows the new
			// level and the field records the reached fill.
			Go.to(xpFill, Mathf.Sqrt(animateSpeed*(desiredCutoff - startCutoff)), new GoTweenConfig().floatProp("fillAmount", desiredCutoff).setEaseType(GoEaseType.CubicOut))
				.setOnCompleteHandler(_ => { xpLabel.SetText(this.newLevel.ToString()); this.startCutoff = desiredCutoff; });
		}
		else
		{
			// Level-up path: fill to 1, show the next level, then call again with both levels
			// equal to run the same-level tween from 0. A jump of several levels still fills only
			// once.
			Go.to(xpFill, Mathf.Sqrt(animateSpeed*(1.0f - this.startCutoff)), new GoTweenConfig().floatProp("fillAmount", 1).setEaseType(GoEaseType.CubicIn))
				.setOnCompleteHandler(_ => { xpLabel.SetText((currentLevel + 1.0f).ToString(), false, false); this.startCutoff = 0; AnimateProgressBar(newLevel, newLevel, 0); });
		}
	}

	public void OnXPChanged(object sender, object key, int quantity, int oldQuantity)
	{
		currentXP = quantity;
		int currentLevel = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp(oldQuantity);
		newLevel = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp(quantity);
		int currentLevelXP = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(newLevel);
		int nextLevelXP = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(newLevel + 1);

		if (xpFill == null)
			InitProgressFill();

		if (xpLabel != null)
			xpLabel.SetText(currentLevel.ToString());

		// Fraction through the new level. For example, a level starting at 1000 XP with the next
		// at 1500, at 1200 XP, gives 0.4.
		desiredCutoff = (float)(quantity - currentLevelXP) / (float)(nextLevelXP - currentLevelXP);
		startCutoff = xpFill.fillAmount;

		if (newLevel > currentLevel)
		{
			// The current value should reach 1.0 since they are just about to level up.
			desiredCutoff -= (float)Math.Truncate(desiredCutoff);
		    StageData unlockedStage = Singleton<BingoPop>.Instance.userController.StageUnlockedAtLevel(newLevel);
			if (unlockedStage != null)
			{
				// Saves the stage unlocked at the new level under FOCUS_STAGE in PlayerPrefs.
				PlayerPrefs.SetString("FOCUS_STAGE", unlockedStage.stageRef);
			}
		}
		// No tween runs when the fill would not move.
		if (desiredCutoff != startCutoff)
		{
			AnimateProgressBar(currentLevel, newLevel, startCutoff);
		}
	}

	/// <summary>
	/// Sets the label and fill straight away. It needs xpFill, which Start sets up.
	/// </summary>
	public void UpdateXpUnanimated(double newXp)
	{
		newLevel = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp((int)newXp);
		int currentLevelXp = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(newLevel);
		int nextLevelXp = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(newLevel + 1);

		xpLabel.SetText(Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp((int)newXp).ToString());

		xpFill.fillAmount = (float)(newXp - currentLevelXp) / (float)(nextLevelXp - currentLevelXp);
	}
}
