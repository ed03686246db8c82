/*
 * Uncovers a map image by setting a "_Cutoff" threshold on UI materials that use a piece-count
 * mask, for a reveal layer and an optional glow layer. SetPieceCount must run first, storing the
 * total and loading the matching mask and outline art; SetMask then turns a piece count into a
 * cutoff. In animated mode the reveal updates at once while the glow fades out over ANIMDURATION
 * before taking the new cutoff.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PiratesMapRevealer : MonoBehaviour
{
    private const float ANIMDURATION = 1f;
    public int MaskValue;

    public Image MapReveal;
    public Image MapIlluminate;
    public BPDynamicImage MapOutlines;

    private Material puzzleRendererMaterial;
    private Material MapIlluminateMaterial;

    private Texture2D texture;

    private int TotalPieces;

    private void Awake()
    {
        // Caches the materials once so later SetTexture and SetFloat calls all go to the same
        // instances.
        puzzleRendererMaterial = MapReveal.material;
        if (MapIlluminate != null)
        {
            MapIlluminateMaterial = MapIlluminate.material;
        }
    }

    [ContextMenu("DEMOS")]
    void DemoTest()
    {
        SetMask(3, true);
    }

    public void SetPieceCount(int _pieceCount)
    {

        TotalPieces = _pieceCount;
        // Mask and outline assets are picked by appending the count, e.g. 6 loads
        // "Sprites/Postcards/MapMask6".
        Texture2D texture2D = Resources.Load<Texture2D>("Sprites/Postcards/MapMask" + _pieceCount);
        puzzleRendererMaterial.SetTexture("_CutoutMask", texture2D);
        MapReveal.material = puzzleRendererMaterial;

        // Illuminate
        if (MapIlluminate != null)
        {
            MapIlluminateMaterial.SetTexture("_CutoutMask", texture2D);
            MapIlluminate.material = MapIlluminateMaterial;
        }

        //Outlines
        MapOutlines.image.sprite = Resources.Load<Sprite>("Sprites/Postcards/MapOutline" + _pieceCount);
    }

    public void SetMask(int _t,bool animated = false)
    {

        if (!animated)
        {
            // Flips the argument against the total, e.g. 6 pieces and _t 4 gives 2; the extra
            // 1/510 is half of one 1/255 step, so with 2 the cutoff is 1 - (2/255 + 1/510) ≈
            // 0.990, falling between two adjacent 8-bit mask levels.
            _t = TotalPieces - _t; 
            float t = 1 - (_t * (1f / 255) + 1 / 510f);
            puzzleRendererMaterial.SetFloat("_Cutoff", t);
            MapReveal.SetMaterialDirty();

            // Illuminate
            if (MapIlluminate != null)
            {
                MapIlluminateMaterial.SetFloat("_Cutoff", t);
                MapIlluminate.SetMaterialDirty();
            }
        }
        else
        {
            _t = TotalPieces - _t;
            float t = 1 - (_t * (1f / 255) + 1 / 510f);
            puzzleRendererMaterial.SetFloat("_Cutoff", t);
            MapReveal.SetMaterialDirty();
            if (MapIlluminate != null)
            {
                StartCoroutine(HideIlluminate(t));
            }
        }
    }


    public void HideOutlines()
    {
        MapOutlines.image.color = Color.clear;
    }

    IEnumerator HideIlluminate(float _amount)
    {
        float time = 0;
        Color col = Color.white;
        while (time < ANIMDURATION)
        {
            time += Time.deltaTime;
            col.a = 1 - time / ANIMDURATION;
            MapIlluminate.color = col;
            yield return null;
        }

        MapIlluminateMaterial.SetFloat("_Cutoff", _amount);
        if (MapIlluminate != null)
        {
            MapIlluminate.SetMaterialDirty();
        }
    }

}
