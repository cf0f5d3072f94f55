/*
 * Holds one purchasable item's catalogue data and its runtime purchase state. Init must run first:
 * it stores the catalogue values and splits the product ID on underscores to derive a provision
 * type, a provision value, a test-product marker and an optional series name and number. Flag
 * bits, sale state, provision and consuming status can change later; Serialize and Deserialize
 * save and restore these as a four-value record. CheckProvision asks the BillingManager singleton
 * whether a game is running, which affects game-only items.
 */
using bririlin.unity.util;

namespace system.billing.ui
{
    using System.Text.RegularExpressions;
    using system.billing.util;
    using java.io;
    using java.lang;
    using bririlin.unity;

    /// <summary>
    /// 課金アイテム
    /// </summary>
    public class BillingItem
    {
        /// <summary>
        /// Init stores the type argument in type_ as given, without checking it against these
        /// values.
        /// </summary>
        public const int TYPE_INAPP = 0;
        public const int TYPE_SUBSCRIPTION = 1;

        internal int id_;
        internal SecureString productId_;
        internal string name_;
        internal int type_;
        internal string price_;
        internal string explain_;
        internal SecureInt flag_ = new SecureInt();
        internal SecureInt state_ = new SecureInt();
        internal bool provision_;
        internal Purchase purchase_;
        internal bool purchaseNow_;
        internal SecureString provisionType_;
        /// <summary>
        /// Raw second underscore segment of the product ID; provisionValueI_ holds its numeric
        /// reading.
        /// </summary>
        internal SecureString provisionValueS_;
        internal SecureInt provisionValueI_ = new SecureInt();
        internal bool testProduct_;
        internal bool consuming_;
        internal bool recovery_;
        /// <summary>
        /// Stays null, and seriesNumber_ stays -1, unless the product ID has more than three
        /// segments.
        /// </summary>
        internal SecureString seriesName_;
        internal SecureInt seriesNumber_ = new SecureInt();

        /// <summary>
        /// 限定アイテムの課金状態
        /// </summary>
        public const int STATE_SALE = 0;
        /// <summary>
        /// 限定アイテムの課金状態
        /// </summary>
        public const int STATE_PURCHASED = 1;

        /** 消費型アイテムを示すフラグビット */
        public const int FLAG_CONSUME = 0x1;
        /** ゲーム内で所持を課金プロセスと分けるフラグビット */
        public const int FLAG_GAMEONLY = 0x2;
        /** サーバ側に入荷していないアイテムを示すフラグビット */
	public const int FLAG_NOTSALE = 0x4;
        /** 新商品を示すフラグビット */
        public const int FLAG_NEW = 0x8;

        public BillingItem()
        {
        }

