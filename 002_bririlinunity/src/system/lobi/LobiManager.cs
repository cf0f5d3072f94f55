using bririlin.unity.native;

namespace bririlin.unity.system.lobi
{
	/// <summary>The Lobi ranking and chat: at the start it sets up the chat and sends the game's scores.</summary>
	public class LobiManager
	{
		protected static LobiManager instance_;

		protected LobiManager()
		{
		}

		public static LobiManager GetInstance()
		{
			return instance_;
		}

		/// <summary>Rows of { ranking number, score }.</summary>
		protected virtual long[][] GetScoreList()
		{
			return new long[0][];
		}

		/// <summary>Whether every user sees the chat.</summary>
		protected virtual bool IsGlobal()
		{
			return false;
		}

		public void Start()
		{
			LobiPlugin.Setup(IsGlobal());
			foreach (long[] score in GetScoreList()) {
				LobiPlugin.SendRanking((int)score[0], score[1]);
			}
		}

		/// <summary>The end of the app: the next GetInstance makes a new one on the data then open.</summary>
		public void Finish()
		{
			instance_ = null;
		}
	}
}
