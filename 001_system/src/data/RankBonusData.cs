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

		/// <summary>Gives the bonus (state 1 once given): its money, and the sales it opens go on sale; force gives it again.</summary>
		public void Execute(bool force)
		{
			if (state_ == 1 && !force) {
				return;
			}
			main.AppData apdat = main.AppData.GetInstance();
			foreach (int money in bonus_) {
				apdat.AddMoney(money);
			}
			foreach (int[] sale in sales_) {
				game.DataPack pack = apdat.UnpackElements(sale[0]);
				if (pack != null && pack.type_ == game.DataPack.TYPE_ITEM) {
					pack.Get<ItemData>().AddShopSale(true, pack.num_);
				}
			}
			ChangeState(1);
		}
	}
}
