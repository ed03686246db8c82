/*
 * Holds the label text and transition view that rules screens fill and stagger.
 */
using UnityEngine;

public class RuleLabelListViewItem : MonoBehaviour 
{
    public BPText text;
    public TransitionView transitionView;
}
