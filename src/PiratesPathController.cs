using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// this class controls the path.
// it feeds the bezier controller with the child points, renders the steps along the curve and marks the end with a cross.
public class PiratesPathController : MonoBehaviour
{
	private const string StepPrefab = "Prefabs/CollectionView/Pirates/Step";
	private const string CrossString = "Assets/Bundles/Auto/Sprites/Pirates/MapPieces/map-asset_X.png";

	private BezierController Bezier;
	private List<RectTransform> Points = new List<RectTransform>();
	private List<GameObject> Steps = new List<GameObject>();

	// initialize my points from the child transforms.
	private void Awake()
	{
		Points.AddRange (GetComponentsInChildren<RectTransform>());
		// my own transform is not a point of the path
		Points.Remove (this.GetRectTransform());
		Bezier = GetComponent<BezierController> ();
	}

	// iterates over the list of points, and generates the squiggly line based off of it
	public void GenerateTreasureLine(System.Random _random)
	{
		Reset ();

		// I'm removing indices here so the path is NEVER the same each time.
		for (int i = 0; i < 3; i++) 
		{
			int randomIndexToRemove = _random.Next (0, Points.Count);
			Points.RemoveAt (randomIndexToRemove);
		}

		if (_random.NextDouble () > 0.5) 
		{
			Points.Reverse ();
		}

		// set the bezier controller w/ my points array
		Bezier.BezierPoints = Points.ToArray();
	}

	public Vector3 GetFinalPosition()
	{
		return Bezier.GetPointOnLine (0.99f);
	}

	// fills up the bezier curve w/ a bunch of small steps, then also creates the cross for marking the spot, and animates them in.
	public void RenderPath()
	{
		int totalSteps = 11;

		float increment = 1.0f / totalSteps;

		for (int i = 0; i < totalSteps; i++) 
		{
			float currentTime = increment * i;

			GameObject loader = (GameObject)GameObject.Instantiate (Resources.Load (StepPrefab));
			loader.GetRectTransform ().SetParent (transform.parent, true);
			loader.transform.position = Bezier.GetPointOnLine (currentTime);
			loader.transform.localScale = Vector3.one * 0.35f;

			Vector3 Normal = Bezier.GetPointOnLine (currentTime) + Bezier.GetVelocityOnLine (currentTime) - Bezier.GetPointOnLine (currentTime);
			Normal.Normalize ();

			float rotation = Mathf.Atan2 (Normal.x, -Normal.y);
			loader.transform.rotation = Quaternion.Euler (new Vector3(0, 0, rotation * Mathf.Rad2Deg + 90f));

			Steps.Add (loader);
		}

		GameObject lastLoader = (GameObject)GameObject.Instantiate (Resources.Load (StepPrefab));
		lastLoader.GetRectTransform ().SetParent (transform.parent, true);
		lastLoader.transform.position = Bezier.GetPointOnLine (0.99f);
		lastLoader.transform.localScale = Vector3.one;
		lastLoader.GetComponent<BPDynamicImage> ().SetBaseSprite (CrossString, true, false);

		Steps.Add (lastLoader);

		// hide all steps
		foreach (GameObject _step in Steps) 
		{
			_step.GetComponent<BPDynamicImage> ().image.color = Color.clear;
		}

		// and animate them in.
		StartCoroutine (AnimateIn ());
	}

	private IEnumerator AnimateIn()
	{
		float longestDuration = 0.16f;
		float durationDelta = 0f;

		for (int i = 0; i < Steps.Count; i++) 
		{
			yield return new WaitForSeconds (longestDuration);
			longestDuration -= durationDelta;

			Steps [i].GetComponent<BPDynamicImage> ().image.color = Color.white;
		}
	}

	private void Reset()
	{
		// stop any running animation.
		StopAllCoroutines ();

		// clear point list, refill it
		Points.Clear ();
		Points.AddRange (GetComponentsInChildren<RectTransform>());
		Points.Remove (this.GetRectTransform());

		// clear bezier points
		Bezier.BezierPoints = new RectTransform[6];

		// remove the steps
		for (int i = 0; i < Steps.Count; i++) 
		{
			Destroy (Steps [i].gameObject);
		}

		Steps.Clear ();
	}
}
