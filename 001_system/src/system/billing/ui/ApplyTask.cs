/*
 * Describes one pending billing action: provisioning or cancelling a store item, or applying a
 * gift string. The constructors and Deserialize all go through Init. Init copies item details into
 * secure fields or parses a gift string into talk text, a script marker, or a product id with type
 * and value, and looks up a display name when none is given. Serialize writes only the item id,
 * gift text, type and notice flag, and Deserialize rebuilds the remaining fields by running Init
 * again.
 */
using System;
using java.io;
using java.lang;
using bririlin.unity.system;
using bririlin.unity.util;
using java.util;
using bririlin.unity.ui;

namespace system.billing.ui
{
    public class ApplyTask
    {
        public const int TYPE_PROVISION = 0;
        public const int TYPE_CANCEL = 1;

        /// <summary>
        /// Stays null for gift tasks and for ids that Deserialize cannot map.
        /// </summary>
        public BillingItem item_;
        
        public SecureString gift_;
        public bool notice_;
        /// <summary>
        /// Init always resets this flag to false.
        /// </summary>
        public bool lock_;
        public int type_;

        // 下段は item だとはダブる情報.
        public SecureString name_;
        public SecureString productId_;
        public SecureString provisionType_;
        public SecureString provisionValueS_;
        public SecureInt provisionValueI_ = new SecureInt();
        public int talkCharaId_;
        public SecureString talkText_;
        
        public ApplyTask()
        {
        }

        // 通常アイテムを作る.
        public ApplyTask(BillingItem item, int type, bool notice)
        {
            // A store item task carries an empty gift string, so IsGift is false for it.
            Init(item, string.Empty, type, notice);
        }

        // プレゼントコードを作る.
        public ApplyTask(string gift)
        {
            // A gift task always has the provision type with notice on.
            Init(null, gift, TYPE_PROVISION, true);
        }

        private void Init(BillingItem billingItem, string gift, int type, bool notice)
        {
            item_ = billingItem;
            // A null gift becomes an empty string, so the length checks in IsGift and below never
            // see null.
            gift_ = new SecureString(gift == null ? string.Empty : gift);
			type_ = type;
            notice_ = notice;
            lock_ = false;
            
            name_ = new SecureString(string.Empty);
            productId_ = new SecureString(string.Empty);
            provisionType_ = new SecureString(string.Empty);
            provisionValueS_ = new SecureString(string.Empty);
            provisionValueI_ = new SecureInt(0);
            
            // Item details take precedence; the gift string is parsed only when no item is given.
            if (item_ != null)
            {
                name_ = new SecureString(item_.GetName());
                productId_ = new SecureString(item_.GetProductId());
                provisionType_ = new SecureString(item_.GetProvisionType());
                provisionValueS_ = new SecureString(item_.GetProvisionValueText());
                provisionValueI_ = new SecureInt(item_.GetProvisionValue(0));
            }
            else if (gift_.Length() > 0)
            {
                // A tab splits the gift into a character id and talk text, and only the first two
                // parts are used. For example, 3, a tab, then Hello gives id 3 with text Hello.
                if (gift_.IndexOf(9) != -1) // tabの文字コード.
                {
                    // 特別プレゼント.
                    string[] vs = bririlin.unity.util.StringUtil.Split(gift_.ToString(), "\t");
                    talkCharaId_ = JInteger.ParseInt(vs[0]);
                    talkText_ = new SecureString(vs[1]);
                }
				else {
					// Gifts starting with @ keep every parsed field empty. Provisioning reads the
					// gift text itself.
					if( gift_.StartsWith("@") ) {
						// apdat に追加する形式.
					}
					else
					{
	                    // 課金IDからtypeとvalueを回収する.
	                    string[] vs = bririlin.unity.util.StringUtil.Split(gift_.ToString(), ",");
	                    // Otherwise the gift is a product id with an optional comma-separated
	                    // name, and the product id splits on underscores. For example,
	                    // medal_240_case0,Medal gives type medal, value text 240 and name Medal.
	                    productId_ = new SecureString(vs[0]);
	                    if (1 < vs.Length)
	                    {
	                        name_ = new SecureString(vs[1]);
	                    }

	                    vs = bririlin.unity.util.StringUtil.Split(productId_.Get(), "_");
	                    if (0 < vs.Length)
	                    {
	                        provisionType_ = new SecureString(vs[0]);
	                    }
	                    if (1 < vs.Length)
	                    {
	                        provisionValueS_ = new SecureString(vs[1]);
	                    }
	                    
	                    try
	                    {
	                        // on maps to 1 and off to 0; anything else uses its first run of
	                        // digits, so 500x50 gives 500. Without digits, or on a parse error,
	                        // the value stays 0.
	                        if (provisionValueS_.Equals("on"))
	                        {
	                            provisionValueI_ = new SecureInt(1);
	                        }
	                        else if (provisionValueS_.Equals("off"))
	                        {
	                            provisionValueI_ = new SecureInt(0);
	                        }
	                        else
	                        {
	                            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(provisionValueS_.Get(), "([0-9]+)");
	                            if (m.Success)
	                            {
	                                provisionValueI_ = new SecureInt(JInteger.ParseInt(m.Groups[1].Value));
	                            }
	                        }
	                    }
	                    catch (System.Exception)
	                    {
	                    }
	
	                    // Without a name, searches items of the same type. An exact value-text
	                    // match wins first, then any item where both values exceed 1, then any
	                    // other item of that type. Later items overwrite earlier ones within each
	                    // group.
	                    if (name_.Length() == 0)
	                    {
	                        BillingManager bm = BillingManager.GetInstance();
	                        BillingItem[] items = bm.GetItems();
	                        BillingItem itemp = null, item1 = null, item = null;
	                        for (int i = 0; i < items.Length; i++)
	                        {
	                            if (items[i] == null)
	                            {
	                                continue;
	                            }
	                            if (!items[i].GetProvisionType().Equals(SecureString.ToString(provisionType_)))
	                            {
	                                continue;
	                            }
	                            if (items[i].GetProvisionValueText().Equals(SecureString.ToString(provisionValueS_)))
	                            {
	                                itemp = items[i];
	                            }
	                            else if (items[i].GetProvisionValue(0) > 1 && provisionValueI_.Get() > 1)
	                            {
	                                item1 = items[i];
	                            }
	                            else
	                            {
	                                item = items[i];
	                            }
	                        }
	
	                        if (itemp != null)
	                        {
	                            name_ = new SecureString(itemp.GetName());
	                        }
	                        else if (item1 != null)
	                        {
	                            name_ = new SecureString(item1.GetName());
	                        }
	                        else if (item != null)
	                        {
	                            name_ = new SecureString(item.GetName());
	                        }
	                    }
					}
                }
            }
        }

