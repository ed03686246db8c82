/*
 * Declares an empty StageView subclass; all behavior is inherited from StageView.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HighRollerStageView : StageView
{
}
