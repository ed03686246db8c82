/*
 * Holds the icon image and transition view that rules screens fill and stagger.
 */
using UnityEngine;

public class RuleIconListViewItem : MonoBehaviour 
{
    public BPDynamicImage image;
    public TransitionView transitionView;
}