        public virtual void Init(
            int id, int flag, string productId, string name, string price, int type, string explain)
        {
            this.id_ = id;
            // Holds the FLAG_ bits that Check, On and Off work on.
            this.flag_ = new SecureInt(flag);
            this.productId_ = SecureString.ValueOf(productId);
            this.name_ = name == null ? string.Empty : name;
            this.type_ = type;
            this.price_ = price == null ? string.Empty : price;
            this.explain_ = explain == null ? string.Empty : explain;
            this.state_ = new SecureInt(STATE_SALE);
            this.provision_ = false;
            this.consuming_ = false;
            this.seriesName_ = null;
            this.seriesNumber_ = new SecureInt(-1);
            // GetPlatformProductID returns its argument unchanged, so the ID only goes through the
            // SecureString casts here.
            this.productId_ = (SecureString) GetPlatformProductID((string) this.productId_);
            if (productId != null)
            {
                // For example, "coin_100_base" splits to ["coin","100","base"]: index becomes 2
                // and testProduct_ is true, the type is "coin", the value text is "100" and the
                // number is 100; with only three segments there is no series.
                var productNames = StringUtil.Split(productId, "_");
                int index = productNames.Length;
                for (int i = 0; i < productNames.Length; i++)
                {
                    // The scan stops at the first segment starting with "base" or "case"; index
                    // marks that segment, or stays at the segment count if none is found.
                    if (productNames[i].StartsWith("base") || productNames[i].StartsWith("case"))
                    {
                        this.testProduct_ = productNames[i].StartsWith("base");
                        index = i;
                        break;
                    }
                }
                if (0 < productNames.Length)
                    this.provisionType_ = SecureString.ValueOf(productNames[0]);
                // A value segment is taken only if the marker is not at position 0 or 1. For
                // example, "base_x" gives index 0, so it has no value.
                if (2 <= index)
                    this.provisionValueS_ = SecureString.ValueOf(productNames[1]);
                if ((object) this.provisionValueS_ != null)
                {
                    this.provisionValueI_ = new SecureInt(0);
                    // "on" and "off" map to 1 and 0; any other text is read for digits.
                    if (this.provisionValueS_.Equals("on"))
                        this.provisionValueI_ = new SecureInt(1);
                    else if (this.provisionValueS_.Equals("off"))
                        this.provisionValueI_ = new SecureInt(0);
                    else
                    {
                        try
                        {
                            // Only the first run of digits counts, so "3x5" gives 3; if parsing
                            // throws, the exception is swallowed and the value stays 0.
                            var matcher = Regex.Match(SecureString.ToString(this.provisionValueS_), "([0-9]+)");
                            if (matcher.Success)
                                this.provisionValueI_ = new SecureInt(JInteger.ParseInt(matcher.Groups[1].Value));
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
                // Four or more segments form a series. For example, "item_set_a_2" gives the
                // series name "item_set_a" and the number 2.
                if (3 < productNames.Length)
                {
                    this.seriesName_ = SecureString.ValueOf(productNames[0] + "_" + productNames[1] + "_" + productNames[2]);
                    this.seriesNumber_ = new SecureInt(JInteger.ParseInt(productNames[3]));
                }
            }
        }

        public int GetId()
        {
            return this.id_;
        }

        public string GetProductId()
        {
            return SecureString.ToString(this.productId_);
        }

        public string GetName()
        {
            return this.name_;
        }

        public int GetItemType()
        {
            return this.type_;
        }

        public string GetPrice()
        {
            return this.price_;
        }

        public string GetExplain()
        {
            return this.explain_;
        }

        public int GetState()
        {
            return this.state_.Get();
        }

        /**
        * 限定アイテムの課金状態を変更する．
        */
        internal void ChangeState(int state)
        {
            this.state_ = new SecureInt(state);
        }

        /**
        * プロビジョニングのタイプを返す
        */
        public string GetProvisionType()
        {
            return SecureString.ToString(this.provisionType_);
        }

        /**
        * プロビジョニングの個数を返す
        */
        public int GetProvisionValue(int index = 0)
        {
            // Index 0 returns the value parsed in Init. Other indices split the value text on 'x':
            // "3x5" with index 1 gives 5, and index 2 gives 0.
            if (index == 0)
                return this.provisionValueI_.Get();
            string[] values = SecureString.ToString(this.provisionValueS_).Split('x');
            if (index < values.Length)
            {
                return int.Parse(values[index]);
            }
            return 0;
        }

        public string GetProvisionValueText()
        {
            return SecureString.ToString(this.provisionValueS_);
        }

        public string GetSeriesName()
        {
            return SecureString.ToString(this.seriesName_);
        }

        public int GetSeriesNumber()
        {
            return this.seriesNumber_.Get();
        }

        /**
        * テストプロダクトかどうかをチェックする．
        */
        public bool CheckTestProduct()
        {
            return this.testProduct_;
        }

        /**
        * プロビジョニング状態を返す
        * @param boolean force 強制フラグ
        */
        public bool CheckProvision(bool force = false)
        {
            // Force skips the game-only check and returns the stored flag directly.
            if (force)
                return provision_;

            BillingManager manager = BillingManager.GetInstance();
            // A game-only item reads as not provisioned whenever the manager reports that no game
            // is being played, even if provision_ is true.
            if (Check(FLAG_GAMEONLY) && !manager.CheckPlayingGame())
            {
                return false;
            }
            return provision_;
        }

        /**
        * プロビジョニング状態を変更する
        */
        public void SetProvision(bool provision)
        {
            this.provision_ = provision;
        }

        public Purchase GetPurchase()
        {
            return this.purchase_;
        }

        public void SetPurchase(Purchase purchase)
        {
            this.purchase_ = purchase;
        }

        /**
        * ビットが立っているかチェック．
        */
        public bool Check(int bit)
        {
            // True if any bit in the mask is set, so passing several bits tests for at least one
            // of them.
            return (this.flag_.Get() & bit) != 0;
        }

        /**
        * ビットを設定する
        */
        public void On(int bit)
        {
            this.flag_ = new SecureInt(this.flag_.Get() | bit);
        }

        /**
        * ビットをクリアする
        */
        public void Off(int bit)
        {
            this.flag_ = new SecureInt(this.flag_.Get() & ~bit);
        }

        /**
        * データをシリアライズする
        */
        public virtual void Serialize(OutputStream os)
        {
            // The record is the state byte, the flag byte, provision and consuming, in that order.
            // The byte casts keep only the low 8 bits, which hold all four FLAG_ bits.
            StreamUtil.WriteByte(os, (byte) state_.Get());
            StreamUtil.WriteByte(os, (byte) flag_.Get());
            StreamUtil.WriteBoolean(os, provision_);
            StreamUtil.WriteBoolean(os, consuming_);
        }

        /**
        * データをデシリアライズする
        */
        public virtual void Deserialize(InputStream stream)
        {
            // The reads must follow the same order as Serialize.
            state_ = new SecureInt((int) StreamUtil.ReadByte(stream));
            int f = StreamUtil.ReadByte(stream);
            provision_ = StreamUtil.ReadBoolean(stream);
          consuming_ = StreamUtil.ReadBoolean(stream);
            // Only FLAG_NEW is restored from the saved flags, and the other bits come from Init.
            // For example, current flags 0x3 and saved flags 0x9 give 0x3 | 0x8 = 0xB.
            flag_ = new SecureInt(BitUtil.Off(flag_.Get(), FLAG_NEW) | (f & FLAG_NEW));
        }

        /// <summary>
        /// Returns the ID unchanged; Init passes every product ID through this method.
        /// </summary>
        public static string GetPlatformProductID(string productID)
        {
            return productID;
        }
    }
}
