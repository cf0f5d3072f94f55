/*
 * Runs the startup screen as a small state machine that advances at most one state per Update and
 * finally hands control to nextForm_. By default it waits 60 frames in STATE_SPLASHWAIT, then
 * reaches STATE_READY, which switches the current form to nextForm_ and pops itself. Other paths
 * push a DialogForm, keep it in dialogForm_, and on a later Update read its result_ to pick the
 * next state. A state set through SetState before Init is kept. In STATE_RESUMECHECK, Init starts
 * a JThread that runs Run to query the plugin for an iCloud save update; Update waits until th_ is
 * cleared, then either shows a two-choice vertical dialog or pops. ChangeState resets frame_
 * together with state_, so every timed state counts from zero.
 */
using java.lang;
using bririlin.common.cfg;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.unity.graph;

namespace bririlin.unity.form
{
	public class SplashForm : LibraryFormBase, JRunnable
	{
		private int frame_;

		/// <summary>
		/// The fade-in lasts 8 frames before trophy initialisation.
		/// </summary>
		private const int FADE_MAX = 8;

		private const int STATE_SPLASHWAIT = 0;

		private const int STATE_FADEIN = 1;

		private const int STATE_CHECKBROKEN = 2;

		private const int STATE_TROPHYINIT = 3;

		private const int STATE_CHECKSPACE = 4;

		private const int STATE_CHECKSPACE_C = 5;

		private const int STATE_RESTART = 6;

		private const int STATE_RESTORE = 7;

		private const int STATE_AUTOSAVE = 8;

		private const int STATE_READY = 9;

		private const int STATE_EXITGAME = 10;

		private const int STATE_ARCADESPLASH = 11;

		private const int STATE_CLOUDLOAD = 12;

		private const int STATE_CLOUDWAIT = 13;

		/// <summary>
		/// Public so callers can pass it to SetState before the form starts.
		/// </summary>
		public const int STATE_RESUMECHECK = 14;

		private int state_;

		private int subState_;

		private const string SOFTLABEL_CANCEL = "ｷｬﾝｾﾙ";

		public int colorBG_;

		public int colorFont_;

		public int colorBold_;

		/// <summary>
		/// Has to be assigned before STATE_READY is reached, because it is passed to
		/// ChangeCurrentForm there.
		/// </summary>
		public FormBase nextForm_;

		/// <summary>
		/// A non-null value means a dialog was pushed for the current state; its result_ is read
		/// and the field cleared on a later Update.
		/// </summary>
		private DialogForm dialogForm_;

		private bool trophySkip_;

		/// <summary>
		/// Written by Run on the worker thread and read in Update only after th_ becomes null.
		/// </summary>
		private bool tagChange_;

		/// <summary>
		/// Non-null while the iCloud check runs. Run clears it in finally, so Update sees null
		/// whether the plugin call returned or threw.
		/// </summary>
		private volatile JThread th_;

		private const string ICLOUD_UPDATE_MESSAGE = "別の端末でiCloudのセーブデータが更新されました。<br>iCloudから受信すると現在のこの端末のデータに上書きされます。<br><br>このまま続けてプレイした後にセーブをすると、現在のデータがサーバーに上書きされます。";

		private const string ICLOUD_YES_RECEIVE = "データを受信してこの端末に上書きする";

		private const string ICLOUD_NO_CONTINUE = "このまま続けてプレイする";

		public override string ToString()
		{
			return "SplashForm:" + state_;
		}

		public enum BRIRILIN_PS4_RATING
		{
			NORMAL,
			vsMONSTER,
			vsHUMAN,
			vsWARS
		}

		public SplashForm()
			: base(204)
		{
			colorBG_ = Graphics.GetColorOfRGB(0, 0, 0);
			colorFont_ = Graphics.GetColorOfRGB(255, 255, 255);
			colorBold_ = Graphics.GetColorOfRGB(30, 30, 30);
			trophySkip_ = false;
			tagChange_ = false;
			// -1 means no state has been chosen yet.
			state_ = -1;
			subState_ = 0;
			dialogForm_ = null;
			th_ = null;
		}

