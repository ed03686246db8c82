/*
 * Displays one opened gift with its name, sender line and image. On PopOut it credits that gift to
 * the reward wallet, plays the leave animation, then destroys itself and runs the callback. Only
 * the ReceivedGiftData overload of Setup stores the gift, so views built from plain strings credit
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class OpenedGiftRewardView : MonoBehaviour
{
  public BPText textMesh;
  public BPText senderName;
  public BPDynamicImage sprite;
  public Animator animator;
  public RectTransform circle;
  private ReceivedGiftData receivedGiftData;

  public void Setup(ReceivedGiftData giftData)
  {
    receivedGiftData = giftData;
    Setup(giftData.GetNameWitLocalization(true), giftData.ImagePath(), giftData.senderName, giftData.IsVelrilixGift);
  }

  public void Setup(string giftNameLocalized, string imagePath, string senderNameString = null, bool isVelrilixGift = false)
  {
    if (!giftNameLocalized.IsNullOrEmpty())
    {
      textMesh.SetText(giftNameLocalized, true, false);
    }
    else
    {
      textMesh.SetText(giftNameLocalized, false, false);
    }
    // An empty name hides the name text, the circle image and the sender line together.
    textMesh.gameObject.SetActive(!giftNameLocalized.IsNullOrEmpty());
    if (circle != null)
    {
      Image image = circle.GetComponent<Image>();
      image.enabled = !giftNameLocalized.IsNullOrEmpty();
    }
    
    // Gifts flagged IsVelrilixGift that have no sender get a fixed sender name.
    if (isVelrilixGift && senderNameString.IsNullOrEmpty())
    {
      senderNameString = "Solitaire Team";
    }
    if (senderName != null) {
      senderName.SetText(string.Format (LM.Text ("BP#From {0}"), senderNameString));
      senderName.gameObject.SetActive(!giftNameLocalized.IsNullOrEmpty());
    }
    sprite.SetBaseSprite(imagePath);
  }

  public void PopOut(Action onFinish = null)
  {
    if (receivedGiftData != null)
    {
      Vector3 giftPos;
      if (sprite == null)
      {
        giftPos = Vector3.zero;
      }
      else
      {
        // The credit starts from the image's world position when there is one, otherwise from the
        // origin.
        giftPos = sprite.GetRectTransform().position;
      }
      BingoPop.Instance.rewardWalletController.CreditToRewardWallet(
        receivedGiftData.InventoryKey(),
        receivedGiftData.amount,
        giftPos,
        receivedGiftData.GetEventName(),
        receivedGiftData.GetSourceSink());
    }
    
    if (animator == null)
    {
      OnPopOutComplete(onFinish);
    }
    else
    {
      animator.SetTrigger("Leave");
      // Waits two seconds after the Leave trigger, so the animation plays before the object is
      // destroyed.
      BPTimerController.ScheduleTimer(2f, delegate
      {
        OnPopOutComplete(onFinish);
      });
    }
  }

  private void OnPopOutComplete(Action onFinish)
  {
    // Unity's bool checks skip Destroy on an already destroyed view, but onFinish still runs so
    // the caller's sequence continues.
    if (this && gameObject)
    {
      Destroy(gameObject);
    }
    if (onFinish != null)
    {
      onFinish();
    }
  }
}
