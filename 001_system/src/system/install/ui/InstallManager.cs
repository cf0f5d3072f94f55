using System.Collections.Generic;
using java.io;
using bririlin.unity.form;
using bririlin.unity.util;

namespace system.install.ui
{
	/// <summary>
	/// The install bonus: medals for installing a campaign app. Once a run, as the game screen
	/// opens, it asks the install-bonus screen of the native side for a bonus; the system save keeps
	/// the bonuses received, and one is received only once.
	/// </summary>
	public class InstallManager
	{
		private const int REQUEST_CODE = 1;

		public class GameAppliState
		{
			public int gid_;
			public int flag_;
		}

		protected static InstallManager instance_;

		public int LAYOUT_ID;
		public string BONUS_NAME;
		public int BONUS_MAX;
		protected FormManagerBase fm_;
		protected main.AppData apdat_;
		private readonly List<int> received_ = new List<int>();
		private bool launched_;

		protected InstallManager()
		{
		}

		public static InstallManager GetInstance()
		{
			return instance_;
		}

		/// <summary>Rows of { price, rate }.</summary>
		internal virtual int[][] GetBonusItemRateTable()
		{
			return new int[0][];
		}

		public virtual void Init()
		{
			fm_ = FormManagerBase.GetInstance();
			apdat_ = main.AppData.GetInstance();
			received_.Clear();
			launched_ = false;
		}

		public void LaunchBonusFlow()
		{
			if (launched_) {
				return;
			}
			launched_ = true;
			new IbHelper().LaunchBonusFlow(IbHelper.INTENT_ACTION_INSTALL_BONUS, REQUEST_CODE, OnBonusFinished, null);
		}

		private void OnBonusFinished(IbResult result, BonusItem bonus)
		{
			bool ok = result.IsSuccess() && bonus != null;
			if (result.GetResponse() == IbHelper.RESPONSE_RESULT_BONUS_ALREADY_RECEIVED || ok && (bonus.GetState() != 0 || received_.Contains(bonus.GetGid()))) {
				apdat_.AddPopupMessage(0, Language.LT("このｲﾝｽﾄｰﾙ特典は受け取り済みです"));
				return;
			}
			if (!ok) {
				Log.Info("install bonus: " + result.GetResponse() + " " + result.GetMessage());
				return;
			}
			ExecuteApplyBonus(bonus);
			apdat_.SaveGame(false, true);
		}

		public virtual bool ExecuteApplyBonus(BonusItem item)
		{
			Provisioning(item);
			return true;
		}

		public virtual void Provisioning(BonusItem item)
		{
			received_.Add(item.GetGid());
		}

		public void Load(byte[] block)
		{
			ByteArrayInputStream bais = new ByteArrayInputStream(block);
			received_.Clear();
			for (int n = StreamUtil.ReadInt(bais); n > 0; n--) {
				received_.Add(StreamUtil.ReadInt(bais));
			}
		}

		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			StreamUtil.WriteInt(os, received_.Count);
			foreach (int gid in received_) {
				StreamUtil.WriteInt(os, gid);
			}
			return os.ToByteArray();
		}

		/// <summary>A bonus is the player's, not a game's: a new game and the game save leave it alone.</summary>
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
