using System;
using System.Collections.Generic;
using bririlin.unity.ui;
using bririlin.unity.util;
using game;
using game.map;
using main;

namespace form
{
	/// <summary>
	/// The race's flow: qualifying (the grid by preliminary times), the start signal, the race
	/// (RaceUpdate each race step, several in skip mode), the result with places and prizes, and
	/// the podium for a win; its drawing; the restart of a stuck race.
	/// </summary>
	public partial class RaceForm
	{
		private const int PRELIM_FRAMES = 60;
		private const int SIGNAL_STEP = 20;
		private const int GRID_GAP = 24;
		private const int SKIP_STEPS = 8;
		/// <summary>Prize money and points by place.</summary>
		private static readonly int[] PRIZES = { 3000, 1500, 800, 400, 200 };
		private static readonly int[] POINTS = { 10, 6, 4, 3, 2, 1 };

		private CameraBuffer moveCameraBuff_ = new CameraBuffer();
		private int stepFrames_ = 1;

		/// <summary>Two camera points, one being filled while the other is shown.</summary>
		private class CameraBuffer
		{
			public int index_;

			public void NextIndex()
			{
				index_ ^= 1;
			}
		}

		/// <summary>Makes the race of the save's entry, holds qualifying and puts the cars on the grid.</summary>
		private void SetupRace()
		{
			apdat_.CreateMap(AppData.MAPID_RACE, false);
			entry_ = apdat_.mapRace_.entry_;
			circuit_ = entry_.GetCircuit(-1);
			stage_ = circuit_.stage_;
			script_ = new java.util.Vector();
			controlTower_ = new java.util.Vector();
			bulltes_ = new List<Bullet>();
			aubPoints_ = new List<AubPoint>();
			audienceMan_ = AudienceManager.GetInstance();
			int n = apdat_.humans_[1].Size();
			rankCars_ = new Human[n];
			calcRankBuf_ = new long[n][];
			List<Human> players = new List<Human>();
			racerInfo_ = new int[n][];
			for (int i = 0; i < n; i++) {
				calcRankBuf_[i] = new long[3];
				Human h = (Human)apdat_.humans_[1].ElementAt(i);
				if (h.team_ == 0) {
					players.Add(h);
				}
				// A lap at 90% of top speed, up to 10 seconds lost on the way (traffic, mistakes), so the grid is often not the order of speed.
				long time = (long)(apdat_.mapRace_.lapDistance_ / (h.GetMaxRapid() * 0.9f)) * Human.FRAME_MS + Util.Random(10000);
				if (h.team_ == 0) {
					time = (time + SubForm.RevisePreliminaryTimeBase_) * (100 - SubForm.RevisePreliminaryTimeRatio_) / 100;
				}
				racerInfo_[i] = new int[RACERINFO_END];
				racerInfo_[i][RACERINFO_TEAM] = h.team_;
				racerInfo_[i][RACERINFO_DRIVER] = h.driver_.id_;
				racerInfo_[i][RACERINFO_HUMAN_INDEX] = i;
				racerInfo_[i][RACERINFO_PRE_TIME] = (int)time;
			}
			players_ = players.ToArray();
			// Rivals are strong in the order of their top speed (dataRank_ 0 the strongest).
			List<Human> byStrength = new List<Human>(apdat_.mapRace_.racers_);
			ArrayUtil.Sort(byStrength, (a, b) => b.GetMaxRapid().CompareTo(a.GetMaxRapid()));
			for (int i = 0; i < byStrength.Count; i++) {
				byStrength[i].dataRank_ = i;
			}
			InitOffscreen();
			PlaceOnGrid();
			state_ = STATE_PRELIMINARY;
			frame_ = 0;
			skipMode_ = false;
			frameSkips_ = 1;
			restartMode_ = RESTARTMODE_NONE;
			SetSoftLabel("", "", "", "");
		}

