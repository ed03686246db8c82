/*
 * Button that hides the power-up converter help view at once, with a zero delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDPowerupConverterHelpConvert : ButtonDelegate {
  public PowerupConverterHelpView powerupConverterHelpView;

  public override void OnClick() {
    powerupConverterHelpView.Hide(0f);
  }
}
