/*
 * Sets the cherry count label to the fixed text "x5" on Awake.
 */
using UnityEngine;

public class TreasureTempleCollectionHelpView : MonoBehaviour
{
	public BPText cherryText;

	void Awake ()
	{
		cherryText.SetText ("x" + 5);
	}
}
