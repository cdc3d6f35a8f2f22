using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>Stage mode, from the title's grid to the stage result.</summary>
public class StageTests : GameTest
{
	/// <summary>The stage's jumps from stone to stone on the Stage_1 layout (0 3 5 7 9 12 15).</summary>
	static readonly int[] Stage1Gaps = { 3, 2, 2, 2, 3, 3 };

	/// <summary>A save past the tutorial, in stage mode on the stage, with the stages opened so far.</summary>
	void BootAt(int stage, int opened)
	{
		SavePlayed(d => { d._b_stage_mode = true; d._current_stage_num = stage; d._opened_stage_num = opened; });
		Boot();
	}

	void Play()
	{
		Assert.True(Engine.Click("Play"));
		Engine.Run(3f);
		Assert.Equal(UI_State.Game, UI_Manager.Instance.GetState());
	}

	/// <summary>Seconds of holding for a jump over 1 to 5 units.</summary>
	static readonly float[] Holds = { 0f, 0.2f, 0.3f, 0.37f, 0.43f, 0.5f };

	/// <summary>A jump over the gap (units) and its landing.</summary>
	static void Jump(int gap, float wait = 1.2f)
	{
		Engine.Hold(Holds[gap]);
		Engine.Run(wait);
	}

	static Comp_LevelResult Result
	{
		get { return UI_Manager.Instance.uiList.goResultLevelUI.GetComponent<Comp_LevelResult>(); }
	}

	static string Title
	{
		get { return Result.goTitleText.GetComponent<Text>().text; }
	}

	static Transform StageItem(int stage)
	{
		return Object.FindObjectOfType<Comp_Play>().goStageList.transform.GetChild(3 + stage);
	}

	[Fact]
	public void ModeButtonSavesTheOtherModeAndReloads()
	{
		BootAt(1, 1);
		Assert.True(Engine.Click("Mode"));
		Engine.Run(2f);

		Assert.False(Util.Load_PlayerData()._b_stage_mode);
		Assert.Equal("ENDLESS MODE", Object.FindObjectOfType<Comp_Play>()._stage_level.text);
		Assert.False(Engine.Click("Stages"));

		Engine.Click("Mode");
		Engine.Run(2f);
		Assert.True(Util.Load_PlayerData()._b_stage_mode);
		Assert.True(Engine.Click("Stages"));
		NoErrors();
	}

	[Fact]
	public void PickedStageIsSavedAndStarted()
	{
		BootAt(1, 3);
		Assert.True(Engine.Click("Stages"));
		Assert.True(Engine.Click("StageItem(Clone)#3"));
		Engine.Run(3f);

		Assert.Equal(3, Util.Load_PlayerData()._current_stage_num);
		Assert.Equal("LEVEL 3", Object.FindObjectOfType<Comp_Play>()._stage_level.text);
		Play();
		Comp_Game hud = Object.FindObjectOfType<Comp_Game>();
		Assert.True(hud.stage_timer.activeInHierarchy);
		Assert.Equal("00:20", hud.tStageTimer.text);
		NoErrors();
	}

	/// <summary>Badges come from the saved bits: the highest combo balloon, a cleared balloon stage
	/// checked and closed, a locked stage's type icon or lock; only opened, uncleared stages start.</summary>
	[Fact]
	public void StageGridShowsTheSavedStates()
	{
		PlayerData d = Util.Load_PlayerData();
		d._stage_info[0] = 0x14;
		d._stage_info[3] = (byte)eStageLevelStates.SLS_Completed_Character;
		Util.Save_PlayerData(d);
		BootAt(2, 4);
		Engine.Click("Stages");

		Assert.True(StageItem(1).Find("balloon_combo3").gameObject.activeSelf);
		Assert.False(StageItem(1).Find("balloon_combo1").gameObject.activeSelf);
		Assert.True(StageItem(2).Find("Image").GetComponent<Image>().enabled);
		Assert.True(StageItem(4).Find("check").GetComponent<Image>().enabled);
		Assert.True(StageItem(6).Find("key").GetComponent<Image>().enabled);
		Assert.True(StageItem(8).Find("locked_image").GetComponent<Image>().enabled);
		Assert.Equal("", StageItem(8).GetComponentInChildren<Text>().text);

		Engine.Click("StageItem(Clone)#4");
		Engine.Click("StageItem(Clone)#5");
		Engine.Run(2f);
		Assert.Equal(2, Util.Load_PlayerData()._current_stage_num);
		NoErrors();
	}

	[Fact]
	public void BalloonWithNoPrizeReadyIsRevealedWithoutHanging()
	{
		BootAt(1, 1);
		Play();
		RandomBalloonManager.Instance.InstantiateBalloon(GameManager.Instance.Jumper.transform.position, Quaternion.identity);
		Engine.Step();
		Item_Balloon balloon = Object.FindObjectOfType<Item_Balloon>();
		Assert.Equal(0, balloon.NumberOfAvailableItems);
		balloon.ProcessPlayerCollision();
		Engine.Run(1f);
		NoErrors();
	}

	[Fact]
	public void TimedStageRunningOutFails()
	{
		BootAt(3, 3);
		Play();
		Comp_Game hud = Object.FindObjectOfType<Comp_Game>();
		Engine.Run(2f);
		Assert.Equal("00:20", hud.tStageTimer.text);

		foreach (int gap in new[] { 1, 1, 1, 2, 2, 2 })
		{
			Jump(gap, 3.8f);
		}

		Assert.Equal(UI_State.Result_Stage, UI_Manager.Instance.GetState());
		Engine.Run(2f);
		Assert.Equal("Failed", Title);
		Assert.True(Result.goTimeOver.activeSelf);
		Assert.False(Result.goNextBtn.activeSelf);
		Assert.True(Result.goReplyBtn.activeSelf);
		Assert.Equal(3, Util.Load_PlayerData()._opened_stage_num);
		NoErrors();
	}

