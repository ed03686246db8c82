// Stand-in for the Unity engine: the base of the drawn UI elements; it keeps its colour and material and
// builds its mesh (a quad over its rectangle, then the mesh effects on its object) when marked dirty.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultUI;
		static Texture2D s_WhiteTexture;

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		readonly VertexHelper mesh = new VertexHelper();

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
				return s_DefaultUI;
			}
		}

		static Texture2D whiteTexture
		{
			get
			{
				if (s_WhiteTexture == null)
					s_WhiteTexture = new Texture2D(4, 4);
				return s_WhiteTexture;
			}
		}

		public virtual Color color
		{
			get { return m_Color; }
			set
			{
				if (m_Color == value)
					return;
				m_Color = value;
				SetVerticesDirty();
			}
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public virtual Material defaultMaterial
		{
			get { return defaultGraphicMaterial; }
		}

		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultMaterial; }
			set
			{
				if (m_Material == value)
					return;
				m_Material = value;
				SetMaterialDirty();
			}
		}

		public virtual Material materialForRendering
		{
			get { return material; }
		}

		public virtual Texture mainTexture
		{
			get { return whiteTexture; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer r = GetComponent<CanvasRenderer>();
				return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		public Canvas canvas
		{
			get { return GetComponentInParent<Canvas>(); }
		}

		// Drawing order under the root canvas (depth first), -1 when not drawn.
		public int depth
		{
			get
			{
				if (!IsActive())
					return -1;
				int order = 0;
				return Order(transform.root, ref order);
			}
		}

		/// <summary>
		/// This stub works the depth out on each read by this walk; Unity reads the depth the
		/// canvas gave the renderer when it last drew.
		/// </summary>
		int Order(Transform t, ref int order)
		{
			if (!t.gameObject.activeInHierarchy)
				return -1;
			foreach (Graphic g in t.GetComponents<Graphic>())
			{
				if (g == this)
					return order;
				if (g.IsActive())
					order++;
			}
			for (int i = 0; i < t.childCount; i++)
			{
				int found = Order(t.GetChild(i), ref order);
				if (found >= 0)
					return found;
			}
			return -1;
		}

		public virtual void SetAllDirty()
		{
			SetLayoutDirty();
			SetVerticesDirty();
			SetMaterialDirty();
		}

		/// <summary>
		/// This stub does nothing here; Unity marks the layout for rebuild.
		/// </summary>
		public virtual void SetLayoutDirty()
		{
		}

		/// <summary>
		/// This stub rebuilds the mesh at once and keeps it here, and it never reaches the
		/// CanvasRenderer; Unity queues the rebuild for the next canvas update and uploads the mesh
		/// then.
		/// </summary>
		public virtual void SetVerticesDirty()
		{
			mesh.Clear();
			OnPopulateMesh(mesh);
			foreach (IMeshModifier modifier in GetComponents<IMeshModifier>())
				if (!(modifier is Behaviour b) || b.enabled)
					modifier.ModifyMesh(mesh);
		}

		public virtual void SetMaterialDirty()
		{
			canvasRenderer.SetMaterial(materialForRendering, mainTexture);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetAllDirty();
		}

		// A quad over the rectangle in the element's colour.
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			Rect r = rectTransform != null ? rectTransform.rect : new Rect();
			Color32 c = color;
			vh.Clear();
			vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		public virtual void SetNativeSize()
		{
		}

		// Fades finish at once.
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			Color c = canvasRenderer.GetColor();
			canvasRenderer.SetColor(new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : c.a));
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}
	}
}
