/*
 * The part of the race screen shown holds its state fields and index constants, its setup, atlas
 * building and a small command queue. Init clears the preliminary-time adjustments, then takes one
 * of two paths. For a championship ceremony it points save slot 24 at the entry in slot 141,
 * builds random preliminary times and the race map on the UI thread, and returns. Otherwise it
 * sets up the race (unless retrying), loads resources, rebuilds atlases through UpdateAtlasMode,
 * sets the safety-race flag and places collaboration pickups. AddCommand methods queue int arrays
 * in script_, and Script consumes them from the head.
 */
namespace form {
	using data;
	using game;
	using game.map;
	using bririlin;
	using bririlin.unity.form;
	using bririlin.unity.graphics;
	using bririlin.unity.m3d4.util3d;
	using bririlin.unity.m3d4.util;
	using bririlin.unity.system;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using main;
	using panel;
	using System;
	using System.Collections.Generic;

	public partial class RaceForm : MyFormBase {
		private long proTime_;
		private long drawTime_;

		/// <summary>
		/// STATE values are held in state_, and ToString reports state_.
		/// </summary>
		public const int STATE_PRELIMINARY = 0;
		public const int STATE_SIGNAL = 1;
		public const int STATE_RACE = 2;
		public const int STATE_RESULT = 3;
		public const int STATE_CELEMONY = 4;
		public int state_;

		public const int BOTTOM_INFO_BAR = 34;

		private SubForm menu_;
		private int frame_;
		public int camX_;
		public int camY_;
		private int qCamX_;
		private int qCamY_;
		private bool useJet_;
		private bool useJet2_;
		private long lastUpdateTime_;
		public EntryData entry_;
		public CircuitData circuit_;
		public int stage_;
		public int mode_;
		public int modeFrame_;

		/// <summary>
		/// MODE values name steps of the race and result flow, and modeStack_ sits beside them.
		/// </summary>
		public const int MODE_FADE_IN = 0;
		public const int MODE_FADE_OUT = 1;
		public const int MODE_PRE_CAMERA = 2;
		public const int MODE_OPENWINDOW = 3;
		public const int MODE_PRE_EXEC = 4;
		public const int MODE_PRE_END = 5;
		public const int MODE_RESULT_RACE = 6;
		public const int MODE_RESULT_PRIZE = 7;
		public const int MODE_RESULT_TEAM_POINT = 8;
		public const int MODE_RESULT_TEAM_RANK = 9;
		public const int MODE_RESULT_SPONSOR = 10;
		public const int MODE_RESULT_EXP = 11;
		public const int MODE_GRID_READY = 12;
		public const int MODE_SIGNAL = 13;
		public const int MODE_CELEMONY = 14;
		public const int MODE_WCHAMPCELEMONY = 15;
		public const int MODE_FIN = 16;
		public const int MODE_SCENE_CHANGE = 17;
		public const int MODE_WAIT = 18;
		public const int MODE_RESULT_MATCH = 19;
		public const int MODE_RESULT_RIVAL = 20;
		public const int MODE_RETRY = 21;
		public const int MODE_RESULT_LICENSE = 22;
		public const int MODE_RESULT_FAME = 23;
		public java.util.Vector modeStack_;

		/// <summary>
		/// Column indexes into each racerInfo_ row; RACERINFO_END equals the count of columns
		/// before it, 9.
		/// </summary>
		public const int RACERINFO_TEAM = 0;
		public const int RACERINFO_DRIVER = 1;
		public const int RACERINFO_HUMAN_INDEX = 2;
		public const int RACERINFO_PRE_TIME = 3;
		public const int RACERINFO_MEASURE = 4;
		public const int RACERINFO_RESULT_TIME = 5;
		public const int RACERINFO_RESULT_RANK = 6;
		public const int RACERINFO_RESULT_POINT = 7;
		public const int RACERINFO_RESULT_PRIZE = 8;
		public const int RACERINFO_END = 9;
		public int[][] racerInfo_;

