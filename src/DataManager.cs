/*
 * Holds the loaded player save record for the whole game and is the one place other code reads or
 * changes it: high scores per theme, stage progress, settings, coins, owned characters as bit
 * sets, key pieces, and counters for free coins and character unlocks. Awake loads the record
 * through Util.Load_PlayerData and patches a missing key piece count, so every accessor assumes
 * Awake has already run. Most setters write the record back at once with Util.Save_PlayerData. The
 * condition counters, the last bonus score and the play counters only change memory and reach disk
 * with the next save. CheckNewCharacterAcquired and CheckCharacterUnlock share id_new_character,
 * which FreeCoinManager reads right after the check to know which character to grant.
 */
using UnityEngine;

using UnityEngine.UI;

public class DataManager : Singleton_DontDestroy<DataManager> {
    public bool b_watched_video;    // lock 을 사용했는가?

    /// <summary>
    /// Filled by LoadPlayerData; every accessor below reads and writes fields of this one record.
    /// </summary>
    PlayerData _my_data;            // 데이터 그 자체

    /// <summary>
    /// Session-only total set by SetTotalBonusScore; it is not part of PlayerData and starts at
    /// zero each run.
    /// </summary>
    int total_bonus_point = 0;

    /// <summary>
    /// Each element of _character_collection holds 64 character bits, indexed 0 to 63.
    /// SaveKeyItemAcquired also uses the derived count 64 as a flag value.
    /// </summary>
    public const int CHARACTER_SAVE_UNIT_MAX_BIT_INDEX = 63;
    public const int CHARACTER_SAVE_UNIT_BIT_COUNT = (CHARACTER_SAVE_UNIT_MAX_BIT_INDEX + 1);

    /// <summary>
    /// Bounds for the vibration level; SetVibrationLevel stores its argument as given, and
    /// IsVibrationOn treats anything above zero as on.
    /// </summary>
    public const int VIBRATION_MAX_LEVEL = 5;
    public const int VIBRATION_MIN_LEVEL = 0;

    public const int MAX_COMBO_SCORE = 5;

    /// <summary>
    /// Set by PlusJumpNumber on the first jump made with a non-tutorial character; nothing here
    /// clears it.
    /// </summary>
    public bool b_first_play_game = false;

    public bool b_need_update_score = false;

    public bool b_new_character = false;
    /// <summary>
    /// Written by CheckCharacterUnlock each time a character qualifies. After
    /// CheckNewCharacterAcquired it therefore holds the last qualifying character in AllCharacters
    /// order, and FreeCoinManager reads it to show and grant that character.
    /// </summary>
    public eCharacterID id_new_character = eCharacterID.NONE;

    public eCrainTheme selected_theme_for_crain;

    // ==========================================================================

    public static DataManager Instance {

        // Exposes the base class's InstanceBase under this type.
        get {
            return InstanceBase;
        }
    }

    // ==========================================================================

