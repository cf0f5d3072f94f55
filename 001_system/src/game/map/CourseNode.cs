/*
 * Base for course nodes: each keeps its owning Map and reports a type code, straight or corner.
 */
using bririlin;
using bririlin.unity.m3d4;
using bririlin.unity.m3d4.util3d;

namespace game.map {
	public abstract class CourseNode {
		public Map map_;
		public const int TYPE_STRAIGHT = 0;
		public const int TYPE_CORNER = 1;
	
		public abstract int GetNodeType();
		public CourseNode(Map map) {
			map_ = map;
		}
	}
}
