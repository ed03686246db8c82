/*
 * Shows or hides the lobby's scratcher button from a feature flag when it wakes; on click it
 * either sends the player back to the unfinished tutorial or logs an analytics event and opens a
 * scratch card window.
 */
using Velrilix.Framework;
using UnityEngine;





public class BDScratcherButton : ButtonDelegate {
    protected override void Awake() {
        bool v;
        // Devices whose model string contains "iPad2" use their own flag, so the feature can be
        // switched off there alone.
        if (SystemInfo.deviceModel.Contains("iPad2")) {
            v = Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("enable_scratchers_ipad2");
        } else {
            v = Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("enable_scratchers");
        }
        gameObject.SetActive(v);
    }

    public override void OnClick() {
        if (Singleton<BingoPop>.Instance.tutorialController.ShouldLockActionsOnLobbyScreen()) {
            Singleton<BingoPop>.Instance.tutorialController.ShowFinishTutorialPopup();
        } else {
            AnalyticsLogger.Create("lobby", "scratcher_open").Send();

            var window = ScratchCard.InstantiateWindowView(WindowView.WindowTheme.Default);
            window.Show();
        }
    }
}
