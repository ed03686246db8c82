/*
 * Each frame, clicks the required BPButton when InputHelper reports escape and this object is in
 * front of all overlays.
 */
using UnityEngine;

[RequireComponent(typeof(BPButton))]
public class AndroidBackButtonTrigger : MonoBehaviour {

	void Update () 
	{
		if(InputHelper.isEscapedPressed() && Singleton<BingoPop>.Instance.overlayManager.IsObjectInFrontOfAllOverlays(gameObject))
		{
			GetComponent<BPButton>().OnClick();
		}
	}
}
