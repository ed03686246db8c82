/*
 * Base behaviour for each gifting window panel. It watches the controller's state; the panel whose
 * state matches becomes active and visible, and the others are hidden. stateActive is published
 * through kv so other components can react. On first Start, the matching panel also transitions
 * its views in.
 */
using UnityEngine;

public class GiftingWindowState : MonoBehaviour
{
  public enum KV
  {
    Active
  }

  public enum State
  {
    Receiving,
    Opening,
    Sending,
    OpeningSpecial
  }

  public KVNotifier kv = new KVNotifier();

  private bool _stateActive;

  public float leaveTransitionTime = 1f;

  public GiftingWindowController controller;

  public State state;

  public TransitionView[] transitionableViews;

  public bool stateActive
  {
    get { return _stateActive; }
    set { kv.UpdateKV(this, KV.Active, ref _stateActive, value); }
  }

  protected virtual void Start()
  {
    // Registering here lets later controller state changes reach OnStateChanged, which subclasses
    // override to start their own sequences.
    controller.kv.AddValueObserver(GiftingWindowController.KV.State, OnStateChanged);
    stateActive = controller.state == state;
    gameObject.SetActive(stateActive);
    if (state == controller.state)
    {
      TransitionViewsIn();
    }
  }

  protected virtual void OnDestroy()
  {
    if (controller != null)
    {
      controller.kv.RemoveValueObserver(GiftingWindowController.KV.State, OnStateChanged);
    }
  }

  protected virtual void OnStateChanged(object sender, object key, State newState, State oldState)
  {
    stateActive = newState == state;
    gameObject.SetActive(stateActive);
  }

  public virtual void TransitionViewsIn()
  {
    foreach (TransitionView transitionableView in transitionableViews)
    {
      transitionableView.TransitionIn(true);
    }
  }

  public virtual void TransitionViewsOut()
  {
    foreach (TransitionView transitionableView in transitionableViews)
    {
      transitionableView.TransitionOut(null);
    }
  }
}
