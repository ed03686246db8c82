// Stand-in for the Unity engine: a UI image showing a sprite, with its fill settings.
namespace UnityEngine.UI
{
	/// <summary>
	/// A UI image that shows a sprite, but in this stub its mesh is always Graphic's plain quad,
	/// whatever its type and fill settings, unlike Unity, which builds sliced, tiled and filled
	/// meshes from them.
	/// </summary>
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public enum FillMethod
		{
			Horizontal,
			Vertical,
			Radial90,
			Radial180,
			Radial360
		}

		[SerializeField] Sprite m_Sprite;
		Sprite m_OverrideSprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] int m_FillOrigin;
		[SerializeField] bool m_PreserveAspect;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set
			{
				if (m_Sprite == value)
					return;
				m_Sprite = value;
				SetAllDirty();
			}
		}

		public Sprite overrideSprite
		{
			get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
			set
			{
				m_OverrideSprite = value;
				SetAllDirty();
			}
		}

		public Type type
		{
			get { return m_Type; }
			set { m_Type = value; SetVerticesDirty(); }
		}

		public FillMethod fillMethod
		{
			get { return m_FillMethod; }
			set { m_FillMethod = value; SetVerticesDirty(); }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); }
		}

		public int fillOrigin
		{
			get { return m_FillOrigin; }
			set { m_FillOrigin = value; SetVerticesDirty(); }
		}

		public bool preserveAspect
		{
			get { return m_PreserveAspect; }
			set { m_PreserveAspect = value; SetVerticesDirty(); }
		}

		public override Texture mainTexture
		{
			get { return overrideSprite != null ? overrideSprite.texture : base.mainTexture; }
		}

		// Sizes the rectangle to the sprite's pixels.
		public override void SetNativeSize()
		{
			Sprite s = overrideSprite;
			if (s == null || rectTransform == null)
				return;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = s.rect.size;
		}
	}
}
