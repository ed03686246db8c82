/*
 * Shows a row of star images and recolors the ones past the active count with a shared inner drop
 * shadow material. It can also make newly earned stars bounce. SetStars must run first, because
 * SetStarsAsNew picks stars by the stored active count. The chosen animators start only in
 * OnEnable, through a coroutine that waits until each one is initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FishStarController : MonoBehaviour
{
    public Image[] FishStars;
    
    [Header("Star Unavailable Settings - Water")]
    public Color MissingColor;
    public Color MissingShadowColor;
    public float XOffset;
    public float YOffset;

    [Header("Star Unavailable Settings - Disabled")]
    public Color MissingColorDark;
    public Color MissingShadowColorDark;

    /// <summary>
    /// Created on the first SetStars call, shared by every unlit star in this row, and destroyed in
    /// OnDestroy.
    /// </summary>
    Material hiddenStarMaterial;
    int activeStars;

    //This will be set when populating anims, so we dont start them until they are enabled
    List<Animator> enableAnims;

    public void SetStars(int _activeStars, bool _hidden = false)
    {
        activeStars = _activeStars;

        if (hiddenStarMaterial == null)
        {
            hiddenStarMaterial = new Material(Shader.Find("Custom UI/Inner Drop Shadow"));
            // The offsets are scaled by the sprite's share of its texture, which turns them into
            // texture-relative units. This runs only when the material is first created, so the
            // overwritten XOffset and YOffset are not scaled twice.
            XOffset = FishStars[0].sprite.rect.width / FishStars[0].sprite.texture.width * XOffset;
            YOffset = FishStars[0].sprite.rect.height / FishStars[0].sprite.texture.height * YOffset;
            hiddenStarMaterial.SetFloat("_ShadowX", XOffset);
            hiddenStarMaterial.SetFloat("_ShadowY", YOffset);
        }
        if (_hidden)
        {
            hiddenStarMaterial.SetColor("_ColorLight", MissingColorDark);
            hiddenStarMaterial.SetColor("_ColorDark", MissingShadowColorDark);
        }
        else
        {
            hiddenStarMaterial.SetColor("_ColorLight", MissingColor);
            hiddenStarMaterial.SetColor("_ColorDark", MissingShadowColor);
        }

        for (int i = 0; i < FishStars.Length; i++)
        {
            if (i < _activeStars)
            {
                FishStars[i].material = FishStars[i].defaultMaterial;
            }
            else
            {
                FishStars[i].material = hiddenStarMaterial;
                // Each unlit star becomes the first sibling, so unlit stars come before the lit
                // ones in hierarchy order and are drawn behind them.
                FishStars[i].GetRectTransform().SetAsFirstSibling();
            }
        }
    }

    public void SetStarsAsNew(int _newStars)
    {
        enableAnims = new List<Animator>();

        for (int i = 0; i < FishStars.Length; i++)
        {
            // Picks the top _newStars of the lit stars. With activeStars 4 and _newStars 2,
            // indices 2 and 3 pass (4-2=2, 4-3=1), while index 1 fails because 4-1=3 exceeds 2.
            if ((activeStars - i <= _newStars) && (i < activeStars))
            {
                enableAnims.Add(FishStars[i].GetComponent<Animator>());
            }
        }
    }

    void OnDestroy()
    {
        if (hiddenStarMaterial != null)
        {
            Destroy(hiddenStarMaterial);
            hiddenStarMaterial = null;
        }
    }

    void OnEnable()
    {
        //If we have populated enableAnims, wait till it is enabled before using them
        if (enableAnims != null)
        {
            StartCoroutine(WaitThenAssign());
        }
    }

    IEnumerator WaitThenAssign()
    {
        // Skips one frame after enabling. The loop then sets IsBouncing on each initialized
        // animator every frame until all of them report initialized.
        yield return null;

        bool complete = false;
        while (!complete)
        {
            complete = true;
            for (int i = 0; i < enableAnims.Count; i++)
            {
                if (enableAnims[i].isInitialized)
                {
                    enableAnims[i].SetBool("IsBouncing", true);
                }
                else
                {
                    complete = false;
                }
            }
            yield return null;
        }
    }
}
