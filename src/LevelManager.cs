using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// One world: the theme and the prefab whose SteppingStoneManager lays its stones.
/// </summary>
[System.Serializable]
public class Theme
{
	public eTheme _theme;
	public SteppingStoneManager _SteppingStoneManager;
}

/// <summary>
/// One stage: its type, the seconds a timed stage gives (0 for the others) and the stone sets laid
/// in order, the last one ending on the goal stone.
/// </summary>
[System.Serializable]
public class StageLevel
{
	public StageType stage_type;
	public float stage_time;
	public GameObject[] Level;
}

[System.Serializable]
public class StageList
{
	public StageLevel[] StageLevels;
}

/// <summary>
/// Loads the scenes and builds the world: the theme's stones, its render settings and music, the
/// stage table, the falling heights and the key pieces each crane theme needs.
/// </summary>
public class LevelManager : Singleton_DontDestroy<LevelManager>
{
	public static LevelManager Instance
	{
		get { return InstanceBase; }
	}

	public Theme[] _Themes;
	public StageList _Stages;
	/// <summary>
	/// Course z at which each difficulty ends, easiest first.
	/// </summary>
	public float[] DifficultyRange;

	/// <summary>
	/// Key pieces of each crane theme in order Sky, Forest, Valley (14 in all).
	/// </summary>
	[SerializeField] int[] _key_piece_by_theme = { 1, 4, 9 };
	[SerializeField] float _height_continue = -3f;
	[SerializeField] float _height_death = -8f;
	[SerializeField] float _fade_out_time = 1.5f;
	[SerializeField] AudioClip _bgm;
	/// <summary>
	/// Fog colour of each crane theme's worlds.
	/// </summary>
	[SerializeField] Color[] _fog_colors = { Color.white, Color.gray, Color.yellow };

	eTheme _current_theme;
	SteppingStoneManager _world;
	bool _fade_in_ended = true;
	Coroutine _loading;

	public bool FadeInEnded
	{
		get { return _fade_in_ended; }
	}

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
		_fade_in_ended = true;
	}

	/// <summary>
	/// Loads the scene in place of the loaded ones. Unless asked to load at once, the screen stays
	/// as it is while it fades out, and the load follows. A newer load request replaces a pending one.
	/// </summary>
	public void LoadLevel(string scene, bool immediately = true)
	{
		StopLoading();
		_fade_in_ended = false;

		if (immediately)
		{
			SceneManager.LoadScene(scene);
		}
		else
		{
			_loading = StartCoroutine(co_LoadAfterFadeOut(scene));
		}
	}

	IEnumerator co_LoadAfterFadeOut(string scene)
	{
		yield return new WaitForSecondsRealtime(_fade_out_time);
		_loading = null;
		SceneManager.LoadScene(scene);
	}

	void StopLoading()
	{
		if (_loading != null)
		{
			StopCoroutine(_loading);
			_loading = null;
		}
	}

	public void LoadScene(string scene, LoadSceneMode mode)
	{
		StopLoading();
		SceneManager.LoadScene(scene, mode);
	}

	/// <summary>
	/// The crane game in place of the jump game.
	/// </summary>
	public void LoadCrainMode(string scene)
	{
		GameManager.Instance.gameState = eGameState.GS_CrainGame;
		LoadScene(scene, LoadSceneMode.Single);
	}

	/// <summary>
	/// Loads the scene on top of the jump game, which stays loaded underneath.
	/// </summary>
	public void LoadAddictiveScene(string scene, bool stop_bgm)
	{
		StopLoading();

		if (stop_bgm)
		{
			PlayBGM(false);
		}
		SceneManager.LoadScene(scene, LoadSceneMode.Additive);
	}

	public void UnLoadedAddiveScene(string scene)
	{
		SceneManager.UnloadSceneAsync(scene);
	}

	public void PlayBGM(bool play)
	{
		SoundManager.Instance.PlayBGM(play ? _bgm : null);
	}

	/// <summary>
	/// Builds the theme's world into the loaded scene.
	/// </summary>
	public void CreateWorld(eTheme theme)
	{
		_current_theme = theme;

		foreach (Theme t in _Themes)
		{
			if (t._theme == theme)
			{
				_world = Instantiate(t._SteppingStoneManager);
				break;
			}
		}

		SetWorldRenderByCurrentTheme();
		PlayBGM(true);
	}

	public eTheme GetCurrentThemeType()
	{
		return _current_theme;
	}

	public SteppingStoneManager GetSteppingStoneManager()
	{
		return _world;
	}

	public float GetHeight_Continue()
	{
		return _height_continue;
	}

	public float GetHeight_Death()
	{
		return _height_death;
	}

	/// <summary>
	/// Stages are numbered from 1; 0 means the current stage.
	/// </summary>
	public StageLevel GetStageInfo(int stage)
	{
		if (stage == 0)
		{
			stage = DataManager.Instance.GetStageLevel();
		}
		return _Stages.StageLevels[stage - 1];
	}

	public float GetStageLevelTime(int stage)
	{
		return GetStageInfo(stage).stage_time;
	}

	public int GetMaxStageNum()
	{
		return _Stages.StageLevels.Length;
	}

	public int GetKeyPieceByTheme(eCrainTheme theme)
	{
		return _key_piece_by_theme[(int)theme];
	}

	/// <summary>
	/// Night themes belong to their day theme's crane theme; other worlds count as Sky.
	/// </summary>
	public eCrainTheme GetCrainThemeByTheme(eTheme theme)
	{
		switch (theme)
		{
			case eTheme.Theme_Forest:
			case eTheme.Theme_ForestNight:
				return eCrainTheme.Theme_Forest;
			case eTheme.Theme_Valley:
				return eCrainTheme.Theme_Valley;
			default:
				return eCrainTheme.Theme_Sky;
		}
	}

	public void SetWorldRenderByCurrentTheme()
	{
		RenderSettings.fog = true;
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogColor = _fog_colors[(int)GetCrainThemeByTheme(_current_theme)];
	}

	/// <summary>
	/// The character showroom is lit plainly, without fog.
	/// </summary>
	public void SetWorlRenderSettingForCharacterSelect()
	{
		RenderSettings.fog = false;
		RenderSettings.ambientSkyColor = Color.white;
	}
}
