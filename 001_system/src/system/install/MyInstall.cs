/*
 * Configures the install-bonus manager for this app and credits bonuses to the player. GetInstance
 * lazily creates the shared InstallManager singleton. ExecuteApplyBonus caps the bonus, queues a
 * form showing the amount, then calls Provisioning. Provisioning adds the capped amount as medals
 * while the coin cap is swapped out, then hands over to the base class. GetBonusFromPrice turns a
 * price into a bonus using the rate table.
 */
using form;
using bririlin.unity.form;
using system.coin;
using system.install.ui;

namespace system.install
{
    using SecureInt = bririlin.unity.util.SecureInt;
    using Language = bririlin.unity.util.Language;

    public class MyInstall : InstallManager
    {
        /// <summary>
        /// Private so instances come only from GetInstance; the cap of 9999 set here is what
        /// ClampBonusValue applies later.
        /// </summary>
        private MyInstall()
        {
            LAYOUT_ID = 0;
            BONUS_NAME = Language.LT("メダル", string.Empty);
            BONUS_MAX = 9999;
        }

        internal override int[][] GetBonusItemRateTable()
        {
            // Layout 99 yields a single one-element row, which GetBonusFromPrice skips, so any
            // price then gives 0.
            if (LAYOUT_ID == 99)
                return new int[][] {
                    new int[] { 2 } // test
                };

            // Each row is {divisor, rate}: a zero first entry is the free-price row, and a
            // positive one scales a paid price.
            return new int[][] {
                new int[] { 0, 1000 },
                new int[] { 100,  300 }, // 本日まで
            };
        }

        /// <summary>
        /// インストール特典 取得
        /// </summary>
        /// <returns></returns>
        new public static MyInstall GetInstance()
        {
            // The instance lives in the base class field, so if another InstallManager subclass
            // set it first, the cast below throws InvalidCastException.
            if (InstallManager.instance_ == null)
                InstallManager.instance_ = new MyInstall();
            return (MyInstall)InstallManager.instance_;
        }
        
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// インストール特典 処理実行
        /// </summary>
        /// <param name="item"></param>
        public override bool ExecuteApplyBonus(BonusItem item)
        {
            item.ClampBonusValue(BONUS_MAX);
            SubForm sub = new SubForm(164);
            sub.value1_ = item.GetBonusValue();
            fm_.Push(sub);
            
            // Provisioning clamps again; clamping is idempotent, so the amount shown in the form
            // and the amount credited match.
            Provisioning(item);
            return true;
        }
        
        /// <summary>
        /// インストール特典 処理実行前（配信中の処理）
        /// </summary>
        /// <param name="item"></param>
        public override void Provisioning(BonusItem item)
        {

            item.ClampBonusValue(BONUS_MAX);
            MyCoin coin = MyCoin.GetInstance();
            int coinMax = (int)coin.COIN_MAX;
            // COIN_MAX is replaced with -1 only while AddMedal runs; the finally block restores
            // the saved limit even if AddMedal throws.
            try {
                coin.COIN_MAX = (SecureInt)(-1); 
                apdat_.AddMedal(item.GetBonusValue(), 2);
            }
            finally { coin.COIN_MAX = (SecureInt)coinMax; }

            base.Provisioning(item);
        }
        public int GetBonusFromPrice(int price)
        {
            int[][] rateTable = GetBonusItemRateTable();
            // Rows are tried in order and the first matching one wins. With the default table,
            // price 0 hits the first row: 1000 / 100 = 10. Price 500 skips the first row and uses
            // the second: 500 * 300 / 100 / 100 = 15, with integer division.
            for (int j = 0; j < rateTable.Length; j++)
            {
                if (rateTable[j].Length <= 1)
                {
                }
                else if (price == 0 && rateTable[j][0] == 0)
                {
                    return rateTable[j][1] / 100;
                }
                else if (price > 0 && rateTable[j][0] > 0)
                {
                    return price * rateTable[j][1] / rateTable[j][0] / 100;
                }
            }
            return 0;
        }

    }
}
