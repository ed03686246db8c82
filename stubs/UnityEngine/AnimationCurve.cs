// Stand-in for the Unity engine: a curve of keys, evaluated with Hermite interpolation between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> m_Keys = new List<Keyframe>();

		// A curve made without keys (as for an inspector field the scene would fill) is the line from (0, 0) to (1, 1).
		public AnimationCurve() : this(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f))
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set
			{
				m_Keys = new List<Keyframe>(value);
				m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public float Evaluate(float time)
		{
			if (m_Keys.Count == 0)
				return 0f;
			if (time <= m_Keys[0].time)
				return m_Keys[0].value;
			Keyframe last = m_Keys[m_Keys.Count - 1];
			if (time >= last.time)
				return last.value;
			int i = 1;
			while (m_Keys[i].time < time)
				i++;
			Keyframe a = m_Keys[i - 1];
			Keyframe b = m_Keys[i];
			float dt = b.time - a.time;
			if (dt <= 0f)
				return b.value;
			float t = (time - a.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float m0 = a.outTangent * dt;
			float m1 = b.inTangent * dt;
			if (float.IsInfinity(m0) || float.IsInfinity(m1))
				return a.value; // a constant (stepped) key
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * m1;
		}
	}
}
