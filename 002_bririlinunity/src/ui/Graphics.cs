using System.Collections.Generic;
using bririlin.unity.surface;

namespace bririlin.unity.ui
{
	/// <summary>
	/// The drawing context handed to each form's Draw. It works in game units from an origin and
	/// draws through the engine's GUI in screen pixels.
	/// </summary>
	public class Graphics
	{
		public const int LEFT = 1;
		public const int HCENTER = 2;
		public const int RIGHT = 4;
		public const int TOP = 16;
		public const int VCENTER = 32;
		public const int BOTTOM = 64;

		private const int DEFAULT_FONT = 12;

		private readonly SurfaceBase view_;
		private int color_;
		private int originX_;
		private int originY_;
		private readonly Stack<int> fonts_ = new Stack<int>();

		public struct ColorElements
		{
			public int R, G, B;
		}

		public Graphics(SurfaceBase view)
		{
			view_ = view;
			color_ = GetColorOfRGB(255, 255, 255);
		}

		public static int GetColorOfRGB(int r, int g, int b)
		{
			return (0xff << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
		}

		public static ColorElements GetColorElements(int color)
		{
			return new ColorElements { R = (color >> 16) & 0xff, G = (color >> 8) & 0xff, B = color & 0xff };
		}

		public int GetOriginX() { return originX_; }
		public int GetOriginY() { return originY_; }

		public void SetOrigin(int x, int y)
		{
			originX_ = x;
			originY_ = y;
		}

		/// <summary>The render target in screen pixels: x, y, width, height.</summary>
		public float[] GetRenderRect()
		{
			return new float[] { view_.GetX(), view_.GetY(), view_.GetWidth(), view_.GetHeight() };
		}

		public void SetColor(int color)
		{
			color_ = color;
		}

		public void SetColor(int r, int g, int b)
		{
			color_ = GetColorOfRGB(r, g, b);
		}

		public void SetColor(int r, int g, int b, int a)
		{
			color_ = GetColorOfRGB(r, g, b) & 0xffffff | ((a & 0xff) << 24);
		}

		public int GetColor()
		{
			return color_;
		}

		public void PushFont(int size)
		{
			fonts_.Push(size);
		}

		public void PopFont()
		{
			if (fonts_.Count > 0) {
				fonts_.Pop();
			}
		}

		public int GetFontSize()
		{
			return fonts_.Count > 0 ? fonts_.Peek() : DEFAULT_FONT;
		}

		/// <summary>Width in game units: half-width characters take half the font size.</summary>
		public int StringWidth(string s)
		{
			int w = 0;
			foreach (char c in s) {
				w += CharWidth(c, GetFontSize());
			}
			return w;
		}

		public static int CharWidth(char c, int size)
		{
			return (c < 0x80 || (c >= 0xff61 && c <= 0xff9f)) ? size / 2 : size;
		}

		public void FillRect(float x, float y, float w, float h)
		{
			UnityEngine.GUI.color = ToEngineColor(color_);
			UnityEngine.GUI.Box(ToScreen(x, y, w, h));
		}

		public void DrawString(string s, float x, float y)
		{
			DrawString(s, x, y, 0);
		}

		public void DrawString(string s, float x, float y, int anchor)
		{
			float w = StringWidth(s);
			float h = GetFontSize();
			if ((anchor & HCENTER) != 0) {
				x -= w / 2;
			} else if ((anchor & RIGHT) != 0) {
				x -= w;
			}
			if ((anchor & VCENTER) != 0) {
				y -= h / 2;
			} else if ((anchor & BOTTOM) != 0) {
				y -= h;
			}
			UnityEngine.GUI.color = ToEngineColor(color_);
			UnityEngine.GUI.Label(ToScreen(x, y, w, h), s);
		}

		public void DrawStringBold(string s, float x, float y, int edgeColor, int anchor = 0)
		{
			DrawString(s, x, y, anchor);
		}

		/// <summary>Draws the part w x h at (sx, sy) of img at (x, y).</summary>
		public void DrawImage(Image img, float x, float y, int w, int h, int sx, int sy)
		{
			UnityEngine.GUI.DrawTexture(ToScreen(x, y, w, h), new UnityEngine.Texture2D(img.GetWidth(), img.GetHeight()));
		}

		private UnityEngine.Rect ToScreen(float x, float y, float w, float h)
		{
			float s = view_.GetScaleRatio() / 100;
			return new UnityEngine.Rect(view_.GetX() + (x + originX_) * s, view_.GetY() + (y + originY_) * s, w * s, h * s);
		}

		private static UnityEngine.Color ToEngineColor(int c)
		{
			return new UnityEngine.Color(((c >> 16) & 0xff) / 255f, ((c >> 8) & 0xff) / 255f, (c & 0xff) / 255f, ((c >> 24) & 0xff) / 255f);
		}
	}
}
