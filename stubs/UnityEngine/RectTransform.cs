// Stand-in for the Unity engine: RectTransform, a UI Transform with anchors, pivot and size; its rect follows the parent's as in Unity.
namespace UnityEngine
{
	/// <summary>
	/// Derives rect, anchoredPosition and the offsets from the stored anchors, pivot and sizeDelta
	/// and the parent RectTransform's rect; a parent of another kind counts as zero-sized.
	/// </summary>
	public sealed class RectTransform : Transform
	{
		Vector2 minAnchor = new Vector2(0.5f, 0.5f);
		Vector2 maxAnchor = new Vector2(0.5f, 0.5f);
		Vector2 pivotPoint = new Vector2(0.5f, 0.5f);
		Vector2 size = new Vector2(100f, 100f);

		public Vector2 anchorMin
		{
			get { return minAnchor; }
			set { minAnchor = value; }
		}

		public Vector2 anchorMax
		{
			get { return maxAnchor; }
			set { maxAnchor = value; }
		}

		public Vector2 pivot
		{
			get { return pivotPoint; }
			set { pivotPoint = value; }
		}

		public Vector2 sizeDelta
		{
			get { return size; }
			set { size = value; }
		}

		// The pivot's place relative to the anchors' reference point in the parent's rect.
		public Vector2 anchoredPosition
		{
			// Unity keeps anchoredPosition when the parent's rect changes, but this stub keeps
			// localPosition, so anchoredPosition shifts instead.
			get { return (Vector2)localPosition - AnchorReference(); }
			set
			{
				Vector2 reference = AnchorReference();
				localPosition = new Vector3(value.x + reference.x, value.y + reference.y, localPosition.z);
			}
		}

		public Rect rect
		{
			get
			{
				Vector2 parentSize = ParentSize();
				float width = parentSize.x * (maxAnchor.x - minAnchor.x) + size.x;
				float height = parentSize.y * (maxAnchor.y - minAnchor.y) + size.y;
				return new Rect(-pivotPoint.x * width, -pivotPoint.y * height, width, height);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(size, pivotPoint); }
			set
			{
				Vector2 offset = value - offsetMin;
				size -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - pivotPoint);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(size, Vector2.one - pivotPoint); }
			set
			{
				Vector2 offset = value - offsetMax;
				size += offset;
				anchoredPosition += Vector2.Scale(offset, pivotPoint);
			}
		}

		Vector2 ParentSize()
		{
			RectTransform parentRect = parentTransform as RectTransform;
			return parentRect is null ? Vector2.zero : parentRect.rect.size;
		}

		Vector2 AnchorReference()
		{
			RectTransform parentRect = parentTransform as RectTransform;
			if (parentRect is null)
				return Vector2.zero;
			Rect r = parentRect.rect;
			Vector2 anchor = minAnchor + Vector2.Scale(maxAnchor - minAnchor, pivotPoint);
			return r.min + Vector2.Scale(r.size, anchor);
		}

		internal override void CopyFrom(Transform source)
		{
			base.CopyFrom(source);
			RectTransform other = source as RectTransform;
			if (other is null)
				return;
			minAnchor = other.minAnchor;
			maxAnchor = other.maxAnchor;
			pivotPoint = other.pivotPoint;
			size = other.size;
		}
	}
}
