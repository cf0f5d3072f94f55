/*
 * Holds one course point's arc, distance and target data as public fields filled in by other code.
 */
using bririlin;
using bririlin.unity.m3d4;
using bririlin.unity.m3d4.util3d;

namespace game.map {
	public class CheckPoint {
		public Vector3D arcPos_;
		public Vector3D arcVec1_;
		public Vector3D arcVec2_;
		public float arcAngle_;
		public Vector3D arcNormal1_;
		public Vector3D arcNormal2_;
		public float dist_;
		public float untilDist_;
		public Vector3D targetPos_;
		public Vector3D targetVec_;
		public int rotate_;
		public int section_;
		public CheckPoint() {}
		/// <summary>
		/// A point counts as a corner only when arcPos_ has been assigned.
		/// </summary>
		public bool IsCorner() {
			return arcPos_ != null;
		}
	}
}
