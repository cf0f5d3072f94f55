/*
 * Drives the framework's forms through the Game harness, either on a fresh game or, for trophies,
 * on static data set directly. Each test feeds key, tap and wait commands, then checks the top
 * form, the drawn screen text or a form's result. Pushes and closes take effect only on a later
 * frame, so most steps are followed by a wait. A dialog's answer is read both from the form and
 * from the static result before the next frame removes the dialog.
 */
using bririlin.unity.form;
using bririlin.unity.native;
using bririlin.unity.util;
using Xunit;

public class FrameworkFormsTests
{
	[Fact]
	public void SplashShowsItsTextThenHandsOverToItsNextForm()
	{
		Game.Start();
		SplashForm splash = Assert.IsType<SplashForm>(Game.Top());
		DialogForm next = new DialogForm(LibraryFormBase.DIALOG_MESSAGE, "t", "m", null);
		// Set before the splash ends so that its handover goes to this dialog.
		splash.nextForm_ = next;
		Assert.Contains("システム準備中", Game.Screen());
		// Fifty-nine frames keep the splash on top and two more pass its end, so the handover
		// happens between 59 and 61 frames.
		Game.Do("wait 59");
		Assert.Same(splash, Game.Top());
		Game.Do("wait 2");
		Assert.Same(next, Game.Top());
		Assert.False(splash.IsAlive());
	}

	/// <summary>
	/// The one-frame wait lets the push take effect, so the dialog is on top and takes input.
	/// </summary>
	private static DialogForm OpenDialog()
	{
		Game.Start();
		DialogForm d = new DialogForm(LibraryFormBase.DIALOG_CHECK, "title", "message", null);
		form.FormManager.GetInstance().Push(d);
		Game.Do("wait 1");
		return d;
	}

	/// <summary>
	/// Each row is a pipe-separated command list and its expected answer. Return takes yes,
	/// RightArrow then Return takes no, and Escape gives -1; the three taps hit yes, no and a point
	/// that gives -1.
	/// </summary>
	[Theory]
	[InlineData("key Return", LibraryFormBase.SEL_YES)]
	[InlineData("key RightArrow|key Return", LibraryFormBase.SEL_NO)]
	[InlineData("key Escape", -1)]
	[InlineData("tap 100 290", LibraryFormBase.SEL_YES)]
	[InlineData("tap 200 290", LibraryFormBase.SEL_NO)]
	[InlineData("tap 120 470", -1)]
	public void DialogAnswersByKeyAndByTouch(string commands, int expected)
	{
		DialogForm d = OpenDialog();
		Game.Do(commands.Split('|'));
		Assert.Equal(expected, d.result_);
		Assert.Equal(expected, DialogForm.GetResult());
		// One more frame closes the answered dialog, whose result stays readable afterwards.
		Game.Do("wait 1");
		Assert.False(d.IsAlive());
	}

	[Fact]
	public void EveryButtonOfAMessageWithItsOwnLabelsAcknowledgesIt()
	{
		Game.Start();
		// With the labels A and B, moving right and deciding gives result 1.
		DialogForm d = new DialogForm(LibraryFormBase.DIALOG_MESSAGE, "t", "m", "A,B");
		form.FormManager.GetInstance().Push(d);
		Game.Do("wait 1", "key RightArrow", "key Return");
		Assert.Equal(1, d.result_);
	}

	[Fact]
	public void ASplashSetToTheResumeCheckChecksTheCloudAndClosesWhenNothingChanged()
	{
		Game.Start();
		// Seventy frames pass the splash and Return starts a new game, so the check opens over the
		// game screen.
		Game.Do("wait 70", "key Return", "wait 1");
		FormBase game = Game.Top();
		SplashForm check = new SplashForm();
		check.SetState(SplashForm.STATE_RESUMECHECK);
		form.FormManager.GetInstance().Push(check);
		Game.Do("wait 1");
		Assert.DoesNotContain("システム準備中", Game.Screen());
		// Each round gives the check 10 ms of real time as well as a frame, up to 100 rounds, and
		// the loop stops once the form is gone.
		for (int i = 0; i < 100 && check.IsAlive(); i++) {
			System.Threading.Thread.Sleep(10);
			Game.Do("wait 1");
		}
		Assert.Same(game, Game.Top());
	}

	[Fact]
	public void TrophyUnlocksOnceAndCountsItsPoints()
	{
		Trophy.SetData(3);
		Assert.Equal(0, Trophy.GetUnlockPoint());
		Trophy.Unlock(1);
		// A second unlock of the same trophy still leaves exactly one entry equal to 1 in the
		// plugin's list.
		Trophy.Unlock(1);
		Assert.True(Trophy.IsUnlock(1));
		Assert.False(Trophy.IsUnlock(2));
		Assert.Single(BririlinPlugin.UnlockedTrophies, 1);
		// With trophy 1 the only unlock, the test expects a total of 5 from these points, and 0
		// for the locked trophy 2.
		Trophy.SetPoints(new int[] { 5, 10, 20, 40 });
		Assert.Equal(5, Trophy.GetUnlockPoint());
		Assert.Equal(0, Trophy.GetUnlockPoint(2));
	}

	[Fact]
	public void ATalkWhoseSpeakerChangesHoldsTheInputForItsWait()
	{
		Game.Start();
		Game.Do("wait 70", "key Return", "wait 1");
		main.AppData a = main.AppData.GetInstance();
		form.SubForm second = form.SubForm.MakeTalkForm(1, "b", null);
		a.Push(second);
		a.Push(form.SubForm.MakeTalkForm(0, "a", null));
		// The first talk closes; the second, another speaker, takes no decide in its wait.
		Game.Do("wait 1", "key Return", "key Return");
		Assert.Same(second, Game.Top());
		// After five frames the wait is over, and Return closes the second talk.
		Game.Do("wait 5", "key Return");
		Assert.NotSame(second, Game.Top());
	}
}
