/*
 * Debug panel that copies SolitaireConfigValues into its toggles and dropdowns on Start and writes
 * changes back from UI callbacks, saving some of them to PlayerPrefs. It also turns the rows of
 * DebugPanelPowerupListView into a list of card rewards, places that list on the game data and
 * starts a new game through the game controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugPanelSolitaire : MonoBehaviour
{
  public SolitaireGameController gameController;
  public UnityKlondikeCardsController cardsController;
  public Toggle validateCardDropToggle;
  public Toggle showCardAnimations;
  public Dropdown cardsPerDrawDropdown;
  public Dropdown hintTimeDropdown;
  public List<DebugPanelPowerupListView> rewardsForGame;

  private void Start()
  {
    if (this.validateCardDropToggle != null)
      this.validateCardDropToggle.isOn = !SolitaireConfigValues.DebugNoValidateCardDrop;
    if (this.cardsPerDrawDropdown != null)
      this.cardsPerDrawDropdown.value = Mathf.Clamp(SolitaireConfigValues.cardsPerDraw, 1, this.cardsPerDrawDropdown.options.Count) - 1;
    if (this.hintTimeDropdown != null)
      this.SetHintTimeBasedOnConfig();
    if (this.showCardAnimations == null)
      return;
    this.SetCardAnimationsBasedOnConfig();
  }

  public void RandomizePowerups()
  {
    for (int index = 0; index < this.rewardsForGame.Count; ++index)
    {
      this.rewardsForGame[index].RandomizeType();
      // Row i gets rank option i + 1, so row 0 gets the second entry of its ranks dropdown.
      this.rewardsForGame[index].ranks.value = index + 1;
    }
  }

  public void SetupRewardsForGame(SolitaireGameData gameData)
  {
    List<SolitaireCardRewardData> solitaireCardRewardDataList = new List<SolitaireCardRewardData>();
    for (int index = 0; index < this.rewardsForGame.Count; ++index)
    {
      Dropdown.OptionData typeOption = this.rewardsForGame[index].types.options[this.rewardsForGame[index].types.value];
      Dropdown.OptionData rankOption = this.rewardsForGame[index].ranks.options[this.rewardsForGame[index].ranks.value];
      // Rows left at "none" add nothing, so the list can be shorter than rewardsForGame or even
      // empty.
      if (typeOption.text != "none")
      {
        // Enum.Parse reverses the ToString names that DebugPanelPowerupListView wrote into the
        // options.
        SolitaireCardRewardType rewardType = (SolitaireCardRewardType) Enum.Parse(typeof (SolitaireCardRewardType), typeOption.text);
        Rank rank = (Rank) Enum.Parse(typeof (Rank), rankOption.text);
        solitaireCardRewardDataList.Add(new SolitaireCardRewardData(rank, rewardType));
      }
    }
    // A new list is assigned, so it replaces any rewards already on gameData.
    gameData.rewardsToBePlacedOnCards = solitaireCardRewardDataList;
  }

  public void ClearPowerups()
  {
    for (int index = 0; index < this.rewardsForGame.Count; ++index)
      this.rewardsForGame[index].types.value = 0;
  }

  public void NewGame()
  {
    if (this.cardsController == null)
      return;
    SolitaireGameData gameData;
    // Reuses the controller's current game data when there is one, so the same object is passed
    // back to NewGame. Otherwise a new KlondikeGameData is created.
    if (this.gameController.gameData != null)
      gameData = this.gameController.gameData;
    else
      gameData = new KlondikeGameData();
    this.SetupRewardsForGame(gameData);
    this.gameController.NewGame(gameData);
  }

  public void OnDebugNoValidate(bool value)
  {
    SolitaireConfigValues.DebugNoValidateCardDrop = !value;
  }

  public void SetDrawCount(int value)
  {
    // The dropdown index is zero-based, so index 0 means one card per draw.
    SolitaireConfigValues.cardsPerDraw = value + 1;
  }

  public void OnShowCardAnimations(bool value)
  {
    PlayerPrefs.SetInt("ShowCardAnimations", Convert.ToInt32(value));
    SolitaireConfigValues.ShowCardAnimations = value;
  }

  public void SetHintTime(int value)
  {
    // The option label itself is parsed as the hint time, and Convert.ToSingle throws if the label
    // is not numeric.
    float hintTime = Convert.ToSingle(this.hintTimeDropdown.options[value].text);
    PlayerPrefs.SetFloat("hintTime", hintTime);
    SolitaireConfigValues.hintTime = hintTime;
  }

  public void ToggleRightHandedMode()
  {
    SolitaireConfigValues.rightHandedMode = !SolitaireConfigValues.rightHandedMode;
    // Saved as 0 or 1 before the cards controller is told to switch.
    PlayerPrefs.SetInt("rightHandedMode", Convert.ToInt32(SolitaireConfigValues.rightHandedMode));
    this.cardsController.ToggleRightHandedMode();
  }

  protected void SetHintTimeBasedOnConfig()
  {
    for (int index = 0; index < this.hintTimeDropdown.options.Count; ++index)
    {
      // Matching is done on text against hintTime.ToString(). A config value with no identical
      // label leaves the dropdown unchanged, and if labels repeat, the last match wins.
      if (this.hintTimeDropdown.options[index].text == SolitaireConfigValues.hintTime.ToString())
        this.hintTimeDropdown.value = index;
    }
  }

  protected void SetCardAnimationsBasedOnConfig()
  {
    if (this.showCardAnimations == null)
      return;
    this.showCardAnimations.isOn = SolitaireConfigValues.ShowCardAnimations;
  }
}
