/*
 * Spawns stepping-stone set prefabs along z ahead of the player and records each set's z span, so
 * a death position can be mapped back to a set. In endless mode, a polling loop picks a group from
 * the pool that matches the difficulty at the next spawn z. It then spawns one rarity-weighted set
 * or every set in the group, each one waiting until the spawn point is within the show distance of
 * the player. Stage mode spawns the stage's level list once and stores where the last set ends.
 * Tutorial mode places only the tutorial prefab at the origin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class SteppingStoneManager : MonoBehaviour
{
	/// <summary>
	/// One entry per spawned set, in spawn order, with its inclusive z span; LogDeadPosition
	/// searches it.
	/// </summary>
	public List<ActivedStoneInfo> ActiveStoneSet;
	public Dictionary<RARITY, List<StoneSet>> ActiveStoneSets;
	Dictionary<string, StoneSet> StoneSetDictionary;

	[SerializeField]
	private GameObject _tutorial_stone;

	[Tooltip ("Difficulty: lower index means easier.")]
	[SerializeField] public GroupPool[] _group_pools;

	private int _show_distance = 20; // Loading distance
	private int _set_unit_count = 16; // Basic length

	private Transform _player;
	/// <summary>
	/// Z where the next set starts; it only grows, by each spawned set's unit size.
	/// </summary>
	private float _next_set_spawn_position_z;
	private float _next_set_spawn_offset_position_z;

	/// <summary>
	/// Stays 100 until a stage's last set is spawned.
	/// </summary>
	private float _stage_end_position_z = 100f;
	public float GetStageEndPos()
	{
		return _stage_end_position_z;
	}

	private Transform Player
	{
		get 
		{
			// Looks the player up by tag until one is found; callers that read Player.position
			// need it to exist.
			if (_player == null && GameObject.FindGameObjectWithTag ("Player") != null)
			{
				_player = GameObject.FindGameObjectWithTag ("Player").transform;
			}
			return _player;
		}
	}

	/// <summary>
	/// Picks the first index whose DifficultyRange threshold is above the next spawn z, e.g. ranges
	/// {50,150,300} and z 120 give 1. Past the last threshold it uses the last index, and the
	/// result is clamped to the pool count. Returns 0 while there is no player.
	/// </summary>
	private int GetCurrentDifficulty()
	{
		if (Player == null)
		{
			return 0;
		}

		int level_count = LevelManager.Instance.DifficultyRange.Length;
		int difficulty = level_count - 1;

		for (int i = 0; i < level_count; i++)
		{
			if(_next_set_spawn_position_z < LevelManager.Instance.DifficultyRange[i])
			{
				difficulty = i;
				break;
			}
		}

		if (difficulty >= _group_pools.Length)
		{
			difficulty = _group_pools.Length - 1;
		}

		return difficulty;
	}

	public int GetCurrentLevelsAmount()
	{
		return _group_pools[1].Groups[0].Sets.Length;
	}

	private int SelectAGroupIndex()
	{
		// The upper bound is exclusive. The caller computes difficulty again from the same spawn
		// z, so this index fits the pool it then uses.
		return UnityEngine.Random.Range(0, _group_pools[GetCurrentDifficulty()].Groups.Length);
	}

	private void ShuffleGroup(int groupIndex, int difficulty)
	{
		Group group = _group_pools[difficulty].Groups[groupIndex];

		// Fisher–Yates shuffle done in place on the group's Sets array, so the new order persists
		// into later picks from the same group.
		if (group.IsRandom)
		{
			for (int i = group.Sets.Length - 1; i > 0; i--)
			{
				int random_num = UnityEngine.Random.Range(0, i + 1);
				GameObject item = group.Sets [i];
				group.Sets [i] = group.Sets [random_num];
				group.Sets [random_num] = item;
			}
		}
	}

	private IEnumerator GenerateStonesFromGroupNew(int groupIndex, int difficulty)
	{
		GameObject set_cur = GetNextStoneSet(groupIndex, difficulty);

		if (set_cur)
		{
			// Polls each frame until the next spawn z is no more than the show distance ahead of
			// the player.
			while (_next_set_spawn_position_z - Player.position.z > _show_distance)
			{
				yield return null;
			}

			int unit_size = _set_unit_count;
			// A numeric tag overrides the default length; e.g. tag "8" advances spawn z by 8
			// instead of 16. Any tag other than Untagged must parse as an int.
			if (set_cur.tag != "Untagged")
			{
				unit_size = int.Parse (set_cur.tag);
			}

			ActivedStoneInfo info = new ActivedStoneInfo ();
			Vector3 set_position = new Vector3 (0, 0, _next_set_spawn_position_z);
			Instantiate (set_cur, set_position, Quaternion.identity); // Spawn the stepping stone set
			info.stone_set_name = set_cur.name;

			info.start_pos = _next_set_spawn_position_z;

			_next_set_spawn_position_z += unit_size;
			// The span is inclusive, so a 16-long set placed at z 32 covers 32 through 47.
			info.end_pos = _next_set_spawn_position_z - 1;

			ActiveStoneSet.Add (info);

			yield return null;
		}
	}

	private IEnumerator GenerateStonesFromGroup(int groupIndex, int difficulty)
	{
		Group selected_group = _group_pools[difficulty].Groups[groupIndex];
		// Spawns every set in order, at most one per frame, each waiting for the player; null
		// entries are skipped without advancing z.
		for (int i = 0; i < selected_group.Sets.Length; i++) {
			GameObject set_cur = selected_group.Sets [i];
			if (set_cur) {

				while (_next_set_spawn_position_z - Player.position.z > _show_distance) {
					yield return null;
				}

				int unit_size = _set_unit_count;
				if (set_cur.tag != "Untagged") {
					unit_size = int.Parse (set_cur.tag);
				}

				ActivedStoneInfo info = new ActivedStoneInfo ();
				Vector3 set_position = new Vector3 (0, 0, _next_set_spawn_position_z);
				Instantiate (set_cur, set_position, Quaternion.identity); // Spawn the stepping stone set
				info.stone_set_name = set_cur.name;

				info.start_pos = _next_set_spawn_position_z;

				_next_set_spawn_position_z += unit_size;
				info.end_pos = _next_set_spawn_position_z - 1;

				ActiveStoneSet.Add (info);

				yield return null;
			}
		}
	}

	public void LogDeadPosition(float player_pos)
	{
		// Rounds up to compare against the integer spans, e.g. 33.2 becomes 34 and falls in a
		// 32–47 set.
		int player_pos_ceil = (int)Mathf.Ceil (player_pos);

		bool found = false;

		for (int i = 0; i < ActiveStoneSet.Count; i++) {
			if (ActiveStoneSet [i].start_pos <= player_pos_ceil && ActiveStoneSet [i].end_pos >= player_pos_ceil) {
				Debug.Log("dead stone set is");
				Debug.Log (ActiveStoneSet[i].stone_set_name);

				// Also logs the set after the dead one when there is one.
				if (i + 1 < ActiveStoneSet.Count && ActiveStoneSet [i + 1] != null) {
					Debug.Log (ActiveStoneSet [i + 1].stone_set_name);
				}

				found = true;
				break;
			}
		}

		if (!found) {
			Debug.Log("can't find stone");
		}
	}

	private void CreateNextStones()
	{
		int groupIndex = SelectAGroupIndex();
		int difficulty = GetCurrentDifficulty();
		ShuffleGroup(groupIndex, difficulty);
		Group selected_group = _group_pools[difficulty].Groups[groupIndex];

		// Groups with rarity-tagged StoneSets spawn one weighted pick; otherwise the whole plain
		// Sets list is spawned. StartCoroutine runs the generator up to its first yield, so a set
		// already in range is placed and spawn z advanced before this returns.
		if (selected_group.StoneSets.Length > 0) {
			StartCoroutine (GenerateStonesFromGroupNew (groupIndex, difficulty));
		}else {
			StartCoroutine(GenerateStonesFromGroup (groupIndex, difficulty));
		}
	}

	void Start()
	{
		// Exactly one mode starts: tutorial, stage, or endless.
		if (TutorialManager.Instance.IsTutorialOn) 
		{
			Vector3 set_position = new Vector3 (0, 0, 0);
			Instantiate (_tutorial_stone, set_position, Quaternion.identity);
		} 
		else
		{
			if (DataManager.Instance.IsStageMode ()) 
			{
				StartCoroutine (UpdateStageModeSteppingStoneCreation ());
			}
			else 
			{
				StartCoroutine (UpdateSteppingStoneCreation ());
			}
		}
	}

	private IEnumerator UpdateSteppingStoneCreation()
	{
		while (true)
		{
			// Checks ten times a second and starts another group whenever the spawn point is
			// closer than the show distance.
			yield return new WaitForSeconds(0.1f);

			if (_next_set_spawn_position_z - Player.position.z < _show_distance)
			{
				CreateNextStones();
			}
		}
	}

	private IEnumerator UpdateStageModeSteppingStoneCreation()
	{
		yield return new WaitForSeconds(0.1f);
		CreateStage ();
	}

	private void CreateStage()
	{
		int groupIndex = SelectAGroupIndex();
		int difficulty = GetCurrentDifficulty();
		int roll_level = (int)UnityEngine.Random.Range(0f, 8f);

		StartCoroutine(GenerateStageStone(0, 1));
	}

	private IEnumerator GenerateStageStone(int groupIndex, int difficulty)
	{
		Group selected_group = _group_pools[difficulty].Groups[groupIndex];
		// Stage levels are 1-based, so level 1 reads StageLevels[0].
		int _current_stage_level = DataManager.Instance.GetStageLevel();

		GameObject[] levels_object = LevelManager.Instance._Stages.StageLevels [_current_stage_level - 1].Level;

		// Unlike endless mode, sets are placed one per frame without waiting for the player to
		// approach.
		for (int i = 0; i < levels_object.Length; i++) 
		{
			GameObject set_cur = levels_object[i];

			if (set_cur) 
			{
				int unit_size = _set_unit_count; // 발판 생성간에 사이 값을 얼마나 둘건지

				if (set_cur.tag != "Untagged") {
					unit_size = int.Parse (set_cur.tag);
				}

				ActivedStoneInfo info = new ActivedStoneInfo ();
				Vector3 set_position = new Vector3 (0, 0, _next_set_spawn_position_z);
				GameObject set_obj = Instantiate (set_cur, set_position, Quaternion.identity); // Spawn the stepping stone set
				info.stone_set_name = set_cur.name;

				info.start_pos = _next_set_spawn_position_z;
				_next_set_spawn_position_z += unit_size;
				info.end_pos = _next_set_spawn_position_z - 1;


				// Only the last set's farthest child defines the stage end.
				if (levels_object.Length - 1 == i) // stage end check
				{
					_stage_end_position_z = FindLastPosition (set_obj);
				}

				ActiveStoneSet.Add (info);

				yield return null;
			}
		}
	}

	/// <summary>
	/// Returns the largest child local z plus the parent's z, e.g. children at 2, 9 and 5 under a
	/// parent at 40 give 49. Children at z 0 or below leave the max at 0, so the parent's own z is
	/// returned.
	/// </summary>
	private float FindLastPosition(GameObject parent_obj)
	{
		float max_value = 0;
		int max_index = 0;
		
		for (int i = 0; i < parent_obj.gameObject.transform.childCount; i++) 
		{
			if (parent_obj.gameObject.transform.GetChild (i).gameObject.transform.localPosition.z > max_value)
			{
				max_value = parent_obj.gameObject.transform.GetChild (i).gameObject.transform.localPosition.z;
				max_index = i;
			}
		}

		SteppingStone temp_stone = parent_obj.gameObject.transform.GetChild (max_index).gameObject.GetComponent<SteppingStone> ();

		return max_value + parent_obj.gameObject.transform.localPosition.z;
	}

	public RARITY rollRarity()
	{
		// Float roll over 1–100, giving roughly 0.1% MostEpic, 1% Epic, 5% Rarer, 9% Rare, 15%
		// Uncommon and 70% Common; e.g. 96.3 returns Rarer.
		float roll = UnityEngine.Random.Range(1f, 100f);

		if (roll >= 99.9f)
			return RARITY.MostEpic;
		if (roll >= 98.9f)
			return RARITY.Epic;
		if (roll >= 94)
			return RARITY.Rarer;
		if (roll >= 85)
			return RARITY.Rare;
		if (roll > 70)
			return RARITY.Uncommon;

		return RARITY.Common;
	}

	/// <summary>
	/// Group and difficulty of the previous GetNextStoneSet call; -1 makes the first call fill the
	/// buckets.
	/// </summary>
	private int prev_difficulty = -1;
	private int prev_group_index = -1;

	void Awake()
	{
		// Every rarity rollRarity can return gets a list, so bucket lookups always find a key.
		ActiveStoneSet = new List<ActivedStoneInfo> ();
		ActiveStoneSets = new Dictionary<RARITY, List<StoneSet>> ();

		ActiveStoneSets.Add (RARITY.Common, new List<StoneSet>());
		ActiveStoneSets.Add (RARITY.Uncommon, new List<StoneSet>());
		ActiveStoneSets.Add (RARITY.Rare, new List<StoneSet>());
		ActiveStoneSets.Add (RARITY.Rarer, new List<StoneSet>());
		ActiveStoneSets.Add (RARITY.Epic, new List<StoneSet>());
		ActiveStoneSets.Add (RARITY.MostEpic, new List<StoneSet>());
		ActiveStoneSets.Add (RARITY.Never, new List<StoneSet>());
	}

	private GameObject GetNextStoneSet(int groupIndex, int difficulty)
	{
		Group selected_group = _group_pools [difficulty].Groups [groupIndex];

		// Buckets are rebuilt only when the group or the difficulty differs from the previous call.
		// Otherwise the buckets from the last rebuild are reused.
		if (difficulty != prev_difficulty || groupIndex != prev_group_index) 
		{
			for (int rarity_index = 0; rarity_index < (int)RARITY.End; rarity_index++) 
			{
				ActiveStoneSets [(RARITY)rarity_index].Clear ();
			}

			foreach (StoneSet set in selected_group.StoneSets) 
			{
				ActiveStoneSets [set.Rarity].Add (set);
			}
		}

		List<StoneSet> selected = new List<StoneSet> ();
		int roll_count = 0;

		// Rerolls until a non-empty bucket comes up. After 50 misses it falls back to Common,
		// which must then hold at least one set for the final pick to return.
		while (selected.Count == 0) 
		{
			RARITY rarity = rollRarity ();
			selected = ActiveStoneSets [rarity];
			roll_count += 1;

			if (roll_count > 50) 
			{
				selected = ActiveStoneSets [RARITY.Common];
				break;
			}
		}

		prev_difficulty = difficulty;
		prev_group_index = groupIndex;

		// Within the chosen rarity, every set is equally likely.
		return selected [UnityEngine.Random.Range(0, selected.Count)].stone;
	}
}
