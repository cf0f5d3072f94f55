/*
 * Exercises the framework's library types: fixed-point numbers, key/value bundles, ids, the
 * text-entry panel, input recording and replay, the web box, sharing and tag drawing. Value types
 * are checked by arithmetic, parsing and a round trip through a byte stream. The rest run on a
 * fresh Game, driven by its commands, and read the plugin classes' static fields to see what
 * reached the platform. The replay tests set the mode, run commands, then turn the mode off, and
 * check that the saves are swapped for a replay and put back afterwards.
 */
using System.IO;
using System.Linq;
using bririlin.unity.form;
using bririlin.unity.native;
using bririlin.unity.panel;
using bririlin.unity.type;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.io;
using native;
using UnityEngine;
using Component = bririlin.unity.panel.Component;
using Xunit;

public class FrameworkLibraryTests
{
	[Fact]
	public void FixedFloatComputesInHundredthsAndRoundTripsThroughAStream()
	{
		// Values are held in hundredths, so 3.45 and -1.5 are 345 and -150. The sum is 195, the
		// product 345 × -150 / 100 = -517.5 comes out as -5.17, and the quotient is -2.30.
		FixedFloat a = FixedFloat.Parse("3.45"), b = FixedFloat.Parse("-1.5");
		Assert.Equal("1.95", (a + b).ToString());
		Assert.Equal("-5.17", (a * b).ToString());
		Assert.Equal("-2.30", (a / b).ToString());
		Assert.True(b < a);
		// A value between -1 and 0 keeps its sign in the text.
		Assert.Equal("-0.05", FixedFloat.Parse("-0.05").ToString());
		// Floats mix in: adding -0.5 gives 2.95, and subtracting it gives 3.95.
		Assert.Equal("2.95", (a + -0.5f).ToString());
		Assert.Equal("3.95", (a - -0.5f).ToString());
		ByteArrayOutputStream os = new ByteArrayOutputStream();
		b.Serialize(os);
		// Conversion from 0 gives a value to read into, and the round trip must give back -1.5
		// exactly.
		FixedFloat c = 0;
		c.Deserialize(new ByteArrayInputStream(os.ToByteArray()));
		Assert.Equal(b, c);
	}

	[Fact]
	public void BundleParsesQuotedAndRepeatedKeys()
	{
		// Pairs split on commas and spaces, the full-width space included, and a quoted value
		// keeps its escaped quotes. A key given twice keeps its last value, so lap is 4, and a key
		// with no = is not stored.
		Bundle b = new Bundle("speed=1.5, name=\"Kairo \\\"K\\\" kun\"　lap=3 lap=4, last");
		Assert.Equal(1.5f, b.GetFloat("speed"));
		Assert.Equal("Kairo \"K\" kun", b.GetString("name"));
		Assert.Equal(4L, b.GetLong("lap"));
		Assert.False(b.ContainsKey("last"));
		Assert.Equal(9, b.GetInt("none", 9));
		// Reading a non-numeric value as an int throws; it does not fall back to a default.
		Assert.ThrowsAny<System.Exception>(() => b.GetInt("name"));
		Assert.True(new Bundle("").IsEmpty());
	}

	public static class Ids
	{
		/// <summary>
		/// The test expects this Id to report the field name START and a key made of the declaring
		/// type's name and 7.
		/// </summary>
		public static readonly Id START = new Id(7);
	}

	[Fact]
	public void IdNamesItselfAndRoundTrips()
	{
		Assert.Equal("START", Ids.START.Name);
		Assert.Equal("FrameworkLibraryTests+Ids.7", Ids.START.Key);
		ByteArrayOutputStream os = new ByteArrayOutputStream();
		Ids.START.Serialize(os);
		Id read = new Id();
		read.Deserialize(new ByteArrayInputStream(os.ToByteArray()));
		// The read Id equals the static one by ==, hashes the same for a HashSet and is not equal
		// to null.
		Assert.True(read == Ids.START);
		Assert.False(read == null);
		Assert.Contains(read, new System.Collections.Generic.HashSet<Id> { Ids.START });
		Assert.Equal("START(7)", read.ToString());
	}

	/// <summary>
	/// Records which component acted and the box's text at that moment.
	/// </summary>
	private class NamePanel : FepPanel
	{
		public readonly TextBox box_ = new TextBox("Kairo", 8, 1, TextBox.ALPHA);
		public readonly Button ok_ = new Button("OK");
		public Component pressed_;
		public string text_;

