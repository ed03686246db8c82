/*
 * Arrow button that moves a ScrollRect by 0.55 of its normalized height, down or up depending on
 * which way the arrow points. It flips itself when the scroll position crosses the middle.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDSwapButton : ButtonDelegate {
  public ScrollRect mScroll;
  private bool PointingDown = true;

  public override void OnClick()
  {
    Vector2 pos = mScroll.normalizedPosition;
    // Normalized y is 1 at the top. Pointing down from 0.8 gives 0.25, and from 0.3 the clamp
    // stops at 0.
    if(PointingDown)
      pos.y = Mathf.Clamp(pos.y - .55f, 0,1);
    else
      pos.y = Mathf.Clamp(pos.y + .55f, 0,1);
    mScroll.normalizedPosition = pos;

    base.OnClick();
  }

  void Update()
  {
    // Each frame the arrow flips when y crosses 0.5. Below 0.5 it rotates 180 degrees and moves up
    // 68 units to point up; above 0.5 it returns to its original rotation and position.
    if(PointingDown)
    {
      if(mScroll.normalizedPosition.y < .5f)
      {
        PointingDown = false;
        this.GetRectTransform().rotation = Quaternion.Euler(0,0,180);
        this.GetRectTransform().anchoredPosition = Vector3.up * 68;
      }
    }

    if(!PointingDown)
    {
      if(mScroll.normalizedPosition.y > .5f)
      {
        PointingDown = true;
        this.GetRectTransform().rotation = Quaternion.Euler(0,0,0);
        this.GetRectTransform().anchoredPosition = Vector3.zero;
      }
    }


  }
}
