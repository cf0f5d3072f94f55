using System;
using bririlin.unity.panel;

namespace form
{
	/// <summary>The text-entry panel that asks the player's name; done gets the name confirmed, or null when it is cancelled or left empty.</summary>
	public class NamePanel : FepPanel
	{
		private const int NAME_MAX = 8;

		private readonly TextBox box_;
		private readonly Button ok_ = new Button("決定");
		private readonly Action<string> done_;

		/// <summary>Opens the panel with name in its box.</summary>
		public NamePanel(string name, Action<string> done)
		{
			box_ = new TextBox(name, NAME_MAX, 1, TextBox.KANA);
			box_.SetMaxLength(NAME_MAX);
			done_ = done;
			Add(new Label("名前を入力してください"));
			Add(box_);
			Add(ok_);
			Add(new Button("キャンセル"));
			Start();
		}

		public override void ComponentAction(Component c, int type, int param)
		{
			string name = box_.GetText().Trim();
			done_(c == ok_ && name.Length > 0 ? name : null);
		}
	}
}
