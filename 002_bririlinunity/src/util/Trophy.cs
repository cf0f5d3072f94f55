/*
 * Tracks trophy unlocks in a static table of TrophyData entries and mirrors each unlock to the
 * native plugin. SetData must run before Unlock, IsUnlock or the point queries, which otherwise
 * log and return false or zero. An entry counts as unlocked when its getDate_ is not -1, and
 * reward points come from the grade-indexed trophyPoints_ table.
 */
using System;
using UnityEngine;
using bririlin.unity;
using bririlin.unity.native;
using java.lang;

namespace bririlin.unity.util {
	public class Trophy {
		// トロフィーデータ用トロフィーPt
		private static int[] trophyPoints_ = new int[] { 3, 6, 18, 36 };

		// 取得トロフィーデータ
		private static TrophyData[] trophyDatas_ = null;

		public const int
			TROPHY_GRADE_BRONZE = 0,
			TROPHY_GRADE_SILVER = 1,
			TROPHY_GRADE_GOLD = 2,
			TROPHY_GRADE_MAX = 4;
		private const int TROPHY_GRADE_PLATINUM = 3;

		// 初期化
		public static void Initialise() {
			BririlinPlugin.TrophyInitialise();
		}

		public static void Terminate() {
			BririlinPlugin.TrophyTerminate();
		}

		// トロフィー全データの設定
		public static void SetData(int trophyMax) {
			// A zero or negative count leaves any table loaded earlier in place.
			if (trophyMax <= 0) return;
			trophyDatas_ = new TrophyData[trophyMax];

			for (int i = 0; i < trophyDatas_.Length; i++) {
				trophyDatas_[i] = new TrophyData();
				// Load gets only the index with no tabs, so when the split gives fewer than two
				// fields just id_ is filled and the rest, including getDate_ of -1, keep their
				// defaults.
				trophyDatas_[i].Load("" + i);
			}
		}

		public static TrophyData[] GetData() {
			return trophyDatas_;
		}
		
		public static void SetPoints(int[] points) {
			// Exactly four points are required, one per grade; the array is stored by reference,
			// not copied.
			if (points.Length != TROPHY_GRADE_MAX) {
				if (bririlin.common.cfg.Config.PRINT) {
					Log.Info("Trophy.SetPoints[ERROR]    points.Length = " + points.Length + "(MISMATCH)");
				}
				return;
			}
			trophyPoints_ = points;
		}

		// トロフィーの解除
		public static void Unlock(int trophyId, bool checkOnetime = true) {

			if (trophyDatas_ == null) {
				if (bririlin.common.cfg.Config.PRINT) {
					Log.Info("Trophy.Unlock(" + trophyId + ")    [ERROR]Not Set Data");
				}
				return;
			}

			// With checkOnetime false, an unlocked trophy skips this early return, keeps its first
			// date and is sent to the plugin again.
			if (checkOnetime == true && trophyDatas_[trophyId].getDate_ != -1) {
				if (bririlin.common.cfg.Config.PRINT) {
					Log.Info("Trophy.Unlock(" + trophyId + ")    ALREADY");
				}
				return ;
			}

			if (trophyDatas_[trophyId].getDate_ == -1) {
				trophyDatas_[trophyId].getDate_ = JSystem.CurrentTimeMillis();
			}

			if (bririlin.common.cfg.Config.PRINT) {
				Log.Info("Trophy.Unlock(" + trophyId + ")");
			}
			BririlinPlugin.TrophyUnlock(trophyId);
		}

		// トロフィーの解除状況
		public static bool IsUnlock(int trophyId) {

			if (trophyDatas_ == null) {
				if (bririlin.common.cfg.Config.PRINT) {
					Log.Info("Trophy.IsUnlock(" + trophyId + ")    [ERROR]Not Set Data");
				}
				return false ;
			}

			return trophyDatas_[trophyId].getDate_ != -1;
		}

		// グレードごとのポイント
		public static int GetGradePoint(int grade) {
			// The grade wraps modulo four, so with the default table grade 5 reads index 1 and
			// yields 6.
			return trophyPoints_[grade % TROPHY_GRADE_MAX];
		}

		// 解除済みトロフィーの報酬Ptゲット
		public static int GetUnlockPoint() {
			return _getUnlockPoint(-1);
		}

		// トロフィー個別の報酬Ptゲット
		public static int GetUnlockPoint(int trophyId) {
			return _getUnlockPoint(trophyId);
		}

		// 解除済みトロフィーの報酬Ptゲット
		private static int _getUnlockPoint(int trophyId) {

			if (trophyDatas_ == null) {
				if (bririlin.common.cfg.Config.PRINT) {
					Log.Info("Trophy._getUnlockPoint(" + trophyId + ")    [ERROR]Not Set Data");
				}
				return 0;
			}

			int points = 0;
			// -1 sums over all trophies and any other value scores one trophy; with the default
			// points, unlocked grades 0 and 2 give 3 + 18 = 21.
			if (trophyId != -1) {
 				if (trophyDatas_[trophyId].getDate_ != -1) {
 					points += GetGradePoint(trophyDatas_[trophyId].grade_);
 				}
			}
			else {
				for (int i = 0; i < trophyDatas_.Length; i++) {
		 			if (trophyDatas_[i].getDate_ != -1) {
		 				points += GetGradePoint(trophyDatas_[i].grade_);
		 			}
				}
			}
			return points;
		}

		// トロフィーデータ
		public class TrophyData {
			private int id_ ;
			public int grade_ ;
			public bool hide_ ;
			public string title_ ;
			public string explain_ ;
			public long getDate_ ;

			public TrophyData()
			{
				id_ = 0;
				grade_ = 0;
				hide_ = false;
				title_ = "";
				explain_ = "";
				getDate_ = -1;
			}

			public void Load(string src) {
				
				string[] fields = StringUtil.Split(src, "\t");
				int i = 0;

				id_     = JInteger.ParseInt(fields[i++]);
				// The fields are tab-separated as id, grade, hide flag (1 means hidden), title and
				// explanation.
				if (fields.Length < 2) return;

				grade_  = JInteger.ParseInt(fields[i++]);
				hide_   = JInteger.ParseInt(fields[i++]) == 1;

				title_   = fields[i++];
				explain_ = fields[i++];
			}
		}
	}
}
