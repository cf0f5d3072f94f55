/*
 * Shows a modal confirmation or message dialog over the screen and records which button closed it.
 * Start pushes a new dialog onto the current app's form manager. The constructor turns the dialog
 * type and a comma-separated command string into button labels and a value for each button, then
 * lays out the message once. Update moves the selection and, on confirm or cancel, stores the
 * value in both the instance field result_ and the static dialogResult_, then pops on the
 * following Update. Callers poll IsEnd and read GetResult or result_ once the dialog has gone.
 */
using bririlin.unity.ui;
using bririlin.unity.native;
using bririlin.unity.util;
using bririlin.unity.surface;
using bririlin.common.cfg;

namespace bririlin.unity.form
{
	public class DialogForm : LibraryFormBase
	{
		// 確認ダイアログが消えたときに任意に値を持たせる場合に使用する変数
		public static int dialogResult_;

		static public void Start(int type, string title, string message, string cmds)
		{
			// Uses the default cmdsVertical of false, so dialogs started this way always lay their
			// buttons out in a row.
			IApplication.GetCurrentApp().GetFormManager().Push(new DialogForm(type, title, message, cmds));
		}

		static public bool IsEnd()
		{
			// 203 is the id this class passes to its base constructor. The check is on the id
			// alone, so any form with that id on top counts as not ended.
			if(IApplication.GetCurrentApp().GetFormManager().GetTopForm().id_ == 203){
				return false;
			}
			return true;
		}

		static public int GetResult()
		{
			// Holds -99 while the dialog is open, -1 after a cancel through the soft label, and
			// otherwise the value mapped to the chosen button.
			return dialogResult_;
		}

		/// <summary>
		/// frame_ cycles through 0..23 in Update.
		/// </summary>
		private const int FRAME_MAX = 24;

		private int frame_;

		private bool end_;
		private bool bgDraw_;

		public int number_;
		/// <summary>
		/// SplashForm reads this field directly after the dialog pops.
		/// </summary>
		public int result_;

		private string title_;
		private string message_;
		private TextLayout textLay_;

		private int buttonWidth_;
		/// <summary>
		/// Indexed by select_ when A confirms, so select_ must stay below its length.
		/// </summary>
		private int[] buttonResults_;
		private string[] buttonTexts_;
        private bool cmdsVertical_;

        private const int TITLE_H = 21 * 1;
		private const int MESSAGE_H = 89;
		private const int BUTTON_H = 21 * 1;
		private const int WINDOW_W = 200;

		public DialogForm(int type, string title, string message, string cmds, bool cmdsVertical = false)
			: base(203)
		{
			end_ = false;
			bgDraw_ = true;
            cmdsVertical_ = cmdsVertical;

            number_ = 0;
			// -99 marks that no choice has been made yet.
			result_ = -99;
			dialogResult_ = result_;

			title_ = title;
			message_ = message;

			switch(type){
			case DIALOG_MESSAGE:
			case DIALOG_WARN:
			case DIALOG_ERROR:
				if(cmds == null){
					buttonTexts_ = new string[]{Language.LT("了解", "")};
				}else{
					// Each comma-separated item in cmds becomes one button.
					buttonTexts_ = StringUtil.Split (cmds, ",");
				}
				// Every button of a message acknowledges it with 1.
				buttonResults_ = new int[buttonTexts_.Length];
				for(int i = 0; i < buttonResults_.Length; i++){
					buttonResults_[i] = 1;
				}
				break;
			case DIALOG_CHECK:
                    if (cmds == null)
                    {
                        buttonTexts_ = new string[] { Language.LT("はい", ""), Language.LT("いいえ", "") };
                    }
                    else
                    {
                        buttonTexts_ = StringUtil.Split(cmds, ",");
                    }
                    // The first button answers SEL_YES and the second answers SEL_NO.
                    buttonResults_ = new int[]{SEL_YES, SEL_NO};
				break;
			case DIALOG_CHECK2:
                    if (cmds == null)
                    {
                        buttonTexts_ = new string[] { Language.LT("はい", ""), Language.LT("いいえ", ""), Language.LT("中止", "") };
                    }
                    else
                    {
                        buttonTexts_ = StringUtil.Split(cmds, ",");
                    }
                    // The third button answers the plain value 2.
                    buttonResults_ = new int[]{SEL_YES, SEL_NO, 2};
				break;
			// Custom buttons answer their own index, so "A,B,C" maps to 0, 1 and 2. Without cmds,
			// the single default button answers 1.
			default:
				if(cmds == null){
					buttonTexts_ = new string[]{Language.LT("了解", "")};
					buttonResults_ = new int[]{1};
				}else{
					buttonTexts_ = StringUtil.Split (cmds, ",");
					buttonResults_ = new int[buttonTexts_.Length];
					for(int i = 0; i < buttonResults_.Length; i++){
						buttonResults_[i] = i;
					}
				}
				break;
			}

			// A single horizontal button is 100 wide. A vertical list uses 192, the window width
			// minus 8. A row of n buttons shares the 192, so two buttons get 96 each and three get
			// 64 each.
			buttonWidth_ = 100;
            if (cmdsVertical_)
            {
                buttonWidth_ = WINDOW_W - 8;
            }
            else if (buttonTexts_.Length > 1)
            {
                buttonWidth_ = WINDOW_W - 8;
                buttonWidth_ = buttonWidth_ / buttonTexts_.Length;
                if (buttonWidth_ > 100) {
                    buttonWidth_ = 100;
                }
            }

            // Draw repeats this calculation, so the two must stay in step.
            int buttonsH = BUTTON_H;
            if (cmdsVertical_)
            {
                buttonsH = BUTTON_H * buttonTexts_.Length;
            }
            int windowH = TITLE_H + MESSAGE_H + buttonsH;

			// The message is laid out once here, and Draw only renders textLay_.
			textLay_ = new TextLayout(true, true);
			// buttonsH cancels out here, so the message area is always MESSAGE_H - 8 = 81 high.
			// Only the window grows with stacked buttons; two stacked give 21 + 89 + 42 = 152.
			textLay_.SetSize(WINDOW_W, windowH - (TITLE_H + 4 + buttonsH + 4));
			textLay_.SetLineSpace(6);
			textLay_.SetColor(Graphics.GetColorOfRGB(44, 21, 10));
			textLay_.SetText(message_);
			textLay_.Flush();
		}

