using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace bririlin.unity.ui
{
	/// <summary>
	/// Text laid out in a box: &lt;br&gt; and newlines break lines, tags such as &lt;co=...&gt; are
	/// dropped from what is drawn, and lines wrap at the box width.
	/// </summary>
	public class TextLayout
	{
		private static readonly Regex TAG = new Regex("<(?!br>)[^<>]*>");

		private readonly bool wrap_;
		private float width_ = float.MaxValue;
		private int lineSpace_;
		private int color_ = Graphics.GetColorOfRGB(255, 255, 255);
		private string text_ = "";
		private List<string> lines_ = new List<string>();

		public TextLayout(bool wrap = true, bool tags = true)
		{
			wrap_ = wrap;
		}

		public void SetSize(float width, float height)
		{
			width_ = width;
		}

		public void SetLineSpace(int px)
		{
			lineSpace_ = px;
		}

		public void SetColor(int color)
		{
			color_ = color;
		}

		public void SetText(string text)
		{
			text_ = text ?? "";
		}

		/// <summary>Breaks the text into lines.</summary>
		public void Flush()
		{
			lines_ = Layout(text_, wrap_ ? width_ : float.MaxValue, Graphics.DEFAULT_FONT);
		}

		/// <summary>The text shows whole at once, so a frame has nothing to advance.</summary>
		public void Frame()
		{
		}

		public void Draw(Graphics g, float x, float y)
		{
			DrawLines(g, lines_, x, y, color_, lineSpace_);
		}

		/// <summary>The text without its position and colour tags.</summary>
		public static string RemovePositionTag(string s)
		{
			return TAG.Replace(s, "");
		}

		/// <summary>Lays the text out in the box and draws it at the anchor's place in the box.</summary>
		public static void Draw(Graphics g, string text, float x, float y, float w, float h, int color, int lineSpace, int anchor)
		{
			List<string> lines = Layout(text, w, g.GetFontSize());
			float th = lines.Count * (g.GetFontSize() + lineSpace) - lineSpace;
			float ty = y;
			if ((anchor & Graphics.VCENTER) != 0) {
				ty = y + (h - th) / 2;
			} else if ((anchor & Graphics.BOTTOM) != 0) {
				ty = y + h - th;
			}
			float tx = x;
			int hAnchor = anchor & (Graphics.HCENTER | Graphics.RIGHT);
			if (hAnchor == Graphics.HCENTER) {
				tx = x + w / 2;
			} else if (hAnchor == Graphics.RIGHT) {
				tx = x + w;
			}
			DrawLines(g, lines, tx, ty, color, lineSpace, hAnchor);
		}

		/// <summary>Draws the text's lines with the block's anchor at (x, y).</summary>
		public static void Draw(Graphics g, string text, float x, float y, int color, int anchor)
		{
			List<string> lines = Layout(text, float.MaxValue, g.GetFontSize());
			float th = lines.Count * g.GetFontSize();
			if ((anchor & Graphics.VCENTER) != 0) {
				y -= th / 2;
			} else if ((anchor & Graphics.BOTTOM) != 0) {
				y -= th;
			}
			DrawLines(g, lines, x, y, color, 0, anchor & (Graphics.HCENTER | Graphics.RIGHT));
		}

		private static void DrawLines(Graphics g, List<string> lines, float x, float y, int color, int lineSpace, int anchor = 0)
		{
			int old = g.GetColor();
			g.SetColor(color);
			foreach (string line in lines) {
				g.DrawString(line, x, y, anchor);
				y += g.GetFontSize() + lineSpace;
			}
			g.SetColor(old);
		}

		private static List<string> Layout(string text, float width, int fontSize)
		{
			List<string> lines = new List<string>();
			string plain = RemovePositionTag(text).Replace("\n", "<br>");
			foreach (string para in plain.Split(new string[] { "<br>" }, System.StringSplitOptions.None)) {
				string line = "";
				float w = 0;
				foreach (char c in para) {
					float cw = Graphics.CharWidth(c, fontSize);
					if (w + cw > width && line.Length > 0) {
						lines.Add(line);
						line = "";
						w = 0;
					}
					line += c;
					w += cw;
				}
				lines.Add(line);
			}
			return lines;
		}
	}
}
