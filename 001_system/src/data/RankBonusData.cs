namespace data
{
	/// <summary>What reaching a team rank brings: bonus packs, new sales and scripts.</summary>
	public class RankBonusData : TableData
	{
		public int[] bonus_ = new int[0];
		/// <summary>Rows {packed element id, ...}: see AppData.UnpackElements.</summary>
		public int[][] sales_ = new int[0][];
		public string script1_ = "";
		public string script2_ = "";
	}
}
