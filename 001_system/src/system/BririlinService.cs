/*
 * Ties the billing, friend, lineup, install, coin and notification manager singletons to the base
 * service's lifecycle. GetInstance creates the service once, and its constructor caches each
 * manager. OnInit initialises the managers. OnStart either forces an app update or refreshes
 * billing and friend data while reporting progress. Update runs every frame and, when the top form
 * changes, may start a background thread that consumes pending billing items behind a connect
 * form. The load and write pairs handle one block per manager in a fixed order, and the arena-log
 * methods build query strings for the arena log endpoint.
 */
using System;
using java.io;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.system;
using bririlin.unity.ui;
using bririlin.unity.util;
using system.form;
using system.friend;
using system.lineup;
using system.coin;
using system.notification;

namespace system
{
    public class BririlinService : BririlinBase
    {
        /// <summary>
        /// Manager singletons are stored in static fields by the constructor, so every method here
        /// uses whatever the latest construction stored.
        /// </summary>
        private static main.AppData apdat_;
        private static system.billing.MyBilling billing_;
        private static MyFriend friend_;
        private static MyLineup lineup_;
        private static system.install.MyInstall install_;
		private static MyCoin coin_;
		private static MyNotify notify_;
        /// <summary>
        /// Holds the background consume thread that Update starts. While it is non-null, Update
        /// cannot start a second one, and the thread's finally block sets it back to null.
        /// </summary>
        private JThread provideThread_;
        /// <summary>
        /// Turned off when a consume pass throws or leaves items unconsumed. This stops Update from
        /// retrying, and nothing in this class turns it back on.
        /// </summary>
        private bool autoProvision_ = true;
        /// <summary>
        /// Stores the top form id from the previous Update, so provisioning is tried once per form
        /// change. It starts at -1 so that the first real form counts as a change.
        /// </summary>
        private int lastFormId_ = -1;

        // 課金アイテムの非同期処理エラー.
        // 課金アイテムの非同期処理.
        // 課金アイテム非同期処理の同期処理.
        public const int FLAG_BILLING_LIST_ERR = 65536; // 0x00010000
        /// <summary>
        /// Each flag is a single bit above the low 16 bits and the next power of two after the
        /// last, so the flags can be ORed together.
        /// </summary>
        public const int FLAG_BILLING_IN = 131072; // 0x00020000
        public const int FLAG_BILLING_OUT = 262144; // 0x00040000
        public const int FLAG_BILLING_NOTES = 524288; // 0x00080000
        public const int FLAG_BILLING_CONFIRM = 1048576; // 0x00100000
 
        // x.11.(8/8).
        // セーブデータのプレゼントフラグ.
        public const int FLAG_INSTALL_BONUS_GAME_SAVE_DATA = 2097152;
        // システムのプレゼントフラグ.
        public const int FLAG_INSTALL_BONUS_SYSTEM_SAVE_DATA = 1;
        

        // x.12.(8/一).
        private const string ARENALOG_CGI = "arena_log.php";

        // コンストラクタ.
        private BririlinService()
        {
            // Runs only when GetInstance finds the shared base slot empty.
            apdat_ = main.AppData.GetInstance();
            billing_ = system.billing.MyBilling.GetInstance();
            friend_ = MyFriend.GetInstance();
            lineup_ = MyLineup.GetInstance();
            install_ = system.install.MyInstall.GetInstance();
            coin_ = MyCoin.GetInstance();
            notify_ = MyNotify.GetInstance();
        }
        
        // インスタンスを取得.
        public static BririlinService GetInstance()
        {
			// Creates the service lazily in the base-class slot. The cast on return expects that
			// slot to hold this class.
			if (BririlinBase.instance_ == null)
			{
				BririlinBase.instance_ = new BririlinService ();
			}
            return (BririlinService)BririlinBase.instance_;
        }

        // 初期化.
        protected override void OnInit()
        {
            // Initialises billing, friend, lineup, install and coin in that order. The notify
            // manager cached by the constructor is not initialised here.
            billing_.Init();
            friend_.Init();
            lineup_.Init();
            install_.Init();
			coin_.Init ();
        }

