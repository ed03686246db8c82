/*
 * Shows the high-stakes rules popup only the first time, tracked by a PlayerPrefs flag; otherwise
 * it advances the game flow and returns null. Hiding the popup also advances the flow, so the flow
 * moves on in either case.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighStakesIntroView : WindowController
{
    private static string WindowPrefab   = "Prefabs/LobbyView/HighStakes/HighStakesIntroView";
    public bool hideOnGameStart;
	public Image image;

	public static HighStakesIntroView InstantiateWindowView()
	{
	    if (PlayerPrefs.GetInt("high_stakes_intro_popup_stage1", 0) == 0)
	    {
	        // The flag is written before the window is built, so the popup never appears a second
	        // time.
	        PlayerPrefs.SetInt("high_stakes_intro_popup_stage1", 1);
	        var view = (HighStakesIntroView)WindowController.InstantiateWindowView(WindowPrefab, ViewDescriptionHelper.GetView("HighStakesGameRulesView"), -1, WindowView.WindowTheme.Unset);
	        view.hideObservers += new DialogView.AnimationObserver(view.HideComplete);

	        return view;
	    }
	    else
		    BingoPop.Instance.gameFlowController.GoToNextStep();
			
	    return null;
	}

	public void HideComplete(DialogView dialog)
	{
	    BingoPop.Instance.gameFlowController.GoToNextStep();
	}

}
