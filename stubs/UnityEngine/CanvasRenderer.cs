// Stand-in for the Unity engine: what a UI element hands to the drawing (kept, not drawn).
namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		Color color = Color.white;

		public Texture texture { get; private set; }
		public Mesh mesh { get; private set; }
		public Material material { get; private set; }

		public void SetColor(Color color) { this.color = color; }
		public Color GetColor() { return color; }
		public void SetAlpha(float alpha) { color.a = alpha; }
		public void SetTexture(Texture texture) { this.texture = texture; }
		public void SetMesh(Mesh mesh) { this.mesh = mesh; }
		public void SetMaterial(Material material, Texture texture)
		{
			this.material = material;
			this.texture = texture;
		}
	}
}
