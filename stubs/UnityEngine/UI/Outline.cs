// Stand-in for the Unity engine: a UI effect that draws four moved, tinted copies of the mesh around it.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Outline : Shadow
	{
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			List<UIVertex> original = new List<UIVertex>();
			vh.GetUIVertexStream(original);
			List<UIVertex> output = new List<UIVertex>();
			Vector2 d = effectDistance;
			AddCopy(original, output, d.x, d.y);
			AddCopy(original, output, d.x, -d.y);
			AddCopy(original, output, -d.x, d.y);
			AddCopy(original, output, -d.x, -d.y);
			output.AddRange(original);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}
	}
}