		public override bool Init()
		{
			base.Init();
			frame_ = 0;
			// A state set by SetState before the form starts is kept.
			if(state_ == -1){
				ChangeState(STATE_SPLASHWAIT);
			}
			
			// ソフトラベル設定する
			SetSoftLabel(null, null, null, null);
			
			// The arcade splash is started only here, so this state has to be set before Init
			// runs.
			if(state_ == STATE_ARCADESPLASH){
				
				BririlinPlugin.StartArcadeSplash();
				
			}else if(state_ == STATE_RESUMECHECK) {
				SetSoftLabel ("", SOFTLABEL_CANCEL, null, null);
				// Run executes on this thread, and the cancel label lets the user abandon the
				// wait.
				th_ = new JThread (this);
				th_.Start ();
			}

			return true;
		}

		public override bool Update()
		{
			base.Update();

            frame_++;
			bool end = false;
			switch(state_){
			case STATE_SPLASHWAIT:
				// Waits 60 Update calls from the last state change.
				if(frame_ > 60){
					ChangeState(STATE_READY);
				}
				break;
			case STATE_FADEIN:
				if(frame_ > FADE_MAX){
					ChangeState(STATE_TROPHYINIT);
				}
				break;
			case STATE_TROPHYINIT:
				if(Config.PRINT){
					Log.Info("trophySkip_(" + trophySkip_ + ")");
				}
				if(!trophySkip_){
					if(Config.PRINT){
						Log.Info("BririlinPlugin.TrophyInitialise[Start]");
					}
					Trophy.Initialise();
					if(Config.PRINT){
						Log.Info("BririlinPlugin.TrophyInitialise[End]");
					}
				}
				ChangeState(STATE_CHECKBROKEN);
				break;
			// When a dialog result is present, SEL_YES goes to STATE_RESTORE and any other value,
			// including -1 for cancel, goes to STATE_RESTART. Without one, it goes straight to
			// ready.
			case STATE_CHECKBROKEN:
				if(dialogForm_ != null){
					int sel = dialogForm_.result_;
					dialogForm_ = null;
					if(sel == DialogForm.SEL_YES){
						ChangeState(STATE_RESTORE);
					}else{
						ChangeState(STATE_RESTART);
					}
				}else{
					ChangeState(STATE_READY);
				}
				break;
			case STATE_CHECKSPACE:
				ChangeState(STATE_READY);
				break;
			case STATE_RESTORE:
				if(dialogForm_ != null){
					dialogForm_ = null;
					ChangeState(STATE_RESTART);
					return true;
				}else{
					ChangeState(STATE_READY);
				}
				break;
			case STATE_RESTART:
				// The first pass pushes a yes/no dialog. The next pass moves to ready on SEL_YES;
				// anything else, including a cancel, moves to STATE_EXITGAME.
				if(dialogForm_ != null){
					int sel = dialogForm_.result_;
					dialogForm_ = null;
					if(sel == DialogForm.SEL_YES){
						ChangeState(STATE_READY);
					}else{
						ChangeState(STATE_EXITGAME);
					}
					return true;
				}else{
					dialogForm_ = new DialogForm(DialogForm.DIALOG_CHECK, LT("メッセージ"), LT("破損したセーブデータを削除して" + "<br>" + "ゲームを開始しますか？"), null);
					Push(dialogForm_);
				}
				break;
			case STATE_AUTOSAVE:
				{
                    // Stays for 120 frames so the autosave notice drawn in Draw can be read.
                    if (frame_ > 120)
					{
						ChangeState(STATE_READY);
					}
				}
				break;
			case STATE_READY:
				end = true;
				break;
			case STATE_EXITGAME:
				// After the error dialog closes, it returns to STATE_RESTART, which asks the
				// question again. The two states alternate until the user answers yes.
				if(dialogForm_ != null){
					dialogForm_ = null;
					ChangeState(STATE_RESTART);
					return true;
				}else{
					dialogForm_ = new DialogForm(DialogForm.DIALOG_ERROR, LT("メッセージ"), LT("ゲームを終了してください。"), null);
					Push(dialogForm_);
				}
				break;
			case STATE_ARCADESPLASH:
				if(BririlinPlugin.IsEndArcadeSplash()){
					ChangeState(STATE_CLOUDLOAD);
				}
				break;
            case STATE_CLOUDLOAD:
				ChangeState(STATE_READY);
				break;
            case STATE_CLOUDWAIT:
                ChangeState(STATE_READY);
                break;
            case STATE_RESUMECHECK:
                if(dialogForm_ != null){
                    int res = dialogForm_.result_;
                    dialogForm_ = null;
                    // SEL_YES comes from the first button, which asks to receive data, and removes
                    // every form. The second button or a cancel just pops this form.
                    if(res == DialogForm.SEL_YES){
                        FormManagerBase.GetInstance ().RemoveAllForms ();
                        return true;
                    }else{
                        return Pop();
                    }
                }else{
                    // th_ being null means the worker has finished, or the wait was cancelled
                    // below.
                    if (th_ == null) {
						if (tagChange_) {
							if(Config.PRINT){
								Log.Info("STATE_RESUMECHECK    Change Dialog");
							}
							dialogForm_ = new DialogForm(DialogForm.DIALOG_CHECK, LT("メッセージ"),
								LT(ICLOUD_UPDATE_MESSAGE),
								LT(ICLOUD_YES_RECEIVE) + "," + LT(ICLOUD_NO_CONTINUE), true);
							dialogForm_.SetDrawBG(false);
							Push(dialogForm_);
						} else {
							if(Config.PRINT){
								Log.Info("STATE_RESUMECHECK    No Change Pop");
							}
							return Pop();
						}
					}else{
						if(IsPushSoftLabel(SOFTLABEL_CANCEL)){
							// The worker thread is not stopped here; the form simply pops without
							// reading tagChange_.
							th_ = null;
							return Pop();
						}
					}
                }
                break;
			}
			if(end){
				// The next form is installed before this one pops.
				FormManagerBase.GetInstance().ChangeCurrentForm(nextForm_, false);
				return Pop();
			}
			return true;
		}

