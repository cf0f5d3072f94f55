/*
 * Provides the app's LineupManager singleton and starts it with the argument 1.
 */
using bririlin.unity;
using bririlin.unity.form;
using bririlin.unity.system;
using bririlin.unity.system.lineup;

namespace system.lineup
{

    using SecureString = bririlin.unity.util.SecureString;

    public class MyLineup : LineupManager
    {
        internal MyLineup()
        {
        }

        /// <summary>
        /// 取得
        /// </summary>
        /// <returns></returns>
        new public static MyLineup GetInstance()
        {
            // Created lazily on first call and stored in the instance field inherited from
            // LineupManager.
            if (instance_ == null) instance_ = new MyLineup();
            return (MyLineup)instance_;
        }
        
        public void Start()
        {
            base.Start(1);
        }

    }

    
}
