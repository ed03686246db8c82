// The game's mesh builder (missing from the first commit): a strip of quads added one at a time, with
// texture coordinates along the strip and optional vertex colours, turned into a Mesh.
using UnityEngine;

public class ProceduralMesh
{
	public Vector3[] verts;
	public Vector2[] uvs;
	public int[] triangles;
	public Color32[] colours;
	public int quadIndex = 0;

	private bool useColours;

	// A strip through numPoints points holds one quad between each two neighbours.
	public ProceduralMesh(int numPoints, bool useColours)
	{
		int quads = Mathf.Max(numPoints - 1, 0);
		verts = new Vector3[quads * 4];
		uvs = new Vector2[quads * 4];
		triangles = new int[quads * 6];
		this.useColours = useColours;
	}

	// v1 and v2 are the quad's start edge, v3 and v4 its end edge.
	public void AddQuad(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4)
	{
		int vertex = quadIndex * 4;
		verts[vertex] = v1;
		verts[vertex + 1] = v2;
		verts[vertex + 2] = v3;
		verts[vertex + 3] = v4;

		float quads = verts.Length / 4f;
		float start = quadIndex / quads;
		float end = (quadIndex + 1) / quads;
		uvs[vertex] = new Vector2(start, 1f);
		uvs[vertex + 1] = new Vector2(start, 0f);
		uvs[vertex + 2] = new Vector2(end, 0f);
		uvs[vertex + 3] = new Vector2(end, 1f);

		int triangle = quadIndex * 6;
		triangles[triangle] = vertex;
		triangles[triangle + 1] = vertex + 1;
		triangles[triangle + 2] = vertex + 2;
		triangles[triangle + 3] = vertex;
		triangles[triangle + 4] = vertex + 2;
		triangles[triangle + 5] = vertex + 3;

		quadIndex++;
	}

	// Only the quads added so far go into the mesh.
	public Mesh BuildMesh()
	{
		int vertexCount = quadIndex * 4;
		Mesh mesh = new Mesh();
		mesh.vertices = new System.ArraySegment<Vector3>(verts, 0, vertexCount).ToArray();
		mesh.uv = new System.ArraySegment<Vector2>(uvs, 0, vertexCount).ToArray();
		mesh.triangles = new System.ArraySegment<int>(triangles, 0, quadIndex * 6).ToArray();
		if (useColours && colours != null)
		{
			mesh.colors32 = new System.ArraySegment<Color32>(colours, 0, vertexCount).ToArray();
		}
		return mesh;
	}
}
