/*
 * Button that forwards a press to the power-up converter view's convert action.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDPowerupConverter : ButtonDelegate {
  public PowerupConverterView view;

  public override void OnClick() {
    view.ConvertButtonPressed();
  }
}
