/*
 * Writes the "xp", "tokens" and "postcards" totals into whichever of the three text fields are
 * assigned; an assigned field whose key is missing from the dictionary throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSummaryTotalEarnedBar : MonoBehaviour
{
	public BPText						totalXP;
	public BPText						totalTokens;
	public BPText						totalPostcards;

	public virtual void Initialize(GameSummaryView gameSummaryView, Dictionary<string, int> totals)
	{
		if (totalXP != null)
		{
			totalXP.SetText(totals["xp"].ToString());
		}
		if (totalTokens != null)
		{
			totalTokens.SetText(totals["tokens"].ToString());
		}
		if (totalPostcards != null)
		{
			totalPostcards.SetText(totals["postcards"].ToString());
		}
	}
}
