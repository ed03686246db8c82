// The game's own: a bingo called in a round: its place, the player who called it and their dauber.
public class WinnerData
{
	public int rank;
	public string userId;
	public string facebookId;
	public DauberStyle dauberStyle;

	public WinnerData(int aRank, string aUserId, string aFacebookId, DauberStyle aDauberStyle)
	{
		rank = aRank;
		userId = aUserId;
		facebookId = aFacebookId;
		dauberStyle = aDauberStyle;
	}
}
