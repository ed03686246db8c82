// Stand-in for the Unity engine: the state an animator layer is in; animations finish at once here.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		string m_Name;

		internal AnimatorStateInfo(string name, float speed)
		{
			m_Name = name;
			this.speed = speed;
		}

		public int fullPathHash { get { return Animator.StringToHash("Base Layer." + m_Name); } }
		public int shortNameHash { get { return Animator.StringToHash(m_Name); } }
		public int nameHash { get { return fullPathHash; } }
		public float normalizedTime { get { return 1f; } }
		public float length { get { return 0f; } }
		public float speed { get; private set; }
		public bool loop { get { return false; } }

		public bool IsName(string name)
		{
			return name == m_Name || name == "Base Layer." + m_Name;
		}
	}
}
