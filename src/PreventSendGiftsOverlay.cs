/*
 * Fading overlay driven by authentication status. A change to Facebook-authenticated transitions
 * it out, any other status transitions it back in, and the object is deactivated once it is out.
 */
using UnityEngine;

public class PreventSendGiftsOverlay : TransitionView
{
    
  public PreventSendGiftsOverlay()
  {
    fadeImageComponent = true;
  }

  protected override void Start()
  {
    base.Start();
    BingoPop.Instance.authenticator.kv.AddValueObserver(Authenticator.KV.authenticationStatus, OnAuthenticationStatusChange);
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    if (BingoPop.Instance != null)
    {
      BingoPop.Instance.authenticator.kv.RemoveValueObserver(Authenticator.KV.authenticationStatus, OnAuthenticationStatusChange);
    }
  }

  private void OnAuthenticationStatusChange(object sender, object key, Authenticator.AuthenticationStatus value, Authenticator.AuthenticationStatus oldValue)
  {
    if (value == Authenticator.AuthenticationStatus.FacebookAuthenticated)
    {
      // Skips the transition when the overlay is already in its out position.
      if (!isInOutPosition)
      {
        TransitionOut(null);
      }
    }
    else
    {
      TransitionIn(false);
    }
  }

  public override void TransitionOutComplete()
  {
    gameObject.SetActive(false);
  }
}
