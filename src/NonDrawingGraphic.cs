using UnityEngine;
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic
{
	public override void SetMaterialDirty() { return; }
	public override void SetVerticesDirty() { return; }

	/// Probably not necessary since the chart is never queried for vertices, 
	/// but for the sake of completeness
	protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper vh)
	{
		vh.Clear();
	}
}
