/*
 * Button delegate that opens the event help window for the linked theme notifier, passing null as
 * the first argument.
 */
using UnityEngine;

public class BDOpenCollectionHelp : ButtonDelegate
{
    public ThemeNotifier theme;

    public override void OnClick()
    {
        var popup = EventHelpWindowView.InstantiateWindowView(null, theme);
        popup.Show();
    }
}
