/*
 * Help window that shows an image loaded from a url. InstantiateWindowView stores the url, and
 * Start hands it to the url sprite renderer, so the url has to be set before Start runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectionHelpView : WindowController
{
    private const String prefab = "Prefabs/CollectionEvent/CollectionHelpWindowView";
    public String url;
    public UrlSpriteRenderer urlSprite;

    public static CollectionHelpView InstantiateWindowView(String imageUrl)
    {
        CollectionHelpView windowController = (CollectionHelpView)CollectionHelpView.InstantiateWindowView(prefab, ViewDescriptionHelper.GetView("CollectionHelpView"));
        windowController.url = imageUrl;
        return windowController;
    }

    public override void Start()
    {
        base.Start();
        urlSprite.Url = url;
    }
}
