/*
 * Hands the collection window's state controller to the back button when the scene starts, so the
 * button can act on that window state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PiratesCollectionController : MonoBehaviour
{
    public WindowState CollectionWindowState;
    public PiratesCardSelectBackButton CollectionBackButton;

    // Use this for initialization
    void Start()
    {
        CollectionBackButton.setStateController(CollectionWindowState.windowStateController);
    }
}
