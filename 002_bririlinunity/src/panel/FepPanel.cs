/*
 * Collects a label, a text box and two buttons into an input panel, runs them through the native
 * plugin's text-entry dialog and reports the outcome to the subclass through ComponentAction. All
 * four parts must be added with Add before Show, Start or Start_iOS, since those read every field.
 * Start does not wait: it records the panel in the static current_, and the caller then polls
 * Update until it returns true, when the entered text is copied back into the TextBox.
 */
using System;
using UnityEngine;
using bririlin.unity.native;
using bririlin.unity.ui;
using bririlin.unity.util;
using bririlin.common.cfg;

namespace bririlin.unity.panel {
	public abstract class FepPanel {
		public const int SOFT_KEY_1 = 0;
		public const int SOFT_KEY_2 = 1;
		public const int BUTTON_PRESSED = 1;
		public const int SELECTION_CHANGED = 2;
		public const int TEXT_CHANGED = 3;

		public class Display {
			public static void SetCurrent(FepPanel panel) {
			}
			
			public static void SetCurrent(bririlin.unity.ui.Canvas canvas) {
			}
		}
		
		public static FepPanel Current {
			get{ return current_ ; }
		}

		public FepPanel() {
		}
		
		public void SetLayoutManager(System.Object layout) {
		}

		public void SetComponentListener(System.Object listener) {
		}

		public void SetSoftLabel(int key,string text) {
		}

		public int GetWidth() {
			return 240;
		}
		
		public int GetHeight() {
			return 240;
		}
		
		/// <summary>
		/// The last Label and TextBox added win; the first Button becomes btn1_ and every later
		/// Button overwrites btn2_.
		/// </summary>
		public void Add(Component component) {
			if (component is Label) {
				label_ = (Label)component;
			}
			if (component is TextBox) {
				text_ = (TextBox)component;
			}
			if (component is Button) {
				if (btn1_ == null) {
					btn1_ = (Button)component;
				} else {
					btn2_ = (Button)component;
				}
			}
		}
		
		[Obsolete("dalviren.paenl.MainPanel.Show()を使用してください")]
		public void Show() {
			if (Config.PRINT) {
				Log.Info("入力パネルはiPhone対応に向けて処理をブロックさせず、dalviren.paenl.MainPanel.Show() の第二引数にイベントハンドラを指定する方式に書き換えてください。");
			}
			var outStr = BririlinPlugin.ShowFepPanel(label_.text_, text_.text_, text_.mode_, 
					btn1_.label_, btn2_.label_, text_.maxLength_);
			text_.text_ = outStr[1] ;
			// A non-null first result means the first button was chosen; either way SOFT_KEY_1 is
			// passed as the parameter.
			if (outStr[0] != null) {
				ComponentAction(btn1_, BUTTON_PRESSED, SOFT_KEY_1);
			}
			else {
				ComponentAction(btn2_, BUTTON_PRESSED, SOFT_KEY_1);
			}
		}
		
		private static FepPanel		current_;
		
		public void Start() {
			current_		= this ;
			delay_			= 2 ;
			BririlinPlugin.StartFepPanel(label_.text_, 
						text_.text_, text_.mode_, 
						btn1_.label_, btn2_.label_, 
						text_.maxLength_);
		}

		public void Start_iOS(int maxLen) {
			current_		= this ;
			delay_			= 2 ;
			BririlinPlugin.StartFepPanel(label_.text_, 
						text_.text_, text_.mode_, 
						btn1_.label_, btn2_.label_, 
						maxLen);
		}
		
		internal bool Update() {
			if (Config.UNITY_EDITOR) {
				// In the editor, the delay of 2 set by Start makes the first poll return false
				// before the plugin is checked at all.
				if (--delay_ > 0) {
					return false ;
				}
			}
			if (!BririlinPlugin.IsFepPanelFinish()) {
				return false ;
			}
			// The panel stops being current before ComponentAction runs, so a handler can start
			// another panel.
			current_	= null ;
			
			var outStr = BririlinPlugin.GetFepPanelResult();
			text_.text_ = outStr[1];
			if (outStr[0] != null) {
				ComponentAction(btn1_, BUTTON_PRESSED, SOFT_KEY_1);
			} else {
				ComponentAction(btn2_, BUTTON_PRESSED, SOFT_KEY_1);
			}
			return true ;
		}

        public abstract void ComponentAction(Component c, int type, int param);
		
		/// <summary>
		/// Printable ASCII and the 0xFF61–0xFF9F half-width range count as 1 and every other
		/// character as 2, so "ab" plus one full-width character measures 4.
		/// </summary>
		protected int GetStringLength(string s) {
			var len = 0;
			for (var i = 0; i < java.lang.StringEx.Length(s); i++) {
				if (IsSimpleChara(java.lang.StringEx.CharAt(s, i))) {
					len++;
				} else {
					len += 2;
				}
			}
			return len;
		}
		
		private bool IsSimpleChara(char c) {
			return (c < 127 && c >= ' ') || 
                ((c > 0xff60) && (c <= 0xff9f));
		}
		
		private Label	label_ ;
		private TextBox text_ ;
		private Button	btn1_ ;
		private Button	btn2_ ;

		private int		delay_ ;
	}
}
