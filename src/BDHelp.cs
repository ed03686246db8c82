using UnityEngine;
using UnityEngine.UI;

public class BDHelp : ButtonDelegate {
  GameRulesView view;

  public override void OnClick()
  {
    if (view == null)
    {
      BDBetPerCard.ShowGameHelp();
    }
  }

  void OnDestroy()
  {
    if (view != null)
    {
      Destroy (view);
    }
  }
}
