// Stand-in for the native plug-in layer (the device): trophies are printed, the arcade splash ends
// at once and the cloud check reports no change. Text entry answers from TextAnswers (a null
// answer is the user's cancel); the share chooser prints and records what it was given. The push
// registration id is kept; the install-bonus screen answers from BonusReplies (the user closes it
// when none is queued); the line-up prints and counts its showings.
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

		/// <summary>What reached the share chooser: text, url and image path, one entry a share.</summary>
		public static readonly List<string> Shared = new List<string>();

		/// <summary>The install-bonus screen's next answers: {code, message, Base64 bonus record or null}.</summary>
		public static readonly Queue<string[]> BonusReplies = new Queue<string[]>();

		/// <summary>The push registration id last handed over.</summary>
		public static string GcmRegistrationId;

		/// <summary>How many times the line-up was shown.</summary>
		public static int LineupShown;

		private static string[] fepPanel_;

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

		/// <summary>The blocking panel: answers at once, and cancels when no answer is queued.</summary>
		public static string[] ShowFepPanel(string label, string text, int mode, string okLabel, string cancelLabel, int maxLength)
		{
			StartFepPanel(label, text, mode, okLabel, cancelLabel, maxLength);
			if (TextAnswers.Count == 0) {
				TextAnswers.Enqueue(null);
			}
			return GetFepPanelResult();
		}

		public static void StartFepPanel(string label, string text, int mode, string okLabel, string cancelLabel, int maxLength)
		{
			fepPanel_ = new string[] { okLabel, text };
			Console.WriteLine("[text entry] " + label + ": " + text + " (" + okLabel + " / " + cancelLabel + ")");
		}

		/// <summary>The open panel stays open until an answer is queued.</summary>
		public static bool IsFepPanelFinish()
		{
			return fepPanel_ != null && TextAnswers.Count > 0;
		}

		/// <summary>[0] is non-null when the user confirmed, [1] the text; a cancel keeps the text it started with.</summary>
		public static string[] GetFepPanelResult()
		{
			string answer = TextAnswers.Dequeue();
			string[] result = answer == null ? new string[] { null, fepPanel_[1] } : new string[] { fepPanel_[0], answer };
			fepPanel_ = null;
			return result;
		}

		public static void ShowShareChooser(string text, string url, string imagePath)
		{
			string shared = text + " " + url + (imagePath == null ? "" : " " + imagePath);
			Shared.Add(shared);
			Console.WriteLine("[share] " + shared);
		}

		public static void DeleteTmpCaptureDirectory()
		{
			Console.WriteLine("[share] capture directory deleted");
		}

		public static void SetGCMRegistrationId(string token)
		{
			GcmRegistrationId = token;
			Console.WriteLine("[push] registration id " + token);
		}

		public static string[] LaunchBonusFlow(string data, int requestCode)
		{
			Console.WriteLine("[install bonus] " + data);
			return BonusReplies.Count > 0 ? BonusReplies.Dequeue() : new string[] { "1", "canceled", null };
		}

		public static void ShowLineup(int mode)
		{
			LineupShown++;
			Console.WriteLine("[line-up] shown (" + mode + ")");
		}
	}
}
