/*
 * Prize window shown when a scratch round ends. SetPrizeData takes the bingo count and tile
 * cherries, converts bingos into cherries, and sets the text, artwork and button label. Show(true)
 * then picks its opening sound from those same values, so SetPrizeData must be called first.
 * CollectPrize pays the cherries, spends one scratcher, logs the round and invalidates the card;
 * prizeClaimed stops a second press from paying twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScratcherPrizeScreen : MonoBehaviour
{
    public ObjectSwapView swapView;
    public BPText RewardText;

    public ScratchCard scratchCard;

    int bingoCount;
    int cherriesFromTiles;
    int cherriesFromBingos;
    bool prizeClaimed;

    public GameObject buttonTextCollect;
    public GameObject buttonTextTryAgain;

    public List<AudioClip> openingSounds = new List<AudioClip>();

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Closing resets the card and plays nothing. Opening plays sound 0 for no prize, 1 for tile
    /// cherries only, and 1 + bingoCount otherwise, so four bingos need six clips.
    /// </summary>
    public void Show(bool value)
    {
        if(value == false)
        {
            scratchCard.ResetCard();
        }
        else 
        if (cherriesFromBingos == 0 && cherriesFromTiles == 0)
        {
            Singleton<BingoPop>.Instance.audioManager.PlaySound(openingSounds[0], "sound_effects", null);
        }
        else
        if (cherriesFromBingos == 0)
        {
            Singleton<BingoPop>.Instance.audioManager.PlaySound(openingSounds[1], "sound_effects", null);
        }
        else
        {
            Singleton<BingoPop>.Instance.audioManager.PlaySound(openingSounds[1 + bingoCount], "sound_effects", null);
        }

        gameObject.SetActive(value);
    }

    public void SetPrizeData(int totalBingos, int cherriesFromRewardTiles)
    {
        prizeClaimed = false;
        bingoCount = totalBingos;
        cherriesFromTiles = cherriesFromRewardTiles;
        cherriesFromBingos = 0;

        // Nothing won: the try-again label replaces collect and swap slot 0 is shown.
        if (bingoCount == 0 && cherriesFromRewardTiles == 0)
        {
            RewardText.SetText("Better luck next time!");
            swapView.SwapObject(0);
            buttonTextCollect.SetActive(false);
            buttonTextTryAgain.SetActive(true);
            return;
        }
        buttonTextCollect.SetActive(true);
        buttonTextTryAgain.SetActive(false);

        // Bingo payout: 1 → 5, 2 → 15, 3 → 25, 4 → 50 cherries. Any other count matches no case
        // and stays at 0.
        switch (bingoCount)
        {
            case 0:
                {
                    cherriesFromBingos = 0;
                }
                break;

            case 1:
                {
                    cherriesFromBingos = 5;
                }
                break;

            case 2:
                {
                    cherriesFromBingos = 15;
                }
                break;

            case 3:
                {
                    cherriesFromBingos = 25;
                }
                break;

            case 4:
                {
                    cherriesFromBingos = 50;
                }
                break;
        }
        // Slot 1 shows tile cherries only; slots 2 to 5 show one to four bingos.
        swapView.SwapObject(1 + bingoCount);

        // Example: two bingos and three tile cherries give 15 + 3 = 18, shown as "18 CHERRIES!".
        // Only a total of 1 uses the singular.
        int totalCherries = cherriesFromRewardTiles + cherriesFromBingos;
        string word = totalCherries > 1 ? " CHERRIES!":" CHERRY!";
        RewardText.SetText(totalCherries + word);
    }

    public void CollectPrize()
    {
        if (prizeClaimed == false)
        {
            prizeClaimed = true;
            // Stays true when nothing is paid, so the window closes at once rather than after the
            // wallet animation.
            bool HideImmediately = true;
            int totalCherries = cherriesFromTiles + cherriesFromBingos;
            if (totalCherries > 0)
            {
                Singleton<BingoPop>.Instance.userController.Inventory.Transaction("tokens", totalCherries, "scratch_card", "collect_prize");
                // HideWindow is the finishing callback, so the window closes when the cherries
                // reach the wallet.
                Singleton<BingoPop>.Instance.rewardWalletController.AnimateToRewardWallet("tokens", totalCherries, buttonTextCollect.GetRectTransform().position, true, HideWindow);
                HideImmediately = false;
            }

            // A free scratcher is spent before a bought one.
            if (Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("bingo_scratcher_free") > 0)
            {
                Singleton<BingoPop>.Instance.userController.Inventory.Transaction("bingo_scratcher_free", -1, "scratch_card", "collect_prize");
            }
            else
            {
                Singleton<BingoPop>.Instance.userController.Inventory.Transaction("bingo_scratcher", -1, "scratch_card", "collect_prize");
            }
            LogScratchCard();

            scratchCard.InvalidateSeedAndResetCard(); // Only do this when the prize has been claimed, we don't to be resetting the card.
            if (HideImmediately)
            {
                Show(false);
            }
        }
        else
        {
            // Already claimed: a further press only closes the window.
            Show(false);
        }
    }

    void HideWindow()
    {
        Show(false);
    }

    public void LogScratchCard()
    {
        // The bingo flags are cumulative: three bingos send normal, double and triple as 1 and
        // quadruple as 0.
        AnalyticsEventLog log = AnalyticsLogger.Create("scratcher", "game_round_summary");
        log.EventData("bingo_normal", bingoCount > 0 ? 1 : 0);
        log.EventData("bingo_double", bingoCount > 1 ? 1 : 0);
        log.EventData("bingo_triple", bingoCount > 2 ? 1 : 0);
        log.EventData("bingo_quadruple", bingoCount > 3 ? 1 : 0);
        log.EventData("earned_tokens_bingo", cherriesFromBingos);
        log.EventData("earned_tokens_tiles", cherriesFromTiles);
        log.EventData("earned_tokens_total", cherriesFromBingos + cherriesFromTiles);
        log.EventData("single_daubs", scratchCard.powerupTypesForLogs[BingoCard.PowerupType.SingleDaub]);
        log.EventData("double_daubs", scratchCard.powerupTypesForLogs[BingoCard.PowerupType.DoubleDaub]);
        log.EventData("stage", "scratchers");
        log.Send();
    }
}
