/*
 * Hidden debug buttons form a chain through buttonBefore and buttonAfter, and each one needs
 * clicksForCrash presses in order. When the last button in the chain reaches its count, it logs an
 * error and starts a coroutine that opens share windows without end.
 */
using UnityEngine;
using System.Collections;

public class BDCrashHidden : ButtonDelegate {
  public BDCrashHidden buttonBefore;
  public BDCrashHidden buttonAfter;
  int clicksSoFar;
  public int clicksForCrash = 10;

  public void ResetClicks()
  {
    clicksSoFar = 0;
    if (buttonBefore != null)
    {
      buttonBefore.ResetClicks();
    }
  }

  public override void OnClick()
  {
    // A click that comes before the previous button has its full count resets this button and
    // every button before it, so the sequence starts over.
    if (buttonBefore != null && buttonBefore.clicksSoFar < buttonBefore.clicksForCrash)
    {
      ResetClicks ();
      return;
    }
    clicksSoFar++;
    // Only the final button, the one with no buttonAfter, triggers. With the default of 10, the
    // tenth click starts the coroutine, and each later click starts another.
    if (buttonAfter == null && clicksSoFar >= clicksForCrash)
    {
      TryToCrash ();
    }
  }

  public void TryToCrash()
  {
    VelrilixDebug.LogError ("CRASH THIS PLANE!");
    
    StartCoroutine(crash(0));
  }
  
  IEnumerator crash(int count)
  {
    // Each frame this shows one window plus seven tip windows (tip1 to tip7) and never stops, so
    // windows pile up for as long as the object lives.
    while (true)
    {
      string message = LM.Text ("BP#Be first to hear about FREE CHERRY giveaways, exclusive promo codes, and more! Just \"Like\" the Bingo Pop page on Facebook to get updates.");
      ShareWindowView view = ShareWindowView.InstantiateShareWindowView(
        message, "Sprites/Dialogs/Modals/facebookLike", false, true, "BP#Like us on Facebook", null,
        "BP#Later", null);
      view.Show();
      for (int j = 1; j <= 7; j++)
      {
        ShareWindowView tipview = ShareWindowView.InstantiateShareWindowView(message, 
          "Sprites/GameView/Tips/tip" + j, false, true, "BP#Like us on Facebook", null, "BP#Later", null);
        tipview.Show();
      }

      count++;
      yield return null;
    }
  }
}
