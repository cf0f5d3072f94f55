using System.Collections.Generic;
using form;
using game;
using game.map;
using main;
using Xunit;

public class RaceTests
{
	/// <summary>A new game whose crew 0 (driver 1) has a car of model 0, sent into entry 0 as the menus do: save slots 24, 25, 26, then the race form.</summary>
	private static RaceForm EnterRace(int aero)
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		AppData a = AppData.GetInstance();
		Car car = new Car(0, 7, 0);
		car.speck_[1] = aero;
		a.garage_.Add(car);
		a.groups_[0].SetCar(car);
		a.groups_[0].driver_ = 1;
		a.save_.ints[24] = 0;
		a.save_.ints[25] = 0;
		a.save_.ints[26] = 7;
		a.save_.ints[91] = 0;
		FormManager.GetInstance().ChangeCurrentForm(a.frmRace_, false);
		Game.Do("wait 1");
		return Assert.IsType<RaceForm>(Game.Top());
	}

	private static List<string> Ranks()
	{
		return new List<string>(Game.Screen().Split('\n')).FindAll(l => l.Contains(" ハヤテ") || l.Contains(" カイロ") || l.Contains(" ミナミ"));
	}

	[Fact]
	public void ARaceRunsFromTheSignalToTheResult()
	{
		RaceForm race = EnterRace(200);
		Assert.Contains("予選結果", Game.Screen());
		Game.Do("wait 130");
		System.Console.WriteLine(Game.Screen());
		for (int i = 0; i < 20; i++) {
			Game.Do("wait 60");
			System.Console.WriteLine(race.state_ + " " + string.Join(" | ", Ranks()));
		}
		System.Console.WriteLine(Game.Screen());
	}
}
