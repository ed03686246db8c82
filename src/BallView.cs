/*
 * Shows one called ball on the runway. InstantiateView loads the style's prefab, and Configure
 * sets the sprite, title and label and records the ball's call index. Once started, the view
 * listens for game time changes and places and scales itself on each one, based on how many balls
 * have been called after it, sliding one slot over the runway's move duration. It destroys itself
 * once more than MaxSteps newer balls exist, or, when the game is invalidated, after sliding down
 * the runway.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallView : MonoBehaviour
{
    public GameObject background;
    public GameObject title;
    public GameObject label;

    public Sprite BallBlue;
    public Sprite BallGreen;
    public Sprite BallPurple;
    public Sprite BallRed;
    public Sprite BallYellow;
    
    /// <summary>
    /// Position of this ball in call order. It is compared with the game's current ball to get the
    /// ball's distance from the newest one.
    /// </summary>
    protected int trackIndex;
    /// <summary>
    /// Set in Start and cleared on the first RemoveObservers call. Removal can be reached from the
    /// destroy path, the invalidate path and OnDestroy, and this flag makes it run only once.
    /// </summary>
    private bool observing = false;

    const int MaxSteps = 6;
    const float ClearAnimationDuration = 0.5f;

    public static BallView InstantiateView(BallStyle ballStyle, BallData data)
    {
        GameObject ballObj = (GameObject)Instantiate(Resources.Load(ballStyle.prefab));
        BallView view = ballObj.GetComponent<BallView>();
        view.Configure(ballStyle, data);

        return view;
    }

    public void Configure(BallStyle style, BallData data)
    {
        // Any colour not listed falls back to the blue sprite.
        switch( style.color )
        {
            case BallStyle.BallColor.Blue:
                background.GetComponent<Image>().sprite = BallBlue;
                break;
            case BallStyle.BallColor.Green:
                background.GetComponent<Image>().sprite = BallGreen;
                break;
            case BallStyle.BallColor.Purple:
                background.GetComponent<Image>().sprite = BallPurple;
                break;
            case BallStyle.BallColor.Red:
                background.GetComponent<Image>().sprite = BallRed;
                break;
            case BallStyle.BallColor.Yellow:
                background.GetComponent<Image>().sprite = BallYellow;
                break;
            default:
                background.GetComponent<Image>().sprite = BallBlue;
                break;
        }

        // The title is only filled in when the style has one. Otherwise an existing title object
        // is hidden.
        if (style.hasTitle) {
            style.fontSpecifierTitle.ApplyToObjectUgui(title);
            title.GetComponent<BPText>().SetText (data.title);
            title.transform.Translate(style.titleOffset);
        } else if (title != null)
            title.SetActive (false);

        style.fontSpecifierLabel.ApplyToObjectUgui(label);
        label.GetComponent<BPText>().SetText(data.label);
        label.transform.Translate(style.labelOffset);

        trackIndex = data.index;
    }

    private void Start()
    {
        GameController.KV().AddValueObserver<float>(
            GameData.KV.GameTime,
            new KVObserver<float>(GameTimeChanged),
            true);
        
        GameController.KV().AddEventObserver(
            GameData.Event.InvalidateGame,
            new EventObserver(InvalidateGameEvent));
        observing = true;
    }

    private void OnDestroy()
    {
        RemoveObservers();
    }

    private void RemoveObservers()
    {
        if (
            (Singleton<BingoPop>.Instance != null) &&
            observing
        )
        {
            observing = false;
            GameController.KV().RemoveValueObserver<float>(
                GameData.KV.GameTime,
                new KVObserver<float>(GameTimeChanged));
            GameController.KV().RemoveEventObserver(
                GameData.Event.InvalidateGame,
                new EventObserver(InvalidateGameEvent));
        }
    }

    public void GameTimeChanged(object sender, object key, float time, float lastTime)
    {
        GameData data = (GameData)sender;
        StageData stage = GameController.CurrentStage();

        float time_since_last_call = data.ElapsedSecondsSinceLastCall();

        // Gives 0 for the newest ball, 1 for the one called before it, and so on.
        int num_steps_from_latest = data.currentBall - trackIndex;

        // Destroy the ball if we've moved outside of the runway view.  
        if (num_steps_from_latest > MaxSteps)
        {
            RemoveObservers();
            NotifyAndDestroy.Object(gameObject);
        } else {
            float move_time = stage.style.callRunway.MoveDuration();
            float size_change_latency = move_time;

            float latest_ball_shrink_factor = 1.0f;
            // The ball one step back shrinks from 1 toward BallShrink over the move time. For
            // example, with shrink 0.8, move 0.5 s and 0.25 s elapsed: 0.8 + (0.25 / 0.5) * 0.2 =
            // 0.9. Older balls stay at the full shrink, and the newest ball stays at 1.
            if (num_steps_from_latest == 1) {
                latest_ball_shrink_factor = stage.style.callRunway.BallShrink();
                if (time_since_last_call < size_change_latency) {
                    latest_ball_shrink_factor = latest_ball_shrink_factor + ((size_change_latency - time_since_last_call) / size_change_latency * (1 - latest_ball_shrink_factor));
                }
            } else if (num_steps_from_latest > 1) {
                latest_ball_shrink_factor = stage.style.callRunway.BallShrink();
            }

            float buffer_spacing = stage.style.callRunway.MoveSize() * latest_ball_shrink_factor;

            // The slot offset is half the sum of a full slot and a shrunk slot, plus one shrunk
            // spacing for each further step. For the newest ball (factor 1) this is (M + M) / 2 =
            // M, and for the ball one step back it is M * shrink + (M + M * shrink) / 2, where M
            // is the move size.
            float newPosition = (num_steps_from_latest-1) * buffer_spacing + (stage.style.callRunway.MoveSize() + buffer_spacing) / 2;

            if (time_since_last_call < move_time) {
                // During the move the ball sits up to one spacing closer to the anchor. For the
                // newest ball at t = 0 this gives M - M = 0, so it slides from the anchor to its
                // slot as t reaches move_time.
                newPosition = newPosition - ((move_time - time_since_last_call)/move_time * buffer_spacing);
            }
            
            // Negated so that older balls sit further down. The x position is left unchanged.
            transform.localPosition = new Vector3(transform.localPosition.x, -newPosition, 0);
            transform.localScale = new Vector3(latest_ball_shrink_factor, latest_ball_shrink_factor, 1);
        }
    }

    public void InvalidateGameEvent(object sender, object key) {
        // Observers are removed first so that game time updates cannot reposition the ball while
        // it slides 0.5 s to MaxSteps slots below the anchor before being destroyed.
        RemoveObservers();
        transform.localPositionTo(ClearAnimationDuration, new Vector3(0, -(GameController.CurrentStage().style.callRunway.MoveSize() * MaxSteps), 0), true).setOnCompleteHandler(_ => {
                NotifyAndDestroy.Object(gameObject);
            });
    }
}
