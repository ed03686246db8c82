/*
 * While enabled, a timer with a three-second delay starts the cherry particle emission; disabling
 * or destroying the object cancels it.
 */
using UnityEngine;


public class ConnectButtonWiggleView: MonoBehaviour
{
  public BPParticleSystem cherryParticleSystem;

  private BPTimer wiggleTimer;

  void OnEnable()
  {
    wiggleTimer = BPTimerController.ScheduleTimer(3.0f, () =>
    {
      cherryParticleSystem.StartEmitting(true);

    }, 3.0f);
  }

  void OnDisable()
  {
    wiggleTimer.Cancel();
  }

  void OnDestroy()
  {
    wiggleTimer.Cancel();
  }
}
