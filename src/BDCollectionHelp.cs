/*
 * Button delegate that opens a collection help window showing the configured url.
 */
using UnityEngine;

public class BDCollectionHelp : ButtonDelegate
{
    public string url;

    public override void OnClick()
    {
        var popup = CollectionHelpView.InstantiateWindowView(url);
        popup.Show();
    }
}
