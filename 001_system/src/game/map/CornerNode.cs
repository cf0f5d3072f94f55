/*
 * Adds a corner's angles, inner and outer points, line values and best-circle data to the shared
 * course node. Its side test combines rotate_ with the map's reverse-course flag.
 */
using bririlin;
using bririlin.unity.m3d4;
using bririlin.unity.m3d4.util3d;

namespace game.map {
	public class CornerNode : CourseNode {
		public int inAngle_;
		public int outAngle_;
		public Vector3D clipVec_;
		public int rotate_;
		public Vector3D innerPoint_;
		public Vector3D outerPoint_;
		public int inLine_;
		public int clipLine_;
		public int outLine_;
		public float bestCircleX_;
		public float bestCircleY_;
		public float bestCircleRad_;
		public int roadType_;
	
		public CornerNode(Map map):base(map) {
			innerPoint_ = new Vector3D();
			outerPoint_ = new Vector3D();
			inLine_ = 85;
			clipLine_ = 10;
			outLine_ = 85;
			roadType_ = -1;
		}
	
		public override int GetNodeType() {
			return TYPE_CORNER;
		}

		/// <summary>
		/// Returns true for a negative rotate_, inverted when the map reports a reversed course. A
		/// zero rotate_ gives false before any inversion.
		/// </summary>
		public bool CheckReverse() {
			bool side = rotate_ < 0;
			if( map_.CheckReverseCourse() ) {
				side = !side;
			}
			return side;
		}
	}
}
