/*
 * Plays endless runs by hand through EndlessTest, which writes a save past the tutorial, boots,
 * starts a run and turns distances into hold times. Ahead and FallIntoGap search the current
 * SteppingStones on each call, so they see the stones as they are at that moment. RunTests builds
 * on these helpers to cover scoring and saving, cleanup of background units, the ride eagle offer,
 * perfect landings, the charge cycle and combo chains. Test stones are made through Stone, which
 * sets private fields by name the way a scene would, for the exploding and rotating cases.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A run in endless mode played by hand: the save is past the tutorial, jumps are held for the charge
/// that carries the player to a stone. Shared by the run and the second-chance tests.
/// </summary>
public abstract class EndlessTest : GameTest
{
	protected static ControllerJumper Jumper { get { return GameManager.Instance.Jumper; } }
	protected static UI_State Ui { get { return UI_Manager.Instance.GetState(); } }

	/// <summary>
	/// The change is applied to the save before the boot, so the game reads it at start.
	/// </summary>
	protected void StartRun(System.Action<PlayerData> change = null)
	{
		SavePlayed(change);
		Boot();
		Assert.True(Engine.Click("Play"));
		Assert.True(Engine.RunUntil(() => GameManager.Instance.gameState == eGameState.GS_Play && Jumper.IsOnGround, 5f));
	}

	/// <summary>The stones ahead of the player, nearest first.</summary>
	protected static SteppingStone[] Ahead()
	{
		// The 0.5 margin leaves out the stone underfoot.
		float z = Jumper.transform.position.z + 0.5f;
		return Object.FindObjectsOfType<SteppingStone>().Where(s => s.transform.position.z > z).OrderBy(s => s.transform.position.z).ToArray();
	}

	/// <summary>Holds for the distance (a tap for the short hop of one unit); no wait.</summary>
	protected static void HoldFor(float distance)
	{
		GameDynamics g = GameDynamics.Instance;
		// Unlike Play.HoldFor, a short hop here is a fixed 0.1-second tap, and nothing waits for
		// moving stones.
		float charge = Mathf.Max(distance / (g.JumpHorizontalSpeed * g.JumpAirTimeFactor), g.JumpMin + 0.02f);
		Engine.Hold(distance < 1.5f ? 0.1f : charge + Engine.FrameTime);
	}

	protected static void JumpBy(float distance)
	{
		HoldFor(distance);
		// One second is allowed for the flight and the landing.
		Engine.Run(1f);
	}

	protected static void JumpToNext()
	{
		// Ahead()[0] throws when no stone lies ahead.
		JumpBy(Ahead()[0].transform.position.z - Jumper.transform.position.z);
	}

	/// <summary>Jumps into the first gap ahead and runs until the run stops (the continue offer or the result).</summary>
	protected static void FallIntoGap()
	{
		float z = Jumper.transform.position.z;
		float[] stones = Object.FindObjectsOfType<SteppingStone>().Select(s => s.transform.position.z).ToArray();
		// The gap starts at 2.5 and grows by 0.1 until no stone lies within 0.8 of the landing
		// point. For example, with a stone 3 ahead the search moves past 2.5 to about 3.8.
		float gap = 2.5f;
		while (stones.Any(s => Mathf.Abs(s - (z + gap)) < 0.8f)) gap += 0.1f;
		HoldFor(gap);
		// The run has stopped once the UI leaves the Game state.
		Assert.True(Engine.RunUntil(() => Ui != UI_State.Game, 3f));
	}

}

/// <summary>A run in endless mode, the rules it rests on, and the save at its end.</summary>
public class RunTests : EndlessTest
{
	[Fact]
	public void ARunLandsAndScoresThenAFallEndsOnTheTitleWithTheSave()
	{
		StartRun();
		int jumps = 0;
		while (Jumper.MyScoreCurrent < 11)
		{
			int before = Jumper.MyScoreCurrent;
			JumpToNext();
			jumps++;
			Assert.True(Jumper.IsOnGround);
			// The score equals the rounded distance travelled, so it is measured in whole units of
			// z.
			Assert.Equal(Mathf.RoundToInt(Jumper.transform.position.z), Jumper.MyScoreCurrent);
			Assert.True(Jumper.MyScoreCurrent > before);
		}
		int best = Jumper.MyScoreCurrent;
		Assert.True(DataManager.Instance.Coin > 0, "no coin on the way");
		// The wallet must equal the coins taken in this run.
		Assert.Equal(DataManager.Instance.Coin, Jumper.TotalCoinCollectedInGame);
		Assert.Equal(best + "m", GameObject.Find("Score").GetComponent<UnityEngine.UI.Text>().text);

		FallIntoGap();
		Assert.True(Engine.Click("NoThanks"));
		Assert.True(Engine.RunUntil(() => Ui == UI_State.Result, 3f));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance && Ui == UI_State.Play, 3f), "the title did not come back");
		NoErrors();

		int coins = DataManager.Instance.Coin;
		PlayerData save = Util.Load_PlayerData();
		// The run's best is saved, then read back through DataManager after a new launch.
		Assert.Equal(best, save._high_score);
		Assert.Equal(coins, save._coin);
		Assert.Equal(jumps + 1, save._total_jump_num_for_freecoin); // the landing on the start stone counts too
		Relaunch();
		Assert.Equal(best, DataManager.Instance.MyHighScore);
		Assert.Equal(coins, DataManager.Instance.Coin);
	}

	[Fact]
	public void BackgroundUnitsAreRemovedBehindThePlayerAlsoWhenSpawnedAgain()
	{
		StartRun();
		// Going past z = 130 makes background units spawn again; the 3 seconds leave time for
		// units behind to be removed.
		while (Jumper.transform.position.z < 130f)
		{
			JumpToNext();
		}
		Engine.Run(3f);
		float z = Jumper.transform.position.z;
		Assert.Contains(Object.FindObjectsOfType<BGUnit>(), u => u.transform.position.z > 100f);
		// Every unit's far end, plus a margin of 5, must not lie behind the player.
		Assert.All(Object.FindObjectsOfType<BGUnit>(), u => Assert.True(u.transform.position.z + u.UnitLength + 5f >= z, "unit at " + u.transform.position.z));
		NoErrors();
	}

	[Fact]
	public void ARideEagleOfferLeftUnusedShowsAgainInTheNextRun()
	{
		StartRun();
		JumpToNext();
		for (int run = 0; run < 2; run++)
		{
			FallIntoGap();
			Assert.True(Engine.Click("NoThanks"));
			Assert.True(Engine.RunUntil(() => UI_Manager.Instance && Ui == UI_State.Play, 6f));
			// The first pass waits on the title past RideEagleTimeSec. The offer must still show
			// in both the second and the third run.
			Engine.Run(run == 0 ? GameDynamics.Instance.RideEagleTimeSec + 1f : 0.5f);
			Assert.True(Engine.Click("Play"));
			Assert.True(Engine.RunUntil(() => GameManager.Instance.gameState == eGameState.GS_Play && Jumper.IsOnGround, 5f));
			Assert.True(Shown("RideEagle"), "run " + (run + 2));
		}
		NoErrors();
	}

	[Fact]
	public void OnlyACentredLandingAfterMoreThanTheMinimumChargeIsPerfect()
	{
		StartRun();
		JumpToNext();                       // the start stones: 0, 1, 2, 3, 6, 8, 11
		Assert.Equal(1f, Jumper.transform.position.z, 2);
		Assert.Equal(0, Jumper.MyPerfectComboCurrent);   // centred, but a tap's charge
		JumpToNext();
		JumpToNext();
		// From 3 to 6 is a real charge with a centred landing, so it counts as perfect.
		JumpBy(3f);
		Assert.Equal(1, Jumper.MyPerfectComboCurrent);
		Assert.Equal(1, DataManager.Instance.ConditionJumpPerfectlyNum);
		// 2.3 from 6 still reaches the stone at 8 but off its centre, which resets the combo.
		JumpBy(2.3f);
		Assert.Equal(8f, Jumper.transform.position.z, 2);
		Assert.Equal(0, Jumper.MyPerfectComboCurrent);   // on the stone, off its centre
	}

	[Fact]
	public void PerfectCombosDoNotVibrateWithVibrationOff()
	{
		StartRun(d => d._vibration_level = 0);
		AndroidJavaObject.Calls.Clear();
		// Only stones more than 2.5 ahead are targeted, so each charge is above the minimum, up to
		// 40 jumps.
		for (int i = 0; i < 40 && Jumper.MyPerfectComboCurrent < 5; i++)
		{
			float z = Jumper.transform.position.z;
			// a charge above the minimum, which a perfect landing needs
			JumpBy(Ahead().First(s => s.transform.position.z - z > 2.5f).transform.position.z - z);
		}
		Assert.Equal(5, Jumper.MyPerfectComboCurrent);
		Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Contains("vibrate"));
		NoErrors();
	}

	[Fact]
	public void HeldChargeRisesToJumpMaxThenFallsBack()
	{
		StartRun();
		float max = GameDynamics.Instance.JumpMax;
		Engine.Press();
		// The charge climbs to JumpMax and then falls back at the same rate. For example, with max
		// 0.65, after 0.65 + 0.325 seconds the charge reads about 0.325.
		Engine.Run(max);
		Assert.InRange(Jumper.ElapsedTimePressedForJump, max - 0.05f, max + 0.05f);
		Assert.True(Jumper.transform.localScale.y < 0.4f, "not squashed");
		Engine.Run(max / 2);
		Assert.InRange(Jumper.ElapsedTimePressedForJump, max / 2 - 0.05f, max / 2 + 0.05f);
		Engine.Run(max / 2 + 0.1f);
		Assert.InRange(Jumper.ElapsedTimePressedForJump, 0.01f, 0.15f);
		Engine.Release();
		// Releasing restores the squashed jumper to full scale.
		Assert.Equal(Vector3.one, Jumper.transform.localScale);
	}

	[Fact]
	public void SkippingAComboBalloonRestartsTheChain()
	{
		StartRun();
		// Jumps until the next stone carries a combo item, then takes two in a row.
		while (Ahead()[0].AttachedComboItem == null)
		{
			JumpToNext();
		}
		JumpToNext();
		JumpToNext();
		Assert.Equal(2, Jumper.CurrentComboBonusUnit);

		SteppingStone[] ahead = Ahead();
		Item_Combo skipped = ahead[0].AttachedComboItem, target = ahead[1].AttachedComboItem;
		Assert.True(skipped != null && target != null && target.PreviousComboItem == skipped.gameObject);
		// Jumping over the first combo stone to the second breaks the chain, so the bonus restarts
		// at 1 instead of rising to 3.
		JumpBy(ahead[1].transform.position.z - Jumper.transform.position.z);
		Assert.Equal(ahead[1].transform.position.z, Jumper.transform.position.z, 2);
		Assert.Equal(1, Jumper.CurrentComboBonusUnit);
	}

	/// <summary>A stone off the player's line, its fields set as a scene sets them.</summary>
	static SteppingStone Stone(Vector3 position, params object[] fields)
	{
		GameObject go = new GameObject("Stone_Test");
		go.layer = Prefabs.LAYER_STONE;
		go.AddComponent<BoxCollider>();
		go.AddComponent<MeshRenderer>();
		go.transform.position = position;
		SteppingStone stone = go.AddComponent<SteppingStone>();
		// The fields are read as name and value pairs, so they need an even count.
		for (int i = 0; i < fields.Length; i += 2)
		{
			SceneFile.Set(stone, (string)fields[i], fields[i + 1]);
		}
		return stone;
	}

	[Fact]
	public void AnExplodingStonePushesOnlyAPlayerOnItAndWaitsWhileTheRunIsStopped()
	{
		StartRun();
		object[] boom = { "_effect_destroy", Prefabs.Explosion, "_life_time", 1f, "_push_player_force", 300f };
		// Three units aside and two ahead, so the player stands off the exploding stone.
		SteppingStone aside = Stone(Jumper.transform.position + new Vector3(3f, 0f, 2f), boom);
		Engine.Step();
		aside.StartSelfDestroySequence();
		Engine.Run(1.5f);
		// Unity's overloaded equality makes a destroyed stone compare equal to null.
		Assert.True(aside == null, "the stone exploded");
		Assert.True(Jumper.GetComponent<Rigidbody>() == null, "a player away from the stone is not pushed");

		JumpToNext();
		FallIntoGap();
		Assert.Equal(UI_State.Result_Continue, Ui);
		// The stone is placed 12 ahead, away from the stopped player, so only its timer matters.
		SteppingStone waiting = Stone(Jumper.transform.position + new Vector3(3f, 0f, 12f), boom);
		Engine.Step();
		waiting.StartSelfDestroySequence();
		Engine.Run(1.5f);
		Assert.True(waiting != null, "no explosion while the run is stopped");
		Assert.True(Engine.Click("WatchAd"));
		// Watching the ad resumes the run, and the paused explosion then goes off.
		Assert.True(Engine.RunUntil(() => waiting == null, 6f), "the explosion comes once the run goes on");
		NoErrors();
	}

	[Fact]
	public void ARotatingStoneSwingsAroundItsOwnHeading()
	{
		StartRun();
		SteppingStone stone = Stone(Jumper.transform.position + new Vector3(3f, 0f, 2f), "_rotation_range", 90f);
		// With a heading of 90 and a range of 90 the stone swings ±45, between 45 and 135; the
		// bounds below allow one degree either way.
		stone.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		float low = 360f, high = 0f;
		Engine.RunUntil(() =>
		{
			low = Mathf.Min(low, stone.transform.eulerAngles.y);
			high = Mathf.Max(high, stone.transform.eulerAngles.y);
			return false;
		}, 7f);
		Assert.InRange(low, 44f, 46f);
		Assert.InRange(high, 134f, 136f);
	}
}
