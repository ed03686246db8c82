/*
 * Holds one RectTransform reference assigned in the Unity inspector.
 */
using UnityEngine;

public class UnityCardHint : MonoBehaviour
{
	public RectTransform referenceTransform;
}
