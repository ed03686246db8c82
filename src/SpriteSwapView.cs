using UnityEngine.UI;


using UnityEngine;
using Velrilix.Framework;

/// <summary>
/// Shows one image of the list and hides the previously shown one.
/// </summary>
public class SpriteSwapView : MonoBehaviour
{
    /// <summary>
    /// The list of images that are added in edit mode.
    /// </summary>
    public Image[] spriteList;

    /// <summary>
    /// The index of the current image shown.
    /// </summary>
    private int activeIndex;

    public void SwapImage(int index)
    {
        if (index > spriteList.Length - 1)
        {
            VelrilixDebug.LogWarning("HighStakesDaubView - SwapImage: Image index out of range.");
            return;
        }

        spriteList[activeIndex].gameObject.SetActive(false);
        spriteList[index].gameObject.SetActive(true);
        activeIndex = index;
    }
}