		public override bool Init()
		{
			base.Init();

			select_ = 0;
			frame_ = 0;

			// This label text must match the one checked by IsPushSoftLabel in Update.
			SetSoftLabel("", "戻る", null, null);

			return true;
		}

		public override bool Update()
		{
			base.Update();

			// end_ was set by the previous Update, so the pop happens one frame after the choice.
			// Draw skips that frame.
			if(end_){
				return Pop();
			}

			frame_ = (frame_ + 1) % FRAME_MAX;

			int size = buttonTexts_.Length;
			// With a single button there is nothing to move between.
			if(size > 1){
                if (cmdsVertical_)
                {
                    if (canvas_.CheckKeyRepeat(KeyCode.UP))
                    {
                        // Adding size keeps the value non-negative before the modulo: with select_
                        // 0 and size 3, (0 - 1 + 3) % 3 = 2, which wraps to the last button.
                        select_ = (select_ - 1 + size) % size;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.DOWN))
                    {
                        select_ = (select_ + 1 + size) % size;
                    }
                }
                else
                {
                    if (canvas_.CheckKeyRepeat(KeyCode.LEFT))
                    {
                        select_ = (select_ - 1 + size) % size;
                    }
                    if (canvas_.CheckKeyRepeat(KeyCode.RIGHT))
                    {
                        select_ = (select_ + 1 + size) % size;
                    }
                }
			}

			// Confirming returns true without popping; the pop waits for the next Update through
			// end_.
			if(canvas_.CheckKeyPulse(KeyCode.A)){
				result_ = buttonResults_[select_];
				dialogResult_ = result_;
				end_ = true;
				return true;
			}
			if(IsPushSoftLabel("戻る")){
				result_ = -1;
				dialogResult_ = result_;
				end_ = true;
				return true;
			}

			return true;
		}

