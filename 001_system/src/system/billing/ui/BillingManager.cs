using System.Collections.Generic;
using java.io;
using java.lang;
using bririlin.unity.util;

namespace system.billing.ui
{
	/// <summary>
	/// The billing engine: the items of the product table, indexed by id, and the queue of tasks
	/// (purchases, cancellations, gifts) that UpdateApplyTask hands to ExecuteApplyTask. The system
	/// save keeps each item's state and the queue.
	/// </summary>
	public class BillingManager
	{
		protected static BillingManager instance_;

		public SecureString BASE64_PUBLIC_KEY;
		private BillingItem[] items_ = new BillingItem[0];
		private readonly List<ApplyTask> tasks_ = new List<ApplyTask>();

		protected BillingManager()
		{
		}

		public static BillingManager GetInstance()
		{
			return instance_;
		}

		/// <summary>Rows of { id, flag digits (the first is bit 0), product id, name, price, type, explain }.</summary>
		public void Init(string[][] table, string types, string[] typeGroups)
		{
			int max = -1;
			foreach (string[] row in table) {
				max = System.Math.Max(max, JInteger.ParseInt(row[0]));
			}
			items_ = new BillingItem[max + 1];
			foreach (string[] row in table) {
				int flag = 0;
				for (int i = 0; i < row[1].Length; i++) {
					flag |= row[1][i] == '1' ? 1 << i : 0;
				}
				BillingItem item = new BillingItem();
				item.Init(JInteger.ParseInt(row[0]), flag, row[2], row[3], row[4], JInteger.ParseInt(row[5]), row[6]);
				items_[item.GetId()] = item;
			}
		}

		/// <summary>The item of an id, or null.</summary>
		public BillingItem GetItem(int id)
		{
			return id >= 0 && id < items_.Length ? items_[id] : null;
		}

		public BillingItem[] GetItems()
		{
			return items_;
		}

		public virtual bool ExecuteApplyTask(ApplyTask task)
		{
			Provisioning(task);
			return true;
		}

		public virtual void Provisioning(ApplyTask task)
		{
			if (task.item_ != null) {
				task.item_.SetProvision(true);
			}
			tasks_.Remove(task);
		}

		public virtual void Cancel(ApplyTask task)
		{
			if (task.item_ != null) {
				task.item_.SetProvision(false);
			}
			tasks_.Remove(task);
		}

		public virtual bool CheckPlayingGame()
		{
			return false;
		}

		/// <summary>The store's prices; the store reports none.</summary>
		public void UpdateBillingItems(bool flag)
		{
		}

		/// <summary>The store's unconsumed purchases as tasks; the store reports none.</summary>
		public void RegistApplyTask(bool flag)
		{
		}

		public void UpdateApplyTask(bool flag)
		{
			foreach (ApplyTask task in tasks_.ToArray()) {
				ExecuteApplyTask(task);
			}
		}

		public bool CheckNextConsume()
		{
			return tasks_.Count > 0;
		}

		/// <summary>Registers the store's purchases with the game server; the store reports none.</summary>
		public void ConnectRegistMarketPurchase()
		{
		}

		/// <summary>The end of the app: the next GetInstance makes a new manager.</summary>
		public void Finish()
		{
			instance_ = null;
		}

		public void Load(byte[] block)
		{
			ByteArrayInputStream bais = new ByteArrayInputStream(block);
			foreach (BillingItem item in items_) {
				if (item != null) {
					item.Deserialize(bais);
				}
			}
			tasks_.Clear();
			for (int n = StreamUtil.ReadInt(bais); n > 0; n--) {
				ApplyTask task = new ApplyTask();
				task.Deserialize(bais);
				tasks_.Add(task);
			}
		}

		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			foreach (BillingItem item in items_) {
				if (item != null) {
					item.Serialize(os);
				}
			}
			StreamUtil.WriteInt(os, tasks_.Count);
			foreach (ApplyTask task in tasks_) {
				task.Serialize(os);
			}
			return os.ToByteArray();
		}

		public void NewGame(bool take)
		{
		}

		public void LoadGame(byte[] block)
		{
		}

		public byte[] WriteGame()
		{
			return new byte[0];
		}
	}
}
