/*
 * Fills a pair of debug dropdowns for DebugPanelSolitaire to read back by text. One gets every
 * Rank name and the other a "none" entry followed by every reward type except collection. Options
 * are appended in Start, so any entries set in the editor stay ahead of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPanelPowerupListView : MonoBehaviour
  {
    public Dropdown ranks;
    public Dropdown types;

    private void Start()
    {
      this.SetupNumbers();
      this.SetupType();
    }

    public void RandomizeType()
    {
      // Integer Random.Range excludes the upper bound, so any existing option can be picked,
      // "none" included.
      this.types.value = Random.Range(0, this.types.options.Count);
    }

    private void SetupNumbers()
    {
      if (this.ranks == null)
        return;
      foreach (Rank rank in System.Enum.GetValues(typeof (Rank)))
        this.ranks.options.Add(new Dropdown.OptionData(rank.ToString()));
      this.ranks.RefreshShownValue();
    }

    private void SetupType()
    {
      if (this.types == null)
        return;
      // Added before the reward types so that, on an empty list, index 0 means no reward, which
      // ClearPowerups selects by setting value 0.
      this.types.options.Add(new Dropdown.OptionData("none"));
      foreach (SolitaireCardRewardType solitaireCardRewardType in System.Enum.GetValues(typeof (SolitaireCardRewardType)))
      {
        // collection is left out because SetupRewardsForGame builds plain SolitaireCardRewardData,
        // which has no collectible reference.
        if (solitaireCardRewardType != SolitaireCardRewardType.collection)
          this.types.options.Add(new Dropdown.OptionData(solitaireCardRewardType.ToString()));
      }
      this.types.RefreshShownValue();
    }
  }
