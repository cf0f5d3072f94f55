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
				java.util.Vector<MyFriend.Friend> friends = MyFriend.GetInstance().friendList_;
				int[] w = DrawWindow(g, 218, 40 + System.Math.Max(friends.Size(), 1) * 18, LT("フレンド"), 8, 0, 0, 8);
				g.SetColor(30, 30, 30);
				if (friends.Size() == 0) {
					g.DrawString(LT("フレンドはいません"), w[9], w[6] + 4);
				}
				for (int i = 0; i < friends.Size(); i++) {
					MyFriend.Friend f = friends.ElementAt(i);
					g.DrawString(f.name_ + " " + f.value_, w[9], w[6] + 4 + i * 18);
				}
			}
		}
	}
}
