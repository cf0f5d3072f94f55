/*
 * Adapts the shared billing manager to this game. It supplies the product table, turns purchases
 * and gifts into in-game rewards, and undoes ad removal on cancel. GetInstance keeps one instance
 * in the base-class slot, and Init hands the table to the base Init. ExecuteApplyTask routes each
 * task to a talk or confirmation form, or straight to Provisioning or Cancel, and both of those
 * finish by calling the base implementation. CheckPlayingGame tells the base whether a game screen
 * is active.
 */
using System;
using java.io;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using system.billing.ui;
using data;

namespace system.billing
{
    public class MyBilling : BillingManager
    {
        // x.12.(8/15).
        public const int ITEM_AD_OFF = 0;
        /// <summary>
        /// These values equal the numbers in the first column of the matching wappen rows in the
        /// billing table.
        /// </summary>
        public const int ITEM_GOLD_WAPPEN = 20;
        public const int ITEM_PLATINUM_WAPPEN = 21;
        
        public const int MEDAL_MAX = -1;
        public const string MEDAL_PRODUCT = "medal";
        public const string BONUS_PRODUCT = "bonus";
        /// <summary>
        /// Extra medals that a bonus product adds on top of its purchased amount.
        /// </summary>
        public const int BONUS_MEDAL = 400;
		public const string PACK_PRODUCT = "pack";

        internal static IApplication app_;
		internal static global::form.FormManager fm_;
		internal static main.AppData apdat_;
        private MyBilling()
        {
            // Static fields shared with the other methods, filled once when GetInstance constructs
            // the instance.
            app_ = IApplication.GetCurrentApp();
			fm_ = (global::form.FormManager)app_.GetFormManager();
			apdat_ = main.AppData.GetInstance ();
            
            BASE64_PUBLIC_KEY = new SecureString("YOUR_BASE64_PUBLIC_KEY");
        }
        public static int SHOP_OWNER = 8;

		private string[][] GetBillingTable()
		{
			// Display names are localised through Language.LT only for Japanese; other languages
			// get fixed English names. The third column's product id has the form
			// type_value_suffix, which ApplyTask splits on underscores. For example,
			// medal_240_case0 gives type medal and value 240.
			bool lc_jp = Language.Japanese();

			string[][] recipes = new string[][]{
				new string[]{"00", "0010", "ad_off_case0", lc_jp?Language.LT("広告OFF"):"Remove ads", string.Empty, "0", string.Empty},
				// GPメダル
				new string[]{"10", "1100", "medal_240_case0", lc_jp?Language.LT("ＧＰメダル|枚|枚ｾｯﾄ"):"Medal||Medal", string.Empty, "0", string.Empty},
				new string[]{"11", "1100", "medal_700_case0", lc_jp?Language.LT("ＧＰメダル|枚|枚ｾｯﾄ"):"Medal||Medal", string.Empty, "0", string.Empty},
				new string[]{"12", "1100", "medal_1800_case0", lc_jp?Language.LT("ＧＰメダル|枚|枚ｾｯﾄ"):"Medal||Medal", string.Empty, "0", string.Empty},
				new string[]{"13", "1100", "medal_4000_case0", lc_jp?Language.LT("ＧＰメダル|枚|枚ｾｯﾄ"):"Medal||Medal", string.Empty, "0", string.Empty},
				new string[]{"14", "1100", "medal_6500_case0", lc_jp?Language.LT("ＧＰメダル|枚|枚ｾｯﾄ"):"Medal||Medal", string.Empty, "0", string.Empty},
				// x.12.(8/15).
				// パック.
				new string[]{"30", "1110", "bonus_100_case0", lc_jp?Language.LT("季節の得々ﾊﾟｯｸ"): "Bonus Pack", string.Empty, "0", string.Empty},
				new string[]{"31", "1100", "pack_500_case0", lc_jp?Language.LT("季節の得々ﾊﾟｯｸ"): "Bonus Pack", string.Empty, "0", string.Empty, "and"},
				new string[]{"32", "1100", "pack_120_case0", lc_jp?Language.LT("季節の得々ﾊﾟｯｸ"): "Bonus Pack", string.Empty, "0", string.Empty},
				// ゴールド・ワッペン
				new string[]{"20", "0110", "gldwpn_on_case0_00", lc_jp?Language.LT("ｺﾞｰﾙﾄﾞ･ﾜｯﾍﾟﾝ"):"Gold Wappen", string.Empty, "1", string.Empty},
				// プラチナ・ワッペン
				new string[]{"21", "0110", "pltwpn_on_case0_00", lc_jp?Language.LT("ﾌﾟﾗﾁﾅ･ﾜｯﾍﾟﾝ"):"Platinum Wappen", string.Empty, "1", string.Empty}
			};
			return recipes;
		}

