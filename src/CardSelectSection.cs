/*
 * Base for card-select sections: Start subscribes ThemeChanged to the notifier's theme key and
 * OnDestroy unsubscribes it. Subclasses override ThemeChanged to react and must call
 * base.OnDestroy when overriding it.
 */
using UnityEngine;

public class CardSelectSection : MonoBehaviour
{
    public ThemeNotifier themeNotifier;

    public virtual void Start()
    {
        themeNotifier.kv.AddValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged, true);
    }

    protected virtual void OnDestroy()
    {
        themeNotifier.kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged);
    }

    public virtual void ThemeChanged(object sender, object key, string theme, string oldTheme)
    {

    }

    /// <summary>
    /// True only for the keys "stage1" and "stage15".
    /// </summary>
    public static bool IsMaxTwoCardMode(string theme)
    {
        bool result;

        if (theme == "stage1" || theme == "stage15")
        {
            result = true;
        }
        else
        {
            result = false;
        }

        return result;
    }
}
