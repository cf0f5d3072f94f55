using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using bririlin.unity.m3d4.util3d;
using bririlin.unity.ui;

namespace game.map
{
	/// <summary>
	/// A race map: the course, a loop of corners (CornerNode) joined by straights, read from a
	/// course file, laid out for a stage (some stages drive it in reverse), cut into check points
	/// (one per straight and corner) and covered by a grid of chips.
	/// A course file is text, one tab-separated row a line: "laps n", "width w" (of the road),
	/// "stages r0,r1..." (1: that stage runs in reverse), "corner x y radius" in driving order.
	/// </summary>
	public class Map
	{
		public bool isFactory_;
		public int laps_ = 1;
		public float width_ = 40;
		private int[] stages_ = { 0 };
		private readonly List<float[]> corners_ = new List<float[]>();
		private bool reverse_;
		public bool light_;
		/// <summary>The cells on a side of a grounds' map's site (its "site" row).</summary>
		public int site_;

		public List<CourseNode> nodes_ = new List<CourseNode>();
		public CheckPoint[] checkPoints_ = new CheckPoint[0];
		public float lapDistance_;
		public float totalDistance_;
		public data.EntryData entry_;
		public List<Human> racers_ = new List<Human>();

		private float originX_;
		private float originY_;
		private MapChip[][] chips_ = new MapChip[0][];
		public bool[][] onMap_ = new bool[0][];
		public int[][] onMapTime_ = new int[0][];

		public Map(byte[] data, bool factory)
		{
			isFactory_ = factory;
			if (data == null) {
				return;
			}
			foreach (string line in Encoding.UTF8.GetString(data).Split('\n')) {
				string[] c = line.Trim().Split('\t');
				if (c[0] == "laps") {
					laps_ = int.Parse(c[1], CultureInfo.InvariantCulture);
				} else if (c[0] == "width") {
					width_ = float.Parse(c[1], CultureInfo.InvariantCulture);
				} else if (c[0] == "stages") {
					stages_ = main.Util.GetIntArray(c[1]);
				} else if (c[0] == "site") {
					site_ = int.Parse(c[1], CultureInfo.InvariantCulture);
				} else if (c[0] == "corner") {
					corners_.Add(Array.ConvertAll(new[] { c[1], c[2], c[3] }, s => float.Parse(s, CultureInfo.InvariantCulture)));
				}
			}
		}

		/// <summary>The number of stages of a course file.</summary>
		public static int GetStagesNum(byte[] data)
		{
			return new Map(data, false).stages_.Length;
		}

		/// <summary>Lets go of the map's chips and people.</summary>
		public void Dispose()
		{
			chips_ = new MapChip[0][];
			racers_.Clear();
		}

		public bool CheckReverseCourse()
		{
			return reverse_;
		}

