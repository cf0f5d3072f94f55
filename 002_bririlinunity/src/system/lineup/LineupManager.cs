namespace bririlin.unity.system.lineup
{
	/// <summary>The line-up of the maker's other apps; it keeps no state of its own yet, so its save block is empty.</summary>
	public class LineupManager
	{
		protected static LineupManager instance_;

		protected LineupManager()
		{
		}

		public static LineupManager GetInstance()
		{
			return instance_;
		}

		public void Init()
		{
		}

		public void Start(int mode)
		{
		}

		public void Load(byte[] block)
		{
		}

		public byte[] Write()
		{
			return new byte[0];
		}
	}
}
