using System.Collections.Generic;
using java.io;
using bririlin.unity.util;
using system.coin.ui;

namespace system.coin
{
	/// <summary>
	/// The medals: the cap on the count, the bought sets (kept in the system save and sent to the
	/// server as the payment record) and the log of changes (kept in the game save).
	/// </summary>
	public class MyCoin
	{
		private const string PAYMENT_CGI = "payment.php";

		/// <summary>The log's names of the medal sources and spending reasons, by type.</summary>
		public static readonly string[] LOGTYPENAMES = {
			"ボーナス", "購入", "インストール", "補填", "ギフト", "返却", "その他", "建設",
			"研究", "改築", "宝くじ", "ショップ", "補充", "抽選", "スピードアップ", "体力回復",
			"修理", "育成", "登録", "贈り物",
		};

		private static MyCoin instance_;

		/// <summary>The most medals one may hold; -1 for no cap.</summary>
		public SecureInt COIN_MAX = new SecureInt(-1);
		private readonly List<CoinSet> coinList_ = new List<CoinSet>();
		private readonly List<CoinLogRecord> log_ = new List<CoinLogRecord>();

		public static MyCoin GetInstance()
		{
			if (instance_ == null) {
				instance_ = new MyCoin();
			}
			return instance_;
		}

		public void Init()
		{
			coinList_.Clear();
			log_.Clear();
		}

		public List<CoinSet> GetCoinList()
		{
			return coinList_;
		}

		/// <summary>The bought medals still held: what is left of the sets in their period.</summary>
		public int GetPayCoin()
		{
			int n = 0;
			foreach (CoinSet set in coinList_) {
				n += set.Expiration ? 0 : (int)set.Num;
			}
			return n;
		}

		/// <summary>The medals held that were not bought.</summary>
		public int GetFreeCoin()
		{
			return main.AppData.ClampMin(main.AppData.GetInstance().GetMedal() - GetPayCoin(), 0);
		}

		public List<CoinLogRecord> GetLog()
		{
			return log_;
		}

		/// <summary>Keeps a set of medals bought with a billing item.</summary>
		public void AddCoinSet(int itemId, int num, long timeMillis)
		{
			CoinSet set = new CoinSet();
			set.ItemId = itemId;
			set.Num = new SecureInt(num);
			set.PurchaseTime = new SecureLong(timeMillis);
			coinList_.Add(set);
		}

		/// <summary>Takes n spent medals off the sets in their period, the oldest first.</summary>
		public void UseCoin(int n)
		{
			foreach (CoinSet set in coinList_) {
				if (n <= 0) {
					return;
				}
				int used = set.Expiration ? 0 : main.AppData.ClampMax(n, (int)set.Num);
				set.Num = new SecureInt((int)set.Num - used);
				n -= used;
			}
		}

		/// <summary>Records a change of the medal count; type is the medal source or spending reason.</summary>
		public void AddLog(int type, int before, int after, long timeMillis)
		{
			CoinLogRecord r = new CoinLogRecord();
			r.Type = type;
			r.Before = new SecureInt(before);
			r.After = new SecureInt(after);
			r.Time = new SecureLong(timeMillis);
			log_.Add(r);
		}

		/// <summary>Sends the bought sets (item id, medals left, time); with skipEmpty, none send nothing.</summary>
		public void SendPaymentRecord(bool skipEmpty)
		{
			system.BririlinService service = system.BririlinService.GetInstance();
			if (!service.CheckUserId() || (skipEmpty && coinList_.Count == 0)) {
				return;
			}
			service.Connect(PAYMENT_CGI + service.MakeQuery("friendid", service.GetFriendId()), Write());
		}

		public void Load(byte[] block)
		{
			ByteArrayInputStream bais = new ByteArrayInputStream(block);
			coinList_.Clear();
			for (int n = StreamUtil.ReadInt(bais); n > 0; n--) {
				int itemId = StreamUtil.ReadInt(bais);
				int num = StreamUtil.ReadInt(bais);
				AddCoinSet(itemId, num, StreamUtil.ReadLong(bais));
			}
		}

		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, coinList_.Count);
			foreach (CoinSet set in coinList_) {
				StreamUtil.WriteInt(os, set.ItemId);
				StreamUtil.WriteInt(os, set.Num.Get());
				StreamUtil.WriteLong(os, set.PurchaseTime.Get());
			}
			return os.ToByteArray();
		}

		/// <summary>The log belongs to the game played: a new game starts it empty unless it takes over the last one.</summary>
		public void NewGame(bool take)
		{
			if (!take) {
				log_.Clear();
			}
		}

		public void LoadGame(byte[] block)
		{
			ByteArrayInputStream bais = new ByteArrayInputStream(block);
			log_.Clear();
			for (int n = StreamUtil.ReadInt(bais); n > 0; n--) {
				int type = StreamUtil.ReadInt(bais);
				int before = StreamUtil.ReadInt(bais);
				int after = StreamUtil.ReadInt(bais);
				AddLog(type, before, after, StreamUtil.ReadLong(bais));
			}
		}

		public byte[] WriteGame()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, log_.Count);
			foreach (CoinLogRecord r in log_) {
				StreamUtil.WriteInt(os, r.Type);
				StreamUtil.WriteInt(os, r.Before.Get());
				StreamUtil.WriteInt(os, r.After.Get());
				StreamUtil.WriteLong(os, r.Time.Get());
			}
			return os.ToByteArray();
		}
	}
}
