namespace data
{
	/// <summary>A circuit: the course map it runs on and its stage.</summary>
	public class CircuitData : TableData
	{
		public string country_;
		public string place_;
		public int course_;
		public int stage_;
		public bool hasLight_;

		/// <summary>The course chart: blank art of its size.</summary>
		public bririlin.unity.ui.Image GetChart(bool small)
		{
			return small ? new bririlin.unity.ui.Image(48, 48) : new bririlin.unity.ui.Image(96, 96);
		}
	}
}
