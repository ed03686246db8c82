/*
 * Button delegate that lowers the linked converter slider by one cherry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDDecrementCherryConverterValue : ButtonDelegate
{
	public CherryConverterView cherryConverterView;

    public override void OnClick()
	{
        cherryConverterView.DecrementCherryValue(1);
	}
}
