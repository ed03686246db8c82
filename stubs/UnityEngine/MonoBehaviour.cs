// Stand-in for the Unity engine: MonoBehaviour, the base of scripts (coroutines and delayed Invoke calls, run by the frame loop).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Script base class. Coroutines go into Coroutine.running and take their first step at once.
	/// Invoke calls sit in one static list shared by all behaviours, and RunInvokes calls them when
	/// their due time passes.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		// A call scheduled by Invoke/InvokeRepeating.
		sealed class PendingInvoke
		{
			internal MonoBehaviour target;
			internal string methodName;
			internal MethodInfo method;
			internal double dueTime;
			internal float repeatRate;
			internal bool cancelled;
		}

		static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartRoutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)method.Invoke(this, value == null ? new object[0] : new object[] { value });
			return StartRoutine(routine, methodName);
		}

		Coroutine StartRoutine(IEnumerator routine, string methodName)
		{
			if (destroyed || owner is null || !owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine, methodName);
			Coroutine.running.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.owner == this)
				routine.Stop();
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Coroutine.running.ToArray())
				if (c.owner == this && c.routine == routine)
					c.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Coroutine.running.ToArray())
				if (c.owner == this && c.methodName == methodName)
					c.Stop();
		}

		public void StopAllCoroutines()
		{
			Coroutine.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			Schedule(methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Schedule(methodName, time, repeatRate);
		}

		void Schedule(string methodName, float time, float repeatRate)
		{
			MethodInfo method = Messages.Find(GetType(), methodName, 0);
			if (method == null)
			{
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			invokes.Add(new PendingInvoke { target = this, methodName = methodName, method = method, dueTime = Time.now + time, repeatRate = repeatRate });
		}

		public void CancelInvoke()
		{
			CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return invokes.Exists(i => i.target == this && !i.cancelled);
		}

		public bool IsInvoking(string methodName)
		{
			return invokes.Exists(i => i.target == this && !i.cancelled && i.methodName == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		internal static void CancelInvokes(MonoBehaviour target, string methodName)
		{
			foreach (PendingInvoke i in invokes)
				if (ReferenceEquals(i.target, target) && (methodName == null || i.methodName == methodName))
					i.cancelled = true;
			invokes.RemoveAll(i => i.cancelled);
		}

		// Calls every invoke whose time has come, in the order they were scheduled.
		internal static void RunInvokes()
		{
			foreach (PendingInvoke i in invokes.ToArray())
			{
				if (i.cancelled || i.dueTime > Time.now)
					continue;
				if (i.target.destroyed)
				{
					i.cancelled = true;
					continue;
				}
				// In this stub, a repeat rate of zero or below makes a single call, whereas Unity
				// rejects such a rate by throwing an exception.
				if (i.repeatRate > 0f)
					i.dueTime += i.repeatRate;
				else
					i.cancelled = true;
				Messages.Call(i.target, i.method, new object[0]);
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		internal static void ClearInvokes()
		{
			invokes.Clear();
		}
	}
}
