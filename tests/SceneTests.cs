/*
 * Plays whole levels through the example host's typed commands and checks the resulting scene,
 * panels, time scale and saved progress. Each test starts through Begin, which sets the unlocked
 * level and loads the gameplay scene afresh, so scene objects never carry over from one test to
 * the next. The properties read the current scene's manager, panels and bus on each use.
 */
using UnityEngine;
using Xunit;

// The game's state is static, so the tests stay in one class, which xunit runs one test at a time.
public class SceneTests
{
	private static LevelManager Manager => Program.Manager;

	private static Game_Dialogues Panels => Program.Manager.Game_Elements;

	private static Collison Bus => Program.Manager.PlayerMain.GetComponent<Collison>();

	/// <summary>
	/// Level 1 opens with its instruction panel at time scale 0, so the panel is hidden here to let
	/// waits move time; FirstLevelOpensWithItsInstructionUntilHidden calls Program.Begin directly
	/// so that it can see the panel.
	/// </summary>
	private static void Begin(int level, int unlocked = 1, bool wheel = false)
	{
		Preferences.Instance.Level = unlocked;
		Program.Begin(level, wheel);
		if (level == 1)
		{
			Program.Do("HideInstruction");
		}
	}

	/// <summary>
	/// Any line the host refuses fails the test at once instead of passing unnoticed.
	/// </summary>
	private static void Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			Assert.DoesNotContain("can't", Program.Do(line));
		}
	}

	[Fact]
	public void FuelDrainsEachStepAndEmptyFailsTheLevel()
	{
		Begin(1);
		Do("wait 1");
		// One second is 50 frames; the fill is compared to three decimals.
		Assert.Equal(0.995f, Bus.MainSlider.fillAmount, 3);
		Do("wait 199");
		Assert.False(Panels.LevelFailed.activeSelf);
		Do("wait 2.1");
		Assert.True(Panels.LevelFailed.activeSelf);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void SirenTogglesOnAndOff()
	{
		Begin(2);
		Do("ToggleSiren");
		Assert.True(Bus.Siren.GetComponent<PoliceLights>().activeLight);
		Do("ToggleSiren");
		Assert.False(Bus.Siren.GetComponent<PoliceLights>().activeLight);
	}

	[Fact]
	public void ThreeSecondsAtThePickSpotPicksUp()
	{
		Begin(1);
		GameObject spot = GameObject.FindGameObjectWithTag("pickspot"), passenger = GameObject.FindGameObjectWithTag("people");
		Transform level = Manager.Levels[0].LevelObject.transform;
		// 2.9 seconds is 145 frames, just short of the three-second hold; the next 0.1 seconds
		// completes it.
		Do("enter pickspot", "wait 2.9");
		Assert.Equal(2, GameManager.Instance.Objectives);
		Do("wait 0.1");
		Assert.Equal(1, GameManager.Instance.Objectives);
		Assert.False(spot.activeSelf || passenger.activeSelf || level.GetChild(0).gameObject.activeSelf);
		Assert.True(level.GetChild(1).gameObject.activeSelf);
		// Driving off after the hold leaves no flag behind to cancel the next spot's hold.
		Do("exit", "enter dropspot", "wait 3");
		Assert.Equal(0, GameManager.Instance.Objectives);
	}

	[Fact]
	public void DropOffCompletesTheLevelAndUnlocksTheNext()
	{
		Begin(1);
		Do("enter pickspot", "wait 3", "enter dropspot", "wait 3");
		Assert.Equal(0, GameManager.Instance.Objectives);
		Assert.False(Panels.LevelComplete.activeSelf);
		// The objectives reach 0 as the drop-off completes, but the complete panel appears only
		// after two more seconds.
		Do("wait 2");
		Assert.True(Panels.LevelComplete.activeSelf);
		Assert.Equal(2, Preferences.Instance.Level);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void TimedLevelStartsAtItsSpawnWithTheSteeringChoice()
	{
		Begin(2, wheel: true);
		Assert.Equal(Manager.Levels[1].SpawnPoint.position, Manager.PlayerMain.transform.position);
		Assert.True(Manager.Levels[1].LevelObject.activeSelf && Panels.Timer.activeSelf);
		Assert.False(Panels.Instruction_Panel.activeSelf);
		Assert.Equal(2, GameManager.Instance.Objectives);
		Assert.True(Manager.PlayerMain.GetComponent<RCCCarControllerV2>().steeringWheelControl);
	}

	[Fact]
	public void FirstLevelOpensWithItsInstructionUntilHidden()
	{
		Program.Begin(1, false);
		Assert.True(Panels.Instruction_Panel.activeSelf && AudioListener.pause);
		Assert.Equal(Manager.Levels[0].Instruction, Panels.InstructionText.text);
		Assert.Equal(0f, Time.timeScale);
		Do("HideInstruction");
		Assert.False(Panels.Instruction_Panel.activeSelf || AudioListener.pause);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TimerTurnsRedInTheLastFifteenSecondsAndFailsAtZero()
	{
		Begin(2);
		Do("wait 58");
		Assert.Equal("00:16", Panels.Timer_txt.text);
		Assert.False(Manager.SFX_Elements.CoundDownSFX.activeSelf);
		Do("wait 1");
		Assert.Equal(Color.red, Panels.Timer_txt.color);
		Assert.True(Manager.SFX_Elements.CoundDownSFX.activeSelf);
		Do("wait 15");
		Assert.Equal("00:00", Panels.Timer_txt.text);
		Do("wait 2");
		Assert.True(Panels.LevelFailed.activeSelf);
	}

	[Fact]
	public void PauseFreezesTimeAndResumeFreesIt()
	{
		Begin(2);
		Do("PauseGame", "wait 5");
		// Right after loading, the 75-second timer reads 01:14, so five paused seconds moved it
		// not at all; one running second then brings it to 01:13.
		Assert.Equal("01:14", Panels.Timer_txt.text);
		Assert.True(AudioListener.pause);
		Do("ResumeGame", "wait 1");
		Assert.Equal("01:13", Panels.Timer_txt.text);
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void RetryNextLevelAndMainMenuLoadScenes()
	{
		Begin(2);
		Do("wait 5", "RetryLevel");
		Assert.Equal(2, GameManager.Instance.CurrentLevel);
		// The retry reloads the scene, so the timer is back at its opening reading despite the
		// five seconds waited.
		Assert.Equal("01:14", Panels.Timer_txt.text);
		Begin(1);
		Do("NextLevel");
		Assert.True(Manager.Levels[1].LevelObject.activeSelf);
		Do("MainMenu");
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void BackKeyShowsTheExitDialog()
	{
		Begin(2);
		Do("back");
		Assert.True(Panels.GameExit.activeSelf);
	}

	[Fact]
	public void LeavingTheSpotEarlyResetsTheHold()
	{
		Begin(1);
		// Leaving after one second hides the hold bar; re-entering sets the bar to 1, and a full
		// three seconds then completes the pick-up.
		Do("enter pickspot", "wait 1", "exit", "wait 1");
		Assert.False(Bus.BusProgressBar.gameObject.activeSelf);
		Do("enter pickspot");
		Assert.Equal(1f, Bus.BusProgressBar.value);
		Do("wait 3");
		Assert.Equal(1, GameManager.Instance.Objectives);
	}

	[Fact]
	public void LevelEndRules()
	{
		// The last level shows FinalComplete, unlocks nothing, and NextLevel there does nothing;
		// the timer stops once the objectives are done.
		Begin(2, 2);
		Do("enter pickspot", "wait 3", "enter dropspot", "wait 3");
		string time = Panels.Timer_txt.text;
		Do("wait 2", "NextLevel");
		Assert.Equal(time, Panels.Timer_txt.text);
		Assert.True(Panels.FinalComplete.activeSelf);
		Assert.Equal(2, GameManager.Instance.CurrentLevel);
		Assert.Equal(2, Preferences.Instance.Level);
		// Replaying a level below the highest unlocked unlocks nothing.
		Begin(1, 2);
		// Five seconds cover the three-second hold plus the two-second delay before the complete
		// panel.
		Do("enter pickspot", "wait 3", "enter dropspot", "wait 5");
		Assert.True(Panels.LevelComplete.activeSelf);
		Assert.Equal(2, Preferences.Instance.Level);
	}
}
