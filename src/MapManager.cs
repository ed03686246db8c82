// The game's own: the pirates treasure map: the tier's map picture and the path across it to the treasure.
using UnityEngine;

public class MapManager : MonoBehaviour
{
	private const string MapImagePathFormat = "Assets/Bundles/Auto/Sprites/Pirates/Maps/map{0}.png";

	public BPDynamicImage mapImage;
	public PiratesPathController pathController;

	/// <summary>
	/// Shows the tier's map and lays its path, the same path each time the same tier is shown.
	/// </summary>
	public void CreateMap(int tier)
	{
		mapImage.SetBaseSprite(string.Format(MapImagePathFormat, tier), true, false);
		pathController.GenerateTreasureLine(new System.Random(tier));
	}

	public void ShowMapPath()
	{
		pathController.RenderPath();
	}

	public Vector3 GetMapPathEndPoint()
	{
		return pathController.GetFinalPosition();
	}
}
