/*
 * Holds one install bonus decoded from a binary record, either a packed string unpacked through
 * IntentUtil or raw bytes from a server. Both constructors read the same fixed header in the same
 * order: gid, bonus value, received time, state and install data gid. They then read a count
 * followed by that many gid/flag pairs into gameAppliStateList_. After construction only
 * bonusValue_ can change, and ClampBonusValue can only lower it.
 */
using bririlin.unity.util;
using System;

namespace system.install.ui
{
    using Log = bririlin.unity.util.Log;
    using java.io;

    public class BonusItem {
        private int gid_ = 0;
        private int bonusValue_ = 0;
        private long receivedTimeMillis_;
        private int state_ = 0;           // 受け取ったか否か
        private int installDataGid_ = 0;

        /// <summary>
        /// Filled by the constructors with one entry per gid/flag pair, in stream order; empty when
        /// the count is 0.
        /// </summary>
        public java.util.Vector<InstallManager.GameAppliState> gameAppliStateList_;

        /// <summary>
        /// INSTALL_BONUS_BUNDLE
        /// </summary>
        /// <param name="installBonusInfo"></param>
        public BonusItem(String installBonusInfo) 
        {
            // The packed string is unpacked first; after that the record layout is identical to
            // the byte-array constructor.
            byte[] data = IntentUtil.UnpackReceivedData(installBonusInfo);
            ByteArrayInputStream input = new ByteArrayInputStream(data);
            
            gid_ = StreamUtil.ReadInt(input);
            bonusValue_ = StreamUtil.ReadInt(input);
            receivedTimeMillis_ = StreamUtil.ReadLong(input);
            state_ = StreamUtil.ReadInt(input);
            installDataGid_ = StreamUtil.ReadInt(input);
            
            gameAppliStateList_ = new java.util.Vector<InstallManager.GameAppliState>();
            int stateCount = StreamUtil.ReadInt(input);
            // Each pair is two ints, so the count cannot exceed the buffer length divided by 8;
            // for a 100-byte buffer the limit is 12. A negative or larger count throws
            // FormatException before any pair is read.
            if (stateCount < 0 || stateCount > data.Length / 8)
                throw new FormatException("Invalid install bonus state count.");
            
            for (int i = 0; i < stateCount; i++) {
                InstallManager.GameAppliState appliState = new InstallManager.GameAppliState();
                appliState.gid_ = StreamUtil.ReadInt(input);
                appliState.flag_ = StreamUtil.ReadInt(input);
                
                gameAppliStateList_.Add(appliState);
            }
            input.Close();
        }

        /// <summary>
        /// GET_INSTALL_BONUS
        /// </summary>
        /// <param name="serverBonusInfo"></param>
        public BonusItem(byte[] serverBonusInfo) 
        {
            // Reads the same field order as the string constructor, so any change to the record
            // layout must be made in both.
            ByteArrayInputStream input = new ByteArrayInputStream(serverBonusInfo);
            gid_ = StreamUtil.ReadInt(input);
            bonusValue_ = StreamUtil.ReadInt(input);
            receivedTimeMillis_ = StreamUtil.ReadLong(input);
            state_ = StreamUtil.ReadInt(input);
            installDataGid_ = StreamUtil.ReadInt(input);
            
            gameAppliStateList_ = new java.util.Vector<InstallManager.GameAppliState>();
            int stateCount = StreamUtil.ReadInt(input);            
            if (stateCount < 0 || stateCount > serverBonusInfo.Length / 8)
                throw new FormatException("Invalid install bonus state count.");
            for (int i = 0; i < stateCount; i++) {
                InstallManager.GameAppliState appliState = new InstallManager.GameAppliState();
                appliState.gid_ = StreamUtil.ReadInt(input);
                appliState.flag_ = StreamUtil.ReadInt(input);
                
                gameAppliStateList_.Add(appliState);
            }

            input.Close();
        }

        public int GetGid()             { return gid_; }

        public int GetBonusValue()      { return bonusValue_; }
        /// <summary>
        /// Only lowers the value: with max 9999, 12000 becomes 9999 and 500 stays 500.
        /// </summary>
        internal void ClampBonusValue(int max) { 
            if (bonusValue_ > max) bonusValue_ = max;
        }

        public long GetReceivedTimeMillis() { return receivedTimeMillis_; }

        public int GetState()           { return state_; }

        /// <summary>
        /// インストールデータgidの取得
        /// </summary>
        /// <returns></returns>
        public int GetInstallDataGid() { return installDataGid_; }
    }
}
