using bririlin.unity.m3d4.util3d;

namespace bririlin.unity.math
{
	/// <summary>Hit tests on the ground plane (X/Z) of points, segments and circles.</summary>
	public static class BririlinMath
	{
		/// <summary>The direction of (x, y) in degrees, 0 along x, counter-clockwise, 0-360.</summary>
		public static float VecToAngle(float x, float y)
		{
			float degrees = (float)(System.Math.Atan2(y, x) * 180 / System.Math.PI);
			return degrees < 0 ? degrees + 360 : degrees;
		}

		/// <summary>Which side of the line from (x1, y1) to (x2, y2) the point is on: 1 left, -1 right, 0 on it.</summary>
		public static int GetLineSide(int px, int py, int x1, int y1, int x2, int y2)
		{
			long cross = (long)(x2 - x1) * (py - y1) - (long)(y2 - y1) * (px - x1);
			return System.Math.Sign(cross);
		}

		/// <summary>
		/// Whether the segment from p along v meets the circle; the first point where it enters
		/// goes into cross.
		/// </summary>
		public static bool CheckHitLineCircle(Vector3D p, Vector3D v, Vector3D center, float r, Vector3D cross)
		{
			float fx = p.x_ - center.x_;
			float fz = p.z_ - center.z_;
			float a = v.x_ * v.x_ + v.z_ * v.z_;
			float b = 2 * (fx * v.x_ + fz * v.z_);
			float c = fx * fx + fz * fz - r * r;
			float d = b * b - 4 * a * c;
			if (a == 0 || d < 0) {
				return false;
			}
			float t = (-b - (float)System.Math.Sqrt(d)) / (2 * a);
			if (t < 0 || t > 1) {
				return false;
			}
			cross.Set(p.x_ + v.x_ * t, 0, p.z_ + v.z_ * t);
			return true;
		}

		public static bool CheckHitPointCircle(Vector3D center, Vector3D p, float r)
		{
			float dx = p.x_ - center.x_;
			float dz = p.z_ - center.z_;
			return dx * dx + dz * dz <= r * r;
		}

		/// <summary>Whether segment 1-2 crosses segment 3-4; the crossing goes into cross[0], cross[1].</summary>
		public static bool CheckHitLine(float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4, float[] cross)
		{
			float d = (x2 - x1) * (y4 - y3) - (y2 - y1) * (x4 - x3);
			if (d == 0) {
				return false;
			}
			float s = ((x3 - x1) * (y4 - y3) - (y3 - y1) * (x4 - x3)) / d;
			float t = ((x3 - x1) * (y2 - y1) - (y3 - y1) * (x2 - x1)) / d;
			if (s < 0 || s > 1 || t < 0 || t > 1) {
				return false;
			}
			cross[0] = x1 + (x2 - x1) * s;
			cross[1] = y1 + (y2 - y1) * s;
			return true;
		}

		public static float DotProduct(float ax, float ay, float bx, float by)
		{
			return ax * bx + ay * by;
		}
	}
}
