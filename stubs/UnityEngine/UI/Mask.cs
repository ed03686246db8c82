// Stand-in for the Unity engine: clips its children to its graphic (setting kept).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
		[SerializeField] bool m_ShowMaskGraphic = true;

		public bool showMaskGraphic
		{
			get { return m_ShowMaskGraphic; }
			set { m_ShowMaskGraphic = value; }
		}

		public Graphic graphic
		{
			get { return GetComponent<Graphic>(); }
		}
	}
}
