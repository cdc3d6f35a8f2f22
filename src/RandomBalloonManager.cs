using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a random balloon holds: how long each prize shows, how many hits pop it, the character a
/// stage gives, how many plays (red balloons) the prize waits for and how many coins it throws.
/// </summary>
[System.Serializable]
public class RandomItem
{
	public eRandomItemType _type;
	/// <summary>
	/// Stage number for the stage table; not used in the endless (Sky) table.
	/// </summary>
	public int _stage;
	public float ExposureTime = 1f;
	public eCharacterID Spawn_Character;
	public int TouchCountToPop = 3;
	public int _num_play_to_spawn;
	public int _spawn_count = 1;
}

/// <summary>
/// The "HIT ME" balloon released after a chain of combo balloons, and the rules for its prizes.
/// </summary>
public class RandomBalloonManager : Singleton_DontDestroy<RandomBalloonManager>
{
	public static RandomBalloonManager Instance
	{
		get { return InstanceBase; }
	}

	[SerializeField] GameObject _balloon_prefab;
	[SerializeField] Vector3 _spawn_offset = new Vector3(0f, 1.5f, 3f);
	[SerializeField] RandomItem[] _items_endless;
	[SerializeField] RandomItem[] _items_stage;

	Dictionary<eRandomItemType, RandomItem> _dic_endless = new Dictionary<eRandomItemType, RandomItem>();
	Dictionary<string, RandomItem> _dic_stage = new Dictionary<string, RandomItem>();
	GameObject _balloon;

	public Dictionary<eRandomItemType, RandomItem> DicRandomItemInfo_Sky
	{
		get { return _dic_endless; }
	}

	/// <summary>
	/// Keyed by the stage number as text.
	/// </summary>
	public Dictionary<string, RandomItem> DicRandomItemInfo_Stage
	{
		get { return _dic_stage; }
	}

	protected override void Awake()
	{
		base.Awake();

		for (int i = 0; i < _items_endless.Length; i++)
		{
			_dic_endless[_items_endless[i]._type] = _items_endless[i];
		}
		for (int i = 0; i < _items_stage.Length; i++)
		{
			_dic_stage[_items_stage[i]._stage.ToString()] = _items_stage[i];
		}
	}

	public int TotalKeyCount
	{
		get { return DataManager.Instance.TotalKeyCount; }
	}

	public int GetNumPlayToSpawnItem(eRandomItemType type)
	{
		return _dic_endless[type]._num_play_to_spawn;
	}

	public int ItemSpawnCount(eRandomItemType type)
	{
		return _dic_endless[type]._spawn_count;
	}

	/// <summary>
	/// A theme's characters come from balloons once its crane theme is unlocked (its key item owned).
	/// </summary>
	public bool IsThemeCharacterUnlocked(eTheme theme)
	{
		return DataManager.Instance.IsKeyItemAcquired((eConditionalItemType)LevelManager.Instance.GetCrainThemeByTheme(theme));
	}

	/// <summary>
	/// In stage mode the prize is the stage's own (a character or a key stage), so its balloon is
	/// never empty. In endless mode coins
	/// always; a key piece after enough plays while pieces are left; a balloon-only character after
	/// enough plays once the theme is unlocked and its crane characters are all owned.
	/// </summary>
	public bool IsItemReady(eRandomItemType type)
	{
		if (DataManager.Instance.IsStageMode())
		{
			StageType stage_type = LevelManager.Instance.GetStageInfo(0).stage_type;
			string stage = DataManager.Instance.GetStageLevel().ToString();

			if (type == eRandomItemType.RIT_Character)
			{
				return stage_type == StageType.ST_BALLOON_CHAR && _dic_stage.ContainsKey(stage);
			}
			if (type == eRandomItemType.RIT_KeyPiece)
			{
				return stage_type == StageType.ST_BALLOON_KEY;
			}
			return true;
		}

		eTheme theme = LevelManager.Instance.GetCurrentThemeType();
		switch (type)
		{
			case eRandomItemType.RIT_KeyPiece:
				return DataManager.Instance.PlayCountForRandomItemKeyPiece >= GetNumPlayToSpawnItem(type)
					&& DataManager.Instance.CollectedKeyPieceCount < TotalKeyCount;
			case eRandomItemType.RIT_Character:
				return DataManager.Instance.PlayCountForRandomItemCharacter >= GetNumPlayToSpawnItem(type)
					&& IsThemeCharacterUnlocked(theme)
					&& CharacterGenerator.Instance.DoIHaveAllUfoOnlyCharacter(theme)
					&& !CharacterGenerator.Instance.DoIHaveAllBalloonOnlyCharacter(theme);
		}
		return true;
	}

	public bool IsBalloonExist
	{
		get { return _balloon != null && _balloon.activeSelf; }
	}

	public void InstantiateBalloon(Vector3 pos, Quaternion rot)
	{
		_balloon = PoolMan.Instance.SpawnItem(_balloon_prefab, pos + _spawn_offset, rot);
	}

	public void PauseBalloonItem()
	{
		if (IsBalloonExist)
		{
			_balloon.GetComponent<BalloonMovement>().Stop();
		}
	}

	public void ResumeBalloonItem()
	{
		if (IsBalloonExist)
		{
			_balloon.GetComponent<BalloonMovement>().Resume();
		}
	}
}
