/*
 * Scratch-off foil driven by the pointer. Reset copies the foil image's texture into a private
 * Texture2D. Each frame, a held and moving pointer stamps the brush pattern into that copy by
 * lowering pixel alpha. A pixel is counted once when its alpha falls from above 0.5 to 0.5 or
 * below, and PercentRevealed divides that count by the texture's pixel total. Scratching is
 * ignored while bIsLocked is true.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScratchableImage : MonoBehaviour
{
    public Image foilImage;
    Texture2D texture;
    public Texture2D ScratchBrushTexture;
    /// <summary>
    /// Read row by row; each stamp reads BrushSize × BrushSize entries, 10,000 at the default, so
    /// the brush texture must hold at least that many.
    /// </summary>
    Color[] ScratchBrush;
    public int BrushSize = 100;

    public bool bIsLocked = true;

    int pixelCount;
    int revealedPixels;

    /// <summary>
    /// Scaled to 0.1 on each axis in Start; Reveal aims this far from the object's position.
    /// </summary>
    Vector3 offset = Vector3.one;
    Vector3 lastPos = Vector3.zero;

    bool bIsTouching = false;

    // Use this for initialization
    void Start()
    {
        offset *= 0.1f;
        ScratchBrush = ScratchBrushTexture.GetPixels();
        Reset();
    }

    void OnDestroy()
    {
        Destroy(texture);
        Destroy(foilImage.gameObject);
    }

    public void Reset()
    {
        // Scratches go into this working copy, never the image's source texture; pixelCount is its
        // width times height.
        if (texture != null) Destroy(texture);
        texture = new Texture2D(foilImage.mainTexture.width, foilImage.mainTexture.height);
        Color[] array = (foilImage.mainTexture as Texture2D).GetPixels();
        pixelCount = array.Length;
        revealedPixels = 0;
        texture.SetPixels(array);
        texture.Apply();
        foilImage.canvasRenderer.SetTexture(texture);
        foilImage.enabled = true;
    }

    [ContextMenu("ScratchComplete")]
    public void Reveal()
    {
        OnTouchMoved(RectTransformUtility.WorldToScreenPoint(Camera.main, transform.position + offset));
    }

    public bool IsBeingScratched()
    {
        return bIsTouching;
    }

    public void OnTouchMoved(Vector3 mousePos)
    {
        if (bIsLocked || texture == null)
        {
            return;
        }

        Rect rect = gameObject.GetRectTransform().rect;

        Vector2 mousePos2;
        // This call succeeds for any point on the rect's plane, so IsOnCard does the bounds test.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(gameObject.GetRectTransform(), mousePos, Camera.main, out mousePos2))
        {
            return;
        }
        if (!IsOnCard(mousePos2))
        {
            return;
        }
        // Converts local units to texture pixels: with a 200-wide rect and a 400-wide texture,
        // local x 50 becomes 100. The brush's lower-left corner sits at that pixel.
        mousePos2.x = (mousePos2.x * texture.width) / rect.width;
        mousePos2.y = (mousePos2.y * texture.height) / rect.height;

        int index = 0;

        int xBounds = texture.width;
        int yBounds = texture.height;

        for (int j = 0; j < BrushSize; j++)
        {
            for (int i = 0; i < BrushSize; i++)
            {
                float fAlpha = ScratchBrush[index++].r;

                int x = (int)(mousePos2.x + i);
                int y = (int)(mousePos2.y + j);

                // Brush pixels that fall outside the texture are skipped.
                if (x < 0 || y < 0 || x >= xBounds || y >= yBounds)
                {
                    continue;
                }

                Color colBefore = texture.GetPixel(x, y);
                bool wasFull = colBefore.a > 0.5f;

                // Brush red 1 leaves the pixel alone; red 0 removes a full unit of alpha. Example:
                // alpha 1.0 under red 0.3 drops to 0.3 and is counted. A second pass gives -0.4,
                // which is clamped to 0 and not counted again.
                colBefore.a -= (1 - fAlpha);

                if ((colBefore.a <= 0.5f) && wasFull)
                {
                    revealedPixels++;
                }

                if (colBefore.a < 0.0f)
                {
                    colBefore.a = 0.0f;
                }

               texture.SetPixel(x, y, colBefore);
            }
        }
        // Uploaded once per stamp, after all pixel changes.
        texture.Apply();
        foilImage.canvasRenderer.SetTexture(texture);
    }

    /// <summary>
    /// Accepts local points within a full rect width or height of the pivot on each side, which is
    /// double the rect's half-size.
    /// </summary>
    bool IsOnCard(Vector2 point)
    {

        Rect rect = gameObject.GetRectTransform().rect;
        float xHalf = rect.width * 0.5f;
        float yHalf = rect.height * 0.5f;

        const float scale = 2.0f;
        if (point.x < -xHalf * scale)
        {
            return false;
        }
        if (point.y < -yHalf * scale)
        {
            return false;
        }
        if (point.x > xHalf * scale)
        {
            return false;
        }
        if (point.y > yHalf * scale)
        {
            return false;
        }

        return true;
    }

    // Update is called once per frame
    void Update()
    {
        // Only frames where the primary button is held and the pointer has moved count as
        // scratching; lastPos changes only on those frames.
        bIsTouching = false;
        if (Input.GetMouseButton(0) && lastPos != Input.mousePosition)
        {
            bIsTouching = true;
            OnTouchMoved(Input.mousePosition);
            lastPos = Input.mousePosition;
        }
    }

    public float PercentRevealed()
    {
        // Avoids dividing by zero; with no pixels counted in the total, the foil reads as fully
        // revealed.
        if (pixelCount == 0)
        {
            return 1.0f;
        }
        return (float)revealedPixels / (float)pixelCount;
    }
}
