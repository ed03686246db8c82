// The game's gradient effect (missing from the first commit): colours a UI graphic's vertices from four
// corner colours, blended by each vertex's place in the graphic's rectangle.
using UnityEngine;
using UnityEngine.UI;

public class GradientImage : BaseMeshEffect
{
	public Color TopLeft = Color.white;
	public Color TopRight = Color.white;
	public Color BottomLeft = Color.white;
	public Color BottomRight = Color.white;

	// Redraws the graphic with the current corner colours.
	public void UpdateGradient()
	{
		if (graphic != null)
		{
			graphic.SetVerticesDirty();
		}
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive() || vh.currentVertCount == 0)
		{
			return;
		}

		Rect rect = graphic.rectTransform.rect;
		UIVertex vertex = new UIVertex();
		for (int i = 0; i < vh.currentVertCount; i++)
		{
			vh.PopulateUIVertex(ref vertex, i);
			float x = rect.width > 0f ? Mathf.Clamp01((vertex.position.x - rect.xMin) / rect.width) : 0f;
			float y = rect.height > 0f ? Mathf.Clamp01((vertex.position.y - rect.yMin) / rect.height) : 0f;
			Color bottom = Color.Lerp(BottomLeft, BottomRight, x);
			Color top = Color.Lerp(TopLeft, TopRight, x);
			vertex.color = Color.Lerp(bottom, top, y) * vertex.color;
			vh.SetUIVertex(vertex, i);
		}
	}
}
