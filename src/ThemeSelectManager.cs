/*
 * Runs the theme selection screen for the crane game. CheckThemes marks each theme locked or
 * unlocked by whether its key item has been acquired, and shows key-puzzle progress for locked
 * themes. SelectTheme then activates one theme's prefab and selection marker, applies its sky,
 * ambient and fog settings, refreshes the coin amount and fills the character image slots.
 * UnlockTheme spends coins to acquire a theme's key item and runs CheckThemes again.
 */
using UnityEngine;

public class ThemeSelectManager : Singleton_Destroy<ThemeSelectManager> {

	int _current_theme;
	[SerializeField] GameObject _go_start_button;
	[SerializeField] CrainTheme[] _themes;
	[SerializeField] GameObject _go_chacter_list;
	public CrainGame _obj_craingame;
	bool _b_all_locked = true;


	public static ThemeSelectManager Instance {
		get { return InstanceBase ; }
	}

	/// <summary>
	/// Every slot is cleared first so that slots from the previous theme do not stay visible.
	/// Characters that match are then placed in order; matches beyond the slot count are counted
	/// but not shown.
	/// </summary>
	private void SetCharacterImages(int theme_index) {
		
		int counter = 0;
		for (int i = 0; i < _go_chacter_list.transform.childCount; i++) {

			var image = _go_chacter_list.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>();
			image.sprite = null;
			image.transform.gameObject.SetActive(false);
		}

		// The loop starts at 1, so the first entry of AllCharacters is never shown. Only
		// characters that are not balloon-only and are acquired through the crane condition are
		// considered.
		for (int i = 1; i < CharacterGenerator.Instance.AllCharacters.Length; i++) {

			if (CharacterGenerator.Instance.AllCharacters [i].IsBalloonOnly || CharacterGenerator.Instance.AllCharacters [i].CharacterAcquireCondition != eCharacterAcquireCondition.Condition_Crain) {
				continue;
			}
			if (CharacterGenerator.Instance.AllCharacters [i].CrainTheme == _themes [theme_index]._type) {
				
				if (counter < _go_chacter_list.transform.childCount) {
					var image = _go_chacter_list.transform.GetChild(counter).GetComponent<UnityEngine.UI.Image>();

					bool acquired = DataManager.Instance.DoIHaveThisCharacter(CharacterGenerator.Instance.AllCharacters [i].ID);

					if (acquired) {
						image.sprite = CharacterGenerator.Instance.AllCharacters [i].CrainAcquiredImage;
					} else {
						image.sprite = CharacterGenerator.Instance.AllCharacters [i].CrainImage;
						
					}

					image.transform.gameObject.SetActive(true);					
				}
				counter++;
			}
		}
	}

	public void SelectTheme(int theme_index) {
  
		// Selecting a locked theme changes nothing.
		if (_themes [theme_index]._b_lock)
			return;
		
		// Every theme's prefab and marker are turned off before the chosen one is turned on, so
		// this call leaves only that theme shown.
		foreach (var theme in _themes) { 
			if(theme._Prefab)
				theme._Prefab.SetActive (false);
			if(theme._go_selected)
				theme._go_selected.SetActive (false);
		}

		if(_themes [theme_index]._Prefab)
			_themes [theme_index]._Prefab.SetActive (true);
		if(_themes [theme_index]._go_selected)
			_themes [theme_index]._go_selected.SetActive (true);
		
		WorldRenderSetting(theme_index);
		_current_theme = theme_index;
		_obj_craingame.SetCoinAmount ();
		SetCharacterImages (theme_index);
	}

    public eCrainTheme GetCurrentThemeType()
    {
        // Returns the type of the theme that was last selected successfully.
        return _themes[_current_theme]._type;
    }
    
	private void WorldRenderSetting(int theme_index) {

		RenderSettings.skybox = _themes [theme_index]._sky_box;

		RenderSettings.ambientSkyColor = _themes [theme_index]._sky_color;
		RenderSettings.ambientEquatorColor = _themes [theme_index]._equator_color;
		RenderSettings.ambientGroundColor = _themes [theme_index]._ground_color;

		RenderSettings.fog = _themes [theme_index]._fog;
		RenderSettings.fogColor = _themes [theme_index]._fog_color;
		// Fog is always set to linear so that the start and end distances of the theme take
		// effect.
		RenderSettings.fogMode = FogMode.Linear;
		RenderSettings.fogStartDistance = _themes [theme_index]._fog_distance_start;
		RenderSettings.fogEndDistance = _themes [theme_index]._fog_distance_end;
	}

	// Use this for initialization
	void Start () {

		// The saved theme enum is used directly as an array index, so the _themes order must match
		// the enum order. The locks are read from the save first, as SelectTheme refuses a locked theme.
		CheckThemes ();
		// This can replace the theme CheckThemes selected. If the saved theme is locked,
		// SelectTheme returns and CheckThemes' choice stays.
		SelectTheme ((int)DataManager.Instance.selected_theme_for_crain);
	}

	public bool IsAllLocked() {
		
		// Reflects the most recent CheckThemes run.
		return _b_all_locked;
	}

