/*
 * Button that opens the forced update's app URL through the platform's URL handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDUpdateGame : ButtonDelegate {
  public ForcedUpdate update;

  public override void OnClick() {
    Application.OpenURL(update.appUrl);
  }
}