		/// <summary>
		/// Column indexes into each teamInfo_ row; TEAMINFO_END equals the count of columns before
		/// it, 8.
		/// </summary>
		public const int TEAMINFO_TEAM = 0;
		public const int TEAMINFO_DRIVERS = 1;
		public const int TEAMINFO_BESTDRIVER = 2;
		public const int TEAMINFO_POINT = 3;
		public const int TEAMINFO_BEFORE_POINT = 4;
		public const int TEAMINFO_BEFORE_RANK = 5;
		public const int TEAMINFO_AFTER_POINT = 6;
		public const int TEAMINFO_AFTER_RANK = 7;
		public const int TEAMINFO_END = 8;
		public int[][] teamInfo_;

		public java.util.Vector prelimRacers_;
		public java.util.Vector resultRacers_;
		public java.util.Vector resultTeams_;
		public int catchStartX_;
		public int catchStartY_;
		public int catchFrame_;
		public bool gpResultComment_;

		private const int CURSOR_HIDE_WAIT = 40;
		private int cursorPressCnt_;
		private int cursorHideWait_;
		public long controlPanelTime_;
		public int frameSkips_;
		public Human focus_;

		/// <summary>
		/// Tags stored in element 0 of each script_ command; Script dispatches on them.
		/// </summary>
		public const int SCR_EVENT = 0;
		public const int SCR_WAIT = 1;
		public const int SCR_SCENE = 2;
		public const int SCR_SPECIAL = 3;
		public java.util.Vector script_;
		public bool sceneMode_;
		public bool stop_;

		private int errFunc_;
		public static int errLine_;

		public int signalMode_;
		public int signalFrame_;
		public int signalTime_;
		public int rapFrame_;
		public int showAllRankWait_;
		public java.util.Vector controlTower_;
		public int fadeFrame_;
		public int fadeType_;
		public int dforceEvent_;
		public int camVX_;
		public int camVY_;
		public int carInfoFrame_;
		private int selMenu_;
		private int bgm_;
		public AudienceManager audienceMan_;
		public List<AttentionEffect> attentionEffects_;
		public int attentionUpFrame_;
		public int attentionHopFrame_;
		public int fanPoints_;
		public int zawamekiFrame_;
		public int zawamekiInside_;
		private Human[] rankCars_;
		public bool skipMode_;
		public int[][] skipModeInfo_;
		public List<int[]>[] skipSmokes_;
		public bool safetyRace_;
		public List<Bullet> bulltes_;

		/// <summary>
		/// Values held in restartMode_.
		/// </summary>
		public const int RESTARTMODE_NONE = 0;
		public const int RESTARTMODE_IN = 1;
		public const int RESTARTMODE_OUT = 2;
		public const int RESTARTMODE_RUN = 3;
		public int restartMode_;
		public int restartFrame_;
		public float restartX_;

		/// <summary>
		/// Indexes into electricBuillboard_; ELBOARD_END equals the count of slots before it, 8.
		/// </summary>
		private const int ELBOARD_X = 0;
		private const int ELBOARD_Y = 1;
		private const int ELBOARD_XI = 2;
		private const int ELBOARD_YI = 3;
		private const int ELBOARD_MODE = 4;
		private const int ELBOARD_FRAME = 5;
		private const int ELBOARD_DIR = 6;
		private const int ELBOARD_LOOP = 7;
		private const int ELBOARD_END = 8;
		private int[] electricBuillboard_;

		private long[][] calcRankBuf_;
		public List<Group> playerGroups_;
		public List<Car> playerCars_;
		public Human[] players_;
		private int focusIndex_;
		private bool focusGoal_;
		private int focusGoalWait_;
		private CarData[] defaultCars_;
		private const int DEBUG_INDEX = -1;
		private int[] publicity_;
		private java.util.Vector expList_;
		private int[] lvupList_;
		private int[] experience_;
		private int[] levelupFrame_;
		private int levelupWait_;
		private Character expAnalyzer_;
		private int expAnalyzeFrame_;
		private int expAnalyzeMode_;
		private java.util.Vector audiences_;
		private List<DataPack>[] audienceGifts_;
		private int[][] audienceParam_;
		private int windowSize_;
		private bool showRetryButton_;
		private int retryMode_;
		private int retryFrame_;
		private bool isRetry_;
		private Queue<object>[] backups_;
		private int[] backupEventNum_;
		private long randomSeed_;
		private Offscreen offScreen_;
		private bool resetOffscreen_;
		private int offScreenWidth_;
		private int offScreenHeight_;
		private bool resetMainDraw_;
		private bool debugProStop_;
		private int speedMeter_;
		private int speedMeterPlayer_;
		private int backupOpenRace_;
		public List<AubPoint> aubPoints_;
		private int atlasMode_;
		private bool error_;
		internal int select_;
		private int pinchScaleValue_;
		private const int PINCH_SACLE_PADDING = 40;
		internal bool touchDragCamera_;
		internal bool touchBuildDrag_;