	public void UnlockTheme(int theme_index) {
		// theme_index is used to index _unlock_key_conditions and is also cast to
		// eConditionalItemType, so both must follow the same order as the themes. If there are too
		// few coins, nothing happens.
		int unlock_coin = GameDynamics.Instance._unlock_key_conditions [theme_index].need_number_of_total_coin;
		if (DataManager.Instance.Coin >= unlock_coin) {
			DataManager.Instance.UseCoinAndSave (unlock_coin);
			DataManager.Instance.SaveKeyItemAcquired ((eConditionalItemType)theme_index);
			// After the unlock, CheckThemes selects the first unlocked theme in array order, which
			// may not be the one just unlocked.
			CheckThemes ();

			
		} else {

		}

	}

	/// <summary>
	/// Compares the saved key-piece count for the theme with LevelManager's count. When the saved
	/// count is less than or equal to LevelManager's count, one puzzle child is hidden per saved
	/// piece. If the counts are equal, the coin unlock is shown with COMPLETED; if the saved count
	/// is lower, the keys still needed are shown. If the saved count is higher, nothing changes.
	/// </summary>
	private void SetPieceofKey(eCrainTheme theme_type) {

		int key_count = DataManager.Instance.GetCurrentKeyPieceCountByTheme (theme_type);
		int key_count_collected_today = LevelManager.Instance.GetKeyPieceByTheme (theme_type);

		if (key_count <= key_count_collected_today) {
			for (int i = 0; i < key_count; i++) {
				// The puzzle object needs at least key_count children.
				var part = _themes [(int)theme_type]._go_puzzle.transform.GetChild (i);
				part.gameObject.SetActive (false);
			}

			if (key_count == key_count_collected_today) {
				_themes [(int)theme_type]._go_coin_for_unlock.transform.gameObject.SetActive (true);
				_themes [(int)theme_type]._t_coin_amount_for_unlock.text = GameDynamics.Instance._unlock_key_conditions [(int)theme_type].need_number_of_total_coin.ToString ();
				_themes [(int)theme_type]._t_requirement.text = Lean.Localization.LeanLocalization.GetTranslationText ("COMPLETED");
				_themes [(int)theme_type]._go_puzzle_compleated.GetComponent<UnityEngine.UI.Button> ().interactable = false;
			} else {
				_themes [(int)theme_type]._t_coin_amount_for_unlock_disabled.text = GameDynamics.Instance._unlock_key_conditions [(int)theme_type].need_number_of_total_coin.ToString ();

				// Example: saved count 2 and LevelManager count 5 hide two pieces and show "3
				// KEYS"; a difference of 1 shows "1 KEY".
				if (key_count_collected_today - key_count > 1) {
					_themes [(int)theme_type]._t_requirement_amount_of_key.text = (key_count_collected_today - key_count).ToString () + " KEYS";
				} else {
					_themes [(int)theme_type]._t_requirement_amount_of_key.text = (key_count_collected_today - key_count).ToString () + " KEY";
				}
			}


			if (key_count > 0) {
				if (_themes [(int)theme_type]._go_lock) {
					// Only the Image is disabled; the lock object itself stays active.
					_themes [(int)theme_type]._go_lock.GetComponent<UnityEngine.UI.Image> ().enabled = false;
				}
                if(_themes[(int)theme_type]._go_puzzle_compleated)
				    _themes [(int)theme_type]._go_puzzle_compleated.SetActive (true);
                
			}

		} else {
		
		}
	}

	private void CheckThemes() {
		_b_all_locked = true;
		int counter = 0;
		foreach (var theme in _themes) {
			// A theme's type is cast straight to an item type, so the two enums must line up.
			eConditionalItemType item_type = ( eConditionalItemType)theme._type;
			if (DataManager.Instance.IsKeyItemAcquired (item_type)) {				
				if(theme._Prefab)
					theme._Prefab.SetActive (true);
				if(theme._go_lock)
					theme._go_lock.SetActive (false);
				if(theme._go_puzzle_compleated)
				{
					theme._go_puzzle_compleated.SetActive (true);
					theme._go_puzzle_compleated.GetComponent<UnityEngine.UI.Button> ().interactable = true;
				}

				_b_all_locked = false;
				theme._b_lock = false;
				theme._go_help.SetActive (false);
			} else {
				if(theme._Prefab)
					theme._Prefab.SetActive (false);
				if(theme._go_lock)
					theme._go_lock.SetActive (true);

				if(theme._go_puzzle_compleated)
					theme._go_puzzle_compleated.SetActive (false);
				theme._b_lock = true;
				SetPieceofKey (theme._type);
			}
			counter++;
		}

		// If every theme is locked, theme index 1 is shown as the backdrop and the start button is
		// hidden. Otherwise the first unlocked theme in array order is selected. Its type is used
		// as the index, so each theme's type value must equal its position in the array.
		if (_b_all_locked) {
			_themes [1]._Prefab.SetActive (true);
			WorldRenderSetting (1);
			_go_start_button.SetActive (false);
		} else {
			foreach (var theme in _themes) {
				if (!theme._b_lock) {
					SelectTheme ((int)theme._type);
					break;
				}
			}
			_go_start_button.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
