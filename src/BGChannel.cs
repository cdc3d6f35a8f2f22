/*
 * Holds serializable settings for one background channel: the prefabs to pick from and the z
 * length of each unit. It also holds the running z positions of the next unit and of the unit
 * placed most recently.
 */
using UnityEngine;

[System.Serializable]
public class BGChannel{

    public GameObject[] _unit_prefabs;
    public float _length;
    private float _next_unit_spawn_position_z;
    private float _current_unit_closest_z;

    public float NextSpawnPositionZ {
        get { return _next_unit_spawn_position_z; }
        set { _next_unit_spawn_position_z = value; }
    }

    public float CurrentUnitClosest_Z {
        get { return _current_unit_closest_z; }
        set { _current_unit_closest_z = value; }
    }

}
