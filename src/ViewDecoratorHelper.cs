// The game's window decorations (missing from the first commit): scatters copies of a decorator's
// decoration sprite over a window's background, as many as its pixel density asks for, each at a random
// place, turn, size and colour within the decorator's ranges, pulsing when the decorator says so.
using UnityEngine;
using UnityEngine.UI;

public static class ViewDecoratorHelper
{
	// Background pixels per decoration along each side.
	public const float PixelsPerDecoration = 10f;

	public static void AttachDecorations(GameObject parent, GameObject background, DecoratorData decorator)
	{
		Sprite sprite = Resources.Load<Sprite>(decorator.decorationResourceName);
		RectTransform backgroundRect = background.transform as RectTransform;
		Rect area = backgroundRect != null ? backgroundRect.rect : new Rect(-100f, -100f, 200f, 200f);

		int columns = Mathf.Max(1, Mathf.RoundToInt(area.width / (decorator.pixelDensity * PixelsPerDecoration)));
		int rows = Mathf.Max(1, Mathf.RoundToInt(area.height / (decorator.pixelDensity * PixelsPerDecoration)));
		float cellWidth = area.width / columns;
		float cellHeight = area.height / rows;

		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				GameObject decoration = new GameObject("Decoration", typeof(RectTransform));
				decoration.transform.SetParent(parent.transform, false);
				Image image = decoration.AddComponent<Image>();
				image.sprite = sprite;
				image.raycastTarget = false;

				// One decoration a cell, moved off the cell's centre by up to PositionRange of the cell.
				float x = area.xMin + (column + 0.5f + Random.Range(-decorator.PositionRange, decorator.PositionRange)) * cellWidth;
				float y = area.yMin + (row + 0.5f + Random.Range(-decorator.PositionRange, decorator.PositionRange)) * cellHeight;
				decoration.transform.localPosition = new Vector3(x, y, 0f);
				decoration.transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(-decorator.RotationRange / 2f, decorator.RotationRange / 2f));
				decoration.transform.localScale = Vector3.one * (1f + Random.Range(-decorator.RandomScale, decorator.RandomScale));

				if (decorator.bRandomizeColors && decorator.sourceColors != null && decorator.sourceColors.Length > 0)
				{
					image.color = decorator.sourceColors[Random.Range(0, decorator.sourceColors.Length)];
				}
				if (decorator.PulseScale > 0f)
				{
					Animated2D.Pulse(decoration.transform, 1f, decoration.transform.localScale * (1f + decorator.PulseScale));
				}
			}
		}
	}
}
