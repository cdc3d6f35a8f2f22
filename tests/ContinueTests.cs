/*
 * Plays endless-mode runs through the EndlessTest helpers to check pause and resume, the
 * second-chance offer paid for by an ad, and the result panel's buttons. Advertisement.NextResult
 * and Advertisement.Ready are set before a click to decide how the requested ad ends and whether
 * one is loaded. Advertisement.Shown records the ads that were shown. Several waits check
 * UI_Manager.Instance before its state, because the scene reloads between runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Pause, second chance by ad, the result panel's buttons.</summary>
public class ContinueTests : EndlessTest
{
	[Fact]
	public void PauseStopsTheRunAndResumeCountsDownBeforePlayGoesOn()
	{
		StartRun();
		JumpToNext();
		// A 0.15 s press followed by three steps leaves the jumper in the air, so the pause can be
		// shown to freeze it mid-jump.
		Engine.Press();
		Engine.Run(0.15f);
		Engine.Release();
		Engine.Step(3);
		Assert.True(Jumper.IsAirborne);
		Assert.True(Engine.Click("Pause"));
		Vector3 inAir = Jumper.transform.position;
		float time = Time.time;
		Engine.Run(2f);
		Assert.Equal(UI_State.Pause, Ui);
		// Time.time not moving over two seconds shows that the pause stops game time.
		Assert.Equal(time, Time.time);
		Assert.Equal(inAir, Jumper.transform.position);

		Assert.True(Engine.Click("Resume"));
		// The resume countdown keeps the Pause state: it is still paused at 2.5 s, shows 0 at 3.5
		// s and returns to Game at 4.5 s. The jump then lands and the score is 2.
		Engine.Run(2.5f);
		Assert.Equal(UI_State.Pause, Ui);
		Assert.Equal(inAir, Jumper.transform.position);
		Engine.Run(1f);
		// 0 is shown for a second too
		Assert.Equal("0", Object.FindObjectOfType<Comp_Pause>().resumeText.text);
		Assert.Equal(UI_State.Pause, Ui);
		Engine.Run(1f);
		Assert.Equal(UI_State.Game, Ui);
		Assert.Equal(eGameState.GS_Play, GameManager.Instance.gameState);
		Engine.Run(1f);
		Assert.True(Jumper.IsOnGround);
		Assert.Equal(2, Jumper.MyScoreCurrent);
	}

	[Fact]
	public void AFinishedAdPutsThePlayerBackOnAStoneAndTheRunGoesOn()
	{
		StartRun();
		JumpToNext();
		FallIntoGap();
		Assert.Equal(UI_State.Result_Continue, Ui);
		float fell = Jumper.transform.position.z;
		// The expected landing is the stone with the lowest z that is above fell − 0.5, that is,
		// the first stone at or just behind the point of the fall.
		float stone = Object.FindObjectsOfType<SteppingStone>().Select(s => s.transform.position.z).Where(z => z > fell - 0.5f).Min();
		Assert.True(Engine.Click("WatchAd"));
		// A finished ad passes through Pause, the resume countdown, before Game comes back.
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Pause, 2f));
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Game, 5f));
		Assert.Equal(eGameState.GS_Play, GameManager.Instance.gameState);
		Engine.Run(0.5f);
		Assert.True(Jumper.IsOnGround);
		Assert.Equal(stone, Jumper.transform.position.z, 2);  // the nearest stone from where it fell
		int score = Jumper.MyScoreCurrent;
		JumpToNext();
		Assert.True(Jumper.MyScoreCurrent > score);
		// The continue that was used counts once toward the ContinueGame condition.
		Assert.Equal(1, DataManager.Instance.ConditionContinueGameNum);
		NoErrors();
	}

	[Theory]
	[InlineData(ShowResult.Skipped, true)]
	[InlineData(ShowResult.Failed, true)]
	[InlineData(ShowResult.Failed, false)]
	public void AnAdNotWatchedToTheEndEndsTheRunWithTheResultSaved(ShowResult result, bool loaded)
	{
		StartRun();
		JumpToNext();
		JumpToNext();
		int best = Jumper.MyScoreCurrent;
		FallIntoGap();
		// A skipped ad, a failed ad and an ad that is not loaded all lead to the same end.
		Advertisement.NextResult = result;
		Advertisement.Ready = loaded;
		Assert.True(Engine.Click("WatchAd"));
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Result, 4f));
		Assert.False(Shown("WatchAd"), "the offer came back");
		// The run ends with two E_GAME_RESULT analytics events and the best score saved, while the
		// continue counter stays at 0.
		Assert.Equal(2, UnityEngine.Analytics.Analytics.Events.Count(e => e.Key == "E_GAME_RESULT"));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance && Ui == UI_State.Play, 3f));
		Assert.Equal(best, Util.Load_PlayerData()._high_score);
		Assert.Equal(0, DataManager.Instance.ConditionContinueGameNum);
	}

	[Fact]
	public void TheOfferEndsWithItsCountdownAndTheFallGoesOn()
	{
		StartRun();
		JumpToNext();
		FallIntoGap();
		float y = Jumper.transform.position.y;
		// For about five seconds the offer counts down while the jumper's height stays fixed;
		// afterwards the fall goes on to the result and no ad is shown.
		Engine.Run(4.5f);
		Assert.Equal(UI_State.Result_Continue, Ui);
		Assert.Equal(y, Jumper.transform.position.y);
		Engine.Run(0.6f);
		Assert.Equal(UI_State.Game, Ui);
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Result, 3f));
		Assert.Empty(Advertisement.Shown);
	}

	[Fact]
	public void TheOfferComesBelowTheContinueHeightOnceARunAndTheRunEndsBelowTheDeathHeight()
	{
		StartRun();
		JumpToNext();
		FallIntoGap();
		Assert.Equal(UI_State.Result_Continue, Ui);
		// The offer appears within 0.5 below the continue height, and the run later ends within
		// 0.5 below the death height.
		Assert.InRange(Jumper.transform.position.y, LevelManager.Instance.GetHeight_Continue() - 0.5f, LevelManager.Instance.GetHeight_Continue());
		Assert.True(Engine.Click("WatchAd"));
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Game, 6f));
		Engine.Run(0.5f);

		// A second fall in the same run gives no offer and ends the run, with only the one ad
		// shown.
		FallIntoGap();
		Assert.Equal(UI_State.Result, Ui);
		Assert.True(Jumper.IsDead);
		Assert.InRange(Jumper.transform.position.y, LevelManager.Instance.GetHeight_Death() - 0.5f, LevelManager.Instance.GetHeight_Death());
		Assert.Single(Advertisement.Shown);
	}

	[Fact]
	public void TheRewardChoicesComeWhenADueInterstitialIsNotLoaded()
	{
		StartRun(d => d._ready_to_get_freecoin = true);
		JumpToNext();
		FallIntoGap();
		Assert.True(Engine.Click("NoThanks"));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance && Ui == UI_State.Play, 5f));
		// Both the waiting time and the play count needed for an interstitial are met before the
		// second run starts.
		Engine.Run(GameDynamics.Instance.InterstitialTimeSec + 1f);
		for (int i = 0; i < GameDynamics.Instance.NeedPlayCountForInterstitial; i++)
		{
			GameManager.Instance.PlusPlayCountForInterstitial();
		}

		Assert.True(Engine.Click("Play"));
		Assert.True(Engine.RunUntil(() => GameManager.Instance.gameState == eGameState.GS_Play && Jumper.IsOnGround, 5f));
		JumpToNext();
		// No ad is loaded when this run ends, so the second entry of TypeOfResult, the reward
		// choices, must appear within 1.4 s.
		Advertisement.Ready = false;
		FallIntoGap();
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Result, 8f), "the run ended");
		GameObject free_coin = UI_Manager.Instance.uiList.goResultUI.GetComponent<Comp_Result>().TypeOfResult[1];
		Assert.True(Engine.RunUntil(() => free_coin.activeSelf, 1.4f), "no reward choices without the interstitial");
	}

	/// <summary>Picking a stage passes through the result state, which shows the panel until the reload.</summary>
	void ShowResultPanel()
	{
		Assert.True(Engine.Click("Stages"));
		Assert.True(Engine.Click("StageItem(Clone)"));
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Result, 1f));
	}

	[Fact]
	public void TheResultPanelButtonsShareReplayOpenSettingsAndTheCrane()
	{
		SavePlayed(d => d._b_stage_mode = true);
		Boot();
		// The coins added equal the sky crane price, so the result panel can offer the crane.
		DataManager.Instance.AddCoinAndSave(GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Sky));

		ShowResultPanel();
		Assert.True(Engine.Click("Share"));
		// Share writes a Facebook share dialog line to the log; Replay then hides the panel and
		// reloads into Play.
		Assert.Contains(Engine.Log, l => l.StartsWith("Facebook: share dialog"));
		Assert.True(Engine.Click("Replay"));
		Assert.False(Shown("Share"));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance && Ui == UI_State.Play, 3f));

		ShowResultPanel();
		Assert.True(Engine.Click("ResultSettings"));
		Assert.Equal(UI_State.Setting, Ui);
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance && Ui == UI_State.Play, 3f));

		// The crane is offered by a coin flip when the coins pay for it.
		for (int i = 0; i < 10 && !Shown("PlayCrane"); i++)
		{
			// Each try returns to Play before showing the panel again, up to ten panels.
			Assert.True(Engine.RunUntil(() => UI_Manager.Instance && Ui == UI_State.Play, 3f));
			ShowResultPanel();
		}
		Assert.True(Engine.Click("PlayCrane"));
		Assert.Equal(eGameState.GS_CrainGame, GameManager.Instance.gameState);
		// The crane opens as a second loaded scene beside the current one, at index 1.
		Assert.Equal("crain", UnityEngine.SceneManagement.SceneManager.GetSceneAt(1).name);
	}
}
