// Stand-in for the Unity engine: the vertices and triangles of a UI mesh being built.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity's VertexHelper, this stub has no FillMesh, so the vertices and triangles built
	/// here never reach a Mesh.
	/// </summary>
	public class VertexHelper
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		public int currentVertCount { get { return vertices.Count; } }

		public void Clear()
		{
			vertices.Clear();
			indices.Clear();
		}

		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			UIVertex v = UIVertex.simpleVert;
			v.position = position;
			v.color = color;
			v.uv0 = uv0;
			vertices.Add(v);
		}

		public void AddVert(UIVertex v)
		{
			vertices.Add(v);
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			indices.Add(idx0);
			indices.Add(idx1);
			indices.Add(idx2);
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex = vertices[i];
		}

		public void SetUIVertex(UIVertex vertex, int i)
		{
			vertices[i] = vertex;
		}

		// The mesh as one vertex per triangle corner.
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (int i in indices)
				stream.Add(vertices[i]);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> stream)
		{
			int start = vertices.Count;
			vertices.AddRange(stream);
			for (int i = 0; i < stream.Count; i++)
				indices.Add(start + i);
		}
	}
}
