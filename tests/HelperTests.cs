/*
 * Checks the helpers and pickups of an endless run by playing the way a person would, through the
 * static Play class, which turns a distance into a hold time and waits for a moving or turning
 * stone to line up before it jumps. Each test boots a save past the tutorial with StartRun and
 * then jumps with Play.JumpAhead until the helper it needs appears. It then checks the HUD, the
 * GameManager and the saved PlayerData. PlaceOnNextStone and ReleaseBalloon put items in place
 * through the game's own pool and balloon manager, so a test does not wait for them to spawn. Ad
 * outcomes are set in Advertisement.NextResult before each click.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays as a player would: holds as long as the distance to a stone needs, waiting first until a
/// sliding or turning stone lines the jump up.
/// </summary>
static class Play
{
	/// <summary>
	/// Read through GameManager.Instance on every access, so it still points at the live jumper
	/// after Engine.Reset and a new boot.
	/// </summary>
	public static ControllerJumper Jumper { get { return GameManager.Instance.Jumper; } }

	/// <summary>
	/// Horizontal reach is JumpHorizontalSpeed times the air time, and the air time is the charge
	/// times JumpAirTimeFactor, so the charge is the distance divided by their product. For
	/// example, a distance of 4 with a speed of 6 and a factor of 2 needs 4/12 ≈ 0.333. The JumpMin
	/// + 0.02 floor keeps long jumps above the minimum charge.
	/// </summary>
	public static float HoldFor(float distance)
	{
		GameDynamics d = GameDynamics.Instance;
		// A charge below JumpMin makes the short hop onto a stone one unit ahead.
		float charge = distance < 1.5f ? d.JumpMin * 0.5f
			: Mathf.Max(distance / (d.JumpHorizontalSpeed * d.JumpAirTimeFactor), d.JumpMin + 0.02f);
		// One engine frame is added to the charge, so the hold covers the frame in which the press
		// is first read.
		return charge + Engine.FrameTime;
	}

	/// <summary>The nearest shown stone at or past z.</summary>
	public static Transform StoneFrom(float z)
	{
		// A linear scan over every SteppingStone. It returns null when no active stone lies at or
		// past z. On equal z the first stone found is kept, because the comparison is strict.
		Transform next = null;
		foreach (SteppingStone s in Object.FindObjectsOfType<SteppingStone>())
		{
			float sz = s.transform.position.z;
			// Inactive stones are skipped, so stones sitting hidden in a pool are never chosen as
			// targets.
			if (s.gameObject.activeInHierarchy && sz >= z && (next == null || sz < next.position.z))
			{
				next = s.transform;
			}
		}
		return next;
	}

	/// <summary>Jumps to the nearest stone at least two units ahead and past beyond; false if there is none.</summary>
	public static bool JumpAhead(float beyond = 0f)
	{
		Transform j = Jumper.transform;
		// The 1.9 offset skips the stone underfoot and the one-unit stone next to it. Taking the
		// Max with beyond lets a caller force a farther stone, as the balloon and meter tests do.
		Transform t = StoneFrom(Mathf.Max(j.position.z + 1.9f, beyond));
		if (t == null)
		{
			return false;
		}
		// The loop below waits up to 300 frames for the target to line up. If it never does, the
		// jump is still made with the hold from the last frame.
		float hold = 0f, dt = Engine.FrameTime;
		for (int k = 0; k < 300; k++)
		{
			// These values are sampled before Step, so the change over one frame divided by dt
			// gives velocities in units or degrees per second.
			float yaw0 = Yaw(j), tx0 = t.position.x, px0 = j.position.x;
			Engine.Step();
			hold = HoldFor(t.position.z - j.position.z);
			float air = hold * GameDynamics.Instance.JumpAirTimeFactor;
			float yaw = Yaw(j), rel = t.position.x - j.position.x;
			// The stone keeps moving for the whole hold plus the air time, while the jumper's own
			// drift only lasts while it is held. For example, with rel 0.2, a stone sliding at
			// 0.5/s, a hold of 0.3, an air time of 0.6 and a still jumper, 0.2 + 0.5 × 0.9 = 0.65,
			// which is above 0.4, so the loop keeps waiting.
			float rel_at_landing = rel + ((t.position.x - tx0) * (hold + air) - (j.position.x - px0) * hold) / dt;
			// The jump fires when the jumper's yaw, extrapolated to the release, is within 2
			// degrees of straight and the predicted landing is within 0.4 sideways. An offset
			// already under 0.05 is accepted whatever the velocities are.
			if (Mathf.Abs(yaw + (yaw - yaw0) / dt * hold) < 2f && (Mathf.Abs(rel_at_landing) < 0.4f || Mathf.Abs(rel) < 0.05f))
			{
				break;
			}
		}
		// The method returns true once a target existed, whether or not the jump lands. Callers
		// find misses through their own later asserts.
		Engine.Hold(hold);
		Engine.Run(1.2f);
		return true;
	}

	/// <summary>
	/// Maps Unity's 0–360 euler yaw to −180..180, so a small turn left reads as a small negative.
	/// For example, 350 becomes −10.
	/// </summary>
	static float Yaw(Transform t)
	{
		float y = t.rotation.eulerAngles.y;
		return y > 180f ? y - 360f : y;
	}
}

/// <summary>
/// The helpers and pickups inside an endless run.
/// </summary>
public class HelperTests : GameTest
{
	/// <summary>
	/// The HUD component is looked up afresh each time, so it follows whichever UI_Manager the
	/// current boot created.
	/// </summary>
	static Comp_Game Hud { get { return UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>(); } }

	/// <summary>Boots a save past the tutorial in endless mode and starts a run.</summary>
	void StartRun(int top_score = 1, System.Action<PlayerData> edit = null)
	{
		// top_score replaces the 1 that SavePlayed writes, and edit runs after that, so an edit
		// can still override the high score.
		SavePlayed(d =>
		{
			d._high_score = top_score;
			if (edit != null)
			{
				edit(d);
			}
		});
		Boot();
		Assert.True(Engine.Click("Play"));
		// Waiting for IsOnGround as well means the first JumpAhead starts from a settled jumper.
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Game
			&& GameManager.Instance.gameState == eGameState.GS_Play && Play.Jumper.IsOnGround, 5f));
	}

	/// <summary>Puts the item of a stone's channel on the stone the next jump lands on, as a stone places its own.</summary>
	static GameObject PlaceOnNextStone(eCollectableItemType type)
	{
		// This uses the same 1.9 offset and nearest-stone rule as JumpAhead, so the item lands on
		// exactly the stone the next JumpAhead targets.
		Transform stone = Play.StoneFrom(Play.Jumper.transform.position.z + 1.9f);
		GameObject item = PoolMan.Instance.SpawnItem(ItemSpawnManager.Instance.DicCollectableItem[type]._item_prefab);
		// Half a unit above the stone's origin, where the landing jumper touches it.
		item.transform.position = stone.position + Vector3.up * 0.5f;
		item.transform.Rotate(new Vector3(0, 180, 0));
		return item;
	}

	[Fact]
	public void CollectedBobbingCoinComesBackFromThePoolStill()
	{
		StartRun();
		GameObject prefab = ItemSpawnManager.Instance.DicCollectableItem[eCollectableItemType.coin]._item_prefab;
		// Offset to the side and ahead, with no stone below it, so the coin is in the air.
		Vector3 in_air = Play.Jumper.transform.position + new Vector3(3f, 2f, 5f);
		GameObject coin = PoolMan.Instance.SpawnItem(prefab, in_air, Quaternion.identity);
		Engine.Run(3f);
		Assert.True(coin.transform.position.y > in_air.y - 1f, "a coin with no stone below bobs");
		// Collecting the coin hands it back to the pool. The Step lets that finish before the same
		// prefab is requested again.
		coin.GetComponent<Item_Coin>().ProcessPlayerCollision();
		Engine.Step();

		Vector3 on_stone = Play.StoneFrom(Play.Jumper.transform.position.z + 3f).position + Vector3.up * 0.75f;
		// Assert.Same proves the pool reuses the collected instance instead of making a new one.
		Assert.Same(coin, PoolMan.Instance.SpawnItem(prefab, on_stone, Quaternion.identity));
		Engine.Run(2f);
		// Placed 0.75 above a stone, the reused coin must hold that height to two decimals, so no
		// bobbing is left over from its airborne life.
		Assert.Equal(on_stone.y, coin.transform.position.y, 2);
		NoErrors();
	}

	[Fact]
	public void FullEagleMeterCarriesThePlayerToALanding()
	{
		StartRun();
		// Up to 60 jumps to fill the meter to 100. The loop stops early once the meter is full.
		for (int i = 0; i < 60 && Hud.progressBar.Value < 100f; i++)
		{
			Assert.True(Play.JumpAhead());
		}
		Button eagle = Hud.progressBar.GetComponent<Button>();
		Assert.True(eagle.interactable);

		// Clicking spends the whole meter and seats the jumper on the eagle's saddle point.
		Assert.True(Engine.Click("EagleButton"));
		ControllerJumper jumper = Play.Jumper;
		Assert.True(Engine.RunUntil(() => jumper.MySummonee != null, 1f));
		Assert.Equal("Point_saddle", jumper.transform.parent.name);
		Assert.Equal(0f, Hud.progressBar.Value);
		Engine.Run(1.5f);
		float y = jumper.transform.position.y;
		// A short press during the ride is checked by comparing the height before and after it.
		Engine.Hold(0.1f);
		Engine.Run(0.4f);
		Assert.True(jumper.transform.position.y > y, "a tap makes the eagle climb");

		Assert.True(Engine.RunUntil(() => jumper.MySummonee == null, 20f));
		Engine.Run(1f);
		// A height within 0.2 of zero is taken as standing on a stone top.
		Assert.True(Mathf.Abs(jumper.transform.position.y) < 0.2f, "landed on a stone");
		Assert.False(eagle.interactable);
		Assert.True(Play.JumpAhead());
		Assert.True(Hud.progressBar.Value > 0f, "the meter fills again after the ride");
		Assert.Equal(UI_State.Game, UI_Manager.Instance.GetState());
		NoErrors();
	}

	[Fact]
	public void MeterCountsJumpsHighJumpsAndPerfectsButNotTheFirstJump()
	{
		StartRun();
		Assert.True(Play.JumpAhead());
		// The first jump adds only its perfect-combo value, with nothing for its distance.
		Assert.Equal(GameManager.Instance.MyPerfectComboCurrent, Hud.progressBar.Value);

		float before = Hud.progressBar.Value, z = Play.Jumper.transform.position.z;
		// Passing z + 4 as beyond forces a target at least four units away.
		Assert.True(Play.JumpAhead(z + 4f));
		float distance = Mathf.Round(Play.Jumper.transform.position.z - z);
		// Four units need a charge past the high-jump threshold, which adds 2.
		Assert.Equal(before + distance + 2 + GameManager.Instance.MyPerfectComboCurrent, Hud.progressBar.Value);
	}

	[Fact]
	public void RideEagleAdSummonsAHigherEagleOnlyWhenFinished()
	{
		StartRun();
		// Up to 40 jumps until the RideEagle offer appears on the HUD.
		for (int i = 0; i < 40 && !Hud.ride_eagle_button.activeInHierarchy; i++)
		{
			Assert.True(Play.JumpAhead());
		}
		// A skipped ad must summon nothing and leave the eagle level at 0.
		Advertisement.NextResult = ShowResult.Skipped;
		Assert.True(Engine.Click("RideEagle"));
		Engine.Run(1f);
		Assert.Null(Play.Jumper.MySummonee);
		Assert.Equal(0, GameManager.Instance.CurrentEagleLevel);

		Advertisement.NextResult = ShowResult.Finished;
		Assert.True(Engine.Click("RideEagle"));
		Assert.True(Engine.RunUntil(() => Play.Jumper.MySummonee != null, 2f));
		Assert.Equal(1, GameManager.Instance.CurrentEagleLevel);
		// The label shows one more than CurrentEagleLevel: level 1 reads "Level2".
		Assert.Equal("Level2", Hud.eagleLevelText.text);
		// one count for each ad started
		Assert.Equal(2, UnityEngine.Analytics.Analytics.Events.FindAll(e => e.Key == "ADS_RIDE_EAGLE").Count);
		Engine.Run(1.5f);
		// The eagle climbs to its base height plus half a unit per level.
		Assert.True(Play.Jumper.transform.position.y > 4f);
		NoErrors();
	}

	[Fact]
	public void HelperLineDrawsTheArcUntilItsCountdownEnds()
	{
		StartRun();
		CharacterMovementDrawing arc = Play.Jumper.GetComponent<CharacterMovementDrawing>();
		Engine.Press();
		// The arc is drawn during the first jumps of a life, before any helper line is bought.
		Assert.True(arc.ShowMarkerDefault, "the first jumps of a life draw the arc anyway");
		Engine.Release();
		Engine.Run(1.5f);

		// Under the top-score limit the free button is the one offered, and using it hides that
		// button and starts the countdown.
		Assert.True(Engine.Click("HelperLineFree"));
		Assert.True(arc.ShowMarker);
		Assert.False(Hud.free_helper_line_button.activeSelf);
		Assert.True(Hud.helperLineCountdown.gameObject.activeSelf);
		// The countdown is spent by jumps; 12 are the most allowed before the test fails.
		for (int i = 0; i < 12 && GameManager.Instance.IsRunningHelpLine(); i++)
		{
			Assert.True(Play.JumpAhead());
		}
		Assert.False(GameManager.Instance.IsRunningHelpLine());
		Assert.False(arc.ShowMarker);
		Assert.False(Hud.helperLineCountdown.gameObject.activeSelf);
		Assert.True(Hud.helper_line_button.activeSelf, "next time it is offered by an ad");
		NoErrors();
	}

	[Fact]
	public void HelperLineIsFreeUnderTheTopScoreElseByAFinishedAd()
	{
		StartRun();
		int limit = GameDynamics.Instance.FreeHelperLineTopScore;
		// A top score of 1 lies under FreeHelperLineTopScore, so the free button is shown.
		Assert.True(Hud.free_helper_line_button.activeSelf);
		Assert.False(Hud.helper_line_button.activeSelf);

		// The world is reset before the second boot. StartRun then rewrites the save in the same
		// folder with the top score equal to the limit, which makes the line paid: it is free only
		// strictly under the limit.
		Engine.Reset();
		StartRun(limit);
		Assert.False(Hud.free_helper_line_button.activeSelf);
		Assert.True(Hud.helper_line_button.activeSelf);
		CharacterMovementDrawing arc = Play.Jumper.GetComponent<CharacterMovementDrawing>();

		// A skipped ad must leave the helper line off. Only a finished ad turns it on.
		Advertisement.NextResult = ShowResult.Skipped;
		Assert.True(Engine.Click("HelperLineAd"));
		Engine.Run(1f);
		Assert.False(arc.ShowMarker);
		Assert.False(GameManager.Instance.IsRunningHelpLine());

		Advertisement.NextResult = ShowResult.Finished;
		Assert.True(Engine.Click("HelperLineAd"));
		Engine.Run(1f);
		Assert.True(arc.ShowMarker);
		Assert.True(GameManager.Instance.IsRunningHelpLine());
		Assert.True(Hud.helperLineCountdown.gameObject.activeSelf);
	}

	[Fact]
	public void RandomBalloonHitUntilItPopsThrowsItsCoins()
	{
		StartRun();
		// Up to 60 jumps until the random balloon appears.
		for (int i = 0; i < 60 && !RandomBalloonManager.Instance.IsBalloonExist; i++)
		{
			Assert.True(Play.JumpAhead());
		}
		Transform balloon = Object.FindObjectOfType<Item_Balloon>().transform;
		float released = Time.time;
		int coins = DataManager.Instance.Coin;
		// At most 12 jumps under the balloon before it must have popped.
		for (int i = 0; i < 12 && RandomBalloonManager.Instance.IsBalloonExist; i++)
		{
			// Waits for the drifting balloon to get ahead, then jumps under it.
			Engine.RunUntil(() => balloon.position.z > Play.Jumper.transform.position.z + 0.7f, 3f);
			Assert.True(Play.JumpAhead(balloon.position.z + 0.3f));
		}
		Assert.False(RandomBalloonManager.Instance.IsBalloonExist);
		// The pop must come less than 50 seconds after the release, which is taken as before the
		// balloon's life runs out.
		Assert.True(Time.time - released < 50f, "popped before its life ran out");
		Engine.Run(2f);
		// The check is at least rather than equal, because coins picked up on stones along the way
		// also count.
		Assert.True(DataManager.Instance.Coin >= coins + RandomBalloonManager.Instance.ItemSpawnCount(eRandomItemType.RIT_Coin));
		NoErrors();
	}

	/// <summary>
	/// Releases a balloon at the jumper's position and steps one frame so it is set up.
	/// FindObjectOfType then returns it, which relies on a single balloon being present.
	/// </summary>
	static Item_Balloon ReleaseBalloon()
	{
		RandomBalloonManager.Instance.InstantiateBalloon(Play.Jumper.transform.position, Quaternion.identity);
		Engine.Step();
		return Object.FindObjectOfType<Item_Balloon>();
	}

	[Fact]
	public void BalloonRevealsLocksThenPopsAfterItsPrizesHitCount()
	{
		// A key-piece play count of 5 makes the key piece one of the prizes, so the balloon holds
		// two items.
		StartRun(1, d => d._play_count_for_random_item_key_piece = 5);
		Item_Balloon balloon = ReleaseBalloon();
		Assert.Equal(2, balloon.NumberOfAvailableItems);
		// The first hit reveals the prizes cycling from the key piece, the second locks it, and
		// only the hits after that count.
		int key_hits = RandomBalloonManager.Instance.DicRandomItemInfo_Sky[eRandomItemType.RIT_KeyPiece].TouchCountToPop;
		for (int i = 0; i < 1 + key_hits; i++)
		{
			balloon.ProcessPlayerCollision();
		}
		// After 1 + key_hits hits the balloon has not yet popped, so the Item screen is not shown.
		Assert.NotEqual(UI_State.Item, UI_Manager.Instance.GetState());
		balloon.ProcessPlayerCollision();
		Assert.Equal(UI_State.Item, UI_Manager.Instance.GetState());
		// The key piece is written to the save as soon as the balloon pops.
		Assert.Equal(1, Util.Load_PlayerData()._collected_key_piece_count);
		Engine.Run(3f);
		// The Item screen stays for at least 3 seconds and gives way to the game within 2 more.
		Assert.Equal(UI_State.Item, UI_Manager.Instance.GetState());
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Game, 2f));
		Assert.True(Engine.RunUntil(() => !RandomBalloonManager.Instance.IsBalloonExist, 1f));

		// With a single prize (coins: the key's play count was spent), hits count from the second.
		int coins = DataManager.Instance.Coin;
		balloon = ReleaseBalloon();
		Assert.Equal(1, balloon.NumberOfAvailableItems);
		int coin_hits = RandomBalloonManager.Instance.DicRandomItemInfo_Sky[eRandomItemType.RIT_Coin].TouchCountToPop;
		// Because hits count from the second, coin_hits hits leave the balloon whole; one more
		// pops it.
		for (int i = 0; i < coin_hits; i++)
		{
			balloon.ProcessPlayerCollision();
		}
		Engine.Step();
		Assert.True(RandomBalloonManager.Instance.IsBalloonExist);
		balloon.ProcessPlayerCollision();
		Engine.Step();
		Assert.False(RandomBalloonManager.Instance.IsBalloonExist);
		// With nothing else collected meanwhile, the wallet must rise by exactly the balloon's
		// coin count.
		Assert.True(Engine.RunUntil(() => DataManager.Instance.Coin == coins
			+ RandomBalloonManager.Instance.ItemSpawnCount(eRandomItemType.RIT_Coin), 5f));
		NoErrors();
	}

	[Fact]
	public void KeyPieceOnAStoneIsSavedWhenTouched()
	{
		StartRun();
		PlaceOnNextStone(eCollectableItemType.key);
		Assert.True(Play.JumpAhead());
		// Landing on the stone that holds the key opens the Item screen at once, naming the
		// unlocked crane in the current language.
		Assert.Equal(UI_State.Item, UI_Manager.Instance.GetState());
		Assert.Equal(Lean.Localization.LeanLocalization.GetTranslationText("CraneUnlocked"),
			UI_Manager.Instance.uiList.goItemUI.GetComponent<Comp_Item>()._got_item_name.text);
		PlayerData saved = Util.Load_PlayerData();
		// Both the saved count and DataManager's key state are updated by a single touch.
		Assert.Equal(1, saved._collected_key_piece_count);
		Assert.True(DataManager.Instance.IsKeyItemAcquired(eConditionalItemType.COIT_Key_Sky));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Game, 5f));
		// A further jump checks that play goes on after the Item screen closes.
		Assert.True(Play.JumpAhead());
		NoErrors();
	}

	[Fact]
	public void CharacterFigureOnAStoneBecomesThePlayer()
	{
		StartRun();
		GameObject figure = PlaceOnNextStone(eCollectableItemType.character_i);
		// The figure's "set" child is kept so the test can see it moved under the jumper.
		Transform set = figure.transform.Find("set");
		Assert.True(Play.JumpAhead());
		// Touching the figure reparents its model to the jumper, selects that character and saves
		// ownership.
		Assert.Same(Play.Jumper.transform, set.parent);
		Assert.Equal(eCharacterID.Char_Pig, CharacterGenerator.Instance.SelectedCharacter);
		Assert.True(Util.Load_PlayerData()._have_item_character_i);
		Assert.True(DataManager.Instance.DoIHaveThisCharacter(eCharacterID.Char_Pig));
		Assert.True(Play.JumpAhead());
		Assert.Equal(UI_State.Game, UI_Manager.Instance.GetState());
		NoErrors();
	}
}
