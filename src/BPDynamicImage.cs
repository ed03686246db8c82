/*
 * Loads a sprite from a resource path into the sibling Image, falling back to the same path under
 * the "default" theme when a load fails. It can follow a ThemeNotifier so that each theme change
 * reloads the themed variant of the same path. Awake subscribes to the notifier set in the
 * inspector and loads the base sprite only while no theme has been applied. SetThemeNotifier swaps
 * the subscription and applies the notifier's current theme at once. Loads finish through
 * callbacks, so the sprite can change some time after the call, and OnDestroy removes the observer
 * so the notifier stops calling back into a destroyed component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public class BPDynamicImage : MonoBehaviour
{
    public Image image;
    public string resourcePath;
    public Sprite baseSprite;
    private bool loaded;
    public bool envelopeParent;
    public GameObject themeNotifier;
    /// <summary>
    /// Holds the last non-empty theme applied; Awake skips the base load when it is already set,
    /// and the final load-failure warning reports it.
    /// </summary>
    private string theme;
    public System.Action themeChangedCompletion;

    private void Awake()
    {
        image = gameObject.GetComponent<Image>();

        if(themeNotifier != null)
        {
            ThemeNotifier notifier = themeNotifier.GetComponent<ThemeNotifier>();
            notifier.kv.AddValueObserver(ThemeNotifier.KV.Theme, ThemeChanged, true);
        }

        if(!string.IsNullOrEmpty(resourcePath) && string.IsNullOrEmpty(theme))
        {
            SetBaseSprite(resourcePath);
        }
    }

    private void Start()
    {

    }

    public string GetResourceName()
    {
        if (image.sprite == null)
        {
            return string.Empty;
        }

        return image.sprite.name;
    }

    public void SetSprite(Sprite sprite)
    {
        image.sprite = sprite;
    }

    private void SetTheme(string newTheme)
    {
        theme = newTheme;

        if (!string.IsNullOrEmpty(resourcePath))
        {
            // The themed path is built from the base resourcePath, so a theme change loads nothing
            // until a base path is known.
            string themedResourcePath = ImageHelper.GenerateThemedResourcePath(resourcePath, theme);
            ResourceHelper.LoadSprite(themedResourcePath, OnThemedSpriteLoaded);
        }
    }

    private void OnThemedSpriteLoaded(bool success, UnityEngine.Object sprite)
    {
        if (success)
        {
            image.sprite = sprite as Sprite;
        }
        else
        {
            // On failure the same base path is retried under the "default" theme; if that also
            // fails, only a warning is logged and the previous sprite stays.
            string defaultPath = ImageHelper.GenerateThemedResourcePath(resourcePath, "default");
            VelrilixDebug.Log("THEME SPRITE NOT FOUND, LOADING DEFAULT: " + defaultPath);
            ResourceHelper.LoadSprite(defaultPath, OnDefaultSpriteLoaded);
        }
    }

    private void OnDefaultSpriteLoaded(bool success, UnityEngine.Object sprite)
    {
        if (success)
        {
            image.sprite = sprite as Sprite;
        }
        else
        {
            VelrilixDebug.LogWarning("SetTheme: NOT FOUND - " + theme);
        }
    }

    public void SetThemeNotifier(ThemeNotifier themeNotifier)
    {
        if (this.themeNotifier != null)
        {
            // Unsubscribes from the old notifier first so one image never gets callbacks from two
            // notifiers.
            this.themeNotifier.GetComponent<ThemeNotifier>().kv.RemoveValueObserver(ThemeNotifier.KV.Theme, ThemeChanged);
        }

        this.themeNotifier = themeNotifier.gameObject;

        this.themeNotifier.GetComponent<ThemeNotifier>().kv.AddValueObserver(ThemeNotifier.KV.Theme, ThemeChanged, false);

        // Applies the new notifier's current theme immediately instead of waiting for its next
        // change.
        ThemeChanged(this, ThemeNotifier.KV.Theme, themeNotifier.theme, theme);
    }

    protected void ThemeChanged(object sender, object key, string theme, string oldTheme)
    {
        // An empty theme is ignored, which also keeps themeChangedCompletion from firing.
        if (string.IsNullOrEmpty(theme))
        {
            return;
        }
        SetTheme(theme);
        if (themeChangedCompletion != null)
        {
            themeChangedCompletion();
        }
    }

    public void SetBaseSprite(string path, bool ignoreTheme = false, bool autoResize = false)
    {
        ResourceHelper.LoadSprite(path, (bool success, Sprite sprite) => 
        {
            if(success)
            {
                if(sprite == null)
                {
                    VelrilixDebug.LogError("Nonsprite loaded into BPDynamicImage: " + path);
                    ResourceHelper.LoadSprite(path, (bool a, Sprite b) => 
                    {
                    });
                }
                if(this == null)
                {
                    return;
                }
                image.sprite = sprite;
                // resourcePath is updated only after a load returns, so later themed reloads use
                // the last path that loaded or fell back.
                resourcePath = path;

                // Unity's overloaded equality reports a destroyed component as null, so resizing
                // is skipped if the object was destroyed while the load was pending.
                if(this != null)
                {
                    ImageHelper.SetDynamicSprite(gameObject, ref image, envelopeParent, autoResize);
                }
            }
            else
            {
                // The failure branch goes through the same "default" path and handler as theme
                // loads, and still records the requested path.
                string defaultPath = ImageHelper.GenerateThemedResourcePath(path, "default");

                ResourceHelper.LoadSprite(defaultPath, (bool newSuccess, Sprite newSprite) =>
                {
                    OnDefaultSpriteLoaded(newSuccess, newSprite);
                    resourcePath = path;
                });
            }
        });
    }

    protected void OnDestroy()
    {
        if (themeNotifier != null)
        {
            themeNotifier.GetComponent<ThemeNotifier>().kv.RemoveValueObserver(ThemeNotifier.KV.Theme, ThemeChanged);
        }
    }
}
