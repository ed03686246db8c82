// Stand-in for the Unity engine: resizes its rectangle to keep an aspect ratio, in or around its parent.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class AspectRatioFitter : UIBehaviour
	{
		public enum AspectMode
		{
			None,
			WidthControlsHeight,
			HeightControlsWidth,
			FitInParent,
			EnvelopeParent
		}

		[SerializeField] AspectMode m_AspectMode = AspectMode.None;
		[SerializeField] float m_AspectRatio = 1f;

		public AspectMode aspectMode
		{
			get { return m_AspectMode; }
			set { m_AspectMode = value; UpdateRect(); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateRect();
		}

		/// <summary>
		/// Here UpdateRect runs only on enable and when aspectMode is set. Unity's fitter also
		/// refits whenever its own or its parent's rectangle changes size, so a parent resized
		/// later leaves this stub's rectangle unchanged.
		/// </summary>
		void UpdateRect()
		{
			RectTransform rt = transform as RectTransform;
			if (rt == null || !IsActive() || m_AspectRatio <= 0f)
				return;
			Vector2 size = rt.rect.size;
			switch (m_AspectMode)
			{
				case AspectMode.WidthControlsHeight:
					rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y + size.x / m_AspectRatio - size.y);
					break;
				case AspectMode.HeightControlsWidth:
					rt.sizeDelta = new Vector2(rt.sizeDelta.x + size.y * m_AspectRatio - size.x, rt.sizeDelta.y);
					break;
				case AspectMode.FitInParent:
				case AspectMode.EnvelopeParent:
					RectTransform parent = rt.parent as RectTransform;
					if (parent == null)
						break;
					Vector2 p = parent.rect.size;
					float w = p.x;
					float h = w / m_AspectRatio;
					if ((h > p.y) == (m_AspectMode == AspectMode.FitInParent))
					{
						h = p.y;
						w = h * m_AspectRatio;
					}
					rt.anchorMin = Vector2.zero;
					rt.anchorMax = Vector2.one;
					rt.anchoredPosition = Vector2.zero;
					rt.sizeDelta = new Vector2(w - p.x, h - p.y);
					break;
			}
		}
	}
}
