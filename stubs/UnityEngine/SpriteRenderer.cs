// Stand-in for the Unity engine: draws a sprite in the world (kept, not drawn).
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		internal override Vector3 LocalSize()
		{
			return sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, transform.lossyScale);
		}
	}
}
