/*
 * Spawns Crain figures and coins scattered around a spawn point and keeps them in two lists so
 * they can later be paused, resumed or destroyed as a group. Start creates both lists, so
 * SpawnCharacters, PauseCharacters, ResumeCharacters and RemoveCharacters all depend on it having
 * run first. RemoveCharacters clears the lists, so a later spawn begins with no tracked objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CharacterSpawner : Singleton_Destroy<CharacterSpawner>
{
    private List<GameObject> _spawned_character;
    private List<GameObject> _spawned_coin;

    public GameObject CharacterSpwanPosObj;
    public GameObject CoinObj;

    public int _spawn_coin_amount = 20;
    public int _offset = 1;
    public float _coin_y_pos = -2.1f;

    public RangeInt _has_character_spawn_amount;
    
    private TrailRenderer _trail_renderer;

    public static CharacterSpawner Instance
    {
        get
        {
            return Singleton_Destroy<CharacterSpawner>.InstanceBase;
        }
    }

    void Start()
    {
        _spawned_character = new List<GameObject>();
        _spawned_coin = new List<GameObject>();

        // A RangeInt is a start plus a length, so end is 5. The integer Random.Range excludes its
        // maximum, so an owned character spawns 2 to 4 copies. This replaces any value set in the
        // inspector.
        _has_character_spawn_amount = new RangeInt(2, 3);
    }

    public void SpawnCharacters()
    {
        for (int i = 0; i < CharacterGenerator.Instance.AllCharacters.Length; i++)
        {
            Character character = CharacterGenerator.Instance.AllCharacters[i];

            // Only characters whose acquire condition is Condition_Crain get spawned, and box and
            // balloon-only characters are skipped.
            if (character.ID == eCharacterID.Char_Box) continue;
            if (character.IsBalloonOnly == true) continue;
            if (character.CharacterAcquireCondition != eCharacterAcquireCondition.Condition_Crain) continue;

            // A character the player does not own spawns exactly once.
            int spawn_amount = 1;
            if (DataManager.Instance.DoIHaveThisCharacter(character.ID))
            {
                spawn_amount = Random.Range(_has_character_spawn_amount.start, _has_character_spawn_amount.end);
            }
            for (int j = 0; j < spawn_amount; j++)
            {
                // The integer Random.Range(-5, 5) gives whole-unit offsets from -5 to 4 on x and
                // z, and the y value stays at the spawn point's height.
                Vector3 pos = new Vector3(CharacterSpwanPosObj.transform.position.x + 
                Random.Range(-5, 5), 
                CharacterSpwanPosObj.transform.position.y, 
                CharacterSpwanPosObj.transform.position.z + 
                Random.Range(-5, 5));
                GameObject figure = Instantiate(character.MeshPrefab, pos, Quaternion.identity);
                CrainCharacter crain_character = figure.AddComponent<CrainCharacter>();
                crain_character.CharacterID = character.ID;
                // Each mesh prefab needs an Animator somewhere in its children, because this line
                // uses the result without a check.
                figure.GetComponentInChildren<Animator>().gameObject.AddComponent<AnimationEventHandler>();

                // The trail is switched off at spawn. The field keeps only the most recently
                // spawned figure's trail.
                _trail_renderer = figure.GetComponentInChildren<TrailRenderer>();
                if(_trail_renderer)
                    _trail_renderer.enabled = false;
                _spawned_character.Add(figure);
            }
        }

        for (int i = 0; i < _spawn_coin_amount; i++)
        {
            Vector3 pos = new Vector3(CharacterSpwanPosObj.transform.position.x + 
            Random.Range(-5, 5), 
            CharacterSpwanPosObj.transform.position.y, 
            CharacterSpwanPosObj.transform.position.z + 
            Random.Range(-5, 5));
            // Coins get a second offset of -2 to 1, so they land from -7 to 5 units from the spawn
            // point, at the fixed _coin_y_pos height.
            GameObject coin = Instantiate(CoinObj, 
            new Vector3(pos.x + Random.Range(-2, 2), 
            _coin_y_pos, 
            pos.z + Random.Range(-2, 2)), 
            Quaternion.identity);
            _spawned_coin.Add(coin);
        }
    }

    public void RemoveCharacters()
    {
        foreach (var item in _spawned_character)
        {
            Destroy(item);
        }
        _spawned_character.Clear();

        foreach (var item in _spawned_coin)
        {
            Destroy(item);
        }
        _spawned_coin.Clear();
    }

    public void PauseCharacters()
    {
        foreach (var item in _spawned_character)
        {
            // Every tracked figure received a CrainCharacter when it was spawned, so this lookup
            // matches that component.
            CrainCharacter crain_character = item.GetComponent<CrainCharacter>();
            crain_character.SetMovingPause = true;
        }
    }

    public void ResumeCharacters()
    {
        foreach (var item in _spawned_character)
        {
            CrainCharacter crain_character = item.GetComponent<CrainCharacter>();
            crain_character.SetMovingPause = false;
        }
    }

    void Update()
    {
        
    }
}
