/*
 * Central game-flow singleton that tracks the game state, the eagle level, ad-granted plays and
 * three frame-driven timers. The timers gate the interstitial ad, the ride-eagle button and the
 * helper line. Update advances them with limits from GameDynamics, but only once DataManager
 * reports the first play; the start and reset methods restart each timer. UI actions go through
 * Comp_Game on the UI manager's game screen. Score, combo and distance are read from the
 * ControllerJumper in the scene, or 0 when there is none.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

#region DEFINITION

public enum eVideoForContinueGameState
{
    VFCGS_READY,
    VFCGS_STARTED,
    VFCGS_FINISHED, VFCGS_CANCELED, VFCGS_TIMEOVER,
}

public enum eVideoForContinueCrainGameState
{
	VFCGS_READY,
	VFCGS_STARTED,
	VFCGS_FINISHED, VFCGS_CANCELED, VFCGS_TIMEOVER,
}

public enum eVideoLevel
{
    VL_Completed,// 0
    VL_UnlockCharacter, // 1
    VL_BonusCoin,// 2
    VL_ShowBonusCoinForce, // 3
    VL_Count,
}


#endregion

public class GameManager : Singleton_DontDestroy<GameManager>
{
    public static GameManager Instance
    {
        get
        {
            return InstanceBase;
        }
    }

    public eGameState gameState;
    public eVideoForContinueGameState gameContinueState;
	public eVideoForContinueCrainGameState craingameContinueState;

    int current_eagle_level;
	public const int MAX_EAGLE_LEVEL = 5; 

	bool _b_interstitial_ready;
	float _interstitial_current_time;

	bool _b_ride_eagle_ready = false;
	float _ride_eagle_current_time;

	bool _b_helper_line_ready = false;
	bool _b_start_helper_line_timer = false;
	float _helper_line_current_time;

	bool _b_succeed_get_character_stage;

	bool _b_succeed_stage_timer_mode;

    int _play_count_for_interstitial;
	
	public int CurrentEagleLevel
	{
		get
		{
			return current_eagle_level;
		}
		// Also pushes the level to SummonManager and refreshes the eagle level text. The text
		// refresh is skipped when UI_Manager is absent.
		set
		{
			current_eagle_level = value;
			SummonManager.Instance.SetCurrentEagleLevel( current_eagle_level );
            UpdateEagleLevelText();
		}
    }

	public bool IsSucceedStageTimerMode { get { return _b_succeed_stage_timer_mode; } set { _b_succeed_stage_timer_mode = value; } }

	public bool IsSucceedGetCharacterStage()
	{
		return _b_succeed_get_character_stage;
	}

	public void SetSucceedGetCharacterStage( bool _succeed )
	{
		_b_succeed_get_character_stage = _succeed;
	}

	public bool IsRunningHelpLine()
	{
		return _b_start_helper_line_timer;
	}

	public bool IsreadyToRideEagle()
	{
		return _b_ride_eagle_ready;
	} 

	/// <summary>
	/// Truncates the remaining seconds, so 9.7 left shows as 9. After the timer finishes, it stays
	/// at 0.
	/// </summary>
	public int GetCurrentHelperLineCount()
	{
		return (int)_helper_line_current_time;
	} 

    public int GetPlayCountForInterstitial () { return _play_count_for_interstitial;  }

	/// <summary>
	/// Counts plays toward the interstitial requirement checked in Update. startInterstitialTimer
	/// sets it back to 0.
	/// </summary>
	public void PlusPlayCountForInterstitial () { _play_count_for_interstitial++; }


	int _play_count_by_video_ads;
	bool _b_play_by_video_ads;

    public int GetPlayCountByVideoAds()
	{
		return _play_count_by_video_ads;
	}

	/// <summary>
	/// Spends one ad-granted play. The count never drops below 0, and the flag clears once it
	/// reaches 0. For example, after IsPlayByVideoAds = true (count 1), one call leaves 0 and turns
	/// the flag off.
	/// </summary>
	public void CountPlayByVideoAds ()
	{
		if (_play_count_by_video_ads > 0)
			_play_count_by_video_ads--;

		if (_play_count_by_video_ads == 0)
			IsPlayByVideoAds = false;
	}

	public bool IsPlayByVideoAds
	{
		get
		{
			return _b_play_by_video_ads;
		}
		// Setting true grants exactly one play; setting false drops any play that remains.
		set
		{
			_b_play_by_video_ads = value;

			if (_b_play_by_video_ads)
				_play_count_by_video_ads = 1;
			else
				_play_count_by_video_ads = 0;
		}
	}

	/// <summary>
	/// Themes without a case return an empty string.
	/// </summary>
	public string GetMapNameByTheme( eTheme p_Theme )
	{
		string theme = string.Empty;

		switch(p_Theme)
		{
			case eTheme.Theme_Forest:
				theme = "FOREST";
				break;
			case eTheme.Theme_Sky:
				theme = "SKY";
				break;
			case eTheme.Theme_Valley:
				theme = "VALLEY";
				break;
			case eTheme.Theme_SkyNight:
				theme = "SkyNight";
				break;
			case eTheme.Theme_ForestNight:
				theme = "ForestNight";
				break;
		}

		return theme;
	}

    ControllerJumper _jumper;

	/// <summary>
	/// Looks the jumper up once and caches it. A destroyed jumper compares equal to null in Unity,
	/// so the next access searches the scene again; it returns null when none exists.
	/// </summary>
	public ControllerJumper Jumper
    {
        get
        {
            if (_jumper == null)
            {
                _jumper = FindObjectOfType<ControllerJumper>();
            }
            return _jumper;
        }
    }

    #region MONOBEHAVIOUR

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        SwitchCamera(scene.name);
    }

    /// <summary>
    /// Any scene other than "jump" turns off the object named Camera_Jump. GameObject.Find only
    /// sees active objects, so an already inactive camera is left as it is.
    /// </summary>
    void SwitchCamera (string name)
    {
        if(name != "jump")
        {
            GameObject cam = GameObject.Find("Camera_Jump");
            if(cam)
            {
                cam.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits frame by frame until ItemSpawnManager exists, then creates the start event if it is
    /// missing. OnClick_Button_Play invokes the event only when it is not null.
    /// </summary>
    IEnumerator ResetGameStartListener()
    {
		while ( ItemSpawnManager.Instance == null )
		{
			yield return null;
		}

		if (_event_GameStart == null)
		{
			_event_GameStart = new UnityEvent();
		}
    }

    void OnGUI()
    {
    }

    #endregion

    #region EVENT

    public void Event_PlayerDeath()
    {
    }

	public void OnClickedEagleButton ()
	{
		Debug.Log("OnClick_Eagle_button");
		InitEableButton();
		SummonManager.Instance.Summon(eSummoneeID.ST_Eagle);
	}

    public void InitEableButton ()
    {
        Comp_Game compGame = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
        compGame.progressBar.Init();
    }

    public void OnEndedEableMode ()
    {
        Comp_Game compGame = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
        compGame.OnEndedEableMode();
    }

	public void Jump_Begin()
	{
		Comp_Game compGame = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
		if (compGame != null)
		{
			compGame.JumpStart();
		}
	}

    /// <summary>
    /// Switches the UI to the game screen and the state to playing. It sends a level-start
    /// analytics event only in stage mode, then fires the start event.
    /// </summary>
    public void OnClick_Button_Play()
    {
        UI_Manager.Instance.Set_State(UI_State.Game);
        gameState = eGameState.GS_Play;
		if (DataManager.Instance.IsStageMode())
		{
			AnalyticsEvent.LevelStart( eAnalyticsType.F_LEVEL_START.ToString(), DataManager.Instance.GetStageLevel(), null );
		}

		if (_event_GameStart != null)
			_event_GameStart.Invoke();
    }

	public void UpdateEagleLevelText()
    {
        if (UI_Manager.Instance)
        {
            Comp_Game compGame = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
            compGame.UpdateEagleLevelText();
        }
    }

	public void UpdateCountForHelperLine()
	{
		if ( UI_Manager.Instance )
		{
			Comp_Game compGame = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
			compGame.UpdateCountForHelperLine();
		}
	}
    public void UpdateRideEagleButton()
    {
        if (UI_Manager.Instance)
        {
            Comp_Game compGame = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
            compGame.UpdateRideEagleButton();
        }
    }    

    public int MyCurrentCombo
    {
        get
        {
            if (Jumper == null)
            {
                return 0;
            }
			return Jumper.CurrentComboBonusUnit;
		}
    }

	public int MyPerfectComboCurrent
	{
		get
		{
			if ( Jumper == null )
			{
				return 0;
			}
			return Jumper.MyPerfectComboCurrent;
		}
	}
    public int MyScoreCurrent
    {
        get
        {
            if (Jumper == null)
            {
                return 0;
            }
			return Jumper.MyScoreCurrent;
		}
    }

    public int MyDistanceCurrent
    {
        get
        {
            if (Jumper == null)
            {
                return 0;
            }
            return Jumper.MyDistanceCurrent();
        }
    }

    float GetEagleProgress()
    {
        Comp_Game compGame = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
        return compGame.progressBar.Value;
    }

    /// <summary>
    /// True only when the "ContinueStageGame" ad placement is ready to show.
    /// </summary>
    public bool IsNeedToContinuePopup()
    {
        if (Advertisement.IsReady("ContinueStageGame"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public int MyScoreHigh
    {
        get
        {
            return DataManager.Instance.MyHighScore;
        }
    }

    #endregion

    public Character[] AllCharacters
    {
        get
        {
            return CharacterGenerator.Instance.AllCharacters;
        }
    }
    #region EVENT_LISTENER

	UnityEvent _event_GameStart;

    #endregion

	/// <summary>
	/// Restarts the interstitial wait by setting the time, the play count and the ready flag back
	/// to zero, so both conditions must be met again.
	/// </summary>
	public void startInterstitialTimer()
	{
		_interstitial_current_time = 0;
        _play_count_for_interstitial = 0;
		_b_interstitial_ready = false;
        Debug.Log("startIntersitialTimer");
	}

	public void resetRideEagleByAdsTimer()
	{
		_ride_eagle_current_time = 0f;
		_b_ride_eagle_ready = false;
	}

	/// <summary>
	/// Starts the helper line countdown from GameDynamics.HelperLineTimeSec.
	/// ResetHelperLineeByAdsTimer loads the same value but leaves the countdown stopped.
	/// </summary>
	public void startHelperLineeByAdsTimer()
	{
		_helper_line_current_time = GameDynamics.Instance.HelperLineTimeSec;
		_b_helper_line_ready = false;
		_b_start_helper_line_timer = true;
	}

	public void ResetHelperLineeByAdsTimer()
	{
		_helper_line_current_time = GameDynamics.Instance.HelperLineTimeSec;
        _b_helper_line_ready = false;
		_b_start_helper_line_timer = false;
	}

	void Update()
	{
        if (!DataManager.Instance.b_first_play_game)
            return;

		if ( !_b_interstitial_ready )
		{
			// Ready needs both more than InterstitialTimeSec seconds and enough counted plays;
			// time keeps growing while plays are short. For example, with a limit of 60 and 3
			// plays needed, it is not ready at 61 s with 2 plays, but is ready on the frame after
			// the third play. The flag then stays set until startInterstitialTimer.
			if (GameDynamics.Instance.InterstitialTimeSec < _interstitial_current_time
                && GameDynamics.Instance.NeedPlayCountForInterstitial <= _play_count_for_interstitial )
			{
				_b_interstitial_ready = true;
			}
			else
			{
				_interstitial_current_time += Time.deltaTime;
			}
		}

		if ( !_b_ride_eagle_ready )
		{
			// The comparison is strictly greater, so with a 30 s limit the flag turns on in the
			// first frame past 30. The button refresh happens once, at that change.
			if (GameDynamics.Instance.RideEagleTimeSec < _ride_eagle_current_time)
			{
				_b_ride_eagle_ready = true;
                UpdateRideEagleButton();
			}
			else
			{
				_ride_eagle_current_time += Time.deltaTime;
			}
		}

		if ( _b_start_helper_line_timer == true )
		{
			// Counts down and refreshes the counter text every frame while running. Once below
			// zero, it clamps to 0 and stops.
			if ( _helper_line_current_time < 0f )
			{
				_b_helper_line_ready = true;
				_b_start_helper_line_timer = false;
				_helper_line_current_time = 0f;
			}
			else
			{
				_helper_line_current_time -= Time.deltaTime;
			}
			UpdateCountForHelperLine();
		}
	}

	public bool NeedToShowInterstitial ()
	{
		return _b_interstitial_ready;
	}
}

/// <summary>
/// Serializable entry in a Group holding a stone prefab, its rarity and its type. InitLevelRarity
/// may overwrite the rarity, and the type's name forms the remote rarity key.
/// </summary>
[System.Serializable]
public class StoneSet
{
    public GameObject stone;
    public RARITY Rarity = RARITY.Never;
    public eStoneSetType stoneset_type = eStoneSetType.normalstone;
}