		/// <summary>Lays the course out for a stage: corners, check points, distances and the chip grid.</summary>
		public void Setup(int stage, bool light)
		{
			light_ = light;
			reverse_ = stages_[stage % stages_.Length] == 1;
			List<float[]> p = new List<float[]>(corners_);
			if (reverse_) {
				p.Reverse();
			}
			int n = p.Count;
			nodes_ = new List<CourseNode>();
			List<CheckPoint> cps = new List<CheckPoint>();
			Vector3D[] starts = new Vector3D[n];
			Vector3D[] ends = new Vector3D[n];
			for (int i = 0; i < n; i++) {
				float[] a = p[(i + n - 1) % n], b = p[i], c = p[(i + 1) % n];
				Vector3D d1 = Unit(b[0] - a[0], b[1] - a[1]);
				Vector3D d2 = Unit(c[0] - b[0], c[1] - b[1]);
				float cross = d1.x_ * d2.z_ - d1.z_ * d2.x_;
				float turn = Angle(d1, d2);
				int s = cross < 0 ? -1 : 1;
				float r = b[2];
				float t = r * (float)Math.Tan(turn / 2);
				CornerNode node = new CornerNode(this);
				// rotate_ keeps the turn as the course file runs, so CheckReverse gives the side as driven.
				node.rotate_ = reverse_ ? -s : s;
				node.inAngle_ = Degrees(d1);
				node.outAngle_ = Degrees(d2);
				starts[i] = new Vector3D(b[0] - d1.x_ * t, 0, b[1] - d1.z_ * t);
				ends[i] = new Vector3D(b[0] + d2.x_ * t, 0, b[1] + d2.z_ * t);
				node.bestCircleX_ = starts[i].x_ - d1.z_ * r * s;
				node.bestCircleY_ = starts[i].z_ + d1.x_ * r * s;
				node.bestCircleRad_ = r;
				node.clipVec_ = Unit(node.bestCircleX_ - b[0], node.bestCircleY_ - b[1]);
				node.innerPoint_ = new Vector3D(node.bestCircleX_ - node.clipVec_.x_ * (r - width_ / 2), 0, node.bestCircleY_ - node.clipVec_.z_ * (r - width_ / 2));
				node.outerPoint_ = new Vector3D(node.bestCircleX_ - node.clipVec_.x_ * (r + width_ / 2), 0, node.bestCircleY_ - node.clipVec_.z_ * (r + width_ / 2));
				nodes_.Add(node);
			}
			float until = 0;
			for (int i = 0; i < n; i++) {
				CornerNode node = (CornerNode)nodes_[i];
				Vector3D from = ends[(i + n - 1) % n];
				CheckPoint straight = new CheckPoint();
				straight.dist_ = Length(starts[i].x_ - from.x_, starts[i].z_ - from.z_);
				straight.targetPos_ = starts[i];
				straight.targetVec_ = Unit(starts[i].x_ - from.x_, starts[i].z_ - from.z_);
				straight.section_ = i;
				straight.untilDist_ = until;
				until += straight.dist_;
				cps.Add(straight);

				CheckPoint corner = new CheckPoint();
				corner.arcPos_ = new Vector3D(node.bestCircleX_, 0, node.bestCircleY_);
				corner.arcVec1_ = Unit(starts[i].x_ - node.bestCircleX_, starts[i].z_ - node.bestCircleY_);
				corner.arcVec2_ = Unit(ends[i].x_ - node.bestCircleX_, ends[i].z_ - node.bestCircleY_);
				corner.arcAngle_ = Angle(corner.arcVec1_, corner.arcVec2_);
				corner.arcNormal1_ = straight.targetVec_;
				corner.arcNormal2_ = Unit(p[(i + 1) % n][0] - p[i][0], p[(i + 1) % n][1] - p[i][1]);
				corner.dist_ = node.bestCircleRad_ * corner.arcAngle_;
				corner.targetPos_ = ends[i];
				corner.targetVec_ = corner.arcNormal2_;
				corner.rotate_ = node.CheckReverse() ? -1 : 1;
				corner.section_ = i;
				corner.untilDist_ = until;
				until += corner.dist_;
				cps.Add(corner);
			}
			checkPoints_ = cps.ToArray();
			lapDistance_ = until;
			totalDistance_ = lapDistance_ * laps_;
			MakeGrid(p);
		}

		private void MakeGrid(List<float[]> p)
		{
			float margin = width_ + MapChip.WIDTH;
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (float[] c in p) {
				x0 = Math.Min(x0, c[0]);
				y0 = Math.Min(y0, c[1]);
				x1 = Math.Max(x1, c[0]);
				y1 = Math.Max(y1, c[1]);
			}
			originX_ = x0 - margin;
			originY_ = y0 - margin;
			int w = (int)((x1 - x0 + margin * 2) / MapChip.WIDTH) + 1;
			int h = (int)((y1 - y0 + margin * 2) / MapChip.HEIGHT) + 1;
			chips_ = new MapChip[h][];
			onMap_ = new bool[h][];
			onMapTime_ = new int[h][];
			for (int yi = 0; yi < h; yi++) {
				chips_[yi] = new MapChip[w];
				onMap_[yi] = new bool[w];
				onMapTime_[yi] = new int[w];
				for (int xi = 0; xi < w; xi++) {
					chips_[yi][xi] = new MapChip { xi_ = xi, yi_ = yi, drawX_ = originX_ + xi * MapChip.WIDTH, drawY_ = originY_ + yi * MapChip.HEIGHT };
				}
			}
		}

		public int GetWidthNum()
		{
			return chips_.Length == 0 ? 0 : chips_[0].Length;
		}

		public int GetHeightNum()
		{
			return chips_.Length;
		}