		public NamePanel()
		{
			Add(new Label("Name"));
			Add(box_);
			Add(ok_);
			Add(new Button("Cancel"));
		}

		/// <summary>
		/// pressed_ tells the test whether OK or another button ended the entry.
		/// </summary>
		public override void ComponentAction(Component c, int type, int param)
		{
			pressed_ = c;
			text_ = box_.GetText();
		}
	}

	[Fact]
	public void TextEntryPanelWaitsForTheUserThenConfirmsOrCancels()
	{
		Game.Start();
		// Emptied so that only the answers from this test's text commands are present.
		BririlinPlugin.TextAnswers.Clear();
		NamePanel p = new NamePanel();
		p.Start();
		// Three frames let the panel open its entry, after which it is the current panel.
		Game.Do("wait 3");
		Assert.Same(p, FepPanel.Current);
		// A text answer acts through OK, carries the entered text and clears the current panel.
		Game.Do("text Taro", "wait 1");
		Assert.Same(p.ok_, p.pressed_);
		Assert.Equal("Taro", p.text_);
		Assert.Null(FepPanel.Current);
		p.Start();
		// An empty answer acts through another button, and the earlier text stays.
		Game.Do("text", "wait 1");
		Assert.NotSame(p.ok_, p.pressed_);
		Assert.Equal("Taro", p.text_);
	}

	[Fact]
	public void RecordingReplaysTheSameTapAndRestorePutsTheSavesBack()
	{
		Game.Start();
		// The save folder under this test's data path, holding the file the replay swaps.
		string rs = Path.Combine(Application.persistentDataPath, Application.productName, "rs");
		Directory.CreateDirectory(rs);
		string save = Path.Combine(rs, "save.dat");
		System.IO.File.WriteAllText(save, "recorded");
		// The preference enables recording in Init; the mode itself is set by hand around the
		// commands, so only the tap is recorded.
		PlayerPrefs.SetString("DEVCMD_REPLAY_RECORD", "on");
		ActionReplay.Init();
		DialogForm d = new DialogForm(LibraryFormBase.DIALOG_CHECK, "t", "m", null);
		d.Push(d);
		ActionReplay.records_.Clear();
		ActionReplay.mode_ = ActionReplay.Modes.Record;
		Game.Do("wait 1", "tap 200 290");
		ActionReplay.mode_ = ActionReplay.Modes.None;
		Assert.Equal(LibraryFormBase.SEL_NO, d.result_);
		// Save packs the records; the rest of the test shows that it also carries the save file's
		// content at that time.
		byte[] recording = ActionReplay.Save();

		// The save changes after recording; Load must put the recorded content back, and Restore
		// the changed one.
		System.IO.File.WriteAllText(save, "mine");
		d = new DialogForm(LibraryFormBase.DIALOG_CHECK, "t", "m", null);
		d.Push(d);
		ActionReplay.Load(recording);
		Assert.Equal("recorded", System.IO.File.ReadAllText(save));
		ActionReplay.mode_ = ActionReplay.Modes.Play;
		// Three frames of play replay the recorded tap on the new dialog, which answers no again.
		Game.Do("wait 3");
		ActionReplay.mode_ = ActionReplay.Modes.None;
		Assert.Equal(LibraryFormBase.SEL_NO, d.result_);
		ActionReplay.Restore();
		Assert.Equal("mine", System.IO.File.ReadAllText(save));
	}

	[Fact]
	public void WebBoxOpensAUrlAndClosesWithItsCallback()
	{
		Game.Start();
		bool closed = false;
		WebBox box = WebBox.Create(() => closed = true);
		// The plain http address reaches the plugin rewritten to https.
		box.LoadUrl("http://example.com/news");
		Assert.Equal("https://example.com/news", WebBoxPlugin.Url);
		Assert.True(box.Visible());
		// Closing from the plugin side runs the callback, disposes the box and marks the plugin
		// closed.
		WebBoxPlugin.Close();
		Assert.True(closed);
		Assert.True(box.IsDispose());
		Assert.False(WebBoxPlugin.Open);
	}

