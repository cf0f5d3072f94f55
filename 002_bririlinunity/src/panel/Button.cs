/*
 * Holds a translated caption for one panel button; its size is fixed at 60 by 12, and position and
 * enabled state change nothing.
 */
using UnityEngine;
using bririlin.unity.util;
using bririlin.unity.ui;

namespace bririlin.unity.panel {
	public class Button : Component {

		public string label_ ;

		public Button(string text) {
			label_ = Language.TranslateSoftLabel(Language.TranslateText(text, true)) ;
		}
		
		public int GetWidth() {
			return 60;
		}
		
		public int GetHeight() {
			return 12;
		}
		
		public void SetLocation(int x,int y) {
		}

		public void SetEnabled(bool enable) {
		}

	}
}
