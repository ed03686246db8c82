public class BDPlayButtonPowerupCard : ButtonDelegate 
{
	//Send reference from editor..to the parent transform.
	public PowerCardsView powerupCardView;

	public override void OnClick()
    {
		powerupCardView.PlayButtonClicked();

    }
}
