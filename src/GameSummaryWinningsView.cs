/*
 * Shows one winnings entry in the game summary, with an icon and a title that is either plain
 * text, a singular or plural count, or a collection point total. The same view can also be placed
 * as a medal icon in a parent entry's medal slots. Setup must come before Initialize, since
 * Initialize reads the fields Setup fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSummaryWinningsView : GameSummaryCardView
{
	public BPText amountTitle;

	public BPText title;

	public bool extraCallsContext;

	public int order;

	public BPDynamicImage image;

	private string _iconName;

	private string _text;

	private string _pluralText;

	private bool _useCount;

	private string _theme;

	private string _collection;

	public void Setup(string iconName, string text, string pluralText = "", bool useCount = false, string theme = "", string collectionName = "")
	{
		_iconName = iconName;
		_text = text;
		_pluralText = pluralText;
		_theme = theme;
		_useCount = useCount;
		_collection = collectionName;
	}

	public override void Initialize(GameObject parent, Transform startingTransform)
	{
		AddToParent(parent, startingTransform);
		SetIcon();
		SetTitle();
		// An empty theme leaves the ThemeNotifier untouched.
		if (!string.IsNullOrEmpty(_theme))
		{
			GetComponent<ThemeNotifier>().theme = _theme;
		}
	}

	public void InitializeAsMedal(GameSummaryWinningsView parent, string iconName)
	{
		_iconName = iconName;
		// The medal goes into the slot indexed by the parent's current medal count, so
		// medalTransforms needs a free slot for each medal added.
		base.transform.SetParent(parent.medalTransforms[parent.medals.Count], worldPositionStays: false);
		base.transform.localPosition = Vector3.zero;
		SetIcon();
		parent.medals.Add(base.gameObject);
	}

	private void SetTitle()
	{
		if (!string.IsNullOrEmpty(_collection))
		{
			// Collection entries show points: pointsPerCollectible times each reward's quantity,
			// summed. For example, quantities 3 and 1 at 10 points each give 40.
			int points = 0;
			foreach (ContextualGameRewardDataElement reward in rewards)
			{
				points += SolitaireConfigValues.pointsPerCollectible * reward.quantity;
			}
			amountTitle.SetText(points.ToString());
			title.SetText("Points", useArabicAlphabetConversion: true);
		}
		else if (_useCount)
		{
			amountTitle.SetText(rewardCount.ToString());
			// Exactly one uses the singular text; zero or more than one uses the plural.
			title.SetText((rewardCount == 1) ? _text : _pluralText);
		}
		else
		{
			title.SetText(_text);
		}
	}

	private void SetIcon()
	{
		image.SetBaseSprite(_iconName);
	}
}
