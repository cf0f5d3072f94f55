using System;
using System.Collections.Generic;
using data;
using game.map;
using main;

namespace game
{
	/// <summary>
	/// A racer of a race (type 1): its driver and car, where it is on the course (distance driven
	/// from the start line, side offset from the centre line, world position), speed, fuel, damage,
	/// KERS, boosts, goal time and rank, and what it earns on the way (experience, attention).
	/// The car's figures (speck 1 aero, 2 support, 3 body; 0 is its durability) and the driver's
	/// status give its top speed, acceleration and cornering.
	/// </summary>
	public class Human
	{
		public enum AcquireExpType
		{
			Overtake,
		}

		public const int TYPE_RACER = 1;
		/// <summary>Race time of a frame in ms (the race runs at 20 fps).</summary>
		public const int FRAME_MS = 50;
		private const float CAR_LENGTH = 16;
		private const float CAR_WIDTH = 10;
		private const float BRAKE = 0.2f;
		private const float FUEL_MAX = 100;
		private const float KERS_MAX = 100;
		private const int BOOST_FRAMES = 60;
		private const int BOOST_WAIT = 200;
		private const int EXP_OVERTAKE = 5;
		private const int PASS_FRAMES = 60;

		public int type_;
		public int team_;
		/// <summary>The colour of the person's clothes, 0-8.</summary>
		public int color_;
		public Car car_;
		public Character driver_;
		public Map map_;
		public float x_;
		public float y_;
		public float h_;
		public float side_;
		public float lane_;
		/// <summary>Frames left of keeping to lane_ to pass, corners included.</summary>
		public int passFrame_;
		public float movingTotalPosition_;
		public float rapid_;
		public float oldRapid_;
		public float fuel_ = FUEL_MAX;
		public int damage_;
		public float kers_;
		public float chargeKers_;
		public bool useKers_;
		public bool nitroSwitch_;
		public bool userBrake_;
		public bool checkBrake_;
		public bool isWind_;
		public bool brakeLamp_;
		public int brakeLampFrame_;
		public bool goal_;
		public bool goalReserve_;
		public long goalTime_ = -1;
		public float goalCamX_;
		public float goalCamY_;
		public bool destroy_;
		public int destroyFrame_;
		public int rank_ = -1;
		public int dataRank_ = -1;
		public int showRankWait_;
		public Human frontCar_;
		public Human backCar_;
		public float betweenRevision_ = 1;
		public int betweenDistance_;
		public bool startCornering_;
		public int corneringRevision_;
		public float rankDiffRevision_;
		public int rankDifRevChange_;
		public float oldPaintX_;
		public float oldPaintY_;
		public int startFrames_;
		public List<long> lapTimes_ = new List<long>();
		public int blow_;
		public int blowScale_;
		public int blowTime_;
		public bool blowSpin_;
		public int irregularCount_;
		private readonly Queue<float> checkPositions_ = new Queue<float>();
		public int escapeBoost_;
		public int escapeWait_;
		public int adrenergicBoost_;
		public int adrenergicWait_;
		public int fukidashi_ = -1;
		public int fukidashiFrame_;
		public int fukidashiSkill_;
		public int acquireExpFrame_;
		public int acquireExpAdd_;
		public int acquireExp_;
		public int acquireExpTotal_;
		public int circleTime_;
		public int attentionFrame_;
		public int attentionAdd_;
		public int attention_;

		public Human()
		{
		}

		public Human(int type, int chara)
		{
			type_ = type;
			driver_ = AppData.GetInstance().characters_[chara];
		}

		/// <summary>A mechanic's skill on the crew: cheering raises their mood (tension 0-4).</summary>
		public void AddCommandHeapUp()
		{
			GetCrew().ForEach(c => c.tension_ = AppData.ClampMax(c.tension_ + 1, 4));
		}

		/// <summary>Care that brings the crew's energy back to full.</summary>
		public void AddCommandHeal()
		{
			GetCrew().ForEach(c => c.energy_ = c.GetEnergyMax());
		}

