/*
 * Checks the pinata, which is reached in two ways: a met character condition sends the boot to the
 * "freecoin" scene, and a ready free coin is opened from the title's FreeGift button. The last two
 * tests drive DataManager's step counters, which decide when the free coin becomes ready, whether
 * through a played run or by calling the counters directly. Every test writes its save with
 * SavePlayed before the game boots.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The pinata, for a new character or for the free coin.</summary>
public class PinataTests : EndlessTest
{
	[Fact]
	public void AMetConditionSendsTheTitleToThePinataWhichGivesThatCharacter()
	{
		// Ten total plays in the save meet the condition that sends the title to the pinata.
		SavePlayed(d => d._condition_total_gameplay_num = 10);
		// The setup object is created by hand instead of through Boot, because Boot waits for a
		// title that this launch never shows.
		new GameObject("ApplicationSetup").AddComponent<ApplicationSetup>();
		Engine.Run(1f);
		Assert.Equal("freecoin", SceneManager.GetActiveScene().name);

		// One tap breaks the pinata, and 2.5 seconds lets the prize be handed out.
		Engine.Press();
		Engine.Release();
		Engine.Run(2.5f);
		Assert.True(DataManager.Instance.DoIHaveThisCharacter(eCharacterID.Char_Frog));
		// The pinata gives the character and no coins.
		Assert.Equal(0, DataManager.Instance.Coin);
		Assert.True(Engine.Click("PlayWithNew"));
		Engine.Run(2f);
		Assert.StartsWith("Char_Frog", GameObject.FindGameObjectWithTag("Player").name);

		// After a relaunch the boot goes to the "jump" scene with the new character remembered as
		// the last one played.
		Relaunch();
		Engine.Run(0.5f);
		Assert.Equal("jump", SceneManager.GetActiveScene().name);
		Assert.Equal(eCharacterID.Char_Frog, DataManager.Instance.LoadLastPlayedCharacter());
		NoErrors();
	}

	[Fact]
	public void AReadyFreeCoinIsPaidOnceFromTheTitlesFreeGift()
	{
		SavePlayed(d => d._ready_to_get_freecoin = true);
		Boot();
		Assert.True(Engine.Click("FreeGift"));
		Engine.Run(0.5f);
		Assert.True(Engine.Click("OpenPinata"));
		Engine.Run(2.1f);

		int paid = DataManager.Instance.Coin;
		GameDynamics g = GameDynamics.Instance;
		// The payout must lie within FreeCoin_Min..FreeCoin_Max and be a whole multiple of
		// FreeCoin_Unit. With 30, 60 and 10, for example, only 30, 40, 50 or 60 pass.
		Assert.InRange(paid, g.FreeCoin_Min, g.FreeCoin_Max);
		Assert.Equal(0, paid % g.FreeCoin_Unit);
		// The ready flag is cleared in the save, so the free coin is paid once.
		Assert.False(Util.Load_PlayerData()._ready_to_get_freecoin);
		Assert.Equal(1, DataManager.Instance.GetAmountOfMyCharacters());

		Engine.Run(4f);
		Assert.Equal(UI_State.Play, UI_Manager.Instance.GetState());
		Assert.False(Shown("FreeGift"));
		NoErrors();
	}

	[Fact]
	public void TheRunThatMeetsTheStepMakesTheFreeCoinReady()
	{
		StartRun(d => { d._total_gameplay_num = 1; d._total_jump_num_for_freecoin = 20; });
		// Jumps until the score reaches the minimum that counts the run as a play, up to 30 jumps.
		for (int i = 0; i < 30 && Jumper.MyScoreCurrent < GameDynamics.Instance.MinimumScoreToCountPlayNumber; i++)
		{
			JumpToNext();
		}
		FallIntoGap();
		Engine.Click("NoThanks");
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Result, 5f));
		Engine.Run(0.5f);

		PlayerData saved = Util.Load_PlayerData();
		Assert.True(saved._ready_to_get_freecoin);
		Assert.Equal(1, saved._condition_step_of_freecoin);
		// Meeting the step sets the free coin ready, moves to step 1 and resets the play counter
		// to 0.
		Assert.Equal(0, saved._total_gameplay_num);
		NoErrors();
	}

	[Fact]
	public void TheStepsWrapAfterTheLastAndWaitWhileAFreeCoinIsUnclaimed()
	{
		// Step 2 is the last of three, and 59 jumps sit one short of what it needs here.
		SavePlayed(d => { d._condition_step_of_freecoin = 2; d._total_gameplay_num = 5; d._total_jump_num_for_freecoin = 59; });
		Boot();
		Assert.Equal(3, GameDynamics.Instance._freecoin_conditions.Length);

		DataManager.Instance.CheckLevelUpConditionStep();
		Assert.False(DataManager.Instance.IsEnableGetFreeCoin());
		DataManager.Instance.PlusJumpNumber();
		// One more jump meets the step, so the step wraps to 0 and the completed-all-steps count
		// rises to 1.
		DataManager.Instance.CheckLevelUpConditionStep();
		PlayerData saved = Util.Load_PlayerData();
		Assert.True(saved._ready_to_get_freecoin);
		Assert.Equal(0, saved._condition_step_of_freecoin);
		Assert.Equal(1, saved._total_completed_all_steps);

		// Unclaimed, the next step is not counted.
		for (int i = 0; i < 20; i++)
		{
			DataManager.Instance.PlusJumpNumber();
		}
		DataManager.Instance.PlusGamePlayNumber();
		DataManager.Instance.PlusGamePlayNumber();
		DataManager.Instance.CheckLevelUpConditionStep();
		// While the free coin is still unclaimed, the step stays at 0 even with the jumps and
		// plays added.
		Assert.Equal(0, Util.Load_PlayerData()._condition_step_of_freecoin);
	}
}
