/*
 * Button delegate that raises the linked converter slider by one cherry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDIncrementCherryConverterValue : ButtonDelegate
{
	public CherryConverterView cherryConverterView;

    public override void OnClick()
	{
        cherryConverterView.IncrementCherryValue(1);
	}
}
