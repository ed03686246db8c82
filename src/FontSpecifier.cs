/*
 * Describes text styling and applies it to a GameObject's BPText component. Only settings that
 * hold a non-default value are written, so unset fields leave the current text as it is. An
 * outline effect is added only for materials whose name contains "Outline".
 */
using UnityEngine;
using UnityEngine.UI;

public class FontSpecifier
{
  public string fontName;
  public string materialName;
  public float characterSize;
  public float lineSpacing;
  public float tabSize;
  public TextAnchor anchor;
  public TextAnchor alignment;
  public int fontSize;
  public FontStyle fontStyle;
  public bool richText;
  public Color color;
  public Color strokeColor;

  public void ApplyToObjectUgui(GameObject go, bool ExpensiveOutline = false)
  {
    var bpText = go.GetComponent<BPText>();
    // An object without a BPText is left untouched.
    if (bpText != null)
    {
      // Set the font.
      if (!string.IsNullOrEmpty(fontName))
      {
        var font = Resources.Load<Font>(string.Format("Fonts/{0}", fontName));
        // If no font is found under Resources/Fonts, the current font stays.
        if (font != null)
        {
          bpText.GetTextComponent().font = font;
        }
      }

      // Set the size.
      if (fontSize != 0)
      {
        bpText.GetTextComponent().fontSize = fontSize;
      }

      // Set the line spacing.
      if (lineSpacing != 0)
      {
        bpText.GetTextComponent().lineSpacing = lineSpacing;
      }

      // Set rich text.
      if (richText)
      {
        bpText.GetTextComponent().supportRichText = richText;
      }

      // Set the color.
      if (color != default(Color))
      {
        bpText.GetTextComponent().color = color;
      }

      // Set the alignment.
      if (alignment != default(TextAnchor))
      {
        bpText.SetAlignment(alignment);
      }

      if (!string.IsNullOrEmpty(materialName) && materialName.Contains("Outline"))
      {
        // An existing Outline is reused; it defaults to white at a 1.3 offset, and strokeColor
        // replaces the white when set.
        var outline = go.GetOrAddComponent<Outline>();
        outline.effectDistance = new Vector2(1.3f, -1.3f);
        outline.effectColor = Color.white;

        if (strokeColor != default(Color))
        {
          outline.effectColor = strokeColor;
        }
      }
    }
  }
}
