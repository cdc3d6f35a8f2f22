/*
 * A platform in a jumping game that can slide back and forth along _move_range, swing its heading,
 * dip when stepped on, spawn collectable items and, once triggered, count down and then explode,
 * fall or vanish. At Start, connectable stones within 1 unit on z link as front and back
 * neighbours. Self-destruct, bounce and movement then spread along that chain, each guarded by a
 * flag set before recursing. Countdowns and most coroutines advance only while GameManager reports
 * GS_Play. A periodic coroutine starts movement as the player approaches and removes stones the
 * player has passed by more than 4 units, and any destruction of a stone at the player's position
 * kills the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SteppingStone : MonoBehaviour
{
    /// <summary>
    /// When true, movement starts after a random delay of up to 10 s from Start or once the player
    /// is within a random 25 to 59 units; when false, only once the player is within 0.5 units
    /// short of the stone on z.
    /// </summary>
    [SerializeField] private bool _is_auto_trigger = true;
    [Header("-----------------------------")]
    [SerializeField] private bool _is_connectable = false;
    [Header("-----------------------------")]
    [Tooltip("stone will be destroyed in life time second if touched.")]
    [SerializeField] private float _life_time = 5f;
    /// <summary>
    /// SDT_Falling adds a Rigidbody and destroys after _time_to_die; any other value destroys at
    /// once. Applies only when no destroy effect is set, because Update calls TimesUp only then.
    /// </summary>
    [SerializeField] private eStoneDestroyType _destroy_type;
    [Tooltip("if true, let stones have different rotation initially.")]
    [SerializeField] private bool _random_initial_heading = false;
    [Header("-----------------------------")]
    [SerializeField] private GameObject _effect_destroy;
    /// <summary>
    /// Added to the life time to get the explosion delay, clamped at 0; e.g. life 5 and offset -0.5
    /// explode after 4.5 s.
    /// </summary>
    [SerializeField] private float _effect_time_offset = 0;
    [Tooltip("push away force after explosion")]
    [SerializeField] private float _push_player_force = 0;
    [Header("-----------------------------")]
    [Tooltip("stone dying warning color.")]
    [SerializeField] private Color _warning_color = Color.clear;
    [SerializeField] private Vector3 _effect_offset = new Vector3(0, 0, 0);
    [Header("-----------------------------")]
    [SerializeField] private bool _random_movement_start_direction = true;
    /// <summary>
    /// 0 marks a static stone, and ActivateMovement returns before doing anything. For unconnected
    /// stones with the random flag on it is overwritten with 1 or -1.
    /// </summary>
    [SerializeField, Range(-1, 1)] private int _move_start_direction = 1;
    [Tooltip("x = 1 means move horizontally from -1 meter to 1 meter.")]
    [SerializeField] private Vector3 _move_range = new Vector3(0, 0, 0);
    [SerializeField] private float _move_duration = 5f;
    [SerializeField] private float _rotation_duration = 2f;
    [Header("-----------------------------")]
    [SerializeField] private float _rotation_range = 0f;
    [Header("-----------------------------")]
    [SerializeField] private bool _no_bounce = false;
    [Header("-----------------------------")]
    [SerializeField] private eCollectableItemType[] _item_to_spawn_collectable;
    [SerializeField] private bool _allow_item_generator = true;

    private eItemPlacementState _eItemState;
    /// <summary>
    /// False while a dip tween runs; this blocks a second bounce and also ends the chain recursion
    /// when neighbours call back.
    /// </summary>
    private bool _bounce_finishied = true;
    /// <summary>
    /// Seconds of remaining life at which warnings begin; also the divisor for the shrinking
    /// warning interval.
    /// </summary>
    private float _currrent_time_to_show_effect = 3f;
    protected Renderer _renderer;
    /// <summary>
    /// Reduced in Update only during GS_Play, so leaving play also holds the countdown.
    /// </summary>
    protected float _life_current;
    protected float _life_max;
    protected SteppingStone _connected_stone_front;
    protected SteppingStone _connected_stone_back;
    protected bool _is_self_destroy_started;
    protected bool _is_falling_started;
    protected Item_Combo _attached_combo_item;
    protected bool _is_movement_activated;

    public bool IsConnectable => _is_connectable;
    public bool IsAutoTrigger => _is_auto_trigger;
    public bool AllowItemGenerator => _allow_item_generator;

    public eItemPlacementState ItemPlacementState
    {
        get
        {
            return _eItemState;
        }
        set
        {
            _eItemState = value;
        }
    }

    public float RotationRange => _rotation_range;

    public Item_Combo AttachedComboItem
    {
        get
        {
            return this._attached_combo_item;
        }
        set
        {
            this._attached_combo_item = value;
        }
    }

    public Renderer MyRenderer
    {
        get
        {
            if (_renderer == null)
            {
                _renderer = GetComponentInChildren<Renderer>();
            }
            return _renderer;
        }
    }

    private Transform _player;
    private Transform Player
    {
        get
        {
            // Re-queried by tag on each access while nothing is cached, so a player spawned later
            // is still found.
            if (_player == null && GameObject.FindGameObjectWithTag("Player") != null) { _player = GameObject.FindGameObjectWithTag("Player").transform; }
            return _player;
        }
    }

    private Transform _camera_jump;
    private Transform CameraJump
    {
        get
        {
            if (_camera_jump == null) { _camera_jump = GameObject.Find("Camera_Jump").transform; }
            return _camera_jump;
        }
    }

    public bool IsConnected => _connected_stone_back != null || _connected_stone_front != null;
    public bool IsMovingLeftRight => _move_range.x != 0;
    public bool IsMoving => _move_range != Vector3.zero;
    public bool IsRotating => _rotation_range > 0;

    public void StartSelfDestroySequence()
    {
        if (_is_self_destroy_started)
        {
            return;
        }

        // Set before touching neighbours: they call back into this stone, and the flag ends that
        // loop at once.
        _is_self_destroy_started = true;
        _life_current = _life_max = _life_time;
        if (_connected_stone_back)
        {
            _connected_stone_back.StartSelfDestroySequence();
        }

        if (_connected_stone_front)
        {
            _connected_stone_front.StartSelfDestroySequence();
        }

        if (_effect_destroy)
        {
            // With an effect set, this coroutine destroys the stone and Update's TimesUp path is
            // skipped.
            StartCoroutine(ShowEffect(_effect_destroy, Mathf.Max(0, _life_max + _effect_time_offset)));
        }

        if (_warning_color == Color.clear)
        {
            StartCoroutine(ShowWarningEffect());
        }
        else
        {
            StartCoroutine(ShowWarningColorEffect());
        }
    }

    IEnumerator ShowEffect(GameObject effect, float delay)
    {
        // Waits in scaled time whatever the game state is, then holds until play resumes; with no
        // player found it exits without destroying the stone.
        yield return new WaitForSeconds(delay);

        // Outside play the explosion waits until play goes on.
        while (GameManager.Instance == null || GameManager.Instance.gameState != eGameState.GS_Play)
        {
            yield return null;
        }

        if (Player == null)
        {
            yield break;
        }

        ControllerJumper jumper = Player.GetComponent<ControllerJumper>();
        jumper.StopJumpChargingEffect();

        if (effect)
        {
            // The explosion shows only if the player is less than 2.5 units past the stone on z:
            // stone z 10 with player z 12 gives 9.5 < 10 and explodes; player z 13 gives 10.5 and
            // the stone just disappears.
            if (Player.position.z - 2.5f < transform.position.z)
            {
                Instantiate(effect, transform.position + _effect_offset, Quaternion.identity);

                if (!jumper.IsOnSummonee && Player && _push_player_force != 0)
                {
                    // Only a player within 0.05 of the stone on both x and z is pushed.
                    if (Mathf.Abs(Player.position.x - transform.position.x) < 0.05f)
                    {
                        if (Mathf.Abs(Player.position.z - transform.position.z) < 0.05f)
                        {
                            jumper.ExplosionReaction(_push_player_force);
                        }
                    }
                }
                // The sound plays one frame after the effect spawns.
                yield return null;
                
                CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Explosion);
            }
        }
        // Reached with or without an explosion; OnDestroy then checks whether the player stood on
        // this stone.
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        // Runs for every destruction path, including the distance cleanup and a falling stone's
        // delayed destroy, so the player dies whenever Util.IsAlmostSame matches both positions
        // with tolerance 0.2 at that moment.
        if (Player && Util.IsAlmostSame(Player.position, transform.position, 0.2f))
        {
            Player.GetComponent<ControllerJumper>().Die();
        }
    }

    void StartSteppingReaction()
    {
        _bounce_finishied = false;

        // Dips 0.1 in 0.15 s, then rises 0.1 in 0.15 s from wherever the dip ended.
        transform.DOMove(transform.position + new Vector3(0, -0.1f, 0), 0.15f)
            .SetEase(Ease.OutExpo)
            .OnComplete(() =>
            {
                transform.DOMove(transform.position + new Vector3(0, 0.1f, 0), 0.15f)
                    .SetEase(Ease.InQuad)
                    .OnComplete(() =>
                    {
                        _bounce_finishied = true;
                    });
            });
    }

    public void StartBounceReaction()
    {
        if (_no_bounce) { return; }
        // Because StartSteppingReaction clears the flag before neighbours are called, their calls
        // back into this stone return here.
        if (!_bounce_finishied) { return; }

        StartSteppingReaction();

        if (_connected_stone_back)
        {
            _connected_stone_back.StartBounceReaction();
        }
        if (_connected_stone_front)
        {
            _connected_stone_front.StartBounceReaction();
        }
    }

    void Start()
    {
        CheckConnectedBlock();
        StartCoroutine(UpdateLazy());

        if (_random_initial_heading)
        {
            transform.Rotate(Vector3.up * UnityEngine.Random.Range(0f, 360f), Space.World);
        }

        // An empty array spawns nothing.
        if (_item_to_spawn_collectable.Length > 0) { CreateMyOwnItems(); }

        // UpdateLazy can also call ActivateMovement; whichever comes first runs and the other
        // returns on _is_movement_activated.
        if (IsAutoTrigger)
        {
            this.Invoke("ActivateMovement", UnityEngine.Random.Range(0f, 10f));
        }

        this.Invoke("ActivateRotation", UnityEngine.Random.Range(0f, 2f));
    }

    public void PauseMoving(bool pause)
    {
        // DOPause and DOPlay act on every tween targeting this transform, so dip and rotation
        // tweens pause with the slide.
        if (pause) { transform.DOPause(); }
        else { transform.DOPlay(); }
    }

    void CreateMyOwnItems()
    {
        Dictionary<int, GameObject> row_combo_obj = new Dictionary<int, GameObject>();
        for (int i = 0; i < _item_to_spawn_collectable.Length; i++)
        {
            eCollectableItemType eType = _item_to_spawn_collectable[i];
            if (eType == eCollectableItemType.none) { continue; }

            //하나만 나올수 있는 구조인데 이미 가지고 있으면 다시 생성할 필요가 없다.
            if (eType == eCollectableItemType.none
                || (eType == eCollectableItemType.character_i && DataManager.Instance.HaveItemCharacter_i())
                || (eType == eCollectableItemType.character_ii && DataManager.Instance.HaveItemCharacter_ii())
                || (eType == eCollectableItemType.character_iii && DataManager.Instance.HaveItemCharacter_iii())
            )
            {
                continue;
            }
            
            //이미 가지고있는 열쇠조각이 있으면 다시 생성하지 않는다.
            if (eType == eCollectableItemType.key && DataManager.Instance.CollectedKeyPieceCount > 0)
            {
                continue;
            }

            // Item 타입 정보를 가져오고
            ItemSpawnChannel sItem = ItemSpawnManager.Instance.DicCollectableItem[eType];
            GameObject item = sItem._item_prefab;
            float fOffsetHeight = sItem._offset_height;

            // 1개만 나오는 아이템이라고 캐쉬 정보에 셋팅한다.
            if (sItem._eItemPlacementProperty == eItemPlacementProperty.IPP_Exclusive)
            {
                this.ItemPlacementState = eItemPlacementState.IPS_NoMoreItem;
            }
            else if (sItem._eItemPlacementProperty == eItemPlacementProperty.IPP_Multiple)
            {
                this.ItemPlacementState = eItemPlacementState.IPS_HasItem;
            }

            // Stones behind z 0 still get the placement state set above, but no item object is
            // created for them.
            if (transform.position.z < 0) { continue; }
            Vector3 position = transform.position;
            // Items sit 0.5 above the stone plus the type's own offset; the same value is stored
            // on the Item as its offset from the stone base.
            position.y += 0.5f + fOffsetHeight;
            GameObject spawned = PoolMan.Instance.SpawnItem(item);
            spawned.transform.position = position;
            spawned.transform.Rotate(new Vector3(0, 180, 0));
            Item _item = spawned.GetComponentInChildren<Item>();
            _item.OffsetFromStoneBase = new Vector3(0, 0.5f + fOffsetHeight, 0);

            // Combo items need the player, since their count comes from the player's current combo
            // bonus unit; they are keyed by the stone's rounded z and handed to ItemSpawnManager
            // after the loop.
            if (eType == eCollectableItemType.combo)
            {
                ItemSpawnManager.Instance.AddToComboItemList(spawned);
                AttachedComboItem = spawned.GetComponent<Item_Combo>();
                AttachedComboItem.UpdateComboCount(Player.GetComponent<ControllerJumper>().CurrentComboBonusUnit);
                row_combo_obj.Add(Mathf.RoundToInt(transform.position.z), spawned);
            }
        }
        if (row_combo_obj.Count > 0)
        {
            ItemSpawnManager.Instance.UpdateItem_Combo(row_combo_obj);
        }
    }

    void ActivateMovement()
    {
        //단순 돌멩이면 리턴
        if (this._move_start_direction == 0) return;

        //이미 움직이고 있으면 리턴
        if (_is_movement_activated) return;

        _is_movement_activated = true;
        // A zero range means no movement. The stone stays marked as activated and never tries
        // again.
        if (_move_range == Vector3.zero)
        {
            return;
        }

        // Original position, later shifted to one end of the swing.
        Vector3 from_pos = transform.position;

        // This stone's flag is already set, so neighbours calling back return at once.
        if (_connected_stone_back)
        {
            _connected_stone_back.ActivateMovement();
        }
        if (_connected_stone_front)
        {
            _connected_stone_front.ActivateMovement();
        }

        // Connected stones keep their configured direction, so a chain moves in step.
        if (!IsConnected && _random_movement_start_direction)
        {
            if (UnityEngine.Random.Range(0, 100) < 50)
            {
                _move_start_direction = 1;
            }
            else
            {
                _move_start_direction = -1;
            }
        }

        var tween_param = new TweenParams().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        transform.DOMove(transform.position + _move_range*_move_start_direction, _move_duration).SetAs(tween_param);

        // The tween heads for from + range·dir while the stone jumps to from − range·dir; per the
        // tooltip, x = 1 from x 0 yoyos between -1 and 1, each leg taking _move_duration, looping
        // without end.
        from_pos -= _move_range * _move_start_direction;

        transform.position = from_pos;
    }

    GameObject CreatMarkerForRotationStone()
    {
        GameObject newObject = null;
    
        return newObject;
    }

    void ActivateRotation()
    {
        if (RotationRange <= 0) { return; }

        // The heading is moved back by half the range first: heading 90 with range 60 starts at 60
        // and then swings between 60 and 120, each way taking _rotation_duration.
        Vector3 to_rot = transform.rotation.eulerAngles;
        to_rot.y -= RotationRange * 0.5f;

        transform.rotation = Quaternion.Euler(to_rot);
        var tween_param = new TweenParams().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        // The rotation target is the shifted start plus the full range.
        transform.DORotate(new Vector3(0, to_rot.y + RotationRange, 0), _rotation_duration).SetAs(tween_param);
    }

    void Update()
    {
        if (GameManager.Instance.gameState == eGameState.GS_Play)
        {
            if (_is_self_destroy_started)
            {
                _life_current -= Time.deltaTime;
                // TimesUp can run on several frames once life is spent; the falling flag inside it
                // keeps the Rigidbody from being added twice.
                if (_life_current <= 0 && !_effect_destroy)
                {
                    TimesUp();
                }
            }
        }
    }

    bool _is_dead = false;
    public bool IsDead => _is_dead;

    const float _time_to_die = 10;

    void TimesUp()
    {
        _is_dead = true;
        
        if (_destroy_type == eStoneDestroyType.SDT_Falling)
        {
            if (!_is_falling_started)
            {
                _is_falling_started = true;
                MakeMeFall();
                // A falling stone is removed 10 s after it starts to fall.
                Destroy(gameObject, _time_to_die);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void MakeMeFall()
    {
        // A default Rigidbody uses gravity, so the stone drops.
        gameObject.AddComponent<Rigidbody>();
    }

    IEnumerator ShowWarningColorEffect()
    {
        // Starts at life/3, e.g. 5/3 for a 5 s life; a life time of 0 gives 0 and skips the loop.
        // Inside, the 0.11 floor keeps it positive, so the loop ends by leaving play or when the
        // stone's destruction stops the coroutine.
        float backward_duration = _life_current / _currrent_time_to_show_effect;

        while (backward_duration > 0)
        {
            if (GameManager.Instance == null || GameManager.Instance.gameState != eGameState.GS_Play) { yield break; }

            if (_life_current < _currrent_time_to_show_effect)
            {
                // Under 3 s left, the interval shrinks with remaining life: 1.5 s left gives 0.5
                // s, 0.2 s left is held at 0.11 s.
                backward_duration = Mathf.Max(0.11f, _life_current / _currrent_time_to_show_effect);
                Util.MaterialColorEffect(MyRenderer, _warning_color, 0.07f, backward_duration);
                yield return new WaitForSeconds(backward_duration);
            }
            yield return null;
        }
    }

    IEnumerator ShowWarningEffect()
    {
        float backward_duration = _life_current / _currrent_time_to_show_effect;

        while (backward_duration > 0)
        {
            //if stone is falling.
            if (_is_falling_started)
            {
                // Leaves the stone visible while it falls.
                RenderOn();
                yield break;
            }

            if (GameManager.Instance == null || GameManager.Instance.gameState != eGameState.GS_Play) { yield break; }

            if (_life_current < _currrent_time_to_show_effect)
            {
                // Hides the stone for 0.07 s per blink; blinks come closer as life drains, using
                // the same interval rule as the colour warning.
                RenderOff(0.07f);
                backward_duration = Mathf.Max(0.11f, _life_current / _currrent_time_to_show_effect);
                yield return new WaitForSeconds(backward_duration);
            }
            yield return null;
        }
    }

    void RenderOff(float duration)
    {
        MyRenderer.enabled = false;
        Invoke("RenderOn", duration);
    }

    void RenderOn()
    {
        MyRenderer.enabled = true;
    }

    IEnumerator UpdateLazy()
    {
        // During the tutorial, stones are neither started by distance nor removed behind the
        // player.
        if (TutorialManager.Instance.IsTutorialOn)
        {
            yield break;
        }

        // The integer overload excludes the upper bound, so each stone picks 25 to 59 units.
        float active_distance = UnityEngine.Random.Range(25, 60);

        while (true)
        {
            // Outside play this waits until play goes on.
            while (GameManager.Instance == null || GameManager.Instance.gameState != eGameState.GS_Play) { yield return null; }

            yield return new WaitForSeconds(0.5f);
            if (Player)
            {
                // Removes stones more than 4 units behind the player.
                if (Player.position.z > transform.position.z + 4)
                {
                    Destroy(gameObject);
                }
                else if (!IsAutoTrigger)
                {
                    // Starts once the player is within 0.5 units short of the stone on z, or past
                    // it.
                    if (Player.position.z + 0.5f > transform.position.z)
                    {
                        this.ActivateMovement();
                    }
                }
                else if (Player.position.z + active_distance > transform.position.z)
                {
                    this.ActivateMovement();
                }
            }
        }
    }

    private void CheckConnectedBlock()
    {
        // Runs once from Start, so neighbours must already be in the scene with colliders for the
        // raycasts to find them.
        if (!IsConnectable) { return; }

        _connected_stone_back = GetConnectedStone(Vector3.back);
        _connected_stone_front = GetConnectedStone(Vector3.forward);
    }

    SteppingStone GetConnectedStone(Vector3 direction)
    {
        // Casts 1 unit from the stone's centre and takes the first connectable stone other than
        // this one in the returned hits.
        RaycastHit[] hits = Physics.RaycastAll(transform.position, direction, 1, int.MinValue);

        foreach (RaycastHit hit in hits)
        {
            SteppingStone struck = hit.transform.GetComponent<SteppingStone>();
            if (struck && struck != this && struck.IsConnectable)
            {
                return struck;
            }
        }
        return null;
    }

    private bool _flag_center_hit = false;

    private Color _original_color;
    private Color _current_color;
    /// <summary>
    /// Returns false while a flash is still running, so repeated centre hits do not restart it.
    /// </summary>
    public bool HighlightForCenterHit()
    {
        if (_flag_center_hit == false)
        {
            _flag_center_hit = true;

            // Reads the colour from the first child renderer's material; UpdateMaterialColor later
            // writes to every material of that renderer.
            _original_color = MyRenderer.material.GetColor("_SColor");
            _current_color = _original_color;

            float _duration_forward = 0.05f;
            float _duration_backward = 1.0f;

            // The flash tweens _current_color, which starts at the original colour.
            MaterialColorEffect("_SColor", Color.white, _duration_forward, (bool obj) => {
                MaterialColorEffect("_SColor", _original_color, _duration_backward, (bool x) => { _color_update_end = true; });
            });

            // Must follow MaterialColorEffect, which clears _color_update_end; started earlier,
            // the coroutine would see the flag still true and stop at once.
            StartCoroutine(UpdateMaterialColor("_SColor"));
            return true;
        }
        return false;
    }

    private bool _color_update_end = true;
    /// <summary>
    /// Tweens only the _current_color field; the material changes only when UpdateMaterialColor
    /// copies that field each frame.
    /// </summary>
    public void MaterialColorEffect(string color_property_name, Color targetColor, float duration, Action<bool> callback)
    {
        _color_update_end = false;

        DOTween.To(() =>
                _current_color,
            x => _current_color = x,
            targetColor,
            duration)
            .OnComplete(() =>
            {
                callback(true);
            });
    }

    IEnumerator UpdateMaterialColor(string color_property_name)
    {
        while (true)
        {
            // Set only by the fade-back callback, after which the next centre hit is accepted.
            if (_color_update_end)
            {
                _flag_center_hit = false;
                yield break;
            }

            for (int i = 0; i < MyRenderer.materials.Length; i++)
            {
                MyRenderer.materials[i].SetColor(color_property_name, _current_color);
            }
            yield return null;
        }
    }
}


/// <summary>
/// Holds a stone set name and two float positions, with no behaviour of its own.
/// </summary>
public class ActivedStoneInfo
{
    public string stone_set_name;
    public float start_pos;
    public float end_pos;
}
