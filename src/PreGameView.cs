/*
 * Pre-game layer that, while the game is waiting or starting, shows an overlay, a spinner,
 * rotating tips and finally a numeric countdown. Game time is negative before the start, so
 * -gameTime is the number of seconds remaining. Entering Waiting or Starting from Unknown shows
 * the first tip, and ShowNextTip keeps rescheduling itself on a timer until too little time is
 * left. Once fewer than five seconds remain in Starting, the tip is removed and the countdown
 * appears. Scene transition-out and destruction cancel the pending timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreGameView : MonoBehaviour {
    private const float PreGameCountdown = 5f;
    private const float OverlayAnimationDuration = 0.6f;
    private const float TipAnimationDuration = 0.3f;
    private const float TipInterval = 5f;
    private const string TipPrefab = "Prefabs/GameView/TipView";

    public GameObject overlay;
    public GameObject spinner;
    public BPText countdown;
    public GameObject powerupMeter { get; set; }
    public GameObject tutorialOffset;

    private bool overlayActive = false;
    private GameSceneController controller;
    private TipView tipView;
    private BPTimer timer;
    private List<TipData> availableTips = new List<TipData>();

    void Start() {
        countdown.gameObject.SetActive(false);
        // The scene controller is looked up two levels up the hierarchy; the observer registration
        // below depends on it being found there.
        controller = transform.parent.parent.gameObject.GetComponent<GameSceneController>();
        controller.kv.AddEventObserver(StackableViewController.Event.TransitionOut, OnSceneTransitionOut);
    }

    void OnEnable() {
        // The tip pool is emptied on each enable, so the next tip refills it from the current
        // stage's mode.
        availableTips = new List<TipData>();
        GameController.KV().AddValueObserver(GameData.KV.State, GameStateChanged, true);
        GameController.KV().AddValueObserver(GameData.KV.GameTime, GameTimeChanged, true);
    }

    void OnDisable() {
        if (Singleton<BingoPop>.Instance != null && Singleton<BingoPop>.Instance.gameController.data != null && GameController.KV() != null) {
            GameController.KV().RemoveValueObserver(GameData.KV.State, GameStateChanged);
            GameController.KV().RemoveValueObserver(GameData.KV.GameTime, GameTimeChanged);
        }
    }

    void OnDestroy() {
        if (timer != null) {
            timer.Cancel();
        }
        if (controller != null) { 
            controller.kv.RemoveEventObserver(StackableViewController.Event.TransitionOut, OnSceneTransitionOut);
        }
    }

    public void SetOverlayActive(bool active) {
        // The guard keeps repeated state changes from registering or unregistering the same
        // overlay twice.
        if (overlayActive != active) {
            overlayActive = active;
            if (overlayActive) {
                Singleton<BingoPop>.Instance.overlayManager.RegisterOverlay(overlay, OverlayAnimationDuration);
            } else {
                Singleton<BingoPop>.Instance.overlayManager.UnregisterOverlay(overlay, OverlayAnimationDuration, "PreGameView");
            }
        }
    }

    void ShowNextTip() {
        // Until the tutorial tips step is complete, each tip stays up one second longer.
        float tipInterval = TipInterval;
        if(!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawTutorialTips))
        {
            tipInterval = TipInterval + 1;
        }


        if (tipView != null) {
            tipView.AnimateOut(TipAnimationDuration);
            tipView = null;
        }

        // No new tip is shown when 6.3 seconds or fewer remain before the start; for example,
        // gameTime -6 stops here. The current tip has already been animated out above.
        if(-Singleton<BingoPop>.Instance.gameController.data.gameTime <= TipInterval + 1.3f)
            return;

        // Tips are drawn without repeats, and the pool is refilled from the current mode's
        // categories once it runs empty.
        if (availableTips.Count == 0) {
            availableTips = TipData.TipsInCategories(GameController.CurrentStage().Mode().TipCategories());
        }

		tipView = ((GameObject)GameObject.Instantiate(Resources.Load(TipPrefab))).GetComponent<TipView>();
        tipView.transform.SetParent(this.transform, false);
        int index = UnityEngine.Random.Range(0, availableTips.Count);
        // Until the tutorial tips step is complete, the first tip in the pool is always chosen
        // instead of a random one.
        if(!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawTutorialTips))
        {
            index= 0;
        }
        tipView.Configure(availableTips[index]);
        availableTips.RemoveAt(index);

        // For the tip whose image path contains tip2, the tip is re-pivoted and laid out under the
        // power-up meter anchor's parent. It is then moved back under this view while keeping its
        // world position, so it stays at the meter's location.
        if(!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawTutorialTips) && tipView.GetComponent<BPDynamicImage>().resourcePath.Contains("tip2"))
        {
            tipView.GetRectTransform().pivot = new Vector2(0.06707188f, 0.7303264f);
            tipView.transform.SetParent(Singleton<BingoPop>.Instance.gameController.gameSceneController.powerUpMeterAnchor.transform.parent, false);
            tipView.transform.SetParent(this.transform, true);
        }

        tipView.AnimateIn(TipAnimationDuration);

        // If more than two intervals plus the countdown still fit, the next tip comes after one
        // interval; otherwise the timer fires just as the countdown begins. Example: with interval
        // 5 and 20 seconds left, 20 > 15.3, so the next tip is due in 5 seconds; with 12 seconds
        // left, it is due in 6.7.
        if (-Singleton<BingoPop>.Instance.gameController.data.gameTime > tipInterval * 2f + PreGameCountdown + TipAnimationDuration)
        {
            timer = BPTimerController.ScheduleTimer(tipInterval, ShowNextTip, 0.0f, "PreGameView: next tip");
        }
        else
        {
            timer = BPTimerController.ScheduleTimer(-Singleton<BingoPop>.Instance.gameController.data.gameTime - PreGameCountdown - TipAnimationDuration, ShowNextTip, 0.0f, "PreGameView: next tip");
        }

    }

    void GameStateChanged(object sender, object key, GameData.State state, GameData.State oldState) {
        switch(state) {
            case GameData.State.Waiting:
            case GameData.State.Starting:
            case GameData.State.Slots:
            case GameData.State.Summary:
                SetOverlayActive(true);
                break;
            default:
                SetOverlayActive(false);
                break;
        }

        if (state == GameData.State.Waiting || state == GameData.State.Starting) {
            spinner.SetActive(true);
        } else {
            spinner.SetActive(false);
        }

        // Only a change out of Unknown starts the tip cycle, so moving from Waiting to Starting
        // does not start a second chain of timers.
        if (state == GameData.State.Waiting || state == GameData.State.Starting) {
            if (oldState == GameData.State.Unknown) {
                ShowNextTip();
            }
        }
    }

    void GameTimeChanged(object sender, object key, float time, float lastTime) {
        // Example: time -3.4 shows 4, and Max keeps the display at 0 once time turns positive.
        // Reaching the countdown also marks the tutorial tips step as seen.
        if (time > -PreGameCountdown && Singleton<BingoPop>.Instance.gameController.data.state == GameData.State.Starting) {
            if (tipView != null) {
                tipView.AnimateOut(TipAnimationDuration);
                tipView = null;
            }

            countdown.gameObject.SetActive(true);
            countdown.SetText(Mathf.Max(Mathf.CeilToInt(-time), 0).ToString(), false, false);
            Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.SawTutorialTips, true);

        } else {
            countdown.gameObject.SetActive(false);
        }
    }

    void OnSceneTransitionOut(object sender, object key) {
        countdown.gameObject.SetActive(false);
        if (tipView != null) {
            tipView.AnimateOut(TipAnimationDuration);
        }
        if (timer != null) {
            timer.Cancel();
        }
    }
}
