/*
 * Shows one bingo card cell: its number, an optional reward sprite, and a dauber mark that pops in
 * when the cell is daubed. SetCardData must run first, because the row, column and daub accessors
 * all read the stored cell data. On a bingo, a single pending timer waits out the animation delay
 * and then swaps the dauber for the high-stakes daub that Start built hidden. A newer OnBingo call
 * or the cell's destruction cancels any timer still pending.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BingoCardCell : MonoBehaviour
{
    public BPText text;
    public BPDynamicImage rewardImage;
    private DaubView dauber;
    private AudioClip onDaubSound;
    private AudioClip onBingoSound;
    private BingoCardCellData BingoCardCellData;
    private HighStakesDaub highStakesDaub;

    private BPTimer pendingTimer; //Used to keep track of our delayed behavior

    private void Start()
    {
        // Built once per cell and kept inactive, so OnBingo only has to show it and set its level.
        GameObject _highStakesDaub = Instantiate(Resources.Load<GameObject>("Prefabs/Daubs/daubHighStakes"));
        _highStakesDaub.transform.SetParent(transform, false);
        _highStakesDaub.SetActive(false);
        highStakesDaub = _highStakesDaub.GetComponent<HighStakesDaub>();
    }

    private void OnDestroy()
    {
        //kill pending timer incase the script is destroyed before it gets to fire
        if (pendingTimer != null)
        {
            pendingTimer.Cancel();
        }
    }

    public void SetCardData(BingoCardCellData cellData)
    {
        this.BingoCardCellData = cellData;
        text.SetText(cellData.number.ToString(), true, false);
    }

    public int GetRow()
    {
        return this.BingoCardCellData.row;
    }

    public int GetColumn()
    {
        return this.BingoCardCellData.column;
    }

    void Update()
    {
    }

    public void OnBingo(float animationDelay, int bingoCount)
    {
        // Only the latest call takes effect. If two bingos land within the delay, the first timer
        // is dropped and the level from the second call is shown.
        if (pendingTimer != null)
        {
            pendingTimer.Cancel();
        }
        pendingTimer = BPTimerController.ScheduleTimer(animationDelay, () =>
        {
            if (dauber != null)
            {
                // Destroy is given the DaubView component, so its GameObject stays, only inactive.
                // Once the component is gone, dauber compares equal to null and a later
                // SetDaubed(true) builds a new one.
                dauber.gameObject.SetActive(false);
                Destroy(dauber);
            }
            highStakesDaub.gameObject.SetActive(true);
            highStakesDaub.SetBingoLevel(bingoCount);
        }, 0f, "_timer");
    }

    public void OnLocked(int stage)
    {
    }

    public void SetRewardImage(string itemString)
    {

        string spritePath = InventoryHelper.GetInventoryItemSpritePath(itemString);

        if (string.IsNullOrEmpty(spritePath))
        {
            rewardImage.gameObject.SetActive(false);
        }
        else
        {
            rewardImage.gameObject.SetActive(true);
            rewardImage.SetBaseSprite(spritePath, false, false);
        }
    }

    public void OnTouch()
    {
    }

    public bool IsDaubed()
    {
        return this.BingoCardCellData.isDaubed;
    }
    public void SetDaubed(bool value)
    {
        this.BingoCardCellData.isDaubed = value;

        if (value)
        {
            DauberStyle dauberFX = BingoPop.Instance.userController.GetDauberStyle();

            // The dauber is built on the first daub and reused afterwards. Its look follows the
            // style current at that first daub, while the sound below follows the current style.
            if(dauber == null)
            {
                dauber = DaubView.InstantiateView(dauberFX, this.BingoCardCellData.number.ToString());
                dauber.gameObject.transform.SetParent(transform, false);
            }

            // The int Range excludes its upper bound, so with three sounds the index is 0, 1 or 2.
            // The style needs at least one sound.
            BingoPop.Instance.audioManager.PlaySound(dauberFX.sounds[UnityEngine.Random.Range(0, dauberFX.sounds.Count)], "sound_effects");
            HandleRewardOnDaub(value);
            dauber.SetState(CardCellData.State.Daub);

            //Animate it
            dauber.transform.localScale = new Vector3(1.3f, 1.3f, 1.0f);
            Go.to(dauber.transform, 0.15f, new GoTweenConfig().scale(1.0f).setEaseType(GoEaseType.BackOut));
        }
        else
        {
            if (dauber != null)
            {
                dauber.SetState(CardCellData.State.Blank);

                //Animate it
                dauber.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                // This is the reverse of the daub pop, growing from 1.0 to 1.3 over the same 0.15
                // seconds. A cell that was never daubed has no dauber, so nothing happens.
                Go.to(dauber.transform, 0.15f, new GoTweenConfig().scale(1.3f).setEaseType(GoEaseType.BackInOut));
            }          
        }
    }

    void HandleRewardOnDaub(bool value)
    {
        if (value)
        {
            rewardImage.gameObject.SetActive(false); //Remove any reward images only daubs
        }
    }
}
