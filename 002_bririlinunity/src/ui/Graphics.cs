using System.Collections.Generic;
using System.Text.RegularExpressions;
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

		internal const int DEFAULT_FONT = 12;

		/// <summary>A tag in drawn text: &lt;name=value&gt; or &lt;/name&gt;.</summary>
		private static readonly Regex TAG = new Regex("<(/?)(\\w*)(=[^<>]*)?>");

		private readonly SurfaceBase view_;
		private int color_;
		private int originX_;
		private int originY_;
		private readonly Stack<int> fonts_ = new Stack<int>();
		private readonly Stack<Matrix> matrices_ = new Stack<Matrix>();
		private readonly Stack<float[]> clips_ = new Stack<float[]>();
		private readonly Stack<int[]> localOrigins_ = new Stack<int[]>();
		private float[] clip_;
		private int alpha_ = 255;
		private readonly Stack<int> alphas_ = new Stack<int>();
		private static float outlineWidth_ = 1f;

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

		/// <summary>Width in game units: half-width characters take half the font size, a picture tag a full-width letter's, other tags none.</summary>
		public int StringWidth(string s)
		{
			int w = 0;
			foreach (char c in TAG.Replace(s, m => m.Groups[2].Value == "pic" ? "\u3000" : "")) {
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
			if (!InClip(x, y, w, h)) return;
			UnityEngine.GUI.color = ToEngineColor(color_);
			UnityEngine.GUI.Box(ToScreen(x, y, w, h));
		}

		public void DrawString(string s, float x, float y)
		{
			DrawString(s, x, y, 0);
		}

		/// <summary>Moves (x, y) from the anchor point of a w x h box to the box's top left.</summary>
		public static void Anchor(ref float x, ref float y, float w, float h, int anchor)
		{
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
		}

		/// <summary>
		/// The text, its tags taken as tags: &lt;co=rrggbb&gt; or &lt;co=r,g,b&gt; colours what follows up
		/// to &lt;/co&gt;, &lt;pic=name&gt; draws a picture a letter wide; others (an unfilled &lt;0&gt;) draw nothing.
		/// </summary>
		public void DrawString(string s, float x, float y, int anchor)
		{
			float w = StringWidth(s);
			float h = GetFontSize();
			Anchor(ref x, ref y, w, h, anchor);
			if (!InClip(x, y, w, h)) return;
			int color = color_;
			int at = 0;
			foreach (Match m in TAG.Matches(s)) {
				x = DrawPlain(s.Substring(at, m.Index - at), x, y);
				at = m.Index + m.Length;
				if (m.Groups[2].Value == "co") {
					color_ = m.Groups[1].Value == "/" ? color : TagColor(m.Groups[3].Value.Substring(1));
				} else if (m.Groups[2].Value == "pic") {
					DrawImage(new Image((int)h, (int)h), x, y, (int)h, (int)h, 0, 0);
					x += h;
				}
			}
			DrawPlain(s.Substring(at), x, y);
			color_ = color;
		}

		/// <summary>A colour tag's value: "rrggbb" in hex or "r,g,b".</summary>
		private static int TagColor(string v)
		{
			if (v.Contains(',')) {
				int[] c = System.Array.ConvertAll(v.Split(','), int.Parse);
				return GetColorOfRGB(c[0], c[1], c[2]);
			}
			return (0xff << 24) | System.Convert.ToInt32(v, 16);
		}

		/// <summary>Text with no tags at (x, y); where it ends.</summary>
		private float DrawPlain(string s, float x, float y)
		{
			float w = StringWidth(s);
			if (s.Length > 0) {
				UnityEngine.GUI.color = ToEngineColor(color_);
				UnityEngine.GUI.Label(ToScreen(x, y, w, GetFontSize()), s);
			}
			return x + w;
		}

		public void DrawStringBold(string s, float x, float y, int edgeColor, int anchor = 0)
		{
			DrawString(s, x, y, anchor);
		}

		/// <summary>Draws the part w x h at (sx, sy) of img at (x, y).</summary>
		public void DrawImage(Image img, float x, float y, int w, int h, int sx, int sy)
		{
			if (!InClip(x, y, w, h)) return;
			UnityEngine.GUI.DrawTexture(ToScreen(x, y, w, h), new UnityEngine.Texture2D(img.GetWidth(), img.GetHeight()));
		}

		/// <summary>Draws the part sw x sh at (sx, sy) of img scaled to w x h at (x, y).</summary>
		public void DrawScaledImage(Image img, float x, float y, int w, int h, int sx, int sy, int sw, int sh)
		{
			DrawImage(img, x, y, w, h, sx, sy);
		}

		private UnityEngine.Rect ToScreen(float x, float y, float w, float h)
		{
			float s = view_.GetScaleRatio() / 100;
			Matrix m = matrices_.Count > 0 ? matrices_.Peek() : Matrix.IDENTITY;
			x = x * m.sx_ + m.tx_;
			y = y * m.sy_ + m.ty_;
			return new UnityEngine.Rect(view_.GetX() + (x + originX_) * s, view_.GetY() + (y + originY_) * s, w * m.sx_ * s, h * m.sy_ * s);
		}

		private UnityEngine.Color ToEngineColor(int c)
		{
			return new UnityEngine.Color(((c >> 16) & 0xff) / 255f, ((c >> 8) & 0xff) / 255f, (c & 0xff) / 255f, ((c >> 24) & 0xff) / 255f * alpha_ / 255f);
		}

		/// <summary>Whether any of the box lies inside the clip (in game units, before the matrix).</summary>
		private bool InClip(float x, float y, float w, float h)
		{
			return clip_ == null || (x + w > clip_[0] && y + h > clip_[1] && x < clip_[0] + clip_[2] && y < clip_[1] + clip_[3]);
		}

		public void PushMatrix(Matrix m)
		{
			matrices_.Push(matrices_.Count > 0 ? matrices_.Peek().Multiply(m) : m);
		}

		public void PopMatrix()
		{
			if (matrices_.Count > 0) {
				matrices_.Pop();
			}
		}

		/// <summary>Moves the origin to (x, y) under the matrix so that drawing at the returned (0, 0) lands there.</summary>
		public void BeginLocalCoordination(ref int x, ref int y)
		{
			localOrigins_.Push(new int[] { originX_, originY_ });
			Matrix m = matrices_.Count > 0 ? matrices_.Peek() : Matrix.IDENTITY;
			originX_ += (int)(x * m.sx_ + m.tx_) - (int)m.tx_;
			originY_ += (int)(y * m.sy_ + m.ty_) - (int)m.ty_;
			x = 0;
			y = 0;
		}

		public void EndLocalCoordination()
		{
			int[] o = localOrigins_.Pop();
			originX_ = o[0];
			originY_ = o[1];
		}

		public void SetClip(float x, float y, float w, float h)
		{
			clip_ = new float[] { x, y, w, h };
		}

		public void ClearClip()
		{
			clip_ = null;
		}

		public void PushClip(float x, float y, float w, float h)
		{
			clips_.Push(clip_);
			SetClip(x, y, w, h);
		}

		public void PopClip()
		{
			clip_ = clips_.Count > 0 ? clips_.Pop() : null;
		}

		public void PushImageClip(float x, float y, float w, float h)
		{
			PushClip(x, y, w, h);
		}

		public void PopImageClip()
		{
			PopClip();
		}

		/// <summary>Mode 1 blends what follows at alpha (0-255); mode 0 draws it opaque.</summary>
		public void SetRenderMode(int mode, int alpha, int b)
		{
			alpha_ = mode == 0 ? 255 : alpha;
		}

		public void SetRenderMode()
		{
			SetRenderMode(0, 255, 0);
		}

		/// <summary>SetRenderMode until the matching PopRenderMode, which brings back the mode before.</summary>
		public void PushRenderMode(int mode, int alpha, int b)
		{
			alphas_.Push(alpha_);
			SetRenderMode(mode, alpha, b);
		}

		public void PopRenderMode()
		{
			alpha_ = alphas_.Count > 0 ? alphas_.Pop() : 255;
		}

		// A figure clip limits drawing to the figures drawn between Begin and End. The blank art
		// draws boxes and marks only, so drawing goes on unclipped.
		public void SetFigureClipBegin(bool inside)
		{
		}

		public void SetFigureClipEnd()
		{
		}

		public void ClearFigureClip()
		{
		}

		/// <summary>A filled arc; drawn as its box.</summary>
		public void FillArc(float x, float y, float w, float h, int start, int angle)
		{
			FillRect(x, y, w, h);
		}

		public static float GetOutlineWidth()
		{
			return outlineWidth_;
		}

		public static void SetOutlineWidth(float w)
		{
			outlineWidth_ = w;
		}

		/// <summary>The outline of a w x h box.</summary>
		public void DrawRect(float x, float y, float w, float h)
		{
			FillRect(x, y, w, 1);
			FillRect(x, y + h - 1, w, 1);
			FillRect(x, y, 1, h);
			FillRect(x + w - 1, y, 1, h);
		}

		public void DrawRect2(int x, int y, int w, int h)
		{
			DrawRect(x, y, w, h);
		}

		public void DrawLine(float x1, float y1, float x2, float y2, float width)
		{
			FillRect(System.Math.Min(x1, x2), System.Math.Min(y1, y2), System.Math.Max(System.Math.Abs(x2 - x1), width), System.Math.Max(System.Math.Abs(y2 - y1), width));
		}

		public void DrawString(long n, float x, float y)
		{
			DrawString(n.ToString(), x, y);
		}

		public void DrawString(long n, float x, float y, int anchor)
		{
			DrawString(n.ToString(), x, y, anchor);
		}

		/// <summary>The text in the font and offset of a letter format {size or 0, dx, dy}.</summary>
		public void DrawString(int[] format, string s, float x, float y, int anchor = 0)
		{
			if (format[0] > 0) PushFont(format[0]);
			DrawString(s, x + format[1], y + format[2], anchor);
			if (format[0] > 0) PopFont();
		}

		public void DrawString2(string s, float x, float y, int anchor)
		{
			DrawString(s, x, y, anchor);
		}

		/// <summary>One line of text cut to width w.</summary>
		public void DrawText(string s, float x, float y, float w, int anchor)
		{
			while (s.Length > 0 && StringWidth(s) > w) {
				s = s.Substring(0, s.Length - 1);
			}
			DrawString(s, anchor == RIGHT ? x + w : anchor == HCENTER ? x + w / 2 : x, y, anchor);
		}

		public void DrawTextBold(string s, float x, float y, float w, int edgeColor, int anchor)
		{
			DrawText(s, x, y, w, anchor);
		}
	}
}
