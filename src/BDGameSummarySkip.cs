/*
 * Button that forwards a skip press to its GameSummaryView.
 */
using UnityEngine;

public class BDGameSummarySkip : ButtonDelegate
{
  public GameSummaryView view;

  public override void OnClick()
  {
    view.SkipButtonPressed();
  }
}