		public void Run(){
			try{
				// A blocking call, kept off the Update thread.
				tagChange_ = BririlinPlugin.iCloudCheckUpdateSync();
			}finally {
				th_ = null;
			}
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);

			int gw = view_.GetGameWidth();
			int gh = view_.GetGameHeight();

			// While the resume check runs, the mascot and label are hidden and only the connecting
			// animation is drawn over the filled background.
			bool draw = true;
			if(state_ == STATE_RESUMECHECK){
				draw = false;
			}
			g.SetColor(colorBG_);
			g.FillRect(0, 0,gw, gh);
			if(draw){
				// Anchors the mascot 24 from the right edge and 8 from the bottom; the label sits
				// 24 further left and 6 higher.
				int tx = gw - 24;
				int ty = gh - 8;
				R.Library.Kairolib.Kairokun.Draw(g, tx, ty);

				g.SetColor(colorFont_);
				g.DrawStringBold(LT("システム準備中"), tx - 24, ty - 6, colorBold_, Graphics.BOTTOM | Graphics.RIGHT);
			}
			if(state_ == STATE_AUTOSAVE){
				g.PushFont(10);
				string msg = "このゲームはオートセーブに対応しています。" + "<br>" + "<br>" + 
					"このアイコンが表示されている間は" + "<br>" + "電源を切らないでください。";
				TextLayout.Draw(g, msg, gw / 2, gh / 2 - 12, colorFont_, Graphics.HCENTER | Graphics.BOTTOM);
				g.PopFont();
			}
			if(state_ == STATE_RESUMECHECK){
				R.Library.Kairolib.DrawConnectingAnim (g, gw / 2, gh / 2 + 12, false);
			}
			if(state_ == STATE_FADEIN){
				// Graph.Easing receives 255 and 0 together with FADE_MAX and frame_, so the black
				// overlay's alpha follows the fade-in frame count.
				int alpha = Graph.Easing(255, 0, FADE_MAX, frame_, 0);
				g.SetColor(0, 0, 0, alpha);
				g.FillRect(0, 0, gw ,gh);
			}
		}

		public override bool Resume()
		{
			base.Resume();
			return true;
		}

		public override bool Finish()
		{
			base.Finish();
			
			// Clears the soft labels so the cancel label set for the resume check does not stay on
			// screen.
			SetSoftLabel ("", "", null, null);
			
			return true;
		}

		private void ChangeState(int state)
		{
			state_ = state;
			frame_ = 0;
		}

		public void SetState(int state)
		{
			ChangeState(state);
		}

		/// <summary>
		/// Trophy.SetData is always called. A value of -1 requests a skip, but outside Config.DEBUG
		/// the skip is forced back to false, which also clears any earlier request.
		/// </summary>
		public void SetTrophyData(int trophyMax)
		{
            Trophy.SetData(trophyMax);
			if (trophyMax == -1)
			{
				trophySkip_ = true;
			}
			if (!Config.DEBUG)
			{
				trophySkip_ = false;
			}
        }

		public void SetBririlinRating(BRIRILIN_PS4_RATING pattern){
		}

		public void SetReserveSaveSize(int reserveSize)
		{
		}
	}
}
