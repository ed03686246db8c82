/*
 * Sets up each spin when SlotMachinePulled fires. The reels are taken in shuffled order; the first
 * currentPrize.reels of them show the prize image and the rest show random filler images, and each
 * reel stops at 1 + 0.3 × its index seconds. After SlotSpinTime every prize reel glows, the prize
 * name pops up, and a sound chosen by the first reward item plays. The starburst is centred on the
 * average x of the prize reels.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotMachineReels : MonoBehaviour
{
    public const float PopAnimationTime = 1.6f;

    private const string SlotMachineSoundPath = "Audio/Game/SlotMachine/";

    public SlotMachineController slotMachineController;

    public BPText prizeText;
    public Animator prizeTextAnimator;

    public SlotMachinePrizeListHandle prizeListHandle;

    public BPDynamicImage starburst;

    public List<SlotMachineReelView> slotReels;

    #region KVObservers

    public void Start()
    {
        this.slotMachineController.kv.AddEventObserver(SlotMachineController.Event.SlotMachinePulled,
                                                       OnSlotMachinePulled);
    }

    public void OnSlotMachinePulled(object sender, object key)
    {
        int[] nums = new int[slotReels.Count];
        for (int i = 0; i < slotReels.Count; ++i)
        {
            nums[i] = i;
        }
        // Shuffling reel indices makes different reels show the prize on each pull.
        nums.Shuffle();
        List<string> chachedReelElements = new List<string>();
        foreach(string str in GameController.CurrentStage().SlotMachineInfo().reelElements.Keys)
        {
            string caseString = str;
            // Filler images come only from keys not starting with "coin", "cherry" or "slot".
            if (!caseString.StartsWith("coin") && !caseString.StartsWith("cherry") && !caseString.StartsWith("slot"))
                chachedReelElements.Add(GameController.CurrentStage().SlotMachineInfo().reelElements[str]);
        }
        float xPos = 0f;
        int prizeCount = slotMachineController.currentPrize.reels;
        for (int i = 0; i < nums.Length; i++)
        {
            // The first prizeCount shuffled entries are prize reels: with 3 reels, reels = 2 and
            // nums = [2, 0, 1], reels 2 and 0 show the prize.
            bool isPrize = i < prizeCount;
            int savedIndex = nums[i];
            string image = "Sprites/Icons/SlotMachine/";
            if (isPrize)
                image += slotMachineController.currentPrize.image;
            else
                image += ListHelper.SelectRandom(chachedReelElements);
            float xPosAdd = 0;
            if (isPrize)
            {
                xPosAdd = 1f;
                BPTimerController.ScheduleTimer(SlotMachineController.SlotSpinTime, () => {
                    slotReels[savedIndex].Glow();
                    prizeTextAnimator.SetTrigger("Pop");
                    prizeText.transform.parent.gameObject.SetActive(true);
                    prizeText.SetText(slotMachineController.currentPrize.GetNameWitLocalization(true), true);
                    prizeListHandle.ClosePrizePanel();
                });
            }
            // Stop time follows the reel's index, not the shuffle: reel 0 stops at 1.0 s, reel 1
            // at 1.3 s, reel 2 at 1.6 s.
            slotReels[savedIndex].ScrollToImage(1f + 0.3f * savedIndex, image);
            xPos += xPosAdd * slotReels[savedIndex].GetRectTransform().localPosition.x;
        }
        // Averages the x of the prize reels: prize reels at -100 and 100 put the starburst at 0.
        float localXPos = xPos / prizeCount;
        this.starburst.transform.localPosition = new Vector3(localXPos, this.starburst.transform.localPosition.y, 0f);
        // SlotMachineController moves the prize view back under the reels when its 3.6-second
        // timer ends.
        slotMachineController.ReparentPrizeView(true);
        BPTimerController.ScheduleTimer(SlotMachineController.SlotSpinTime, PlaySlotWinSound);
    }
#endregion

    public void ReparentSlotMachineReels()
    {
        foreach (SlotMachineReelView slot in slotReels)
        {
            slot.ReparentSprites();
        }
    }

    /// <summary>
    /// Tokens play the cherry sound, cash the coins sound, the stage's unmerged postcard the
    /// postcard sound, and anything else the slots sound.
    /// </summary>
    private void PlaySlotWinSound() {
        string prizeItem = this.slotMachineController.currentPrize.gameRewardData.bundle[0].item;
        switch(prizeItem) {
            case "tokens":
                Singleton<BingoPop>.Instance.audioManager.PlaySound(SlotMachineSoundPath + "slotMachinePrizeCherry");
                break;
            case "cash":
                Singleton<BingoPop>.Instance.audioManager.PlaySound(SlotMachineSoundPath + "slotMachinePrizeCoins");
                break;
            default:
                if (prizeItem == ItemConstants.Postcard.Unmerged(GameController.CurrentStage().stageRef)) {
                    Singleton<BingoPop>.Instance.audioManager.PlaySound(SlotMachineSoundPath + "slotMachinePrizePostcard");
                } else {
                    Singleton<BingoPop>.Instance.audioManager.PlaySound(SlotMachineSoundPath + "slotMachinePrizeSlots");
                }
                break;
        }
    }
}
