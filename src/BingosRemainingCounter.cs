/*
 * Holds a counter's text, its title, a warning background object and the resource paths of its
 * normal and red background sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class BingosRemainingCounter : MonoBehaviour {

  public const string BackgroundSprite = "Sprites/Buttons/BazingoButtonHud";
  public const string BackgroundWarningSprite = "Sprites/Buttons/BazingoButtonHudRed";

  public BPText count;
  public BPText title;
  public GameObject WarningBG;
}
