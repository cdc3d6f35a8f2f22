/*
 * Drives the character screen through clicks, drags and timed frames, then checks the panel texts,
 * the chosen character and the saved player data. Each test starts from BootWith, which saves an
 * owned-character bitmask, coins and last played character, boots the game and opens the screen.
 * Browse then moves to a tab and steps forward through it. Owned reads the stored save rather than
 * the in-memory data, so it only sees what has been saved. PlayRun starts a run and waits up to
 * five seconds for the game state.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The character screen.</summary>
public class CharacterTests : GameTest
{
	/// <summary>An endless-mode save past the tutorial, owning the characters of the bits given.</summary>
	void BootWith(ulong owned, int coins = 0, int last_played = 0)
	{
		// The save is edited before Boot, so the screen opens on that state; bit n of the first
		// collection word marks the character with id n as owned, so 0b111 owns ids 0, 1 and 2.
		SavePlayed(d => { d._character_collection[0] = owned; d._coin = coins; d._last_played_character = last_played; });
		Boot();
		Assert.True(Engine.Click("Characters"));
	}

	static UI_Character Screen { get { return UnityEngine.Object.FindObjectOfType<UI_Character>(); } }
	static Comp_Character Panel { get { return UnityEngine.Object.FindObjectOfType<Comp_Character>(); } }

	/// <summary>
	/// In the crane test, two calls to Browse with the same arguments reach the same character, so
	/// clicking a tab starts it again from its first entry and next counts steps from there.
	/// </summary>
	static void Browse(string tab, int next)
	{
		Assert.True(Engine.Click(tab));
		for (int i = 0; i < next; i++)
		{
			Assert.True(Engine.Click("Next"));
		}
	}

	static bool Owned(eCharacterID id)
	{
		// Because this reads the saved data, a grant only shows here once it has been written.
		return Util.IsBitOn(Util.Load_PlayerData()._character_collection[0], (int)id);
	}

	void PlayRun()
	{
		Assert.True(Engine.Click("Play"));
		Assert.True(Engine.RunUntil(() => UI_Manager.Instance.GetState() == UI_State.Game, 5f), "the run did not start");
	}

	[Fact]
	public void SwipedToCharacterIsSelectedAndPlayed()
	{
		// Three owned bits give the count text 3/30, and the first owned character can be
		// selected.
		BootWith(0b111);
		Assert.Equal(UI_State.Character, UI_Manager.Instance.GetState());
		Assert.Equal("Chicken", Panel.characterNameText.text);
		Assert.Equal("3/30", Panel.characterCntText.text);
		Assert.True(Panel.buttonType.goSelect.activeSelf);

		// A 200-unit drag to the left moves one character on, to Shrimp; after the release, 0.2 s
		// lets the list settle so its second child is at full scale.
		Assert.True(Engine.Drag("CharacterUI", -200f, 0f));
		Engine.Release();
		Engine.Run(0.2f);
		Assert.Equal("Shrimp", Panel.characterNameText.text);
		Assert.Equal(1f, Screen.trParaent.GetChild(1).localScale.x, 2);

		Assert.True(Engine.Click("Select"));
		Engine.Run(0.5f);
		PlayRun();
		// The jumper object's name begins with the character ID, so it shows which character the
		// run spawned.
		Assert.StartsWith("Char_Shrimp", GameManager.Instance.Jumper.name);
		Assert.Equal((int)eCharacterID.Char_Shrimp, Util.Load_PlayerData()._last_played_character);
		NoErrors();
	}

	[Fact]
	public void RandomPlaysAnOwnedCharacter()
	{
		// Only the clam is owned: the last played chicken would fall back to itself without random.
		BootWith(1UL << (int)eCharacterID.Char_Clam);
		Assert.True(Engine.Click("Random"));
		Engine.Run(0.5f);
		// The random flag is saved; with only the clam owned, the run can only pick the clam.
		Assert.True(Util.Load_PlayerData()._random_character_on);
		PlayRun();
		Assert.StartsWith("Char_Clam", GameManager.Instance.Jumper.name);
		NoErrors();
	}

	[Fact]
	public void CraneCharacterIsBoughtThroughTheCraneOnlyWithEnoughCoins()
	{
		// With 50 coins against a price of 100, the Buy button stays hidden and the description
		// shows (50/100); clicking NoMoney neither spends coins nor leaves the jump scene.
		BootWith(1, 50);
		Browse("ForestTab", 1);
		Assert.Equal(eCharacterID.Char_YellowClam, Screen.GetCurrentCharacter().ID);
		Assert.False(Panel.buttonType.goBuy.activeSelf);
		Assert.Contains("(50/100)", Panel.descriptionText.text);
		Assert.True(Engine.Click("NoMoney"));
		Assert.Equal(50, DataManager.Instance.Coin);
		Assert.Equal("jump", SceneManager.GetActiveScene().name);

		// The 250 added make 300, enough to pay; Buy opens the crane scene on the forest theme,
		// but the character is not granted until it is won there.
		DataManager.Instance.AddCoinAndSave(250);
		Browse("ForestTab", 1);
		Assert.True(Engine.Click("Buy"));
		Assert.Equal("crain", SceneManager.GetActiveScene().name);
		Assert.Equal(eGameState.GS_CrainGame, GameManager.Instance.gameState);
		Assert.Equal(eCrainTheme.Theme_Forest, DataManager.Instance.selected_theme_for_crain);
		Assert.False(Owned(eCharacterID.Char_YellowClam));
	}

	[Theory]
	[InlineData("SkyTab", 4, eCharacterID.Char_Frog, "PlayGame", 10)]
	[InlineData("SkyTab", 5, eCharacterID.Char_Fish, "ReachScore", 100)]
	[InlineData("SkyTab", 6, eCharacterID.Char_Monkey, "JumpPerfectly", 30)]
	[InlineData("SkyTab", 8, eCharacterID.Char_BlackPig, "ContinueGame", 3)]
	[InlineData("ForestTab", 4, eCharacterID.Char_SnowMonkey, "GoldenEagle", 1)]
	[InlineData("ForestTab", 5, eCharacterID.Char_BrownChicken, "ReachTotalScore", 300)]
	public void ConditionGrantsTheCharacterAtItsCountAndNotBelow(string tab, int index, eCharacterID id, string condition, int need)
	{
		BootWith(1);
		// Sets the counter behind the given condition; the ReachScore and ReachTotalScore rows
		// both reach MyHighScore through default.
		Action<int> count = n =>
		{
			switch (condition)
			{
				case "PlayGame": DataManager.Instance.ConditionGamePlayNum = n; break;
				case "JumpPerfectly": DataManager.Instance.ConditionJumpPerfectlyNum = n; break;
				case "ContinueGame": DataManager.Instance.ConditionContinueGameNum = n; break;
				case "GoldenEagle": DataManager.Instance.ConditionGoldenEagleNum = n; break;
				default: DataManager.Instance.MyHighScore = n; break;
			}
		};
		// One below the need, for example 9 of 10 games, the description ends (9/10) and the
		// character is neither selectable nor saved as owned.
		count(need - 1);
		Browse(tab, index);
		Assert.Equal(id, Screen.GetCurrentCharacter().ID);
		Assert.EndsWith("(" + (need - 1) + "/" + need + ")", Panel.descriptionText.text);
		Assert.False(Panel.buttonType.goSelect.activeSelf);
		Assert.False(Owned(id));

		count(need);
		// Prev then Next returns to the same character, which makes the screen check its condition
		// again; at the full count it is granted and saved.
		Assert.True(Engine.Click("Prev"));
		Assert.True(Engine.Click("Next"));
		Assert.True(Panel.buttonType.goSelect.activeSelf);
		Assert.True(Owned(id));
		NoErrors();
	}

	[Fact]
	public void TotalScoreConditionCountsTheBestOfEveryTheme()
	{
		// the best score is the forest's, while the sky is the theme played
		SavePlayed(d => { d._character_collection[0] = 1; d._high_score_forest = 300; });
		// ApplicationSetup runs the start-up path, which checks conditions at launch; the forest
		// best of 300 meets the brown chicken's total of 300, so the free coin scene opens with it
		// as the new character.
		new GameObject("ApplicationSetup").AddComponent<ApplicationSetup>();
		Engine.Run(1f);
		Assert.Equal("freecoin", SceneManager.GetActiveScene().name);
		Assert.Equal(eCharacterID.Char_BrownChicken, DataManager.Instance.id_new_character);
		NoErrors();
	}

	[Fact]
	public void IndexStaysWithinTheTab()
	{
		BootWith(1);
		// Prev at the first index stays at 0 instead of wrapping; twelve Next clicks in the sky
		// tab stop at index 9, the Snake.
		Assert.True(Engine.Click("Prev"));
		Assert.Equal(0, Screen.currCharIndex);
		Browse("SkyTab", 12);
		Assert.Equal(9, Screen.currCharIndex);
		Assert.Equal("Snake", Panel.characterNameText.text);
		NoErrors();
	}
}
