/*
 * Forwards a click to PostcardAnimator.SetFullscreen with the flag set in the inspector.
 */
using UnityEngine;

public class BDFullscreenPostcard : ButtonDelegate {
	public PostcardAnimator postcardAnimator;
	public bool fullscreen;

	public override void OnClick() {
		postcardAnimator.SetFullscreen(fullscreen);
	}
}
