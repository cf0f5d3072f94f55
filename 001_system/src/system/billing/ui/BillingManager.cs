using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using bririlin.unity.native;
using bririlin.unity.util;
using java.io;
using java.lang;
using system.billing.util;

namespace system.billing.ui
{
	/// <summary>
	/// The billing engine: the items of the product table, indexed by id; the app store's
	/// purchases, each taken only when its signature checks out with BASE64_PUBLIC_KEY; and the
	/// queue of tasks (purchases, cancellations, gifts) that UpdateApplyTask hands to
	/// ExecuteApplyTask. The system save keeps the items and the queue, a game save the state of
	/// the game-only items.
	/// </summary>
	public class BillingManager
	{
		private const string PURCHASE_CGI = "purchase.php";

		protected static BillingManager instance_;

		public SecureString BASE64_PUBLIC_KEY;
		private BillingItem[] items_ = new BillingItem[0];
		private readonly List<ApplyTask> tasks_ = new List<ApplyTask>();
		private readonly HashSet<string> registered_ = new HashSet<string>();
		private bool registering_;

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

		public BillingItem[] GetItems()
		{
			return items_;
		}

		public BillingItem GetItem(int id)
		{
			return 0 <= id && id < items_.Length ? items_[id] : null;
		}

		/// <summary>The store's prices and the purchases it reports as owned.</summary>
		public void UpdateBillingItems(bool flag)
		{
			string[] ids = new string[items_.Length];
			for (int i = 0; i < ids.Length; i++) {
				ids[i] = items_[i] == null ? string.Empty : items_[i].GetProductId();
			}
			string[] prices = BillingPlugin.QueryPrices(ids);
			for (int i = 0; i < ids.Length; i++) {
				if (items_[i] != null && prices[i] != null) {
					items_[i].price_ = prices[i];
				}
			}
			UpdatePurchases();
		}

		/// <summary>Gives each item the purchase of it that the store reports, if its signature checks out.</summary>
		private void UpdatePurchases()
		{
			foreach (BillingItem item in items_) {
				item?.SetPurchase(null);
			}
			foreach (string[] owned in BillingPlugin.QueryPurchases()) {
				Purchase purchase = Verify(owned[0], owned[1]);
				BillingItem item = purchase == null ? null : Array.Find(items_, i => i != null && i.GetProductId() == purchase.productId_);
				if (item != null) {
					item.SetPurchase(purchase);
					if (!item.Check(BillingItem.FLAG_CONSUME)) {
						item.ChangeState(BillingItem.STATE_PURCHASED);
					}
				}
			}
		}

