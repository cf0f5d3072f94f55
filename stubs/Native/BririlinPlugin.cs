// Stand-in for the native plug-in layer (the device): trophies are printed, the arcade splash ends
// at once and the cloud check reports no change.
using System;
using System.Collections.Generic;

namespace bririlin.unity.native
{
	public static class BririlinPlugin
	{
		/// <summary>Answers for the next text-entry panels, as the user types them.</summary>
		public static readonly Queue<string> TextAnswers = new Queue<string>();

		/// <summary>Trophy ids reported unlocked, in order.</summary>
		public static readonly List<int> UnlockedTrophies = new List<int>();

		public static void StartArcadeSplash()
		{
		}

		public static bool IsEndArcadeSplash()
		{
			return true;
		}

		public static bool iCloudCheckUpdateSync()
		{
			return false;
		}

		public static void TrophyInitialise()
		{
			Console.WriteLine("[trophy] initialise");
		}

		public static void TrophyTerminate()
		{
			Console.WriteLine("[trophy] terminate");
		}

		public static void TrophyUnlock(int trophyId)
		{
			UnlockedTrophies.Add(trophyId);
			Console.WriteLine("[trophy] unlock " + trophyId);
		}
	}
}