		/// <summary>
		/// Index 0 returns the parsed value, while higher indexes split the value text on x. For
		/// example, 500x50 gives 50 for index 1 and 0 for index 2.
		/// </summary>
		public int GetProvisionValue(int index=0)
		{
			if (index == 0) {
				return provisionValueI_.Get();
			}
			string[] strs = SecureString.ToString(provisionValueS_).Split ('x');
			if (index < strs.Length) {
				return int.Parse (strs [index]);
			}
			return 0;
        }

        public void Serialize(OutputStream os)
        {
            // Writes -1 for a task without an item; Deserialize maps any id outside the item array
            // to null.
            StreamUtil.WriteInt(os, item_ != null ? item_.id_ : -1);
            StreamUtil.WriteString(os, gift_ != null ? gift_.Get() : string.Empty);
            StreamUtil.WriteByte(os, (byte)type_);
            StreamUtil.WriteBoolean(os, notice_);
        }

        public void Deserialize(InputStream stream)
        {
            BillingManager bm = BillingManager.GetInstance();
            BillingItem[] billingItems = bm.GetItems();
            item_ = null;
            int id = StreamUtil.ReadInt(stream);
            if (0 <= id && id < billingItems.Length)
            {
                item_ = billingItems[id];
            }
            gift_ = new SecureString(StreamUtil.ReadString(stream));
            type_ = StreamUtil.ReadByte(stream);
            notice_ = StreamUtil.ReadBoolean(stream);

            // Re-running Init rebuilds name, type and values from the current item table rather
            // than from saved copies.
            Init(item_, SecureString.ToString(gift_), type_, notice_);
        }

        public bool Enable()
        {
            return IsItem() || IsGift();
        }

        public bool IsItem()
        {
            return item_ != null;
        }

        public bool IsGift()
        {
            return gift_ != null && 0 < gift_.Length();
        }

		public bool IsGiftScript()
		{
			return gift_ != null && 0 < gift_.Length() && (gift_.StartsWith("@"));
        }

        public bool IsGameApply()
        {
            // Gifts always count as game applies; items count only when item_.Check(2) is true.
            return IsGift() || (IsItem() && item_.Check(2));
        }

        /// <summary>
        /// Item tasks match by item reference and type, gift tasks by gift text, and two empty
        /// tasks match each other. Mixed kinds never match. This method overloads object.Equals
        /// rather than overriding it.
        /// </summary>
        public bool Equals(ApplyTask obj)
        {
            if (IsItem() && obj.IsItem())
            {
                return (item_ == obj.item_) && type_ == obj.type_;
            }
            else if (IsGift() && obj.IsGift())
            {
                return gift_.Equals(obj.gift_);
            }
            else if (!IsGift() && !IsItem() && !obj.IsGift() && !obj.IsItem())
            {
                return true;
            }
            return false;
        }
    }
}
