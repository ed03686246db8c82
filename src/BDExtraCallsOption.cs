/*
 * Button that opts the player in to or out of extra calls on its ExtraCallsView, depending on
 * optIn.
 */
using UnityEngine;

public class BDExtraCallsOption : ButtonDelegate {
  public ExtraCallsView view;
  public bool optIn;

  public override void OnClick()
  {
    if (optIn)
    {
      view.OptIn();
    }
    else
    {
      view.OptOut();
    }
  }
}
