/*
 * Fills a UI Text from a localization tag, or shows the tag verbatim when isLocalized is false,
 * and refreshes whenever the localization manager reports a culture change. SetText is the entry
 * point for new content: it stores the tag and flags, then redraws at once. Any refresh can also
 * play a grow-and-shrink bounce on the RectTransform through a GoKit tween chain. Start registers
 * the culture observer and OnDestroy removes it.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/BPText", 60)]
[RequireComponent(typeof (Text))]
public class BPText : MonoBehaviour
{
    [HideInInspector]
    private Text text;
    public bool isLocalized = true;
    /// <summary>
    /// Starts true and is cleared by UpdateText; Update redraws only while it is still set.
    /// </summary>
    private bool bDirtyText = true;
    public bool bounceTextOnUpdate = false;
    private bool useArabicAlphabetConversion = false;
    private string oldTagString = string.Empty;
    /// <summary>
    /// The bounce chain in flight, kept so that a new bounce can finish it first.
    /// </summary>
    private GoTweenChain chain;
    private BPColor.BPColors oldColor = BPColor.BPColors.White;
    private BPColor.BPColors oldOutlineColor = BPColor.BPColors.White;
    private BPColor.BPColors oldShadowColor = BPColor.BPColors.White;

    [SerializeField] private string m_LocalizedTag;
    public BPColor.BPColors TextColor = BPColor.BPColors.White;

    [Header("BP Text Outline")]
    public bool EnableTextOutline = false;
    public BPColor.BPColors OutlineColor = BPColor.BPColors.White;
    [Header("BP Text Shadow")]
    public bool EnableTextShadow = false;
    public BPColor.BPColors ShadowColor = BPColor.BPColors.White;

    private Outline TextOutline;
    private Shadow TextShadow;

    [Header("BP Text Animation")]
    public Vector2 textScaleFactor = new Vector2 (1.3f, 1.3f);
    public float durationOfAnimIntro = 0.3f;
    public GoEaseType easeOfAnimIntro = GoEaseType.BackOut;
    public float durationOfAnimOutro = 0.3f;
    public GoEaseType easeOfAnimOutro = GoEaseType.BackIn;

    /// <summary>
    /// Finds the Text lazily and adds one if it is missing, so the public setters work even before
    /// Awake has run.
    /// </summary>
    public Text GetTextComponent()
    {
        if (text == null)
        {
            text = gameObject.GetComponent<Text>();
            if(text == null)
            {
                text = gameObject.AddComponent<Text>();
            }
        }
        return text;
    }

    public string localizedTag
    {
        get
        {
            return m_LocalizedTag;
        }
    }

	void Awake ()
    {
        GetTextComponent();
	}

    public void Start ()
    {
        Singleton<BingoPop>.Instance.localizationManager.AddCultureObserver(UpdateText);
        UpdateText();
    }

    void OnDestroy()
    {
        // Skipped when the BingoPop singleton is already gone, since there is then no manager to
        // unregister from.
        if (Singleton<BingoPop>.Instance != null)
        {
            Singleton<BingoPop>.Instance.localizationManager.RemoveCultureObserver(UpdateText);
        }
    }

    public void SetColor(Color textColor)
    {
        GetTextComponent().color = textColor;
    }

    public void SetOutlineColor(Color outlineColor)
    {
        // Adds an Outline effect on first use; later calls recolour the same component.
        TextOutline = gameObject.GetOrAddComponent<Outline>();
        TextOutline.effectColor = outlineColor;
    }

    public void SetAlignment(TextAnchor newAlignment)
    {
        GetTextComponent().alignment = newAlignment;
    }

    public void SetText(string newLocalizationTag, bool bNeedsLocalization = true, bool bounceTextOnUpdate = false, bool useArabicAlphabetConversion = false)
    {
        this.useArabicAlphabetConversion = useArabicAlphabetConversion;
        isLocalized = bNeedsLocalization;
        // A bounce flag set here persists, so later culture refreshes bounce too, not just this
        // call.
        this.bounceTextOnUpdate = bounceTextOnUpdate;
        m_LocalizedTag = newLocalizationTag;
        UpdateText();
    }

    private void SetColor(BPColor.BPColors newColor)
    {
        if (oldColor == newColor) return;
        TextColor = newColor;
        oldColor = newColor;

        if (TextColor != BPColor.BPColors.White)
        {
            text.color = BPColor.GetColorByName(TextColor);
        }
    }

    private void SetOutline(BPColor.BPColors newColor)
    {
        if (oldOutlineColor == newColor) return;
        TextOutline = gameObject.GetOrAddComponent<Outline>();
        OutlineColor = newColor;
        oldOutlineColor = newColor;
        if (OutlineColor != BPColor.BPColors.White && TextOutline != null)
        {
            TextOutline.effectColor = BPColor.GetColorByName(OutlineColor);
        }
    }

    private void SetShadow(BPColor.BPColors newColor)
    {
        if (oldShadowColor == newColor) return;
        Shadow[] shadows = gameObject.GetComponents<Shadow>();
        foreach (Shadow shadow in shadows)
        {
            if (shadow.GetType() == typeof(Shadow))
            {
                TextShadow = shadow;
            }
        }
        if (TextShadow == null)
        {
            TextShadow = gameObject.AddComponent<Shadow>();
        }
        ShadowColor = newColor;
        oldShadowColor = newColor;
        if (ShadowColor != BPColor.BPColors.White && TextShadow != null)
        {
            TextShadow.effectColor = BPColor.GetColorByName(ShadowColor);
        }
    }

    private void ApplyBounceAnimation()
    {
        if (chain != null)
        {
            // Finishing the previous chain returns the text to its rest scale. originalScale below
            // is therefore read at rest rather than mid-bounce, and repeated updates cannot
            // ratchet the size upward.
            chain.complete();
        }
        
        Vector3 originalScale = text.gameObject.GetRectTransform().localScale;
        chain = new GoTweenChain();
        // The intro waits durationOfAnimIntro before growing. With the defaults, the text holds
        // for 0.3 s, grows over 0.3 s to 1.3x, then shrinks back over 0.3 s, about 0.9 s in total.
        // The false flag makes each scale an absolute target.
        GoTween tween = new GoTween(this.GetRectTransform(), durationOfAnimIntro, new GoTweenConfig().scale(new Vector3(originalScale.x * textScaleFactor.x, originalScale.y * textScaleFactor.y, 1), false).setDelay(durationOfAnimIntro).setEaseType(easeOfAnimIntro));
        GoTween tween2 = new GoTween(this.GetRectTransform(), durationOfAnimOutro, new GoTweenConfig().scale(new Vector3(originalScale.x, originalScale.y, 1), false).setEaseType(easeOfAnimOutro));
        chain.append(tween).append(tween2);
        chain.play();
    }

    private void UpdateText()
    {
        if (gameObject != null)
        {
            bDirtyText = false;
            if (text == null)
            {
                text = gameObject.GetComponent<Text>();
                if (text == null)
                {
                    text = gameObject.AddComponent<Text>();
                }
            }

            if (isLocalized)
            {
                // With localization on and an empty tag, the existing text is left untouched.
                if (!string.IsNullOrEmpty(m_LocalizedTag))
                {
                    text.text = LM.Text(m_LocalizedTag, m_LocalizedTag);
                    // If the lookup yields nothing, the raw tag is shown and a warning logged, so
                    // a missing key stays visible instead of blank.
                    if (string.IsNullOrEmpty(text.text))
                    {
                        VelrilixDebug.LogWarning("WARNING, Unlocalized text detected (" + m_LocalizedTag + ")", this);
                        text.text = m_LocalizedTag;
                    }
                }
            }
            else
            {
                text.text = m_LocalizedTag;
            }

            if (useArabicAlphabetConversion)
            {
                text.text = LM.FixArabic(text.text);
            }

            if (bounceTextOnUpdate)
            {
                ApplyBounceAnimation();
            }
        }
    }

    void Update()
    {
        if (bDirtyText)
        {
            UpdateText();
        }
    }
}
