// Stand-in for the Unity engine: how a canvas scales to the screen, holding its settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		// The game's canvases are laid out for a portrait phone screen.
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(1080f, 1920f);

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
	}
}
