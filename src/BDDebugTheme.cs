/*
 * Debug button that applies its configured theme name to a DebugThemeView.
 */
using UnityEngine;

public class BDDebugTheme : ButtonDelegate {
  public DebugThemeView view;
  public string theme;

  public override void OnClick()
  {
    view.SetTheme(theme);
  }
}
