/*
 * Holds a reference to the text showing a bet-per-card count.
 */
using UnityEngine;

public class BetPerCardCount : MonoBehaviour
{
	public BPText text;
}
