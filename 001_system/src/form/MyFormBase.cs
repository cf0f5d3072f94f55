using System.Collections.Generic;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace form
{
	/// <summary>The game's forms: the framework form with the game's data and form manager at hand.</summary>
	public class MyFormBase : FormBase
	{
		private const int TITLE_H = 18;
		private const int VALUE_ORIENTATION = 0xB0000;

		public main.AppData apdat_;
		public FormManager formMan_;

		public MyFormBase(int formId) : base(formId)
		{
			apdat_ = main.AppData.GetInstance();
			formMan_ = FormManager.GetInstance();
		}

		/// <summary>Touch value 0xB0000 is the screen setting that the system save keeps: -1 turns freely (ads removed), 0-3 a fixed orientation.</summary>
		public override void SetTouchValue(int type, int value)
		{
			if (type == VALUE_ORIENTATION) {
				apdat_.sysSave_.ints[0] = value;
			} else {
				base.SetTouchValue(type, value);
			}
		}

		public override int GetTouchValue(int type, int index)
		{
			return type == VALUE_ORIENTATION ? apdat_.sysSave_.ints[0] : base.GetTouchValue(type, index);
		}

		/// <summary>The form manager's frame counter.</summary>
		public int loopCounter_
		{
			get { return formMan_.loopCounter_; }
		}

		/// <summary>Whether this form is one of the game's main screens rather than a tool.</summary>
		public virtual bool CheckMainWindow()
		{
			return true;
		}

		public static string LT(string text)
		{
			return Language.LT(text);
		}

		public static string LT(string text, long arg)
		{
			return Language.LT(text, arg.ToString());
		}

		/// <summary>The text with &lt;0&gt;, &lt;1&gt;... filled by the tab-separated args.</summary>
		public static string LT(string text, string args)
		{
			return Language.LT(text, args);
		}

		public static bool Jp()
		{
			return Language.Japanese();
		}

		/// <summary>Money as shown: 1234567 gives "1,234,567G".</summary>
		public static string YEN(long money)
		{
			return main.AppData.CommaSeparate(money) + "G";
		}

		public string Comma(int value)
		{
			return main.AppData.CommaSeparate(value);
		}

		/// <summary>The value right-aligned in width characters, padded with spaces.</summary>
		public static string Format(int value, int width)
		{
			return Format(value, width, ' ');
		}

		public static string Format(int value, int width, char pad)
		{
			return StringUtil.FormatString(value.ToString(), width, pad);
		}

		public static string Replace(string src, string from, string to)
		{
			return StringUtil.Replace(src, from, to);
		}

		/// <summary>
		/// Draws a w x h window in the middle of the view with its title bar, a header of headerH
		/// and a footer of footerH, and returns its layout: {0 top, 1 right, 2 bottom, 3 x, 4 w,
		/// 5 h, 6 list top, 7 content right, 8 footer top, 9 content left, 10 content width}.
		/// </summary>
		public int[] DrawWindow(Graphics g, int w, int h, string title, int style, int headerH, int footerH, int margin)
		{
			int x = (view_.GetGameWidth() - w) / 2;
			int y = (view_.GetGameHeight() - h) / 2;
			g.SetColor(Graphics.GetColorOfRGB(250, 245, 230));
			R.Library.Kairolib.Window.DrawRectLayer(g, x, y, w, h, style, 0);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			R.Library.Kairolib.Window.DrawHorizontalLayer(g, x, y, w, 0, style);
			g.SetColor(255, 255, 255);
			g.DrawString(title, x + w / 2, y + 3, Graphics.HCENTER);
			return new int[] { y, x + w, y + h, x, w, h, y + TITLE_H + headerH, x + w - margin, y + h - footerH, x + margin, w - margin * 2 };
		}

		/// <summary>The same with page tabs: "page/pageCount" at the title's right, whose arrows turn the page (touch ids 24 and 25).</summary>
		public int[] DrawWindow(Graphics g, int w, int h, string title, int style, int headerH, int footerH, int margin, int page, int pageCount, int x, int y)
		{
			int[] layout = DrawWindow(g, w, h, title, style, headerH, footerH, margin);
			g.SetColor(255, 255, 255);
			g.DrawString("< " + (page + 1) + "/" + pageCount + " >", layout[1] - 4 + x, layout[0] + 3 + y, Graphics.RIGHT);
			global::surface.GameView.AddTouch(g, 24, layout[1] - 60 + x, layout[0] + y, 30, TITLE_H);
			global::surface.GameView.AddTouch(g, 25, layout[1] - 30 + x, layout[0] + y, 30, TITLE_H);
			return layout;
		}

		/// <summary>A titled window with a line of text a row; returns its layout as DrawWindow.</summary>
		public int[] DrawLines(Graphics g, string title, List<string> lines)
		{
			int[] layout = DrawWindow(g, 218, 40 + lines.Count * 18, title, 8, 0, 0, 8);
			g.SetColor(30, 30, 30);
			for (int i = 0; i < lines.Count; i++) {
				g.DrawString(lines[i], layout[9], layout[6] + 4 + i * 18);
			}
			return layout;
		}

		/// <summary>A command button with its label at (x, y), highlighted when selected; returns its box {x, y, w, h}.</summary>
		public int[] DrawCommand(Graphics g, string label, int x, int y, int style, bool selected, int margin)
		{
			int w = g.StringWidth(label) + margin * 2;
			int h = g.GetFontSize() + margin * 2;
			g.SetColor(selected ? main.AppData.COLOR_SELECT_BG : Graphics.GetColorOfRGB(230, 230, 230));
			g.FillRect(x, y, w, h);
			g.SetColor(selected ? main.AppData.COLOR_SELECT_TEXT : Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(label, x + margin, y + margin);
			return new int[] { x, y, w, h };
		}

		/// <summary>The y of the header line above a window's list top.</summary>
		public int GetBoxHeaderY(int listTop)
		{
			return listTop - 16;
		}

		/// <summary>The y of the text in a window's footer.</summary>
		public int GetBoxFooterY(int footerTop)
		{
			return footerTop + 4;
		}

		/// <summary>A caption panel; returns {x, y, w, h}.</summary>
		public int[] FillCaption(Graphics g, int x, int y, int w, int h, int color)
		{
			g.SetColor(color);
			g.FillRect(x, y, w, h);
			return new int[] { x, y, w, h };
		}

		/// <summary>A caption panel in two tones: c1/c2 for its upper half, c3/c4 for its lower; returns {x, y, w, h}.</summary>
		public int[] FillCaption4(Graphics g, int x, int y, int w, int h, int c1, int c2, int c3, int c4)
		{
			FillCaption(g, x, y, w, h / 2, c1);
			FillCaption(g, x, y + h / 2, w, h - h / 2, c3);
			return new int[] { x, y, w, h };
		}
	}
}
