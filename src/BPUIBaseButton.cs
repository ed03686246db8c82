/*
 * Base UI button that plays a click sound, forwards clicks to every ButtonDelegate on its
 * GameObject, and shows the pointer cursor while hovered if interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BPUIBaseButton : Button
{
    [Header("Sound")]

    public bool PlaySound;
    public AudioClip soundButtonPressed = null;
    protected string cursorDir = "Sprites/Mouse/Pointer";
    protected virtual void Awake()
    {
        onClick.AddListener(ButtonClicked);
        
        // The default press sound is loaded only when sound is requested and none was assigned in
        // the inspector.
        if (PlaySound && soundButtonPressed == null)
        {
            ResourceHelper.LoadAudioClip("Audio/Menu/buttonPress1",
                delegate (bool success, AudioClip clip)
                {
                    soundButtonPressed = clip;
                }
            );
        }
    }

    /// <summary>
    /// Triggers the same listeners as a real click, including ButtonClicked.
    /// </summary>
    public virtual void ClickButton()
    {
        onClick.Invoke();
    }

    /// <summary>
    /// Delegates run in GetComponents order before the sound. The sound plays whenever a clip is
    /// set, even if PlaySound is false.
    /// </summary>
    public virtual void ButtonClicked()
    {
        ButtonDelegate[] delegates = gameObject.GetComponents<ButtonDelegate>();

        foreach (ButtonDelegate buttonDelegate in delegates)
        {
            buttonDelegate.OnClick();
        }

        if (soundButtonPressed != null)
        {
            Singleton<BingoPop>.Instance.audioManager.PlaySound(soundButtonPressed, "sound_effects");
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (this.IsInteractable())
        {
            BPCursor.SetCursor(cursorDir);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // Exit always restores the default cursor, even if the button was not interactable on
        // enter.
        BPCursor.SetCursor();
    }

    protected override void InstantClearState()
    {
        base.InstantClearState();
    }
}
