public class BDPowerupCardArrow : ButtonDelegate
{
	//Send reference of parent powerupCardView along with the isForward variable for either left or right arrow.
	public PowerCardsView powerupCardView;
	public bool isForward;

	public override void OnClick() {

	}
}