		private const int BAR_STATE_START = 0;
		private const int BAR_STATE_MOVE = 1;
		private const int BAR_STATE_END = 2;
		private const int BAR_DIR_LEFT = 0;
		private const int BAR_DIR_RIGHT = 1;
		private int barMovePos_;
		private int barStartPos_;
		private int barMoveFrame_;
		private int barMaxWidth;

		/// <summary>
		/// Values held in celemonyMode_.
		/// </summary>
		public const int CMODE_ZOOMIN = 0;
		public const int CMODE_RACERESULT = 1;
		public const int CMODE_WCHAMPION = 2;
		public int celemonyMode_;
		private int celemonyCamX_;
		private int celemonyCamY_;
		private List<int[]> celemonyAudience_;
		public bool championshipCelemony_;
		public int bestPlayer_;
		public int[][] winners_;
		public int[] winnersFrame_;
		public int celemonyFrame_;
		public bool celemonyEnd_;
		public java.util.Vector confettis_;
		public int celemonyProcess_;
		public java.util.Vector celemonyMessage_;
		public int celemonyMsgFrame_;
		public int[][] championCharas_;
		public Car[] championCars_;

		/// <summary>
		/// Only the outer array is allocated here; its three rows stay null until assigned.
		/// </summary>
		public int[][] camParam_ = new int[3][];
		public int scale_ = 100;
		public List<CasketBox> caskets_ = new List<CasketBox>();
		public List<Cow> cows_ = new List<Cow>();
		private bool tracking_ = true;
		/// <summary>
		/// Two-element scratch arrays kept as fields.
		/// </summary>
		private int[] getCameraPos_tmp = new int[2];
		private int[] getScaleRange_tmp = new int[2];
		internal Vector3D touchCameraSpeed_ = new Vector3D();
		internal Vector3D touchCameraDecimal_ = new Vector3D();
		internal FastVector touchCameraPoint_ = new FastVector();
		/// <summary>
		/// The bar starts in its end state, moving right.
		/// </summary>
		private int barState_ = BAR_STATE_END;
		private int barMoveDir_ = BAR_DIR_RIGHT;

		// コンストラクタ.
		public RaceForm ()
				: base(3) {
			// . 初期化.
			apdat_ = AppData.GetInstance();
			canvas_ = Canvas.GetInstance();
			formMan_ = FormManager.GetInstance();

			SubForm sm = new SubForm();
			SubForm zsm = new SubForm();
			RankForm rf = new RankForm();

			DelayEvent dev = new DelayEvent();
			Human h = new Human();
			Map map = new Map(null, false);
			MapChip chip = new MapChip();
			MainPanel m = new MainPanel();
		}

		/// <summary>
		/// Builds a short status string from state_, errFunc_ and the static errLine_, such as
		/// "RaceForm:2,0,0".
		/// </summary>
		public override string ToString() {
			return "RaceForm:" + state_ + "," + errFunc_ + "," + errLine_;
		}

