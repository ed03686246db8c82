/*
 * The game's view stack. Each view is a scene whose root is a StackableViewController. TransitionTo loads a
 * scene (added to the loaded ones) and stacks its view on the current one; SetRootViewController makes the
 * new view the only one (the views under it are purged); TransitionBackTo pops views until the named one is
 * on top (loading it as the root when it is not in the stack). The current view transitions out first, then
 * the new one transitions in; LoadComplete is posted when it is in. A view that starts without being asked
 * for (the first scene) becomes the root; before it transitions in, BingoPop's content is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ViewStackController : BaseController
{
	public enum Event
	{
		LoadComplete
	}

	private enum Mode
	{
		Push,
		Root,
		Back
	}

	private class StackEntry
	{
		public string sceneName;
		public StackableViewController view;
	}

	public KVNotifier kv = new KVNotifier();

	private List<StackEntry> stack = new List<StackEntry>();
	private HashSet<StackableViewController> purged = new HashSet<StackableViewController>();
	private string lastViewName;

	private string pendingScene;
	private Mode pendingMode;
	private bool pendingAnimated;
	private Action pendingCompletion;

	public StackableViewController CurrentView
	{
		get { return stack.Count > 0 ? stack[stack.Count - 1].view : null; }
	}

	// The canvas of the current view (of any view when the stack is empty).
	public static Canvas GetCanvas()
	{
		StackableViewController current = Singleton<BingoPop>.Instance.viewStackController.CurrentView;
		if (current != null)
		{
			return current.GetCanvas();
		}
		return (Canvas)UnityEngine.Object.FindObjectOfType(typeof(Canvas));
	}

	public void SetRootViewController(string sceneName, bool animated = true)
	{
		Load(sceneName, Mode.Root, animated, null);
	}

	public void TransitionTo(string sceneName, bool animated = true)
	{
		Load(sceneName, Mode.Push, animated, null);
	}

	public void TransitionBackTo(string sceneName, bool animated = true, Action completion = null)
	{
		int index = stack.FindLastIndex(entry => entry.sceneName == sceneName);
		if (index < 0)
		{
			Load(sceneName, Mode.Root, animated, completion);
			return;
		}
		if (index == stack.Count - 1)
		{
			if (completion != null)
			{
				completion();
			}
			return;
		}
		StackEntry target = stack[index];
		StackEntry from = stack[stack.Count - 1];
		Switch(from, target, Mode.Back, animated, completion);
	}

	// Whether the view shown before the current one was the named scene's.
	public bool IsLastView(string sceneName)
	{
		return lastViewName == sceneName;
	}

	// Takes the view out of the stack and destroys its scene.
	public void PurgeViewController(StackableViewController view)
	{
		stack.RemoveAll(entry => entry.view == view);
		if (view != null && purged.Add(view))
		{
			UnityEngine.Object.Destroy(view.gameObject);
		}
	}

	// Purges every view but the current one.
	public void CleanupNonPersistenViews()
	{
		StackableViewController current = CurrentView;
		foreach (StackEntry entry in stack.ToArray())
		{
			if (entry.view != current)
			{
				PurgeViewController(entry.view);
			}
		}
	}

	// Called by a view once its scene is up.
	public void ViewLoaded(StackableViewController view)
	{
		if (stack.Exists(entry => entry.view == view))
		{
			return;
		}
		StackEntry entry = new StackEntry();
		entry.view = view;
		entry.sceneName = pendingScene ?? view.gameObject.name;
		Mode mode = pendingScene != null ? pendingMode : Mode.Root;
		bool animated = pendingScene != null ? pendingAnimated : false;
		Action completion = pendingCompletion;
		pendingScene = null;
		pendingCompletion = null;

		if (Singleton<BingoPop>.Instance.loadingState == BingoPop.LoadingState.WaitingToLoad)
		{
			Singleton<BingoPop>.Instance.LoadContent();
		}

		StackEntry from = stack.Count > 0 ? stack[stack.Count - 1] : null;
		stack.Add(entry);
		Switch(from, entry, mode, animated, completion);
	}

	public override void Cleanup()
	{
		stack.Clear();
		pendingScene = null;
		pendingCompletion = null;
	}

	private void Load(string sceneName, Mode mode, bool animated, Action completion)
	{
		pendingScene = sceneName;
		pendingMode = mode;
		pendingAnimated = animated;
		pendingCompletion = completion;
		SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
	}

	// from transitions out (and, unless it stays under to in the stack, is purged), then to transitions in.
	private void Switch(StackEntry from, StackEntry to, Mode mode, bool animated, Action completion)
	{
		Action transitionIn = delegate()
		{
			if (mode != Mode.Push)
			{
				int index = stack.IndexOf(to);
				foreach (StackEntry above in stack.GetRange(index + 1, stack.Count - index - 1))
				{
					PurgeViewController(above.view);
				}
			}
			if (mode == Mode.Root)
			{
				foreach (StackEntry below in stack.ToArray())
				{
					if (below != to)
					{
						PurgeViewController(below.view);
					}
				}
			}
			lastViewName = from != null ? from.sceneName : null;
			to.view.TransitionIn(from != null ? from.view : null, delegate()
			{
				kv.NotifyEventObservers(this, Event.LoadComplete);
				if (completion != null)
				{
					completion();
				}
			}, animated);
		};

		if (from == null)
		{
			transitionIn();
		}
		else
		{
			from.view.TransitionOut(to.view, transitionIn, animated);
		}
	}
}
