/*
 * Shows the readable name of the current stage's mode, kept up to date by a theme observer added
 * in Start and removed in OnDestroy.
 */
using UnityEngine;

public class CardSelectModeLabel : MonoBehaviour
{
	public BPText bPText;
    public ThemeNotifier themeNotifier;

    private void Start()
    {
        themeNotifier.kv.AddValueObserver<string>(ThemeNotifier.KV.Theme, OnThemeChange, true);
    }

    private void OnDestroy() {
        themeNotifier.kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, OnThemeChange);
    }

    private void OnThemeChange(object sender, object key, string value, string oldValue)
    {
        // The theme value is used as the stage key.
        var mode = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(value).Mode();
        bPText.SetText(mode.ReadableName());
    }
}
