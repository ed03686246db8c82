// Stand-in for the Unity engine: a line through points (kept, not drawn).
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];

		public bool useWorldSpace { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public int positionCount
		{
			get { return points.Length; }
			set { System.Array.Resize(ref points, value); }
		}

		public void SetPosition(int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition(int index) { return points[index]; }

		public void SetPositions(Vector3[] positions)
		{
			// Here positionCount becomes positions.Length, while Unity keeps positionCount, which
			// must be set first.
			points = (Vector3[])positions.Clone();
		}
	}
}
