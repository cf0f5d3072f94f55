/*
 * Holds translated panel text with a fixed 240 by 12 size; SetText and SetLocation leave it
 * unchanged.
 */
using UnityEngine;
using bririlin.unity.util;
using bririlin.unity.ui;

namespace bririlin.unity.panel {
	public class Label : Component {
		public string text_;

		public Label() {
			text_ = "";
		}

		public Label(string text) {
			text_ = Language.TranslateText(text, true);
		}
		
		public int GetWidth() {
			return 240;
		}
		
		public int GetHeight() {
			return 12;
		}
		
		public void SetLocation(int x,int y) {
		}
		
		public void SetText(string text) {
		}
	}
}
