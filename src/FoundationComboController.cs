/*
 * Counts consecutive cards added to foundation piles and, from the second one on, shows an "N CARD
 * COMBO" label with a quick scale pop. BreakCombo resets the count. Each new card pushes the
 * label's hide time two seconds ahead, and Update fades the label out once that time passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoundationComboController : MonoBehaviour
  {
    public int comboIndex;
    public Text displayText;
    public string comboText = " CARD COMBO";
    private float textHideTime = -1f;
    private float textDisplayTime = 2f;

    public void HandleCardAddedToFoundation()
    {
      // With card animations off, the count is not advanced either, so no combo builds up.
      if (!SolitaireConfigValues.ShowCardAnimations)
        return;
      ++this.comboIndex;
      // A single card is not a combo: from 0, the first call only raises comboIndex to 1.
      if (this.comboIndex < 2)
        return;
      this.displayText.text = this.comboIndex.ToString() + this.comboText;
      this.displayText.gameObject.SetActive(true);
      BingoPop.Instance.velrilixAnim.Scale(displayText.gameObject, Vector2.one, new Vector2(1.2f, 1.2f), 0.12f, () => {
            BingoPop.Instance.velrilixAnim.Scale(displayText.gameObject, new Vector2(1.2f, 1.2f), Vector2.one, 0.12f, null, 0f, Velrilix.Framework.Animation.VelrilixAnimCurveType.EaseOutQuad);
      }, 0f, Velrilix.Framework.Animation.VelrilixAnimCurveType.EaseInQuad);
      // -1 marks the label as hidden. Its alpha is snapped to 0 and faded up so a new combo fades
      // in, while a running combo stays visible.
      if ((double) this.textHideTime < 0.0)
      {
        this.displayText.CrossFadeAlpha(0f, 0f, false);
        this.displayText.CrossFadeAlpha(1f, 0.12f, false);
      }
      this.textHideTime = Time.time + this.textDisplayTime;
    }

    public void BreakCombo()
    {
      this.comboIndex = 0;
    }

    private void Update()
    {
      // Nothing happens while the label is hidden (-1) or its hide time is still ahead.
      if ((double) this.textHideTime <= 0.0 || (double) this.textHideTime >= (double) Time.time)
        return;
      this.displayText.CrossFadeAlpha(0f, 0.12f, false);
      this.textHideTime = -1f;
    }
  }
