/*
 * A window that shows a single image. The factory builds it from a fixed prefab through
 * WindowController.InstantiateWindowView and loads imagePath as imageView's base sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Animation;

public class ImageWindowView : WindowController
{
    public static string imageWindowViewPrefab = "Prefabs/LobbyView/ImageWindowView";
    public BPDynamicImage imageView;

    public static ImageWindowView InstantiateImageWindowView(string imagePath, ViewDescription viewName)
    {
        ImageWindowView view = (ImageWindowView)InstantiateWindowView(imageWindowViewPrefab, viewName);
        view.imageView.SetBaseSprite(imagePath, false, false);
        return view;
    }
}