    // 새로운 캐릭터 등장조건을 만족했는지 확인한다.
    public bool CheckNewCharacterAcquired() {

        // Walks every character once, counting those whose unlock condition is now met and that
        // are not owned yet; true means at least one qualifies. Example: a ReachScore character
        // with AcquireCount 500 in the forest theme qualifies once the forest high score is 500 or
        // more and its collection bit is off.
        bool b_ok = false;
        int num_of_acquired_characters = 0;

        for (int i = 0; i < CharacterGenerator.Instance.AllCharacters.Length; i++) {

            Character ch = CharacterGenerator.Instance.AllCharacters[i];

            // 기본 캐릭터이거나, 이미 획득한 캐릭터는 통과시킨다.
            if ((ch.ID == eCharacterID.NONE) || ch.IsBalloonOnly) {
                // Characters with ID NONE or flagged balloon-only are never offered as unlocks.
                continue;
            }

            // 캐릭터 획득 조건이 어떤 종류인지에 따라 다름
            eCharacterAcquireCondition eCondition = ch.CharacterAcquireCondition;

            // 캐릭터 획득 조건에 필요한 수치
            int need_amount = ch.AcquireCount;

            // Each case compares the character's AcquireCount with one stored progress counter
            // through CheckCharacterUnlock.
            switch (eCondition) {
                // a-1. 연속 게임 횟수
                case eCharacterAcquireCondition.Condition_ContinueGame:
                    b_ok = CheckCharacterUnlock(need_amount, DataManager.Instance.ConditionContinueGameNum, ch.ID);
                    break;

                // a-2. 골든 이글 누적탄 횟수
                case eCharacterAcquireCondition.Condition_GoldenEagle:
                    b_ok = CheckCharacterUnlock(need_amount, DataManager.Instance.ConditionGoldenEagleNum, ch.ID);
                    break;

                // a-3. 완벽한 곡예를 성공한 횟수
                case eCharacterAcquireCondition.Condition_JumpPerfectly:
                    b_ok = CheckCharacterUnlock(need_amount, DataManager.Instance.ConditionJumpPerfectlyNum, ch.ID);
                    break;

                // a-4. 게임 플레이 횟수 ( 하늘,숲 음료수 버튼 사용 )
                case eCharacterAcquireCondition.Condition_PlayGame:
                    b_ok = CheckCharacterUnlock(need_amount, DataManager.Instance.ConditionGamePlayNum, ch.ID);
                    break;

                // a-5. 각 테마별 최고 점수 기록
                case eCharacterAcquireCondition.Condition_ReachScore:
                    eTheme theme = ch.Theme;
                    // Night themes share the day slot, so a Sky and a SkyNight character read the
                    // same score.
                    int score = DataManager.Instance.MyHighScoreByTheme(theme);
                    b_ok = CheckCharacterUnlock(need_amount, score, ch.ID);
                    break;

                // a-6. 모든 테마에서 얻은 전체 최고 점수
                case eCharacterAcquireCondition.Condition_ReachTotalScore:
                    b_ok = CheckCharacterUnlock(need_amount, DataManager.Instance.MyTotalHighScore, ch.ID);
                    break;
            }

            if (b_ok) {
                num_of_acquired_characters++;
            }
        }

        if (num_of_acquired_characters > 0) {
            return true;
        }

        return false;
    }