        public static MyBilling GetInstance()
		{
			if (BillingManager.instance_ == null)
			{
				BillingManager.instance_ = new MyBilling ();
			}
			return (MyBilling)BillingManager.instance_;
        }

        public void Init()
        {
			// Builds the table fresh at this call, so the language in effect at Init decides the
			// display names.
			Init(GetBillingTable(), "medal,pack", new string[]{ "ad,gldwpn,pltwpn" });
        }

		// 課金/キャンセル処理の実行.
		public override bool ExecuteApplyTask(ApplyTask task)
		{
            // A gift with talk text pushes a talk form and is then provisioned immediately, and a
            // script gift starting with @ is provisioned without any form. Both return before the
            // type check.
            if (task.IsGift() && task.talkText_ != null)
            {
                fm_.Push(global::form.SubForm.MakeTalkForm(task.talkCharaId_, SecureString.ToString(task.talkText_), string.Empty));
                Provisioning(task);
				return true;
            }
            if (task.IsGiftScript())
            {
                Provisioning(task);
				return true;
            }

            // A provision task with notice_ goes to a confirmation form that holds the task in
            // applyTask_; without notice it is provisioned at once. Any type other than provision
            // or cancel does nothing but still returns true.
            if (task.type_ == ApplyTask.TYPE_PROVISION)
            {
                if (task.notice_)
                {
					global::form.SubForm form = new global::form.SubForm (163 );
					form . applyTask_ = task;
                    fm_.Push(form);
                }
                else
                {
                    Provisioning(task);
                }
            }
            else if (task.type_ == ApplyTask.TYPE_CANCEL)
            {
                Cancel(task);
            }
            return true;
		}

