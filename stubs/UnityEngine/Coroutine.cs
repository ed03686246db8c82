// Stand-in for the Unity engine: Coroutine, a running iterator of a MonoBehaviour, resumed by the frame loop after what it yields.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		// Nested iterators yielded by the routine run inside it, innermost on top.
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		Func<bool> waitFor;
		double resumeTime;
		bool atEndOfFrame;
		int yieldFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		// Runs the routine up to its next yield (or its end) and notes what it waits for.
		internal void Step()
		{
			waitFor = null;
			resumeTime = 0;
			atEndOfFrame = false;
			yieldFrame = Time.frameCount;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done)
					return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
						Stop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is CustomYieldInstruction custom)
					waitFor = () => !custom.keepWaiting;
				else if (yielded is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				else if (yielded is Coroutine other)
					waitFor = () => other.done;
				else if (yielded is AsyncOperation operation)
					waitFor = () => operation.isDone;
				else if (yielded is WaitForSeconds seconds)
					resumeTime = Time.now + seconds.seconds;
				else if (yielded is WaitForEndOfFrame)
					atEndOfFrame = true;
				return;
			}
		}

		// Waits other than WaitForEndOfFrame end in a later frame than the yield.
		bool Ready(bool endOfFrame)
		{
			if (atEndOfFrame || endOfFrame)
				return atEndOfFrame && endOfFrame;
			if (Time.frameCount == yieldFrame)
				return false;
			if (waitFor != null)
				return waitFor();
			return Time.now >= resumeTime;
		}

		internal void Stop()
		{
			done = true;
			running.Remove(this);
		}

		// Resumes the waiting coroutines that are ready (those started during this pass wait for the next).
		internal static void RunPhase(bool endOfFrame)
		{
			foreach (Coroutine c in running.ToArray())
			{
				bool ready;
				try
				{
					ready = !c.done && c.Ready(endOfFrame);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.Stop();
					continue;
				}
				if (ready)
					c.Step();
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.ToArray())
				if (ReferenceEquals(c.owner, owner))
					c.Stop();
		}

		internal static void Clear()
		{
			running.Clear();
		}
	}
}