	/// <summary>The goal stone with three combo balloons: two hops on the spot, the result's balloons
	/// and bonus, the next stage opened; Next builds it.</summary>
	[Fact]
	public void GoalWithBalloonsOpensTheNextStageAndNextLoadsIt()
	{
		BootAt(1, 1);
		Play();
		foreach (int gap in Stage1Gaps)
		{
			Jump(gap);
		}
		Transform player = GameManager.Instance.Jumper.transform;
		Assert.Equal(3, GameManager.Instance.MyCurrentCombo);
		Engine.Run(1.5f);
		Assert.Equal(15f, player.position.z, 1);
		Assert.Equal(UI_State.Result_Stage, UI_Manager.Instance.GetState());

		int coins = DataManager.Instance.Coin;
		Engine.Run(4f);
		Assert.Equal("Completed", Title);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(Color.white, Result.goBalloons.transform.GetChild(i).GetComponent<Image>().color);
		}
		PlayerData saved = Util.Load_PlayerData();
		Assert.Equal(2, saved._opened_stage_num);
		Assert.Equal(0x12, saved._stage_info[0]);
		Assert.Equal(coins + 20, saved._coin);

		Assert.True(Engine.Click("NextStage"));
		Engine.Run(3f);
		Assert.Equal(2, Util.Load_PlayerData()._current_stage_num);
		Assert.Equal(UI_State.Play, UI_Manager.Instance.GetState());
		Play();
		Assert.Contains(Object.FindObjectsOfType<SteppingStone>(), s => s.transform.position.z == 13f);
		NoErrors();
	}

	[Fact]
	public void GoalWithoutBalloonsFails()
	{
		// a draw that lays the combo balloons on stones 2, 3 and 9, which this route passes by
		Random.InitState(3);
		BootAt(1, 1);
		Play();
		foreach (int gap in new[] { 1, 4, 2, 5, 3 })
		{
			Jump(gap);
		}
		Engine.Run(4f);

		Assert.Equal(UI_State.Result_Stage, UI_Manager.Instance.GetState());
		Assert.Equal("Failed", Title);
		Assert.False(Result.goNextBtn.activeSelf);
		Assert.True(Result.goReplyBtn.activeSelf);
		Assert.Equal(1, Util.Load_PlayerData()._opened_stage_num);
		NoErrors();
	}

	/// <summary>A stage's bonus is paid once (bit 2) and replaying an older stage leaves the
	/// opened count; the same for the timer's bonus.</summary>
	[Theory]
	[InlineData(1, 20)]
	[InlineData(3, 30)]
	public void ReplayPaysNoSecondBonusAndOpensNothingLess(int stage, int bonus)
	{
		BootAt(stage, 5);
		for (int run = 0; run < 2; run++)
		{
			Play();
			foreach (int gap in Stage1Gaps)
			{
				Jump(gap);
			}
			Engine.Run(1.5f);
			int coins = DataManager.Instance.Coin;
			Engine.Run(4f);
			Assert.Equal("Completed", Title);
			Assert.Equal(run == 0 ? coins + bonus : coins, Util.Load_PlayerData()._coin);
			Assert.Equal(5, Util.Load_PlayerData()._opened_stage_num);
			Assert.True(Engine.Click("Retry"));
			Engine.Run(3f);
		}
		Assert.Equal(stage, Util.Load_PlayerData()._current_stage_num);
		NoErrors();
	}

	/// <summary>A balloon stage ends when its balloon pops: the character stage gives its character
	/// and 50 coins, the key stage a key piece.</summary>
	[Theory]
	[InlineData(4, (int)eStageLevelStates.SLS_Completed_Character)]
	[InlineData(6, (int)eStageLevelStates.SLS_Completed_Key)]
	public void BalloonStageEndsWithItsPrize(int stage, int bit)
	{
		BootAt(stage, stage);
		Play();
		foreach (int gap in new[] { 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2 })
		{
			Jump(gap, 1.1f);
		}
		Engine.Run(8f);

		Assert.Equal(UI_State.Result_Stage, UI_Manager.Instance.GetState());
		Assert.Equal("Completed", Title);
		PlayerData saved = Util.Load_PlayerData();
		Assert.Equal(bit, saved._stage_info[stage - 1]);
		Assert.Equal(stage + 1, saved._opened_stage_num);
		Assert.Equal(stage == 4, DataManager.Instance.DoIHaveThisCharacter(eCharacterID.Char_Corgi));
		Assert.Equal(stage == 4 ? 0 : 1, DataManager.Instance.CollectedKeyPieceCount);
		Assert.Equal(stage == 4 ? 50 : 0, saved._coin);
		NoErrors();
	}

	[Theory]
	[InlineData(ShowResult.Finished, 50)]
	[InlineData(ShowResult.Skipped, 0)]
	public void StageResultAdPaysWhenFinished(ShowResult result, int paid)
	{
		BootAt(1, 1);
		Play();
		for (int i = 0; i < Stage1Gaps.Length; i++)
		{
			if (i == Stage1Gaps.Length - 1)
			{
				// the panel offers the ad at a 49 % chance: a draw under which it does
				Random.InitState(3);
			}
			Jump(Stage1Gaps[i]);
		}
		Engine.Run(6f);
		Assert.True(Result.goWatchAds.activeSelf);

		int coins = DataManager.Instance.Coin;
		Advertisement.NextResult = result;
		Assert.True(Engine.Click("WatchAdForCoins"));
		Engine.Run(4f);
		Assert.False(Result.goWatchAds.activeSelf);
		Assert.Equal(coins + paid, Util.Load_PlayerData()._coin);
	}
}