		/// <summary>{column, row} of the cell under a world position; outside the grid when negative or past its size.</summary>
		public virtual int[] GetCellLocation(int x, int y)
		{
			return new int[] { (int)Math.Floor((x - originX_) / MapChip.WIDTH), (int)Math.Floor((y - originY_) / MapChip.HEIGHT) };
		}

		/// <summary>The chip under a world position; null off the grid.</summary>
		public MapChip GetMapChip(float x, float y, bool ground)
		{
			int[] c = GetCellLocation((int)Math.Floor(x), (int)Math.Floor(y));
			if (c[0] < 0 || c[1] < 0 || c[0] >= GetWidthNum() || c[1] >= GetHeightNum()) {
				return null;
			}
			return chips_[c[1]][c[0]];
		}

		/// <summary>A destroyed chip becomes plain ground.</summary>
		public void Destruct(MapChip chip, bool effect, bool sound, bool save)
		{
			chip.model_ = MapChip.GROUND;
			chip.flag_ &= ~256;
		}

		/// <summary>Packs the map's own images, a picture of each chip of its grid (a blank of the chip's size), into atlases of the given count.</summary>
		public ImageAtlas[] CreateImageAtras(int count, bool race)
		{
			Image[] images = new Image[GetWidthNum() * GetHeightNum()];
			for (int i = 0; i < images.Length; i++) {
				images[i] = new Image(MapChip.WIDTH, MapChip.HEIGHT);
			}
			ImageAtlas atlas = ImageAtlasManager.GetInstance().ImageToAtlas(count, 1024, images, null);
			return new ImageAtlas[] { atlas };
		}

		/// <summary>How far into its lap a distance driven from the start line is.</summary>
		public float GetLapDistance(float total)
		{
			return ((total % lapDistance_) + lapDistance_) % lapDistance_;
		}

		/// <summary>The check point (index into checkPoints_) of a distance along the lap.</summary>
		public int GetCheckPointIndex(float lapDist)
		{
			for (int i = checkPoints_.Length - 1; i > 0; i--) {
				if (checkPoints_[i].untilDist_ <= lapDist) {
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// The world position {x, y} at a distance driven from the start line (negative on the grid
		/// behind it) and a side offset (positive on the side the heading turns to at +90 degrees).
		/// </summary>
		public float[] GetPosition(float total, float side)
		{
			float d = GetLapDistance(total);
			int i = GetCheckPointIndex(d);
			CheckPoint cp = checkPoints_[i];
			float along = d - cp.untilDist_;
			float x, y, tx, ty;
			if (cp.IsCorner()) {
				float r = cp.dist_ / cp.arcAngle_;
				double a = along / r * cp.rotate_;
				float vx = cp.arcVec1_.x_, vy = cp.arcVec1_.z_;
				x = cp.arcPos_.x_ + r * (float)(vx * Math.Cos(a) - vy * Math.Sin(a));
				y = cp.arcPos_.z_ + r * (float)(vx * Math.Sin(a) + vy * Math.Cos(a));
				tx = (float)(cp.arcNormal1_.x_ * Math.Cos(a) - cp.arcNormal1_.z_ * Math.Sin(a));
				ty = (float)(cp.arcNormal1_.x_ * Math.Sin(a) + cp.arcNormal1_.z_ * Math.Cos(a));
			} else {
				tx = cp.targetVec_.x_;
				ty = cp.targetVec_.z_;
				x = cp.targetPos_.x_ - tx * (cp.dist_ - along);
				y = cp.targetPos_.z_ - ty * (cp.dist_ - along);
			}
			return new float[] { x - ty * side, y + tx * side };
		}

		private static Vector3D Unit(float x, float z)
		{
			float l = Length(x, z);
			return new Vector3D(x / l, 0, z / l);
		}

		private static float Length(float x, float z)
		{
			return (float)Math.Sqrt(x * x + z * z);
		}

		/// <summary>The angle in radians between two unit vectors.</summary>
		private static float Angle(Vector3D a, Vector3D b)
		{
			return (float)Math.Acos(Math.Clamp(a.x_ * b.x_ + a.z_ * b.z_, -1f, 1f));
		}

		private static int Degrees(Vector3D v)
		{
			return (int)Math.Round(Math.Atan2(v.z_, v.x_) * 180 / Math.PI);
		}
	}
}