		/// <summary>Lines the racers up behind the start in the order of their preliminary times, alternately left and right.</summary>
		private void PlaceOnGrid()
		{
			Map map = apdat_.mapRace_;
			List<int> order = GetGridOrder();
			for (int slot = 0; slot < order.Count; slot++) {
				Human h = (Human)apdat_.humans_[1].ElementAt(order[slot]);
				h.SetGrid(-GRID_GAP * (slot + 1), (slot % 2 == 0 ? 1 : -1) * map.width_ / 4);
				h.rank_ = slot;
			}
			focusIndex_ = 0;
			focus_ = null;
			focusGoal_ = false;
			rapFrame_ = 0;
			signalFrame_ = 0;
			signalMode_ = 0;
			bulltes_.Clear();
			controlTower_.RemoveAllElements();
			int[] cam = GetCameraPos();
			SetCursor(cam[0], cam[1]);
		}

		/// <summary>The racers' indexes in the order of their preliminary times.</summary>
		private List<int> GetGridOrder()
		{
			List<int> order = new List<int>();
			for (int i = 0; i < racerInfo_.Length; i++) {
				order.Add(i);
			}
			ArrayUtil.Sort(order, (a, b) => racerInfo_[a][RACERINFO_PRE_TIME] - racerInfo_[b][RACERINFO_PRE_TIME]);
			return order;
		}

		public override bool Update()
		{
			// The debug menu's atlas hints take the race's map away: the race cannot go on.
			if (apdat_.mapRace_ == null) {
				return Leave();
			}
			frame_++;
			if (state_ == STATE_PRELIMINARY) {
				if (frame_ >= PRELIM_FRAMES) {
					state_ = STATE_SIGNAL;
					signalFrame_ = 0;
				}
			} else if (state_ == STATE_SIGNAL) {
				signalMode_ = ++signalFrame_ / SIGNAL_STEP;
				if (signalMode_ >= 3) {
					state_ = STATE_RACE;
					SetSoftLabel(AppData.softLabels_[4], "", "", "");
				}
			} else if (state_ == STATE_RACE || state_ == STATE_RESULT) {
				if (frame_ % stepFrames_ == 0) {
					for (int i = 0; i < frameSkips_ && (state_ == STATE_RACE || state_ == STATE_RESULT); i++) {
						RaceUpdate();
						if (state_ == STATE_RACE) {
							rapFrame_++;
						}
					}
				}
				if (state_ == STATE_RACE && apdat_.IsPushSoftLabel(4)) {
					// Rows (menu item ids): 2 and 3 help, 21 retire, 32 fast-forward, which only a race already won may use.
					menu_ = new SubForm(SubForm.TYPE_RACE_MENU);
					menu_.list1_ = new int[] { 2, 3, 21, 32 };
					menu_.list2_ = new int[] { 1, 1, 1, entry_.highRank_ == 0 ? 1 : 0 };
					return Push(menu_);
				}
				if (state_ == STATE_RESULT && apdat_.IsPushSoftLabel(5)) {
					if (resultRacers_.IndexOf(players_[0]) == 0 && !players_[0].destroy_) {
						state_ = STATE_CELEMONY;
						return true;
					}
					return Leave();
				}
			} else if (state_ == STATE_CELEMONY && apdat_.IsPushSoftLabel(5)) {
				return Leave();
			}
			for (int i = apdat_.effects_.Count - 1; i >= 0; i--) {
				if (--apdat_.effects_[i][4] <= 0) {
					apdat_.effects_.RemoveAt(i);
				}
			}
			return true;
		}

		/// <summary>Back to the game screen; a ceremony's borrowed entry goes back to the open race.</summary>
		private bool Leave()
		{
			if (backupOpenRace_ >= 0) {
				apdat_.save_.ints[24] = backupOpenRace_;
			}
			return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
		}

