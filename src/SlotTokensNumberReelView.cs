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
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem("slot_tokens", OnSlotTokensChanged);
        }
    }
    void OnSlotTokensChanged(object sender, object key, int quantity, int oldQuantity)
    {
        if (!textCreated)
        {
            highest = quantity;
            lastRecordedQuantity = quantity;
            for (int i = 0; i <= highest; i++)
            {
                var newNumber = Instantiate(numberGridPrefab);
                newNumber.GetComponent<BPText>().SetText(i.ToString());
                newNumber.transform.SetParent(numberGrid.transform, false);
            }
            this.GetRectTransform().sizeDelta = new Vector2(this.GetRectTransform().sizeDelta.x, highest * numberSpacing);
            textCreated = true;
        }
        else if (quantity > highest)
        {
            for (int i = highest + 1; i <= quantity; i++)
            {
                var newNumber = Instantiate(numberGridPrefab);
                newNumber.GetComponent<BPText>().SetText(i.ToString());
                newNumber.transform.SetParent(numberGrid.transform, false);
            }
            highest = quantity;
            this.GetRectTransform().sizeDelta = new Vector2(this.GetRectTransform().sizeDelta.x, highest * numberSpacing);
        }
        var newPos = startPosition.y - (highest - quantity)  * numberSpacing;
        var goal = new Vector2(startPosition.x, newPos);
        this.GetRectTransform().anchoredPositionTo(0.2f, goal, false);
    }
}
