// Stand-in for the Unity engine: the base of textures, holding their size and sampling settings.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}
}
