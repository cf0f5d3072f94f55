/*
 * Supplies the Lobi manager with this app's ranking scores and chat visibility setting; the
 * manager is created lazily as a singleton stored in the base class.
 */
using bririlin.unity.system.lobi;
using main;

namespace system.lobi
{
    using Language =   bririlin.unity.util.Language;

    public class MyLobi : LobiManager
    {
        AppData apdat_;

        public static int CHAT_NUMBER_GENERAL;
        public static int RANKING_NUMBER_PLAY_POINT;

        //チャットを見れるユーザ
        private static bool GLOBAL = false;

        private MyLobi()
        {
            apdat_ = AppData.GetInstance();
        }

        //各ランキングの表示設定
        protected override long[][] GetScoreList()
        {
            // A single ranking row pairs the ranking number with the score in the first lngs slot
            // of the system save, read again each time the list is requested.
            return new long[][] {
                new long[]{RANKING_NUMBER_PLAY_POINT, apdat_.sysSave_.lngs[0]},
            };
        }

        /// <summary>
        /// インスタンスの取得
        /// </summary>
        /// <returns>Lobiデータ</returns>
        new public static MyLobi GetInstance()
        {
            if (instance_ == null) instance_ = new MyLobi();
            return (MyLobi)instance_;
        }

        protected override bool IsGlobal(){
            // GLOBAL is private and assigned only at its declaration, so this returns false.
            return GLOBAL;
        }
    }
}
