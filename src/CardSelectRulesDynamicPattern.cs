/*
 * Lights the card tiles that make up the current stage's first bingo pattern.
 */
using UnityEngine;

public class CardSelectRulesDynamicPattern : MonoBehaviour {

	public GameObject[] ListOfCardTiles;
	public string currentStageKey;

	// Use this for initialization
	public void Start () 
	{
		currentStageKey = Singleton<BingoPop>.Instance.lobbyController.currentStageKey;
		PopulatePattern();
	}
	
	public void PopulatePattern ()
	{
		BingoValidator.BingoData pattern = BingoValidator.GetBingoDataForStageKey(currentStageKey)[0];
		
		int cardPosition= 0;
		// Characters map to tiles in reading order across rows, so ListOfCardTiles needs one entry
		// per character; e.g. a row "X.X" turns tiles 0 and 2 on and tile 1 off.
		foreach (var thirdPass in pattern.rows)
		{
			foreach (char c in thirdPass)
			{
				if (c == 'X')
				{
					//do this if X
					ListOfCardTiles[cardPosition].SetActive(true);
				}
				else
				{
					//do this if not-X
					ListOfCardTiles[cardPosition].SetActive(false);
				}
				cardPosition++;
			}
		}
	}
}
