// Stand-in for the Unity engine: a texture a camera draws into (nothing is drawn).
namespace UnityEngine
{
	public class RenderTexture : Texture
	{
		public RenderTexture() : this(256, 256, 24)
		{
		}

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public int depth { get; set; }
	}
}
