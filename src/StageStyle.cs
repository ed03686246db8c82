// The game's stage look (missing from the first commit): a stage's theme, its call board and runway styles,
// the fonts of its card numbers and reward texts, and its frame colour.
using UnityEngine;

public class StageStyle
{
	public string theme;
	public CallRunwayStyle callRunway;
	public CallBoardStyle callBoard;
	public FontSpecifier fontSpecifierCard;
	public FontSpecifier fontSpecifierXpReward;
	public FontSpecifier fontSpecifierCherryReward;
	public FontSpecifier fontSpecifierCoinReward;
	public string outlineMaterialName;
	public Color alternateCardFontColor;
	public Color mainFrameColor = Color.white;
	public Vector3 cellLabelOffset = Vector3.zero;
	public float cardWidth = 500f;

	// The card's number font; every other cell, like a chequerboard, takes the alternate colour.
	public FontSpecifier CellFontSpecifier(int row, int column)
	{
		if ((row + column) % 2 == 0 || fontSpecifierCard == null)
		{
			return fontSpecifierCard;
		}

		FontSpecifier card = fontSpecifierCard;
		return new FontSpecifier()
		{
			fontName = card.fontName,
			materialName = card.materialName,
			characterSize = card.characterSize,
			lineSpacing = card.lineSpacing,
			tabSize = card.tabSize,
			anchor = card.anchor,
			alignment = card.alignment,
			fontSize = card.fontSize,
			fontStyle = card.fontStyle,
			richText = card.richText,
			color = alternateCardFontColor,
			strokeColor = card.strokeColor
		};
	}

	// The width of a card's grid of cells, in the card's units.
	public float CardWidth()
	{
		return cardWidth;
	}

	public Vector3 CellLabelOffset(int row, int column)
	{
		return cellLabelOffset;
	}
}
