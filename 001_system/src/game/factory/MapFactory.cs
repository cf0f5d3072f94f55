using System.Collections.Generic;
using bririlin.unity.util;
using game.map;
using java.io;

namespace game.factory
{
	/// <summary>The company's grounds: a map with the buildings standing on it.</summary>
	public class MapFactory : Map
	{
		public java.util.Vector buildings_ = new java.util.Vector();

		public MapFactory() : base(null, true)
		{
		}

		/// <summary>Writes what play changes on the grounds: the buildings (entries may be null).</summary>
		public void Write(OutputStream os, List<Car> garage)
		{
			StreamUtil.WriteInt(os, buildings_.Size());
			foreach (object o in buildings_) {
				StreamUtil.WriteBoolean(os, o != null);
				((Building)o)?.Write(os, garage);
			}
		}

		public static MapFactory Read(InputStream s, List<Car> garage)
		{
			MapFactory factory = new MapFactory();
			for (int i = StreamUtil.ReadInt(s); i > 0; i--) {
				factory.buildings_.AddElement(StreamUtil.ReadBoolean(s) ? Building.Read(s, garage) : null);
			}
			return factory;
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
	}
}
