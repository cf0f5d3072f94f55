/*
 * A mutable 3D vector with public fields that callers read and overwrite in place, and a
 * subtraction that builds a new one.
 */
namespace bririlin.unity.m3d4.util3d
{
	/// <summary>A point or direction in 3D; the ground plane is X/Z.</summary>
	public class Vector3D
	{
		public float x_;
		public float y_;
		public float z_;

		public Vector3D()
		{
		}

		public Vector3D(float x, float y, float z)
		{
			Set(x, y, z);
		}

		public void Set(float x, float y, float z)
		{
			x_ = x;
			y_ = y;
			z_ = z;
		}

		public float GetX()
		{
			return x_;
		}

		public float GetZ()
		{
			return z_;
		}

		/// <summary>
		/// Componentwise a minus b gives the direction from b to a; neither operand changes.
		/// </summary>
		public static Vector3D operator -(Vector3D a, Vector3D b)
		{
			return new Vector3D(a.x_ - b.x_, a.y_ - b.y_, a.z_ - b.z_);
		}
	}
}
