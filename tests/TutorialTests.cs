/*
 * Walks the first-run tutorial through its demo, its practice jumps and its ending, reading the
 * jumper's input flags every frame. WatchDemo clicks Play and runs until the automatic demo has
 * played and control returns to the player. Along the way it records the farthest z reached and
 * the longest unbroken automatic hold. PracticeToGoal then makes one jump from the start stone to
 * each of stones 1 to 4. The tests check the coin reward, the key piece, the reset after a fall,
 * and that a relaunch skips the tutorial.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The first-run tutorial.
/// </summary>
public class TutorialTests : GameTest
{
	static ControllerJumper Jumper { get { return Play.Jumper; } }

	static bool PlayerTurn { get { return Jumper.GameInput.UserInput; } }

	static bool OnStart
	{
		// True only when the jumper is grounded at z 0 and within 0.2 of height 0. A player
		// falling through z 0 does not count.
		get { return Jumper.IsOnGround && Jumper.transform.position.z == 0f && Mathf.Abs(Jumper.transform.position.y) < 0.2f; }
	}

	static GameObject DummyCoins
	{
		get { return Object.FindObjectOfType<SteppingStoneTutorial>().transform.Find("DummyCoins").gameObject; }
	}

	/// <summary>The longest the demo held the screen for one jump.</summary>
	float _longest_demo_hold;

	/// <summary>Starts the tutorial and watches the demo; returns the farthest stone it jumped to.</summary>
	float WatchDemo()
	{
		Assert.True(Engine.Click("Play"));
		float farthest = 0f, held = 0f;
		bool demo = false;
		Assert.True(Engine.RunUntil(() =>
		{
			farthest = Mathf.Max(farthest, Jumper.transform.position.z);
			// The count grows by one frame time while the demo's automatic press is down and drops
			// to 0 on release. The maximum is therefore per jump, not a total.
			held = Jumper.GameInput.Auto_HeldDown ? held + Engine.FrameTime : 0f;
			_longest_demo_hold = Mathf.Max(_longest_demo_hold, held);
			// demo latches once the player's turn has been off. This way the loop ends only when
			// the turn returns after the demo, not while it is still on at the start.
			demo |= !PlayerTurn;
			return demo && PlayerTurn;
		}, 30f), "the player's turn never came");
		return farthest;
	}

	/// <summary>From the start stone, one jump to each newly shown stone, the last one the goal.</summary>
	static void PracticeToGoal()
	{
		for (int stone = 1; stone <= 4; stone++)
		{
			Assert.True(Engine.RunUntil(() => PlayerTurn && OnStart, 5f));
			// Each practice jump starts again from the start stone. Losing the turn is taken as
			// the landing, and z must then equal the stone number exactly.
			Engine.Hold(Play.HoldFor(stone));
			Assert.True(Engine.RunUntil(() => !PlayerTurn, 3f), "no landing on stone " + stone);
			Assert.Equal(stone, Jumper.transform.position.z);
		}
		Assert.True(Engine.RunUntil(() => DataManager.Instance.HasTutorialPlayed, 5f), "the goal ends the tutorial");
	}

	[Fact]
	public void FirstRunPlaysTheTutorialThenTheNormalGame()
	{
		Boot();
		Assert.True(TutorialManager.Instance.IsTutorialOn);
		foreach (UnityEngine.UI.Button b in Engine.Buttons())
		{
			Assert.DoesNotContain(b.name, new[] { "Characters", "CraneGame", "HelpButton", "FreeGift", "Settings" });
		}
		Assert.True(WatchDemo() >= 3f, "the demo jumps reach the third stone");
		Assert.True(_longest_demo_hold < GameDynamics.Instance.JumpMax, "each demo jump is charged once, below the gauge's top");
		Assert.IsType<ControllerJumper_Tutorial>(Jumper);
		Assert.True(DummyCoins.activeSelf);

		PracticeToGoal();
		// Starting with no coins gives 100 after the goal. RewardCoinsOnlyWhenThePlayerHadNone
		// checks that a saved 30 stays 30 and that DummyCoins is hidden.
		Assert.True(Engine.RunUntil(() => DataManager.Instance.Coin == 100, 5f));
		Assert.Equal(1, Util.Load_PlayerData()._high_score);
		PlayerData saved = Util.Load_PlayerData();
		Assert.Equal(1, saved._collected_key_piece_count);
		Assert.True(DataManager.Instance.IsKeyItemAcquired(eConditionalItemType.COIT_Key_Sky));

		Assert.True(Engine.RunUntil(() => Jumper.MySummonee != null, 15f), "the eagle demo carries the player");
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance && UI_Manager.Instance.GetState() == UI_State.Play
			&& !TutorialManager.Instance.IsTutorialOn, 20f));
		Assert.Equal(eCharacterID.Char_Chicken, CharacterGenerator.Instance.SelectedCharacter);
		Assert.IsNotType<ControllerJumper_Tutorial>(Jumper);
		NoErrors();

		Relaunch();
		Assert.False(TutorialManager.Instance.IsTutorialOn);
		Assert.True(Engine.Click("Play"));
		Assert.True(Engine.RunUntil(() => GameManager.Instance.gameState == eGameState.GS_Play, 5f));
		Assert.IsNotType<ControllerJumper_Tutorial>(Jumper);
		Assert.Equal(100, Util.Load_PlayerData()._coin);
	}

	[Fact]
	public void FallDuringPracticeReturnsToTheStart()
	{
		Boot();
		WatchDemo();
		Assert.True(Engine.RunUntil(() => OnStart, 5f));
		// The stone-3 hold is expected to miss here, since the test waits for a fall below
		// Height_Death. The tutorial then returns the jumper to the start stone, still in the Game
		// state with the tutorial on.
		Engine.Hold(Play.HoldFor(3));
		Assert.True(Engine.RunUntil(() => Jumper.transform.position.y < Jumper.Height_Death, 3f));
		Assert.True(Engine.RunUntil(() => OnStart, 3f), "back on the start stone");
		Assert.Equal(UI_State.Game, UI_Manager.Instance.GetState());
		Assert.True(TutorialManager.Instance.IsTutorialOn);

		PracticeToGoal();
		NoErrors();
	}

	[Fact]
	public void RewardCoinsOnlyWhenThePlayerHadNone()
	{
		PlayerData d = Util.Load_PlayerData();
		d._coin = 30;
		Util.Save_PlayerData(d);
		Boot();
		WatchDemo();
		Assert.False(DummyCoins.activeSelf);
		PracticeToGoal();
		Engine.Run(3f);
		Assert.Equal(30, DataManager.Instance.Coin);
		Assert.Equal(1, Util.Load_PlayerData()._collected_key_piece_count);
		NoErrors();
	}
}
