/*
 * Loads a sprite from a resource path into a UI Image on Awake and again whenever SetImagePath
 * changes the path; a failed load leaves the current sprite in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadImageFromPath : MonoBehaviour
{
    public Image image;
    public string path;

    void Awake()
    {
        UpdateImage();
    }

    private void UpdateImage()
    {
        ResourceHelper.LoadSprite(path, (success, sprite) =>
        {
            if(success)
            {
                image.sprite = sprite;
            }
        });
    }

    public void SetImagePath(string aPath)
    {
        path = aPath;
        UpdateImage();
    }
}
