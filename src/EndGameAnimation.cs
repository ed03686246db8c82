/*
 * Base for end-of-game animations that stores the controller passed to StartAnimation for
 * subclasses. CascadeClassic calls it first and then reads controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EndGameAnimation : MonoBehaviour
  {
    public List<GameObject> foundationPiles;
    protected SolitaireGameController controller;

    public virtual void StartAnimation(SolitaireGameController aController)
    {
      this.controller = aController;
    }
  }
