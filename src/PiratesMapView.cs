/*
 * Shows the current treasure map tier and runs the merge flow: AddPieces moves unmerged pieces
 * into merged ones through one inventory transaction, the piece animator plays one animation per
 * piece, and its callback AnimateMaskComplete refreshes the mask. When no pieces remain, the
 * completion sequence runs on a 1.5 s timer into the path and chest animation, and RedeemCompleted
 * re-enables the back button and redraws the map. The back button stays disabled from the merge
 * until one of those two endings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PiratesMapView : MonoBehaviour {
    public MapManager PiratesMap;
    public PiratesMapRevealer PiratesMapMask;
    public MapPieceAnimator PiratesPieceAnimator;
    public PiratesTreasureController TreasureController;
    public StarburstHelper starburst;

    public bool IsLobby;
    public BPText MapCountText;
    public BPText ChestCountText;

    public UnityEngine.UI.Button piratesBackButton;

    StageData stageData;

    MapTierData currentTier;
    int piecesToMerge;
    bool mapComplete;

	// Use this for initialization
	void Start () {
        stageData = GameController.CurrentStage();
        UpdateMap();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on first enable, when stageData is still null, so the first
        // draw comes from Start; later re-enables refresh the map.
        if (stageData != null)
        {
            UpdateMap();
        }
    }

    public void UpdateMap(bool _anim = false)
    {
        // The count of completed maps selects the tier, and GetCurrentMapProgress counts pieces
        // still missing, zero meaning the map is done.
        Int32 numberOfTiers = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(stageData.stageRef));
        currentTier = stageData.GetMapTierData(numberOfTiers);      
        PiratesMap.CreateMap(currentTier.tier);
        int mapProgress = stageData.GetCurrentMapProgress();

        UpdateMapCount();
        PiratesMapMask.SetPieceCount(currentTier.numPieces);

        // Passing numPieces minus progress makes SetMask flip it back to the progress value; e.g.
        // 6 pieces with 2 missing sends 4.
        PiratesMapMask.SetMask(currentTier.numPieces - mapProgress, _anim);

        // A map already complete when drawn without animation, outside the lobby, runs the
        // completion sequence straight away.
        if (!_anim && mapProgress == 0 && !IsLobby)
        {
            mapComplete = true;
            AnimateMaskComplete();
        }
    }

    public void AddPieces()
    {
        Int32 mergedMapCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Unmerged(stageData.stageRef));

        if (mergedMapCount == 0)
        {
            return;
        }

        piecesToMerge = mergedMapCount;
        int mapProgress = stageData.GetCurrentMapProgress();

        // Merges at most the missing count, e.g. 5 unmerged and 3 missing merges 3, leaving 2
        // unmerged.
        if (mergedMapCount >= mapProgress)
        {
            piecesToMerge = mapProgress;
        }

        piratesBackButton.interactable = false;

        InventoryController playerInventory = Singleton<BingoPop>.Instance.userController.Inventory;
        Dictionary<string, Int32> mapMergeResult = new Dictionary<string, Int32>();
        
        mapMergeResult.Add(ItemConstants.TreasureMap.Unmerged(stageData.stageRef), -piecesToMerge);
        mapMergeResult.Add(ItemConstants.TreasureMap.Merged(stageData.stageRef), piecesToMerge);

        playerInventory.Transaction(mapMergeResult, "treasureMap", stageData.stageRef);    
        AddPiecesComplete();
    }

    void AddPiecesComplete()
    {
        int mapProgress = stageData.GetCurrentMapProgress();

        if (mapProgress == 0)
        {
            mapComplete = true;
        }

        PiratesPieceAnimator.numberOfAnimations = piecesToMerge;

        PiratesPieceAnimator.StartAnimations(AnimateMaskComplete);
    }

    void AnimateMaskComplete()
    {
        // Animated redraw skips the completion branch in UpdateMap, so the sequence below runs
        // only once.
        UpdateMap(_anim: true);

        if (mapComplete)
        {
            mapComplete = false;
            PiratesMapMask.HideOutlines();
            starburst.play();
            Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Menu/MapChestSequence/pirates_pieces_to_map", "sound_effects", null);
            BPTimerController.ScheduleTimer(1.5f, BeginRedeemProcess);
        }
        else
        {
            piratesBackButton.interactable = true;
        }
    }

    private void BeginRedeemProcess()
    {
        Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Menu/MapChestSequence/pirates_map_lines+chest_bounce", "sound_effects", null);
        PiratesMap.ShowMapPath();
        Vector3 pathEndPt = PiratesMap.GetMapPathEndPoint();
        TreasureController.TriggerChestAnimations(pathEndPt);
        TreasureController.OnRedeemComplete.RemoveListener(RedeemCompleted);
        TreasureController.OnRedeemComplete.AddListener(RedeemCompleted);
    }

    private void RedeemCompleted()
    {
        starburst.gameObject.SetActive(false);
        piratesBackButton.interactable = true;
        UpdateMap();
    }

    private void UpdateMapCount()
    {
        if (!IsLobby)
        {
            int mergedMapCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Unmerged(stageData.stageRef));
            MapCountText.SetText(mergedMapCount.ToString());

            int chestCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(stageData.stageRef));
            ChestCountText.SetText("Chests Found: " + chestCount.ToString());
        }
        else
        {
            // Lobby shows collected over total, e.g. 6 pieces with 2 missing reads "Map Pieces
            // 4/6".
            string text = "Map Pieces " + (currentTier.numPieces - stageData.GetCurrentMapProgress()).ToString() + "/" + currentTier.numPieces.ToString();
            MapCountText.SetText(text);
        }
    }
}