		public override void Draw(Graphics g)
		{
			if(end_){
				return;
			}
			// The caller's origin is saved so the dialog can be drawn in screen coordinates; it is
			// restored at the end of Draw.
			int originX = g.GetOriginX();
			int originY = g.GetOriginY();
			g.SetOrigin(0, 0);
			int width = app_.GetWidth();
			int height = app_.GetHeight();
			float scale = app_.GetScaleRatio();
			// Elements 2 and 3 of the render rect override the app's width and height when they
			// differ.
			float[] renderRect = g.GetRenderRect ();
			if (width != renderRect [2]) {
				width = (int)renderRect [2];
			}
			if (height != renderRect [3]) {
				height = (int)renderRect [3];
			}
			// Converts to unscaled units. For example, width 800 with scale 200 gives 800 / 200 *
			// 100 = 400.
			float gw = width / scale * 100;
			float gh = height / scale * 100;

			// Dims the whole screen with alpha 192 unless SetDrawBG(false) was called.
			if(bgDraw_){
				g.SetColor(0, 0, 0, 192);
				g.FillRect(0, 0, gw, gh);
			}

            int buttonsH = BUTTON_H;
            if (cmdsVertical_)
            {
                buttonsH = BUTTON_H * buttonTexts_.Length;
            }
            int windowH = TITLE_H + MESSAGE_H + buttonsH;

			// Centres the window using integer halves. A single row gives windowH 21 + 89 + 21 =
			// 131, so posy is gh / 2 - 65.
			float posx = gw / 2 - WINDOW_W / 2;
			float posy = gh / 2 - windowH / 2;
			// The frame extends 8 beyond the window on each side, hence the extra 16 in width and
			// height.
			R.Library.Kairolib.Window.DrawRectLayer (g, posx - 8, posy - 8, WINDOW_W + 16, windowH + 16, 0, 0);
			R.Library.Kairolib.Window.DrawHorizontalLayer (g, posx, posy, WINDOW_W, 0, 9);

			g.SetColor(250, 250, 225);
			g.DrawString(title_, gw / 2, posy + 5, Graphics.HCENTER);
        	// The 4 below the title bar matches the 4 subtracted in the constructor's size
        	// calculation.
        	textLay_.Draw(g, posx, posy + TITLE_H + 4);

            if (cmdsVertical_)
            {
                for (int i = 0; i < buttonTexts_.Length; i++)
                {
                    // Stacked buttons are centred at full width and placed BUTTON_H apart,
                    // starting 1 below the message area.
                    float bx = posx + (WINDOW_W - buttonWidth_) / 2;
                    float by = posy + TITLE_H + MESSAGE_H + 1 + BUTTON_H * i;
                    R.Library.Kairolib.Window.DrawHorizontalLayer(g, bx, by, buttonWidth_, (select_ == i) ? 2 : 1, 0);
                    TextLayout.Draw(g, buttonTexts_[i], bx, by, buttonWidth_, 16, (select_ == i) ? Graphics.GetColorOfRGB(48, 181, 236) : Graphics.GetColorOfRGB(44, 21, 10), 6, 34);
                    if (buttonTexts_.Length >= 2)
                    {
                        // The first touch box reaches 12 above its button and is 33 high. The last
                        // starts 2 above its button and is also 33 high. Middle boxes are 21 high.
                        int top = 0;
                        int low = 0;
                        if (i == 0)
                        {
                            top = -12;
                            low = 12;
                        }
                        else if (i == buttonTexts_.Length - 1)
                        {
                            low = 12;
                        }
						AddTouch(2, (int)bx, (int)by - 2 + top, buttonWidth_, BUTTON_H + low, VALUE_SELECT | i);
                    }
                }
            }
            else
            {
                for (int i = 0; i < buttonTexts_.Length; i++)
                {
                    // Centres the row. For three buttons 64 wide: 68 - 64 + 64 * i gives offsets
                    // 4, 68 and 132, so the row spans posx + 4 to posx + 196.
                    float bx = posx + (WINDOW_W - buttonWidth_) / 2 - (buttonTexts_.Length - 1) * buttonWidth_ / 2 + i * buttonWidth_;
                    float by = posy + TITLE_H + MESSAGE_H + 1;
                    R.Library.Kairolib.Window.DrawHorizontalLayer(g, bx, by, buttonWidth_, (select_ == i) ? 2 : 1, 0);
                    TextLayout.Draw(g, buttonTexts_[i], bx, by, buttonWidth_, 16, (select_ == i) ? Graphics.GetColorOfRGB(48, 181, 236) : Graphics.GetColorOfRGB(44, 21, 10), 6, 34);
                    if (buttonTexts_.Length >= 2)
                    {
						// Each touch box starts 12 above its button and is 40 high.
						AddTouch(2, (int)bx, (int)by - 12, buttonWidth_, BUTTON_H + 19, VALUE_SELECT | i);
                    }
                }
            }

			// With at most one button, the touch is registered with no rectangle instead of per
			// button.
			if (buttonTexts_.Length <= 1) {
				AddTouch (2);
			}

			g.SetOrigin(originX, originY);
		}

		public override bool Resume()
		{
			base.Resume();

			return true;
		}

		public override bool Finish()
		{
			base.Finish();

			// Releases the layout and button arrays; the dialog is not drawn or updated again
			// after this.
			textLay_ = null;
			buttonTexts_ = null;
			buttonResults_ = null;

			return true;
		}

		/// <summary>
		/// SplashForm calls this before pushing so its own screen shows through without dimming.
		/// </summary>
		public void SetDrawBG(bool draw)
		{
			bgDraw_ = draw;
		}
	}
}
