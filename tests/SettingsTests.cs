/*
 * Drives the title and settings screens through Engine clicks and key presses, then checks the
 * save, the singleton managers and the device calls recorded on AndroidJavaObject. Most tests
 * first save a played state so that Boot skips the tutorial. Several tests relaunch to prove a
 * setting persists. The tests cover the sound toggle, a looping common sound, the vibration level
 * and its preview, the language, a reported high score becoming a competitor marker, and the order
 * in which Escape closes panels before asking to exit.
 */
using System.Linq;
using Lean.Localization;
using UnityEngine;
using Xunit;

/// <summary>Settings, the title's back key, leaderboards and competitors.</summary>
public class SettingsTests : GameTest
{
	/// <summary>
	/// Saves a played state with the given high score before booting. The default of 1 is enough to
	/// pass the tutorial. The competitor test passes 40 so that its marker is expected at z 40.
	/// </summary>
	void BootPastTutorial(int high_score = 1)
	{
		SavePlayed(d => d._high_score = high_score);
		Boot();
	}

	/// <summary>
	/// Looked up again on every read, so after Relaunch it finds the panel that is present then,
	/// not one held from before.
	/// </summary>
	static Comp_Setting Settings { get { return UnityEngine.Object.FindObjectOfType<Comp_Setting>(); } }

	/// <summary>
	/// Only the newest recorded device call is checked, so each assertion must come right after the
	/// click or the wait that produced that call.
	/// </summary>
	static string LastDeviceCall { get { return AndroidJavaObject.Calls.Last(); } }

	[Fact]
	public void SoundOffSurvivesARelaunch()
	{
		BootPastTutorial();
		Assert.True(Engine.Click("Settings"));
		Assert.Equal(UI_State.Setting, UI_Manager.Instance.GetState());
		Assert.True(Engine.Click("Sound"));
		Assert.True(Settings.goSoundOff.activeSelf);

		// After Relaunch the off state must show in all three places: the manager,
		// AudioListener.volume at 0, and the panel's on and off icons.
		Relaunch();
		Assert.False(SoundManager.Instance.IsSoundOn());
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(Engine.Click("Settings"));
		Assert.True(Settings.goSoundOff.activeSelf);
		Assert.False(Settings.goSoundOn.activeSelf);
		NoErrors();
	}

