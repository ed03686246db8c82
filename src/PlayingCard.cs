/*
 * Serializable card data holding a rank, a suit and a face-up flag, with a red-suit test and a
 * readable name built from the two enums. Initialize and SetFaceUp are virtual, so subclasses can
 * add to setup and flipping.
 */
using UnityEngine;

[System.Serializable]
public class PlayingCard
{
	public Rank rank;
	public Suit suit;

	/// <summary>
	/// The setter is private, so code outside the class changes it only through SetFaceUp.
	/// </summary>
	public bool faceUp { get; private set; }

    public virtual void Initialize(Suit aSuit, Rank aRank)
	{
		rank = aRank;
		suit = aSuit;
    }

    public virtual void SetFaceUp(bool aFaceUp)
    {
        faceUp = aFaceUp;
    }

	/// <summary>
	/// Hearts and diamonds count as red; every other suit value returns false.
	/// </summary>
	public bool isRed()
	{
		if (suit == Suit.hearts || suit == Suit.diamonds)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

		/// <summary>
		/// Builds names such as "Queen of Hearts"; a rank or suit outside the listed cases adds
		/// nothing, leaving only the other part around " of ".
		/// </summary>
		public string GetHumanReadableName()
		{
			string result = string.Empty;

			switch (rank)
			{
			case Rank.ace:
				result = result + "Ace";
				break;

			case Rank.two:
				result = result + "Two";
				break;

			case Rank.three:
				result = result + "Three";
				break;

			case Rank.four:
				result = result + "Four";
				break;

			case Rank.five:
				result = result + "Five";
				break;

			case Rank.six:
				result = result + "Six";
				break;

			case Rank.seven:
				result = result + "Seven";
				break;

			case Rank.eight:
				result = result + "Eight";
				break;

			case Rank.nine:
				result = result + "Nine";
				break;

			case Rank.ten:
				result = result + "Ten";
				break;

			case Rank.jack:
				result = result + "Jack";
				break;

			case Rank.queen:
				result = result + "Queen";
				break;

			case Rank.king:
				result = result + "King";
				break;
			}

			result = result + " of ";

			switch (suit)
			{
			case Suit.clubs:
				result = result + "Clubs";
				break;

			case Suit.hearts:
				result = result + "Hearts";
				break;

			case Suit.spades:
				result = result + "Spades";
				break;

			case Suit.diamonds:
				result = result + "Diamonds";
				break;
			}

			return result;
		}
}
