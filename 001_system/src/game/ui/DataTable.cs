using System.Collections.Generic;

namespace game.ui
{
	/// <summary>One page of a list screen: its rows and the id that names the page.</summary>
	public class DataTable
	{
		public int Id;
		public List<DataPack> List = new List<DataPack>();

		public DataTable(int id)
		{
			Id = id;
		}

		/// <summary>
		/// Brings this page up to a freshly built one, keeping the rows it already has in their
		/// places: rows whose content fresh lacks go, fresh's new rows come at the end. No fresh
		/// page means the page is gone, so it empties.
		/// </summary>
		public void Merge(DataTable fresh)
		{
			List<DataPack> rows = fresh == null ? new List<DataPack>() : fresh.List;
			List.RemoveAll(p => rows.Find(q => Same(p, q)) == null);
			foreach (DataPack q in rows) {
				if (List.Find(p => Same(p, q)) == null) {
					List.Add(q);
				}
			}
		}

		private static bool Same(DataPack a, DataPack b)
		{
			return a.type_ == b.type_ && Equals(a.Get<object>(), b.Get<object>());
		}
	}
}
