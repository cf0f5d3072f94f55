using System;
using System.Collections.Generic;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace system.friend.ui
{
	/// <summary>The friend feature's screens; the current one is the friend list, which first registers a player the server does not know yet.</summary>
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
			public override bool Init()
			{
				if (!BririlinService.GetInstance().CheckUserId()) {
					new global::form.NamePanel(apdat_.save_.strs[0], Regist);
				}
				return base.Init();
			}

			/// <summary>Registers the player by the name asked for (none when cancelled), then fetches the list as the start does.</summary>
			private void Regist(string name)
			{
				if (name == null) {
					return;
				}
				MyFriend friend = MyFriend.GetInstance();
				// The start-up's registration takes the same lock: the two runs do not overlap.
				lock (friend)
				try {
					friend.CgiRegistFriend(name, friend.friSave_.ints[1].Get());
					friend.RefreshFriendList();
					if (friend.friendList_.Size() < friend.FRIEND_FREE_MAX) {
						friend.UpdateRandomFriend();
					}
				} catch (Exception e) {
					Log.Info(e);
					Push(global::form.SubForm.MakeDialog(LT("通信エラー")));
				}
			}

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
