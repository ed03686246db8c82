/*
 * Forwards a UI click to the linked CascadeClassic, which ends its animation only once its minimum
 * play time has passed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CascadeClassicEndAnimation : MonoBehaviour {
  public CascadeClassic animationController;

  public void OnClick()
  {
    this.animationController.EndAnimation();
  }
}
