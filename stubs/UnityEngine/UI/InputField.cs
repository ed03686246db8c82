// Stand-in for the Unity engine: a UI text entry field; setting its text shows it in its text component and runs onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] protected string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		/// <summary>
		/// This stub takes no typing, so it never invokes onEndEdit; Unity invokes it when editing
		/// ends.
		/// </summary>
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		public Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; }
		}

		// 0: no limit.
		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				text = m_Text;
			}
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit)
					v = v.Substring(0, m_CharacterLimit);
				if (m_Text == v)
					return;
				m_Text = v;
				if (m_TextComponent != null)
					m_TextComponent.text = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}
}
