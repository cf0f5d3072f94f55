/*
 * Holds the starting text, input mode and length limit that FepPanel hands to the native entry
 * dialog, and later receives the text the user entered.
 */
using UnityEngine;
using bririlin.unity.util;
using bririlin.unity.ui;

namespace bririlin.unity.panel {
	public class TextBox : Component {
		public const int DISPLAY_ANY		= 0;
		public const int DISPLAY_PASSWORD	= 0;

		public const int NUMBER	= 0;
		public const int ALPHA	= 1;
		public const int KANA	= 2;

		public string text_ ;
		public int columns_ ;
		public int mode_ ;
		public int maxLength_ ;

		public TextBox(string text, int columns, int rows, int mode) {
			// Backspace characters are removed; mode_ starts as KANA and only SetInputMode changes
			// it, while maxLength_ stays 0 until SetMaxLength.
			text_ = StringUtil.Replace(text, "\b", "");
			columns_		= columns ;
			mode_			= KANA ;
		}

		public int GetWidth() {
			return 240 ;
		}

		public int GetHeight() {
			return 12 ;
		}
		
		public void SetLocation(int x,int y) {
		}
		
		public void SetInputMode(int mode) {
			mode_ = mode ;
		}
		
		public void SetMaxLength(int length) {
			maxLength_ = length ;
		}

		public string GetText() {
			return text_ ;
		}
	}
}
