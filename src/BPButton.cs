/*
 * Extends a Unity Button with colour theming, a two-value enabled/disabled state, optional
 * click-on-press handling, click sounds and dispatch to ButtonDelegate components. The state
 * setter publishes each change through kv. When disabled, it fades child graphics to half alpha;
 * when enabled, it restores their saved colours and repaints the gradient through
 * SetBackgroundColor. When ClickOnMouseDown is set, OnClick is detached from the Button's onClick.
 * Instead it fires from a short timer started in OnPointerDown, provided the pointer has not moved
 * far.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Button))]
public class BPButton : MonoBehaviour,
	IPointerEnterHandler,
	IPointerExitHandler,
	IPointerDownHandler
{
	public GradientImage gradientImage;       // newly-added -- can be null
	public Image tabColor;
	public Image bgColor;                     // newly-added -- can be null
	public Outline outline;

	private BPButtonColor.BPButtonColors oldBackgroundColor;

	public BPButtonColor.BPButtonColors backgroundColor;

	public BPDynamicImage buttonBackground;
	public BPDynamicImage buttonIcon;
	public BPText buttonTextObject;

	public Sprite disabledSprite;

	public KVNotifier kv = new KVNotifier();
	public enum KV
	{
		ButtonState
	}

	private string cursorDir = "Sprites/Mouse/pointer";

	[SerializeField]
	private string disabledSpritePath;

	private Dictionary<Graphic, Color> graphicAlphas;

	/// <summary>
	/// Enabled and Up alias Normal, and Down aliases Disabled, so the enum has only two distinct
	/// values.
	/// </summary>
	public enum State
	{
		Normal,
		Disabled,
		Enabled = Normal,
		Up = Normal,
		Down = Disabled
	}

	private State _state;

    public Button button {get; private set;}
	public State state
	{
		get
		{
			return _state;
		}
		set
		{
			if (_state != value)
			{
				// The branches below read _state after this call, so they depend on UpdateKV
				// having stored value through the ref.
				kv.UpdateKV<State>(this, KV.ButtonState, ref _state, value);

				if (_state == State.Normal)
				{
					GetComponent<Button>().interactable = true;
					// graphicAlphas is filled only by the Disabled branch. _state starts at Normal
					// and changes only through this setter, so reaching this branch means a
					// Disabled transition has already filled it.
					foreach (Graphic graphic in graphicAlphas.Keys)
					{
						graphic.color = graphicAlphas[graphic];
					}

					if (gradientImage != null)      // if gradient images being used
					{
						SetBackgroundColor(backgroundColor);
					}
				}
				else if (_state == State.Disabled)
				{
					if (graphicAlphas == null)
					{
						// Colours are captured once, on the first disable, skipping the background
						// image so it keeps full opacity. Graphics added later are not faded, and
						// colour changes made after that capture are undone on re-enable.
						graphicAlphas = new Dictionary<Graphic, Color>();

						Graphic[] graphics = GetComponentsInChildren<Graphic>();
						for (int i = 0; i < graphics.Length; ++i)
						{
							if (buttonBackground != null && graphics[i] == buttonBackground.image)
							{
								continue;
							}
							graphicAlphas.Add(graphics[i], graphics[i].color);
						}
					}

					foreach (Graphic graphic in graphicAlphas.Keys)
					{
						Color sa = graphicAlphas[graphic];
						// Keeps each graphic's RGB and sets only its alpha to 0.5.
						sa.a = 0.5f;
						graphic.color = sa;
					}

					if (gradientImage != null)      // if gradient images being used
					{
						BPButtonColor.BPButtonColors enabledColor = backgroundColor;
						SetBackgroundColor(BPButtonColor.BPButtonColors.Grey);
						// backgroundColor is put back so re-enabling repaints the original colour.
						// oldBackgroundColor stays Grey, so that repaint is not skipped by the
						// early return.
						backgroundColor = enabledColor;
					}
					GetComponent<Button>().interactable = false;
				}
			}
		}
	}

    public bool useDefaultButtonSound = true;
	public string randomSoundAtPath;
	public AudioClip soundButtonPressed;

	protected virtual void Awake()
	{
        if (button == null)
        {
            button = gameObject.GetOrAddComponent<Button>();
        }
        SetClickOnMouseDown(ClickOnMouseDown);
		if (!string.IsNullOrEmpty(disabledSpritePath))
		{
			VelrilixDebug.LogWarning("Missing sprite asset for " + disabledSpritePath);
			ResourceHelper.LoadSprite(disabledSpritePath, (success, dSprite) =>
			{
				if (success)
				{
					// A new SpriteState replaces the button's whole sprite state, leaving only the
					// disabled sprite set.
					SpriteState dSpriteState = new SpriteState();
					dSpriteState.disabledSprite = dSprite;

					button.spriteState = dSpriteState;
				}
			});
		}

        if (useDefaultButtonSound)
        {
            ResourceHelper.LoadAudioClip("Audio/Menu/buttonPress1", (success, clip) =>
            {
                // The clip is stored whether or not the load succeeded.
                soundButtonPressed = clip;
            });
        }
	}

	public void SetBackgroundColor(BPButtonColor.BPButtonColors newBackgroundColor)
	{
		// newly-added to check if button is already changed to that color, then not necessary to update it,
		// just return it
		if (oldBackgroundColor == newBackgroundColor)
		{
			return;
		}

		backgroundColor = oldBackgroundColor = newBackgroundColor;
		if (backgroundColor != BPButtonColor.BPButtonColors.Default)
		{
			Color[] buttonColors = BPButtonColor.GetColorByName(backgroundColor);

			if (gradientImage != null)
			{
				// Index 1 colours the bottom corners and tab, index 0 the top corners and bgColor,
				// and index 2 the outline. Zeroing the top corners' alpha makes the gradient fade
				// out toward the top.
				gradientImage.BottomLeft = gradientImage.BottomRight = buttonColors[1];
				gradientImage.TopLeft = gradientImage.TopRight = buttonColors[0];
				gradientImage.TopLeft.a = 0;
				gradientImage.TopRight.a = 0;
				gradientImage.UpdateGradient();
			}

			if (bgColor != null)
			{
				bgColor.color = buttonColors[0];
			}
			if (tabColor != null)
			{
				tabColor.color = buttonColors[1];
			}
			if (outline != null)
			{
				outline.effectColor = buttonColors[2];
			}
		}
	}

	// JUST ADDED FOR ITB2:
	public bool ClickOnMouseDown;
	private BPTimer mouseClickTimer;
	private float buttonDelayTime = 0.08f;
	private Vector3 buttonDownPosition = Vector3.zero;

	public void SetClickOnMouseDown(bool clickOnMouseDown)
	{
        ClickOnMouseDown = clickOnMouseDown;
		if (!ClickOnMouseDown)
		{
			// Removing first keeps OnClick registered at most once, however often this is called.
			button.onClick.RemoveListener(OnClick);
			button.onClick.AddListener(OnClick);
		}
		else
		{
			button.onClick.RemoveListener(OnClick);
		}
	}

	public virtual void OnPointerDown(PointerEventData eventData)
	{
		if (ClickOnMouseDown)
		{
			buttonDownPosition = Input.mousePosition;
			// DelayMouseClick fires after buttonDelayTime (0.08 s) unless OnPointerUp cancels the
			// timer and runs it at once.
			mouseClickTimer = BPTimerController.PrepareTimer(
				buttonDelayTime,
				DelayMouseClick,
				0,
				"mouseClickTimer");
			if (mouseClickTimer != null)
			{
				mouseClickTimer.StartTimer();
			}
		}
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if (button.IsInteractable())
		{
			BPCursor.SetCursor(cursorDir);
		}
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		BPCursor.SetCursor(null);
	}

	public virtual void OnPointerUp(PointerEventData eventData)
	{
		BPCursor.SetCursor(null);

		if (ClickOnMouseDown)
		{
			if (mouseClickTimer != null)
			{
				mouseClickTimer.Cancel();
				DelayMouseClick();
			}
		}
	}

	public void DelayMouseClick()
	{
		float distCheck = Vector3.Distance(buttonDownPosition, Input.mousePosition);
		float screenFraction = 0.02864583f; // share of the screen height the pointer may move
		// The threshold scales with screen height. At 1080 pixels it is about 30.9 pixels, so a
		// press that drifts further counts as a drag and does not click.
		float scaledPixels = Screen.height * screenFraction;

		if (distCheck < scaledPixels)
		{
			OnClick();
		}
	}

	public virtual void OnClick()
	{	
		// A random-sound path takes precedence over soundButtonPressed; if the path matches no
		// assets, no sound plays.
		if (!randomSoundAtPath.IsNullOrEmpty())
		{
			List<string> assetNames = ResourceHelper.GetAssetPathsMatching(randomSoundAtPath);
			if (assetNames.Count > 0)
			{
				BingoPop.Instance.audioManager.PlayRandomSound(assetNames);
			}
		}
		else if (soundButtonPressed != null)
		{
			BingoPop.Instance.audioManager.PlaySound(soundButtonPressed);
		}

        // Every ButtonDelegate on this GameObject receives the click, after the sound starts.
        foreach (ButtonDelegate handlers in this.gameObject.GetComponents<ButtonDelegate>()) {
            handlers.OnClick();
        }

	}

	// OTHER BUTTON FUNCS:
	public void SetText(string text, bool localized = true)
	{
		if (buttonTextObject != null)
		{
			buttonTextObject.SetText(text, localized);
		}
	}

	public void SetIcon(string iconPath, bool autoResize = true)
	{
		if (buttonIcon != null)
		{
			if (!iconPath.IsNullOrEmpty())
			{
				buttonIcon.SetBaseSprite(iconPath, autoResize:autoResize);
			}
		}
	}

	public void SetBackground(string imagePath, bool isSliced = true)
	{
		buttonBackground = gameObject.GetComponent<BPDynamicImage>();
		// Reuses the BPDynamicImage already on this object or adds one, replacing whatever
		// buttonBackground referenced. When isSliced is false, the image type is left as it was.
		if(!(bool)buttonBackground)
		{
			buttonBackground = gameObject.AddComponent<BPDynamicImage>();
		}

		if(isSliced)
			buttonBackground.image.type = Image.Type.Sliced;
		
		buttonBackground.SetBaseSprite(imagePath, autoResize:false);
	}

}
