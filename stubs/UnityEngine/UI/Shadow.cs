// Stand-in for the Unity engine: a UI effect that draws a copy of the mesh, moved and tinted, under it.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;

		public Color effectColor
		{
			get { return m_EffectColor; }
			set { m_EffectColor = value; Refresh(); }
		}

		public Vector2 effectDistance
		{
			get { return m_EffectDistance; }
			set { m_EffectDistance = value; Refresh(); }
		}

		public bool useGraphicAlpha
		{
			get { return m_UseGraphicAlpha; }
			set { m_UseGraphicAlpha = value; Refresh(); }
		}

		void Refresh()
		{
			if (graphic != null)
				graphic.SetVerticesDirty();
		}

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive())
				return;
			List<UIVertex> original = new List<UIVertex>();
			vh.GetUIVertexStream(original);
			List<UIVertex> output = new List<UIVertex>();
			AddCopy(original, output, effectDistance.x, effectDistance.y);
			output.AddRange(original);
			vh.Clear();
			vh.AddUIVertexTriangleStream(output);
		}

		// A copy of the vertices, moved by (x, y) and coloured with the effect colour.
		protected void AddCopy(List<UIVertex> source, List<UIVertex> output, float x, float y)
		{
			foreach (UIVertex v in source)
			{
				UIVertex copy = v;
				copy.position = v.position + new Vector3(x, y, 0f);
				Color32 c = effectColor;
				if (useGraphicAlpha)
					c.a = (byte)(c.a * v.color.a / 255);
				copy.color = c;
				output.Add(copy);
			}
		}
	}
}
