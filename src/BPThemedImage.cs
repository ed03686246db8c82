/*
 * On every enable, puts on the Image the sprite at the Resources path that the user's current
 * themes give for themeItemName; an empty value or failed load keeps the existing sprite.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class BPThemedImage : MonoBehaviour
{
    public Image image;
    public string themeItemName;

    void OnEnable()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }

        string themeValue = Singleton<BingoPop>.Instance.userController.themes.GetThemeValueForKey(themeItemName);
        if (!string.IsNullOrEmpty(themeValue))
        {
            Sprite themeSprite = Resources.Load<Sprite>(themeValue);
            if (themeSprite != null)
            {
                image.sprite = themeSprite;
            }
        }
    }
}
