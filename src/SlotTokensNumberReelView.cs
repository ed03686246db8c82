/*
 * Shows the slot-token count as a vertical strip of numbers that slides to the current value. It
 * observes the inventory's slot_tokens quantity: the first notification builds the numbers from 0
 * up to that quantity, a later rise above the highest value seen appends the new numbers, and
 * every change tweens the strip over 0.2 seconds. lastRecordedQuantity is set only on that first
 * notification, and the lever reads it.
 */
using UnityEngine;
using UnityEngine.UI;
public class SlotTokensNumberReelView : MonoBehaviour
{
    public float numberSpacing;
    public GridLayoutGroup numberGrid;
    public GameObject numberGridPrefab;

    bool textCreated = false;
    Vector2 startPosition;

    int highest;
    public int lastRecordedQuantity;

    void Start()
    {
        startPosition = this.GetRectTransform().anchoredPosition;

        Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem("slot_tokens", OnSlotTokensChanged);
    }

    void OnDestroy()
    {
        if (Singleton<BingoPop>.Instance != null)
        {
            // The observer is removed only while the singleton still exists.
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem("slot_tokens", OnSlotTokensChanged);
        }
    }
    void OnSlotTokensChanged(object sender, object key, int quantity, int oldQuantity)
    {
        if (!textCreated)
        {
            highest = quantity;
            lastRecordedQuantity = quantity;
            AddNumbers(0);
            textCreated = true;
        }
        else if (quantity > highest)
        {
            int first = highest + 1;
            highest = quantity;
            AddNumbers(first);
        }
        // Moves the strip down by (highest - quantity) × spacing: with highest 5, quantity 3 and
        // spacing 40 it sits 80 below start.
        var newPos = startPosition.y - (highest - quantity)  * numberSpacing;
        var goal = new Vector2(startPosition.x, newPos);
        this.GetRectTransform().anchoredPositionTo(0.2f, goal, false);
    }

    // Adds a number to the reel for each count from first up to highest, and sizes the reel to hold them.
    void AddNumbers(int first)
    {
        for (int i = first; i <= highest; i++)
        {
            var newNumber = Instantiate(numberGridPrefab);
            newNumber.GetComponent<BPText>().SetText(i.ToString());
            newNumber.transform.SetParent(numberGrid.transform, false);
        }
        this.GetRectTransform().sizeDelta = new Vector2(this.GetRectTransform().sizeDelta.x, highest * numberSpacing);
    }
}
