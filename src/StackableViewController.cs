/*
 * Root of a view (a scene) that the ViewStackController stacks. Once the scene is up (a frame after Start) the view hands
 * itself to the view stack, which transitions it in; the stack transitions it out when another view comes.
 * The base transitions are immediate; a transitioned-out view is deactivated until it comes back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StackableViewController : MonoBehaviour
{
	public enum Event
	{
		TransitionIn,
		TransitionOut
	}

	public UserController.GameSceneState gameSceneID;
	public bool showSuggestedUpdatePopupOnLoad;
	public bool showForcedUpdatePopupOnLoad;

	public KVNotifier kv = new KVNotifier();

	public virtual void Start()
	{
		StartCoroutine(HandToViewStack());
	}

	// A frame later, once the scene's other objects have started too.
	private System.Collections.IEnumerator HandToViewStack()
	{
		yield return null;
		Singleton<BingoPop>.Instance.viewStackController.ViewLoaded(this);
	}

	// The view's canvas: the scene's Canvas (with its CanvasScaler), made when the scene lacks one.
	public Canvas GetCanvas()
	{
		Canvas canvas = GetComponentInChildren<Canvas>();
		if (canvas == null)
		{
			canvas = gameObject.AddComponent<Canvas>();
			gameObject.AddComponent<CanvasScaler>();
		}
		return canvas;
	}

	public virtual void TransitionIn(StackableViewController fromView, Action completion, bool animated = true)
	{
		TransitionInStart();
		TransitionInComplete(completion);
	}

	public virtual void TransitionOut(StackableViewController toView, Action completion, bool animated = true)
	{
		TransitionOutStart();
		TransitionOutComplete(completion);
	}

	protected virtual void TransitionInStart()
	{
		gameObject.SetActive(true);
		kv.NotifyEventObservers(this, Event.TransitionIn);
	}

	protected virtual void TransitionInComplete(Action completion)
	{
		if (completion != null)
		{
			completion();
		}
		ShowUpdatePopups();
	}

	// A view that shows update notices on arriving: maintenance and a forced update, and a suggested one where it asks for those.
	private void ShowUpdatePopups()
	{
		UpdatesController updates = Singleton<BingoPop>.Instance.updatesController;
		if (updates.showingDialog || !(showForcedUpdatePopupOnLoad || showSuggestedUpdatePopupOnLoad))
		{
			return;
		}
		updates.ShowMaintenence();
		updates.ShowForcedUpdates();
		if (showSuggestedUpdatePopupOnLoad)
		{
			updates.ShowSuggestedUpdates();
		}
	}

	protected virtual void TransitionOutStart()
	{
		kv.NotifyEventObservers(this, Event.TransitionOut);
	}

	protected virtual void TransitionOutComplete(Action completion)
	{
		gameObject.SetActive(false);
		if (completion != null)
		{
			completion();
		}
	}
}
