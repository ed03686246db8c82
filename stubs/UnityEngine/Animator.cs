// Stand-in for the Unity engine: an animator with no controller asset. It keeps its parameters and
// current state; every state change finishes at once, telling the state behaviours it was entered and left.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly HashSet<string> triggers = new HashSet<string>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

		// The controller's default state.
		string state = "Idle";

		public float speed { get; set; } = 1f;

		// Ready once its object is active and it is enabled.
		public bool isInitialized
		{
			get { return isActiveAndEnabled; }
		}

		public void SetBool(string name, bool value)
		{
			bool old;
			bools.TryGetValue(name, out old);
			bools[name] = value;
			if (old != value)
				ChangeState(state);
		}

		// A trigger reads as a bool while it is set.
		public bool GetBool(string name)
		{
			bool v;
			return (bools.TryGetValue(name, out v) && v) || triggers.Contains(name);
		}

		public void SetInteger(string name, int value)
		{
			int old;
			ints.TryGetValue(name, out old);
			ints[name] = value;
			if (old != value)
				ChangeState(state);
		}

		public int GetInteger(string name)
		{
			int v;
			return ints.TryGetValue(name, out v) ? v : 0;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float v;
			return floats.TryGetValue(name, out v) ? v : 0f;
		}

		// The transition it starts runs to its end at once, which uses the trigger up.
		public void SetTrigger(string name)
		{
			triggers.Add(name);
			ChangeState(state);
			triggers.Remove(name);
		}

		public void ResetTrigger(string name)
		{
			triggers.Remove(name);
		}

		public void Play(string stateName)
		{
			Play(stateName, -1, 0f);
		}

		public void Play(string stateName, int layer)
		{
			Play(stateName, layer, 0f);
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
			ChangeState(stateName);
		}

		// Leaves the recorder's playback mode: never entered here.
		public void StopPlayback()
		{
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			layerWeights[layerIndex] = weight;
		}

		public float GetLayerWeight(int layerIndex)
		{
			float w;
			return layerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(state);
		}

		// The behaviour of that class on the controller's states (one kept per animator).
		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (StateMachineBehaviour b in behaviours)
				if (b is T found)
					return found;
			T made = (T)Activator.CreateInstance(typeof(T), true);
			behaviours.Add(made);
			return made;
		}

		void ChangeState(string next)
		{
			if (!isActiveAndEnabled)
			{
				state = next;
				return;
			}
			foreach (StateMachineBehaviour b in behaviours.ToArray())
				b.OnStateExit(this, new AnimatorStateInfo(state), 0);
			state = next;
			foreach (StateMachineBehaviour b in behaviours.ToArray())
				b.OnStateEnter(this, new AnimatorStateInfo(state), 0);
		}

		// CRC-32 of the name, as Unity hashes state and parameter names.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
	}
}
