using System.Collections.Generic;
using bririlin.unity.surface;
using bririlin.unity.ui;

namespace surface
{
	/// <summary>
	/// The touch zones of the frame being drawn. A form's Draw adds them; FormManagerBase clears
	/// them before the draw and Canvas finds the zone under a tap.
	/// </summary>
	public static class GameView
	{
		/// <summary>The form whose Draw is running: it owns the zones added now.</summary>
		public static object owner_;

		private static readonly List<TouchComponent> zones_ = new List<TouchComponent>();

		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h, int value = 0, TouchOption opt = null)
		{
			int ox = g == null ? 0 : g.GetOriginX();
			int oy = g == null ? 0 : g.GetOriginY();
			// A negative margin shrinks the zone, but one that would leave no zone on its axis is not taken.
			if (opt != null && w + opt.margin_[0] + opt.margin_[2] > 0) {
				x -= opt.margin_[0];
				w += opt.margin_[0] + opt.margin_[2];
			}
			if (opt != null && h + opt.margin_[1] + opt.margin_[3] > 0) {
				y -= opt.margin_[1];
				h += opt.margin_[1] + opt.margin_[3];
			}
			zones_.Add(new TouchComponent { id = id, x = x + ox, y = y + oy, w = w, h = h, value = value, option = opt, owner = owner_ });
		}

		/// <summary>A zone over a sprite's box.</summary>
		public static void AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame, int value, TouchOption opt = null)
		{
			int[] r = seb.GetBoundingRect();
			AddTouch(g, id, x + r[0], y + r[1], r[2], r[3], value, opt);
		}

		/// <summary>A zone over the whole view.</summary>
		public static void AddTouch(int id)
		{
			zones_.Add(new TouchComponent { id = id, x = int.MinValue / 2, y = int.MinValue / 2, w = int.MaxValue, h = int.MaxValue, owner = owner_ });
		}

		public static void ClearMarker()
		{
			zones_.Clear();
		}

		/// <summary>The last zone of owner under the point, or null.</summary>
		public static TouchComponent Find(object owner, int x, int y)
		{
			for (int i = zones_.Count - 1; i >= 0; i--) {
				TouchComponent z = zones_[i];
				if (z.owner == owner && x >= z.x && y >= z.y && x < z.x + (long)z.w && y < z.y + (long)z.h) {
					return z;
				}
			}
			return null;
		}
	}
}
