using System.Collections.Generic;
using bririlin.unity.util;
using data;
using java.io;

namespace game.map
{
	/// <summary>
	/// A building of the company's grounds: built from a chip model over its build time, then
	/// upgraded level by level; a lab runs its task, a farm yields a crop, a car park holds a car.
	/// Times are game-clock milliseconds.
	/// </summary>
	public class Building
	{
		/// <summary>Model flag: a lab that powers up research while switched on.</summary>
		public const long FLAG_POWERUP_LABO = 33554432;
		private const long UPGRADE_COST = 50000;
		private const long TRAINING_COST = 10000;
		private const int POWERUP_COST = 10;
		private const int SPEEDUP_MEDALS = 5;
		private const int SPEEDUP_HOURS = 2;

		public ChipModel model_;
		public int level_ = 1;
		public long progressConstructTime_;
		public long progressUpgradeTime_;
		public bool isUpgrade_;
		public bool isToggle_;
		public bool linkedGate_;
		public bool speedUp_;
		public long speedUpTime_;
		public long speedUpLastTime_;
		public LaboTask laboTask_ = new LaboTask();
		public Car car_;
		/// <summary>The map piece the building stands on.</summary>
		public object mapchip_;
		public int crop_;
		private long lastTime_ = main.AppData.GetTimeMillis();
		/// <summary>The sponsor's id, -1 none.</summary>
		public int sponsor_ = -1;

		public Building(ChipModel model)
		{
			model_ = model;
		}

		/// <summary>Writes the building; its car as its place in the garage (-1 none), its cell as {column, row} of its map piece.</summary>
		public void Write(OutputStream os, List<Car> garage)
		{
			MapChip chip = (MapChip)mapchip_;
			main.SaveData.WriteInts(os, new int[] { model_.id_, level_, crop_, sponsor_, garage.IndexOf(car_), chip.xi_, chip.yi_,
				isUpgrade_ ? 1 : 0, isToggle_ ? 1 : 0, linkedGate_ ? 1 : 0, speedUp_ ? 1 : 0 });
			foreach (long t in new long[] { progressConstructTime_, progressUpgradeTime_, speedUpTime_, speedUpLastTime_, lastTime_ }) {
				StreamUtil.WriteLong(os, t);
			}
			laboTask_.Write(os);
		}

		public static Building Read(InputStream s, List<Car> garage)
		{
			int[] v = main.SaveData.ReadInts(s);
			Building b = new Building(main.AppData.GetInstance().chipModels_[v[0]]);
			b.level_ = v[1];
			b.crop_ = v[2];
			b.sponsor_ = v[3];
			b.car_ = v[4] < 0 ? null : garage[v[4]];
			b.mapchip_ = new MapChip { xi_ = v[5], yi_ = v[6], model_ = b.model_ };
			b.isUpgrade_ = v[7] != 0;
			b.isToggle_ = v[8] != 0;
			b.linkedGate_ = v[9] != 0;
			b.speedUp_ = v[10] != 0;
			b.progressConstructTime_ = StreamUtil.ReadLong(s);
			b.progressUpgradeTime_ = StreamUtil.ReadLong(s);
			b.speedUpTime_ = StreamUtil.ReadLong(s);
			b.speedUpLastTime_ = StreamUtil.ReadLong(s);
			b.lastTime_ = StreamUtil.ReadLong(s);
			b.laboTask_ = LaboTask.Read(s);
			return b;
		}

		public string GetName()
		{
			return model_.name_;
		}

		public bool Check(long flag)
		{
			return model_.Check(flag);
		}

		public bool IsConstructing()
		{
			return progressConstructTime_ < model_.GetBuildTime();
		}

		public bool IsPowerUpLabo()
		{
			return Check(FLAG_POWERUP_LABO);
		}

		public long GetUpgradeCost(int level)
		{
			return UPGRADE_COST * (level < 0 ? level_ : level);
		}

		/// <summary>The time an upgrade from level (-1: the current one) takes.</summary>
		public long GetUpgradeTime(int level)
		{
			return model_.GetBuildTime() * (level < 0 ? level_ : level);
		}

		public void StartUpgrade()
		{
			isUpgrade_ = true;
			progressUpgradeTime_ = 0;
		}

		public void UpgradeEnd()
		{
			isUpgrade_ = false;
			level_++;
		}

		public void BuildEnd(bool a)
		{
			progressConstructTime_ = model_.GetBuildTime();
		}

		/// <summary>Advances construction, upgrade and task by the game time since the last update (twice as fast while sped up).</summary>
		public void Update(bool a)
		{
			long now = main.AppData.GetTimeMillis();
			long dt = now - lastTime_;
			lastTime_ = now;
			if (speedUp_) {
				dt *= 2;
				speedUp_ = now - speedUpLastTime_ < speedUpTime_;
			}
			if (IsConstructing()) {
				progressConstructTime_ = System.Math.Min(progressConstructTime_ + dt, model_.GetBuildTime());
				if (!IsConstructing()) {
					main.AppData.GetInstance().AddPopupMessage(0, bririlin.unity.util.Language.LT("<0>が完成しました", GetName()));
				}
			} else if (isUpgrade_) {
				progressUpgradeTime_ += dt;
				if (progressUpgradeTime_ >= GetUpgradeTime(-1)) {
					UpgradeEnd();
				}
			}
			laboTask_.Advance(dt);
		}

		/// <summary>A product building yields one crop per level once built.</summary>
		public void UpdateCrop()
		{
			if (model_.IsProduct() && !IsConstructing() && crop_ == 0) {
				crop_ = level_;
			}
		}

		/// <summary>Harvests the crop into the grain stock.</summary>
		public void Crop()
		{
			main.AppData.GetInstance().AddGrain(crop_);
			crop_ = 0;
		}

		public void SetToggle(bool on)
		{
			isToggle_ = on;
		}

		public int GetPowerUpLaboCost()
		{
			return POWERUP_COST * level_;
		}

		public long GetTrainingCost()
		{
			return TRAINING_COST * level_;
		}

		public int GetSpeedUpCost()
		{
			return SPEEDUP_MEDALS;
		}

		public int GetSpeedUpHour()
		{
			return SPEEDUP_HOURS;
		}

		public SponsorData GetSponsor()
		{
			return sponsor_ < 0 ? null : main.AppData.GetInstance().sponsorData_[sponsor_];
		}
	}
}
