/*
 * Whole races are driven through the Player's commands by way of the Game helper, then checked
 * through the shared AppData instance and the drawn screen. EnterRace builds a fresh game, gives
 * crew 0 a car with chosen figures and switches straight to the race form. RunToResult then steps
 * frames until the result state. The tests check placing and prize money, crew membership, the
 * menu route through a two-round programme, retiring, fast-forward, the restart after a lost car,
 * and the geometry of course02 driven forwards and reversed.
 */
using System;
using System.Collections.Generic;
using form;
using game;
using game.map;
using main;
using Xunit;

public class RaceTests
{
	/// <summary>A new game whose crew 0 (driver ハヤテ) has a car of model 0 with these figures, sent into entry 0 as the menus do: save slots 24, 25, 26, then the race form.</summary>
	internal static RaceForm EnterRace(int aero, int support, int body)
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		AppData a = AppData.GetInstance();
		// The 7 passed here is also written to save slot 26 below, which the course-preview test
		// reads as the chosen car's id.
		Car car = new Car(0, 7, 0);
		car.speck_[1] = aero;
		car.speck_[2] = support;
		car.speck_[3] = body;
		a.garage_.Add(car);
		a.groups_[0].SetCar(car);
		a.groups_[0].driver_ = 1;
		a.save_.ints[24] = 0;
		a.save_.ints[25] = 0;
		a.save_.ints[26] = 7;
		a.save_.ints[91] = 0;
		// The downforce hint and its event are seen, so no message stops the race.
		a.save_.ints[121] = 1;
		// Switching the form directly skips the menus; one frame later the qualifying result is
		// already drawn.
		FormManager.GetInstance().ChangeCurrentForm(a.frmRace_, false);
		Game.Do("wait 1");
		Assert.Contains("予選結果", Game.Screen());
		return Assert.IsType<RaceForm>(Game.Top());
	}

	/// <summary>Runs frames until the race shows its result; the frames it took.</summary>
	private static int RunToResult(RaceForm race)
	{
		int frames = 0;
		// Frames advance ten at a time, so the count returned is a multiple of 10; if the 3000 cap
		// is reached first, the result-text check below is what reports it.
		while (race.state_ != RaceForm.STATE_RESULT && frames < 3000) {
			Game.Do("wait 10");
			frames += 10;
		}
		Assert.Contains("レース結果", Game.Screen());
		return frames;
	}

	/// <summary>
	/// The strong car wins and earns 3000 with 10 play points; the bare car finishes third for 800
	/// and 4 points.
	/// </summary>
	[Theory]
	[InlineData(200, 100, 100, "1位 ハヤテ", 3000)]
	[InlineData(0, 0, 0, "3位 ハヤテ", 800)]
	public void TheFasterCarFinishesAheadAndIsPaidItsPlace(int aero, int support, int body, string place, int prize)
	{
		RaceForm race = EnterRace(aero, support, body);
		AppData a = AppData.GetInstance();
		long money = a.save_.lngs[0];
		// The 130 frames carry the race past its start, so the lap counter is showing.
		Game.Do("wait 130");
		Assert.Contains("LAP 1/2", Game.Screen());
		RunToResult(race);
		Assert.Contains(place, Game.Screen());
		Assert.Equal(money + prize, a.save_.lngs[0]);
		// highRank_ counts places from 0, so a win gives 0 and third gives 2.
		Assert.Equal(prize == 3000 ? 0 : 2, a.entryData_[0].highRank_);
		Assert.Equal(prize == 3000 ? 1 : 0, a.entryData_[0].championCount_);
		Assert.Equal(1, a.entryData_[0].nextCircuit_);
		// Next: a winner goes to the podium first, then both back to the game screen.
		Game.Do("tap 40 470", "wait 1");
		if (prize == 3000) {
			Assert.Contains("表彰式", Game.Screen());
			Game.Do("tap 40 470", "wait 1");
		}
		Assert.IsType<GameForm>(Game.Top());
		// The system save keeps the points, which the ranking gets at the next start.
		Game.Current = Player.Start();
		Assert.Equal(prize == 3000 ? 10 : 4, bririlin.unity.native.LobiPlugin.Scores[system.lobi.MyLobi.RANKING_NUMBER_PLAY_POINT]);
	}

	[Fact]
	public void NoMemberOfTheTeamsCrewsDrivesForARival()
	{
		EnterRace(100, 100, 100);
		AppData a = AppData.GetInstance();
		List<data.Character> crew = a.groups_[0].GetMembers();
		Assert.Equal(2, crew.Count);
		// A racer is on team 0 exactly when its driver is one of crew 0's members.
		foreach (Human h in a.mapRace_.racers_) {
			Assert.Equal(h.team_ == 0, crew.Contains(h.driver_));
		}
		Assert.DoesNotContain("ミナミ", Game.Screen());
	}

	[Fact]
	public void TheRaceRowLeadsThroughTheEntryListAndTheProgrammeToTheRaceAndItsResult()
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1", "tap 40 470", "wait 2", "key DownArrow", "key Return", "wait 2");
		Assert.Contains("シーサイド杯 シーサイド", Game.Screen());
		Game.Do("key DownArrow", "key Return", "wait 2");
		Assert.Contains("レースプログラム: シーサイド杯", Game.Screen());
		// Slot 22 is 1 while the programme is running and -1 once its last round ends, as checked
		// at the end.
		Assert.Equal(1, AppData.GetInstance().save_.ints[22]);
		Game.Do("tap 40 470", "wait 200");
		RaceForm race = Assert.IsType<RaceForm>(Game.Top());
		Assert.Equal(1, race.entry_.id_);
		Assert.Contains("LAP 1/2", Game.Screen());
		RunToResult(race);
		Assert.Contains("位 ハヤテ", Game.Screen());
		// Back on the game screen the race row goes straight to the programme's second round, the last, which ends it.
		for (int i = 0; i < 2 && !(Game.Top() is GameForm); i++) {
			Game.Do("tap 40 470", "wait 1");
		}
		Game.Do("tap 40 470", "wait 2", "key DownArrow", "key Return", "wait 2");
		Assert.Contains("レースプログラム: シーサイド杯", Game.Screen());
		Game.Do("tap 40 470", "wait 2");
		// The RaceForm found earlier is reused, so the second round runs on that same form object.
		RunToResult(race);
		Assert.Equal(-1, AppData.GetInstance().save_.ints[22]);
	}

	[Fact]
	public void RetiringFromTheRaceMenuPlacesThePlayerLastWithNoPrize()
	{
		RaceForm race = EnterRace(200, 100, 100);
		long money = AppData.GetInstance().save_.lngs[0];
		Game.Do("wait 200", "tap 40 470", "wait 1");
		SubForm menu = Assert.IsType<SubForm>(Game.Top());
		Assert.Equal(SubForm.TYPE_RACE_MENU, menu.type_);
		// Fast-forward is shut for a race not won yet.
		Assert.Equal(0, menu.list2_[Array.IndexOf(menu.list1_, 32)]);
		// What the menu's retire row does once its dialog is answered yes.
		race.Goal(true);
		menu.Pop();
		Game.Do("wait 1");
		Assert.Contains("棄権 ハヤテ", Game.Screen());
		Assert.Equal(money, AppData.GetInstance().save_.lngs[0]);
		Assert.Equal(-1, AppData.GetInstance().entryData_[0].highRank_);
	}

	[Fact]
	public void SkipModeFastForwardsARaceAlreadyWon()
	{
		RaceForm race = EnterRace(0, 0, 0);
		// Setting the best place to 0 makes the race count as already won, which opens
		// fast-forward.
		AppData.GetInstance().entryData_[0].highRank_ = 0;
		Game.Do("wait 130", "tap 40 470", "wait 1");
		SubForm menu = Assert.IsType<SubForm>(Game.Top());
		Assert.Equal(1, menu.list2_[Array.IndexOf(menu.list1_, 32)]);
		race.SetSkipMode(true);
		menu.Pop();
		Assert.True(RunToResult(race) < 200);
		Assert.False(race.skipMode_);
	}

	[Fact]
	public void ACarLostOffTheCourseBringsTheRestartBannerAndTheRaceStartsAgainFromTheGrid()
	{
		RaceForm race = EnterRace(60, 45, 30);
		Game.Do("wait 200");
		Human player = race.players_[0];
		// A NaN side leaves the car with no place on the course, which brings up the restart.
		player.side_ = float.NaN;
		Game.Do("wait 5");
		Assert.Contains("リスタート", Game.Screen());
		for (int i = 0; i < 200 && race.state_ != RaceForm.STATE_SIGNAL; i++) {
			Game.Do("wait 1");
		}
		Assert.Equal(RaceForm.STATE_SIGNAL, race.state_);
		// A negative total position puts the car back behind the line, on the grid.
		Assert.True(player.movingTotalPosition_ < 0 && !float.IsNaN(player.x_));
		Game.Do("wait 70");
		Assert.Equal(RaceForm.STATE_RACE, race.state_);
		Assert.DoesNotContain("リスタート", Game.Screen());
	}

	private static Map Course(int stage)
	{
		// Stage 0 of course02 runs forwards and stage 1 in reverse, as the first asserts show.
		Map map = AppData.GetInstance().LoadMap("course02.mab", true, null);
		map.Setup(stage, false);
		return map;
	}

	[Fact]
	public void CornersArcBetweenStraightsAndTheReversedCourseTurnsTheOtherWay()
	{
		Game.Start();
		Map fwd = Course(0);
		Map rev = Course(1);
		Assert.False(fwd.CheckReverseCourse());
		Assert.True(rev.CheckReverseCourse());
		Assert.Equal(fwd.lapDistance_, rev.lapDistance_, 1);
		Assert.Equal(fwd.lapDistance_ * fwd.laps_, fwd.totalDistance_);
		List<int> turns = new List<int>();
		List<int> revTurns = new List<int>();
		for (int i = 0; i < fwd.checkPoints_.Length; i++) {
			CheckPoint cp = fwd.checkPoints_[i];
			// Checkpoints alternate straight and corner, starting with a straight at index 0.
			Assert.Equal(i % 2 == 1, cp.IsCorner());
			// A point 0.01 short of a checkpoint's end must lie on its target position.
			float[] end = fwd.GetPosition(cp.untilDist_ + cp.dist_ - 0.01f, 0);
			Assert.Equal(cp.targetPos_.GetX(), end[0], 0);
			Assert.Equal(cp.targetPos_.GetZ(), end[1], 0);
			if (cp.IsCorner()) {
				CornerNode node = (CornerNode)fwd.nodes_[cp.section_];
				float[] mid = fwd.GetPosition(cp.untilDist_ + cp.dist_ / 2, 0);
				// The corner's midpoint lies on its best circle, at the radius from its centre.
				Assert.Equal(node.bestCircleRad_, MathF.Sqrt(MathF.Pow(mid[0] - node.bestCircleX_, 2) + MathF.Pow(mid[1] - node.bestCircleY_, 2)), 1);
				turns.Add(cp.rotate_);
				CheckPoint rcp = rev.checkPoints_[i];
				revTurns.Add(rcp.rotate_);
				Assert.Equal(rcp.rotate_ < 0, ((CornerNode)rev.nodes_[rcp.section_]).CheckReverse());
			}
		}
		Assert.Contains(1, turns);
		Assert.Contains(-1, turns);
		// Driven backwards, the corners come in the opposite order and bend the other way.
		List<int> expected = turns.ConvertAll(t => -t);
		expected.Reverse();
		Assert.Equal(expected, revTurns);
		// The lap closes: its start and its end meet at the same point.
		float[] start = fwd.GetPosition(0, 0);
		float[] lapEnd = fwd.GetPosition(fwd.lapDistance_ - 0.01f, 0);
		Assert.Equal(start[0], lapEnd[0], 0);
		Assert.Equal(start[1], lapEnd[1], 0);
	}
}
