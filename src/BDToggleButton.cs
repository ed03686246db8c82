/*
 * Base class for toggle buttons styled from resource paths. Subclasses store the value through
 * SetButtonValue and GetButtonValue. A click flips the value and then restyles the background and
 * icon from the on or off paths.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BDToggleButton : ButtonDelegate {
	public string backgroundOnPath;
	public Sprite backgroundOn;
	public string backgroundOffPath;
	public Sprite backgroundOff;

	public string iconOnPath;
	public Sprite iconOn;
	public string iconOffPath;
	public Sprite iconOff;

	protected abstract void SetButtonValue(bool value);
	protected abstract bool GetButtonValue();

	protected virtual void Start() {
		StyleButton();
	}

	override public void OnClick(){
        base.OnClick();

        // Restyling comes after the set, so StyleButton reads back the new value.
        SetButtonValue(!GetButtonValue());
		StyleButton();
	}

	public void StyleButton() {
		// work out whether we need the icons and backgrounds or not
		if (GetButtonValue()) {
			// A null path leaves that part of the button as it was.
			if (this.backgroundOnPath != null		) { button.SetBackground(backgroundOnPath); }
			if (this.iconOnPath != null				) { button.SetIcon(iconOnPath); }
		} else {
			if (this.backgroundOffPath != null		) { button.SetBackground(backgroundOffPath); }
			if (this.iconOffPath != null			) { button.SetIcon(iconOffPath); }
		}
	}

	protected virtual void Update() {

	}
}