	[Fact]
	public void GreeWebBoxShowsOnceLoadedAndBackWalksItsHistory()
	{
		Game.Start();
		WebBox box = WebBox.Create(null, WebBoxFlags.Gree);
		Assert.True(box.IsGree());
		// With InvisibleLoading set, the box stays hidden until a frame reports the load as done.
		box.InvisibleLoading = true;
		box.LoadUrl("https://example.com/a");
		Assert.False(box.Visible());
		Game.Do("wait 1");
		Assert.True(box.Visible());
		Assert.Equal(WebBox.LoadingStates.Success, box.LoadingState);
		// After two pages, the first Back returns to the first page; the second, with no history
		// left, disposes the box and removes its web view object.
		box.LoadUrl("https://example.com/b");
		box.Back();
		Assert.False(box.IsDispose());
		box.Back();
		Assert.True(box.IsDispose());
		Assert.Null(GameObject.Find("WebViewObject"));
	}

	[Fact]
	public void SharedTextReachesTheShareChooser()
	{
		// The <br> tag becomes a newline and the address follows after a space; no share object is
		// left behind.
		SNSShareUtil.ShareText("Won<br>the cup", "https://example.com");
		Assert.Equal("Won\nthe cup https://example.com", BririlinPlugin.Shared.Last());
		Assert.Null(GameObject.Find("SNSShare"));
	}

	[Fact]
	public void TextTagsAreDrawnAsTagsNotPrinted()
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		main.AppData.GetInstance().Push(new form.SubForm(form.SubForm.TYPE_TREASURE_SHOP));
		Game.Do("wait 2");
		string[] lines = Game.Screen().Split('\n');
		int i = System.Array.FindIndex(lines, l => l.EndsWith(" メダルの購入履歴"));
		// The line before the history label must end in the drawn image, and no raw tag text may
		// reach the screen.
		Assert.EndsWith(" [image 10x10]", lines[i - 1]);
		Assert.DoesNotContain("<pic", Game.Screen());
	}

	[Fact]
	public void TheRecordPreferenceRecordsARunWhoseReplayStartsFromTheSavesItBeganWithAndAReplaysSavesGoBackAtItsEnd()
	{
		Game.Start();
		// Files already in the folder are noted so that the one this run writes can be found by
		// difference.
		string[] before = Directory.Exists(ActionReplay.FOLDER) ? Directory.GetFiles(ActionReplay.FOLDER) : new string[0];
		PlayerPrefs.SetString("DEVCMD_REPLAY_RECORD", "on");
		ActionReplay.Init();
		// The mode is latched at the first form's start, once a process.
		ActionReplay.mode_ = ActionReplay.reserveMode_;
		ActionReplay.records_.Clear();
		// The recorded run: frames, a tap, a text answer and two more frames.
		Game.Do("wait 70", "tap 150 320", "text Taro", "wait 2");
		// Quitting writes the recording to exactly one new file in the replay folder.
		GameObject.Quit();
		ActionReplay.mode_ = ActionReplay.Modes.None;
		string file = Directory.GetFiles(ActionReplay.FOLDER).Except(before).Single();

		PlayerPrefs.SetString("DEVCMD_REPLAY_RECORD", "off");
		// Play is chosen by the file's name without its extension; Init reads the file, so it can
		// be deleted right after.
		PlayerPrefs.SetString("DEVCMD_REPLAY_PLAY", Path.GetFileNameWithoutExtension(file));
		string mine = Path.Combine(Application.persistentDataPath, Application.productName, "rs", "mine.dat");
		System.IO.File.WriteAllText(mine, "mine");
		ActionReplay.Init();
		System.IO.File.Delete(file);
		Assert.Equal(ActionReplay.Modes.Play, ActionReplay.reserveMode_);
		// At least one loaded frame has its first button up.
		Assert.Contains(ActionReplay.replay_, r => r.buttonUp_[0]);
		// Init for play sets the current saves aside, so this file is gone until the replay ends.
		Assert.False(System.IO.File.Exists(mine));
		Game.Current = Player.Start();
		ActionReplay.mode_ = ActionReplay.Modes.Play;
		Game.Do("wait 70");
		// The title of the recorded run's start: the new game that the run saved is not there to continue.
		Assert.DoesNotContain("つづきから", Game.Screen());
		GameObject.Quit();
		ActionReplay.mode_ = ActionReplay.Modes.None;
		// Quitting the replay puts the set-aside saves back.
		Assert.Equal("mine", System.IO.File.ReadAllText(mine));
	}
}
