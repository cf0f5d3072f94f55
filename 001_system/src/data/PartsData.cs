namespace data
{
	/// <summary>A part model: its type, rarity and performance by grade.</summary>
	public class PartsData : TableData
	{
		/// <summary>The names of the performances a part raises: the car's specs.</summary>
		public static readonly string[] PERNAMES = CarData.SPECKNAMES;

		public int type_;
		/// <summary>Its price in the car shop.</summary>
		public int price_;
		public int rare_;
		public int gradeMax_;
		public bool shadowClip_;
		/// <summary>Rows {performance id, value at grade 0, value added per grade}.</summary>
		public int[][] performance_ = new int[0][];
	}
}
