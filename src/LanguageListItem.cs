/*
 * List row for one language. Start reads the row's LanguageData to label the button and to tell
 * the select delegate which language code to apply.
 */
using UnityEngine;

public class LanguageListItem : ListViewItem {
    public BPButton languageButton;
    public BDLanguageSelect languageSelect;

    void Start() {
        var languageData = (LanguagesListView.LanguageData)data;
        if (this != null && languageData != null && languageData.languageCode != null) {
            // Arabic names go through LM.FixArabic before display.
            if (languageData.languageCode == "ar") {
                languageButton.SetText(LM.FixArabic(languageData.displayName, true));
            } else {
                languageButton.SetText(languageData.displayName);
            }

            languageSelect.languageCode = languageData.languageCode;
        }
    }

    override public Vector2 GetSize() {
        // The size is the sprite's bounds times the local scale; for example, 2x1 bounds at scale
        // 1.5 give 3x1.5. The renderer must be a SpriteRenderer or the cast throws.
        var sr = (SpriteRenderer)languageButton.GetComponent<Renderer>();
        return new Vector2(sr.sprite.bounds.size.x*sr.transform.localScale.x, sr.sprite.bounds.size.y*sr.transform.localScale.y);
    }
}
