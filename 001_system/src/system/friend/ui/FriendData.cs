using System.Collections.Generic;
using bririlin.unity.form;
using bririlin.unity.ui;

namespace system.friend.ui
{
	/// <summary>The friend feature's screens; the current one is the friend list.</summary>
	public class FriendData
	{
		private static FriendData instance_;

		public static FriendData GetInstance()
		{
			if (instance_ == null) {
				instance_ = new FriendData();
			}
			return instance_;
		}

		public FormBase GetCurrentForm()
		{
			return new ListForm();
		}

		/// <summary>The friends the server keeps for the player, as last fetched; back closes it.</summary>
		private class ListForm : system.form.SpForm
		{
			public override void Draw(Graphics g)
			{
				List<string> lines = MyFriend.GetInstance().friendList_.ConvertAll(f => f.name_ + " " + f.value_);
				if (lines.Count == 0) {
					lines.Add(LT("フレンドはいません"));
				}
				DrawLines(g, LT("フレンド"), lines);
			}
		}
	}
}
