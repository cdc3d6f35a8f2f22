/*
 * Holds the character roster, and on each scene load chooses which character to spawn and asks
 * LevelManager to build a matching world. Awake indexes the inspector array by ID into three
 * dictionaries: all characters, balloon-only ones, and the rest. OnSceneLoaded stays subscribed
 * while the object is enabled. It skips two game states, sends analytics in the UI state and
 * refreshes the UI. It then picks the cheat, tutorial or normal creation path, and each path ends
 * in CreateSelectedCharacter. The theme queries scan the array against DataManager's ownership
 * data to find which characters are still missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class CharacterGenerator : Singleton_DontDestroy<CharacterGenerator>
{
	[SerializeField]
	private bool	_cheat_random_character;
	[SerializeField]
	private eCharacterID _cheat_character = eCharacterID.Char_BlueFrog;

	[Header("---------------------------------\t")]
	[SerializeField]
	private Character[]			_characters;

	/// <summary>
	/// Filled once in Awake. Dictionary.Add throws on a repeated key, so each ID may appear only
	/// once in _characters.
	/// </summary>
	protected Dictionary<eCharacterID,Character>	_character_dictionary = new Dictionary<eCharacterID, Character>();
	protected Dictionary<eCharacterID,Character>	_character_dictionary_ufo_too = new Dictionary<eCharacterID, Character>();
	protected Dictionary<eCharacterID,Character>	_character_dictionary_balloon_only = new Dictionary<eCharacterID, Character>();

	private eCharacterID			_selected_character;
	private GameObject				_current_player;
	private bool					_b_tutorial_character;

	/// <summary>
	/// Set by the normal and cheat creation paths, so the cheat random pick can avoid choosing the
	/// same character twice in a row.
	/// </summary>
	private eCharacterID 			_selected_character_prev;

	public static CharacterGenerator Instance{
		get{ 
			return InstanceBase;
		}
	}

	public Dictionary<eCharacterID,Character>	DicCharacter{
		get{ return _character_dictionary; }
	}
	public Dictionary<eCharacterID,Character> DicCharacterUfoOnly{
		get{ return _character_dictionary_ufo_too; }
	}
	public Dictionary<eCharacterID,Character> DicCharacterBalloonOnly{
		get{ return _character_dictionary_balloon_only; }
	}

	public bool IsCheat{
		get{ return false; }
	}
	public bool IsTutorialCharacter{
		get{ return _b_tutorial_character; }
		set{ _b_tutorial_character = value; }
	}

	public Character[] AllCharacters{
		get{ return _characters; }
	}

	public eCharacterID SelectedCharacter{
		get{ return _selected_character; }
		set{ _selected_character = value; }
	}

	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException when SelectedCharacter is not a key.
	/// </summary>
	public Character GetCurrentCharacter{
		get{ return _character_dictionary[SelectedCharacter]; }
	}

	protected override void Awake ()
	{
		base.Awake();
		InitCharacterDictionary();
	}

	void InitCharacterDictionary()
	{
		for( int i=0; i<_characters.Length; i++ ){
			_character_dictionary.Add( _characters[i].ID, _characters[i] );
			if( _characters[i].IsBalloonOnly ){
				_character_dictionary_balloon_only.Add( _characters[i].ID, _characters[i] );
			}else{
				_character_dictionary_ufo_too.Add( _characters[i].ID, _characters[i] );
			}
		}
	}

	public GameObject InstantiateCharacter(eCharacterID selected, Vector3 pos, Quaternion rot)
	{
		return Instantiate( _character_dictionary[selected].MeshPrefab, pos, rot);
	}

	/// <summary>
	/// Spawns at this generator's own position. Tutorial mode adds ControllerJumper_Tutorial and
	/// normal mode adds ControllerJumper; both also add AutoInput and CharacterMovementDrawing.
	/// </summary>
	public void CreateSelectedCharacter(eCharacterID selected )
	{
		_current_player = InstantiateCharacter( selected, transform.position, Quaternion.identity );
		// The prefab needs an Animator somewhere in its children; if there is none,
		// GetComponentInChildren returns null and reading .gameObject throws.
		_current_player.GetComponentInChildren<Animator>().gameObject.AddComponent<AnimationEventHandler>();

		if( TutorialManager.Instance.IsTutorialOn ){
			_current_player.AddComponent<ControllerJumper_Tutorial>();
			_current_player.AddComponent<CharacterMovementDrawing>();
			_current_player.AddComponent<AutoInput>();
			IsTutorialCharacter = true;
		}
		else{
        	_current_player.AddComponent<ControllerJumper>();
			_current_player.AddComponent<AutoInput>();
			_current_player.AddComponent<CharacterMovementDrawing>();
			IsTutorialCharacter = false;
        }

		var collider = _current_player.AddComponent<SphereCollider>();
		collider.isTrigger = true;
        // The trigger sphere has radius 0.47 and sits 0.48 up, so it spans from about y 0.01 to
        // 0.95 above the character's origin.
        collider.radius = 0.47f;
        collider.center = new Vector3(0f, 0.48f, 0f);
	}

	public void CreatePlayer()
	{
		// Random mode picks from owned characters only. Otherwise the last played character is
		// used. It falls back to Char_Chicken only when that character is not owned, video-ad play
		// is off and the video-ad play count is zero; in any other case an unowned choice is kept.
		if( DataManager.Instance.IsRandomCharacterOn() ){
			SelectedCharacter = RandomCharacter();
		}else{
			SelectedCharacter = DataManager.Instance.LoadLastPlayedCharacter();

			if( !DataManager.Instance.DoIHaveThisCharacter( SelectedCharacter) ){
				if( !GameManager.Instance.IsPlayByVideoAds && GameManager.Instance.GetPlayCountByVideoAds()==0 ){
					SelectedCharacter = eCharacterID.Char_Chicken;
				}
			}
		}
		_selected_character_prev = SelectedCharacter;
		CreateSelectedCharacter(SelectedCharacter);

		if( DataManager.Instance!=null ){
			DataManager.Instance.SaveLastPlayedCharacter( SelectedCharacter );
		}
	}

	public void CHEAT_CreatePlayer()
	{
		if( _cheat_random_character ){
			SelectedCharacter = CHEAT_RandomCharacter();
		}else{
			SelectedCharacter = _cheat_character;
		}
		_selected_character_prev = SelectedCharacter;
		CreateSelectedCharacter(SelectedCharacter);
	}


	public void TUTORIAL_CreatePlayer()
	{
		SelectedCharacter = eCharacterID.Char_BlueFrog;
		CreateSelectedCharacter(SelectedCharacter);
	}

	/// <summary>
	/// Treats an array position as an ID value, so it needs ID numbers to match array order. It
	/// also needs at least one index other than the previous pick, or the loop never exits.
	/// </summary>
	eCharacterID CHEAT_RandomCharacter()
	{
		int index = 0;
		do{
			index = Random.Range(0, _characters.Length);
		}while( index==(int)_selected_character_prev );
		
		return (eCharacterID)index;
	}

	/// <summary>
	/// Uniform pick among owned characters; Random.Range with ints excludes the maximum. With no
	/// owned characters the count is 0, index 0 is used, and the list indexer throws.
	/// </summary>
	eCharacterID RandomCharacter()
	{
		List<eCharacterID> myCharacterList = MakeMyCollectionList();

		int index = Random.Range(0, myCharacterList.Count);

		return myCharacterList[index];
	}

	List<eCharacterID> MakeMyCollectionList()
	{
		List<eCharacterID> my_char_list = new List<eCharacterID>();
		for( int i=0; i<_characters.Length; i++ ){
			if( DataManager.Instance.DoIHaveThisCharacter(_characters[i].ID) ){
				my_char_list.Add( _characters[i].ID );
			}
		}

		return my_char_list;
	}

	/// <summary>
	/// Compares enum names as text: true when sub_theme's name contains theme's name. Theme_Sky
	/// against itself is true; Theme_Sky against Theme_Forest is false, since neither name contains
	/// the other.
	/// </summary>
	bool IsSubTheme( eTheme theme, eTheme sub_theme)
	{
		string theme_str = theme.ToString();
		string sub_theme_str = sub_theme.ToString();
		
		return sub_theme_str.Contains( theme_str );
	}

	/// <summary>
	/// Walks _characters in array order, keeps only IDs present in dic_char whose theme matches in
	/// either direction of IsSubTheme, and drops the ones the player already owns.
	/// </summary>
	List<eCharacterID> MakeCharacterListIDoNotHave( eTheme theme, Dictionary<eCharacterID,Character> dic_char )
	{
		List<eCharacterID> list = new List<eCharacterID>();
		for( int i=0; i<_characters.Length; i++ ){
			if( !dic_char.ContainsKey(_characters[i].ID) ){ continue; }
			
			if( dic_char[_characters[i].ID].Theme == theme || IsSubTheme(theme, dic_char[_characters[i].ID].Theme) || IsSubTheme(dic_char[_characters[i].ID].Theme, theme)){
				if( !DataManager.Instance.DoIHaveThisCharacter(_characters[i].ID) ){
					list.Add( _characters[i].ID );
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Returns Char_Chicken when every balloon-only character of the theme is owned.
	/// </summary>
	public eCharacterID RandomBalloonOnlyCharacterIDoNotHave(eTheme theme)
	{
		List<eCharacterID> list = MakeCharacterListIDoNotHave( theme, DicCharacterBalloonOnly );

		if( list.Count >0 ){
			int index = Random.Range(0, list.Count);
			
			return list[index];
		}
			
		return eCharacterID.Char_Chicken;
	}

	/// <summary>
	/// True when the player owns every non-balloon-only character of the theme. The sub-theme test
	/// here runs in one direction only, while MakeCharacterListIDoNotHave checks both.
	/// </summary>
	public bool IsreadyToSpawnBalloonOnlyCharacter(eTheme theme)
	{
		List<eCharacterID> list = new List<eCharacterID>();
		for( int i=0; i<_characters.Length; i++ ){
			if( !DicCharacter.ContainsKey(_characters[i].ID) ){ continue; }
			
			if( DicCharacter[_characters[i].ID].Theme == theme || IsSubTheme(theme, DicCharacter[_characters[i].ID].Theme)){
				if( !DataManager.Instance.DoIHaveThisCharacter(_characters[i].ID) && !_characters[i].IsBalloonOnly ){
					list.Add( _characters[i].ID );
				}
			}
		}
		
		return list.Count == 0;
	}


	/// <summary>
	/// This and the next two checks differ only in which dictionary limits the scan; each is true
	/// when nothing in that set is missing.
	/// </summary>
	public bool DoIHaveAllCharacter(eTheme theme)
	{
		List<eCharacterID> list = MakeCharacterListIDoNotHave( theme, DicCharacter );

		return list.Count == 0;
	}

	public bool DoIHaveAllUfoOnlyCharacter(eTheme theme)
	{
		List<eCharacterID> list = MakeCharacterListIDoNotHave( theme, DicCharacterUfoOnly );
		
		return list.Count == 0;
	}

	public bool DoIHaveAllBalloonOnlyCharacter(eTheme theme)
	{
		List<eCharacterID> list = MakeCharacterListIDoNotHave( theme, DicCharacterBalloonOnly );

		return list.Count == 0;
	}

	void OnEnable()
	{
        // Paired with the removal in OnDisable, so OnSceneLoaded only runs while this object is
        // enabled.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
	}
	
	void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
	{
		// The crain game and free coin states leave the scene without a spawned player or a built
		// world.
		if( GameManager.Instance.gameState == eGameState.GS_CrainGame ){
			return;
		}

		if( GameManager.Instance.gameState == eGameState.GS_FreeCoin ){
			return;
		}

		if( GameManager.Instance.gameState == eGameState.GS_UI ){
			if( DataManager.Instance.b_need_update_score ){
				SendAnalyticsEventForTopScore();
			}
			SendAnalyticsEventForCharacter();
		}

		if( UI_Manager.Instance ){
			UI_Manager.Instance.UpdateUI();
		}
		
		if( IsCheat ){
			CHEAT_CreatePlayer();
		}else if( TutorialManager.Instance.IsTutorialOn ){
			TUTORIAL_CreatePlayer();
		}else{
			CreatePlayer();
		}

		// A balloon-only character gets a random theme from enum values 0 to 5, and any other
		// character uses its own theme. Stage mode overrides this by level: up to 50 gives Sky, 51
		// to 100 gives Forest, and above 100 gives Valley. For example, level 75 gives Forest and
		// level 50 gives Sky.
		if( LevelManager.Instance ){
			Character selected_character = _character_dictionary[SelectedCharacter];
			eTheme theme;
			if( selected_character.IsBalloonOnly ){
				theme = (eTheme)Random.Range(0, 6 );
			}else{
				theme = selected_character.Theme;
			}
			if( DataManager.Instance.IsStageMode() ){
				int stage_level = DataManager.Instance.GetStageLevel();
				if( stage_level < 51 ){
					theme = eTheme.Theme_Sky;
				}else if( stage_level >50 && stage_level <101 ){
					theme = eTheme.Theme_Forest;
				}else if( stage_level >100 ){
					theme = eTheme.Theme_Valley;
				}
				LevelManager.Instance.CreateWorld(theme);
			}else{
				LevelManager.Instance.CreateWorld(theme);
			}
			
		}
	}

	void OnDisable()
	{
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	private void SendAnalyticsEventForTopScore()
	{
		eTheme current_theme = LevelManager.Instance.GetCurrentThemeType();
		
		// The top-score key carries the current theme's name, and both values are sent as strings.
		IDictionary<string, object> param = new Dictionary<string, object>{
			{"I_TOP_SCORE_"+current_theme.ToString(), DataManager.Instance.MyHighScore.ToString() },
			{"I_TOTAL_COINS", DataManager.Instance.Coin.ToString() },
		};
		UnityAnalyticsManager.Instance.AddCustomEvent( eAnalyticsType.E_MAIN_MENU.ToString(), param );
	}

	/// <summary>
	/// Adds one entry per owned character, keyed by its name with the value "1", plus a total
	/// count. Two characters with the same name would make Add throw.
	/// </summary>
	private void SendAnalyticsEventForCharacter()
	{
		IDictionary<string, object> param = new Dictionary<string, object>();
		int possess_count = 0;
		for( int i=0; i <_characters.Length; i++ ){
			if( DataManager.Instance.DoIHaveThisCharacter( AllCharacters[i].ID ) ){
				param.Add( _characters[i].Name, "1" );
				possess_count++;
			}
		}
		param.Add("Character_Count", possess_count.ToString() );
		UnityAnalyticsManager.Instance.AddCustomEvent( eAnalyticsType.I_CHARACTERS.ToString(), param );
	}

	/// <summary>
	/// Linear search that returns the array position, or logs an error and returns -1 when the ID
	/// is absent.
	/// </summary>
	public int CharacterID2Index(eCharacterID char_type)
	{
		for( int i=0; i<_characters.Length; i++ ){
			if( _characters[i].ID == char_type ){
				return i;
			}
		}

		Debug.LogError("Can not find characer : "+char_type );
		return -1;
	}
}
