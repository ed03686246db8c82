// Stand-in for the Unity engine: a UI canvas, the root of a UI tree.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		Camera m_Camera;

		// The camera set for the canvas, else the scene's main camera.
		public Camera worldCamera
		{
			get { return m_Camera != null ? m_Camera : Camera.main; }
			set { m_Camera = value; }
		}

		// Layout is worked out when it is read: nothing waits for an update.
		public static void ForceUpdateCanvases()
		{
		}
	}
}
