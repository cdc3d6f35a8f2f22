/*
 * Checks remote tuning, analytics events, Facebook activation and vibration. Remote writes
 * key/value pairs into RemoteSettings.Values before Boot, so the game reads them at start.
 * RemoteSettings.Answers and ForceUpdate decide whether, and when, a later answer arrives. The
 * sent events, FB.Activations and the recorded AndroidJavaObject.Calls are read back after the
 * game acts.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>Remote tuning, analytics, Facebook activation, vibration.</summary>
public class PlatformTests : GameTest
{
	/// <summary>A save past the first-run tutorial, in endless mode.</summary>
	static void PlayedSave(int vibration_level = 0)
	{
		SavePlayed(d => d._vibration_level = vibration_level);
	}

	/// <summary>
	/// The result of the click is not asserted; the wait for GS_Play catches a failed start. The
	/// extra second lets the run settle.
	/// </summary>
	static void StartRun()
	{
		Engine.Click("Play");
		Assert.True(Engine.RunUntil(() => GameManager.Instance.gameState == eGameState.GS_Play, 5f));
		Engine.Run(1f);
	}

	/// <summary>The remote server's values, "key=value" separated by spaces.</summary>
	static void Remote(string pairs)
	{
		// Pairs are split on single spaces, so a value cannot contain a space, which is why the
		// JSON below is written without any. Splitting on the first '=' only keeps any later '='
		// inside the value, and every pair must contain one.
		foreach (string pair in pairs.Split(' '))
		{
			string[] kv = pair.Split('=', 2);
			RemoteSettings.Values[kv[0]] = kv[1];
		}
	}

	[Fact]
	public void RemoteTuningIsAppliedWhenRemoteUseIsOn()
	{
		PlayedSave();
		Remote("use_remote_setting_on_release=true gravity=30 jump_rate=2 air_time_factor=2 vel_horizontal=6 jump_max=3 jump_min=1"
			+ " stone_center_zone_radius=0 amount_for_helper_line=5 vibration_level=4 crain_theme_count=3 coin_for_crain_game_1=71"
			+ " condition_count=3 condition_count_for_keys=3 free_coin_min=30 free_coin_max=60 free_coin_unit=10 interstitial_timer_sec=60"
			+ " ride_eagle_timer_sec=30 helper_line_timer_sec=10 level_theme_type_count=1 level_group_count=1"
			+ " Level_Theme_Sky_0={\"StoneSets\":[{\"R\":4,\"type\":0}]} Random_Level_Theme_Sky_0=true"
			+ " ST_Eagle_speed_forward=9 ST_Eagle_speed_forward_increase_factor=0 coin_spawn_count_min_0_Theme_Sky=21");
		Boot();

		// With jump_rate=2, jump_max 3 becomes 1.5 and air_time_factor 2 becomes 4. The next test
		// shows both staying as given when no rate is sent.
		Assert.Equal(1.5f, GameDynamics.Instance.JumpMax);
		Assert.Equal(4f, GameDynamics.Instance.JumpAirTimeFactor);
		Assert.Equal(71, GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Forest));
		// A remote vibration level is also written into the player's save.
		Assert.Equal(4, Util.Load_PlayerData()._vibration_level);
		Group[] easy = LevelManager.Instance._Themes[0]._SteppingStoneManager._group_pools[0].Groups;
		Assert.True(easy[0].IsRandom);
		Assert.Equal(RARITY.Epic, easy[2].StoneSets[0].Rarity);
		Assert.Equal(21, ItemSpawnManager.Instance.DicCollectableItem[eCollectableItemType.coin]._SpawnRangeTheme[0]._spawn_range[0]._spawn_count_min);

		// A later update without the eagle's height keeps its base: level 4 flies 5 + 2 high each time.
		GameManager.Instance.CurrentEagleLevel = 4;
		RemoteSettings.ForceUpdate();
		Engine.Step();
		GameManager.Instance.CurrentEagleLevel = 4;
		StartRun();
		// The meter is filled straight to 100 instead of by jumping.
		UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>().IncreaseEagleProgress(100f);
		Assert.True(Engine.Click("EagleButton"));
		Assert.True(Engine.RunUntil(() => GameManager.Instance.Jumper.MySummonee != null, 1f));
		// The eagle's forward speed is the remote ST_Eagle_speed_forward.
		Assert.Equal(9f, GameManager.Instance.Jumper.MySummonee.MySpeed);
		float peak = 0f;
		Engine.RunUntil(() => { peak = Mathf.Max(peak, GameManager.Instance.Jumper.transform.position.y); return false; }, 3f);
		// The peak height is tracked over 3 seconds of the ride; 5 + 4 × 0.5 = 7 gives the lower
		// bound.
		Assert.InRange(peak, 7f, 8f);
		NoErrors();
	}

	[Fact]
	public void RemoteUpdateWithoutTheRateOrTheCraneCountKeepsThoseOfTheScene()
	{
		PlayedSave();
		Remote("use_remote_setting_on_release=true gravity=30 air_time_factor=2 vel_horizontal=6 jump_max=0.6 jump_min=0.3");
		Boot();
		Assert.Equal(0.6f, GameDynamics.Instance.JumpMax);
		Assert.Equal(2f, GameDynamics.Instance.JumpAirTimeFactor);
		// With no crane count in the remote values, the scene's 200 coins stay.
		Assert.Equal(200, GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Forest));
		NoErrors();
	}

	[Fact]
	public void SceneTuningStaysWhenRemoteUseIsOffAndTheGameIsReadyAfterTheTimeOut()
	{
		PlayedSave();
		// With no answer from the server, Boot only completes after the game's time-out, which the
		// realtime check confirms.
		RemoteSettings.Answers = false;
		Remote("use_remote_setting_on_release=false jump_max=3 coin_spawn_count_min_0_Theme_Sky=21");
		Boot();
		Assert.True(Time.realtimeSinceStartup >= 3f, "ready before the time-out");

		RemoteSettings.Answers = true;
		// A late answer with remote use off must leave the scene's JumpMax and coin spawn count
		// unchanged.
		RemoteSettings.ForceUpdate();
		Engine.Step();
		Assert.Equal(0.65f, GameDynamics.Instance.JumpMax);
		Assert.Equal(8, ItemSpawnManager.Instance.DicCollectableItem[eCollectableItemType.coin]._SpawnRangeTheme[0]._spawn_range[0]._spawn_count_min);

		// The eagle ridden by an ad flies from the scene's height plus its level.
		StartRun();
		// The offer is forced on, so the ride starts without waiting for its timer.
		UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>().ride_eagle_button.SetActive(true);
		Assert.True(Engine.Click("RideEagle"));
		Assert.True(Engine.RunUntil(() => GameManager.Instance.Jumper.transform.position.y > 5f, 3f), "the eagle stayed low");
		NoErrors();
	}

	static IDictionary<string, object> LastEvent(string name)
	{
		// The last event with the name wins, and the assert fails the test if none was sent.
		IDictionary<string, object> found = null;
		foreach (var e in Analytics.Events)
		{
			if (e.Key == name) found = e.Value;
		}
		Assert.True(found != null, name + " was not sent");
		return found;
	}

	[Fact]
	public void AnalyticsEventsCarryTheirParameters()
	{
		PlayedSave();
		Boot();
		Assert.Equal("1", LastEvent("I_CHARACTERS")["Character_Count"]);

		StartRun();
		// A short hold makes one jump, and the 2-second hold overshoots so the run ends and the
		// title returns.
		Engine.Hold(0.4f);
		Engine.Run(1f);
		Engine.Hold(2f);
		Assert.True(Engine.RunUntil(() => Analytics.Events.Exists(e => e.Key == "E_MAIN_MENU"), 15f), "the title did not come back");
		string score = DataManager.Instance.MyHighScore.ToString();
		// The new high score must differ from the saved 1, so the event values below come from
		// this run.
		Assert.NotEqual("1", score);
		Assert.Equal(score, LastEvent("E_GAME")["I_TOTAL_SCORE_Theme_Sky"]);
		Assert.Equal(score, LastEvent("E_MAIN_MENU")["I_TOP_SCORE_Theme_Sky"]);
		NoErrors();
	}

	[Fact]
	public void FacebookActivatesOnLaunchAndOnReturnAndPausesWhileHidden()
	{
		Boot();
		Assert.True(FB.IsInitialized);
		Assert.Equal(1, FB.Activations);

		// Pausing does not activate the SDK, and resuming counts one more activation.
		Engine.ApplicationPause(true);
		Assert.Equal(1, FB.Activations);
		Engine.ApplicationPause(false);
		Assert.Equal(2, FB.Activations);

		// The game stands still while the SDK's share dialog hides it.
		ApplicationSetup.Instance.MySocialManager.ShareLink();
		Assert.Equal(0f, Time.timeScale);
		// The timescale goes back to 1 once the 1.1 seconds have run.
		Engine.Run(1.1f);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ChargingVibratesWithThePatternOfTheSettingsLevel()
	{
		PlayedSave(3);
		Boot();
		StartRun();
		// The calls are cleared after the start, so only those made while charging are checked.
		AndroidJavaObject.Calls.Clear();

		Engine.Hold(0.3f);
		Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.vibrate([0,30,60], 0)", AndroidJavaObject.Calls);
		// Releasing the charge ends with a cancel as the last Android call.
		Assert.Equal("com.unity3d.player.UnityPlayer.currentActivity.cancel()", AndroidJavaObject.Calls[^1]);
		NoErrors();
	}
}
