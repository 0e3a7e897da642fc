// Stand-in for TextMeshPro (namespace TMPro): text components, font asset and input field. They keep
// what is set on them; no text is shaped or drawn.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
		Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
		BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
		BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
		MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
		CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
		Converted = 65535
	}

	public abstract class TMP_Asset : ScriptableObject { }

	public class TMP_FontAsset : TMP_Asset { }

	public abstract class TMP_Text : MaskableGraphic
	{
		string m_text = "";

		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
		public TMP_FontAsset font { get; set; }
		public float fontSize { get; set; } = 36f;
		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
		public bool enableAutoSizing { get; set; }
		/// <summary>The colour's alpha.</summary>
		public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
		public virtual Material fontMaterial { get; set; }
		public void SetText(string sourceText) { text = sourceText; }
		public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }

		/// <summary>No glyphs are measured: an estimate of fontSize * 1.2 per line, with lines wrapped at the
		/// rectangle's width, taking an average glyph as half the font size wide.</summary>
		public float preferredHeight
		{
			get
			{
				if (m_text.Length == 0) return 0f;
				float width = rectTransform != null ? rectTransform.rect.width : 0f;
				int lines = 0;
				foreach (string line in m_text.Split('\n'))
					lines += width > 0f ? Math.Max(1, Mathf.CeilToInt(line.Length * fontSize * 0.5f / width)) : 1;
				return lines * fontSize * 1.2f;
			}
		}
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public class TMP_InputField : Selectable
	{
		string m_text = "";
		public string text { get { return m_text; } set { m_text = value ?? ""; } }
	}
}
