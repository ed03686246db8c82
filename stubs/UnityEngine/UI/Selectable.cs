// Stand-in for the Unity engine: the base of the UI controls; it keeps whether it takes input and
// shows its state (normal, highlighted, pressed, disabled) by swapping its target image's sprite.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition
		{
			None,
			ColorTint,
			SpriteSwap,
			Animation
		}

		protected enum SelectionState
		{
			Normal,
			Highlighted,
			Pressed,
			Disabled
		}

		[SerializeField] bool m_Interactable = true;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] Graphic m_TargetGraphic;

		bool pointerInside;
		bool pointerDown;

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				DoStateTransition(currentSelectionState, false);
			}
		}

		public Transition transition
		{
			get { return m_Transition; }
			set { m_Transition = value; }
		}

		public SpriteState spriteState
		{
			get { return m_SpriteState; }
			set { m_SpriteState = value; DoStateTransition(currentSelectionState, true); }
		}

		// The graphic showing the state: the one set, else an image on the same object.
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic != null ? m_TargetGraphic : GetComponent<Graphic>(); }
			set { m_TargetGraphic = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { m_TargetGraphic = value; }
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable())
					return SelectionState.Disabled;
				if (pointerDown)
					return SelectionState.Pressed;
				if (pointerInside)
					return SelectionState.Highlighted;
				return SelectionState.Normal;
			}
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			// This stub acts only for SpriteSwap, so ColorTint and Animation change nothing; Unity
			// tints the target graphic or fires animator triggers for them.
			if (m_Transition != Transition.SpriteSwap || image == null)
				return;
			Sprite wanted = null;
			if (state == SelectionState.Disabled)
				wanted = m_SpriteState.disabledSprite;
			else if (state == SelectionState.Pressed)
				wanted = m_SpriteState.pressedSprite;
			else if (state == SelectionState.Highlighted)
				wanted = m_SpriteState.highlightedSprite;
			image.overrideSprite = wanted;
		}

		protected virtual void InstantClearState()
		{
			pointerInside = false;
			pointerDown = false;
			DoStateTransition(SelectionState.Normal, true);
		}

		public virtual void Select()
		{
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			InstantClearState();
			base.OnDisable();
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			// Any pointer button presses the control in this stub; Unity ignores every button but
			// the left one.
			pointerDown = true;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			pointerDown = false;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			pointerInside = true;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			pointerInside = false;
			DoStateTransition(currentSelectionState, false);
		}
	}
}
