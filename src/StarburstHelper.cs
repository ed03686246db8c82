/*
 * Hides the burst until play() flags a request and shows it; the animation start handler hides it
 * again when no request was flagged, and the completion handler clears the flag.
 */
using System.Linq.Expressions;
using UnityEngine;

public class StarburstHelper : MonoBehaviour
{
    public bool destroyOnComplete;
    public BPDynamicImage icon;

    public bool pauseOnPlay = true;

    private Animator anim;

    private bool shouldPlay;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void play()
    {
        // Unity's overloaded bool check skips the work once this component has been destroyed.
        if (this)
        {
            shouldPlay = true;
            gameObject.SetActive(true);
        }
    }

    public void setCenterSprite(string spritePath)
    {
        icon.SetBaseSprite(spritePath, true, false);
        icon.gameObject.SetActive(true);
    }

    public void handleOnStart()
    {
        if (pauseOnPlay && !shouldPlay)
        {
            gameObject.SetActive(false);
        }
    }

    public void handleOnComplete()
    {
        if (destroyOnComplete)
        {
            gameObject.SetActive(false);
        }

        // Clearing the flag lets a later start without play() hide the object again when
        // pauseOnPlay is set.
        shouldPlay = false;
    }
}