		/// <summary>Teaching that raises each of the crew's status by one.</summary>
		public void AddCommandStudy()
		{
			GetCrew().ForEach(c => {
				for (int i = 0; i < c.status_.Length; i++) {
					c.status_[i]++;
				}
			});
		}

		private List<Character> GetCrew()
		{
			int group = driver_.GetGroup();
			return group < 0 ? new List<Character> { driver_ } : AppData.GetInstance().groups_[group].GetMembers();
		}

		/// <summary>Stands on the grid at a distance from the start line (negative: behind it) and a side, with the race's state cleared.</summary>
		public void SetGrid(float total, float side)
		{
			movingTotalPosition_ = total;
			side_ = lane_ = side;
			rapid_ = oldRapid_ = 0;
			fuel_ = FUEL_MAX;
			damage_ = 0;
			kers_ = 0;
			useKers_ = nitroSwitch_ = false;
			passFrame_ = 0;
			goal_ = goalReserve_ = destroy_ = false;
			goalTime_ = -1;
			destroyFrame_ = startFrames_ = 0;
			escapeBoost_ = escapeWait_ = adrenergicBoost_ = adrenergicWait_ = 0;
			lapTimes_.Clear();
			ResetCheckPosition();
			float[] p = map_.GetPosition(total, side);
			x_ = p[0];
			y_ = p[1];
		}

		/// <summary>A figure of the car (its own specs).</summary>
		private int Speck(int index)
		{
			return car_.GetSpeck(index);
		}

		public float GetH()
		{
			return h_;
		}

		public void ChangeCorneringRevision(int level)
		{
			corneringRevision_ = level;
		}

		/// <summary>How far along the course the car ahead is.</summary>
		public float GetDistDifference(Human ahead)
		{
			return ahead.movingTotalPosition_ - movingTotalPosition_;
		}

		/// <summary>Rivals left more than 300 behind the car ahead drive 5% harder; the player's cars never do.</summary>
		public float GetRankDiffRevision()
		{
			return team_ != 0 && frontCar_ != null && GetDistDifference(frontCar_) > 300 ? 1.05f : 1f;
		}

		public float GetMaxRapid()
		{
			float v = 3f + Speck(1) / 40f + Speck(3) / 60f + driver_.GetStatus(0) / 40f;
			if (fuel_ <= 0) {
				v /= 2;
			}
			if (useKers_ || isWind_ || escapeBoost_ > 0 || adrenergicBoost_ > 0) {
				v *= 1.05f;
			}
			if (CheckNitro()) {
				v *= 1.1f;
			}
			return v;
		}

		private float GetAccel()
		{
			return 0.05f + (Speck(2) + driver_.GetStatus(1)) / 1000f;
		}

		/// <summary>Top speed through a corner: wider corners and better support, driver and cornering level go faster.</summary>
		private float GetCornerRapid(CheckPoint cp)
		{
			float factor = 0.4f + (Speck(2) + driver_.GetStatus(2)) / 150f + corneringRevision_ * 0.02f;
			return Math.Min(GetMaxRapid(), factor * 0.6f * (float)Math.Sqrt(cp.dist_ / cp.arcAngle_));
		}

