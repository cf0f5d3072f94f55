using System;
using System.Collections.Generic;
using System.IO;
using bririlin.unity.ui;
using data;
using form;
using game;
using game.map;
using java.util;

namespace main
{
	/// <summary>
	/// The race: its form, its map (a course file of res/map laid out for the circuit's stage) and
	/// its people: humans_[1] the racers (the player's crew with its car, and a car for each rival
	/// team), allHumans_ everyone the race moves. Effects are kept for the race to draw; no sound
	/// is shipped.
	/// </summary>
	public partial class AppData
	{
		public const int MAPID_RACE = 1;
		public const int MAPID_RACE2 = 2;

		/// <summary>resRace_ seb of each splash effect; -1 none.</summary>
		public static readonly int[] EFF3DSPLASH = { 40, 41, -1 };

		public RaceForm frmRace_;
		public Map mapRace_;
		/// <summary>People by place: [0] the grounds' (SearchHuman), [1] the racers.</summary>
		public Vector[] humans_ = { new Vector(), new Vector() };
		public Vector allHumans_ = new Vector();
		/// <summary>A layout of the race atlas saved from an earlier run; none is shipped.</summary>
		public string atlasHintRace_;
		/// <summary>Generated body images by [body % 100][colour][gender].</summary>
		public Image[][][] imgBody_ = new Image[10][][];
		/// <summary>Effects on the course: {kind (0 bomb, 1 smoke), x, y, h, frames left}.</summary>
		public List<float[]> effects_ = new List<float[]>();

		/// <summary>
		/// Makes the race map of the entry in save slot 24, at its next circuit. MAPID_RACE makes
		/// the racers afresh: the crew of slot 25 with its car (garage id in slot 26), then a car
		/// of each rival team driven by a character of none of the team's crews; MAPID_RACE2 (the ceremony) keeps the
		/// racers of the race just run.
		/// </summary>
		public void CreateMap(int mapId, bool keepRacers)
		{
			EntryData entry = entryData_[save_.ints[24]];
			CircuitData circuit = entry.GetCircuit(-1);
			mapRace_ = LoadMap("course" + circuit.course_.ToString("00") + ".mab", true, null);
			mapRace_.Setup(circuit.stage_, circuit.hasLight_);
			mapRace_.entry_ = entry;
			if (!keepRacers) {
				humans_[1] = new Vector();
				Group crew = groups_[save_.ints[25]];
				Human player = new Human(Human.TYPE_RACER, crew.driver_);
				player.car_ = garage_.Find(c => c.id_ == save_.ints[26]);
				humans_[1].AddElement(player);
				int chara = 0;
				for (int team = 1; team < teamData_.Length; team++) {
					while (characters_[chara % characters_.Length] == null || characters_[chara % characters_.Length].GetGroup() >= 0) {
						chara++;
					}
					Human rival = new Human(Human.TYPE_RACER, chara % characters_.Length);
					rival.team_ = team;
					rival.car_ = new Car(team, -1, team % carData_.Length);
					humans_[1].AddElement(rival);
					chara++;
				}
			}
			allHumans_ = new Vector();
			for (int i = 0; i < humans_[1].Size(); i++) {
				Human h = (Human)humans_[1].ElementAt(i);
				h.map_ = mapRace_;
				mapRace_.racers_.Add(h);
				allHumans_.AddElement(h);
			}
			entry.entries_ = humans_[1].Size();
			effects_.Clear();
			AudienceManager.GetInstance().Create(mapRace_);
		}

		/// <summary>Reads a course file of res/map.</summary>
		public Map LoadMap(string name, bool race, object progress)
		{
			return new Map(ReadMap(name), !race || name.StartsWith("factory"));
		}

		/// <summary>A map file of res/map beside the program.</summary>
		public static byte[] ReadMap(string name)
		{
			return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "res", "map", name));
		}

		/// <summary>The race's resource set comes with the course's chips.</summary>
		public void LoadMapChipResource(Map map)
		{
			if (resRace_ == null) {
				resRace_ = new ResourceManager("race.inf");
			}
		}

		/// <summary>Makes the lamp images of the humans' cars and the generated body images their drivers wear.</summary>
		public void UpdateResource(Vector humans)
		{
			for (int i = 0; i < humans.Size(); i++) {
				Car car = ((Human)humans.ElementAt(i)).car_;
				int lamp = car == null ? -1 : car.GetData().lamp_;
				if (lamp >= 0 && imgCarLamp_[lamp] == null) {
					imgCarLamp_[lamp] = new Image(16, 16);
					imgBreakeLamp_[lamp] = new Image(16, 16);
				}
				Character c = ((Human)humans.ElementAt(i)).driver_;
				if (c == null || c.body_.Length == 0 || c.body_[0] < 100) {
					continue;
				}
				int body = c.body_[0] % 100;
				if (imgBody_[body] == null) {
					imgBody_[body] = new Image[9][];
				}
				if (imgBody_[body][c.GetColor()] == null) {
					imgBody_[body][c.GetColor()] = new Image[] { new Image(16, 16), new Image(16, 16) };
				}
			}
		}

		public Collabos GetCollabo()
		{
			return Collabos.None;
		}

		public int GetRemainCollaboPoint()
		{
			return 0;
		}

		public void RemoveHuman(Human h)
		{
			allHumans_.Remove(h);
		}

		public void AddEffectBomb(float x, float y, float h)
		{
			effects_.Add(new float[] { 0, x, y, h, 20 });
		}

		public void AddEffectLocusSmoke(float x, float y, float h, float vx, float vy)
		{
			effects_.Add(new float[] { 1, x + vx, y + vy, h, 10 });
		}
	}
}
