using System.Collections.Generic;
using game.map;

namespace game.factory
{
	/// <summary>The company's grounds: a map with the buildings standing on it.</summary>
	public class MapFactory : Map
	{
		public java.util.Vector buildings_ = new java.util.Vector();

		public MapFactory() : base(null, true)
		{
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
