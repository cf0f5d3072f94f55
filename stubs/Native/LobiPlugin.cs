// Stand-in for the Lobi ranking and chat service's plug-in: it prints and keeps the chat setting
// and the scores it is sent (the last one per ranking).
using System;
using System.Collections.Generic;

namespace bririlin.unity.native
{
	public static class LobiPlugin
	{
		public static bool ChatGlobal;

		/// <summary>Ranking number to the last score sent to it.</summary>
		public static readonly Dictionary<int, long> Scores = new Dictionary<int, long>();

		public static void Setup(bool chatGlobal)
		{
			ChatGlobal = chatGlobal;
			Console.WriteLine("[lobi] set up, chat " + (chatGlobal ? "global" : "local"));
		}

		public static void SendRanking(int ranking, long score)
		{
			Scores[ranking] = score;
			Console.WriteLine("[lobi] ranking " + ranking + ": " + score);
		}
	}
}
