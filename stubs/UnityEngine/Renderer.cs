// Stand-in for the Unity engine: the base of the things that draw in the world (kept, not drawn).
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_Material;

		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		// Reading it gives this renderer its own copy of the shared material, as in Unity.
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					sharedMaterial = m_Material;
				}
				return m_Material;
			}
			set
			{
				m_Material = value;
				sharedMaterial = value;
			}
		}

		// World-space box of what is drawn; a point at the object unless the kind of renderer knows its size.
		public Bounds bounds
		{
			get { return new Bounds(transform.position, LocalSize()); }
		}

		internal virtual Vector3 LocalSize()
		{
			return Vector3.zero;
		}
	}
}