        // 開始時.
        public override void OnStart()
        {
            global::form.FormManager fm = global::form.FormManager.GetInstance();

            // When the running version is older than the server's latest, startup ends in this
            // branch and none of the billing or friend work below runs.
            int latest = GetLatestVersion();
            if (appliVersion_ < latest)
            {
                // 互換性が保証されない為、強制アップデート.
                global::form.SubForm dialog = global::form.SubForm.MakeDialog(BririlinText.LT("ｱﾌﾟﾘのﾊﾞｰｼﾞｮﾝｱｯﾌﾟを行います"));
                fm.Push(dialog);
                // Blocks this call, polling every 10 ms, until the dialog is no longer usable. An
                // interrupted sleep is ignored and polling continues.
                while (dialog.CheckUsable())
                {
                    try
                    {
                        JThread.Sleep(10);
                    }
                    catch (Exception)
                    {
                    }

                }
                
                // ゲームバージョンが異なる.
				string packageName = IApplication.GetCurrentApp().GetPackageName();
				// Opens the store page for the current package, whose name also goes into the
				// referrer parameters. It then removes every form and returns before any progress
				// call.
				Canvas.OpenBrowser ("market://details?id="+packageName+"&referrer=utm_source%3Dappli%26utm_medium%3Dhouse_ad%26utm_content%3D"+packageName+"_lite%26utm_campaign%3Dbanner");
                fm.RemoveAllForms();
                return;
            }

            // 課金情報を取得.
            billing_.UpdateBillingItems(false);
            // Progress advances 20, 40, 60, 80, 100. The steps to 60 and to 100 follow the
            // previous step with no work between them.
            SetOnStartProgress(20);

            billing_.UpdateApplyTask(false);
            SetOnStartProgress(40);

            SetOnStartProgress(60);

            // フレンド登録.
            if (friend_.CheckRegistFriend())
            {
                // Any friend registration failure is swallowed so startup still reaches 100
                // percent.
                // The friend screen registers under the same lock: the list is topped up once.
                lock (friend_)
                try
                {
                    // BririlinServer登録.
                    string newName = SecureString.ToString(friend_.friSave_.strs[0]);
                    // Registers under the name in string slot 0 and the value in int slot 1 of the
                    // friend save. If this throws, the list refresh and random top-up are skipped
                    // too.
                    friend_.CgiRegistFriend(newName, friend_.friSave_.ints[1].Get());

                    // フレンドリスト更新.
                    friend_.RefreshFriendList();

                    // ランダムフレンド更新.
                    if (friend_.friendList_.Size() < friend_.FRIEND_FREE_MAX)
                    {
                        // Random friends are fetched only while the refreshed list holds fewer
                        // than FRIEND_FREE_MAX entries.
                        friend_.UpdateRandomFriend();
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged only when Config.PRINT is set; otherwise it is
                    // dropped silently.
                    if (Config.PRINT)
                    {
                        Log.Info(ex);
                    }
                }
            }
            SetOnStartProgress(80);

            SetOnStartProgress(100);
        }

        // 接続開始.
        protected override void Connected(string cgi, byte[] send, bool split)
        {
            // The base connection runs first. Market purchase registration follows only when
            // login_ is set, and any exception from that registration is discarded.
            base.Connected(cgi, send, split);

            if (login_)
            {
                // アプリ起動時に行う課金プロビジョニング.
                try
                {
                    system.billing.ui.BillingManager bm = system.billing.ui.BillingManager.GetInstance();
                    bm.ConnectRegistMarketPurchase();
                }
                catch (Exception)
                {
                }
            }
        }

        // 更新.
        public override void Update()
        {
            base.Update();
            // Does nothing before start_ is set, when no form exists, or while a form change is in
            // progress, because the top form id is not settled then.
            if (!start_)
            {
                return;
            }

            global::form.FormManager fm = global::form.FormManager.GetInstance();
            if (fm.GetFormsNum() <= 0 || fm.IsFormChanging())
            {
                return;
            }

            // Index 0 is treated as the top form. Its id drives both the change check and
            // lastFormId_.
            FormBase top = fm.GetForm(0);

            // プロビジョニング処理.
            if (autoProvision_ && provideThread_ == null && top.GetId() != lastFormId_ && top.GetId() != 1)
            {
                // Reached only on a form change while no consume thread runs, automatic
                // provisioning is on, and the new form id is not 1. For example, moving from form
                // 5 to form 7 triggers a check; later frames on form 7 do not.
                if (billing_.CheckNextConsume())
                {
                    // 未消費アイテムがある.
                    // 消費を開始する.
                    provideThread_ = new JThread(new System.Threading.ThreadStart(() =>
                        {
                            // On the background thread, registers and applies pending tasks. If
                            // items still remain unconsumed afterwards, automatic provisioning is
                            // switched off so Update does not loop on them.
                            try
                            {
                                system.billing.ui.BillingManager bm = system.billing.ui.BillingManager.GetInstance();
                                bm.RegistApplyTask(true);
                                bm.UpdateApplyTask(true);
                                if (bm.CheckNextConsume())
                                {
                                    // プロビジョニングの止血.
                                    autoProvision_ = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                if (Config.PRINT)
                                {
                                    Log.Info(ex);
                                }
                                // プロビジョニングの止血.
                                autoProvision_ = false;
                            }
                            finally
                            {
                                // Runs whether the pass succeeded or threw: it tells the connect
                                // form to close and frees the thread slot for a later form change.
                                ConnectForm.close_ = true;
                                provideThread_ = null;
                            }
                        }));
                    provideThread_.Start();

                    try
                    {
                        // Waits 20 ms, then shows the connect form only if the thread is still
                        // running. A pass that ends within that time shows no form.
                        JThread.Sleep(20);
                    }
                    catch (Exception)
                    {
                    }

                    if (provideThread_ != null)
                    {
                        fm.Push(new ConnectForm());
                    }
                }
                else
                {
                    // With nothing to consume, pending apply tasks are still updated on the form
                    // change.
                    billing_.UpdateApplyTask(true);
                }
            }

            // Recorded on every Update that gets past the early returns, so the next frame
            // compares against this top form.
            lastFormId_ = top.GetId();
        }

        // 終了.
        public override void Finish()
        {
            // Billing is shut down before the base service's own Finish.
            if (billing_ != null)
            {
                billing_.Finish();
            }

            base.Finish();
        }

        // ロード.
        protected override void OnLoad(InputStream stream)
        {
            // Blocks are read in the same order OnWrite writes them. Any change to one order must
            // be matched in the other, or existing system saves will misread.
            billing_.Load(StreamUtil.Read(stream));
            friend_.Load(StreamUtil.Read(stream));
            lineup_.Load(StreamUtil.Read(stream));

            // The install block is read only when the system save flag is set, so older saves without
            // it still load.
            if (Check(FLAG_INSTALL_BONUS_SYSTEM_SAVE_DATA))
            {
                // x.11.install.
                install_.Load(StreamUtil.Read(stream));
            }
			// １応防御的に追加.
			if ( 0 < stream.Available() ) {
				// Coin data is read only if bytes remain, so a save that ends before the coin
				// block still loads.
				coin_.Load(StreamUtil.Read(stream));
			}
        }

        // セーブ.
        protected override void OnWrite(OutputStream os)
        {
            // Writes all five blocks unconditionally; on reading, the install flag and the
            // remaining-bytes check decide which blocks are consumed.
            StreamUtil.Write(os, billing_.Write());
            StreamUtil.Write(os, friend_.Write());
            StreamUtil.Write(os, lineup_.Write());
            StreamUtil.Write(os, install_.Write());
			StreamUtil.Write(os, coin_.Write());
        }

        // ニューゲーム.
        protected override void OnNewGame(bool take)
        {
            // Lineup gets no NewGame call; only billing, friend, install and coin are reset.
            billing_.NewGame(take);
            friend_.NewGame(take);
            install_.NewGame(take);
			coin_.NewGame(take);
        }

        // ロード開始.
        protected override void OnLoadGame(InputStream stream)
        {
            // Follows OnWriteGame's order: billing, friend, install when the game save flag is
            // set, then coin if bytes remain.
            billing_.LoadGame(StreamUtil.Read(stream));
            friend_.LoadGame(StreamUtil.Read(stream));

            if (Check(FLAG_INSTALL_BONUS_GAME_SAVE_DATA))
            {
                // x.11.install.
                install_.LoadGame(StreamUtil.Read(stream));
            }
			// １応防御的に追加.
			if ( 0 < stream.Available() ) {
				coin_.LoadGame(StreamUtil.Read(stream));
			}
        }

        // セーブ.
        protected override void OnWriteGame(OutputStream os)
        {
            // 課金アイテムの保存.
            StreamUtil.Write(os, billing_.WriteGame());

            // フレンドの情報を保存.
            StreamUtil.Write(os, friend_.WriteGame());
            
            // x.11.install.
            StreamUtil.Write(os, install_.WriteGame());

			// Coin 情報の保存.
			StreamUtil.Write(os, coin_.WriteGame ());
        }

        // セーブデータ系をリフレッシュ.
        public override void Save()
        {
            // Writes only the system data. SaveAll also calls SaveGame with true and then false
            // before writing the system data.
            apdat_.SaveSystem();
        }

        public override void SaveAll()
        {
            // Game saves run only while a save object exists; the system save is written either
            // way.
            if (apdat_.save_ != null)
            {
                apdat_.SaveGame(true, true);
                apdat_.SaveGame(false, true);
            }
            apdat_.SaveSystem();
        }

        public override void OnSaveGameBegin()
        {
			MyCoin coin = MyCoin.GetInstance ();
			// Sends the payment record first. Then every coin log entry whose value changed
			// becomes a pair of its time and After minus Before. For example, Before 100 and After
			// 70 gives -30; entries with equal values are skipped.
			coin.SendPaymentRecord (true);

			// import.13.0522.
			// コイン 増減情報を記録.
			System.Collections.Generic.List<long[]> records = new System.Collections.Generic.List<long[]> ();
			foreach (system.coin.ui.CoinLogRecord r in MyCoin.GetInstance().GetLog()) {
				if (r.Before.Get () != r.After.Get ()) {
					records.Add (new long[]{
						r.Time.Get (),
						r.After.Get () - r.Before.Get ()
					});
				}
			}
			SendCoinLog (records.ToArray (), true);
        }

        // セーブ処理完了時.
        public override void OnSaveGameEnd()
        {
        }

		public void ConnectArenaLogInsert(game.multiplay.BattleLog log) {

			if ( ! CheckUserId () ) {
				return;
			}
			
			// The query starts from the endpoint name, and each MakeQuery appends one key-value
			// pair. Mode add uploads one result, with the log's data bytes sent as the body.
			string cgi = ARENALOG_CGI ;
			cgi += MakeQuery("mode", "add");
			cgi += MakeQuery("friendid", GetFriendId());
			cgi += MakeQuery("vs_friendid", log.vsFriendid_.ToString());
			cgi += MakeQuery("key", log.key_.ToString());
			cgi += MakeQuery("info", log.myInfo_);
			cgi += MakeQuery("result", log.result_.ToString());
			cgi += MakeQuery("my_score", log.myScore_.ToString());
			cgi += MakeQuery("vs_score", log.vsScore_.ToString());
			
			// データを送信.
			Connect (cgi, log.data_, false, true);
		}
		
		public game.multiplay.BattleLog[] ConnectArenaLogList(long time) {
			if ( ! CheckUserId () ) {
				// Without a user id, returns an empty array rather than null so callers can
				// iterate it directly.
				return new game.multiplay.BattleLog[0];
			}
			
			string cgi = ARENALOG_CGI ;
			cgi += MakeQuery ("mode", "list");
			cgi += MakeQuery ("friendid", GetFriendId ());
			// Milliseconds are converted to whole seconds before sending; for example, 5,000
			// becomes 5.
			cgi += MakeQuery ("time", (int)(time/1000));
			
			// Each returned byte array is one defence record. Its fields are read in this fixed
			// order: opponent id, key, result, own score, opponent score, seconds, and opponent
			// info.
			byte[][] bss = Connect ( cgi, null, true, true );
			game.multiplay.BattleLog[] logs = new game.multiplay.BattleLog[ bss.Length ];
			for(int i=0;i<logs.Length;i++) {
				game.multiplay.BattleLog log = logs[ i ] = new game.multiplay.BattleLog( game.multiplay.BattleLog.LogType.Defence );
				ByteArrayInputStream bais = new ByteArrayInputStream( bss[ i ] );
				
				log.vsFriendid_ = StreamUtil.ReadInt( bais );
				log.key_ = StreamUtil.ReadInt( bais );
				log.result_ = StreamUtil.ReadInt( bais );
				log.myScore_ = StreamUtil.ReadInt( bais );
				log.vsScore_ = StreamUtil.ReadInt( bais );
				// The seconds value is widened to long before multiplying by 1000, so the
				// millisecond result cannot overflow an int.
				log.timestamp_ = (long)StreamUtil.ReadInt( bais ) * 1000;
				log.vsInfo_ = StreamUtil.ReadString( bais );
				
				bais.Close();
				
				// Every fetched log is marked as new.
				log.new_ = true;
			}
			
			return logs;
		}
		
		public void ConnectArenaLogClear() {
			if ( ! CheckUserId () ) {
				return;
			}
			
			string cgi = ARENALOG_CGI ;
			cgi += MakeQuery ("mode", "clear");
			cgi += MakeQuery ("friendid", GetFriendId() );
			
			// Clear sends only the mode and friend id, with no body.
			Connect ( cgi, null );
		}
		
		public byte[] ConnectArenaLogData(game.multiplay.BattleLog log) {
			if ( ! CheckUserId () ) {
				return null;
			}
			
			string cgi = ARENALOG_CGI ;
			cgi += MakeQuery("mode", "data");
			cgi += MakeQuery("friendid", GetFriendId() );
			cgi += MakeQuery("vs_friendid", log.vsFriendid_);
			cgi += MakeQuery("key", log.key_);

			
			byte[] bs = Connect( cgi );
			// An empty response becomes null, so callers get null both when no user id exists and
			// when there is no data.
			if ( bs != null && bs.Length == 0 )
			{
				bs = null;
			}
			return bs;
		}
	}

	// 翻訳.
	public class BririlinText
	{
	/// <summary>
	/// Set once the table's newlines have been replaced with &lt;br&gt;, so that conversion runs on
	/// the first table lookup only.
	/// </summary>
	private static bool convertTranslateTable_;
	/// <summary>
	/// Each row holds source text in column 0 and its translation in column 1.
	/// </summary>
	private static string[][] TRANSLATE_TABLE = new string[][]{};

	public static string LT(string text)
	{
		// SystemLanguageを取得.
		string translated = Language.TranslateText(text, true);
		// A result from Language that differs from the input wins. In Japanese the input is
		// returned unchanged; otherwise the local table is searched.
		if( translated != text )
		{
			return translated;
		}
		else if( Language.Japanese() )
		{
			return text;
		}

		if (!convertTranslateTable_)
		{
			for (int i=0; i< TRANSLATE_TABLE.Length; i++)
			{
				for( int j=0;j<TRANSLATE_TABLE[i].Length;j++)
				{
					TRANSLATE_TABLE[i][j] = StringUtil.Replace(TRANSLATE_TABLE[i][j], "\n", "<br>");
				}
			}
			convertTranslateTable_ = true;
		}
		
		string converted = StringUtil.Replace(text, "\n", "<br>");
		
		// Only rows with at least two columns qualify, and the first row whose column 0 matches
		// the <br>-converted text returns column 1. With no match, the original text and its
		// newlines come back.
		int translationColumn = 1;
		for (int i=0; i<TRANSLATE_TABLE.Length; i++)
		{
			if (translationColumn < TRANSLATE_TABLE[i].Length && TRANSLATE_TABLE[i][0].Equals(converted))
			{
				return TRANSLATE_TABLE[i][translationColumn];
			}
		}
		return text;
	}
	public static string LT(string text, string arg)
	{
		// Translates first, then substitutes arg into the translated text.
		return StringUtil.Replace(LT(text), arg);
	}
	public static string LT(string text, int arg)
	{
		// Turns the int into a string and substitutes it like the string overload does.
		return StringUtil.Replace(LT(text), JString.ValueOf(arg));
	}
	}
}
