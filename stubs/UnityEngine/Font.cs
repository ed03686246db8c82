// Stand-in for the Unity engine: a font asset, known by name.
namespace UnityEngine
{
	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}
}
