/*
 * Holds the game's tuning values for jumping, stepping stones, the crain game, free coins, coin
 * and key unlock conditions, ad timers and stone rarity, and exposes them through read-only
 * properties and the singleton Instance. Inspector values act as defaults. When Unity Remote
 * Settings raises Updated and the remote switch is on, SetGameDynamicsValues overwrites them
 * section by section. It also pushes the vibration level into the jumper and rarity into the level
 * themes. IsGameDynamicsValuesReady becomes true at once when offline, after an update, or after a
 * three-second timeout, and is never set back to false. An update that arrives after the timeout
 * still overwrites the values.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;
using DG.Tweening;

public class GameDynamics : Singleton_DontDestroy<GameDynamics> {

    public static GameDynamics Instance
    {
        get
        {
            return InstanceBase;
        }
    }

	[SerializeField]	bool		_use_remote_setting_on_release;

    /// <summary>
    /// A remote "use_remote_setting_on_release" key, when present, wins over the inspector flag.
    /// Without that key, the serialized value decides whether remote values are applied at all.
    /// </summary>
    public bool UseRemoteSetting
	{
		get
		{
			if (RemoteSettings.HasKey( "use_remote_setting_on_release" ))
			{
				return RemoteSettings.GetBool( "use_remote_setting_on_release" );
			}
			return _use_remote_setting_on_release;
		}
	}

	[Header("CHARACTER")]
	[SerializeField]	float		_gravity = 30f;
	[SerializeField]	float		_jump_max = 0.6f;
	[SerializeField]	float		_jump_min = 0.3f;
	[SerializeField]	float		_jump_rate = 1f;

	[Header("---------------------------------")]
	[SerializeField]	float		_air_time_factor = 1.6f;
	[SerializeField]	float		_vel_horizontal = 4.8f;
	[Header("---------------------------------")]
	[SerializeField]	bool		_is_min_jump_active = true;
	[SerializeField]	float		_min_jump_air_time = 0.2f;
	[SerializeField]	float		_min_jump_vel_horizontal_factor = 0.1f;

    public float JumpAirTimeFactor {  get { return _air_time_factor; } }
    public float JumpHorizontalSpeed { get { return _vel_horizontal; } }
    public bool IsMinJumpActive { get { return _is_min_jump_active; } }
    public float MinJumpAirTime { get { return _min_jump_air_time; } }
    public float MinJumpHorizontalVelocityFactor { get { return _min_jump_vel_horizontal_factor; } }

	[SerializeField] float		_stone_center_zone_radius = (0.2f);
    public float StoneCenterZoneRadius { get { return _stone_center_zone_radius; } }

	[SerializeField]	int		_amount_for_helper_line = 5;
	public int AmountForHelperLine { get { return _amount_for_helper_line; } }

	[SerializeField]	int			_vibration_level;

	public int VibrationLevel { get { return _vibration_level; } }

    public float Gravity
	{
        get
		{
            return _gravity;
        }
    }

    public float JumpMax
	{
        get
		{
            return _jump_max;
        }
    }

    public float JumpMin
	{
        get
		{
            return _jump_min;
        }
    }

    public float JumpRate
  	{
        get
  		{
            return _jump_rate;
        }
    }

	[Space(10)]
	[Header("STEPPING STONE")]
	[SerializeField]	bool	_stone_center_snap = true;

	public bool SteppingStoneCenterSnap
	{
        get
		{
            return _stone_center_snap;
        }
    }

	[SerializeField]	bool	_stone_scale_effect;

	public bool StoneScaleEffect
	{
        get
		{
            return _stone_scale_effect;
        }
    }


	[SerializeField]	bool	_stone_charging_effect;

	public bool StoneChargingEffect
	{
        get
		{
            return _stone_charging_effect;
        }
    }

	[Space(10)]
	[Header("CRAIN GAME")]
	public int	theme_count;
	public CrainGoodsInfo[] _crain_goods;

	/// <summary>
	/// Indexes _crain_goods by the enum's integer value, so theme_type must be below the array
	/// length. InitCrainGameParam may resize the array to "crain_theme_count", and a larger index
	/// throws IndexOutOfRangeException.
	/// </summary>
	public int CoinForCrainGame(eCrainTheme theme_type = eCrainTheme.Theme_Sky)
	{
		return _crain_goods[(int)theme_type]._coin_for_crain_game;
	}

	public int CoinForContinueCrainGame(eCrainTheme theme_type = eCrainTheme.Theme_Sky)
	{
		return _crain_goods[(int)theme_type]._coin_for_continue_crain_game;
	}

	public int ValueOfCoinItem(eCrainTheme theme_type = eCrainTheme.Theme_Sky)
	{
		return _crain_goods[(int)theme_type]._value_of_coin_item;
	}

	[Space(10)]
	[Header("Condition For Get FreeCoin")]
	int			_condition_count;
	public CoditionForGetCoin[] _freecoin_conditions;

    [Space(10)]
    [Header("Condition For Get UnlockKeys")]
    int _condition_count_for_keys;
    public CoditionForUnlockKeys[] _unlock_key_conditions;

    [Space(10)]
	[Header("Free Coin")]
	[Tooltip("if unit=5, output is like :5, 10, 15...   if 10, output: 10, 20, 30,..")]
	[SerializeField]	int	_free_coin_unit = 10;
	[SerializeField]	int		_free_coin_min = 30;
	[SerializeField]	int		_free_coin_max = 60;

	
	public int FreeCoin_Unit {  get { return _free_coin_unit; } }
	public int FreeCoin_Min {  get { return _free_coin_min; } }
	public int FreeCoin_Max {  get { return _free_coin_max; } }

	[Space(10)]
	[Header("CoinReward For Watching Video")]
	[SerializeField]	int		_coin_reward_for_watching_video;
	[SerializeField]	int		_coin_bonus_value_for_video_reward;

	public int CoinRewardForWatchingVideo {  get { return _coin_reward_for_watching_video; } }
	public int CoinBonusValueForVideoReward {  get { return _coin_bonus_value_for_video_reward; } }

	[Space(10)]
	[Header("Interstitial Video")]
	[SerializeField]	int		_interstitial_timer_sec = 60;
	[SerializeField]	int		_need_play_count_for_interstitial;
	[SerializeField]	int		_minimum_score_to_count_play_number;

	public int		InterstitialTimeSec { get { return _interstitial_timer_sec; } }
	public int		NeedPlayCountForInterstitial {  get { return _need_play_count_for_interstitial; } }
	public int		MinimumScoreToCountPlayNumber { get { return _minimum_score_to_count_play_number; } }

	[Space(10)]
	[Header("RideEagle Video")]
	[SerializeField]	int		_ride_eagle_timer_sec = 30;

	public int		RideEagleTimeSec { get { return _ride_eagle_timer_sec; } }

	[Space(10)]
	[Header("HelperLine Video")]
	[SerializeField]	int		_helper_line_timer_sec = 10;
	[SerializeField]	int		_free_helper_line_top_score = 50;

	public int		HelperLineTimeSec { get { return _helper_line_timer_sec; } }
	public int		FreeHelperLineTopScore {  get { return _free_helper_line_top_score; } }

	int _theme_level_count;
	int _group_count;

	public GroupForLevel[] level_theme;

	/// <summary>
	/// Rarity lookup filled by InitLevelRarity and keyed
	/// "Level_&lt;theme&gt;_&lt;group&gt;_&lt;stone set type&gt;". It is rebuilt from scratch on
	/// each remote update.
	/// </summary>
	Dictionary<string, StoneSetInfo> theme_level;

    /// <summary>
    /// Subscribes before the online check, so an update is still handled after an offline start has
    /// already raised the ready flag. When online, the scheduled timeout raises the flag even if no
    /// update ever arrives.
    /// </summary>
    void Start()
    {
        RemoteSettings.Updated += new RemoteSettings.UpdatedEventHandler(SetGameDynamicsValues);
        if (!Util.IsInternetOnline)
        {
            _game_dynamics_ready = true;
            return;
        }
        // Invoke finds the method by its string name, so renaming RemoteSettingTimeOut would stop
        // the timeout from running.
        Invoke("RemoteSettingTimeOut", REMOTE_SETTING_TIME_OUT);
    }

    public bool IsGameDynamicsValuesReady
    {
        get
        {
            return _game_dynamics_ready;
        }
    }

    bool _game_dynamics_ready;


	/// <summary>
	/// Runs on each Remote Settings update. With the remote switch off, it only raises the ready
	/// flag and keeps the inspector values. Otherwise the Init steps run in order.
	/// InitCharacterParam needs GameManager's jumper for vibration, and InitLevelRarity needs
	/// LevelManager's themes to exist.
	/// </summary>
	void SetGameDynamicsValues()
    {
        if (!UseRemoteSetting)
		{
            _game_dynamics_ready = true;
            return;
        }

        InitCharacterParam();
        InitStoneParam();
        InitCrainGameParam();
        InitConditionForGettingCoin();
        InitConditionForGettingKey();
        InitCoinRewardForWatchingVideo();
		InitFreeCoinParam();
        InitInterstitialVideo();
        InitRideEagleVideo();
        InitHelperLine();
        InitLevelRarity();

        _game_dynamics_ready = true;
    }

    const float REMOTE_SETTING_TIME_OUT = 3f;

    void RemoteSettingTimeOut()
    {
		_game_dynamics_ready = true;    
    }

    void InitCrainGameParam()
    {
        // When "crain_theme_count" is zero or missing, the goods already set stay.
        int count = RemoteSettings.GetInt("crain_theme_count");
        if (count == 0)
        {
            return;
        }
        theme_count = count;
        // A fresh array replaces the inspector goods, so every theme's prices come from keys
        // suffixed with the index. For example, index 1 reads "coin_for_crain_game_1", and a
        // missing per-index key gives 0.
        _crain_goods = new CrainGoodsInfo[theme_count];

        for (int i = 0; i < theme_count; i++)
        {
            _crain_goods[i]._coin_for_crain_game = RemoteSettings.GetInt("coin_for_crain_game_" + i);
            _crain_goods[i]._value_of_coin_item = RemoteSettings.GetInt("value_of_coin_item_" + i);
            _crain_goods[i]._coin_for_continue_crain_game = RemoteSettings.GetInt("coin_for_continue_crain_game_" + i);
        }
    }

    /// <summary>
    /// Unlike the crain game settings, these reads have no presence check. With the remote switch
    /// on, a missing key sets the value to 0 instead of keeping the inspector default. The same
    /// holds for the video, interstitial, eagle and helper line reads below.
    /// </summary>
    void InitFreeCoinParam()
    {
        _free_coin_min = RemoteSettings.GetInt("free_coin_min");
        _free_coin_max = RemoteSettings.GetInt("free_coin_max");
        _free_coin_unit = RemoteSettings.GetInt("free_coin_unit");
    }

    void InitCoinRewardForWatchingVideo()
    {
        _coin_reward_for_watching_video = RemoteSettings.GetInt("coin_reward_for_watching_video");
		_coin_bonus_value_for_video_reward = RemoteSettings.GetInt("coin_bonus_value_for_video_reward");
    }

    void InitInterstitialVideo()
    {
        _interstitial_timer_sec = RemoteSettings.GetInt("interstitial_timer_sec");
        _need_play_count_for_interstitial = RemoteSettings.GetInt("need_play_count_for_interstitial");
        _minimum_score_to_count_play_number = RemoteSettings.GetInt("minimum_score_to_count_play_number");
    }

    void InitRideEagleVideo()
    {
        _ride_eagle_timer_sec = RemoteSettings.GetInt( "ride_eagle_timer_sec" );
    }

    void InitHelperLine()
    {
        _helper_line_timer_sec = RemoteSettings.GetInt( "helper_line_timer_sec" );
        _free_helper_line_top_score = RemoteSettings.GetInt( "free_helper_line_top_score" );
    }

    /// <summary>
    /// Works in two passes. First, for each theme index t and group g, it parses the JSON at
    /// "Level_&lt;theme&gt;_&lt;g&gt;" into StoneSetInfo entries and stores each under that key
    /// plus "_" and its type, keeping the first entry when a type repeats. Second, it walks
    /// LevelManager's themes and copies each matching entry's R into the stone set's Rarity; sets
    /// with no entry keep their current rarity.
    /// </summary>
    void InitLevelRarity()
    {
		theme_level = new Dictionary<string, StoneSetInfo>();

		_theme_level_count = RemoteSettings.GetInt("level_theme_type_count");
		_group_count = RemoteSettings.GetInt("level_group_count");

		for ( int t = 0; t < _theme_level_count; t++ )
		{
			for ( int g = 0; g < _group_count; g++ )
			{
				// The theme name comes from casting t to eTheme, so remote theme indices must line
				// up with the enum's integer values.
				string level_key = "Level_" + ((eTheme)t).ToString() + "_" + g.ToString();

				for ( int i = 0; i < 44; i++ )
				{
					if ( RemoteSettings.HasKey( level_key ) )
					{
						StoneSetForRemote remote_sets = JsonUtility.FromJson<StoneSetForRemote>( RemoteSettings.GetString( level_key ) );
						foreach ( StoneSetInfo ssinfo in remote_sets.StoneSets )
						{
							if ( !theme_level.ContainsKey(level_key + "_" + ssinfo.type.ToString() ))
								theme_level.Add( level_key + "_" + ssinfo.type.ToString(), ssinfo );
						}
					}
				}
			}
		}

		foreach (Theme theme in LevelManager.Instance._Themes)
		{
			// Stops at the first theme whose value is above Theme_Valley. Themes listed after it
			// in _Themes are not visited, even if their value is lower.
			if ((int)theme._theme > (int)eTheme.Theme_Valley) break;
			for ( int g = 0; g < theme._SteppingStoneManager._group_pools.Length; g++ )
			{
				for ( int i = 0; i < theme._SteppingStoneManager._group_pools[g].Groups.Length; i++ )
				{
					string random_key;

					// The key depends only on the theme and pool index, so every group in pool g
					// gets the same IsRandom value. Without the key, IsRandom is left unchanged.
					random_key = "Random_Level_" + theme._theme.ToString() + "_" + g.ToString();

					if ( RemoteSettings.HasKey( random_key ) )
						theme._SteppingStoneManager._group_pools[g].Groups[i].IsRandom = RemoteSettings.GetBool( random_key );

					if ( theme._SteppingStoneManager._group_pools[g].Groups[i].StoneSets.Length > 0 )
					{
						foreach ( StoneSet stoneset in theme._SteppingStoneManager._group_pools[g].Groups[i].StoneSets )
						{
							// Must equal a first-pass key: g must match the remote group number,
							// and stoneset_type's name must match StoneSetInfo.type's name. An
							// example is "Level_Theme_Forest_1_normalstone".
							string key = "Level_" + theme._theme.ToString() + "_" + g.ToString() + "_" + stoneset.stoneset_type;

							if ( theme_level.ContainsKey(key) )
							{
								stoneset.Rarity = theme_level[key].R;
							}
						}
					}
				}
			}
		}
    }

	/// <summary>
	/// Each flag changes only when its key exists, so a missing key keeps the inspector or previous
	/// value.
	/// </summary>
	void InitStoneParam()
	{
        if (RemoteSettings.HasKey("stone_center_snap"))
		{
			_stone_center_snap = RemoteSettings.GetBool("stone_center_snap");
		}

		if (RemoteSettings.HasKey("stone_scale_effect"))
		{
			_stone_scale_effect = RemoteSettings.GetBool("stone_scale_effect");
		}

		if (RemoteSettings.HasKey("stone_charging_effect"))
		{
			_stone_charging_effect = RemoteSettings.GetBool("stone_charging_effect");
		}
	}
	
	/// <summary>
	/// jump_rate is read first, falling back to its current value, and then scales the others: air
	/// time is multiplied by it and both jump heights are divided by it. For example, jump_rate 2
	/// with air_time_factor 1.6, jump_max 0.6 and jump_min 0.3 gives 3.2, 0.3 and 0.15. The other
	/// reads give 0 when their key is absent.
	/// </summary>
	void InitCharacterParam()
	{
		_gravity = RemoteSettings.GetFloat("gravity");
		_jump_rate = RemoteSettings.GetFloat("jump_rate", _jump_rate);
		_air_time_factor = RemoteSettings.GetFloat("air_time_factor") * _jump_rate;
		_vel_horizontal = RemoteSettings.GetFloat("vel_horizontal");
		_jump_max = RemoteSettings.GetFloat("jump_max") / _jump_rate;
		_jump_min = RemoteSettings.GetFloat("jump_min") / _jump_rate;
		_stone_center_zone_radius = RemoteSettings.GetFloat("stone_center_zone_radius");
		_amount_for_helper_line = RemoteSettings.GetInt("amount_for_helper_line");
		_vibration_level = RemoteSettings.GetInt("vibration_level");

		// Applied here so the jumper picks up the level that was just read.
		SetVibrationToJumper();
	}

	/// <summary>
	/// Skipped when no ControllerJumper exists in the scene. While ConditionGamePlayNum is 0, the
	/// remote level is also saved to DataManager; after that, the saved level wins over the remote
	/// one. Pattern slot 1 is level×10 and slot 2 is (6−level)×20, so level 2 gives 20 and 80, and
	/// level 6 gives 60 and 0. The pattern needs at least three entries.
	/// </summary>
	void SetVibrationToJumper()
	{
		if (GameManager.Instance.Jumper)
		{
			if (DataManager.Instance.ConditionGamePlayNum == 0)
			{
				DataManager.Instance.SetVibrationLevel(_vibration_level);
				GameManager.Instance.Jumper._vibration_pattern[1] = _vibration_level * 10;
				GameManager.Instance.Jumper._vibration_pattern[2] = (6 - _vibration_level) * 20;
			}
			else
			{
				GameManager.Instance.Jumper._vibration_pattern[1] = DataManager.Instance.GetVibrationLevel() * 10;
				GameManager.Instance.Jumper._vibration_pattern[2] = (6 - DataManager.Instance.GetVibrationLevel()) * 20;
			}
		}
	}

	/// <summary>
	/// Replaces the whole array, so a count of 0 or a missing "condition_count" leaves no
	/// conditions. Entry i reads the keys ending in _i.
	/// </summary>
	void InitConditionForGettingCoin()
	{
		_condition_count = RemoteSettings.GetInt("condition_count");

		_freecoin_conditions = new CoditionForGetCoin[_condition_count];

		for ( int i = 0; i < _condition_count; ++i )
		{
            _freecoin_conditions[i].need_number_of_play = RemoteSettings.GetInt("condition_need_number_of_play_" + i);
            _freecoin_conditions[i].need_number_of_jump = RemoteSettings.GetInt("condition_need_number_of_jump_" + i);
        }
	}

    /// <summary>
    /// Follows the same pattern as the coin conditions, with four requirements per entry read from
    /// keys carrying the "_for_key_" suffix.
    /// </summary>
    void InitConditionForGettingKey()
    {
        _condition_count_for_keys = RemoteSettings.GetInt("condition_count_for_keys");

        _unlock_key_conditions = new CoditionForUnlockKeys[_condition_count_for_keys];

        for (int i = 0; i < _condition_count_for_keys; ++i)
        {
            _unlock_key_conditions[i].need_number_of_play = RemoteSettings.GetInt("condition_need_number_of_play_for_key_" + i);
            _unlock_key_conditions[i].need_number_of_jump = RemoteSettings.GetInt("condition_need_number_of_jump_for_key_" + i);
            _unlock_key_conditions[i].need_number_of_total_coin = RemoteSettings.GetInt("condition_need_number_of_coin_for_key_" + i);
            _unlock_key_conditions[i].need_number_of_max_combo = RemoteSettings.GetInt("condition_need_number_of_maxcombo_for_key_" + i);
        }
    }



}