		/// <summary>
		/// Ends the race: the places are the ranks now (finished cars by goal time, the others by
		/// distance); with retire the player's cars retire, last and with nothing. Each place wins
		/// its points and prize; the player's team is paid and its points add to the play points
		/// that the system save keeps for the ranking, and the entry keeps its best place and
		/// counts a win. The entry moves on to its next circuit.
		/// </summary>
		public void Goal(bool retire)
		{
			if (state_ >= STATE_RESULT) {
				return;
			}
			state_ = STATE_RESULT;
			mode_ = MODE_RESULT_RACE;
			SetSkipMode(false);
			List<Human> order = new List<Human>(apdat_.mapRace_.racers_);
			ArrayUtil.Sort(order, (a, b) => a.rank_ - b.rank_);
			if (retire) {
				foreach (Human p in players_) {
					p.destroy_ = true;
					order.Remove(p);
					order.Add(p);
				}
			}
			resultRacers_ = new java.util.Vector();
			for (int place = 0; place < order.Count; place++) {
				Human h = order[place];
				resultRacers_.AddElement(h);
				int[] info = racerInfo_[apdat_.humans_[1].IndexOf(h)];
				bool isOut = h.destroy_;
				info[RACERINFO_RESULT_TIME] = (int)h.goalTime_;
				info[RACERINFO_RESULT_RANK] = isOut ? -1 : place;
				info[RACERINFO_RESULT_POINT] = isOut || place >= POINTS.Length ? 0 : POINTS[place];
				info[RACERINFO_RESULT_PRIZE] = isOut || place >= PRIZES.Length ? 0 : PRIZES[place];
				if (h.team_ == 0 && !isOut) {
					apdat_.save_.lngs[0] += info[RACERINFO_RESULT_PRIZE];
					apdat_.sysSave_.lngs[0] += info[RACERINFO_RESULT_POINT];
					if (entry_.highRank_ == -1 || place < entry_.highRank_) {
						entry_.highRank_ = place;
					}
					if (place == 0) {
						entry_.championCount_++;
					}
				}
			}
			entry_.nextCircuit_ = (entry_.nextCircuit_ + 1) % entry_.circuits_.Length;
			// The race programme ends with the entry's last round.
			if (entry_.nextCircuit_ == 0 && apdat_.save_.ints[22] == entry_.id_) {
				apdat_.save_.ints[22] = -1;
			}
			apdat_.AutoSave();
			apdat_.SaveSystem();
			SetSoftLabel(AppData.softLabels_[5], "", "", "");
		}

		/// <summary>Fast-forward: several race steps a frame.</summary>
		public void SetSkipMode(bool on)
		{
			skipMode_ = on;
			frameSkips_ = on ? SKIP_STEPS : 1;
		}

		/// <summary>Takes the race back to the grid, for a restart from the signal.</summary>
		public void restore()
		{
			PlaceOnGrid();
			state_ = STATE_SIGNAL;
			SetSoftLabel("", "", "", "");
		}

		/// <summary>The restart banner: 1 slides in from the right, 3 holds, 2 slides out, 0 gone.</summary>
		public void SetRestartMode(int mode)
		{
			if (mode == RESTARTMODE_IN && restartMode_ == RESTARTMODE_NONE) {
				restartX_ = view_.GetGameWidth() + 30;
			}
			restartMode_ = mode;
			restartFrame_ = 0;
		}

		public Human GetFocusCar()
		{
			return focus_ != null ? focus_ : players_[focusIndex_];
		}

		/// <summary>Where the camera looks: the focused car.</summary>
		public int[] GetCameraPos()
		{
			Human h = GetFocusCar();
			getCameraPos_tmp[0] = (int)h.x_;
			getCameraPos_tmp[1] = (int)h.y_;
			return getCameraPos_tmp;
		}

		public void SetCursor(int x, int y)
		{
			camX_ = x;
			camY_ = y;
		}

		/// <summary>A race step is a 20th of a second: one a frame at 20 fps or less, else one every fps/20 frames.</summary>
		public void SetFrameRate(bool slow)
		{
			stepFrames_ = slow ? 1 : Math.Max(1, formMan_.GetTargetFps() / 20);
		}

