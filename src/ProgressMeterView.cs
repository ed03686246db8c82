using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressMeterView : MonoBehaviour
{
	public BPDynamicImage progressBackground;
	public BPDynamicImage progressForeground;
	public BPText percentText;

	private float totalWidth;   //we cache this value based on the progress background's width component, this should not change so we cache on awake 

	private void Awake()
	{
		this.totalWidth = this.progressBackground.GetRectTransform().rect.width;
	}

	/// <summary>
	/// Update the progress meter based on the progress parameter.
	/// </summary>
	/// <param name="progress">Progress should be between 0 and 1.</param>
	public void UpdateProgress(float progress)
	{
		float newWidth = this.totalWidth * progress;
		this.progressForeground.GetRectTransform().sizeDelta = new Vector2(newWidth, progressForeground.GetRectTransform().sizeDelta.y);
		if (this.percentText != null)
		{
			string percentStr = (progress * 100.0f).ToString("F1") + "%";
			this.percentText.SetText(percentStr);
		}
	}

}
