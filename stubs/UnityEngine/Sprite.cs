// Stand-in for the Unity engine: a sprite, a rectangle of a texture with a pivot.
namespace UnityEngine
{
	public class Sprite : Object
	{
		// A blank sprite covering a blank texture, as a missing asset gives.
		public Sprite() : this(new Texture2D(), 100f)
		{
		}

		Sprite(Texture2D texture, float pixelsPerUnit)
		{
			this.texture = texture;
			rect = new Rect(0f, 0f, texture.width, texture.height);
			pivot = new Vector2(texture.width / 2f, texture.height / 2f);
			this.pixelsPerUnit = pixelsPerUnit;
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		// In pixels from the rectangle's lower left corner.
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		// In world units, centred as the pivot places the sprite.
		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 centre = (rect.size / 2f - pivot) / pixelsPerUnit;
				return new Bounds(new Vector3(centre.x, centre.y, 0f), new Vector3(size.x, size.y, 0f));
			}
		}

		// pivot is given from 0 to 1 of the rectangle's size.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return Create(texture, rect, pivot, 100f);
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite sprite = new Sprite(texture, pixelsPerUnit);
			sprite.rect = rect;
			sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			return sprite;
		}
	}
}
