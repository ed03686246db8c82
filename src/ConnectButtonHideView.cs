/*
 * Every frame, hides the connect button when the network is unavailable or Facebook is already
 * connected, and shows it otherwise.
 */
using UnityEngine;

/// Hide connect button appropriately
public class ConnectButtonHideView : MonoBehaviour
{
  public GameObject button;

  void Update()
  {  
    if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable() || Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected())
    {
      Show(false);
      return;
    }

    Show(true);
  }

  /// Shows or hides the gameObject
  private void Show(bool bShow)
  {
    // Calls SetActive only when the state changes.
    if (button.activeSelf != bShow)
    {
      button.SetActive(bShow);
    }
  }
}
