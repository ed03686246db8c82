/*
 * Draws a daub mark on a card cell from a DauberStyle. InstantiateView loads the style's prefab
 * and configures it. Configure applies the font and label text and requests the style's sprite,
 * and SetState switches between normal daub, free daub and hidden. Configure must run before
 * SetState, since SetState reads the stored style.
 */
using UnityEngine;
using UnityEngine.UI;

public class DaubView : MonoBehaviour {
  public Image topSprite;
  public BPText label;
  DauberStyle style;

  public static DaubView InstantiateView (DauberStyle dauberStyle, string text)
  {
    GameObject view = GameObject.Instantiate (Resources.Load<GameObject> (dauberStyle.prefab));
    DaubView daubView = view.GetComponent<DaubView> ();
    daubView.Configure (dauberStyle, text);
    return daubView;
  }

  public void Configure (DauberStyle dauberStyle, string text)
  {
    style = dauberStyle;
    style.fontSpecifier.ApplyToObjectUgui (label.gameObject);
    label.SetText(text);
    // The loaded sprite comes back through OnSpriteLoaded. A failed load logs an error and keeps
    // the current sprite.
    ResourceHelper.LoadSprite(style.sprite, OnSpriteLoaded, false);
  }

  void OnSpriteLoaded(bool success, Object sprite)
  {
    if (success)
    {
      topSprite.sprite = sprite as Sprite;
    }
    else
    {
      VelrilixDebug.LogError("Failed to load correct sprite.");
    }
  }

  public void SetState (CardCellData.State state)
  {
    if (state == CardCellData.State.Daub)
    {
      this.gameObject.SetActive (true);
      label.gameObject.SetActive (false);
      ResourceHelper.LoadSprite(style.sprite, OnSpriteLoaded, false);
      // Each daub gets a fresh random tilt within plus or minus the style's randomRotation, so a
      // value of 15 gives a tilt between -15 and 15.
      transform.localRotation = RotationHelper.zRotation(Random.Range(-style.randomRotation, style.randomRotation));
    } 
    else if (state == CardCellData.State.FreeDaub)
    {
      this.gameObject.SetActive (true);
      label.gameObject.SetActive (false);
      // A free daub swaps in the style's free sprite and keeps its current rotation.
      ResourceHelper.LoadSprite(style.freeSprite, OnSpriteLoaded, false);
    }
    else
    {
      // Any other state hides the whole daub.
      this.gameObject.SetActive (false);
    }
  }
}
