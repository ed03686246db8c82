/*
 * Renders one leaderboard row on top of the Facebook-backed FriendListViewItem base: the rank, the
 * score or unranked hint, the player name, the dauber image and the ellipsis/profile toggle.
 * SetupLeader styles the row from the Leader held in data: ranks 1 to 3 get metal-coloured
 * placement and a display font, and rank 1 also gets the winner strip. The ReStyle and Realign
 * flags let a prefab keep its own styling. ApplyFacebookUserDataStyle rewrites the score line and
 * builds the shown name from the first name and last initial. The static sprite paths are shared
 * with the reward row views.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderListViewItem : FriendListViewItem
{
	public static string FirstPlaceBackgroundPath = "Sprites/Leaderboards/generic/place1";
	public static string SecondPlaceBackgroundPath = "Sprites/Leaderboards/generic/place2";
	public static string ThirdPlaceBackgroundPath = "Sprites/Leaderboards/generic/place3";
	public static string NthPlaceBackgroundPath = "Sprites/Leaderboards/generic/placeOther";

	/// <summary>
	/// Fill and outline colours of the rank badge for each place, set in the inspector. They are
	/// applied only when ReStylePlacement is true.
	/// </summary>
	[Header("Rank Colors")]
	public Color FirstPlaceColor;
	public Color FirstPlaceBorder;
	public Color SecondPlaceColor;
	public Color SecondPlaceBorder;
	public Color ThirdPlaceColor;
	public Color ThirdPlaceBorder;
	public Color NthPlaceColor;
	public Color NthPlaceBorder;


	/// <summary>
	/// Strip background colour: WinnerStripColor is used for rank 1 only, DefaultStripColor for
	/// every other rank.
	/// </summary>
	[Header("Strip Colors")]
	public Color DefaultStripColor;
	public Color WinnerStripColor;

	public BPText rank;
	public BPText leaderName;

	public Image colouredRankBackground;
	public Outline colouredRankOutline;
	public Image stripBackground;


	public GameObject dotdotdotObject;
	public GameObject profileObject;
	public BPDynamicImage dauberImage;
	public BPProfilePicture profilePicture;

	/// <summary>
	/// ReStyleText turns rank-based font sizing on or off. ReStylePlacement turns badge, outline
	/// and strip colours on or off. RealignTopRanks top-centres the rank text for ranks 1 to 3.
	/// </summary>
	public bool ReStyleText = true;
	public bool ReStylePlacement = true;
	public bool RealignTopRanks = false;

	/// <summary>
	/// Empty when data isn't a Leader, because leader is then null.
	/// </summary>
	protected override string FacebookId { get { if (leader != null) { return leader.facebookId; } else { return string.Empty; } } }
	protected LeaderboardData.Leader leader { get { return data as LeaderboardData.Leader; } }
	/// <summary>
	/// LeaderListView sets these when it creates the row. Screen type decides whether a name is
	/// built, and board type picks the unranked hint.
	/// </summary>
	public LeaderboardsWindowState.Screen screenType { protected get; set;}
	public LeaderboardsWindowState.Board boardType { protected get; set;}
	public bool isDotDotDot { protected get; set;}

	public void SetupLeader()
	{
		// Ranks 1 to 3 use the display font at 0.8 line spacing. Every other rank, including 0,
		// takes the default branch.
		switch(leader.rank)
		{
		case 1:
			if(ReStylePlacement)
			{
				colouredRankBackground.color = FirstPlaceColor;
				colouredRankOutline.effectColor = FirstPlaceBorder;
				colouredRankBackground.gameObject.SetActive(true);
				rank.SetOutlineColor(BPColor.DarkGold);
				stripBackground.color = WinnerStripColor;
			}
			rank.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
			rank.GetTextComponent().lineSpacing = 0.8f;
			if(RealignTopRanks)
			{
				rank.GetTextComponent().alignment = TextAnchor.UpperCenter;
			}
			break;
		case 2:
			if(ReStylePlacement)
			{
				colouredRankBackground.color = SecondPlaceColor;
				colouredRankOutline.effectColor = SecondPlaceBorder;
				colouredRankBackground.gameObject.SetActive(true);
				rank.SetOutlineColor(BPColor.DarkSilver);
				stripBackground.color = DefaultStripColor;
			}
			rank.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
			rank.GetTextComponent().lineSpacing = 0.8f;
			if(RealignTopRanks)
			{
				rank.GetTextComponent().alignment = TextAnchor.UpperCenter;
			}
			break;
		case 3:
			if(ReStylePlacement)
			{
				colouredRankBackground.color = ThirdPlaceColor;
				colouredRankOutline.effectColor = ThirdPlaceBorder;
				colouredRankBackground.gameObject.SetActive(true);
				rank.SetOutlineColor(BPColor.DarkBronze);
				stripBackground.color = DefaultStripColor;
			}
			rank.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
			rank.GetTextComponent().lineSpacing = 0.8f;
			if(RealignTopRanks)
			{
				rank.GetTextComponent().alignment = TextAnchor.UpperCenter;
			}
			break;
		default:
			if(ReStylePlacement)
			{
				colouredRankBackground.color = NthPlaceColor;
				colouredRankOutline.effectColor = NthPlaceBorder;
				rank.SetOutlineColor(BPColor.DarkRed);
				stripBackground.color = DefaultStripColor;
			}
			rank.GetTextComponent().font = Resources.Load<Font>("Fonts/HammersmithOne");
			rank.GetTextComponent().lineSpacing = 1f;
			break;
		}

		if(ReStyleText)
		{
			// Font size falls as the number of digits grows: rank 7 gets 64, 42 gets 48, 1234 gets
			// 32 and 12345 gets 24.
			if(leader.rank < 10)
			{
				rank.GetTextComponent().fontSize = 64;
			}
			else if(leader.rank < 100)
			{
				rank.GetTextComponent().fontSize = 48;
			}
			else if(leader.rank < 10000)
			{
				rank.GetTextComponent().fontSize = 32;
			}
			else 
			{
				rank.GetTextComponent().fontSize = 24;
			}
		}


		// Unranked players show "?" and a faded hint in place of a score, whatever their rank
		// value is.
		if(!leader.unranked)
		{
			rank.SetText(leader.rank.ToString());
			
			// The score goes through TextHelper.AbbreviateWithThousandsThreshold with a threshold
			// of 1000 and both remaining arguments set to 0.
			title.SetText(TextHelper.AbbreviateWithThousandsThreshold(leader.score, 1000, 0, 0));
			
		}
		else
		{
			rank.SetText("?");
			title.SetText(GetUnrankedMessage());
			var colour = BPColor.Brown;
			// The brown hint colour is made 55% opaque.
			colour.a = .55f;
			title.SetColor(colour);
		}

		// An ellipsis row shows only the dots object and hides the profile.
		dotdotdotObject.SetActive(isDotDotDot);
		profileObject.SetActive(!isDotDotDot);

		if(!leader.dauberImage.IsNullOrEmpty())
		{
			dauberImage.gameObject.SetActive(true);
			// "dauberClassic" is rewritten in the leader data itself to a card-back path, so a
			// later setup no longer matches it here.
			if(leader.dauberImage == "dauberClassic")
			{
				leader.dauberImage = "Sprites/Game/cardback01";
			}
			// ".png" is appended to whatever path the leader carries.
			dauberImage.SetBaseSprite(leader.dauberImage + ".png");
		}
		else
		{
			dauberImage.gameObject.SetActive(false);
		}
	}

	public override void ApplyFacebookUserDataStyle(FacebookUserData data)
	{
		// Returns early if the row's object has been destroyed (Unity's overloaded == null) or if
		// the row holds no leader.
		if(this == null || leader == null)
			return;
		
		base.ApplyFacebookUserDataStyle(data);

		if (!leaderName.gameObject.activeSelf)
		{
			leaderName.gameObject.SetActive(true);
		}

		// Sets the score or unranked hint again after the base call, the same way SetupLeader
		// does.
		if(!leader.unranked)
		{
			title.SetText(TextHelper.AbbreviateWithThousandsThreshold(leader.score, 1000, 0, 0));
		}
		else
		{
			title.SetText(GetUnrankedMessage());
			var colour = BPColor.Brown;
			colour.a = .55f;
			title.SetColor(colour);
		}
		
		// Only the Friends and World screens build a name. Other screens leave leaderName's text
		// as it was.
		switch(screenType)
		{
		case LeaderboardsWindowState.Screen.Friends:
		case LeaderboardsWindowState.Screen.World:
			// For example, firstName "Sam" and lastName "Doe" give "Sam D.", while an empty last
			// name gives "Sam " with a trailing space.
			leaderName.SetText(data.firstName + " " + (data.lastName.IsNullOrEmpty() ? string.Empty : data.lastName[0] + "."));
			break;
		}

		// Hides the name label again when the resulting text counts as empty by
		// IsNullOrEmptyOrTextNull.
		if(leaderName.GetTextComponent().text.IsNullOrEmptyOrTextNull())
		{
			leaderName.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Collection boards ask the player to add collectibles; every other board asks them to play a
	/// game.
	/// </summary>
	string GetUnrankedMessage()
	{
		if(boardType == LeaderboardsWindowState.Board.Collection)
		{
			return "Add collectibles first!";
		}
		else
		{
			return "Play a game first!";
		}
	}
}
