/*
 * Coin pickup that adds one coin on contact and returns to the pool. A coin with no stone below
 * drops one unit. Once the player is within 15 units, it either settles on a stone found below or
 * bobs up and down. While the player rides a summonee, coins that come within 10 units switch to
 * magnet mode and home in on the player. A second homing path, with decaying speed and a rising
 * turn rate, serves coins launched with custom speeds.
 */
using System.Collections;
using DG.Tweening;
using Lean.Localization;
using UnityEngine;

public class Item_Coin : Item
{
    /// <summary>
    /// Once set it stays true until the coin returns to the pool, so after the player leaves the
    /// summonee the coin snaps its heading straight at the player each frame instead of turning
    /// gradually.
    /// </summary>
    private bool _is_final_move_started = false;
    private bool _is_item_moving;
    private float _custom_move_speed;
    private float _custom_rotation_speed;
    private TrailRenderer _trail;

    /// <summary>
    /// Turn rate for the magnet slerp. _moveSpeed is overwritten each time MoveSpeed is read.
    /// </summary>
    private float _rotationSpeed = 12.0f;
    private float _moveSpeed = 12.0f;

    protected override void ProcessNoStonesBelow()
    {
        StartCoroutine(UpdateLazy_ActivateItemMovement());

        transform.Translate(Vector3.down);
    }    
    public override void PlayEffect_ItemCollection()
    {
        if ( CommonEffectManager.Instance )
        {
            CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Coin_Collection, this.transform);
        }
    }

    public override void PlaySound_ItemCollection()
    {
        if ( CommonSoundManager.Instance)
        {
            CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Coin, false);
        }
    }
    /// <summary>
    /// Counts the coin in saved data when a DataManager exists and in the run total, then hands the
    /// object back to the pool.
    /// </summary>
    public override void ProcessPlayerCollision()
    {
        if (DataManager.Instance)
        {
            DataManager.Instance.AddCoinAndSave(1, true);
        }

        Jumper.TotalCoinCollectedInGame += 1;

        PoolMan.Instance.DespawnItem(this.gameObject);
    }

    /// <summary>
    /// The guard stops repeated calls from stacking tweens. The tween loops forever between the
    /// current y and 3 units higher, 2 seconds each way, until DeActivateItemMovement kills it.
    /// </summary>
    protected override void ActivateItemMovement()
    {
        if (_is_item_moving) return;

        _is_item_moving = true;
        TweenParams param = new TweenParams().SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear);
        transform.DOMoveY( transform.position.y+3.0f, 2.0f).SetAs(param);
    }
    protected void DeActivateItemMovement()
    {
        transform.DOKill(false);
        _is_item_moving = false;
    }
    /// <summary>
    /// Each activation restarts the magnet poll and hides the trail.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        StartCoroutine(UpdateLazy_CheckMagnetMode());

        ShowTrail(false);
    }
    protected override void Reset_Back_To_Pool()
    {
        base.Reset_Back_To_Pool();

        // A collected coin goes back without its bob tween, and turns gradually when used again.
        DeActivateItemMovement();
        _is_final_move_started = false;
    }
    /// <summary>
    /// Checks once per second until the coin is less than 15 units ahead of the player, then acts
    /// once and stops. On a stone it moves to the stone's spawn height; otherwise it starts bobbing
    /// unless the player is riding a summonee.
    /// </summary>
    protected override IEnumerator UpdateLazy_ActivateItemMovement()
    {
        while(true)
        {
            yield return new WaitForSeconds(1.0f);

            if ( Player )
            {
                if ( transform.position.z - Player.position.z < 15.0f )
                {
                    if (Util.IsStoneBelow(transform.position))
                    {
                        Vector3 itemPos = transform.position;
                        itemPos.y = FindSpawnHeightOnStone();
                        transform.position = itemPos;
                    }
                    else 
                    {
                        if ( GameManager.Instance.Jumper.IsOnSummonee == false)
                        {
                            ActivateItemMovement(); 
                        }
                    }
                   yield break;
                }
            }
        }
    }
    /// <summary>
    /// Speeds up only when the summonee is faster than 12 and the player is already past the coin:
    /// a summonee at 20 gives 30. In every other case the speed is 12.
    /// </summary>
    protected float MoveSpeed
    {
        get
        {
            if( GameManager.Instance.Jumper.MySummonee )
            {
                if(GameManager.Instance.Jumper.MySummonee.MySpeed > 12.0f)
                {
                    if(GameManager.Instance.Jumper.transform.position.z > transform.position.z)
                    {
                        _moveSpeed = GameManager.Instance.Jumper.MySummonee.MySpeed + 10.0f;
                        return _moveSpeed;
                    }
                }
            }
            
            _moveSpeed = 12.0f;
            return _moveSpeed;
        }
    }
    private void ResetMoveSpeed()
    {
        _moveSpeed = 12.0f;
    }
    /// <summary>
    /// Polls every second normally and every 0.3 seconds while the player rides a summonee. The
    /// first time the coin is less than 10 units ahead during a ride, it turns on magnet mode,
    /// stops the bob tween and ends. Off the summonee it never triggers.
    /// </summary>
    protected IEnumerator UpdateLazy_CheckMagnetMode()
    {
        float update_delay = 1.0f;
        while(true)
        {
            yield return new WaitForSeconds(update_delay);

            if ( Player )
            {
                if ( GameManager.Instance && GameManager.Instance.Jumper.IsOnSummonee )
                {
                    update_delay = 0.3f;
                    if ( transform.position.z < Player.position.z + 10.0f )
                    {
                        _is_magnet_mode = true;

                        DeActivateItemMovement();

                        yield break;
                    }
                }
                else
                {
                    update_delay = 1.0f;
                }
            }
        }
    }

    /// <summary>
    /// Turns gradually toward the player while the ride lasts. Once the player leaves the summonee
    /// the heading snaps instead, and the coin then moves forward at MoveSpeed.
    /// </summary>
    protected override void UpdateMagnetMovement()
    {
        if(  GameManager.Instance.Jumper.IsOnSummonee == false )
        {
            _is_final_move_started = true;
        }

        if( _is_final_move_started )
        {
            transform.rotation = Quaternion.LookRotation(Player.position - transform.position);
        }
        else
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Player.position - transform.position), _rotationSpeed * Time.deltaTime);
        }
                    
        transform.position += transform.forward * Time.deltaTime * MoveSpeed;
    }

    public void SetInitialSpeedForRandomItem(float vel_move, float vel_rot)
    {
        _custom_move_speed = vel_move;
        _custom_rotation_speed = vel_rot;
    }

    /// <summary>
    /// The turn rate grows by 25 per second and snaps once it is above 8, while speed decays by 1
    /// per second down to a floor of 4. Starting at a turn rate of 3 and speed 6, the coin snaps
    /// after about 0.2 seconds and reaches the floor after 2 seconds.
    /// </summary>
    protected override void UpdateMagnetMovement_RandomItem()
    {
        if( _custom_rotation_speed > 8.0f)
        {
            transform.rotation = Quaternion.LookRotation(Player.position - transform.position);
        }
        else
        {
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Player.position - transform.position), _custom_rotation_speed * Time.deltaTime);
        }

        transform.position += transform.forward * Time.deltaTime * _custom_move_speed;

        _custom_move_speed -= 1.0f * Time.deltaTime;

        if( _custom_move_speed < 4.0f )
        {
            _custom_move_speed = 4.0f;
        }

        _custom_rotation_speed += 25.0f * Time.deltaTime;
    }

    private TrailRenderer MyTrail
    {
        get
        {
            if ( _trail == null)
            {
                _trail = GetComponentInChildren<TrailRenderer>();
            }

            return _trail;
        }
    }

    public void ShowTrail(bool val)
    {
        if ( MyTrail )
        {
            MyTrail.enabled = val;
        }
    }
}
