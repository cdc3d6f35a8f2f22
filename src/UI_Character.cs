/*
 * Runs the character-select screen: it spawns the models of one theme as a row under trParaent,
 * slides and scales them so the selected slot sits at x = 0, and turns a selection into a saved
 * choice and a load of the "jump" level. Setting currCharIndex drives re-layout and UI refresh,
 * but only while UI_Manager is in the Character state. OnEnable builds the row from the last
 * played character's theme; theme buttons rebuild it from slot 0. Rewarded-ad flags let a locked
 * character be played once both the closed and rewarded events are seen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_Character : MonoBehaviour {
	/// <summary>
	/// Keeps a spawned model together with the position and scale components added to it, so
	/// re-layout can retarget them without lookups.
	/// </summary>
	public class CharUIInfo {
		public GameObject 						go;
		public Comp_ChangePosition 				compPosition;
		public Comp_ChangeScale 				compScale;
	}

	private eCrainTheme						_current_tab_theme_type;
	public GameObject 						_go_theme_sky_active_img;
	public GameObject 						_go_theme_forest_active_img;
	public GameObject 						_go_theme_valley_active_img;

	private bool							_instantiateChar = false;

	/// <summary>
	/// The two lists run in parallel: entry i in each, and key i in charObj_Dic, belong to the same
	/// character of the current theme.
	/// </summary>
	private List<Character>					_current_character_list = new List<Character>();
	private List<GameObject>				_spawned_character_list = new List<GameObject>();

	public float 							cellSize = 0.35f;
	public float							_selected_character_scale = 1.0f;
	public float							_unselected_character_scale = 0.5f;

	public Transform 						trParaent;
	[HideInInspector]
	public Dictionary<int, CharUIInfo> 		charObj_Dic;


	private int _destCharIndex; 
	private int _currCharIndex;	
	public  int currCharIndex {
		get {return _currCharIndex;}
		// The value is stored on every call, but the row is re-laid out and the UI refreshed only
		// in the Character state and only when the index changes.
		set {
			int prev = _currCharIndex;	

			_currCharIndex = value;	

			if( UI_Manager.Instance.GetState() == UI_State.Character && prev != _currCharIndex ) {
				SetCharPositionAndScale();
				UI_Manager.Instance.UpdateUI();
			}
		}
	}

	//================ ADS
	private bool 							_b_watched_video_ads = false;
	private bool							_b_ads_closed_event		= false;
	private bool							_b_ads_rewarded_event	= false;
	private bool							_b_ads_reward_completed = false;
	private string							_str_reward_type		= string.Empty;

	private void InitAdsVariable() {
        _b_ads_closed_event = false;
        _b_ads_rewarded_event = false;
		_b_ads_reward_completed = false;
		_str_reward_type = string.Empty;
	}

	/// <summary>
	/// Grants the reward once both the closed and rewarded flags are set, then latches
	/// _b_ads_reward_completed so later calls return early until InitAdsVariable clears it on the
	/// next OnEnable.
	/// </summary>
	private void CheckRewardedAdsCompleted() {
		if( _b_ads_reward_completed ) {
			// already completed there is nothing to check.
			return;
		}

		if( _b_ads_closed_event && _b_ads_rewarded_event ) {
            _b_ads_rewarded_event = false;
            _b_ads_closed_event = false;
			_b_ads_reward_completed = true;

			// This reward type bypasses ownership: it marks the run as ad-funded and selects the
			// current character with bPlayByAds true.
			if( _str_reward_type == "PlayLockedCharacterByAds") {
				GameManager.Instance.IsPlayByVideoAds = true;
				onClick_SelectChar(true);	
			}
		
			Debug.Log("unity-script: I got RewardedVideoAdRewardedEvent reward name = " + _str_reward_type );
		}		
	}

	//================ ADS

	void OnEnable () {
		// Ad flags are reset before the early returns, so they clear even when the screen is
		// enabled outside the Character state.
		InitAdsVariable();

		if( UI_Manager.Instance == null ) { 
			return;
		}
		if( UI_Manager.Instance.GetState() != UI_State.Character ) {
			return;
		}

		LevelManager.Instance.SetWorlRenderSettingForCharacterSelect();
		// The tab must be built before the lookup below, because CharacterID2Index searches only
		// the current tab's list; using the last played character's theme keeps that character in
		// it.
		SetCurrentThemeTab(GetCurrentCurrentCharacterTheme());
		SetSelectedImageForTheme( (int)GetCurrentCurrentCharacterTheme() );

		currCharIndex = CharacterID2Index( DataManager.Instance.LoadLastPlayedCharacter() );

		_b_watched_video_ads = false;
	}

	void OnDisable () {}

	public void PlayByVideoAds() {}

	private eCrainTheme GetCurrentCurrentCharacterTheme() {
		// Looks the character up in CharacterGenerator's full list, not the tab's list, to learn
		// its theme.
		int index = CharacterGenerator.Instance.CharacterID2Index( DataManager.Instance.LoadLastPlayedCharacter() );
		return CharacterGenerator.Instance.AllCharacters[ index ].CrainTheme;
	}

	public Character GetCurrentCharacter() {
		// A null entry falls back to slot 0; an index outside the list, such as -1, makes the List
		// indexer throw.
		if( _current_character_list[currCharIndex] != null) {
			return _current_character_list[currCharIndex];
		}
		return _current_character_list[0];
	}

	private int CharacterID2Index( eCharacterID char_type ) {
		// Searches the current tab only; a character of another theme logs an error and yields -1.
		for( int i =0;i < _current_character_list.Count; i ++) {
			if( _current_character_list[i].ID == char_type ) {
				return i;
			}
		}

		Debug.LogError("Can not find characer : " + char_type );
		return -1;
	}
	private void SendAnalyticsEventForSelectedCharacter( eCharacterID charID ) {
		IDictionary<string, object> eventData;
		eventData = new Dictionary<string, object>()
		{
			{"CHARACTER_ID", charID.ToString()}
		};

		UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.R_SELECTED_CHARACTER.ToString(), eventData);
	}

	// 캐릭터 선택
	public void 	onClick_SelectChar( bool bPlayByAds = false ) {
		Character char_obj = _current_character_list[currCharIndex];
		bool has_char = DataManager.Instance.DoIHaveThisCharacter( char_obj.ID );
		// Ownership or an ad-funded play both start the game; otherwise only a warning is logged
		// and nothing changes.
		if( has_char || bPlayByAds ) {

			SendAnalyticsEventForSelectedCharacter( char_obj.ID );

			DataManager.Instance.SaveLastPlayedCharacter( char_obj.ID );	// 마지막 캐릭터는 저장한다.
			DataManager.Instance.SetRandomCharacterOn( false );
			UI_Manager.Instance.Set_State( UI_State.Play );
			LevelManager.Instance.LoadLevel("jump");
		} else {
			Debug.LogWarning("has not" );
		}
	}

	public void onClick_SelectRandomChar() {
		UnityAnalyticsManager.Instance.AddCustomEvent( eAnalyticsType.B_RANDOM.ToString() );
		// Random play stores a flag instead of a character and leaves the last played character
		// untouched.
		DataManager.Instance.SetRandomCharacterOn(true);
		UI_Manager.Instance.Set_State( UI_State.Play );
		LevelManager.Instance.LoadLevel("jump");
	}

	public void SetCurrentThemeTabByIndex( int theme_index ) {
		// Resetting to slot 0 first builds the new row with its first character selected; if the
		// index changed in the Character state, the old row is re-laid out once before being
		// destroyed.
		currCharIndex = 0;
		SetCurrentThemeTab( (eCrainTheme)theme_index );
		SetSelectedImageForTheme( theme_index );		// 버튼 이미지에 활성화 된 것을 보여준다.
		UI_Manager.Instance.UpdateUI();
	}

	private void SetSelectedImageForTheme( int theme_index ) {
		// Indices 0, 1 and 2 light the sky, forest and valley markers; any other value leaves all
		// three as they were.
		if( theme_index == 0 ) {
			_go_theme_sky_active_img.SetActive(true);
			_go_theme_forest_active_img.SetActive(false);
			_go_theme_valley_active_img.SetActive(false);
		} else if( theme_index == 1 ) {
			_go_theme_sky_active_img.SetActive(false);
            _go_theme_forest_active_img.SetActive(true);
            _go_theme_valley_active_img.SetActive(false);
		} else if( theme_index == 2 ) {
			_go_theme_sky_active_img.SetActive(false);
            _go_theme_forest_active_img.SetActive(false);
            _go_theme_valley_active_img.SetActive(true);
		} else {

		}
	}
	private void SetCurrentThemeTab( eCrainTheme theme_type ) {
		_current_tab_theme_type = theme_type;
		InstantiateChar();
	}

	public int GetCurrentThemeCharacterSize() {
		return _current_character_list.Count;
	}

	public bool IsAvailableCharacterForTheme( int char_index ) {
		// Negative indices return false, but an index at or past Count throws. Since the list
		// holds only the current theme, any in-range non-null entry passes.
		if( char_index < 0 ) { 
			return false;
		}
		if( _current_character_list[char_index] != null && _current_character_list[char_index].CrainTheme == _current_tab_theme_type ) {
			return true;
		}
		return false;
	}

	public void onClick_BuyChar() {
		Character char_obj = _current_character_list[currCharIndex];
		bool has_char = DataManager.Instance.DoIHaveThisCharacter( char_obj.ID );
		if( has_char ) {
			Debug.Log("already has char");
		} else {
			// An unowned character opens crain mode after its theme is stored in DataManager.
			DataManager.Instance.selected_theme_for_crain = char_obj.CrainTheme;
			LevelManager.Instance.LoadCrainMode("crain");
			UI_Manager.Instance.UpdateUI();
		}
	}
	public void onClick_Nomoney() {
		Debug.Log("You have not enough money");
	}

	private void InstantiateChar() 
	{
		_instantiateChar = true;

		charObj_Dic = new Dictionary<int, CharUIInfo> ();
		Character[] allChars = CharacterGenerator.Instance.AllCharacters;

		// Old models are destroyed with DestroyImmediate and both lists emptied, so a rebuild
		// leaves no model of another theme under trParaent.
		if( _current_character_list.Count > 0 ) {
			_current_character_list.Clear();
			foreach (GameObject item in _spawned_character_list) {
				DestroyImmediate(item);
			}
			_spawned_character_list.Clear();
		}

		for (int i = 0; i < allChars.Length; ++i) 
		{
			if( allChars[i].CrainTheme != _current_tab_theme_type ) {
				continue;
			}

			GameObject go_char = Instantiate(allChars[i].MeshPrefab);

			go_char.transform.SetParent (trParaent, false);

			// Each model starts at its own slot, Count × cellSize, and is then sent below to its
			// offset from the selected slot.
			go_char.transform.localPosition = new Vector3 (_current_character_list.Count * cellSize, 0, 0);

			TrailRenderer line = go_char.GetComponentInChildren<TrailRenderer>();
			if (line) {
				line.enabled = false;
			}

			Animator anim = go_char.GetComponentInChildren<Animator>();
			if (anim) {
				anim.PlayInFixedTime("Catched", 0, 0.0f);
			}

			CharUIInfo charUIInfo = new CharUIInfo ();
			charUIInfo.go = go_char;
			charUIInfo.compPosition = go_char.AddComponent<Comp_ChangePosition> ();
			charUIInfo.compScale = go_char.AddComponent<Comp_ChangeScale> ();

			// Requires an Animator under the prefab, since this result is used without a check.
			go_char.GetComponentInChildren<Animator> ().gameObject.AddComponent<AnimationEventHandler> ();

			// Example: cellSize 0.35 and selected index 2 send slot 0 to x = -0.7, slot 2 to 0 and
			// slot 3 to 0.35.
			charUIInfo.compPosition.Play (new Vector3 ((_current_character_list.Count - _currCharIndex) * cellSize, 0, 0), 0.06f);

			if (_current_character_list.Count == _currCharIndex) {
				charUIInfo.compScale.Play (new Vector3 (_selected_character_scale, _selected_character_scale, _selected_character_scale), 0.12f);
			} else {
				charUIInfo.compScale.Play (new Vector3 (_unselected_character_scale, _unselected_character_scale, _unselected_character_scale), 0.065f);
			}
		

			// Count before the Add below is this model's index, so it doubles as its charObj_Dic
			// key.
			charObj_Dic.Add (_current_character_list.Count, charUIInfo);

			_current_character_list.Add( allChars[i] );
			_spawned_character_list.Add( go_char );
		}
	}

	private void SetCharPositionAndScale() 
	{
		// Does nothing until InstantiateChar has built a row at least once.
		if (!_instantiateChar) { return; }

		foreach (var item in charObj_Dic) {
			int key = item.Key;
			CharUIInfo charUIInfo = charObj_Dic [key];

			// Restarts the Catched pose on every model, then retargets position and scale by the
			// same rule InstantiateChar uses, with the new _currCharIndex.
			Animator anim = charUIInfo.go.GetComponentInChildren<Animator>();
			if (anim) {
				anim.PlayInFixedTime("Catched", 0, 0.0f);
			}

			charUIInfo.compPosition.Play (new Vector3 ((key - _currCharIndex) * cellSize, 0, 0), 0.06f);

			if (key == _currCharIndex) {
				charUIInfo.compScale.Play (new Vector3 (_selected_character_scale, _selected_character_scale, _selected_character_scale), 0.12f);
			} else {
				charUIInfo.compScale.Play (new Vector3 (_unselected_character_scale, _unselected_character_scale, _unselected_character_scale), 0.065f);
			}
		}
	}

}
