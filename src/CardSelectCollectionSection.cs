/*
 * Drives the collection button on the card-select screen, switching between a postcard display and
 * other collection modes on each theme change. ThemeChanged looks up the stage for the new theme
 * and sets postcardMode. It then sets up either the postcard view, or the collection window
 * state's prefab and configure block, before calling UpdateStyle. UpdateStyle fills progress text,
 * stars and the notification badge from inventory counts in postcard mode, or sets icon and label
 * from stage fields otherwise. OnTransition reruns the postcard refresh on a transition and relies
 * on Awake having hooked it onto the TransitionView.
 */
using System;

using UnityEngine;

public class CardSelectCollectionSection : CardSelectSection
{
    public CardSelectView cardSelectView;
    public PostcardView postcardView;
    public BPText collectionProgress;
    public PostcardStarsLobby PostcardStars;
    public BPText collectionLabel;
    public GameObject notificationIcon;
    public GameObject postcardElements;
    public BPDynamicImage collectionIcon;

    /// <summary>
    /// Window state whose content prefab is swapped per collection mode in ThemeChanged.
    /// </summary>
    public OnlineOnlyWindowState collectionState;
    /// <summary>
    /// Receives a configure block in event mode; the block runs later, when the button opens the
    /// window state.
    /// </summary>
    public WindowStateButtonDelegate buttonDelegate;

    static string CollectionPrefabTreasureTemple = "Prefabs/CollectionView/TreasureTemple/TreasureTempleCollectionView";
    static string CollectionPrefabEvent = "Prefabs/CollectionView/CollectionWindowState";

    public string currentTheme { get; set; }

    /// <summary>
    /// Set by ThemeChanged and read by UpdateStyle and OnTransition, so ThemeChanged must run first
    /// for either to take the right branch.
    /// </summary>
    private bool postcardMode;

    private void Awake()
    {
        // Registers OnTransition with the TransitionView on the same GameObject; that component
        // must be present.
        GetComponent<TransitionView>().onTransition = new Action<bool>(OnTransition);
    }

    public override void ThemeChanged(object sender, object key, string theme, string oldTheme)
    {
        currentTheme = theme;
        var stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(currentTheme);
        if (stage.collectionMode == "collection_mode_postcard")
        {
            postcardMode = true;
            postcardView.Setup(stage);
        }
        else
        {
            postcardMode = false;
            // Found by GameObject name and captured by the event-mode block, so the lobby scene
            // controller must exist in the scene when the theme changes.
            var lobbySceneController = GameObject.Find("Lobby Scene Controller").GetComponent<LobbySceneController>();
            // Modes other than these two cases leave the prefab and configure block as they were.
            switch (stage.collectionMode)
            {
                case "collection_mode_treasure_temple":
                    collectionState.stateContentPrefab = Resources.Load<GameObject>(CollectionPrefabTreasureTemple);
                    PostcardStars.gameObject.SetActive(false);
                    break;
                case "collection_mode_event":
                    collectionState.stateContentPrefab = Resources.Load<GameObject>(CollectionPrefabEvent);
                    // Stored now but run later; it casts the created state to
                    // CollectionWindowState and passes the tokens HUD view twice, this section's
                    // card select view and the collection group name of the stage captured at this
                    // theme change.
                    buttonDelegate.configureWindowStateBlock = delegate(WindowState windowState)
                    {
                        (windowState as CollectionWindowState)
                            .Configure(
                                lobbySceneController.iconTokensHud.GetComponent<HudItemView>(), 
                                lobbySceneController.iconTokensHud.GetComponent<HudItemView>(), 
                                cardSelectView,
                                stage.collectionGroupName
                            );
                    };
                    break;

            }    
        }

        // Postcard textures are refreshed before UpdateStyle sets the piece counts.
        if (currentTheme != null)
        {
            if (postcardMode)
            {
                postcardView.UpdatePuzzleTextures();
            }
            
            this.UpdateStyle(currentTheme);
        }
    }

    private void UpdateStyle(string theme)
    {
        var stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(theme);
        
        if (postcardMode)
        {
            // Postcard mode does not use the collection icon, so it is destroyed once and the
            // field nulled so later calls skip this.
            if (this.collectionIcon != null)
            {
                NotifyAndDestroy.Object(this.collectionIcon.gameObject);
                this.collectionIcon = null;
            }

            var pieceCount = Singleton<BingoPop>.Instance.userController.Inventory.ActiveMergedPostcardPieces(theme);
            postcardView.SetPieces(pieceCount);
            var unmergedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Unmerged(stage.stageRef));
            var completedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stage.stageRef));
            // Stars show completed count minus one, e.g. 3 completed postcards give 2; skipped
            // while the stars object is inactive, as after treasure temple mode hid it.
            if (this.PostcardStars.gameObject.activeSelf)
            {
                PostcardStars.SetStars(completedCount - 1);                
            }

            // E.g. 2 unmerged pieces with 1 of 3 reward postcards complete shows the badge; 3 of 3
            // complete hides it.
            if (unmergedCount > 0 && completedCount < stage.postcardRewards.Count)
            {
                notificationIcon.SetActive(true);
            }
            else
            {
                notificationIcon.SetActive(false);
            }

            // Hide the text if we've completed all postcards.
            if (completedCount >= stage.postcardRewards.Count ||
                ABHelper.UseNewPostcards())
            {
                collectionProgress.SetText(string.Empty);    
            }
            else
            {
                // E.g. 4 merged pieces toward a postcard needing 9 reads "4/9".
                collectionProgress.SetText(pieceCount.ToString() + "/" + stage.CurrentPostcardPieceCount().ToString());
            }
        }
        else
        {
            // Non-postcard modes drop the postcard elements and style the button from the stage's
            // image and title fields.
            NotifyAndDestroy.Object(this.postcardElements);
            this.collectionIcon.SetBaseSprite("Assets/Bundles/Auto/Sprites/Icons/" + stage.collectionButtonImage + ".png");
            // The true argument is passed only when the stage marks the title as localized.
            if (stage.collectionButtonTitleLocalized)
            {
                collectionLabel.SetText(stage.collectionButtonTitle, true);    
            }
            else
            {
                collectionLabel.SetText(stage.collectionButtonTitle);    
            }
        }
    }

    private void OnTransition(bool param)
    {
        // Only a true transition in postcard mode refreshes; other modes keep the style set at the
        // last theme change.
        if (param)
        {
            if (postcardMode)
            {
                postcardView.UpdatePuzzleTextures();
                UpdateStyle(currentTheme);            
            }
        }
    }
}
