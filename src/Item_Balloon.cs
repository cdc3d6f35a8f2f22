/*
 * A pooled reward balloon that settles on one of up to three random rewards (coins, a key piece or
 * a character) and then grants it. On reuse, Init records the ready reward types in a bitmask,
 * builds lookup tables from the inspector arrays and schedules a despawn after the lifetime;
 * returning to the pool clears the mask and hides the shown model. StartExposingItems cycles
 * through the available types, showing each model for its exposure time, until LockCurrentItem
 * freezes the current one and applies that type's movement values. Reward_Item then spawns coins
 * or runs a paused reward presentation, and the balloon despawns itself through KillMe.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Movement values for one reward type; UpdateMovementAttributes copies them into BalloonMovement
/// when the current type is locked.
/// </summary>
[System.Serializable]
public class BalloonMoveAttributes
{
	[SerializeField] private eRandomItemType _type;
	[SerializeField] private float _speed_vertical = 0.5f;
	[SerializeField] private float _speed_horizontal = 1f;
	[SerializeField] private float _amplitude_x = 0.5f;
	[SerializeField] private float _amplitude_y = 0.2f;

	public eRandomItemType ItemType { get { return _type; } }
	public float Speed_vertical { get { return _speed_vertical; } }
	public float Speed_horizontal { get { return _speed_horizontal; } }
	public float AmplitudeX { get { return _amplitude_x; } }
	public float AmplitudeY { get { return _amplitude_y; } }
}

/// <summary>
/// Pairs a reward type with the model shown inside the balloon and the item prefab spawned as the
/// reward. ModelPrefab has a setter because the character and key entries are repointed at runtime
/// to a per-character or per-theme mesh.
/// </summary>
[System.Serializable]
public class RandomItemModel
{
	[SerializeField] private eRandomItemType _type;
	[SerializeField] private GameObject _models;
	[SerializeField] private GameObject _item_prefab;

	public eRandomItemType ItemType { get { return _type; } }
    public GameObject ModelPrefab { get { return _models; } set { _models = value; } }
	public GameObject ItemPrefab { get { return _item_prefab; } }
}

/// <summary>
/// Mesh to show for one character ID when the character reward is exposed.
/// </summary>
[System.Serializable]
public class RandomItemModelsForCharacter
{
	[SerializeField] private eCharacterID _ID;
	[SerializeField] private GameObject _mesh_prefab;

	public eCharacterID ID { get { return _ID; } }
	public GameObject MeshPrefab { get { return _mesh_prefab; } }
}

/// <summary>
/// Mesh to show for one theme's key when the key-piece reward is exposed.
/// </summary>
[System.Serializable]
public class RandomItemModelsForKey
{
	[SerializeField] private eTheme _ID;
	[SerializeField] private GameObject _mesh_prefab;

	public eTheme ID { get { return _ID; } }
	public GameObject MeshPrefab { get { return _mesh_prefab; } }
}

public class Item_Balloon : Item
{
	/// <summary>
	/// Fetched from the UI manager's item UI object on first use and cached for later reward texts.
	/// </summary>
	public Comp_Item ItemUI
	{
		get
		{
			if (_item_ui == null)
			{
				_item_ui = UI_Manager.Instance.uiList.goItemUI.GetComponent<Comp_Item>();
			}

			return _item_ui;
		}
	}

	/// <summary>
	/// Set by LockCurrentItem; the exposure cycle checks it after each wait and stops once it is
	/// true.
	/// </summary>
	private bool _is_item_locked = false;
	/// <summary>
	/// Type last shown by the exposure cycle. It decides the reward, the pop count and which model
	/// gets hidden on return to the pool; Init resets it to coin.
	/// </summary>
	private eRandomItemType _current_item_type;

	// balloon's movement attributes
	[SerializeField] private BalloonMoveAttributes[] _balloon_move_attributes;

	// characters in the balloon
	[SerializeField] private RandomItemModel[] _item_models_in_balloon;

	// character meshes
	[SerializeField] private RandomItemModelsForCharacter[] _item_models_for_character;

	// key model
	[SerializeField] private RandomItemModelsForKey[] _item_models_for_key;

	// item UI
	private Comp_Item _item_ui;

	/// <summary>
	/// Holds one bit per reward type, set and read by passing the enum's integer value to the Util
	/// bit helpers. The serialized default is 1, but pool return sets it to 0, so a reused balloon
	/// holds only what UpdateAvailableItem adds.
	/// </summary>
	[SerializeField] private ulong _available_item_bitmask = 1;
	/// <summary>
	/// Filled from the serialized arrays in Init and never cleared, so entries persist across pool
	/// reuse.
	/// </summary>
	protected Dictionary<eRandomItemType, BalloonMoveAttributes> _dic_move_attributes = new Dictionary<eRandomItemType, BalloonMoveAttributes>();
	protected Dictionary<eRandomItemType, RandomItemModel> _dic_model = new Dictionary<eRandomItemType, RandomItemModel>();
	protected Dictionary<eCharacterID, RandomItemModelsForCharacter> _dic_model_for_character = new Dictionary<eCharacterID, RandomItemModelsForCharacter>();
	protected Dictionary<eTheme, RandomItemModelsForKey> _dic_model_for_key = new Dictionary<eTheme, RandomItemModelsForKey>();

	/// <summary>
	/// Seconds from Init until KillMe despawns the balloon; pool return stops this timer along with
	/// every other coroutine.
	/// </summary>
	[SerializeField] private float _life_time = 50f;

	private BalloonText _text;
	protected BalloonText MyText
	{
		get
		{
			if (_text == null)
			{
				_text = GetComponentInChildren<BalloonText>();
			}

			return _text;
		}
	}

	/// <summary>
	/// Count of set bits in the mask, recomputed in Init and exposed through
	/// NumberOfAvailableItems.
	/// </summary>
	private int _number_available_items;
	/// <summary>
	/// Character picked when the character model is shown outside stage mode; Reward_Character
	/// grants this one in that mode.
	/// </summary>
	private eCharacterID _selected_character;

	/// <summary>
	/// Added to the balloon position for the despawn effect in co_KillMe.
	/// </summary>
	[SerializeField] private Vector3 _effect_offset = new Vector3(0, 1, 0);

	/// <summary>
	/// Fixed world positions the balloon jumps to while the reward screen shows a character or key;
	/// only the character pose also applies the 45° yaw.
	/// </summary>
	private Vector3 _balloon_ui_position_character = new Vector3(0f, 4999.11f, 1f);
	private Vector3 _balloon_ui_position_key = new Vector3(0f, 4999f, 2f);
	private Vector3 _balloon_ui_rotation = new Vector3(0f, 45f, 0f);

	#region INITIALIZE
	/// <summary>
	/// Runs only when a pooled balloon is re-enabled, since the base OnEnable skips the first
	/// enable. Availability is computed first, and the lifetime timer starts last.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		UpdateAvailableItem();

		InitBalloonMoveAttributesDictionary();
		InitItemModelDictionary();
		InitCharacterItemModelDictionary();
		InitKeyItemModelDictionary();

		_is_item_locked = false;
		_current_item_type = eRandomItemType.RIT_Coin;

		KillMe(_life_time);
	}

	/// <summary>
	/// The ContainsKey check, repeated in the three builders below, keeps a reused balloon from
	/// throwing on keys added by an earlier Init; for duplicate types in an array the first entry
	/// wins.
	/// </summary>
	private void InitBalloonMoveAttributesDictionary()
	{
		for (int i = 0; i < _balloon_move_attributes.Length; i++)
		{
			if (!_dic_move_attributes.ContainsKey(_balloon_move_attributes[i].ItemType))
			{
				_dic_move_attributes.Add(_balloon_move_attributes[i].ItemType, _balloon_move_attributes[i]);
			}
		}
	}

	private void InitItemModelDictionary()
	{
		for (int i = 0; i < _item_models_in_balloon.Length; i++)
		{
			if (!_dic_model.ContainsKey(_item_models_in_balloon[i].ItemType))
			{
				_dic_model.Add(_item_models_in_balloon[i].ItemType, _item_models_in_balloon[i]);
			}
		}
	}

	private void InitCharacterItemModelDictionary()
	{
		for (int i = 0; i < _item_models_for_character.Length; i++)
		{
			if (!_dic_model_for_character.ContainsKey(_item_models_for_character[i].ID))
			{
				_dic_model_for_character.Add(_item_models_for_character[i].ID, _item_models_for_character[i]);
			}
		}
	}

	private void InitKeyItemModelDictionary()
	{
		for (int i = 0; i < _item_models_for_key.Length; i++)
		{
			if (!_dic_model_for_key.ContainsKey(_item_models_for_key[i].ID))
			{
				_dic_model_for_key.Add(_item_models_for_key[i].ID, _item_models_for_key[i]);
			}
		}
	}
	#endregion

	/// <summary>
	/// Base runs first and stops every coroutine, including a pending KillMe and the exposure
	/// cycle; then the current type's model is hidden and the availability mask is cleared.
	/// </summary>
	protected override void Reset_Back_To_Pool()
	{
		base.Reset_Back_To_Pool();

		GetComponent<BalloonLook>().ResetScale();

		DeactivateCurrentItemModel();
		ResetAvailableItemFlag();
	}

	#region MOVEMENT
	/// <summary>
	/// Left empty so none of the base magnet or stone-following movement applies; the balloon's
	/// motion values live in BalloonMovement, which this class sets and Reward_Item stops.
	/// </summary>
	protected override void UpdateMovement()
	{
	}
	#endregion MOVEMENT

	#region AVAILABLE ITEM
	private void UpdateAvailableItem()
	{
		int count = 0;

		// Outside stage mode the coin is always added; in both modes the key piece and the
		// character are added when the manager reports them ready. The mask is OR-ed, so bits left
		// from earlier setup stay on.
		if (!DataManager.Instance.IsStageMode())
		{
			AddAvailableItem(eRandomItemType.RIT_Coin);
			count++;
		}
		if (RandomBalloonManager.Instance.IsItemReady(eRandomItemType.RIT_KeyPiece))
		{
			AddAvailableItem(eRandomItemType.RIT_KeyPiece);
			count++;
		}
		// choose character items with some probability
		if (RandomBalloonManager.Instance.IsItemReady(eRandomItemType.RIT_Character))
		{
			AddAvailableItem(eRandomItemType.RIT_Character);
			count++;
		}

		// item count
		Init_NumberOfAvailableItems();
	}

	private void AddAvailableItem(eRandomItemType item_type)
	{
		Util.SetBitOn(ref _available_item_bitmask, (int)item_type);
	}

	private void RemoveAvailableItem(eRandomItemType item_type)
	{
		Util.SetBitOff(ref _available_item_bitmask, (int)item_type);
	}

	private void ResetAvailableItemFlag()
	{
		_available_item_bitmask = 0;
	}

	/// <summary>
	/// A zero mask returns false for every type, which is also what lets the exposure cycle stop.
	/// </summary>
	private bool IsItemAvailable(eRandomItemType item_type)
	{
		if (_available_item_bitmask == 0)
		{
			return false;
		}

		return Util.IsBitOn(_available_item_bitmask, (int)item_type);
	}

	private void Init_NumberOfAvailableItems()
	{
		_number_available_items = Util.CountSetBit(_available_item_bitmask);
	}
	#endregion AVAILABLE ITEM

	#region GETTER
	public int NumberOfAvailableItems
	{
		get 
		{
			return _number_available_items;
		}
	}

	/// <summary>
	/// In stage mode the type is ignored and the entry is looked up by the current stage level as a
	/// string, so every type shares one entry; otherwise the sky table is keyed by type. A missing
	/// key throws KeyNotFoundException.
	/// </summary>
	private RandomItem GetRandomItemInfo(eRandomItemType item_type)
	{
		if (DataManager.Instance.IsStageMode())
		{
			return RandomBalloonManager.Instance.DicRandomItemInfo_Stage[(DataManager.Instance.GetStageLevel().ToString())];
		}
		else
		{
			return RandomBalloonManager.Instance.DicRandomItemInfo_Sky[item_type];
		}
	}
	#endregion GETTER

	#region EFFECT · SOUND

	public override void PlayEffect_ItemCollection()
	{
		if(CommonEffectManager.Instance)
		{
			CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Coin_Collection, transform);
		}
	}

	public override void PlaySound_ItemCollection()
	{
		if(CommonSoundManager.Instance)
		{
			CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Coin);
		}
	}

	#endregion EFFECT · SOUND

	#region COLLISION
	/// <summary>
	/// Ignored while the jumper reports it cannot hit item balloons; otherwise the touch is handed
	/// to a BalloonTouch component if one is attached.
	/// </summary>
	public override void ProcessPlayerCollision()
	{
		if (!Jumper.CanHitItemBalloon)
			return;

		// switch to reward mode
		BalloonTouch touch = GetComponent<BalloonTouch>();
		if(touch)
		{
			touch.Touched();
		}
	}

	/// <summary>
	/// Always false, so the base three-second check never despawns a balloon left behind; it leaves
	/// through co_KillMe instead.
	/// </summary>
	protected override bool CheckPositionToRemoveBehind
	{
		get
		{
			return false;
		}
	}
	#endregion COLLISION

	#region SOUND
	public void PlaySound_Reward()
	{
		if(CommonSoundManager.Instance)
		{
			CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Collect_Key);
		}
	}
	#endregion SOUND

	#region GENERAL
	public void KillMe()
	{
		KillMe(0f);
	}
	/// <summary>
	/// Starts a separate coroutine on each call: Init starts one with the lifetime, and rewards
	/// start another with zero delay.
	/// </summary>
	public void KillMe(float seconds)
	{
		StartCoroutine(co_KillMe(seconds));
	}

	/// <summary>
	/// After the delay, plays the summon effect above the balloon, tells the spawn manager to show
	/// combo items and despawns this object. A zero delay still suspends once, so code after a
	/// KillMe() call runs before the despawn.
	/// </summary>
	IEnumerator co_KillMe(float seconds)
	{
		yield return new WaitForSeconds(seconds);

		// effect
		if (CommonEffectManager.Instance)
		{
			CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Summon_Eagle, transform.position + _effect_offset);
		}
		
		ItemSpawnManager.Instance.InvokeShowComboItems(true);

		PoolMan.Instance.DespawnItem(gameObject);
	}
	#endregion GENERAL

	#region EXPOSE ITEM IN THE BALLOON
	/// <summary>
	/// Begins the cycle at RIT_MAX and walks down through the lower type values from there.
	/// </summary>
	public void StartExposingItems()
	{
		StartCoroutine(co_Expose_Item(eRandomItemType.RIT_MAX));
	}

	/// <summary>
	/// Shows the model and waits its exposure time only when the type is available. Unavailable
	/// types are skipped with no wait, so the next step starts in the same frame. Each step starts
	/// a new coroutine rather than looping, and StopAllCoroutines on pool return ends the chain.
	/// </summary>
	IEnumerator co_Expose_Item(eRandomItemType item_type)
	{
		if (IsItemAvailable(item_type))
		{
			RandomItem item_info = GetRandomItemInfo(item_type);

			if (DataManager.Instance.IsStageMode())
			{
				ShowItemModelStage(item_type, item_info.Spawn_Character);
			}
			else
			{
				ShowItemModel(item_type);
			}

			// Recorded only for shown types, so a lock during the wait applies to the type on
			// screen.
			_current_item_type = item_type;

			yield return new WaitForSeconds(item_info.ExposureTime);
		}

		// stop cycle when the type is locked by touch, or when no type is available to show
		if (_is_item_locked || _available_item_bitmask == 0)
			yield break;

		// Walks types downward, and below 0 wraps to 3. Example: 1 leads to 0, then 0 wraps to 3.
		int next_item_type = ((int)(item_type) - 1);

		if (next_item_type < 0)
		{
			// because we used bit manipulation when we assign available items
			// we cannot use RIT_MAX - 1
			next_item_type = 3;
		}
		
		StartCoroutine(co_Expose_Item((eRandomItemType)next_item_type));
	}

	/// <summary>
	/// Stage-mode display: the character mesh comes from the stage's configured character rather
	/// than a random pick, and GameManager's success flag is cleared. Unlike ShowItemModel, it
	/// turns no other model off.
	/// </summary>
	private void ShowItemModelStage(eRandomItemType item_type, eCharacterID char_id)
	{
		if (item_type == eRandomItemType.RIT_Character)
		{
			_dic_model[item_type].ModelPrefab = _dic_model_for_character[char_id].MeshPrefab;
			GameManager.Instance.SetSucceedGetCharacterStage(false);
		}

		if (item_type == eRandomItemType.RIT_KeyPiece)
		{
			eTheme theme_type = GetKeyType();
			_dic_model[item_type].ModelPrefab = _dic_model_for_key[theme_type].MeshPrefab;
		}

		if (_dic_model.ContainsKey(item_type))
		{
			_dic_model[item_type].ModelPrefab.SetActive(true);
		}
	}

	// occurs when balloon is touched
	public void LockCurrentItem()
	{
		// The flag stops the cycle only after the current exposure wait ends, while the current
		// type's movement values are applied at once.
		_is_item_locked = true;
		UpdateMovementAttributes(_current_item_type);
	}
	/// <summary>
	/// Turns on the model for the given type and turns off every other configured model.
	/// </summary>
	private void ShowItemModel(eRandomItemType item_type)
	{
		for (int i = 0; i < _item_models_in_balloon.Length; i++)
		{
			if (_item_models_in_balloon[i].ItemType == item_type)
			{
				ActivateItemModel(_item_models_in_balloon[i].ItemType, true);
			}
			else
			{
				ActivateItemModel(_item_models_in_balloon[i].ItemType, false);
			}
		}
	}

	/// <summary>
	/// Picks the first theme whose key-piece threshold the collected count has not reached.
	/// Example: with thresholds of 3 for sky and 6 for forest, a count of 4 fails the sky test and
	/// passes the forest test, giving Forest; a count of 6 or more gives Valley.
	/// </summary>
	eTheme GetKeyType()
	{
		if (DataManager.Instance.CollectedKeyPieceCount < LevelManager.Instance.GetKeyPieceByTheme(eCrainTheme.Theme_Sky))
		{
			return eTheme.Theme_Sky;
		}
		else if (DataManager.Instance.CollectedKeyPieceCount < LevelManager.Instance.GetKeyPieceByTheme(eCrainTheme.Theme_Forest))
		{
			return eTheme.Theme_Forest;
		}
		else
		{
			return eTheme.Theme_Valley;
		}
	}

	// update prefab reference for character and key
	private void ActivateItemModel(eRandomItemType item_type, bool val)
	{
		// Only when showing: the character entry is repointed to the mesh of a random character
		// the player lacks for the current theme, and that choice is kept for the reward.
		if (val && item_type == eRandomItemType.RIT_Character)
		{
			eTheme theme_type = LevelManager.Instance.GetCurrentThemeType();
			_selected_character = CharacterGenerator.Instance.RandomBalloonOnlyCharacterIDoNotHave(theme_type);
			_dic_model[item_type].ModelPrefab = _dic_model_for_character[_selected_character].MeshPrefab;
			GameManager.Instance.SetSucceedGetCharacterStage(false);
		}

		// The key mesh follows GetKeyType at the moment of display.
		if (val && item_type == eRandomItemType.RIT_KeyPiece)
		{
			eTheme theme_type = GetKeyType();
			_dic_model[item_type].ModelPrefab = _dic_model_for_key[theme_type].MeshPrefab;
		}

		// Hiding uses whatever mesh the entry currently points at, so the mesh repointed when
		// showing is the one turned off.
		if (_dic_model.ContainsKey(item_type))
		{
			_dic_model[item_type].ModelPrefab.SetActive(val);
		}
	}

	/// <summary>
	/// Returns the item prefab from the type's dictionary entry, which is the first array entry for
	/// it, or null when the array has none.
	/// </summary>
	private GameObject FindItemPrefab(eRandomItemType item_type)
	{
		for (int i = 0; i < _item_models_in_balloon.Length; i++)
		{
			if (_item_models_in_balloon[i].ItemType == item_type)
			{
				return _dic_model[_item_models_in_balloon[i].ItemType].ItemPrefab;
			}
		}

		return null;
	}

	/// <summary>
	/// Called on pool return; if no type was shown since Init, this hides the coin model, the
	/// initial current type.
	/// </summary>
	private void DeactivateCurrentItemModel()
	{
		ActivateItemModel(_current_item_type, false);
	}
	#endregion EXPOSE ITEM IN THE BALLOON

	#region REWARD
	/// <summary>
	/// Reads the same info as GetRandomItemInfo, so in stage mode every type yields the stage's
	/// count. Only zero is replaced by 1.
	/// </summary>
	public int PopCountForLockedItem
	{
		get
		{
			// prevent the cycle from not being processed
			if(GetRandomItemInfo(_current_item_type).TouchCountToPop == 0)
			{
				return 1;
			}

			return GetRandomItemInfo(_current_item_type).TouchCountToPop;
		}
	}

	public void Reward_Item()
	{
		// Stops the balloon and hides its text before granting. Coins despawn at once; key and
		// character rewards leave the despawn to co_FinishRewardStaging.
		GetComponent<BalloonMovement>().Stop();
		GetComponent<BalloonLook>().ResetScale();
		GetComponent<BalloonText>().SetActiveBalloonText(false);

		if (_current_item_type == eRandomItemType.RIT_Coin)
		{
			Reward_Coins();
			KillMe();
		}
		else if (_current_item_type == eRandomItemType.RIT_KeyPiece)
		{
			Reward_KeyPiece();
			PlaySound_Reward();
		}
		else if (_current_item_type == eRandomItemType.RIT_Character)
		{
			Reward_Character();
			PlaySound_Reward();
		}
	}

	private void Reward_Coins()
	{
		// Each coin spawns one unit above the balloon with a random pitch in -45..44 and yaw in
		// 0..364 degrees, because the integer Random.Range excludes its maximum, and an initial
		// speed of 5 to 9.
		int item_count = RandomBalloonManager.Instance.ItemSpawnCount(eRandomItemType.RIT_Coin);

		GameObject coin = FindItemPrefab(eRandomItemType.RIT_Coin);

		for (int i = 0; i < item_count; i++)
		{
			Vector3 item_point = transform.position;
			item_point.y += 1f;
			GameObject spawn = PoolMan.Instance.SpawnItem(coin, item_point, Quaternion.identity);
			Item_Coin item = spawn.GetComponent<Item_Coin>();

			// The base Item's delayed init reads this flag only after waiting a frame, so setting
			// it right after the spawn still takes effect there. Pool return clears it, so each
			// spawn sets it again.
			item.SetMagnetRandomItemMode(true);

			spawn.transform.Rotate(UnityEngine.Random.Range(-45, 45), UnityEngine.Random.Range(0, 365), 0);
			item.SetInitialSpeedForRandomItem(UnityEngine.Random.Range(5, 10), 0.0f);
			item.ShowTrail(true);
		}
	}

	/// <summary>
	/// Each name ends with a space so the caller can append "Key"; GetKeyType may be called twice,
	/// both times against the same count.
	/// </summary>
	private string GetKeyName()
	{
		if (GetKeyType() == eTheme.Theme_Sky)
		{
			return "Sky ";
		}
		else if (GetKeyType() == eTheme.Theme_Forest)
		{
			return "Forest ";
		}
		else
		{
			return "Valley ";
		}
	}

	/// <summary>
	/// The key name is built before IncrementKeyPieceCount because GetKeyType depends on the
	/// collected count; after the increment, crossing a threshold would name the next theme.
	/// </summary>
	private void Reward_KeyPiece()
	{
		UI_Manager.Instance.Set_State(UI_State.Item);

		// obtaining the key
		ItemUI.SetGotItemName(GetKeyName() + "Key");

		if(DataManager.Instance.IsStageMode())
		{
			DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_Completed_Key);
		}

		ShowCurrentKeyPieceInUI();
		DataManager.Instance.PlayCountForRandomItemKeyPiece = 0;
		DataManager.Instance.IncrementKeyPieceCount();

		StartCoroutine(co_FinishRewardStaging(4f));
	}

	/// <summary>
	/// Stage mode grants the stage's configured character and marks the level complete; otherwise
	/// it grants the character chosen when its model was shown. Both paths then show the name, move
	/// the balloon to the character pose and start the four-second presentation.
	/// </summary>
	private void Reward_Character()
	{
		if (DataManager.Instance.IsStageMode())
		{
			RandomItem item_info = GetRandomItemInfo(eRandomItemType.RIT_Character);
			DataManager.Instance.PlayCountForRandomItemCharacter = 0;
			DataManager.Instance.AddCharacterAndSave(item_info.Spawn_Character);
			DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_Completed_Character);

			UI_Manager.Instance.Set_State(UI_State.Item);
			string character_name = CharacterGenerator.Instance.DicCharacter[item_info.Spawn_Character].LocalizationName();
			ItemUI.SetGotItemName(character_name);
			ShowCurrentCharacterInUI();

			StartCoroutine(co_FinishRewardStaging(4f));
		}
		else
		{
			DataManager.Instance.PlayCountForRandomItemCharacter = 0;
			DataManager.Instance.AddCharacterAndSave(_selected_character);

			UI_Manager.Instance.Set_State(UI_State.Item);
			string character_name = CharacterGenerator.Instance.DicCharacter[_selected_character].LocalizationName();
			ItemUI.SetGotItemName(character_name);
			ShowCurrentCharacterInUI();

			StartCoroutine(co_FinishRewardStaging(4f));
		}
	}

	/// <summary>
	/// Waits one frame, then sets timeScale to 0 to freeze scaled time. WaitForSecondsRealtime
	/// still counts real seconds, so the pause ends after delay seconds. The time scale must be
	/// back at 1 before KillMe, whose WaitForSeconds uses scaled time.
	/// </summary>
	IEnumerator co_FinishRewardStaging(float delay)
	{
		yield return null;

		Time.timeScale = 0f;

		yield return new WaitForSecondsRealtime(delay);

		Time.timeScale = 1.0f;

		UI_Manager.Instance.Set_State(UI_State.Game);
		KillMe();

		// KillMe only starts a coroutine, so this stage finish runs before the balloon despawns.
		if(DataManager.Instance.IsStageMode())
		{
			Jumper.FinishStageCharacter();
		}
	}

	private void ShowCurrentCharacterInUI()
	{
		// Moves to the fixed character presentation pose; the key version changes only the
		// position and leaves the rotation as is.
		transform.position = _balloon_ui_position_character;
		transform.rotation = Quaternion.Euler(_balloon_ui_rotation);
	}

	private void ShowCurrentKeyPieceInUI()
	{
		transform.position = _balloon_ui_position_key;
	}

	// for exposure item
	private void UpdateMovementAttributes(eRandomItemType item_type)
	{
		// Copies the four values for the type into BalloonMovement; a type with no entry in the
		// attributes array throws KeyNotFoundException.
		BalloonMovement balloon_move = GetComponent<BalloonMovement>();

		balloon_move.Speed_vertical = _dic_move_attributes[item_type].Speed_vertical;
		balloon_move.Speed_horizontal = _dic_move_attributes[item_type].Speed_horizontal;
		balloon_move.AmplitudeX = _dic_move_attributes[item_type].AmplitudeX;
		balloon_move.AmplitudeY = _dic_move_attributes[item_type].AmplitudeY;
	}
	#endregion REWARD
}
