// The game's UI button (missing from the first commit): a BPUIBaseButton with a text, an icon and a
// background colour scheme.
using UnityEngine;
using UnityEngine.UI;

public class BPUIButton : BPUIBaseButton
{
	public BPText text;
	public Image icon;
	public GradientImage gradientImage;
	public Image bgColor;
	public Image tabColor;
	public Outline outline;

	public BPButtonColor.BPButtonColors backgroundColor;

	public void SetText(string text, bool localized = true)
	{
		if (this.text != null)
		{
			this.text.SetText(text, localized);
		}
	}

	public void SetIcon(string iconPath)
	{
		if (icon != null && !string.IsNullOrEmpty(iconPath))
		{
			icon.sprite = Resources.Load<Sprite>(iconPath);
		}
	}

	// Colours the background, the tab and the outline from the colour's light, dark and outline shades.
	public void SetBackgroundColor(BPButtonColor.BPButtonColors newBackgroundColor)
	{
		backgroundColor = newBackgroundColor;
		if (!BPButtonColor.BPColorsDictionary.ContainsKey(newBackgroundColor))
		{
			return;
		}

		Color[] buttonColors = BPButtonColor.GetColorByName(newBackgroundColor);
		if (gradientImage != null)
		{
			gradientImage.TopLeft = gradientImage.TopRight = buttonColors[0];
			gradientImage.BottomLeft = gradientImage.BottomRight = buttonColors[1];
			gradientImage.UpdateGradient();
		}
		if (bgColor != null)
		{
			bgColor.color = buttonColors[0];
		}
		if (tabColor != null)
		{
			tabColor.color = buttonColors[1];
		}
		if (outline != null)
		{
			outline.effectColor = buttonColors[2];
		}
	}
}
