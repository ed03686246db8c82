/*
 * Window that announces a jackpot win. It is loaded from a prefab and placed just below the lobby
 * HUD. Show displays it immediately and schedules its own hide after 3.5 seconds. When the
 * controller is disabled, its view object is destroyed along with it.
 */
using UnityEngine;

public class JackpotWinningView :WindowController
{
	public JackpotWinningView(){}

	public static string JackpotWinningPrefab = "Prefabs/GameView/JackpotWinnerView";
	
	public static JackpotWinningView InstantiateWindowView()
	{
		var controller = (JackpotWinningView)WindowController.InstantiateWindowView(JackpotWinningPrefab, 
		                                                                         ViewDescriptionHelper.GetView("JackpotWinningPrefab"), 
			                                                                    	Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud(),
		                                                                                WindowView.WindowTheme.Unset);
				return controller;
	}
	

    public override void Show()
    {
            base.Show(0f);
            Hide( 3.5f);
    }

    private void OnDisable()
    {
        if (view != null)
            Destroy(view.gameObject);
    }
	
	public override void Hide(float delay = 0)
	{
		base.Hide(delay);
	}

}
