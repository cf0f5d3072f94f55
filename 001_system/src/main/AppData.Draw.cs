using bririlin.unity.ui;
using data;
using game;

namespace main
{
	/// <summary>Drawing the game's things from the resource sets (blank art: each draws as marks).</summary>
	public partial class AppData
	{
		private const int SEB_ICON = 90;
		private const int SEB_MEDAL = 91;
		private const int SEB_NEW = 92;
		private const int SEB_LOCK = 93;
		private const int SEB_CONNECTING = 94;

		/// <summary>The frame of a body pose's animation at a running frame count.</summary>
		public int GetBodyFrame(int body, int frame)
		{
			return frame % resBody_.seb[body].GetMaxFrame();
		}

		/// <summary>A character in a body pose: the body with the character's head on it.</summary>
		public void DrawChara(Graphics g, int x, int y, int body, int frame, Character c, int a, int b)
		{
			resBody_.DrawSeb(g, x, y, body, frame);
			resHead_.DrawSeb(g, x, y - 16, c.head_);
		}

		public void DrawIcon(Graphics g, float x, float y, DataPack p, int a)
		{
			resCom_.DrawSeb(g, x, y, SEB_ICON, p.type_);
		}

		public void DrawIcon(Graphics g, float x, float y, ItemData item, bool a, bool b)
		{
			resCom_.DrawSeb(g, x, y, SEB_ICON, item.GetIcon());
		}

		public void DrawIcon(Graphics g, float x, float y, Parts p, bool a, bool b, int c)
		{
			resCom_.DrawSeb(g, x, y, SEB_ICON, p.GetData().type_);
		}

		public void DrawIcon(Graphics g, float x, float y, CarKit k, bool a)
		{
			resCom_.DrawSeb(g, x, y, SEB_ICON, k.GetCar().GetData().bodyStyle_);
		}

		public void DrawMedal(Graphics g, float x, float y, float scale)
		{
			resCom_.DrawSeb(g, x, y, SEB_MEDAL);
		}

		public void DrawNew(Graphics g, float x, float y, int a, float scale)
		{
			resCom_.DrawSeb(g, x, y, SEB_NEW);
		}

		public void DrawLock(Graphics g, int x, int y, int anchor)
		{
			resCom_.DrawSebAnchor(g, x, y, SEB_LOCK, anchor);
		}

		public void DrawConnecting(Graphics g, int x, int y)
		{
			resCom_.DrawSebAnchor(g, x, y, SEB_CONNECTING, Graphics.HCENTER | Graphics.VCENTER);
		}

		/// <summary>A number in the digits of a number image, placed by its anchor.</summary>
		public void DrawNumImage(Graphics g, int image, long value, float x, float y, int a, int anchor)
		{
			g.DrawString(value.ToString(), x, y, anchor);
		}
	}
}