		/// <summary>Puts a collaboration pickup on the course: behind the owner's car, or with none (null) at a random place; dist -1 picks the place.</summary>
		public void MakeAub(Human owner, int dist)
		{
			Map map = apdat_.mapRace_;
			float at = dist >= 0 ? dist : owner != null ? owner.movingTotalPosition_ - GRID_GAP : Util.Random((int)map.lapDistance_);
			float[] p = map.GetPosition(at, (Util.Random(3) - 1) * map.width_ / 4);
			aubPoints_.Add(new AubPoint { x_ = p[0], y_ = p[1] });
		}

		/// <summary>"m'ss"cc" of a time in ms.</summary>
		private static string TimeText(long ms)
		{
			return ms < 0 ? "--'--\"--" : (ms / 60000) + "'" + (ms / 1000 % 60).ToString("00") + "\"" + (ms / 10 % 100).ToString("00");
		}

		public override void Draw(Graphics g)
		{
			Map map = apdat_.mapRace_;
			if (map == null) {
				return;
			}
			int w = offScreenWidth_;
			int h = offScreenHeight_;
			g.SetColor(map.light_ ? Graphics.GetColorOfRGB(20, 30, 60) : Graphics.GetColorOfRGB(40, 120, 40));
			g.FillRect(0, 0, w, h);
			// The road, a square every 20 along the centre line, and the start line.
			g.SetColor(110, 110, 110);
			for (float d = 0; d < map.lapDistance_; d += 20) {
				float[] p = ToScreen(map.GetPosition(d, 0));
				if (p[0] > -30 && p[0] < w + 30 && p[1] > -30 && p[1] < h + 30) {
					g.FillRect(p[0] - map.width_ / 2, p[1] - map.width_ / 2, map.width_, map.width_);
				}
			}
			g.SetColor(255, 255, 255);
			float[] s = ToScreen(map.GetPosition(0, 0));
			g.FillRect(s[0] - 2, s[1] - map.width_ / 2, 4, map.width_);
			foreach (AubPoint a in aubPoints_) {
				float[] p = ToScreen(new float[] { a.x_, a.y_ });
				apdat_.resRace_.DrawSeb(g, p[0], p[1], 44);
			}
			for (int i = 0; i < apdat_.allHumans_.Size(); i++) {
				Human c = (Human)apdat_.allHumans_.ElementAt(i);
				float[] p = ToScreen(new float[] { c.x_, c.y_ });
				Image img = c.car_.GetImage();
				g.DrawImage(img, p[0] - img.GetWidth() / 2, p[1] - img.GetHeight() / 2, img.GetWidth(), img.GetHeight(), 0, 0);
				if (c.fukidashi_ >= 0 && c.fukidashiSkill_ > 0) {
					g.DrawString(apdat_.skillData_[c.fukidashiSkill_].name_, p[0], p[1] - 20, Graphics.HCENTER | Graphics.BOTTOM);
				}
			}
			foreach (float[] e in apdat_.effects_) {
				float[] p = ToScreen(new float[] { e[1], e[2] });
				apdat_.resRace_.DrawSeb(g, p[0], p[1] - e[3], e[0] == 0 ? 22 : 56);
			}
			if (state_ == STATE_PRELIMINARY) {
				DrawPreliminary(g, w);
			} else if (state_ == STATE_RESULT) {
				DrawResult(g, w);
			} else if (state_ == STATE_CELEMONY) {
				g.SetColor(255, 255, 0);
				g.DrawString(LT("表彰式"), w / 2, 60, Graphics.HCENTER);
				for (int i = 0; i < 3 && i < resultRacers_.Size(); i++) {
					Human c = (Human)resultRacers_.ElementAt(i);
					g.DrawString(LT("<0>位 <1>", (i + 1) + "\t" + c.driver_.name_), w / 2, 100 + i * 20, Graphics.HCENTER);
				}
			} else {
				DrawRanks(g, w);
			}
			if (state_ == STATE_SIGNAL) {
				g.SetColor(255, 60, 60);
				g.DrawString(signalMode_ < 2 ? (3 - signalMode_).ToString() : "1", w / 2, h / 2, Graphics.HCENTER | Graphics.VCENTER);
			} else if (state_ == STATE_RACE && rapFrame_ < SIGNAL_STEP) {
				g.SetColor(60, 255, 60);
				g.DrawString("GO!", w / 2, h / 2, Graphics.HCENTER | Graphics.VCENTER);
			}
			if (restartMode_ != RESTARTMODE_NONE) {
				g.SetColor(0, 0, 0);
				g.FillRect(restartX_ - 80, h / 2 - 12, 160, 24);
				g.SetColor(255, 255, 0);
				g.DrawString(LT("リスタート"), restartX_, h / 2, Graphics.HCENTER | Graphics.VCENTER);
			}
		}