		/// <summary>Throttle, brake and line for this frame; input -1 leaves it all to the driver.</summary>
		public void Control(int input, float speedRevision)
		{
			float lapDist = map_.GetLapDistance(movingTotalPosition_);
			int i = map_.GetCheckPointIndex(lapDist);
			CheckPoint cp = map_.checkPoints_[i];
			CheckPoint next = map_.checkPoints_[(i + 1) % map_.checkPoints_.Length];
			float target = GetMaxRapid() * rankDiffRevision_ * (1 + (betweenRevision_ - 1) * 0.05f);
			if (goal_) {
				target /= 2;
			}
			startCornering_ = cp.IsCorner();
			if (cp.IsCorner()) {
				target = Math.Min(target, GetCornerRapid(cp));
			} else if (next.IsCorner()) {
				float limit = GetCornerRapid(next);
				float left = cp.untilDist_ + cp.dist_ - lapDist;
				if (left <= (rapid_ * rapid_ - limit * limit) / (2 * BRAKE) + rapid_) {
					target = Math.Min(target, limit);
				}
			}
			if (rapid_ < target) {
				rapid_ = Math.Min(target, rapid_ + GetAccel());
			} else if (rapid_ > target) {
				rapid_ = Math.Max(target, rapid_ - BRAKE);
				checkBrake_ = true;
			}
			float sideTarget = lane_;
			if (passFrame_ > 0) {
				passFrame_--;
			} else if (cp.IsCorner()) {
				CornerNode node = (CornerNode)map_.nodes_[cp.section_];
				float p = (lapDist - cp.untilDist_) / cp.dist_;
				float line = p < 0.5f ? node.inLine_ + (node.clipLine_ - node.inLine_) * p * 2 : node.clipLine_ + (node.outLine_ - node.clipLine_) * (p * 2 - 1);
				// The line is in percent of the road from its inside; the inside is on the turn's side.
				sideTarget = (0.5f - line / 100f) * map_.width_ * cp.rotate_;
			}
			side_ += Math.Clamp(sideTarget - side_, -1f, 1f);
			if (kers_ >= KERS_MAX && !cp.IsCorner()) {
				useKers_ = true;
			}
			if (useKers_) {
				kers_ -= 2;
				if (kers_ <= 0) {
					kers_ = 0;
					useKers_ = false;
				}
			}
			fuel_ = Math.Max(0, fuel_ - rapid_ * 0.01f);
		}

		public void SetBrakeLamp()
		{
			brakeLamp_ = true;
			brakeLampFrame_ = 0;
		}

		public void AddKers(float charge)
		{
			kers_ = Math.Min(KERS_MAX, kers_ + charge);
		}

		/// <summary>A car close behind another on its line gains in its slipstream; right behind it, it cannot drive through: it takes its speed and moves to the other side to pass.</summary>
		public void CollisionCar(float speedRevision)
		{
			foreach (Human o in map_.racers_) {
				if (o == this || o.destroy_) {
					continue;
				}
				float gap = GetDistDifference(o);
				if (gap > 0 && gap < CAR_LENGTH * 4 && Math.Abs(o.side_ - side_) < CAR_WIDTH) {
					isWind_ = true;
					if (gap < CAR_LENGTH) {
						rapid_ = Math.Min(rapid_, o.rapid_);
						lane_ = o.side_ > 0 ? -map_.width_ / 4 : map_.width_ / 4;
						passFrame_ = PASS_FRAMES;
					} else {
						rapid_ = Math.Min(rapid_ + 0.02f, GetMaxRapid());
					}
				}
			}
		}

		/// <summary>Cars side by side push each other apart.</summary>
		public void Rejected()
		{
			foreach (Human o in map_.racers_) {
				if (o != this && !o.destroy_ && Math.Abs(GetDistDifference(o)) < CAR_LENGTH && Math.Abs(o.side_ - side_) < CAR_WIDTH) {
					side_ += side_ >= o.side_ ? 0.5f : -0.5f;
				}
			}
		}

		/// <summary>Off the road's edge the wall stops the car there, slows it and damages it; damage up to its durability wrecks it.</summary>
		public void CollisionWall(float speedRevision)
		{
			float edge = map_.width_ / 2 - CAR_WIDTH / 2;
			if (Math.Abs(side_) > edge) {
				side_ = Math.Clamp(side_, -edge, edge);
				rapid_ *= 0.9f;
				damage_++;
				if (damage_ >= Speck(0)) {
					destroy_ = true;
				}
			}
		}

