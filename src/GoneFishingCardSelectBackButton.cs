// The game's own: the close button of the gone-fishing card select: leaves the card select and its game flow for the lobby.
public class GoneFishingCardSelectBackButton : ButtonDelegate
{
	private GoneFishingCardSelectView cardSelect;

	public void Setup(GoneFishingCardSelectView aCardSelect)
	{
		cardSelect = aCardSelect;
	}

	public override void OnClick()
	{
		BingoPop.Instance.viewStackController.TransitionBackTo(LobbySceneController.sceneName);
		BingoPop.Instance.gameFlowController.ExitFlow();
		cardSelect.Hide(0);
		base.OnClick();
	}
}
