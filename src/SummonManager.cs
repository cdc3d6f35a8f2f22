/*
 * Holds the tuning values for each summonee and spawns summonees for the player. Start indexes the
 * inspector array by ID. Whenever Unity Remote Settings update and remote use is enabled, each
 * entry's fields are overwritten from keys named after its ID. The eagle's height scales with its
 * level from a stored base. Summon skips dead, exploded or too-low players, plays an effect, and
 * spawns from the pool at once when airborne or after 0.2 seconds otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so the tuning array can be edited in the inspector; each entry object is shared
/// through the dictionary and handed to every spawned summonee.
/// </summary>
[System.Serializable]
public class SummoneeInfo
{
	public eSummoneeID _ID;
	public int _level;
	public float _max_height;
	public float _speed_up;
	public float _speed_up_touch;
	public float _speed_down;
	public float _speed_forward;
	public float _speed_forward_increase_factor;
	public float _duration_soaring;
	public float _duration_cooltime;
	public GameObject _meshPrefab;
}

public class SummonManager : Singleton_DontDestroy<SummonManager> 
{
	[SerializeField]
	private SummoneeInfo[] _summonee_info;

    /// <summary>
    /// Base eagle height, taken from the inspector or a remote key; SetCurrentEagleLevel builds on
    /// this rather than on the live _max_height.
    /// </summary>
    private int max_height;

    protected Dictionary<eSummoneeID, SummoneeInfo> _summonee_dictionary = new Dictionary<eSummoneeID, SummoneeInfo>();

	public static SummonManager Instance
	{
		get
		{ 
			return InstanceBase; 
		}
	}

	void Start()
	{
		RemoteSettings.Updated += SetSummonValues;
		InitSummoneeInfoDictionary ();
	}

	void SetSummonValues()
	{
		if (GameDynamics.Instance.UseRemoteSetting == false)
		{
			return;
		}

		for (int i = 0; i < _summonee_info.Length; i++) 
		{
            InitInfo(_summonee_info[i]._ID);
        }
    }

    /// <summary>
    /// Each key is the ID name plus a field suffix; a missing key leaves that value unchanged.
    /// max_height keeps the eagle's base height for SetCurrentEagleLevel, so only the eagle's own
    /// key changes it.
    /// </summary>
    void InitInfo(eSummoneeID ID)
    {
        string IDname = ID.ToString ();
        // Edits the shared info object in place, so later spawns pick up the new values.
        SummoneeInfo curInfo = _summonee_dictionary[ID];

        string key;

        if(RemoteSettings.HasKey(key = IDname + "_max_height"))
        {
            curInfo._max_height = RemoteSettings.GetFloat(key);
            if (ID == eSummoneeID.ST_Eagle)
            {
                max_height = (int)curInfo._max_height;
            }
        }
        if(RemoteSettings.HasKey(key = IDname + "_speed_up"))
        {
            curInfo._speed_up = RemoteSettings.GetFloat(key);
        }
        if(RemoteSettings.HasKey(key = IDname + "_speed_up_touch"))
        {
            curInfo._speed_up_touch = RemoteSettings.GetFloat(key);
        }
        if(RemoteSettings.HasKey(key = IDname + "_speed_down"))
        {
            curInfo._speed_down = RemoteSettings.GetFloat(key);
        }
        if (RemoteSettings.HasKey(key = IDname + "_speed_forward"))
        {
            curInfo._speed_forward = RemoteSettings.GetFloat(key);
        }
        if (RemoteSettings.HasKey(key = IDname + "_speed_forward_increase_factor"))
        {
            curInfo._speed_forward_increase_factor = RemoteSettings.GetFloat(key);
        }
        if (RemoteSettings.HasKey(key = IDname + "_duration_soaring"))
        {
            curInfo._duration_soaring = RemoteSettings.GetFloat(key);
        }
        if (RemoteSettings.HasKey(key = IDname + "_duration_cooltime"))
        {
            curInfo._duration_cooltime = RemoteSettings.GetFloat(key);
        }

    }

	void InitSummoneeInfoDictionary()
	{
		for (int i = 0; i < _summonee_info.Length; i++) 
		{
			// Duplicate IDs make Add throw, and the array must contain an ST_Eagle entry for the
			// next line.
			_summonee_dictionary.Add (_summonee_info [i]._ID, _summonee_info [i]);
		}
		max_height = (int)_summonee_dictionary[eSummoneeID.ST_Eagle]._max_height;
	}

	public void SetCurrentEagleLevel(int current_eagle_level)
	{
        // Height grows 0.5 per level from the base and caps at base + 5; e.g. base 10 gives 12 at
        // level 4 and 15 at level 12.
        int min = max_height;
		int max = min + 5;
		float conv =  current_eagle_level * 0.5f + min;
		if (conv >= max) 
		{
			conv = max;
		}
		// Overwrites the shared eagle entry, so the next eagle spawned gets this height and level.
		_summonee_dictionary[eSummoneeID.ST_Eagle]._max_height = conv;
		_summonee_dictionary [eSummoneeID.ST_Eagle]._level = current_eagle_level;
	}


	public int MyLevel
	{
		get { return _summonee_dictionary [eSummoneeID.ST_Eagle]._level; }
	}

	public void Summon(eSummoneeID selected)
	{
		// Any of these player states cancels the summon, with no effect played.
		if (GameManager.Instance.Jumper.IsDead) 
		{
			return;
		}

		if (GameManager.Instance.Jumper.IsBelow_ContinueHeight) 
		{
			return;
		}

		if (GameManager.Instance.Jumper.IsExploded) 
		{
			return;
		}

		if (CommonEffectManager.Instance) 
		{
			Vector3 pos = GameManager.Instance.Jumper.transform.position;
			pos += _effect_offset;
			CommonEffectManager.Instance.PlayEffect (eCommonEffect.CE_Summon_Eagle, pos);
		}

		// Both paths spawn at this manager's own position; a grounded player gets the summonee 0.2
		// seconds later.
		if (GameManager.Instance.Jumper.IsAirborne) 
		{
			InstantiateSummonee (selected, this.transform.position, Quaternion.identity);
		} 
		else 
		{
			StartCoroutine (Spawn_Delay (0.2f, selected));
		}
	}

	private IEnumerator Spawn_Delay(float seconds, eSummoneeID selected)
	{
		yield return new WaitForSeconds (seconds);
		InstantiateSummonee(selected, this.transform.position, Quaternion.identity);
	}

	private Vector3 _effect_offset = new Vector3 (0.2f, 0.5f, -0.5f);
	public void InstantiateSummonee(eSummoneeID selected, Vector3 pos, Quaternion rot)
	{
		GameObject summonee;
		// The pooled instance of the prefab must carry a Summonee component.
		summonee = PoolMan.Instance.SpawnItem( _summonee_dictionary[selected]._meshPrefab, pos, rot);
		summonee.GetComponent<Summonee> ().InitAttributes (_summonee_dictionary [selected]);
	}
}
