// Stand-in for the Unity engine: one vertex of a UI mesh.
namespace UnityEngine.UI
{
	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;

		public static UIVertex simpleVert
		{
			get { return new UIVertex { position = Vector3.zero, normal = Vector3.back, color = new Color32(255, 255, 255, 255), uv0 = Vector2.zero }; }
		}
	}
}
