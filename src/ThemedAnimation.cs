/*
 * Reskins an animated object to match the current theme. It watches the theme notifier and, on
 * each theme, loads every matching sprite from the theme folder into a list. Each LateUpdate, it
 * swaps any child SpriteRenderer's sprite for a loaded sprite of the same name. The swap depends
 * on themed sprites sharing their names with the originals.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(Animator))]
public class ThemedAnimation : MonoBehaviour
{
    public string spriteSheetThemesPath;
    public string spriteSheetName;
    public Animator animator;

    public ThemeNotifier themeNotifier;

    List<Sprite> subSprites = new List<Sprite>();

    void Start()
    {
        // Appends a slash so the theme name can be concatenated directly into a folder path.
        if (spriteSheetThemesPath[spriteSheetThemesPath.Length - 1] != '/')
        {
            spriteSheetThemesPath += "/";
        }

        themeNotifier.kv.AddValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged, true);
    }

    void OnDestroy()
    {
        // Must mirror the observer added in Start so a destroyed component is not called on later
        // theme changes.
        themeNotifier.kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged);
    }

    /// <summary>
    /// Runs every frame because the animator can create or change child renderers at any time, and
    /// loaded sprites arrive asynchronously.
    /// </summary>
    void LateUpdate()
    {
        // Apply themed graphics to sub-graphics, once they are created

        if (subSprites != null)
        {
            SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer sr in spriteRenderers)
            {
                // The match is by sprite name only, so the first loaded sprite with an equal name
                // wins.
                if (sr.sprite == null)
                {
                    continue;
                }
                string spriteName = sr.sprite.name;

                foreach (Sprite themeSprite in subSprites)
                {
                    if (themeSprite.name == spriteName)
                    {
                        sr.sprite = themeSprite;
                        break;
                    }
                }
            }
        }
    }

    protected void ThemeChanged(object sender, object key, string theme, string oldTheme)
    {
        SetSpriteSheetName(theme);
    }

    public void SetSpriteSheetName(string theme)
    {
        // For example, path "Themes/", theme "beach" and sheet "fish" search under
        // "Themes/beach/fish". Sprites of the previous theme are dropped before loading.
        subSprites.Clear();
        List<string> spriteSheetThemePaths = ResourceHelper.GetAssetPathsMatching(spriteSheetThemesPath + theme + "/" + spriteSheetName);

        foreach (string path in spriteSheetThemePaths)
        {
            ResourceHelper.LoadSprite(path, (bool success, Sprite sprite) =>
            {
                if (success)
                {
                    subSprites.Add(sprite);
                }
            });
        }
    }
}