		// 課金アイテムのプロビジョニングを実行する.
		public override void Provisioning(ApplyTask task)
		{
			
			// Reads the type and the primary value; for example, medal_700 gives type medal and
			// value 700.
			string type = SecureString.ToString (task.provisionType_);
			int value = task.provisionValueI_.Get ();
			if (task.IsGiftScript ()) {
				// Queues the gift text without its leading @ as a compensation and pushes a form.
				// The type branches below are skipped.
				apdat_.compensations_.Add (task.gift_.Get().Substring(1));
				apdat_.Push(new global::form.SubForm(159));
            }
            else if (type.Equals("ad"))
            {
                FormBase form = fm_.GetTopForm();

                // Writes -1 to this touch slot and saves system data, ignoring save errors. Cancel
                // writes an orientation value into the same slot.
                form.SetTouchValue(720896, -1);
                try
                {
                    apdat_.SaveSystem();
                }
                catch (Exception)
                {
                }

                if (task.notice_)
                {
                    // With notice, an event form and three talk forms are pushed onto the form
                    // that was on top.
                    fm_.Push(form, global::form.SubForm.MakeEvent("0&" + BririlinText.LT("画面が広くなって<br>さらに<co=60,100,200>横回転</co>も<br>可能になりました!"), string.Empty));

                    fm_.Push(form, global::form.SubForm.MakeTalkForm(0, BririlinText.LT("無事に広告表示が解除されたようですね！"), string.Empty));
                    fm_.Push(form, global::form.SubForm.MakeTalkForm(0, BririlinText.LT("さらに、画面の回転に対応しました!!ﾒﾆｭｰ｢ｼｽﾃﾑ｣-｢設定変更｣から横回転のON/OFFが切り替えられます。"), string.Empty));
                    fm_.Push(form, global::form.SubForm.MakeTalkForm(0, BririlinText.LT("画面も変わって新しい気分で<br>経営を進めていきましょう!"), string.Empty));
                }
            }
            else if (type.Equals(MEDAL_PRODUCT))
            {
                // Adds the primary amount tied to the item, then the second x-separated number if
                // it is positive. For example, value text 500x50 adds 500 and then 50.
                apdat_.AddMedal(value, task.item_);
                if( task.GetProvisionValue(1)>0)
                {
                    apdat_.AddMedal(task.GetProvisionValue(1),0);
                }
            }
            else if (type.Equals(BONUS_PRODUCT))
            {
                apdat_.AddMedal(value, task.item_);
                // A bonus always adds BONUS_MEDAL (400) more, then any secondary amount, and then
                // resets the matching item's sale count to 0.
                apdat_.AddMedal(BONUS_MEDAL,0);
                if( task.GetProvisionValue(1)>0)
                {
                    apdat_.AddMedal(task.GetProvisionValue(1),0);
                }

                // x.12.(8/21) パックの特殊ボーナス.
                ItemData idata = apdat_.SearchProductItem((string)task.productId_);
                if (idata != null)
                {
                    idata.saleNum_ = 0;
                }
			} else if (type.Equals(PACK_PRODUCT)) {
				// x.13.(4/09) import.
				apdat_.AddMedal(value, task.item_);
				if( task.GetProvisionValue(1)>0) {
					apdat_.AddMedal(task.GetProvisionValue(1),0);
				}
				
				// x.13.(4/09) import.
				// パックの設定を参照して特殊ボーナスを与える.
				ItemData idata = apdat_.SearchProductItem((string)task.productId_);
				if (idata != null) {
					idata.saleNum_ = 0;
					
					game.Store store = game.Store.GetInstance ();
					// A pack also puts each gift entry's item and count into the store.
					game.DataPack[] packs = idata.GetBillingGift ();
					for (int i=0;i<packs.Length;i++) {
						store.Add (packs [i].Get<ItemData> (), packs [i].num_);
					}
				}
            }
			// Base provisioning runs for every type, including types not handled above.
			base.Provisioning(task);
		}

		// かまわずキャンセルを実行する.
		public override void Cancel(ApplyTask task)
		{
			string type = SecureString.ToString(task.provisionType_);
			int value = task.provisionValueI_.Get();

			if (type.Equals("ad"))
			{
				// When the screen is wider than tall, the orientation index moves forward by one
				// modulo 4, so 3 becomes 0. The value is then stored in the slot that provisioning
				// set to -1.
				int orientation = app_.GetOrientation();
				if (app_.GetWidth() > app_.GetHeight())
				{
					// 縦持ちで固定.
					orientation = (orientation +1)%4;
				}
				
				FormBase form = fm_.GetTopForm();

				form.SetTouchValue(720896, orientation);
				try
				{
					apdat_.SaveSystem();
				}
				catch (Exception)
				{
				}

			}
			base.Cancel(task);

		}

#region specialfunction
		public override bool CheckPlayingGame()
		{
			// Reports not playing during a form transition. Otherwise it is true if the base says
			// so, or if the top form is alive and its id is neither 0 nor 1.
			if ( fm_.IsFormChanging() ) {
                return false;
            }

            if (base.CheckPlayingGame())
            {
                return true;
            }

            FormBase form = fm_.GetForm(0);
            if (form != null && form.IsAlive())
            {
                int id = form.GetId();
                if (id != 0 && id != 1)
                {
                    return true;
                }
            }
            return false;
        }
#endregion


    }
}