		/// <summary>The purchase, when signature is the store's signature of json by BASE64_PUBLIC_KEY; otherwise null.</summary>
		private Purchase Verify(string json, string signature)
		{
			try {
				using (RSA rsa = RSA.Create()) {
					rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(BASE64_PUBLIC_KEY.Get()), out int read);
					if (rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1)) {
						return new Purchase(json, signature);
					}
				}
			} catch (System.Exception e) {
				Log.Info("[billing] signature check: " + e.Message);
			}
			Log.Info("[billing] purchase refused: its signature does not check out");
			return null;
		}

		/// <summary>
		/// The store's purchase screen for the item. A purchase that checks out is queued, with its
		/// notice, and run; false when the user cancels or the store's answer does not check out.
		/// </summary>
		public bool StartPurchase(BillingItem item)
		{
			string[] r = BillingPlugin.LaunchPurchaseFlow(item.GetProductId());
			Purchase purchase = JInteger.ParseInt(r[0]) == BillingPlugin.RESULT_OK ? Verify(r[1], r[2]) : null;
			if (purchase == null || purchase.productId_ != item.GetProductId()) {
				return false;
			}
			item.SetPurchase(purchase);
			item.consuming_ = true;
			AddApplyTask(new ApplyTask(item, ApplyTask.TYPE_PROVISION, true));
			UpdateApplyTask(true);
			return true;
		}

		public virtual bool ExecuteApplyTask(ApplyTask task)
		{
			if (task.type_ == ApplyTask.TYPE_CANCEL) {
				Cancel(task);
			} else {
				Provisioning(task);
			}
			return true;
		}

		/// <summary>The item is provisioned; a consumable's purchase is consumed on the store. The task is done.</summary>
		public virtual void Provisioning(ApplyTask task)
		{
			BillingItem item = task.item_;
			if (item != null) {
				item.SetProvision(true);
				if (item.Check(BillingItem.FLAG_CONSUME) && item.GetPurchase() != null) {
					BillingPlugin.Consume(item.GetPurchase().token_);
					item.SetPurchase(null);
				}
				item.consuming_ = false;
			}
			RemoveApplyTask(task);
		}

		/// <summary>The item is no longer provisioned and is on sale again. The task is done.</summary>
		public virtual void Cancel(ApplyTask task)
		{
			BillingItem item = task.item_;
			if (item != null) {
				item.SetProvision(false);
				item.ChangeState(BillingItem.STATE_SALE);
				item.consuming_ = false;
			}
			RemoveApplyTask(task);
		}

		public virtual bool CheckPlayingGame()
		{
			return false;
		}

		/// <summary>
		/// Queues the store's purchases: a consumable's each time the store reports it, a permanent
		/// item's until it is provisioned; a permanent item provisioned but no longer owned is queued
		/// for cancellation. It is called on a worker thread.
		/// </summary>
		public void RegistApplyTask(bool notice)
		{
			UpdatePurchases();
			foreach (BillingItem item in items_) {
				if (item == null || item.consuming_) {
					continue;
				}
				bool owned = item.GetPurchase() != null;
				bool consume = item.Check(BillingItem.FLAG_CONSUME);
				if (owned && (consume || !item.CheckProvision(true))) {
					item.consuming_ = true;
					AddApplyTask(new ApplyTask(item, ApplyTask.TYPE_PROVISION, notice));
				} else if (!owned && !consume && item.CheckProvision(true)) {
					item.consuming_ = true;
					AddApplyTask(new ApplyTask(item, ApplyTask.TYPE_CANCEL, notice));
				}
			}
		}

		internal void AddApplyTask(ApplyTask task)
		{
			lock (tasks_) {
				if (!tasks_.Exists(t => t.Equals(task))) {
					tasks_.Add(task);
				}
			}
		}

		private void RemoveApplyTask(ApplyTask task)
		{
			lock (tasks_) {
				tasks_.Remove(task);
			}
		}

		/// <summary>
		/// Runs the queued tasks that are not already running. Those that change the game (gifts,
		/// game-only items) wait, with game false or while no game is open and played (the splash
		/// screen, whose id is neither 0 nor 1, counts as playing for CheckPlayingGame).
		/// </summary>
		public void UpdateApplyTask(bool game)
		{
			ApplyTask[] tasks;
			lock (tasks_) {
				tasks = tasks_.ToArray();
			}
			foreach (ApplyTask task in tasks) {
				if (task.lock_ || (task.IsGameApply() && !(game && main.AppData.GetInstance().save_ != null && CheckPlayingGame()))) {
					continue;
				}
				task.lock_ = true;
				ExecuteApplyTask(task);
			}
		}

		/// <summary>Whether the store holds a purchase that is not yet queued ("未消費").</summary>
		public bool CheckNextConsume()
		{
			return Array.Exists(items_, i => i != null && !i.consuming_ && i.GetPurchase() != null
				&& (i.Check(BillingItem.FLAG_CONSUME) || !i.CheckProvision(true)));
		}

		/// <summary>
		/// Sends the store's purchases that the game server has not yet had (JSON and signature), at
		/// the start of a logged-in connection; its own connections do not start it again.
		/// </summary>
		public void ConnectRegistMarketPurchase()
		{
			if (registering_) {
				return;
			}
			registering_ = true;
			try {
				BririlinService service = BririlinService.GetInstance();
				foreach (BillingItem item in items_) {
					Purchase p = item?.GetPurchase();
					if (p == null || registered_.Contains(p.token_)) {
						continue;
					}
					ByteArrayOutputStream os = new ByteArrayOutputStream();
					StreamUtil.WriteString(os, p.originalJson_);
					StreamUtil.WriteString(os, p.signature_);
					if (service.Connect(PURCHASE_CGI + service.MakeQuery("friendid", service.GetFriendId()), os.ToByteArray()) != null) {
						registered_.Add(p.token_);
					}
				}
			} finally {
				registering_ = false;
			}
		}

		/// <summary>The end of the app: the next GetInstance makes a new manager.</summary>
		public void Finish()
		{
			instance_ = null;
		}

		/// <summary>The system block: the items that are not game-only, then the queue.</summary>
		public void Load(byte[] block)
		{
			ByteArrayInputStream bais = new ByteArrayInputStream(block);
			LoadItems(bais, false);
			lock (tasks_) {
				tasks_.Clear();
				for (int n = StreamUtil.ReadInt(bais); n > 0; n--) {
					ApplyTask task = new ApplyTask();
					task.Deserialize(bais);
					tasks_.Add(task);
				}
			}
		}

		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			WriteItems(os, false);
			lock (tasks_) {
				StreamUtil.WriteInt(os, tasks_.Count);
				foreach (ApplyTask task in tasks_) {
					task.Serialize(os);
				}
			}
			return os.ToByteArray();
		}

		/// <summary>A new game owns none of the game-only items, unless it takes over the last one's.</summary>
		public void NewGame(bool take)
		{
			foreach (BillingItem item in items_) {
				if (!take && item != null && item.Check(BillingItem.FLAG_GAMEONLY)) {
					item.SetProvision(false);
				}
			}
		}

		/// <summary>The game block: the game-only items.</summary>
		public void LoadGame(byte[] block)
		{
			LoadItems(new ByteArrayInputStream(block), true);
		}

		public byte[] WriteGame()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			WriteItems(os, true);
			return os.ToByteArray();
		}

		private void LoadItems(InputStream stream, bool gameOnly)
		{
			foreach (BillingItem item in items_) {
				if (item != null && item.Check(BillingItem.FLAG_GAMEONLY) == gameOnly) {
					item.Deserialize(stream);
				}
			}
		}

		private void WriteItems(OutputStream os, bool gameOnly)
		{
			foreach (BillingItem item in items_) {
				if (item != null && item.Check(BillingItem.FLAG_GAMEONLY) == gameOnly) {
					item.Serialize(os);
				}
			}
		}
	}
}
