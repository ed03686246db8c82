using UnityEngine;

public class WinnerView : MonoBehaviour 
{
	#region Members

    private const string BotPicturePath = "Sprites/GameView/BotPictures/offlineBot";

	public GameObject daubAnchor;
	public GameObject profileAnchor;
	public WinnerData winner;

	private GameObject profilePicture;
	public string profilePicturePrefab = "Prefabs/ProfilePictures/ProfilePictureRound";
	public float daubScale = 1.0f;

	#endregion

	#region Internal

	public static WinnerView InstantiateView(WinnerData winner)
	{
		GameObject winnerGO = (GameObject)Instantiate(Resources.Load("Prefabs/GameView/WinnerView"));
		WinnerView winnerView = winnerGO.GetComponent<WinnerView>();
		winnerView.Configure(winner);
		return winnerView;
	}

	public void Configure(WinnerData winner)
	{
		this.winner = winner;

		// Instantiate the daub view as a child of the anchor
		DaubView daub = DaubView.InstantiateView(winner.dauberStyle, string.Format("{0}", winner.rank));
		daub.transform.SetParent(daubAnchor.transform, false);
		daub.transform.localScale = new Vector3(daubScale, daubScale, 1.0f);

		// Instantiate the profile picture view and set it the facebook image.
		profilePicture = (GameObject)Instantiate(Resources.Load(profilePicturePrefab));
		profilePicture.transform.SetParent(profileAnchor.transform, false);

		// Keep the daub as the last sibling so it is drawn over the profile picture
		daubAnchor.transform.SetAsLastSibling();

		if (this.winner.facebookId.Length > 0 && this.winner.facebookId != "N/A") 
        {
			profilePicture.GetComponent<BPProfilePicture>().SetFacebookId(this.winner.facebookId);
		} 
        else 
        {
            // Check if the ID was a bot ID (a negative number)
            int userId = System.Convert.ToInt32(winner.userId);
            if (userId < 0)
            {
                profilePicture.GetComponent<BPProfilePicture>().SetSprite(string.Format("{0}{1}", BotPicturePath, -userId));
            }
		}
    }

	#endregion
	
}
