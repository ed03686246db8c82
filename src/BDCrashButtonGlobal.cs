/*
 * Debug button that, on staging builds, starts a coroutine that opens share windows without end,
 * and on any other build hides its parent object instead.
 */
using UnityEngine;
using System.Collections;

public class BDCrashButtonGlobal : ButtonDelegate {

	public override void OnClick() {
		if (OptionsWindowView.IsStagingBuild()) {
			TryToCrash ();
		} else {
			// Outside staging the button's parent is deactivated, which hides the control rather
			// than running it.
			gameObject.transform.parent.gameObject.SetActive (false);
		}
	}

	public void TryToCrash() {
		VelrilixDebug.LogError("CRASH THIS PLANE!");
		StartCoroutine(crash(0));
	}

	/// <summary>
	/// Every frame opens one like-prompt window plus seven tip windows, tip1 through tip7, and the
	/// loop has no exit, so windows pile up eight per frame for as long as the app keeps running.
	/// </summary>
	IEnumerator crash(int count){
		while(true){
			string message = LM.Text ("BP#Be first to hear about FREE CHERRY giveaways, exclusive promo codes, and more! Just \"Like\" the Bingo Pop page on Facebook to get updates.");
			var view = ShareWindowView.InstantiateShareWindowView (message, "Sprites/Dialogs/Modals/facebookLike", false, true, "BP#Like us on Facebook", null, "BP#Later", null, "Prefabs/Dialogs/ShareWindowView", false, true, 0.5f);
			view.Show ();
			for(int i=1;i<=7;i++){
				var tipview = ShareWindowView.InstantiateShareWindowView (message, "Sprites/GameView/Tips/tip" + i, false, true, "BP#Like us on Facebook", null, "BP#Later", null, "Prefabs/Dialogs/ShareWindowView", false, true, 0.5f);
				tipview.Show ();
			}
			count=count+1;
			yield return null;
		}
	}
}
