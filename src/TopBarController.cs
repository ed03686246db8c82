/*
 * Controls the game's top bar. Each State is mapped to an icon sprite path and a view prefab path,
 * and a new icon or view is cross-faded in only when its path differs from the current one. States
 * above TransitoryStates (Quit, OfflineNotification) are temporary overlays. Entering one
 * remembers the state underneath in foundationState, and DismissTransitoryState returns to it and
 * informs the game logic. An offline notification dismisses itself after three seconds through a
 * timer that OnDestroy cancels.
 */
using UnityEngine;

public class TopBarController : MonoBehaviour
{
    /// <summary>
    /// Key under which state changes are reported through kv.
    /// </summary>
    public enum KV { State }
    public enum State
    {
        Rankings = 0,
        RoundStart = 1,
        Winners = 2,
        RoundOver = 3,
        ExtraCalls = 4,
        HighStakesPayout = 5,
        HighStakesBingo = 6,
        HighStakesKeepGoing = 7,
        TransitoryStates = 8,	//Do not use only as a proxy flag
        Quit = 9,
        OfflineNotification = 10
    }

    const float IconHideDuration = 0.2f;
    const float IconShowDuration = 0.3f;
    const float ViewHideDuration = 0.3f;
    const float ViewShowDuration = 0.3f;

    /// <summary>
    /// Seconds an offline notification stays before it is dismissed automatically.
    /// </summary>
    const float NotificationDisplayDuration = 3;


    private State _state;
    public State state
    {
        get { return _state; }
        // The setter goes through kv.UpdateKV, which receives the backing field by ref, instead of
        // writing _state directly.
        set { kv.UpdateKV(this, KV.State, ref _state, value); }
    }
    /// <summary>
    /// State restored when a transitory state is dismissed; it is Rankings (0) until something sets
    /// it.
    /// </summary>
    private State foundationState;

    public GameObject iconAnchor;
    public TopBarIconView icon;

    public GameObject viewAnchor;
    public TopBarView view;

    public KVNotifier kv = new KVNotifier();

    private BPTimer offlineNotificationTimer;

    public void OnDestroy()
    {
        if (offlineNotificationTimer != null)
        {
            offlineNotificationTimer.Cancel();
        }
    }

    public void SetState(State state)
    {
        //Don't reset unless it's actually changing
        if (this.state == state) { return; }

        //Set the current foundation state
        if ((int)state > (int)State.TransitoryStates && (int)this.state < (int)State.TransitoryStates &&
            this.state != State.RoundOver)
        {
            foundationState = this.state;
        }

        //Do not display notification if you are in the round over state
        if ( state == State.OfflineNotification && this.state == State.RoundOver)
        {
            // The foundation check above has already run, but with RoundOver as the current state
            // it changed nothing.
            return;
        }

        this.state = state;
        string spritePath;
        string viewPath;
        switch (this.state)
        {
            case State.Rankings:
                spritePath = "Sprites/Icons/TopBar/iconTopBarCrown";
                viewPath = "Prefabs/GameView/TopBarView";
                break;
            case State.RoundStart:
                spritePath = "Sprites/Icons/TopBar/iconTopBarNextRoundTimer";
                viewPath = "Prefabs/GameView/TopBarRoundStartView";
                break;
            case State.Winners:
                spritePath = "Sprites/Icons/TopBar/iconTopBarCrown";
                viewPath = "Prefabs/GameView/TopBarView";
                break;
            case State.RoundOver:
                spritePath = "Sprites/Icons/TopBar/iconTopBarGameEnds";
                // The round-over view depends on the active game logic.
                viewPath = Singleton<BingoPop>.Instance.gameController.logic.RoundOverTopBarPrefab();
                break;
            case State.ExtraCalls:
                spritePath = GameController.CurrentStage().ExtraCallsTopBarIcon();
                viewPath = "Prefabs/GameView/TopBarExtraCallsView";
                break;
            case State.HighStakesPayout:
                spritePath = "Sprites/Icons/TopBar/iconTopBarCrown";
                viewPath = "Prefabs/GameView/TopBarHighStakesPayoutInfo";
                break;
            case State.HighStakesBingo:
                spritePath = "Sprites/Icons/TopBar/iconTopBarCrown";
                viewPath = "Prefabs/GameView/TopBarHighStakesBingo";
                break;
            case State.HighStakesKeepGoing:
                spritePath = "Sprites/Icons/TopBar/iconTopBarCrown";
                viewPath = "Prefabs/GameView/TopBarHighStakesKeepGoing";
                break;
			case State.Quit:
				spritePath = "Sprites/Icons/TopBar/iconTopBarQuitSure";
				viewPath = "Prefabs/GameView/TopBarQuitView";
				break;
            case State.OfflineNotification:
                spritePath = "Sprites/Icons/TopBar/iconTopBarNoConnection";
                viewPath = "Prefabs/GameView/TopBarOfflineNotificationView";

                // The callback dismisses only if the bar is still showing the notification, so a
                // state entered in the meantime is not replaced.
                if (offlineNotificationTimer != null)
                {
                    offlineNotificationTimer.Cancel();
                }
                offlineNotificationTimer = BPTimerController.ScheduleTimer(NotificationDisplayDuration, () =>
                {
                    if (this.state == State.OfflineNotification)
                    {
                        DismissTransitoryState();
                    }
                }, 0, "TopBarController: dismiss offline notification");

                break;
            default:
                spritePath = "Sprites/Icons/TopBar/iconTopBarCrown";
                viewPath = "Prefabs/GameView/TopBarView";
                break;
        }

        //Rewrite icon path
        if (icon.sprite != spritePath)
        {
            // Clones the current icon under the same anchor and keeps its name. The old icon fades
            // out over 0.2 s, and the new one fades in over 0.3 s after a 0.2 s delay, so the two
            // do not overlap.
            GameObject iconObject = Instantiate(icon.gameObject) as GameObject;
            iconObject.transform.SetParent(iconAnchor.transform, false);
            iconObject.name = icon.gameObject.name;
            TopBarIconView newIcon = iconObject.GetComponent<TopBarIconView>();
            icon.AnimateOut(IconHideDuration, 0);
            newIcon.sprite = spritePath;
            newIcon.AnimateIn(IconShowDuration, IconHideDuration);
            icon = newIcon;
        }

        //Rewrite view
        if (view == null || view.prefab != viewPath)
        {
            // Loads the view prefab from Resources by path. It is reached when no view exists yet
            // or the path differs from view.prefab.
            GameObject viewObject = (GameObject)Instantiate(Resources.Load(viewPath));
            viewObject.transform.SetParent(viewAnchor.transform, false);
            TopBarView newView = viewObject.GetComponent<TopBarView>();

            if (view != null)
            {
                view.AnimateOut(ViewHideDuration, 0);
            }
            // Configure receives the path, and view.prefab is what the next comparison reads.
            newView.Configure(viewPath);
            newView.AnimateIn(ViewShowDuration, ViewHideDuration);
            view = newView;
        }
    }

    public void DismissTransitoryState()
    {
        //Check if we are dismissing a transitory state
        if ((int)state > (int)State.TransitoryStates)
        {
            SetState(foundationState);
            if (Singleton<BingoPop>.Instance.gameController.logic != null)
            {
                // Game logic is told after the state has been restored, and only when logic
                // exists.
                Singleton<BingoPop>.Instance.gameController.logic.OnTopBarStateDismissed();
            }
        }
    }
}
