/*
 * Animates one reel. ScrollToImage turns on the animator's Spinning flag, and each time the spin
 * animation completes a loop, OnScrollIteration copies the current image to the duplicate sprite
 * and shows a random reel element, so the images appear to scroll. When the timer fires, the final
 * image is set and Spinning cleared, and the next loop resets the main sprite's offsets. Glow
 * lifts the main sprite and starburst onto the canvas for the glow animation, and ReparentSprites
 * puts them back when it ends.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SlotMachineReelView : MonoBehaviour
{
    public Animator animator;
    public BPDynamicImage mainSprite;
    public BPDynamicImage duplicateSprite;
    public BPDynamicImage starburstGlow;
    public RectTransform scrollContainer;

    private BPTimer spinTimer;

    private SlotMachineReelPopBehaviour popBehaviour;
    private SlotMachineSpinningBehaviour spinBehaviour;

    private void Start()
    {
        popBehaviour = animator.GetBehaviour<SlotMachineReelPopBehaviour>();
        popBehaviour.OnReelGlowComplete.AddListener(OnGlowFinished);

        spinBehaviour = animator.GetBehaviour<SlotMachineSpinningBehaviour>();
        spinBehaviour.OnSpinComplete.AddListener(OnScrollIteration);
    }

    public void ScrollToImage(float scrollTime, string path)
    {
        // Cancelling the earlier timer keeps a previous scroll from overwriting the new final
        // image.
        if (spinTimer != null)
        {
            spinTimer.Cancel();
        }

        animator.SetBool("Spinning", true);

        spinTimer = BPTimerController.ScheduleTimer(scrollTime, () => {
            mainSprite.SetBaseSprite(path);
            animator.SetBool("Spinning", false);
        });
    }

    public void Glow()
    {
        starburstGlow.transform.SetParent(ViewStackController.GetCanvas().transform, true);
        starburstGlow.transform.position = mainSprite.transform.position;

        mainSprite.transform.SetParent(ViewStackController.GetCanvas().transform, true);

        animator.SetTrigger("Glowing");
    }

    public void OnScrollIteration()
    {
        if(animator.GetBool("Spinning"))
        {
            duplicateSprite.SetBaseSprite(mainSprite.resourcePath);
            mainSprite.SetBaseSprite(GetNextSpritePath());
        }
        else
        {
            // Zeroing offsetMin and offsetMax puts the main sprite's edges back on its anchors
            // once the reel has stopped.
            mainSprite.GetRectTransform().offsetMax = Vector2.zero;
            mainSprite.GetRectTransform().offsetMin = Vector2.zero;
        }
    }

    public void OnGlowFinished()
    {
        ReparentSprites();
    }

    public void ReparentSprites()
    {
        starburstGlow.transform.SetParent(scrollContainer, true);
        mainSprite.transform.SetParent(scrollContainer, true);
    }

    /// <summary>
    /// Picks a random path from the values of the stage's reelElements, under the slot-machine icon
    /// folder.
    /// </summary>
    public string GetNextSpritePath()
    {
        List<string> possiblePrizes = new List<string>();

        foreach (string str in GameController.CurrentStage().SlotMachineInfo().reelElements.Values)
        {
            possiblePrizes.Add(str);
        }

        return "Sprites/Icons/SlotMachine/" + ListHelper.SelectRandom(possiblePrizes);
    }
}
