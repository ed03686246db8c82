// The game's record of the dynamic limited-time offers the player has been shown (kept in PlayerPrefs).
using UnityEngine;

public class DynamicLTOController : BaseController
{
	// Whether this offer record was shown before; it counts as shown from this call on.
	public bool seenLTO(int offerId, int recordId)
	{
		string key = "dlto_seen_" + offerId + "_" + recordId;
		bool seen = PlayerPrefs.GetInt(key, 0) == 1;
		if (!seen)
		{
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
		}
		return seen;
	}
}