    private bool CheckCharacterUnlock(int need_amount, int current_amount, eCharacterID char_id) {

        // Reaching the amount exactly counts: need 10 with current 10 qualifies. Owned characters
        // return false, so they are never offered again.
        if (current_amount >= need_amount) {
            if (!DataManager.Instance.DoIHaveThisCharacter(char_id)) {
                id_new_character = char_id;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maps a theme to one of three high score slots; any theme without a slot reads as 0.
    /// </summary>
    public int MyHighScoreByTheme(eTheme type) {

        switch (type) {
            case eTheme.Theme_Sky:
            case eTheme.Theme_SkyNight:
                return this._my_data._high_score;

            case eTheme.Theme_Forest:
            case eTheme.Theme_ForestNight:
                return this._my_data._high_score_forest;

            case eTheme.Theme_Valley:
                return this._my_data._high_score_valley;

            default:
                return 0;
        }

    }

    /// <summary>
    /// The best of the three theme slots, whichever theme is current.
    /// </summary>
    public int MyTotalHighScore {
        get {
            return Mathf.Max(this._my_data._high_score, Mathf.Max(this._my_data._high_score_forest, this._my_data._high_score_valley));
        }
    }

    /// <summary>
    /// Reads the slot for LevelManager's current theme. It returns 0 when there is no LevelManager
    /// or the theme has no slot.
    /// </summary>
    public int MyHighScore {
        get {
            if (LevelManager.Instance == null) {
                return 0;
            }

            switch (LevelManager.Instance.GetCurrentThemeType()) {
                case eTheme.Theme_Sky:
                case eTheme.Theme_SkyNight:
                    return this._my_data._high_score;

                case eTheme.Theme_Forest:
                case eTheme.Theme_ForestNight:
                    return this._my_data._high_score_forest;

                case eTheme.Theme_Valley:
                    return this._my_data._high_score_valley;

                default:
                    return 0;
            }

        }

        // Writes the current theme's slot and refreshes the UI. For a theme without a slot nothing
        // is stored, but UpdateUI still runs. The change stays in memory until SavePlayerData or
        // another saving call.
        set {


            switch (LevelManager.Instance.GetCurrentThemeType()) {
                case eTheme.Theme_Sky:
                case eTheme.Theme_SkyNight:
                    this._my_data._high_score = value;
                    break;

                case eTheme.Theme_Forest:
                case eTheme.Theme_ForestNight:
                    this._my_data._high_score_forest = value;
                    break;

                case eTheme.Theme_Valley:
                    this._my_data._high_score_valley = value;
                    break;
            }

            UI_Manager.Instance.UpdateUI();
        }
    }

    // ==========================================================================

    protected override void Awake() {
        // Base Awake runs first, then the load, so the record is available as soon as this object
        // starts.
        base.Awake();
        LoadPlayerData();
    }

    // ==========================================================================

    public PlayerData GetPlayerData() {
        return _my_data;
    }

    // ==========================================================================

    public void LoadPlayerData() {
        // Replaces the record with the saved one, then patches older saves; any unsaved in-memory
        // changes are discarded.
        this._my_data = Util.Load_PlayerData();

        ConvertOldData();
    }

    /// <summary>
    /// Fixed key piece totals that ConvertOldData uses to rebuild a missing count.
    /// </summary>
    public int TotalKeyCount { get { return 14; } }
    public int TotalForestCoverKeyCount { get { return 5; } }
    public int TotalSkyCoverKeyCount { get { return 1; } }


    //  - PlayerData._collected_key_piece_count 값이 설정되지 않았을 경우 대비한 코드

    void ConvertOldData() {
        // Runs only when the key piece count is zero. It then infers the count from the highest
        // key item held: Valley gives 14, otherwise Forest gives 5, otherwise Sky gives 1, and
        // otherwise the count stays 0. The record is saved every time this check passes, whether
        // or not anything changed.
        if (this._my_data._collected_key_piece_count != 0) {
            return;
        }

        if (IsKeyItemAcquired(eConditionalItemType.COIT_Key_Valley)) {
            this._my_data._collected_key_piece_count = TotalKeyCount;
        }
        else if (IsKeyItemAcquired(eConditionalItemType.COIT_Key_Forest)) {
            this._my_data._collected_key_piece_count = TotalForestCoverKeyCount;
        }
        else if (IsKeyItemAcquired(eConditionalItemType.COIT_Key_Sky)) {
            this._my_data._collected_key_piece_count = TotalSkyCoverKeyCount;
        }


        //  _condition_step_for_key 로 딱히 뭔가를 계산하는 곳이 없었다.
        //  하위호환성을 위해서 남겨만 둔다.

        int test = this._my_data._condition_step_for_key;


        Util.Save_PlayerData(this._my_data);
    }
    // ==========================================================================

    public int GetOpenedStage() {
        return this._my_data._opened_stage_num;
    }

    public void CompletedStage() {
        // Opens the stage after the current one only if that stage is not open yet. With current 3
        // and opened 3, opened becomes 4; with opened 6 it stays 6. The record is saved only when
        // it changes.
        if (this._my_data._opened_stage_num <= this._my_data._current_stage_num) {
            this._my_data._opened_stage_num = this._my_data._current_stage_num + 1;
            Util.Save_PlayerData(this._my_data);
        }
    }

    public void SetStageLevel(int level) {
        this._my_data._current_stage_num = level;
        Util.Save_PlayerData(this._my_data);
    }

    public void NextStageLevel() {
        // Advances and clamps to LevelManager's maximum, so calling this at the last stage keeps
        // it there; it needs a LevelManager instance.
        this._my_data._current_stage_num++;

        if (this._my_data._current_stage_num > LevelManager.Instance.GetMaxStageNum()) {
            this._my_data._current_stage_num = LevelManager.Instance.GetMaxStageNum();
        }

        Util.Save_PlayerData(this._my_data);
    }

    public int GetStageLevel() {
        // Values below 1 become 1 in memory only; this correction is not saved.
        if (this._my_data._current_stage_num < 1) {
            this._my_data._current_stage_num = 1;
        }

        return this._my_data._current_stage_num;
    }

    public bool IsStageMode() {
        return this._my_data._b_stage_mode;
    }

    public void SetStageMode(bool _mode) {
        this._my_data._b_stage_mode = _mode;
        Util.Save_PlayerData(this._my_data);
    }

    // ==========================================================================

    public void SavePlayerData() {
        Util.Save_PlayerData(this._my_data);
    }

    // ===================================================================

    public void EndTutorial() {             // 오로지 튜토리얼 모드에서 처리하는 함수
        // The Sky high score slot also marks the tutorial: 0 means not played, so writing 1 ends
        // it. HasTutorialPlayed reads the same slot.
        this._my_data._high_score = 1;      // 이로서 튜토리얼 종료처리

        SavePlayerData();
    }

    public bool HasTutorialPlayed {
        get {
            return !(this._my_data._high_score == 0);
        }

    }

    // ===================================================================

    public void SetLastBonusScore(int score) {
        // Stored in the record but not saved here; it reaches disk with the next save.
        this._my_data._last_bonus_score = score;
    }

    public int GetLastBonusScore() {
        return this._my_data._last_bonus_score;
    }

    public void SetTotalBonusScore(int score) {
        total_bonus_point = score;
    }

    public int GetTotalBonusScore() {
        return total_bonus_point;
    }

    // ===================================================================

    // 랜덤 캐릭터 사용여부 처리
    public void SetRandomCharacterOn(bool b_on) {
        this._my_data._random_character_on = b_on;
        Util.Save_PlayerData(this._my_data);
    }

    public bool IsRandomCharacterOn() {
        return this._my_data._random_character_on;
    }

    // ===================================================================

    public void SetHaveItemCharacter_i(bool have, bool save_file = true) {
        // Passing save_file false leaves the change in memory, so a caller can set several flags
        // and then save once.
        this._my_data._have_item_character_i = have;

        if (save_file) {
            Util.Save_PlayerData(this._my_data);
        }
    }

    public bool HaveItemCharacter_i() {
        return this._my_data._have_item_character_i;
    }

    // ---

    public void SetHaveItemCharacter_ii(bool have, bool save_file = true) {
        this._my_data._have_item_character_ii = have;

        if (save_file) {
            Util.Save_PlayerData(this._my_data);
        }
    }

    public bool HaveItemCharacter_ii() {
        return this._my_data._have_item_character_ii;
    }

    public void SetHaveItemCharacter_iii(bool have, bool save_file = true) {
        this._my_data._have_item_character_iii = have;

        if (save_file) {
            Util.Save_PlayerData(this._my_data);
        }
    }

    public bool HaveItemCharacter_iii() {
        return this._my_data._have_item_character_iii;
    }

    // ===================================================================
    // 진동
    public void SetVibrationLevel(int level) {
        this._my_data._vibration_level = level;
        Util.Save_PlayerData(this._my_data);
    }

    public bool IsVibrationOn() {
        // Any positive level counts as on; 0 is off.
        if (this._my_data._vibration_level > 0) {
            return true;
        }
        return false;
    }

    public int GetVibrationLevel() {
        return this._my_data._vibration_level;
    }



    // ===================================================================

    // 사운드
    public void SetSoundOn(bool b_on) {
        this._my_data._sound_on = b_on;
        Util.Save_PlayerData(this._my_data);
    }

    public bool IsSoundOn() {
        return this._my_data._sound_on;
    }

    // ===================================================================

    // 캐릭터 컬렉션 여부 처리
    public bool DoIHaveThisCharacter(eCharacterID char_ID) {

        // The enum value is the bit position across the whole collection array. Example: ID 70
        // gives array_index 70 / 64 = 1 and bit_index 70 - 64 = 6, so this reads bit 6 of element
        // 1. Integer division already truncates, so FloorToInt receives a whole number.
        int character_index = (int)char_ID;

        // 저장할 세이브 배열의 인덱스를 구한다.
        int array_index = Mathf.FloorToInt(character_index / CHARACTER_SAVE_UNIT_BIT_COUNT);

        // 해당 배열의 바이트 안에서, 비트 인덱스를 구한다.
        int bit_index = character_index - (array_index * CHARACTER_SAVE_UNIT_BIT_COUNT);

        return Util.IsBitOn(this._my_data._character_collection[array_index], bit_index);
    }

    /// <summary>
    /// Uses the same index split as DoIHaveThisCharacter, then sets the bit and saves at once.
    /// </summary>
    private void AddCharacterAndSave(int character_index) {
        // 저장할 세이브 배열의 인덱스를 구한다.
        int array_index = Mathf.FloorToInt(character_index / CHARACTER_SAVE_UNIT_BIT_COUNT);

        // 해당 배열의 바이트 안에서, 비트 인덱스를 구한다.
        int bit_index = character_index - (array_index * CHARACTER_SAVE_UNIT_BIT_COUNT);

        // 해당 집에 저장한다.
        Util.SetBitOn(ref this._my_data._character_collection[array_index], bit_index);
        Util.Save_PlayerData(this._my_data);
    }

    public void AddCharacterAndSave(eCharacterID char_ID) {
        int character_index = (int)char_ID;
        AddCharacterAndSave(character_index);
    }

    /// <summary>
    /// Clears the character's bit using the same index split, then saves.
    /// </summary>
    private void DeleteCharacterAndSave(int character_index) {
        // 저장할 세이브 배열의 인덱스를 구한다.
        int array_index = Mathf.FloorToInt(character_index / CHARACTER_SAVE_UNIT_BIT_COUNT);

        // 해당 배열의 바이트 안에서, 비트 인덱스를 구한다.
        int bit_index = character_index - (array_index * CHARACTER_SAVE_UNIT_BIT_COUNT);

        // 해당 집에 저장한다.
        Util.SetBitOff(ref this._my_data._character_collection[array_index], bit_index);
        Util.Save_PlayerData(this._my_data);
    }

    public void DeleteCharacterAndSave(eCharacterID char_ID) {
        int character_index = (int)char_ID;

        DeleteCharacterAndSave(character_index);
    }

    //----------------------------------------------------------------------------------------------

    // 마지막 플레이한 캐릭터 설정
    private void SaveLastPlayedCharacter(int characterIndex) {
        // Stores the enum's integer value; LoadLastPlayedCharacter casts it back.
        this._my_data._last_played_character = characterIndex;
        Util.Save_PlayerData(this._my_data);
    }

    public void SaveLastPlayedCharacter(eCharacterID char_ID) {
        int character_index = (int)char_ID;
        SaveLastPlayedCharacter(character_index);
    }

    public eCharacterID LoadLastPlayedCharacter() {
        #region 마지막 아이디가 세트 되어있지않다면 기본값 세팅

        Util.Load_PlayerData();

        // An empty first unit means no character in indices 0 to 63 is recorded. Storing 1 there
        // and saving gives the collection a nonzero start before the last played character is
        // returned.
        if (_my_data._character_collection[0] == 0) {
            _my_data._character_collection[0] = 1;
            Util.Save_PlayerData(_my_data);
        }
        #endregion
        return (eCharacterID)this._my_data._last_played_character;
    }

    // ==========================================================================

    // 얻은 캐릭터의 개수
    public int GetAmountOfMyCharacters() {
        // Counts owned characters across AllCharacters; an ID listed more than once is counted
        // each time.
        int NumOfMyChar = 0;

        for (int i = 0; i < CharacterGenerator.Instance.AllCharacters.Length; i++) {
            if (DoIHaveThisCharacter(CharacterGenerator.Instance.AllCharacters[i].ID)) {
                NumOfMyChar++;
            }
        }

        return NumOfMyChar;
    }

    // ==========================================================================

    // 무료 코인 획득이 가능한지?
    public bool IsEnableGetFreeCoin() {
        return _my_data._ready_to_get_freecoin;
    }

    // 무료 코인을 획득했다.
    public void GotFreeCoin() {
        // Clears the ready flag so CheckLevelUpConditionStep can start counting toward the next
        // free coin.
        _my_data._ready_to_get_freecoin = false;
        Util.Save_PlayerData(this._my_data);
    }

    // ==========================================================================

    // 깃털 획득 개수 ++
    public void IncrementKeyPieceCount() {
        // Saved immediately; GetCurrentKeyPieceCountByTheme splits this running total across
        // themes.
        _my_data._collected_key_piece_count += 1;
        Util.Save_PlayerData(this._my_data);
    }

    public void IncrementDataForRedBalloonHit() {
        // Both counters change in memory only.
        _my_data._play_count_for_random_item_key_piece += 1;
        _my_data._play_count_for_random_item_character += 1;
    }

    // 무료 코인 획득 플레이 횟수 ++
    public void PlusGamePlayNumber() {
        // Feeds both the free coin play counter and the character unlock play counter; neither is
        // saved here.
        _my_data._total_gameplay_num += 1;
        ConditionGamePlayNum += 1;

        Debug.Log("total play");
        Debug.Log(ConditionGamePlayNum);
    }

    // 무료 코인 획득 점프 횟수 ++
    public void PlusJumpNumber() {
        _my_data._total_jump_num_for_freecoin += 1;

        if (b_first_play_game == false && CharacterGenerator.Instance.IsTutorialCharacter == false) {
            b_first_play_game = true;
        }
    }

    // 코인 획득 조건 달성했는지 체크
    public void CheckLevelUpConditionStep() {
        // Does nothing while a free coin is already waiting. Both the play threshold and the jump
        // threshold of the current step must be met. Example with three conditions at step 2:
        // meeting them moves to step 3, resets both counters and sets the ready flag. Because 3
        // reaches the length, the step wraps to 0 and _total_completed_all_steps goes up by one.
        // The record is saved only when a step is passed.
        if (_my_data._ready_to_get_freecoin == false) {
            int current_step = _my_data._condition_step_of_freecoin;

            if (GameDynamics.Instance._freecoin_conditions.Length > 0 &&
                GameDynamics.Instance._freecoin_conditions[current_step].need_number_of_play <= _my_data._total_gameplay_num &&
                GameDynamics.Instance._freecoin_conditions[current_step].need_number_of_jump <= _my_data._total_jump_num_for_freecoin) {

                _my_data._condition_step_of_freecoin += 1;
                _my_data._total_jump_num_for_freecoin = 0;
                _my_data._total_gameplay_num = 0;
                _my_data._ready_to_get_freecoin = true;

                if (GameDynamics.Instance._freecoin_conditions.Length <= _my_data._condition_step_of_freecoin) {
                    _my_data._condition_step_of_freecoin = 0;
                    _my_data._total_jump_num_for_freecoin = 0;
                    _my_data._total_gameplay_num = 0;
                    _my_data._total_completed_all_steps += 1;
                }

                Util.Save_PlayerData(this._my_data);
            }
        }
    }

    // ==========================================================================

    public int Coin {
        get {
            return _my_data._coin;
        }
    }

    // ==========================================================================

    public void AddCoinAndSave(int amount, bool need_updateUI = true) {
        // Saves first, then refreshes the UI only when a UI_Manager exists and need_updateUI is
        // true. FreeCoinManager passes false and sets its own text instead.
        _my_data._coin += amount;
        Util.Save_PlayerData(this._my_data);

        if (UI_Manager.Instance != null) {
            if (need_updateUI) {
                UI_Manager.Instance.UpdateUI();
            }
        }
    }

    public void UseCoinAndSave(int amount) {
        _my_data._coin -= amount;
        Util.Save_PlayerData(this._my_data);
    }

    // ==========================================================================

    public int PlayCountForRandomItemKeyPiece {
        get {
            return _my_data._play_count_for_random_item_key_piece;
        }
        set {
            _my_data._play_count_for_random_item_key_piece = value;
        }
    }

    public int PlayCountForRandomItemCharacter {
        get {
            return _my_data._play_count_for_random_item_character;
        }
        set {
            _my_data._play_count_for_random_item_character = value;
        }
    }

    public int CollectedKeyPieceCount {
        get {
            return _my_data._collected_key_piece_count;
        }
    }

    public int GetCurrentKeyPieceCountByTheme(eCrainTheme theme_type) {
        // Treats the collected total as filling themes in enum order. Example: earlier themes hold
        // 1 and 5 pieces and 8 are collected, so this theme gets 8 - 6 = 2, capped at its own
        // total. With only 4 collected the result is -2, which becomes 0.
        int num_of_key_in_earlier_themes = 0;
        int num_of_key_in_this_theme = 0;

        for (int i = 0; i < (int)theme_type; i++) {
            num_of_key_in_earlier_themes += LevelManager.Instance.GetKeyPieceByTheme((eCrainTheme)i);
        }

        num_of_key_in_this_theme = _my_data._collected_key_piece_count - num_of_key_in_earlier_themes;

        if (num_of_key_in_this_theme > LevelManager.Instance.GetKeyPieceByTheme(theme_type)) {
            num_of_key_in_this_theme = LevelManager.Instance.GetKeyPieceByTheme(theme_type);
        }

        if (num_of_key_in_this_theme < 0) {
            num_of_key_in_this_theme = 0;
        }

        return num_of_key_in_this_theme;
    }

    // ==========================================================================
    // 키아이템 (조건으로 얻어지는것, PPDefine.eConditionalItemType)
    public void SaveKeyItemAcquired(eConditionalItemType key) {

        // The value 64 acts as a flag bit in this item's entry. IsKeyItemAcquired tests the same
        // bit, and calling this again keeps it set.
        _my_data._keyItemCondition[(int)key] |= CHARACTER_SAVE_UNIT_BIT_COUNT;
        Util.Save_PlayerData(this._my_data);
    }

    public bool IsKeyItemAcquired(eConditionalItemType key) {
        return ((_my_data._keyItemCondition[(int)key] & CHARACTER_SAVE_UNIT_BIT_COUNT) != 0);
    }

    // ==========================================================================

    public byte GetLevelStates(int level_num) {
        // A missing stage array is created with 200 entries. level_num is 1-based, so level 1
        // reads index 0, and valid levels for the new array are 1 to 200.
        if (this._my_data._stage_info == null) {
            this._my_data._stage_info = new byte[200];
        }

        return this._my_data._stage_info[level_num - 1];
    }

    public void SetLevelStates(int level_num, eStageLevelStates level_state) {
        // ORs in the state bits, so states only accumulate; nothing here clears one.
        this._my_data._stage_info[level_num - 1] |= (byte)level_state;
        Util.Save_PlayerData(this._my_data);
    }

    // ==========================================================================

    public int ConditionGamePlayNum {
        // The four condition counters are plain accessors on the record with no save;
        // CheckNewCharacterAcquired compares them with AcquireCount.
        get {
            return this._my_data._condition_total_gameplay_num;
        }

        set {
            this._my_data._condition_total_gameplay_num = value;
        }
    }

    public int ConditionContinueGameNum {
        get {
            return this._my_data._condition_total_continue_game_num;
        }

        set {
            this._my_data._condition_total_continue_game_num = value;
        }
    }

    public int ConditionGoldenEagleNum {
        get {
            return this._my_data._condition_total_ride_golden_eagle_num;
        }

        set {
            this._my_data._condition_total_ride_golden_eagle_num = value;
        }
    }

    public int ConditionJumpPerfectlyNum {
        get {
            return this._my_data._condition_total_jump_perfectly_num;
        }

        set {
            this._my_data._condition_total_jump_perfectly_num = value;
        }
    }

}