		// 初期化.
		public override bool Init() {
			int initErr;

			base.Init();

			// アプリケーション.
			IApplication app = IApplication.GetCurrentApp();
			initErr = 0;

			// These static adjustment values are set back to 0 on every Init, before either path
			// runs.
			SubForm.RevisePreliminaryTimeBase_ = 0;
			SubForm.RevisePreliminaryTimeRatio_ = 0;

			// -1 means no save slot has been swapped. Only the ceremony path overwrites it, with
			// the old value of ints[24].
			backupOpenRace_ = -1;

			// チャンピオンシップ終了後に使用する際にデータを書き換える.
			if (championshipCelemony_) {
				// Slot 24 is saved first, then overwritten with slot 141, and entry_ is taken from
				// the swapped slot. nextCircuit_ is set to the entry's last circuit.
				backupOpenRace_ = apdat_.save_.ints[24];
				apdat_.save_.ints[24] = apdat_.save_.ints[141];
				entry_ = apdat_.entryData_[apdat_.save_.ints[24]];
				entry_.nextCircuit_ = entry_.circuits_.Length - 1;
			}
			// Set on every Init, for both paths.
			apdat_.save_.ints[147] = -1;

			// UIスレッドで実行.
			app.RunOnUiThread(delegate() {
				// 制御.
				if (championshipCelemony_) {
					// 制御だけならタイムだけ準備して終了.
					prelimRacers_ = new java.util.Vector();
					// Each racer in humans_[1] that has a car gets a one-element long array:
					// 165320 plus Util.Random(10000). Racers without a car are skipped, so
					// positions in prelimRacers_ need not match positions in humans_[1].
					for (int i = 0; i < apdat_.humans_[1].Size(); i++) {
						var h = (Human)apdat_.humans_[1].ElementAt(i);
						if (h.car_ == null) {
							continue;
						}

						var time = new long[1] {
											165320 + Util.Random(10000)
										};
						prelimRacers_.AddElement(time);
					}
					japple.AppPanel.SetAlignX(10);
					apdat_.CreateMap(AppData.MAPID_RACE2, true);
					moveCameraBuff_.NextIndex();
					return;
				}
			}, true);

			// チャンピオンシップ終了後に使用する場合は、ここで終了.
			if (championshipCelemony_) {
				// The ceremony path stops here. It skips SetupRace, resource loading, the safety
				// flag and collaboration pickups.
				return true;
			}

			// リトライ以外.
			if (!isRetry_) {
				// A retry keeps the setup and resources of the previous run. isRetry_ is cleared
				// just below, so the next Init does the full setup again.
				SetupRace();
				// マップ、モデル.
				apdat_.LoadMapChipResource(apdat_.mapRace_);
				apdat_.UpdateResource(apdat_.allHumans_);
				// -1 makes UpdateAtlasMode's equality check fail unless the saved setting is
				// itself -1, so the atlases are rebuilt for this race.
				atlasMode_ = -1;
				UpdateAtlasMode();
			}
			isRetry_ = false;

			// A new empty cow list is made on every non-ceremony Init.
			cows_ = new List<Cow>();

			{
				// safetyRace_ becomes true as soon as any human in allHumans_ has a car whose data
				// feature_ is 74. The loop stops at the first match.
				safetyRace_ = false;
				for (int i = 0; i < apdat_.allHumans_.Size(); i++) {
					var h = (Human)apdat_.allHumans_.ElementAt(i);
					if (h.car_ != null && h.car_.GetData().feature_ == 74) {
						safetyRace_ = true;
						break;
					}
				}
			}

			{
				if (apdat_.GetCollabo() != AppData.Collabos.None) {
					var remain = apdat_.GetRemainCollaboPoint();

					// Placement is blocked for the Funya collaboration until event 495 has run. It
					// is blocked for Gumball until event 502 has run.
					bool canPlace = true;
					if (apdat_.GetCollabo() == AppData.Collabos.Funya && !apdat_.CheckAlreadyEvent(495)) {
						canPlace = false;
					}
					// ガムボールコラボ.
					if (apdat_.GetCollabo() == AppData.Collabos.Gumball && !apdat_.CheckAlreadyEvent(502)) {
						canPlace = false;
					}

					if (canPlace) {
						// 今期何回目かのチェック.
						var racesThisPeriod = apdat_.save_.ints[152];
						// The chance falls with the count in ints[152]: 0 gives 100, 1 gives 80, 2
						// gives 60, 3 gives 40, and any other value gives 30.
						int percent = 0;
						if (racesThisPeriod == 0) {
							percent = 100;
						} else if (racesThisPeriod == 1) {
							percent = 80;
						} else if (racesThisPeriod == 2) {
							percent = 60;
						} else if (racesThisPeriod == 3) {
							percent = 40;
						} else {
							percent = 30;
						}

						// One time in ten, the percentage is doubled.
						if (Util.Random(10) == 0) {
							percent *= 2;
						}

						// For example, with a count of 2, percent is 60 and the base is 6, plus
						// Util.Random(2). If the doubling hit, percent is 120 and the base is 12.
						// The total is then passed through ClampMax with the remaining
						// collaboration points.
						var pickups = (10 * percent) / 100 + Util.Random(2);
						pickups = AppData.ClampMax(pickups, remain);

						for (int i = 0; i < pickups; ++i) {
							// MakeAub is called once per pickup, with null and -1.
							MakeAub(null, -1);
						}

						// The count rises only when placement was allowed, so blocked races do not
						// lower later chances.
						apdat_.save_.ints[152]++;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Builds atlases for the setting in ints[113]. 1 and 3 build the race UI atlas and the car
		/// atlas, and 2 or more builds the map atlas, so 3 builds all three. It returns at once
		/// when the setting equals atlasMode_. It records the new value before the 0 check, so
		/// setting 0 changes nothing further. That includes skipping ResetOffscreen and the
		/// frame-rate choice at the end.
		/// </summary>
		private void UpdateAtlasMode() {
			if (atlasMode_ == apdat_.save_.ints[113]) {
				return;
			}
			atlasMode_ = apdat_.save_.ints[113];

			var manager = ImageAtlasManager.GetInstance();

			if (apdat_.save_.ints[113] == 0) {
				return;
			}

			List<Image> needImages = new List<Image>();
			List<Seb> needSebs = new List<Seb>();
			if (apdat_.save_.ints[113] == 1 || apdat_.save_.ints[113] == 3) {
				// レースフォームで使われる画像のアトラス作成.
				// あらかじめ使われる画像リストを作成する.
				needSebs.Add(apdat_.resRace_.seb[23]);
				needSebs.Add(apdat_.resRace_.seb[179]);
				needSebs.Add(apdat_.resCom_.seb[74]);
				needSebs.Add(apdat_.resCom_.seb[114]);
				needSebs.Add(apdat_.resCom_.seb[104]);
				needSebs.Add(apdat_.resRace_.seb[2]);
				needSebs.Add(apdat_.resRace_.seb[25]);
				needSebs.Add(apdat_.resCom_.seb[105]);
				needSebs.Add(apdat_.resCom_.seb[103]); // 観衆.
				needSebs.Add(apdat_.resRace_.seb[28]); // ミラー掲示板.
				needSebs.Add(apdat_.resRace_.seb[66]);
				needSebs.Add(apdat_.resRace_.seb[67]);
				needSebs.Add(apdat_.resRace_.seb[68]);
				needSebs.Add(apdat_.resRace_.seb[26]); // ランキング.
				needSebs.Add(apdat_.resRace_.seb[27]); // ランキング簡易版.
				needSebs.Add(apdat_.resCom_.seb[106]); // 今回のスポンサーフォーム.
				needSebs.Add(apdat_.resCom_.seb[107]);
				needSebs.Add(apdat_.resCom_.seb[161]);
				needSebs.Add(apdat_.resCom_.seb[171]);
				needSebs.Add(apdat_.resRace_.seb[16]);
				needSebs.Add(apdat_.resCom_.seb[144]); // TVカメラ.
				needSebs.Add(apdat_.resCom_.seb[22]); // 画面関係.
				needSebs.Add(apdat_.resCom_.seb[172]);
				needSebs.Add(apdat_.resCom_.seb[79]);
				needSebs.Add(apdat_.resRace_.seb[7]); // カーレポート.
				needSebs.Add(apdat_.resRace_.seb[8]); // ファンクラブアート.
				needSebs.Add(apdat_.resRace_.seb[6]);  // 取り付けられている広告.
				needSebs.Add(apdat_.resRace_.seb[44]);
				needSebs.Add(apdat_.resCom_.seb[47]);
				needSebs.Add(apdat_.resCom_.seb[114]);
				needSebs.Add(apdat_.resRace_.seb[19]);
				needSebs.Add(apdat_.resRace_.seb[37]); // 時限のドレスカード.
				needSebs.Add(apdat_.resRace_.seb[39]);
				needSebs.Add(apdat_.resRace_.seb[51]);
				needSebs.Add(apdat_.resRace_.seb[10]); // テロップ関係.
				needSebs.Add(apdat_.resRace_.seb[22]);
				needSebs.Add(apdat_.resRace_.seb[56]);
				for (int i = 0; i < AppData.EFF3DSPLASH.Length; i++) {
					if (AppData.EFF3DSPLASH[i] != -1) {
						needSebs.Add(apdat_.resRace_.seb[AppData.EFF3DSPLASH[i]]);
					}
				}

				// Collects the distinct images used by any frame of each listed sequence.
				// sprite[1] is the image index, and negative indexes are skipped. Contains keeps
				// each image once even when several sequences share it.
				foreach (var seb in needSebs) {
					for (int i = 0; i < seb.GetMaxFrame(); i++) {
						foreach (var sprite in seb.GetSprites(i)) {
							if (sprite[1] < 0) {
								continue;
							}
							var img = seb.GetManager().img[sprite[1]];
							if (!needImages.Contains(img)) {
								needImages.Add(img);
							}
						}
					}
				}
				
				// Every collected UI image goes into atlas 0, at size 1024, guided by
				// atlasHintRace_.
				manager.ImageToAtlas(0, 1024, needImages.ToArray(), apdat_.atlasHintRace_);
				
				// 車のアトラス.
				needImages = new List<Image>();
				// Each racer in humans_[1] adds its car, tire, driver, shadow and lamp images to
				// one list. Duplicates are skipped.
				for (int i = 0; i < apdat_.humans_[1].Size(); i++) {
					var h = (Human)apdat_.humans_[1].ElementAt(i);
					var car = h.car_;
					var driver = h.driver_;
					// A racer with no car has nothing to put in the car atlas.
					if (car == null) {
						continue;
					}

					Image img;
					Seb seb = car.GetSeb();
					foreach (var sprite in seb.GetSprites(0)) {
						// Only first-frame sprites whose image index lies from 20 to 29 are added.
						// They are taken from resVehicle_.
						if (20 <= sprite[1] && sprite[1] < 30) {
							img = apdat_.resVehicle_.img[sprite[1]];
							if (!needImages.Contains(img)) {
								needImages.Add(img);
							}
						}
					}

					// 車本体.
					img = car.GetImage();
					if (!needImages.Contains(img)) {
						needImages.Add(img);
					}

					// タイヤ.
					int tire = car.tire_;
					// A tire_ of -1 means the car's own GetTire value is used instead.
					if (car.tire_ == -1) {
						tire = car.GetTire();
					}
					img = apdat_.resVehicle_.img[tire];
					if (!needImages.Contains(img)) {
						needImages.Add(img);
					}

					// 顔.
					img = apdat_.resHead_.img[driver.head_];
					if (!needImages.Contains(img)) {
						needImages.Add(img);
					}

					// 体.
					img = apdat_.resHead_.img[driver.head_];
					if (!needImages.Contains(img)) {
						needImages.Add(img);
					}
					// Body values below 100 index resBody_ with an offset of 10. Values of 100 and
					// above pick from imgBody_ by body_[0] % 100, then colour and gender, so 103
					// uses imgBody_[3].
					if (driver.body_[0] < 100) {
						img = apdat_.resBody_.img[10 + driver.body_[0]];
					} else {
						img = apdat_.imgBody_[driver.body_[0] % 100][driver.GetColor()][driver.gender_];
					}
					if (!needImages.Contains(img)) {
						needImages.Add(img);
					}

					// 影.
					int shadow = 40 + tire / 3;
					img = apdat_.resVehicle_.img[shadow];
					if (!needImages.Contains(img)) {
						needImages.Add(img);
					}

					// ランプ.
					if (car.GetData().lamp_ != -1) {
						img = apdat_.imgCarLamp_[car.GetData().lamp_];
						if (!needImages.Contains(img)) {
							needImages.Add(img);
						}
					}

					// ブレーキランプ.
					if (car.GetData().lamp_ != -1) {
						img = apdat_.imgBreakeLamp_[car.GetData().lamp_];
						if (!needImages.Contains(img)) {
							needImages.Add(img);
						}
					}
				}
				
				// The car images go through a separate ImageToAtlas overload, with no hint.
				manager.ImageToAtlas(5, 4, 1024, needImages.ToArray(), null);
			}

			// マップアトラスの作成.
			if (2 <= apdat_.save_.ints[113]) {
				// The map builds its own atlas whenever the setting is 2 or higher, including 3.
				apdat_.mapRace_.CreateImageAtras(10, true);
			}

			ResetOffscreen();

			// A target of 20 fps or less passes true to SetFrameRate, and anything higher passes
			// false.
			if (FormManager.GetInstance().GetTargetFps() <= 20) {
				SetFrameRate(true);
			} else {
				SetFrameRate(false);
			}
		}

		public void ResetOffscreen() {
			// Both cached camera coordinates are set to int.MaxValue, a value no ordinary camera
			// position holds.
			qCamX_ = qCamY_ = int.MaxValue;
		}

		/// <summary>
		/// オフスクリーンの初期化.
		/// </summary>
		public void InitOffscreen() {
			// The offscreen size follows the view's current game size.
			offScreenWidth_ = view_.GetGameWidth();
			offScreenHeight_ = view_.GetGameHeight();

			resetMainDraw_ = false;
			ResetOffscreen();
		}

		// 先頭のスクリプトを取得する.
		public int[] GetFirstScript() {
			// Returns null on an empty queue. Script only calls it while the queue is non-empty.
			if (script_.Size() == 0) {
				return null;
			}
			return (int[])script_.FirstElement();
		}
		
		// スクリプトをクリアする.
		public void ClearScript() {
			script_.RemoveAllElements();
		}
		
		// 時間待ちのコマンドを追加する.
		public void AddCommandWait(int wait) {
			// A wait command is {SCR_WAIT, wait}. Script turns it into a pushed wait step.
			script_.AddElement(new int[] {
							SCR_WAIT, wait
						});
		}
		
		// イベントのコマンドを追加する.
		public void AddCommandEvent(int evtId) {
			// An event command is {SCR_EVENT, evtId}. Script runs it with save string 0.
			script_.AddElement(new int[] {
							SCR_EVENT, evtId
						});
		}
		
		// シーンのコマンドを追加する.
		public void AddCommandScene(int on) {
			// A scene command is {SCR_SCENE, on}. Only 1 turns scene mode on, and any other value
			// turns it off.
			script_.AddElement(new int[] {
							SCR_SCENE, on
						});
		}
		
		// 特殊なコマンドを追加する.
		public void AddCommandSpecial(int[] arg) {
			// A null argument becomes empty, so the command is just {SCR_SPECIAL}.
			if (arg == null) {
				arg = new int[0];
			}
			// The arguments follow the tag, so {5, 2} becomes {3, 5, 2}.
			int[] cmd = new int[arg.Length + 1];
			cmd[0] = SCR_SPECIAL;
			if (arg.Length > 0) {
				Array.Copy(arg, 0, cmd, 1, arg.Length);
			}
			script_.AddElement(cmd);
		}
		
		// スクリプトの継続.
		public void Script() {
			// Each call applies any run of scene commands at the head, then at most one wait,
			// event or special command. Later commands stay queued for the next call.
			while (script_.Size() > 0) {
				int[] cmd = GetFirstScript();
				int type = cmd[0];
				if (type == SCR_WAIT) {
					// 一定時間のスクリプト実行停止.
					Push(SubForm.MakeWait(cmd[1]));
					script_.RemoveElementAt(0);
				} else if (type == SCR_EVENT) {
					// イベントの実行.
					apdat_.ExecEvent(cmd[1], apdat_.save_.strs[0], null);
					script_.RemoveElementAt(0);
				} else if (type == SCR_SCENE) {
					// シーンモードの切り替え.
					sceneMode_ = (cmd[1] == 1);
					script_.RemoveElementAt(0);
					// Scene switches do not end the call, so the command behind one is handled at
					// once.
					continue;
				} else if (type == SCR_SPECIAL) {
					// A special command is only dropped from the queue here. Its arguments are not
					// read.
					script_.RemoveElementAt(0);
				}
				break;
			}
		}
	}
}
