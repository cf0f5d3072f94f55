using System.IO;
using System.Linq;
using form;
using game;
using main;
using Xunit;

/// <summary>The debug menu's previews and editors, each opened from its row of the list.</summary>
public class DebugStateTests
{
	private const int ROW_ATLAS = 11, ROW_CAR_GET = 18, ROW_MEC_SKILL = 19, ROW_COURSE = 33, ROW_SKILL = 41, ROW_CAR_REINFORCE = 49, ROW_ATLAS_HINT = 53, ROW_GIFT = 60, ROW_LEVEL_UP = 61, ROW_NEWS = 63;

	/// <summary>
	/// A new game with the race menu's debug key pressed, the list's cursor moved to row from row 0 and decided;
	/// inRace: the menu of a race started as the Player starts it (README), else one pushed on the game screen.
	/// </summary>
	private static AppData OpenRow(int row, int from = 0, bool inRace = false)
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		AppData a = AppData.GetInstance();
		if (inRace) {
			Game.Do("tap 40 470", "wait 2", "key DownArrow", "key Return", "wait 2", "key Return", "wait 2", "tap 40 470", "wait 300", "tap 40 470");
		} else {
			a.Push(new SubForm(SubForm.TYPE_RACE_MENU) { list1_ = new int[] { 2, 3, 21, 32 }, list2_ = new int[] { 1, 1, 1, 0 } });
		}
		Game.Do("wait 2", "key Alpha0", "wait 2");
		GoTo(from, row);
		return a;
	}

	private static void GoTo(int from, int row)
	{
		for (int i = from; i < row; i++) {
			Game.Do("key DownArrow");
		}
		Game.Do("key Return", "wait 2");
	}

	[Fact]
	public void SkillListTogglesTheSkillAndBackReturnsToItsRow()
	{
		AppData a = OpenRow(ROW_SKILL);
		Assert.Contains("20,10 コーナー巧者", Game.Screen());
		Game.Do("key RightArrow", "wait 1");
		Assert.True(a.skillData_[1].debug_);
		Assert.Contains("120,10 ON", Game.Screen());
		Game.Do("key Escape", "wait 2");
		Assert.Contains(Game.Screen().Split('\n'), l => l.EndsWith(" ｽｷﾙﾃﾞﾊﾞｯｸﾞ"));
		// A skill on always fires for a driver who has it, and never for one who has not.
		Assert.Equal(100, new Human(0, 1).GetSkillValue(a.skillData_[1]));
		Assert.Equal(0, new Human(0, 0).GetSkillValue(a.skillData_[1]));
	}

	[Fact]
	public void CarReinforceRaisesTheSpecsWithTheGradeAndShowsTheGain()
	{
		AppData a = OpenRow(ROW_CAR_GET);
		Car car = a.garage_.First();
		int speed = car.GetSpeck(1);
		GoTo(ROW_CAR_GET, ROW_CAR_REINFORCE);
		Assert.Contains("150,10 " + car.name_, Game.Screen());
		// The grade row's left arrow selects it (at grade 0 it stays), then right raises it.
		Game.Do("tap 90 40", "key RightArrow", "wait 1");
		Assert.Equal(1, car.grade_);
		Assert.Equal(speed + 4, car.GetSpeck(1));
		Assert.Contains("+4", Game.Screen());
		Game.Do("key LeftArrow", "wait 1");
		Assert.Equal(speed, car.GetSpeck(1));
	}

	[Fact]
	public void MechanicSkillsWorkOnTheCrewAndTheRaceRunsOn()
	{
		// ヒートアップ, the row's first skill, cheers the crew up.
		AppData a = OpenRow(ROW_MEC_SKILL, 0, true);
		data.Character hayate = a.characters_[1];
		Assert.Equal(1, hayate.tension_);
		// 手当て (right of it) fills the stamina, 勉強会 (left of it) raises each figure by one.
		hayate.energy_ = 10;
		int[] status = (int[])hayate.status_.Clone();
		foreach (string skill in new[] { "key RightArrow", "key LeftArrow" }) {
			Game.Do("key Escape", "wait 2", "tap 40 470", "wait 2", "key Alpha0", "wait 2");
			Game.Do(Enumerable.Repeat("key DownArrow", ROW_MEC_SKILL).Append(skill).ToArray());
			Game.Do("key Return", "wait 5");
		}
		Assert.Equal(hayate.GetEnergyMax(), hayate.energy_);
		Assert.Equal(status.Select(s => s + 1), hayate.status_);
		Game.Do("key Escape", "wait 20");
		Assert.Equal(RaceForm.STATE_RACE, Assert.IsType<RaceForm>(Game.Top()).state_);
	}

	[Fact]
	public void CoursePreviewStartsANewRaceOnTheChosenCircuitFromQualifying()
	{
		// The atlas level 1 builds the car atlas of every racer when the race starts.
		AppData a = OpenRow(ROW_ATLAS, 0, true);
		Game.Do("key RightArrow");
		GoTo(ROW_ATLAS, ROW_CAR_GET);
		Assert.Equal(2, a.garage_.Count);
		int car = a.garage_.First(c => c.state_ == 0).id_;
		GoTo(ROW_CAR_GET, ROW_COURSE);
		Game.Do("key RightArrow", "key RightArrow", "wait 1");
		Assert.Contains("150,10 course02", Game.Screen());
		// The stage row's left arrow: stage 1 of 2 wraps to stage 2, the desert road.
		Game.Do("tap 90 40", "key Return", "wait 3");
		RaceForm race = Assert.IsType<RaceForm>(Game.Top());
		Assert.Equal(2, a.entryData_[0].circuits_[0][0]);
		Assert.Equal(car, a.save_.ints[26]);
		// Not the race the menu was opened from, resumed: the chosen one, from qualifying.
		Assert.Equal(RaceForm.STATE_PRELIMINARY, race.state_);
		Assert.Contains("予選結果", Game.Screen());
	}

	[Fact]
	public void CoursePreviewOfAStageWithNoCircuitShowsItsFailureOverThePreview()
	{
		OpenRow(ROW_CAR_GET, 0, true);
		GoTo(ROW_CAR_GET, ROW_COURSE);
		Game.Do("key RightArrow", "key RightArrow", "key Return", "wait 1");
		Assert.IsType<DebugForm>(Game.Top());
		Assert.Contains(Game.Screen().Split('\n'), l => l.EndsWith(" 失敗"));
	}

	[Fact]
	public void AtlasHintsDifferPerMapAndTheRaceWhoseMapTheyTookEndsOnTheGameScreen()
	{
		OpenRow(ROW_ATLAS_HINT, 0, true);
		Game.Do("wait 20", "key Escape", "wait 2", "key Escape", "wait 2");
		Assert.IsType<GameForm>(Game.Top());
		string[] hints = new[] { "course00_0", "course01_0", "course02_0", "factory00_0" }.Select(m => File.ReadAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "atlas_hint", m + ".txt"))).ToArray();
		Assert.Equal(hints.Length, hints.Distinct().Count());
	}

	[Fact]
	public void GiftListShowsCodesThatBringTheirGiftsAndBackClosesIt()
	{
		AppData a = OpenRow(ROW_GIFT);
		string line = Game.Screen().Split('\n').Single(l => l.EndsWith(" ゴールドスター"));
		int code = int.Parse(Game.Screen().Split('\n').SkipWhile(l => l != line).Skip(1).First().Split(' ')[1]);
		Store.GetInstance().Add(a.UnpackElements(code).Get<CarKit>());
		Assert.Equal("ゴールドスター", Store.GetInstance().stock_.Last().Get<CarKit>().GetCar().GetData().name_);
		Game.Do("key Escape", "wait 2");
		Assert.IsNotType<DebugForm>(Game.Top());
		// The list's small font is not left on: the money is where it was before.
		Assert.Contains("268,4 300,000G", Game.Screen());
	}

	[Fact]
	public void LevelUpRaisesTheLevelUpToItsMax()
	{
		AppData a = OpenRow(ROW_LEVEL_UP);
		data.Character hayate = a.characters_[1];
		Assert.Contains("150,10 ハヤテ", Game.Screen());
		// The level row has only its right arrow, whose zone's margin is negative: a tap on it raises the level.
		Game.Do("tap 142 44", "wait 1");
		Assert.Equal(4, hayate.level_);
		Assert.Contains(Game.Screen().Split('\n'), l => l.EndsWith(",30 4/10"));
		hayate.level_ = hayate.levelMax_;
		Game.Do("key RightArrow", "wait 1");
		Assert.Equal(10, hayate.level_);
	}

	[Fact]
	public void NewsCheckShowsTheNewsTexts()
	{
		OpenRow(ROW_NEWS);
		Assert.Contains("新しいサーキットが完成しました", Game.Screen());
		Game.Do("key Return", "wait 1", "key RightArrow", "key Return", "wait 1");
		Assert.Contains("大型スポンサーが名乗りを上げました", Game.Screen());
	}
}
