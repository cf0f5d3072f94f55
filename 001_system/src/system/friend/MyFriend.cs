using java.io;
using bririlin.unity.util;

namespace system.friend
{
	/// <summary>
	/// The player's entry on the game server (name and profile value, registered at each start once
	/// the player has a user id) and the friend list: the friends the server keeps for the player,
	/// topped up with random players while free slots are left.
	/// </summary>
	public class MyFriend
	{
		private const string FRIEND_CGI = "friend.php";

		/// <summary>The friend save: strs[0] is the player's name, ints[1] the value shown to friends.</summary>
		public class FriendSave
		{
			public SecureString[] strs = new SecureString[4];
			public SecureInt[] ints = new SecureInt[4];
		}

		/// <summary>A friend: id, name and value, as in the server's reply blocks.</summary>
		public class Friend
		{
			public int id_;
			public string name_;
			public int value_;

			public static Friend Read(InputStream s)
			{
				Friend f = new Friend();
				f.id_ = StreamUtil.ReadInt(s);
				f.name_ = StreamUtil.ReadString(s);
				f.value_ = StreamUtil.ReadInt(s);
				return f;
			}
		}

		private static MyFriend instance_;

		public int FRIEND_FREE_MAX = 5;
		public FriendSave friSave_;
		public java.util.Vector<Friend> friendList_ = new java.util.Vector<Friend>();

		public static MyFriend GetInstance()
		{
			if (instance_ == null) {
				instance_ = new MyFriend();
			}
			return instance_;
		}

		public void Init()
		{
			friSave_ = new FriendSave();
			for (int i = 0; i < friSave_.strs.Length; i++) {
				friSave_.strs[i] = new SecureString(string.Empty);
				friSave_.ints[i] = new SecureInt(0);
			}
			friendList_.Clear();
		}

		/// <summary>Registration runs at start only for a player the server already knows who has a name.</summary>
		public bool CheckRegistFriend()
		{
			return Service().CheckUserId() && friSave_.strs[0].Length() > 0;
		}

		/// <summary>Registers (or, with a user id, updates) the player; the server answers with the user id.</summary>
		public void CgiRegistFriend(string name, int value)
		{
			system.BririlinService service = Service();
			string cgi = FRIEND_CGI + service.MakeQuery("mode", "regist") + service.MakeQuery("friendid", service.GetFriendId())
				+ service.MakeQuery("name", name) + service.MakeQuery("value", value);
			byte[] bs = service.Connect(cgi, null, false, true)[0];
			service.SetUserId(StreamUtil.ReadInt(new ByteArrayInputStream(bs)));
			friSave_.strs[0] = new SecureString(name);
			friSave_.ints[1] = new SecureInt(value);
			service.Save();
		}

		public void RefreshFriendList()
		{
			AddFriends(new java.util.Vector<Friend>(), "list", 0);
		}

		public void UpdateRandomFriend()
		{
			java.util.Vector<Friend> list = new java.util.Vector<Friend>();
			list.AddRange(friendList_);
			AddFriends(list, "random", FRIEND_FREE_MAX - friendList_.Size());
		}

		/// <summary>Adds the server's friends to list and swaps it in, so the friend screen never reads a list being filled.</summary>
		private void AddFriends(java.util.Vector<Friend> list, string mode, int num)
		{
			system.BririlinService service = Service();
			string cgi = FRIEND_CGI + service.MakeQuery("mode", mode) + service.MakeQuery("friendid", service.GetFriendId()) + service.MakeQuery("num", num);
			foreach (byte[] b in service.Connect(cgi, null, true, true)) {
				list.Add(Friend.Read(new ByteArrayInputStream(b)));
			}
			friendList_ = list;
		}

		private static system.BririlinService Service()
		{
			return system.BririlinService.GetInstance();
		}

		public void Load(byte[] block)
		{
			ByteArrayInputStream bais = new ByteArrayInputStream(block);
			for (int i = 0; i < friSave_.strs.Length; i++) {
				friSave_.strs[i] = new SecureString(StreamUtil.ReadString(bais));
				friSave_.ints[i] = new SecureInt(StreamUtil.ReadInt(bais));
			}
		}

		public byte[] Write()
		{
			ByteArrayOutputStream os = new ByteArrayOutputStream();
			for (int i = 0; i < friSave_.strs.Length; i++) {
				StreamUtil.WriteString(os, friSave_.strs[i].Get());
				StreamUtil.WriteInt(os, friSave_.ints[i].Get());
			}
			return os.ToByteArray();
		}

		/// <summary>The friend list is the server's, fetched at start: a new or loaded game keeps it, and the game save holds none of it.</summary>
		public void NewGame(bool take)
		{
		}

		public void LoadGame(byte[] block)
		{
		}

		public byte[] WriteGame()
		{
			return new byte[0];
		}
	}
}
