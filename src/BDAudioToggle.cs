/*
 * Toggle button bound to one audio layer's mute state, where the toggle reads as on when that
 * layer is not muted.
 */
using UnityEngine;

public class BDAudioToggle : BDToggleButtonNew {

	public BPAudioManager.Options.AudioLayer audioLayer;


	protected override void SetButtonValue(bool value) {
		// The toggle value is inverted into the mute flag, so true unmutes the layer, and each
		// direction plays its own click sound.
		BingoPop.Instance.audioManager.options.SetAudioLayerMuted(audioLayer, !value);

		if (value == true) {
			BingoPop.Instance.audioManager.PlaySound("Audio/Menu/buttonPress2", "sound_effects", null);
		}
		else {
			BingoPop.Instance.audioManager.PlaySound("Audio/Menu/buttonPress3", "sound_effects", null);
		}
	}

	protected override bool GetButtonValue() {
		var value = BingoPop.Instance.audioManager.options.IsAudioLayerMuted(audioLayer);
		return !value;
	}
}
