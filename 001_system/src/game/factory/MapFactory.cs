using System.Collections.Generic;
using bririlin.unity.util;
using game.map;
using java.io;

namespace game.factory
{
	/// <summary>
	/// The company's grounds: one of the grounds' maps (res/map/factoryNN.mab), whose square site
	/// of cells may be widened, with the buildings standing on it. A building stands on the cells
	/// of its model's size from its map piece (mapchip_) on.
	/// </summary>
	public class MapFactory : Map
	{
		/// <summary>The grounds' maps there are to move to.</summary>
		public const int MAPS = 3;

		public java.util.Vector buildings_ = new java.util.Vector();
		public int number_;
		/// <summary>The site's cells on a side.</summary>
		public int size_;

		public MapFactory(int number, int extention) : base(main.AppData.ReadMap("factory" + number.ToString("00") + ".mab"), true)
		{
			number_ = number;
			size_ = site_ + extention;
		}

		/// <summary>Writes what play changes on the grounds: the buildings.</summary>
		public void Write(OutputStream os, List<Car> garage)
		{
			StreamUtil.WriteInt(os, buildings_.Size());
			foreach (object o in buildings_) {
				((Building)o).Write(os, garage);
			}
		}

		/// <summary>The buildings that Write wrote; the map and site are the game save's.</summary>
		public static java.util.Vector ReadBuildings(InputStream s, List<Car> garage)
		{
			java.util.Vector buildings = new java.util.Vector();
			for (int i = StreamUtil.ReadInt(s); i > 0; i--) {
				buildings.AddElement(Building.Read(s, garage));
			}
			return buildings;
		}

		/// <summary>{column, row} of the cell under a screen position: the grounds' cells are diamonds, cell (cx, cy) drawn at AppData.GetIsometric(cx, cy).</summary>
		public override int[] GetCellLocation(int x, int y)
		{
			double u = (double)x / MapChip.WIDTH;
			double v = (double)y / MapChip.HEIGHT;
			return new int[] { (int)System.Math.Floor(u + v - 0.5), (int)System.Math.Floor(v - u + 0.5) };
		}

		/// <summary>A building of each chip model as the pickers show it, by model id: modelBuildings_[id][0].</summary>
		public List<Building>[] modelBuildings_
		{
			get {
				data.ChipModel[] models = main.AppData.GetInstance().chipModels_;
				List<Building>[] table = new List<Building>[models.Length];
				for (int i = 0; i < models.Length; i++) {
					table[i] = new List<Building>();
					if (models[i] != null) {
						table[i].Add(new Building(models[i]));
					}
				}
				return table;
			}
		}

		/// <summary>The building standing on cell (cx, cy), or null.</summary>
		public Building GetBuilding(int cx, int cy)
		{
			foreach (object o in buildings_) {
				Building b = (Building)o;
				MapChip c = (MapChip)b.mapchip_;
				if (cx >= c.xi_ && cy >= c.yi_ && cx < c.xi_ + b.model_.GetWidthNum() && cy < c.yi_ + b.model_.GetHeightNum()) {
					return b;
				}
			}
			return null;
		}

		/// <summary>Whether building (of its model's size) could stand from cell (cx, cy) on a site of size cells: on the site and on no other building.</summary>
		public bool IsFree(Building building, int cx, int cy, int size)
		{
			for (int y = cy; y < cy + building.model_.GetHeightNum(); y++) {
				for (int x = cx; x < cx + building.model_.GetWidthNum(); x++) {
					Building b = GetBuilding(x, y);
					if (x < 0 || y < 0 || x >= size || y >= size || (b != null && b != building)) {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>Puts building on the first free cell of the site; false when there is none.</summary>
		public bool Place(Building building)
		{
			for (int i = 0; i < size_ * size_; i++) {
				if (IsFree(building, i % size_, i / size_, size_)) {
					Put(building, i % size_, i / size_);
					buildings_.Add(building);
					return true;
				}
			}
			return false;
		}

		/// <summary>Moves building to stand from cell (cx, cy) on.</summary>
		public void Put(Building building, int cx, int cy)
		{
			building.mapchip_ = new MapChip { xi_ = cx, yi_ = cy, model_ = building.model_ };
		}
	}
}
