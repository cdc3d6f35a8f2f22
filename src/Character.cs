/*
 * Serializable inspector record for one playable character: its ID, name, theme and crain theme,
 * how it is acquired, and its prefabs and sprites. Read-only properties expose the fields, and
 * LocalizationName is the only member that computes a value.
 */
using System;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;

[Serializable]
public class Character 
{
	[SerializeField]
	private eCharacterID	_ID;
	[SerializeField]
	private string			_name;
	[SerializeField]
	private eTheme 			_theme;
	[SerializeField]
	private eCrainTheme 	_crain_theme;
	/// <summary>
	/// CharacterGenerator uses this flag to sort each character into either its balloon-only
	/// dictionary or its "ufo too" dictionary, never both.
	/// </summary>
	[SerializeField]
	private bool 			_is_balloon_only;
	[SerializeField]
	private eCharacterAcquireCondition	_acquire_condition;
	[SerializeField]
	private int				_need_count;

	[SerializeField]
	private GameObject		_meshPrefab;
	[SerializeField]
	private Sprite			_crain_image;
	[SerializeField]
	private Sprite			_crain_acquired_image;

	[SerializeField]
	private GameObject		_meshPrefabBalloon;

	[Tooltip("if true, character will face forward on 'ready' action.")]
	[SerializeField]
	private bool			_turn_for_ready = true;

	public eCharacterID ID{
		get{ return _ID; }
	}

	public eTheme Theme{
		get{ return _theme; }
	}
	public eCrainTheme CrainTheme{
		get{ return _crain_theme; }
	}

	public string Name{
		get{ return _name; }
	}

	public eCharacterAcquireCondition CharacterAcquireCondition{
		get{ return _acquire_condition; }
	}

	public int AcquireCount{
		get{ return _need_count; }
	}

	/// <summary>
	/// Uses the stored name as the lookup key in Lean Localization, and returns the raw name
	/// unchanged when the lookup gives null.
	/// </summary>
	public string LocalizationName()
	{
		string localized = Lean.Localization.LeanLocalization.GetTranslationText(_name);
		if( localized!=null ) return localized;

		return _name;
	}

	public bool IsBalloonOnly{
		get{ return _is_balloon_only; }
	}

	public GameObject MeshPrefab{
		get{ return _meshPrefab; }
	}
	public GameObject MeshPrefabBalloon{
		get{ return _meshPrefabBalloon; }
	}

	public Sprite CrainImage{
		get{ return _crain_image; }
	}

	public Sprite CrainAcquiredImage{
		get{ return _crain_acquired_image; }
	}

	public bool TurnForReady{
		get{ return _turn_for_ready; }
	}
}
