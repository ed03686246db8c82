/*
 * Animates currency rewards into the wallet's coin, cherry and XP counters, one queued item at a
 * time. AddAnimation queues an item and shows the window; OnEnable sets the displayed counts and
 * starts WaitThenStart, which transitions in and begins ProcessAnimations. Each item gets "+N"
 * text, a glow and particles from ParseAnimation, then WaitForAnimate updates the counter, runs
 * the callback and loops. An empty queue leads to ClosePanel, which waits while ForcedOpen is set,
 * then transitions out and hides. Displayed counts are an inventory snapshot plus an offset.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class RewardWalletView : WindowController
{
    const string walletParticlePrefab = "Prefabs/GameView/RewardWallet/WalletParticles";

    const string CherryIconSprite = "Assets/Bundles/Auto/Sprites/Global/Currency/Cherry.png";
    const string CoinIconSprite = "Assets/Bundles/Auto/Sprites/Global/Currency/Coin.png";
    const string XPIconSprite = "Assets/Bundles/Auto/Sprites/Global/Currency/XP.png";

    const float ANIMATIONDURATION = 1f;
    const float COMPLETEDELAY = .5f;
    /// <summary>
    /// Caps the particles spawned for a single item.
    /// </summary>
    const int MAXPARTICLES = 100;

    struct AnimationData
    {
        public string ItemType;
        public int Amount;
        public Vector3 Location;
        public string EventName;
        public string SourceSink;
        public Action OnComplete;
    }

    public BPText CoinTextUpdate;
    public BPText CherryTextUpdate;
    public BPText XPTextUpdate;

    public BPText CoinTextCount;
    public BPText CherryTextCount;

    public Transform CoinsTarget;
    public Transform CherryTarget;
    public Transform XPTarget;

    public Animator ProfileGlow;
    public Animator CherryGlow;
    public Animator CoinGlow;

    public TransitionView[] TransitionViews;

    public UnityEvent OnViewHide = new UnityEvent();

    /// <summary>
    /// Items are consumed strictly in the order they were added.
    /// </summary>
    Queue<AnimationData> AnimationQueue = new Queue<AnimationData>();

    /// <summary>
    /// Inventory snapshot taken once, guarded by ActiveCountsSet; each counter shows snapshot plus
    /// offset.
    /// </summary>
    int ActiveCoinCount;
    int ActiveCherryCount;
    bool ActiveCountsSet = false;
    int OffsetActiveCoinCount;
    int OffsetActiveCherryCount;

    /// <summary>
    /// Set by FastTrack; the next ProcessAnimations drains the queue without animating.
    /// </summary>
    bool skipAnimations;

    /// <summary>
    /// Holds a ForceOpen timeout given while the object is inactive, until WaitThenStart can start
    /// the coroutine.
    /// </summary>
    float startupTimeout = 0f;
    public bool ForcedOpen;

    public static RewardWalletView InstantiateRewardWindowView(string windowViewGenericPrefab = "Prefabs/GameView/RewardWallet/WalletView")
    {
        var newWindow = (RewardWalletView) WindowController.InstantiateWindowView(windowViewGenericPrefab, ViewDescriptionHelper.GetView("RewardWalletView"), -1);
        newWindow.skipAnimations = false;
        return newWindow;
    }

    #region Unity Functions

    public void AddAnimation(string itemType, int amount, Vector3 location, string event_name, string source_sink, bool alreadyApplied, Action onComplete)
    {
        AnimationData Data;
        Data.OnComplete = onComplete;
        Data.Amount = amount;
        Data.ItemType = itemType;
        Data.Location = location;
        Data.EventName = event_name;
        Data.SourceSink = source_sink;

        if (alreadyApplied)
        {
            switch (Data.ItemType)
            {
                // Already-granted amounts are subtracted so the counter first shows the pre-reward
                // value. For example, 500 coins including 100 just granted displays 400, and
                // WaitForAnimate later adds the 100 back.
                case "tokens": OffsetActiveCherryCount -= Data.Amount; break;
                case "cash": OffsetActiveCoinCount -= Data.Amount; break;
            }

            // Reads the inventory without setting the flag, so OnEnable still takes its own
            // snapshot.
            if (!ActiveCountsSet)
            {
                ActiveCoinCount = BingoPop.Instance.userController.Inventory.Coins;
                ActiveCherryCount = BingoPop.Instance.userController.Inventory.Tokens;
            }
            CoinTextCount.SetText(string.Format("{0}", ActiveCoinCount + OffsetActiveCoinCount));
            CherryTextCount.SetText(string.Format("{0}", ActiveCherryCount + OffsetActiveCherryCount));
        }

        AnimationQueue.Enqueue(Data);

        // Only an idle window is shown; if the loop is already running, it picks up the new item.
        if (amHidden)
        {
            Show();
        }
    }

    private void OnEnable()
    {
        CoinTextUpdate.SetText(string.Empty);
        CherryTextUpdate.SetText(string.Empty);
        XPTextUpdate.SetText(string.Empty);

        // The snapshot is taken only on the first enable; later enables reuse it with the current
        // offsets.
        if (!ActiveCountsSet)
        {
            ActiveCountsSet = true;
            ActiveCoinCount = BingoPop.Instance.userController.Inventory.Coins;
            ActiveCherryCount = BingoPop.Instance.userController.Inventory.Tokens;
        }

        CoinTextCount.SetText(string.Format("{0}", ActiveCoinCount + OffsetActiveCoinCount));
        CherryTextCount.SetText(string.Format("{0}", ActiveCherryCount + OffsetActiveCherryCount));

        StartCoroutine(WaitThenStart());
    }
    #endregion

    /// <summary>
    /// Starts true, is cleared by Show, and is set again by ClosePanel once OnViewHide has fired.
    /// </summary>
    bool amHidden = true;

    public override void Hide(float delay = 1.0f)
    {
        base.Hide(delay);
    }

    public override void Show()
    {
        amHidden = false;
        base.Show(0f);
    }

    public void ForceOpen(float _timeout)
    {
        ForcedOpen = true;
        // A zero timeout keeps the window forced open until StopForcedOpen is called.
        if (_timeout != 0)
        {
            if (isActiveAndEnabled)
            {
                // Started by name so SetForcedTimeout can stop it by the same string.
                StartCoroutine("TimedOutForceClose", _timeout);
            }
            else
            {
                startupTimeout = _timeout;
            }
        }
    }

    public void SetForcedTimeout(float _timeout)
    {
        StopCoroutine("TimedOutForceClose");
        StartCoroutine("TimedOutForceClose", _timeout);
    }

    public void StopForcedOpen()
    {
        ForcedOpen = false;
    }

    IEnumerator TimedOutForceClose(float _duration)
    {
        yield return new WaitForSeconds(_duration);
        StopForcedOpen();
    }

    public void FastTrack()
    {
        skipAnimations = true;
    }

    private void ProcessAnimations()
    {
        // Fast track runs every queued callback without animating or updating the counters, then
        // closes.
        if (skipAnimations)
        {
            while (AnimationQueue.Count > 0)
            {
                AnimationData Data = AnimationQueue.Dequeue();
                if (Data.OnComplete != null)
                {
                    Data.OnComplete();
                }
            }
            StartCoroutine(ClosePanel());
            skipAnimations = false;
        }
        else if (AnimationQueue.Count > 0)
        {
            ParseAnimation(AnimationQueue.Dequeue());
        }
        else
        {
            StartCoroutine(ClosePanel());
        }
    }

    private void OnOutroComplete()
    {
        Hide(0f);
    }

    private void ParseAnimation(AnimationData data)
    {
        switch (data.ItemType)
        {
            case "tokens":
                CherryTextUpdate.SetText(string.Format("+{0}", data.Amount.ToString()), false, true);
                StartParticles(data.Location, CherryTarget, data.Amount, CherryIconSprite);
                CherryGlow.SetBool("Glow", true);
                break;
            case "cash":
                CoinTextUpdate.SetText(string.Format("+{0}", data.Amount.ToString()), false, true);
                StartParticles(data.Location, CoinsTarget, data.Amount, CoinIconSprite);
                CoinGlow.SetBool("Glow", true);
                break;
            case "xp":
                XPTextUpdate.SetText(string.Format("+{0}", data.Amount.ToString()), false, true);
                StartParticles(data.Location, XPTarget, data.Amount, XPIconSprite);
                ProfileGlow.SetBool("Glow", true);
                break;
        }

        StartCoroutine(WaitForAnimate(data));
    }

    void StartParticles(Vector3 _source, Transform _target, double _amount, string _spritepath)
    {
        ResourceHelper.LoadSprite(_spritepath, delegate (bool success, Sprite sprite)
        {
            var walletParticleObj = (GameObject)Instantiate(Resources.Load(walletParticlePrefab));
            var walletParticle = walletParticleObj.GetComponent<BPParticleWell>();

            // Parented to the window first, then placed at the source's world position.
            walletParticle.transform.SetParent(transform, false);
            walletParticle.transform.position = _source;

            // Capped at MAXPARTICLES: 250 coins spawn 100 particles, 30 spawn 30.
            walletParticle.maxParticles = Mathf.Min((int)_amount, MAXPARTICLES);
            walletParticle.particleSprite = sprite;
            walletParticle.SetTarget(_target.position);
        });

    }

    IEnumerator WaitThenStart()
    {
        // Waits 0.5 s before transitioning in and another 0.5 s before the first item.
        yield return new WaitForSeconds(COMPLETEDELAY);

        foreach (TransitionView transition in TransitionViews)
        {
            transition.TransitionIn(true);
        }

        yield return new WaitForSeconds(COMPLETEDELAY);

        if (startupTimeout != 0f)
        {
            StartCoroutine("TimedOutForceClose", startupTimeout);
            startupTimeout = 0f;
        }

        ProcessAnimations();
    }

    IEnumerator WaitForAnimate(AnimationData data)
    {
        yield return new WaitForSeconds(ANIMATIONDURATION);

        CoinTextUpdate.SetText(string.Empty);
        CherryTextUpdate.SetText(string.Empty);

        switch (data.ItemType)
        {
            case "tokens":
                // Cherries add to the offset and coins to the snapshot; either way the displayed
                // sum rises by the amount. XP has no counter, so only its glow is turned off.
                OffsetActiveCherryCount += data.Amount;
                CherryTextCount.SetText(string.Format("{0}", ActiveCherryCount + OffsetActiveCherryCount), false, true);
                CherryGlow.SetBool("Glow", false);
                break;
            case "cash":
                ActiveCoinCount += data.Amount;
                CoinTextCount.SetText(string.Format("{0}", ActiveCoinCount + OffsetActiveCoinCount), false, true);
                CoinGlow.SetBool("Glow", false);
                break;
            case "xp":
                ProfileGlow.SetBool("Glow", false);
                break;
        }

        if (data.OnComplete != null)
        {
            data.OnComplete();
        }

        // Continues with the next queued item, or starts closing if none remain.
        ProcessAnimations();
    }

    IEnumerator ClosePanel()
    {
        // While forced open, polls every frame; a newly queued item resumes processing and ends
        // this coroutine.
        while (ForcedOpen)
        {
            if (AnimationQueue.Count > 0)
            {
                ProcessAnimations();
                yield break;
            }
            yield return null;
        }

        OnViewHide.Invoke();

        amHidden = true;

        yield return new WaitForSeconds(COMPLETEDELAY);


        for (int i = 0; i < TransitionViews.Length; ++i)
        {
            // Only the first transition gets OnOutroComplete, which hides the window with no
            // delay.
            if (i == 0)
            {
                TransitionViews[i].TransitionOut(OnOutroComplete);
            }
            else
            {
                TransitionViews[i].TransitionOut();
            }
        }
    }
}
