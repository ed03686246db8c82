// The game's own: a reward tier's line on a collection's mountain; the mountain view that kept them is emptied in this version, so the line holds nothing more.
using UnityEngine;

public class MountainTierLineView : MonoBehaviour
{
}
