// Stand-in for the Unity engine: a UI scroll view; its normalized position is worked out from where the
// content lies in the viewport, and setting it moves the content. It does not scroll by itself.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform m_Content;
		RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get; set; }

		// The visible area: the one set, else this object's rectangle.
		public RectTransform viewport
		{
			get { return m_Viewport != null ? m_Viewport : transform as RectTransform; }
			set { m_Viewport = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				// Each axis is set on its own, so one assignment can run onValueChanged twice,
				// once for each axis that moves.
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		public void StopMovement()
		{
			velocity = Vector2.zero;
		}

		// The content's corners in the viewport's space.
		Rect ContentInView()
		{
			RectTransform view = viewport;
			Rect r = m_Content.rect;
			Vector3 a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
			Vector3 b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
			return Rect.MinMaxRect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Max(a.x, b.x), Math.Max(a.y, b.y));
		}

		float GetNormalizedPosition(int axis)
		{
			if (m_Content == null)
				return 0f;
			Rect c = ContentInView();
			Rect v = viewport.rect;
			float hidden = c.size[axis] - v.size[axis];
			if (hidden <= 0f)
				return v.min[axis] > c.min[axis] ? 1f : 0f;
			return (v.min[axis] - c.min[axis]) / hidden;
		}

		void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null)
				return;
			RectTransform view = viewport;
			Rect c = ContentInView();
			Rect v = view.rect;
			float hidden = c.size[axis] - v.size[axis];
			float delta = v.min[axis] - value * hidden - c.min[axis];
			if (Math.Abs(delta) <= 0.01f)
				return;
			Vector3 step = Vector3.zero;
			step[axis] = delta;
			m_Content.position += view.TransformPoint(step) - view.TransformPoint(Vector3.zero);
			// This stub runs the event here at once and leaves velocity as it is; Unity zeroes the
			// velocity on the moved axis and reports the change from its next LateUpdate.
			m_OnValueChanged.Invoke(normalizedPosition);
		}
	}
}
