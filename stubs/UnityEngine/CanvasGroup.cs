// Stand-in for the Unity engine: alpha and input settings for a UI subtree.
namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = Mathf.Clamp01(value); }
		}

		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
