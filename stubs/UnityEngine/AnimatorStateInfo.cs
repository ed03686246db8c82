// Stand-in for the Unity engine: the state an animator layer is in; animations finish at once here.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		string m_Name;

		internal AnimatorStateInfo(string name)
		{
			m_Name = name;
		}

		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + m_Name); } }
		public float normalizedTime { get { return 1f; } }
		public float length { get { return 0f; } }

		public bool IsName(string name)
		{
			return name == m_Name || name == "Base Layer." + m_Name;
		}
	}
}
