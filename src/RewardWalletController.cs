using UnityEngine;
using System;

public class RewardWalletController : BaseController
{
    public RewardWalletView RewardWallet;

    public RewardWalletView GetRewardWalletView()
    {
        if (RewardWallet == null)
        {
            RewardWallet = RewardWalletView.InstantiateRewardWindowView("Prefabs/GameView/RewardWallet/WalletView");
        }
        return RewardWallet;
    }  

    public void KeepWalletOpen(float _timeout = 10f)
    {
        GetRewardWalletView().ForceOpen(_timeout);
    }

    public void ForceCloseRewardWallet(float _delay = 0)
    {
        if (_delay == 0)
        {
            GetRewardWalletView().StopForcedOpen();
        }
        else
        {
            GetRewardWalletView().SetForcedTimeout(_delay);
        }
    }

    public void CreditToRewardWallet(string key, int amount, Vector3 particleSpawnPos, string event_name, string source_sink, Action onComplete = null)
    {
        // The wallet (made on first use) counts from the balance before the credit, which it then animates in.
        RewardWalletView wallet = GetRewardWalletView();
        BingoPop.Instance.userController.Inventory.Transaction(key, amount, event_name, source_sink);
        wallet.AddAnimation(key, amount, particleSpawnPos, event_name, source_sink, false, onComplete);
    }

    //Expect user.inventory.transaction was done already
    public void AnimateToRewardWallet(string key, int amount, Vector3 particleSpawnPos, bool alreadyApplied = false, Action onComplete = null)
    {
        GetRewardWalletView().AddAnimation(key, amount, particleSpawnPos, "no_event", "no_source", alreadyApplied, onComplete);
    }

    //Skips waiting for animations to start to finish because of dependency
    public void FastTrackAnimations()
    {
        if (RewardWallet != null)
        {
            GetRewardWalletView().FastTrack();
        }
    }
}
