/*
 * Reveals a postcard puzzle piece by piece by driving a cutoff value on a custom cutout shader
 * whose mask texture is chosen by the puzzle's total piece count. Awake builds private materials
 * and OnDestroy destroys them, so SetMask, the pieces setter and UpdatePiecesCount all assume
 * Awake has run. SetMask loads the mask, assigns the materials, applies the current count and
 * shows the image. UpdateMaterial either applies the cutoff at once or, when animated, fades a
 * flash image in and out while a coroutine toggles the Mask every frame until the final tween
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PostcardRevealer : MonoBehaviour
{
    public int seed = -1;

    public Image puzzleRenderer;
    public Image flashRenderer;
    public Image puzzleForAnimationRenderer;
    public Mask stupidMask;

    private Material puzzleRendererMaterial;
    private Material puzzleForAnimationRendererMaterial;

    /// <summary>
    /// Set by FlipWhileAnimating and cleared by the final tween's completion handler; it is the
    /// only thing that stops that coroutine's per-frame mask toggling.
    /// </summary>
    bool MaskNeedsFlipping;
    /// <summary>
    /// White with zero alpha, so colour tweens toward it only fade the alpha.
    /// </summary>
    private Color clearColor = new Color (1f, 1f, 1f, 0f);

    private void Awake()
    {
        puzzleRendererMaterial = new Material(Shader.Find("Custom/UguiCutoutWithCutoff"));

        if (puzzleForAnimationRenderer != null)
        {
            // Created only when an animation renderer is assigned; SetMask and UpdateMaterial use
            // this material whenever flashRenderer is set, so a flash renderer needs an animation
            // renderer too.
            puzzleForAnimationRendererMaterial = new Material(Shader.Find("Custom/UguiCutoutWithCutoff"));
        }
    }

    private void OnDestroy()
    {
		Destroy(puzzleRendererMaterial);
		Destroy(puzzleForAnimationRendererMaterial);
		Resources.UnloadUnusedAssets ();
    }

    int _pieces = 0;

    public int pieces
    {
        set
        {
            // Setting the same count again does nothing; UpdatePiecesCount always reapplies and
            // can animate.
            if (_pieces != value)
            {
                _pieces = value;
                UpdateMaterial();
            }
        }

        get
        {
            return _pieces;
        }
    }

    public void UpdatePiecesCount(int count, bool animated = false)
    {
        _pieces = count;
        UpdateMaterial(animated);
    }

    public void FlipMask()
    {
        if (stupidMask != null)
        {
            stupidMask.enabled = !stupidMask.enabled;
            UnityEngine.Canvas.ForceUpdateCanvases();
        }
    }

    public void SetMask(int seed, int totalPieces)
    {
        this.seed = seed;

        // The texture name is the prefix plus the total piece count, for example 12 pieces loads
        // postcardPuzzle12.
        Texture2D mask = Resources.Load<Texture2D>("Sprites/Postcards/postcardPuzzle" + totalPieces);

        puzzleRendererMaterial.SetTexture("_CutoutMask", mask);
        puzzleRenderer.material = puzzleRendererMaterial;

        if (flashRenderer != null)
        {
            flashRenderer.material = puzzleRendererMaterial;

            puzzleForAnimationRendererMaterial.SetTexture("_CutoutMask", mask);
            puzzleForAnimationRenderer.material = puzzleForAnimationRendererMaterial;
        }

        UpdateMaterial();

        Show();
    }

    private void UpdateMaterial(bool animated = false)
    {
        // Integer pieces divided by a float gives a float, for example 51 pieces gives 0.2 and a
        // cutoff of about 0.798; more pieces means a lower cutoff.
        float percentageOfPuzzle = pieces / 255f;
        float cutoff = 1f - percentageOfPuzzle - 0.0019607844f;

        if (!animated)
        {
            puzzleRendererMaterial.SetFloat("_Cutoff", cutoff);
            puzzleRenderer.SetMaterialDirty();

            if (flashRenderer != null)
            {
                flashRenderer.color = clearColor;
                flashRenderer.gameObject.SetActive(false);

                puzzleForAnimationRendererMaterial.SetFloat("_Cutoff", cutoff);
                puzzleForAnimationRenderer.SetMaterialDirty();
                puzzleForAnimationRenderer.gameObject.SetActive(false);
                // Toggles the mask once, so the resulting mask state depends on its state before
                // this call.
                FlipMask();
            }
        }
        else if (flashRenderer != null)
        {
            flashRenderer.gameObject.SetActive(true);

            // the flash starts fully transparent
            flashRenderer.color = clearColor;

            puzzleRendererMaterial.SetFloat("_Cutoff", cutoff);
            puzzleRenderer.SetMaterialDirty();

            puzzleRenderer.color = clearColor;
            puzzleForAnimationRenderer.gameObject.SetActive(true);


            // First tween fades the flash to opaque white over half a second; only then is the
            // puzzle made visible again beneath it.
            Go.to(flashRenderer, .5f, new GoTweenConfig().colorProp("color", Color.white, false))
                .setOnCompleteHandler((AbstractGoTween _) =>         // turn it back to normal
                {
                    flashRenderer.color = Color.white;
   
                    puzzleRenderer.color = Color.white;

                    // Second tween fades the flash back out; it runs inside a chain followed by a
                    // 0.3 second delay.
                    GoTween goTween = new GoTween(flashRenderer, .5f, new GoTweenConfig().colorProp("color", clearColor, false));
                    goTween.setOnStartHandler((AbstractGoTween __) =>       // start easing in showing hidden part
                    {
                        StartCoroutine(FlipWhileAnimating());
                    })
                    .setOnCompleteHandler((AbstractGoTween __) =>           // finish easing it in, cleanup and hide setupstencil
                    {
                        flashRenderer.gameObject.SetActive(false);

                        // The animation copy receives the same cutoff only after the fade, then is
                        // hidden and the toggling coroutine is stopped by clearing the flag.
                        puzzleForAnimationRendererMaterial.SetFloat("_Cutoff", cutoff);
                        puzzleForAnimationRenderer.SetMaterialDirty();
                        puzzleForAnimationRenderer.gameObject.SetActive(false);
                        FlipMask();

                        MaskNeedsFlipping = false;
                    });

                    GoTweenChain chain = new GoTweenChain();
                    chain.append(goTween);
                    chain.appendDelay(.3f);
                    chain.play();
                });
        }
    }

    private void Show()
    {
        puzzleRenderer.enabled = true;
        puzzleRenderer.color = Color.white;
            
        if (flashRenderer != null)
        {
            flashRenderer.color = clearColor;
			flashRenderer.gameObject.SetActive(false);
        }
    }
        
    private IEnumerator FlipWhileAnimating()
    {
        MaskNeedsFlipping = true;

        while (MaskNeedsFlipping)
        {
            FlipMask();
            yield return null;
        }
    }
}
