// Stand-in for the Unity engine: the sprites a selectable shows in its states.
namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite selectedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}
}