		private float[] ToScreen(float[] world)
		{
			return new float[] { (world[0] - camX_) * scale_ / 100 + offScreenWidth_ / 2, (world[1] - camY_) * scale_ / 100 + offScreenHeight_ / 2 };
		}

		/// <summary>The lap and race time of the focused car, and the order of the race.</summary>
		private void DrawRanks(Graphics g, int w)
		{
			Human focus = GetFocusCar();
			int lap = Math.Clamp((int)Math.Floor(focus.movingTotalPosition_ / apdat_.mapRace_.lapDistance_) + 1, 1, apdat_.mapRace_.laps_);
			g.SetColor(255, 255, 255);
			g.DrawString("LAP " + lap + "/" + apdat_.mapRace_.laps_, w - 4, 4, Graphics.RIGHT);
			g.DrawString(TimeText(focus.goal_ ? focus.goalTime_ : (long)rapFrame_ * Human.FRAME_MS), w - 4, 20, Graphics.RIGHT);
			if (skipMode_) {
				g.DrawString(LT("早送り"), w - 4, 36, Graphics.RIGHT);
			}
			List<Human> order = new List<Human>(apdat_.mapRace_.racers_);
			ArrayUtil.Sort(order, (a, b) => a.rank_ - b.rank_);
			for (int i = 0; i < order.Count; i++) {
				Human c = order[i];
				g.SetColor(c.team_ == 0 ? Graphics.GetColorOfRGB(255, 255, 0) : Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString((i + 1) + " " + c.driver_.name_ + (c.goal_ ? " GOAL" : ""), 4, 4 + i * 16);
			}
		}

		private void DrawPreliminary(Graphics g, int w)
		{
			g.SetColor(255, 255, 255);
			g.DrawString(LT("予選結果"), w / 2, 40, Graphics.HCENTER);
			List<int> order = GetGridOrder();
			for (int i = 0; i < order.Count; i++) {
				Human c = (Human)apdat_.humans_[1].ElementAt(order[i]);
				g.DrawString((i + 1) + " " + c.driver_.name_ + " " + TimeText(racerInfo_[order[i]][RACERINFO_PRE_TIME]), 20, 70 + i * 18);
			}
		}

		private void DrawResult(Graphics g, int w)
		{
			g.SetColor(255, 255, 255);
			g.DrawString(LT("レース結果"), w / 2, 40, Graphics.HCENTER);
			for (int i = 0; i < resultRacers_.Size(); i++) {
				Human c = (Human)resultRacers_.ElementAt(i);
				int[] info = racerInfo_[apdat_.humans_[1].IndexOf(c)];
				string place = info[RACERINFO_RESULT_RANK] < 0 ? LT("棄権") : LT("<0>位", info[RACERINFO_RESULT_RANK] + 1);
				g.SetColor(c.team_ == 0 ? Graphics.GetColorOfRGB(255, 255, 0) : Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(place + " " + c.driver_.name_ + " " + TimeText(info[RACERINFO_RESULT_TIME]), 10, 70 + i * 18);
				if (info[RACERINFO_RESULT_PRIZE] > 0) {
					g.DrawString(YEN(info[RACERINFO_RESULT_PRIZE]), w - 10, 70 + i * 18, Graphics.RIGHT);
				}
			}
		}
	}
}
