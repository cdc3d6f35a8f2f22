/*
 * Opens the crane game from the title with a chosen save and plays rounds by steering the crane
 * with the on-screen joystick. Open writes the coins, key pieces and sky key state, boots the
 * game, clicks CraneGame and checks that the crain scene is active with no player object. DropOver
 * turns the flat offset to a target into a joystick drag and holds it for the time the crane needs
 * at its speed. It then releases and waits five seconds for the drop and the result. Coins and
 * Flat let tests choose targets away from other prizes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The crane game, opened from the title.</summary>
public class CraneTests : GameTest
{
	void Open(int coins, int keyPieces, bool skyUnlocked)
	{
		SavePlayed(d =>
		{
			d._coin = coins;
			d._collected_key_piece_count = keyPieces;
			// With skyUnlocked false the sky theme starts locked, as the unlock tests rely on.
			d._keyItemCondition[(int)eConditionalItemType.COIT_Key_Sky] = (byte)(skyUnlocked ? 64 : 0);
		});
		Boot();
		Assert.True(Engine.Click("CraneGame"));
		Engine.Run(0.5f);
		Assert.Equal("crain", SceneManager.GetActiveScene().name);
		Assert.Null(GameObject.FindGameObjectWithTag("Player"));
	}

	static Vector3[] Coins()
	{
		// A coin's catch point is its position plus its collider's centre offset.
		return Object.FindObjectsOfType<BoxCollider>().Where(c => c.name == "CraneCoin(Clone)").Select(c => c.transform.position + c.center).ToArray();
	}

	static float Flat(Vector3 a, Vector3 b)
	{
		// Distance in the ground plane only, leaving out height.
		return new Vector2(a.x - b.x, a.z - b.z).magnitude;
	}

	/// <summary>Steers the crane with the joystick over the point, lets go and waits for the result.</summary>
	static void DropOver(Vector3 point)
	{
		CrainGame crane = Object.FindObjectOfType<CrainGame>();
		Vector3 way = point - crane.transform.position;
		way.y = 0f;
		Assert.True(Engine.Drag("Joystick", way.normalized.x * 150f, way.normalized.z * 150f));
		// Travel time is distance divided by speed, minus one frame; for example, 6 units at speed
		// 3 take 2 s less one frame before the release.
		Engine.Run(way.magnitude / crane.speed - Engine.FrameTime);
		Engine.Release();
		Engine.Run(5f);
	}

	static void StartRound()
	{
		// The first round uses CraneStart and later rounds use CraneReplay; the || stops at the
		// first one that can be clicked.
		Assert.True(Engine.Click("CraneStart") || Engine.Click("CraneReplay"));
		Engine.Run(3.5f);
	}

	[Fact]
	public void APaidRoundCatchesAFigureThatJoinsTheCollectionAndPlays()
	{
		Open(500, 1, true);
		StartRound();
		// A sky round costs 100 here, taking 500 to 400.
		Assert.Equal(400, DataManager.Instance.Coin);

		CrainCharacter[] figures = Object.FindObjectsOfType<CrainCharacter>();
		// The target is a figure not yet owned that stands more than 1.5 from every coin and every
		// other figure, so nothing else is caught with it.
		CrainCharacter figure = figures.First(f => !DataManager.Instance.DoIHaveThisCharacter(f.CharacterID)
			&& Coins().All(c => Flat(c, f.transform.position) > 1.5f)
			&& figures.All(o => o == f || Flat(o.transform.position, f.transform.position) > 1.5f));
		eCharacterID id = figure.CharacterID;
		DropOver(figure.transform.position);

		Assert.True(DataManager.Instance.DoIHaveThisCharacter(id));
		Assert.True(Engine.Click("CranePlayCaught"));
		Engine.Run(2f);
		Assert.Equal(UI_State.Play, UI_Manager.Instance.GetState());
		Assert.StartsWith(id.ToString(), GameObject.FindGameObjectWithTag("Player").name);

		// After Relaunch the caught figure and the last played character are read back from the
		// save.
		Relaunch();
		Assert.True(DataManager.Instance.DoIHaveThisCharacter(id));
		Assert.Equal(id, DataManager.Instance.LoadLastPlayedCharacter());
		NoErrors();
	}

	[Fact]
	public void ACoinFigurePaysTheThemeCoinValueBeforeTheResultIsChosen()
	{
		Open(150, 1, true);
		StartRound();
		Vector3[] figures = Object.FindObjectsOfType<CrainCharacter>().Select(f => f.transform.position).ToArray();
		DropOver(Coins().First(c => figures.All(f => Flat(c, f) > 2f)));
		// 150 less the 100 round leaves 50, to which the sky coin item's value is added; the
		// in-memory coins and the saved coins agree.
		Assert.Equal(50 + GameDynamics.Instance.ValueOfCoinItem(eCrainTheme.Theme_Sky), DataManager.Instance.Coin);
		Assert.Equal(50 + GameDynamics.Instance.ValueOfCoinItem(eCrainTheme.Theme_Sky), Util.Load_PlayerData()._coin);
		// The prize is counted in the result's coins and pays for the next round.
		Assert.Equal(DataManager.Instance.Coin.ToString(), GameObject.Find("CraneResultCoins").GetComponent<UnityEngine.UI.Text>().text);
		Assert.True(Shown("CraneReplay"));
		NoErrors();
	}

	[Fact]
	public void AFailedRoundGetsOneFreeRoundForAFinishedAd()
	{
		Open(500, 1, true);
		StartRound();
		// The point (10, 0, 10) lies away from the prizes, so the drop catches nothing and the
		// continue offer appears.
		DropOver(new Vector3(10f, 0f, 10f));
		Assert.True(Shown("CraneWatchAd"));
		// The figures stand still while the offer waits: no hop that was due goes off.
		Assert.All(Object.FindObjectsOfType<CrainCharacter>(), f => Assert.False(f.GetComponentInChildren<Animator>().GetBool("jump_start")));

		Advertisement.NextResult = ShowResult.Finished;
		Assert.True(Engine.Click("CraneWatchAd"));
		Engine.Run(5f);
		// The free round costs nothing, so the coins stay at 400, and the joystick returns for it.
		Assert.Equal(400, DataManager.Instance.Coin);
		Assert.True(Object.FindObjectOfType<VirtualJoystick>() != null);

		// The free round fails too: no second continue.
		DropOver(new Vector3(-10f, 0f, -10f));
		Assert.False(Shown("CraneWatchAd"));
		Assert.True(Shown("CraneReplay"));
		NoErrors();
	}

	[Fact]
	public void TheContinueOfferEndsWhenTheAdIsSkippedOrTheCountdownRunsOut()
	{
		Open(500, 1, true);
		StartRound();
		DropOver(new Vector3(10f, 0f, 10f));
		// Waiting five seconds first uses up part of the countdown, which the next offer must not
		// carry over.
		Engine.Run(5f);
		Advertisement.NextResult = ShowResult.Skipped;
		Assert.True(Engine.Click("CraneWatchAd"));
		Engine.Run(2f);
		Assert.False(Shown("CraneWatchAd"));
		Assert.True(Shown("CraneReplay"));
		// After a skipped ad the figures are cleared and Replay is shown.
		Assert.Empty(Object.FindObjectsOfType<CrainCharacter>());

		StartRound();
		// The second paid round takes the coins from 400 to 300.
		Assert.Equal(300, DataManager.Instance.Coin);
		DropOver(new Vector3(10f, 0f, 10f));
		Assert.True(Shown("CraneWatchAd"));
		// The next offer starts again from its full ten seconds.
		Assert.Equal("9", GameObject.Find("CraneContinueCount").GetComponent<UnityEngine.UI.Text>().text);
		Engine.Run(10f);
		Assert.False(Shown("CraneWatchAd"));
		Assert.True(Shown("CraneReplay"));
		NoErrors();

		// An ad no longer loaded when it is asked for ends the offer as a failed one does.
		StartRound();
		DropOver(new Vector3(10f, 0f, 10f));
		// The ad becomes unloaded only after the drop, just before it is requested.
		Advertisement.Ready = false;
		Assert.True(Engine.Click("CraneWatchAd"));
		Engine.Run(1f);
		Assert.True(Shown("CraneReplay"));
	}

	[Fact]
	public void AThemeUnlocksWithItsKeyPiecesAndCoins()
	{
		Open(500, 3, false);
		Assert.False(Shown("CraneStart"));
		// Sky takes one piece, Forest shows the other two of its four.
		Transform forest = GameObject.Find("ForestPuzzle").transform;
		Assert.Equal(2, Enumerable.Range(0, forest.childCount).Count(i => !forest.GetChild(i).gameObject.activeSelf));
		Assert.Equal("2 KEYS", GameObject.Find("ForestKeysNeeded").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(Shown("UnlockForest"));

		Assert.True(Engine.Click("UnlockSky"));
		// Unlocking sky costs the first unlock condition's total coin need and marks the sky key
		// as acquired.
		Assert.Equal(500 - GameDynamics.Instance._unlock_key_conditions[0].need_number_of_total_coin, DataManager.Instance.Coin);
		Assert.True(DataManager.Instance.IsKeyItemAcquired(eConditionalItemType.COIT_Key_Sky));
		Assert.True(Shown("CraneStart"));
		Assert.True(Shown("CraneSky"));
		NoErrors();
	}

	[Fact]
	public void WithoutTheCoinsNeitherAThemeNorARoundIsBought()
	{
		Open(40, 1, false);
		// 40 coins pay for neither the sky unlock nor a round, so the coins stay at 40.
		Assert.True(Engine.Click("UnlockSky"));
		Assert.Equal(40, DataManager.Instance.Coin);
		Assert.False(Shown("CraneStart"));

		// The key is granted directly and saved before Relaunch, so any refusal that follows comes
		// from the coins alone.
		DataManager.Instance.SaveKeyItemAcquired(eConditionalItemType.COIT_Key_Sky);
		Relaunch();
		Assert.True(Engine.Click("CraneGame"));
		Engine.Run(0.5f);
		StartRound();
		Assert.Equal(40, DataManager.Instance.Coin);
		Assert.Empty(Object.FindObjectsOfType<CrainCharacter>());
		NoErrors();
	}
}
