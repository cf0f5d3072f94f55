/*
 * Wraps the native install-bonus flow and reports its outcome to a callback. LaunchBonusFlow calls
 * the plugin synchronously and turns its string-array reply into an IbResult. When bonus data is
 * present it also decodes a BonusItem, then invokes the listener with both. IBHELPER_BAD_RESPONSE
 * is substituted here when the bonus data cannot be decoded.
 */
using bririlin.unity.native;
using bririlin.unity.util;
using System;
namespace system.install.ui
{

    public class IbHelper
    {
        public const int RESPONSE_RESULT_OK = 0;
        public const int RESPONSE_RESULT_USER_CANCELED = 1;
        public const int RESPONSE_RESULT_ERROR = 2;
        public const int RESPONSE_RESULT_BONUS_ALREADY_RECEIVED = 3;
        public const int IBHELPER_BAD_RESPONSE = -1;
        public const int IBHELPER_ACTIVITY_NOT_FOUND_EXCEPTION = -2;
        public const int IBHELPER_USER_CANCELLED = -3;
        public const int IBHELPER_UNKNOWN_INSTALL_BONUS_RESPONSE = -4;
        public const int IBHELPER_UNKNOWN_ERROR = -5;

        public static readonly SecureString INTENT_ACTION_INSTALL_BONUS = new SecureString("net.welmelia.android.INSTALL_BONUS");
        public static readonly SecureString INTENT_EXTRA_RESPONSE_CODE = new SecureString("net.welmelia.android.Response");
        public static readonly SecureString INTENT_EXTRA_INSTALL_BONUS_DATA_VERSION = new SecureString("net.welmelia.android.InstallBonusDataVersion");
        public static readonly SecureString INTENT_EXTRA_INSTALL_BONUS_DATA = new SecureString("net.welmelia.android.InstallBonusData");

        private bool debugLog_ = false;
        //Debug
        private string debugTag_ = "IbHelper";
        
        //リクエストコード (for onActivityResult)
        private int requestCode_;
        private OnIbBonusFinished bonusListener_;

        /// <summary>
        /// Constructor
        /// </summary>
        public IbHelper()
        {
        }

        public void EnableDebugLogging(bool enable){
            debugLog_ = enable;
        }
        
        public void LaunchBonusFlow(SecureString data, int requestCode, OnIbBonusFinished listener, string extraData)
        {
            // The reply is read by position: [0] is a numeric code, [1] a message, and [2] the
            // packed bonus data or null. Int32.Parse throws on a non-numeric code, and the
            // listener is then not called.
            string[] response = BririlinPlugin.LaunchBonusFlow((string)data, requestCode);

            IbResult result = new IbResult(Int32.Parse(response[0]), response[1]);
            BonusItem bonus = null;
            if (response[2] != null) {
                // On any decode failure the plugin's result is replaced by IBHELPER_BAD_RESPONSE
                // and the bonus stays null, so listeners see a failure rather than partial data.
                try { bonus = new BonusItem(response[2]); }
                catch (Exception e) {
                    Log.Info("Failed to read install bonus data.");
                    Log.Info("" + e);
                    result = new IbResult(IBHELPER_BAD_RESPONSE, "Failed to read install bonus data.");
                }
            }
            // A null listener is allowed; the result and bonus are then discarded.
            if (listener != null) listener.Invoke(result, bonus);
        }

        /// <summary>
        /// Both log helpers print only after EnableDebugLogging(true) has been called.
        /// </summary>
        internal void LogDebug(String msg){
            if (debugLog_) Log.Info(msg);
        }
        
        internal void LogError(String msg) {
            if (debugLog_) Log.Info("Install bonus error: " + msg);
        }

        public delegate void OnIbBonusFinished(IbResult result, BonusItem bonus);
    }

    public class IbResult
    {
        private int response_;
        private String message_;
        
        public IbResult(int response, String message){
            response_ = response;
            message_  = message;
        }
        
        public int GetResponse(){ return response_; }
        public string GetMessage() { return message_; }
        /// <summary>
        /// Only code 0 counts as success; cancel, error, already-received and every negative helper
        /// code are failures.
        /// </summary>
        public bool IsSuccess() { return response_ == IbHelper.RESPONSE_RESULT_OK; }
    }
}
