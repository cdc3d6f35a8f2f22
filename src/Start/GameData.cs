/*
 * Creates the managers kept across scenes in a fixed order and fills each with the tables and
 * tuning values its scene would otherwise have held. CreateManagers hands each type to Manager<T>.
 * Manager<T> builds the manager on an inactive object, lets a filler such as Dynamics, Levels or
 * Balloons set public fields or named fields through SceneFile.Set, then activates it so its Awake
 * sees the data. Ch builds the character table row by row. ApplicationSetup calls this after
 * Prefabs.Build, and the fillers read Prefabs values.
 */
using UnityEngine;

/// <summary>
/// Part of the game's start: the managers kept across scenes, each made with the data its scene held
/// (characters, eagle, sounds, crane prices, conditions, worlds, stages, balloon prizes).
/// </summary>
public static class GameData
{
	/// <summary>
	/// Makes the component on a new object that stays off while its data is set, then wakes it.
	/// </summary>
	static T Manager<T>(System.Action<T> data = null) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		// Unity runs Awake for a component added to an inactive object only once the object is
		// activated, so RandomBalloonManager's Awake, for one, builds its dictionaries from arrays
		// that are already set.
		go.SetActive(false);
		T manager = go.AddComponent<T>();
		if (data != null)
		{
			data(manager);
		}
		// Activation runs Awake now, where the singleton base registers the instance and keeps the
		// object across loads.
		go.SetActive(true);
		return manager;
	}

	public static void CreateManagers()
	{
		// DataManager wakes first because SoundManager's Awake reads the saved sound setting
		// through DataManager.Instance.
		Manager<DataManager>();
		Manager<GameManager>();
		Manager<GameDynamics>(Dynamics);
		Manager<SoundManager>();
		Manager<CommonSoundManager>(Sounds);
		Manager<UnityAnalyticsManager>();
		Manager<FacebookManager>();
		Manager<LevelManager>(Levels);
		Manager<PoolMan>();
		Manager<CharacterGenerator>(g =>
		{
			g.transform.position = new Vector3(0f, 1f, 0f);
			SceneFile.Set(g, "_characters", CharacterTable());
		});
		// One eagle, at level 1; its mesh comes from Prefabs, so Prefabs.Build must have run.
		Manager<SummonManager>(s => SceneFile.Set(s, "_summonee_info", new[]
		{
			new SummoneeInfo { _ID = eSummoneeID.ST_Eagle, _level = 1, _max_height = 5f, _speed_up = 5f, _speed_up_touch = 4f,
				_speed_down = 2f, _speed_forward = 5f, _speed_forward_increase_factor = 1f, _duration_soaring = 0.6f,
				_duration_cooltime = 0.3f, _meshPrefab = Prefabs.Eagle },
		}));
		// RandomBalloonManager's Awake reads the Length of both item arrays, so Balloons must set
		// them before activation.
		Manager<RandomBalloonManager>(Balloons);
		Manager<CompetitorMarkerManager>(c => SceneFile.Set(c, "_marker", Prefabs.CompetitorMarker));
	}

	static void Dynamics(GameDynamics d)
	{
		// Each of the three tables below has three rows, matching theme_count.
		d.theme_count = 3;
		// Crane prices rise by 100 per row, and the other two values in each row are half the
		// crane price, for example 100 and 100 against 200.
		d._crain_goods = new[]
		{
			new CrainGoodsInfo { _coin_for_crain_game = 100, _value_of_coin_item = 50, _coin_for_continue_crain_game = 50 },
			new CrainGoodsInfo { _coin_for_crain_game = 200, _value_of_coin_item = 100, _coin_for_continue_crain_game = 100 },
			new CrainGoodsInfo { _coin_for_crain_game = 300, _value_of_coin_item = 150, _coin_for_continue_crain_game = 150 },
		};
		d._freecoin_conditions = new[]
		{
			new CoditionForGetCoin { need_number_of_play = 2, need_number_of_jump = 20 },
			new CoditionForGetCoin { need_number_of_play = 3, need_number_of_jump = 40 },
			new CoditionForGetCoin { need_number_of_play = 5, need_number_of_jump = 60 },
		};
		d._unlock_key_conditions = new[]
		{
			new CoditionForUnlockKeys { need_number_of_total_coin = 50 },
			new CoditionForUnlockKeys { need_number_of_total_coin = 200 },
			new CoditionForUnlockKeys { need_number_of_total_coin = 400 },
		};
		SceneFile.Set(d, "_jump_max", 0.65f);
		SceneFile.Set(d, "_jump_min", 0.25f);
		// A tap hops 1.5 units, so the tutorial demo's two taps reach its first and second stones.
		SceneFile.Set(d, "_min_jump_vel_horizontal_factor", 0.0667f);
		SceneFile.Set(d, "_vel_horizontal", 5.6f);
		SceneFile.Set(d, "_need_play_count_for_interstitial", 3);
		SceneFile.Set(d, "_minimum_score_to_count_play_number", 10);
	}

	static void Sounds(CommonSoundManager c)
	{
		c.gameObject.AddComponent<AudioSource>();
		// There is one slot per enum value from 0 through CS_Failed, so a value numbered above
		// CS_Failed gets no sound; each slot's _type is its index cast back, and that value's name
		// is what is passed for its clip.
		CommonSoundInfo[] sounds = new CommonSoundInfo[(int)eCommonSound.CS_Failed + 1];
		for (int i = 0; i < sounds.Length; i++)
		{
			sounds[i] = new CommonSoundInfo { _type = (eCommonSound)i, _clip = Ui.Sound(((eCommonSound)i).ToString()) };
		}
		SceneFile.Set(c, "_sound_info", sounds);
	}

	static void Levels(LevelManager l)
	{
		// Night and Normal themes reuse the day worlds; CreateWorld takes the first entry whose
		// theme matches, so ForestNight builds WorldForest.
		l._Themes = new[]
		{
			new Theme { _theme = eTheme.Theme_Sky, _SteppingStoneManager = Prefabs.WorldSky },
			new Theme { _theme = eTheme.Theme_Forest, _SteppingStoneManager = Prefabs.WorldForest },
			new Theme { _theme = eTheme.Theme_Valley, _SteppingStoneManager = Prefabs.WorldValley },
			new Theme { _theme = eTheme.Theme_SkyNight, _SteppingStoneManager = Prefabs.WorldSky },
			new Theme { _theme = eTheme.Theme_ForestNight, _SteppingStoneManager = Prefabs.WorldForest },
			new Theme { _theme = eTheme.Theme_Normal, _SteppingStoneManager = Prefabs.WorldSky },
		};
		// The same Prefabs.Stages array sizes the balloon stage table, so stage numbers 1 to N
		// line up in both.
		l._Stages = new StageList { StageLevels = Prefabs.Stages };
		// Difficulty ends at course z 64, then at 160; the last bound of 100000 leaves the hardest
		// difficulty for everything beyond 160.
		l.DifficultyRange = new[] { 64f, 160f, 100000f };
		SceneFile.Set(l, "_bgm", Ui.Sound("BGM_Jump"));
	}

	static void Balloons(RandomBalloonManager r)
	{
		SceneFile.Set(r, "_balloon_prefab", Prefabs.Balloon);
		// Coin balloons pop after 3 hits and throw 10 coins; key pieces wait for 3 plays and
		// characters for 5, which IsItemReady checks against the play counters.
		SceneFile.Set(r, "_items_endless", new[]
		{
			new RandomItem { _type = eRandomItemType.RIT_Coin, TouchCountToPop = 3, _spawn_count = 10 },
			new RandomItem { _type = eRandomItemType.RIT_KeyPiece, TouchCountToPop = 4, _num_play_to_spawn = 3 },
			new RandomItem { _type = eRandomItemType.RIT_Character, TouchCountToPop = 5, _num_play_to_spawn = 5 },
		});
		RandomItem[] stages = new RandomItem[Prefabs.Stages.Length];
		for (int i = 0; i < stages.Length; i++)
		{
			// Stage i+1 is stored under the text "1", "2" and so on; every stage offers Corgi, but
			// IsItemReady gives a character only on ST_BALLOON_CHAR stages.
			stages[i] = new RandomItem { _stage = i + 1, TouchCountToPop = 3, Spawn_Character = eCharacterID.Char_Corgi };
		}
		SceneFile.Set(r, "_items_stage", stages);
	}

	/// <summary>
	/// Every character: its world, crane theme and how it is won (bought with the crane, from a
	/// balloon, or by a count of plays, scores, continues, golden eagles or perfect jumps).
	/// </summary>
	public static Character[] CharacterTable()
	{
		const eCharacterAcquireCondition crane = eCharacterAcquireCondition.Condition_Crain;
		const eCharacterAcquireCondition balloon = eCharacterAcquireCondition.Condition_Balloon;
		return new[]
		{
			Ch(eCharacterID.Char_Chicken, eTheme.Theme_Sky, crane, 0),
			Ch(eCharacterID.Char_Shrimp, eTheme.Theme_Sky, crane, 0),
			Ch(eCharacterID.Char_Clam, eTheme.Theme_Sky, crane, 0),
			Ch(eCharacterID.Char_Duck, eTheme.Theme_Sky, crane, 0),
			Ch(eCharacterID.Char_Frog, eTheme.Theme_Sky, eCharacterAcquireCondition.Condition_PlayGame, 10),
			Ch(eCharacterID.Char_Fish, eTheme.Theme_Sky, eCharacterAcquireCondition.Condition_ReachScore, 100),
			Ch(eCharacterID.Char_Monkey, eTheme.Theme_SkyNight, eCharacterAcquireCondition.Condition_JumpPerfectly, 30),
			Ch(eCharacterID.Char_Corgi, eTheme.Theme_Sky, balloon, 0),
			Ch(eCharacterID.Char_BlackPig, eTheme.Theme_SkyNight, eCharacterAcquireCondition.Condition_ContinueGame, 3),
			Ch(eCharacterID.Char_Snake, eTheme.Theme_Sky, crane, 0),
			Ch(eCharacterID.Char_PinkFish, eTheme.Theme_Forest, crane, 0),
			Ch(eCharacterID.Char_YellowClam, eTheme.Theme_Forest, crane, 0),
			Ch(eCharacterID.Char_BoiledShrimp, eTheme.Theme_Forest, crane, 0),
			Ch(eCharacterID.Char_PinkBunny, eTheme.Theme_Forest, crane, 0),
			Ch(eCharacterID.Char_SnowMonkey, eTheme.Theme_ForestNight, eCharacterAcquireCondition.Condition_GoldenEagle, 1),
			Ch(eCharacterID.Char_BrownChicken, eTheme.Theme_Forest, eCharacterAcquireCondition.Condition_ReachTotalScore, 300),
			Ch(eCharacterID.Char_BeigeSheep, eTheme.Theme_Forest, balloon, 0),
			Ch(eCharacterID.Char_Bunny, eTheme.Theme_Forest, eCharacterAcquireCondition.Condition_PlayGame, 30),
			Ch(eCharacterID.Char_BlueFrog, eTheme.Theme_Forest, crane, 0),
			Ch(eCharacterID.Char_BlueSnake, eTheme.Theme_Forest, crane, 0),
			Ch(eCharacterID.Char_MallardDuck, eTheme.Theme_Valley, crane, 0),
			Ch(eCharacterID.Char_Sheep, eTheme.Theme_Valley, crane, 0),
			Ch(eCharacterID.Char_Pig, eTheme.Theme_Valley, crane, 0),
			Ch(eCharacterID.Char_Shark, eTheme.Theme_Valley, crane, 0),
			Ch(eCharacterID.Char_Shark_Baby, eTheme.Theme_Valley, balloon, 0),
			Ch(eCharacterID.Char_Gangsi, eTheme.Theme_Valley, eCharacterAcquireCondition.Condition_JumpPerfectly, 100),
			Ch(eCharacterID.Char_Grandma, eTheme.Theme_Valley, eCharacterAcquireCondition.Condition_ContinueGame, 10),
			Ch(eCharacterID.Char_Ballerina, eTheme.Theme_Valley, eCharacterAcquireCondition.Condition_ReachScore, 300),
			Ch(eCharacterID.Char_Dino, eTheme.Theme_Valley, balloon, 0),
			Ch(eCharacterID.Char_Box, eTheme.Theme_Valley, crane, 0),
		};
	}

	static Character Ch(eCharacterID id, eTheme theme, eCharacterAcquireCondition condition, int count)
	{
		Character ch = new Character();
		SceneFile.Set(ch, "_ID", id);
		// The name drops the "Char_" prefix, so Char_PinkBunny becomes "PinkBunny".
		SceneFile.Set(ch, "_name", id.ToString().Substring("Char_".Length));
		SceneFile.Set(ch, "_theme", theme);
		// This is the same mapping as LevelManager.GetCrainThemeByTheme: ForestNight goes to
		// Forest, and SkyNight, like any theme not named, goes to Sky.
		SceneFile.Set(ch, "_crain_theme", theme == eTheme.Theme_Forest || theme == eTheme.Theme_ForestNight ? eCrainTheme.Theme_Forest
			: theme == eTheme.Theme_Valley ? eCrainTheme.Theme_Valley : eCrainTheme.Theme_Sky);
		// Only the four balloon rows (Corgi, BeigeSheep, Shark_Baby, Dino) are marked
		// balloon-only.
		SceneFile.Set(ch, "_is_balloon_only", condition == eCharacterAcquireCondition.Condition_Balloon);
		SceneFile.Set(ch, "_acquire_condition", condition);
		SceneFile.Set(ch, "_need_count", count);
		// Every id in the table needs an entry in Prefabs.Characters.
		SceneFile.Set(ch, "_meshPrefab", Prefabs.Characters[id]);
		SceneFile.Set(ch, "_crain_image", Ui.BlankSprite());
		SceneFile.Set(ch, "_crain_acquired_image", Ui.BlankSprite());
		return ch;
	}
}
