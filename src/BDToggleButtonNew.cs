/*
 * Base class for toggle buttons styled by colour and sprite. A click flips the value the subclass
 * holds, then StyleButton applies the on or off background colour and swaps the icon sprite.
 */
using UnityEngine;

public abstract class BDToggleButtonNew : ButtonDelegate {
	public BPButtonColor.BPButtonColors backgroundOnColor;
	public BPButtonColor.BPButtonColors backgroundOffColor;

	public Sprite iconOnSprite;
	public Sprite iconOffSprite;

	protected abstract void SetButtonValue(bool value);
	protected abstract bool GetButtonValue();

	protected virtual void Start() {
		StyleButton();
	}

	override public void OnClick(){
		base.OnClick();

		SetButtonValue(!GetButtonValue());
		StyleButton();
	}

	public void StyleButton() {
		// work out whether we need the icons and backgrounds or not
		if (GetButtonValue()) {
			uiButton.SetBackgroundColor(backgroundOnColor);
			// The colour is set in both states, but a null sprite keeps the current icon.
			if (iconOnSprite != null) {
				uiButton.icon.sprite = iconOnSprite;
			}

		} else {
			uiButton.SetBackgroundColor(backgroundOffColor);
			if (iconOffSprite != null) {
				uiButton.icon.sprite = iconOffSprite;
			}
		}
	}
}
