namespace game.multiplay
{
	/// <summary>One arena match as the game server keeps it: the opponent, the scores and the replay data.</summary>
	public class BattleLog
	{
		public enum LogType
		{
			Attack,
			Defence,
		}

		public LogType type_;
		public int vsFriendid_;
		public int key_;
		public int result_;
		public int myScore_;
		public int vsScore_;
		public string myInfo_;
		public string vsInfo_;
		public byte[] data_;
		public long timestamp_;
		public bool new_;

		public BattleLog(LogType type)
		{
			type_ = type;
		}
	}
}
