/*
 * Holds the player's saved progress, settings and unlock counters as public fields of one class
 * marked System.Serializable, so Unity serialization can store it. Arrays are created at fixed
 * sizes (12, 20 and 200 entries). New data starts with sound on, stage mode on, and both the
 * current and opened stage set to 1.
 */
using UnityEngine;



[System.Serializable]
public class PlayerData
{
	/// <summary>
	/// Fixed at 12 entries of 64 bits each.
	/// </summary>
	public ulong[] 	_character_collection = new ulong[12];
	public int 		_high_score = 0;
	public int 		_high_score_forest = 0;
	public int 		_high_score_valley = 0;
	public int 		_last_played_character = 0;
	public int 		_coin = 0;
	public bool 	_vibration_on = false;
	public int 		_vibration_level = 0;
	public bool 	_sound_on = true;
	public bool 	_random_character_on = false;
	public int 		_last_bonus_score = 0;
	public int		_total_gameplay_num = 0;

	public int		_condition_total_gameplay_num = 0;
	public int		_condition_total_continue_game_num = 0;
	public int		_condition_total_ride_golden_eagle_num = 0;
	public int		_condition_total_jump_perfectly_num = 0;

	public int		_total_jump_num_for_freecoin = 0;
	public int		_condition_step_of_freecoin = 0;
	public bool		_ready_to_get_freecoin = false;
	public int		_total_completed_all_steps = 0;

	public int		_total_gameplay_num_for_key = 0;
	public int		_total_jump_num_for_key = 0;
	public int		_total_max_combo_num_for_key = 0;
	public int		_total_coin_num_for_key = 0;
	public int		_condition_step_for_key = 0;

	public bool		_have_item_character_i = false;
	public bool		_have_item_character_ii = false;
	public bool		_have_item_character_iii = false;

	public int		_play_count_for_random_item_key_piece = 0;
	public int		_play_count_for_random_item_character = 0;

	public int		_collected_key_piece_count = 0;
	/// <summary>
	/// 20 bytes; their layout is decided by the code that reads them.
	/// </summary>
	public byte[]	_keyItemCondition = new byte[20];

	//for stage mode
	public bool		_b_stage_mode = true;
	public int		_current_stage_num = 1;
	public int		_opened_stage_num = 1;
	/// <summary>
	/// 200 bytes of per-stage data for stage mode.
	/// </summary>
	public byte[] 	_stage_info = new byte[200];
}
