/*
 * A compact call board that reuses the base class layout and highlighting but takes the mini
 * number offset, column spacing and fonts from the stage style. It adds a panel that OnClick
 * toggles between shown and hidden animator states, playing a matching sound each time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CallBoardMiniView : CallBoardView
{
  public GameObject panel;
  public float hiddenOffset;
  private bool visible;
  private Animator panelAnimator;

  private static string CallBoardClose = "Audio/Game/callBoardClose";
  private static string CallBoardOpen = "Audio/Game/callBoardOpen";

  public override void Start()
  {
    base.Start();
    
    panelAnimator = panel.GetComponent<Animator>();
    // Forces the hidden state to match visible's default of false, so the first click opens the
    // panel.
    panelAnimator.Play("CallBoardHide");
  }
  
  public void OnClick()
  {
    if (visible)
    {
      visible = false;
      panelAnimator.Play("CallBoardHide");
      Singleton<BingoPop>.Instance.audioManager.PlaySound(CallBoardClose, "sound_effects");
    }
    else
    {
      visible = true;
      panelAnimator.Play("CallBoardShow");
      Singleton<BingoPop>.Instance.audioManager.PlaySound(CallBoardOpen, "sound_effects");
    }
  }
  
  protected override Vector3 NumberOffset(StageData stage)
  {
    return stage.style.callBoard.NumberOffsetMini();
  }

  protected override float ColumnSpacing(StageData stage)
  {
    return stage.style.callBoard.ColumnSpacingMini();
  }

  /// <summary>
  /// The base class calls these font overrides when it builds and recolours numbers, so the mini
  /// board gets its own fonts without any change to that logic.
  /// </summary>
  protected override FontSpecifier FontSpecifierNormal(StageData stage)
  {
      return stage.style.callBoard.fontSpecifierNormalMini;
  }

  protected override FontSpecifier FontSpecifierCalled(StageData stage)
  {
      return stage.style.callBoard.fontSpecifierCalledMini;
  }

  protected override FontSpecifier FontSpecifierHighlighted(StageData stage)
  {
      return stage.style.callBoard.fontSpecifierHighlightedMini;
  }
}
