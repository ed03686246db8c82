// Stand-in for the Unity engine: a UI text. Its preferred size is worked out from the characters
// (half the font size wide each, one line spacing high each line), as no font is drawn.
using System;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_RichText = true;
		[SerializeField] bool m_BestFit;
		[SerializeField] int m_MaxSize = 40;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				if (m_Text == v)
					return;
				m_Text = v;
				SetVerticesDirty();
			}
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; SetAllDirty(); }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set { m_FontSize = value; SetVerticesDirty(); }
		}

		public FontStyle fontStyle
		{
			get { return m_FontStyle; }
			set { m_FontStyle = value; SetVerticesDirty(); }
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; SetVerticesDirty(); }
		}

		public float lineSpacing
		{
			get { return m_LineSpacing; }
			set { m_LineSpacing = value; SetVerticesDirty(); }
		}

		public bool supportRichText
		{
			get { return m_RichText; }
			set { m_RichText = value; SetVerticesDirty(); }
		}

		public bool resizeTextForBestFit
		{
			get { return m_BestFit; }
			set { m_BestFit = value; SetVerticesDirty(); }
		}

		public int resizeTextMaxSize
		{
			get { return m_MaxSize; }
			set { m_MaxSize = value; SetVerticesDirty(); }
		}

		public HorizontalWrapMode horizontalOverflow
		{
			get { return m_HorizontalOverflow; }
			set { m_HorizontalOverflow = value; SetVerticesDirty(); }
		}

		public VerticalWrapMode verticalOverflow
		{
			get { return m_VerticalOverflow; }
			set { m_VerticalOverflow = value; SetVerticesDirty(); }
		}

		public override Texture mainTexture
		{
			// This stub always returns null; Unity returns the font material's texture, else the
			// material's, else Graphic's.
			get { return null; }
		}

		// The widest line, rich-text tags left out.
		public virtual float preferredWidth
		{
			get
			{
				// For example, "Hello\nWorld!" at size 14 gives a longest line of 6 characters, so
				// 42 wide and 2 × 14 × 1 = 28 high; Unity measures the font's glyphs.
				int longest = 0;
				foreach (string line in Lines())
					longest = Math.Max(longest, line.Length);
				return longest * fontSize * 0.5f;
			}
		}

		public virtual float preferredHeight
		{
			get { return Lines().Length * fontSize * lineSpacing; }
		}

		string[] Lines()
		{
			string s = m_Text;
			if (supportRichText)
				s = System.Text.RegularExpressions.Regex.Replace(s, "<[^>]*>", "");
			return s.Split('\n');
		}

		// Text makes no quad: its characters would be the mesh.
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
		}
	}
}
