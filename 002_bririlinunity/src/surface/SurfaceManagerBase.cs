/*
 * Keeps drawing surfaces in the order added; the first surface added while none is current becomes
 * CurrentSurface, which is static and so shared by every manager.
 */
using System.Collections.Generic;

namespace bririlin.unity.surface
{
	public class SurfaceManagerBase
	{
		public static SurfaceBase CurrentSurface;

		private readonly List<SurfaceBase> surfaces_ = new List<SurfaceBase>();

		public void AddSurface(SurfaceBase surface)
		{
			surfaces_.Add(surface);
			if (CurrentSurface == null) {
				CurrentSurface = surface;
			}
		}

		public List<SurfaceBase> GetSurfaceList()
		{
			// The live list, not a copy: a caller's changes show here too.
			return surfaces_;
		}
	}
}