	[Fact]
	public void ALoopingCommonSoundPlaysUntilItIsStopped()
	{
		BootPastTutorial();
		AudioSource source = CommonSoundManager.Instance.GetComponent<AudioSource>();
		CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Coin, true);
		// Running five seconds shows that the looped sound keeps playing. StopSound must then halt
		// it at once, with no frame run in between.
		Engine.Run(5f);
		Assert.True(source.isPlaying);
		CommonSoundManager.Instance.StopSound();
		Assert.False(source.isPlaying);
	}

	[Fact]
	public void VibrationLevelIsSavedPreviewedAndUsedByTheRun()
	{
		BootPastTutorial();
		Assert.True(Engine.Click("Settings"));
		// Three presses end at level 3, so the level is expected to start from 0. The last click's
		// preview is vibrate([0,30,60], 0). About a second later it is cancelled, and the level is
		// already in the save.
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Engine.Click("VibrationPlus"));
		}
		Assert.EndsWith("vibrate([0,30,60], 0)", LastDeviceCall);
		Engine.Run(1.1f);
		Assert.EndsWith("cancel()", LastDeviceCall);
		Assert.Equal(3, Util.Load_PlayerData()._vibration_level);

		// The player spawned with the title keeps its pattern: the new level is used from the next spawn.
		Relaunch();
		Assert.True(Engine.Click("Play"));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Game, 5f));
		Engine.Run(0.5f);
		// A press in the relaunched run must repeat the level-3 pattern, which shows that the
		// saved level was read.
		Engine.Press();
		Assert.EndsWith("vibrate([0,30,60], 0)", LastDeviceCall);
		NoErrors();
	}

	[Fact]
	public void VibrationLevelStaysWithinZeroToFive()
	{
		BootPastTutorial();
		Assert.True(Engine.Click("Settings"));
		// Seven presses each way overshoot both ends. The level clamps at 5, where the text and
		// the manager agree, and at 0, where the last device call is cancel().
		for (int i = 0; i < 7; i++)
		{
			Assert.True(Engine.Click("VibrationPlus"));
		}
		Assert.Equal("5", Settings.goVibrationLevelText.text);
		Assert.Equal(5, DataManager.Instance.GetVibrationLevel());
		for (int i = 0; i < 7; i++)
		{
			Assert.True(Engine.Click("VibrationMinus"));
		}
		Assert.Equal(0, DataManager.Instance.GetVibrationLevel());
		Assert.EndsWith("cancel()", LastDeviceCall);
	}

	[Fact]
	public void LanguageSwitchChangesTranslatedTexts()
	{
		BootPastTutorial();
		Assert.True(Engine.Click("Settings"));
		Assert.True(Engine.Click("Credits"));
		Assert.True(Settings.goCredit.activeSelf);
		Assert.True(Engine.Click("CreditBack"));
		Assert.True(Engine.Click("Language"));
		Assert.True(Engine.Click("Korean"));
		Assert.True(Engine.Click("LanguageBack"));
		Assert.True(Engine.Click("Back"));
		Assert.Equal(UI_State.Play, UI_Manager.Instance.GetState());

		// The name must equal the translation of the key Chicken and differ from the key itself,
		// so the Korean choice really reached the text.
		Assert.True(Engine.Click("Characters"));
		string name = UnityEngine.Object.FindObjectOfType<Comp_Character>().characterNameText.text;
		Assert.Equal(LeanLocalization.GetTranslationText("Chicken"), name);
		Assert.NotEqual("Chicken", name);
		NoErrors();
	}

	[Fact]
	public void ReportedHighScoreComesBackAsACompetitorMarker()
	{
		BootPastTutorial(40);
		Assert.True(Engine.Click("Settings"));
		Assert.True(Engine.Click("Leaderboards"));
		Assert.Contains("Social: leaderboards shown", Engine.Log);
		Assert.True(Engine.Click("Back"));

		Assert.True(Engine.Click("Play"));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Game, 5f));
		Engine.Run(3f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<CompetitorMarker>());
		// A 0.05 s hold is expected to end the run. The marker appears only in the second run, at
		// z 40, the high score saved by BootPastTutorial(40).
		Engine.Hold(0.05f);
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Result_Continue, 10f), "the run did not end");
		Assert.True(Engine.Click("NoThanks"));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Play, 10f));

		Assert.True(Engine.Click("Play"));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Game, 5f));
		Engine.Run(3f);
		CompetitorMarker marker = Assert.Single(UnityEngine.Object.FindObjectsOfType<CompetitorMarker>());
		Assert.Equal(40f, marker.transform.position.z);
		NoErrors();
	}

	[Fact]
	public void BackKeyClosesPanelsThenAsksToExit()
	{
		BootPastTutorial();
		Comp_Play title = UI_Manager.Instance.uiList.goPlayUI;
		// Escape first closes help, then takes settings and characters back to Play. Only on the
		// bare title does it open the exit popup. A second Escape closes the popup, and a third
		// reopens it for the Exit click.
		Assert.True(Engine.Click("HelpButton"));
		Engine.Key(KeyCode.Escape);
		Assert.False(title.goHelp.activeSelf);
		Assert.False(title.goPopupExit.activeSelf);

		Assert.True(Engine.Click("Settings"));
		Engine.Key(KeyCode.Escape);
		Assert.Equal(UI_State.Play, UI_Manager.Instance.GetState());
		Assert.False(title.goPopupExit.activeSelf);

		// The character screen's plain showroom light gives way to the world's fog.
		Assert.True(Engine.Click("Characters"));
		Assert.False(RenderSettings.fog);
		Engine.Key(KeyCode.Escape);
		Assert.Equal(UI_State.Play, UI_Manager.Instance.GetState());
		Assert.True(RenderSettings.fog);
		Assert.False(title.goPopupExit.activeSelf);

		Engine.Key(KeyCode.Escape);
		Assert.True(title.goPopupExit.activeSelf);
		Engine.Key(KeyCode.Escape);
		Assert.False(title.goPopupExit.activeSelf);
		Engine.Key(KeyCode.Escape);
		Assert.True(Engine.Click("Exit"));
		Assert.True(Engine.QuitRequested);
	}
}