		/// <summary>Drives on; crossing the line at the race's distance reserves the goal with its time (to the part of the frame).</summary>
		public void Move(float speedRevision)
		{
			float before = movingTotalPosition_;
			movingTotalPosition_ += rapid_ * speedRevision;
			float[] p = map_.GetPosition(movingTotalPosition_, side_);
			x_ = p[0];
			y_ = p[1];
			if (goalTime_ == -1 && movingTotalPosition_ >= map_.totalDistance_) {
				goalReserve_ = true;
				goalTime_ = (long)((startFrames_ + (map_.totalDistance_ - before) / (movingTotalPosition_ - before)) * FRAME_MS);
				goalCamX_ = x_;
				goalCamY_ = y_;
			}
		}

		/// <summary>Runs the car's timers; false when a wrecked rival has been still long enough to leave the course.</summary>
		public bool Update(int input)
		{
			if (destroy_) {
				destroyFrame_++;
			}
			if (showRankWait_ > 0) {
				showRankWait_--;
			}
			if (blowTime_ > 0 && --blowTime_ == 0) {
				blow_ = 0;
				blowSpin_ = false;
			}
			if (fukidashiFrame_ > 0 && --fukidashiFrame_ == 0) {
				fukidashi_ = -1;
			}
			RunBoost(ref escapeBoost_, ref escapeWait_);
			RunBoost(ref adrenergicBoost_, ref adrenergicWait_);
			return !(destroy_ && team_ != 0 && destroyFrame_ > 60);
		}

		private static void RunBoost(ref int boost, ref int wait)
		{
			if (boost > 0 && ++boost > BOOST_FRAMES) {
				boost = 0;
				wait = BOOST_WAIT;
			}
			if (wait > 0) {
				wait--;
			}
		}

		/// <summary>Records the race time at the end of each lap.</summary>
		public void RecordPosition()
		{
			int laps = (int)Math.Floor(movingTotalPosition_ / map_.lapDistance_);
			if (laps > lapTimes_.Count && laps <= map_.laps_) {
				lapTimes_.Add(startFrames_ * FRAME_MS);
			}
		}

		/// <summary>Keeps the last 40 frames' distances; a car that made no way over them counts as stuck.</summary>
		public void AddCheckPosition()
		{
			checkPositions_.Enqueue(movingTotalPosition_);
			if (checkPositions_.Count > 40) {
				checkPositions_.Dequeue();
			}
			if (checkPositions_.Count == 40 && movingTotalPosition_ - checkPositions_.Peek() < 1) {
				irregularCount_++;
			} else {
				irregularCount_ = 0;
			}
		}

		public void ResetCheckPosition()
		{
			checkPositions_.Clear();
			irregularCount_ = 0;
		}

		/// <summary>Off the map altogether.</summary>
		public bool CheckIrregularPosition()
		{
			return float.IsNaN(x_) || float.IsNaN(y_) || map_.GetMapChip(x_, y_, true) == null;
		}

		public int GetAeroLevel()
		{
			return Speck(1) / 50;
		}

		/// <summary>A balloon over the car for some frames: a message, or the name of the skill that fired.</summary>
		public void SetFukidashi(int msg, int frames, int c, int skill)
		{
			fukidashi_ = msg;
			fukidashiFrame_ = frames;
			fukidashiSkill_ = skill;
		}

		public void AddAcquireExpValue(AcquireExpType type, int[] args)
		{
			acquireExpAdd_ += EXP_OVERTAKE;
			if (acquireExpFrame_ == 0) {
				acquireExpFrame_ = 1;
			}
		}

		public bool CheckNitro()
		{
			return nitroSwitch_;
		}

		public bool CheckAura()
		{
			return driver_.useAuraLevel_ > 0;
		}

		public bool CheckAdrenerigicBoost()
		{
			return adrenergicBoost_ > 0;
		}

		/// <summary>Chance in percent that the skill fires for a driver who has it: 5 a driver level, or always while the debug menu has it on.</summary>
		public int GetSkillValue(SkillData skill)
		{
			if (((skill.learners_ >> driver_.id_) & 1) == 0) {
				return 0;
			}
			return skill.debug_ ? 100 : driver_.level_ * 5;
		}

		public void NitroBoost(bool on)
		{
			nitroSwitch_ = on;
		}
	}
}
