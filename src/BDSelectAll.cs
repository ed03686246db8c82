using System.Collections.Generic;
using UnityEngine;

// All friends in the send gifts list is selected, or deselected.
// Toggles between two modes until either is clicked, or all are selected/deselected.
public class BDSelectAll : ButtonDelegate
{
    private enum SelectState
    {
        SelectAll,
        DeselectAll,
    }

    public GiftingWindowSendingState sendingState;

    public BPDynamicImage sprite;
    public BPText title;
    public Sprite selectedSprite;
    public string selectedSpriteName;
    public Sprite unselectedSprite;
    public string unselectedSpriteName;

    private SelectState selectState;

    public override void OnClick()
    {
        var isSelecting = selectState == SelectState.SelectAll;
        IEnumerable<GiftingFriend> friends = 
            isSelecting? sendingState.viewGiftingFriends : sendingState.allGiftingFriends;
        foreach(var friend in friends)
        {
            friend.TrySetSelected(isSelecting);
        }
        selectState = isSelecting ? SelectState.DeselectAll : SelectState.SelectAll;
        UpdateStyle();
    }

    public void UpdateStyle()
    {
        var isSelecting = selectState == SelectState.SelectAll;
        
        title.SetText(isSelecting ? LM.Text("BP#Select All", string.Empty) : LM.Text("BP#Deselect All", string.Empty));

        sprite.SetBaseSprite(isSelecting?unselectedSpriteName:selectedSpriteName); // Flipped to get right sprite for state            
    }

    void Start()
    {
        selectState = SelectState.DeselectAll;   // Default is 'start, but also force to 'check' at this point.
        UpdateStyle();
    }

    void Update()
    {
    }
}
