/*
 * Runs the free coin scene, where the player taps an object until it opens and pays out either a
 * newly unlocked character or coins. Awake marks the game state as free coin and shows the current
 * coin total. Each release after a press punches the object and pushes it. The first hit schedules
 * StartOpenSequence after _staging_time, and StartOpenSequenceByUIButton instead opens after a
 * punch tween of the same length. Both paths set _open_sequence_invoked so Open runs once, and
 * Open asks DataManager whether a character qualifies before choosing the reward.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class FreeCoinManager : Singleton_Destroy<FreeCoinManager> {
    [SerializeField]
    protected GameObject _object_to_open = null;

    [SerializeField]
    protected GameObject _open_effect = null;
    [SerializeField]
    protected Vector3 _open_effect_offset;

    [SerializeField]
    protected GameObject _hit_effect = null;
    [SerializeField]
    protected Vector3 _hit_effect_offset;

    [SerializeField]
    protected Text _current_coin_text = null;

    [SerializeField]
    protected GameObject result_ui = null;
    [SerializeField]
    protected Text _current_coin_text_result = null;
    [SerializeField]
    protected GameObject _ui_button_get_coin = null;

    // --- coin pinata start

    [SerializeField]
    protected GameObject result_ui_character = null;
    [SerializeField]
    protected Text _character_name = null;
    [SerializeField]
    protected GameObject start_game_btn = null;
    [SerializeField]
    protected GameObject back_to_game_btn = null;

    /// <summary>
    /// Tracks the last mouse phase so a press plays the hit sound once and only a release that
    /// follows a press counts as a hit.
    /// </summary>
    protected eMouseButtonState _buttonState = eMouseButtonState.MBS_Up;

    // --- coin pinata end

    [SerializeField]
    protected AudioClip _pinata_hit_sound = null;

    [SerializeField]
    protected AudioClip _result_ui_sound = null;

    /// <summary>
    /// False while a punch tween runs, which spaces hits by at least the tween's 0.1 seconds.
    /// </summary>
    bool _punch_finished = true;
    bool _is_coin_collected = false;
    bool _open_sequence_invoked = false;
    /// <summary>
    /// Seconds between the first hit and opening. It is also the punch length for the UI button and
    /// the delay before leaving after a coin reward.
    /// </summary>
    float _staging_time = 2;

    Rigidbody _obj_rigidbody = null;


    // ==============================================================

    public static FreeCoinManager Instance {
        get {
            return InstanceBase;
        }
    }

    public bool IsCoinCollected {
        get {
            return _is_coin_collected;
        }
    }

    protected Transform ObjTrans {
        get {
            return _object_to_open.transform;
        }
    }

    protected Rigidbody ObjRigidBody {
        get {
            if (_obj_rigidbody == null) {
                _obj_rigidbody = _object_to_open.GetComponent<Rigidbody>();
            }

            return _obj_rigidbody;
        }
    }

    // ==============================================================

    protected override void Awake() {
        base.Awake();

        if (GameManager.Instance) {
            GameManager.Instance.gameState = eGameState.GS_FreeCoin;
        }

        if (UnityAnalyticsManager.Instance) {
            UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.E_FREE_COIN.ToString());
        }

        if (DataManager.Instance) {
            _current_coin_text.text = DataManager.Instance.Coin.ToString();
        }
    }

    private void PlayPinataHitSound() {
        if (_pinata_hit_sound) {
            SoundManager.Instance.PlaySFX(_pinata_hit_sound);
        }
    }

    private void PlayResultUISound() {
        if (_result_ui_sound) {
            SoundManager.Instance.PlaySFX(_result_ui_sound);
        }
    }

    private void Update() {
        // Escape leaves the scene at any time, even mid-sequence.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            GoBackToMainScene();
        }

        // Touch handling stops once the reward is being collected or the game state has left free
        // coin. After a tap, hits keep landing during the staging delay, because the flag is only
        // set when StartOpenSequence runs.
        if (IsCoinCollected) {
            return;
        }

        if (GameManager.Instance.gameState != eGameState.GS_FreeCoin) {
            return;
        }

        UpdateUserTouch();
    }

    // -------------------

    private void UpdateUserTouch() {
        // A release while the punch is still running is ignored, but the press before it has
        // already played the sound.
        if (Input.GetMouseButtonUp(0) && _buttonState != eMouseButtonState.MBS_Up && _punch_finished) {
            _buttonState = eMouseButtonState.MBS_Up;

            _punch_finished = false;

            ObjTrans.DOPunchScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f, 5, 2).OnComplete(() => {
                _punch_finished = true;
            });

            ObjRigidBody.AddForce(Vector3.forward * 1500);

            if (_hit_effect) {
                Instantiate(_hit_effect, ObjTrans.position + _hit_effect_offset, Quaternion.identity);
            }

            if (_open_sequence_invoked == false) {
                // Scheduled once; later hits only punch and push.
                Invoke("StartOpenSequence", _staging_time);
                _open_sequence_invoked = true;
            }
        }
        else if (Input.GetMouseButtonDown(0) && _buttonState != eMouseButtonState.MBS_Down) {
            _buttonState = eMouseButtonState.MBS_Down;

            PlayPinataHitSound();
        }
        else if (Input.GetMouseButton(0)) {
            _buttonState = eMouseButtonState.MBS_HeldDown;
        }
    }

    private void StartOpenSequence() {
        _is_coin_collected = true;

        Open();
    }

    public void StartOpenSequenceByUIButton() {
        // Ignored once tapping or an earlier press has scheduled the opening, so Open cannot be
        // triggered twice.
        if (_open_sequence_invoked == true) {
            return;
        }

        _open_sequence_invoked = true;
        _is_coin_collected = true;
        ObjTrans.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), _staging_time, 20, 2).OnComplete(Open);
    }

    public void GoBackToMainScene() {
        GameManager.Instance.gameState = eGameState.GS_UI;

        LevelManager.Instance.LoadLevel("jump", false);
    }

    private void Open() {
        if (_open_effect) {
            Instantiate(_open_effect, ObjTrans.position + _open_effect_offset, Quaternion.identity);
        }

        // A character whose condition is met comes out first; otherwise the visit pays the free coin.
        if (DataManager.Instance && DataManager.Instance.CheckNewCharacterAcquired()) {
            CollectCharacter();
        }
        else {
            CollectFreeCoin();
        }

        // Hides the get-coin button and destroys the opened object; ObjTrans cannot be used after
        // this.
        _ui_button_get_coin.SetActive(false);

        Destroy(ObjTrans.gameObject);
    }

    private void CollectCharacter() {
        if (DataManager.Instance == null) {
            return;
        }

        // Relies on id_new_character, which CheckNewCharacterAcquired set just before in Open.
        eCharacterID char_id = DataManager.Instance.id_new_character;

        GameObject character = CharacterGenerator.Instance.InstantiateCharacter(char_id, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);

        character.transform.SetParent(result_ui_character.transform);
        // The model is parented under the result UI, scaled by 15 and turned 180 degrees about y.
        // The Catched animation plays if an Animator is found.
        character.transform.localScale = new Vector3(15, 15, 15);

        Vector3 euler = character.transform.rotation.eulerAngles;
        euler.y = euler.y + 180;
        character.transform.rotation = Quaternion.Euler(euler);

        Animator animator = character.gameObject.GetComponentInChildren<Animator>();
        if (animator) {
            animator.PlayInFixedTime("Catched");
        }

        // Grants the character only if it is still unowned, which the unlock check already
        // required.
        if (!DataManager.Instance.DoIHaveThisCharacter(char_id)) {
            DataManager.Instance.AddCharacterAndSave(char_id);
        }

        _character_name.text = CharacterGenerator.Instance.DicCharacter[char_id].LocalizationName();

        PlayResultUISound();

        start_game_btn.SetActive(true);
        back_to_game_btn.SetActive(true);
    }

    public void StartWithAcquiredCharacter() {
        // Makes the new character the last played one and turns random character mode off before
        // returning to the main scene.
        eCharacterID char_id = DataManager.Instance.id_new_character;

        DataManager.Instance.SaveLastPlayedCharacter(char_id);

        DataManager.Instance.SetRandomCharacterOn(false);

        GoBackToMainScene();
    }

    private void CollectFreeCoin() {
        if (DataManager.Instance == null) {
            return;
        }

        int free_coin = GetFreeCoinForTheEvent();

        // false skips UI_Manager's refresh, since this scene updates its own coin text below;
        // GotFreeCoin then clears the ready flag.
        DataManager.Instance.AddCoinAndSave(free_coin, false);
        DataManager.Instance.GotFreeCoin();

        Debug.Log(" Free coin : " + free_coin.ToString() + "\n");

        _current_coin_text.text = DataManager.Instance.Coin.ToString();
        _current_coin_text_result.text = free_coin.ToString();
        result_ui.SetActive(true);

        PlayResultUISound();

        Invoke("GoBackToMainScene", _staging_time);
    }

    private int GetFreeCoinForTheEvent() {
        if (DataManager.Instance == null) {
            return 0;
        }

        // Draws a whole number of units between min and max. Example: unit 10, min 50 and max 125
        // give 5 and 12, and Range(5, 13) picks 5 to 12, so the reward is 50 to 120 coins; integer
        // division drops the extra 5 in max. A unit of zero makes the division throw.
        int unit = GameDynamics.Instance.FreeCoin_Unit;
        int min = GameDynamics.Instance.FreeCoin_Min / unit;
        int max = GameDynamics.Instance.FreeCoin_Max / unit;

        return UnityEngine.Random.Range(min, max + 1) * unit;
    }
}
