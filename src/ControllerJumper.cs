using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Events;
using UnityEngine.Analytics;

[RequireComponent( typeof(CharacterController) )]
public class ControllerJumper : MonoBehaviour
{
	protected eMouseButtonState _buttonState = eMouseButtonState.MBS_None;
	protected Animator _animator = null;
	protected Rigidbody _rb = null;
	protected GameDynamics _dynamics = null;
	CharacterController _controller = null;
	CharacterSound _sounds = null;

	Vector3 _moveVector = Vector3.zero;
	Vector3 _velocity = Vector3.zero;
	bool _b_effect_level_completed = false;
	int _distance_current = 0;
	float _speed_vertical = 0;
	float _elapsed_time_pressed = 0.0f;
	bool _dead = false;
	float _position_z_before_jump = 0;
	int _score_current = 0;
    int _cur_combo_bonus_unit = 0;
    protected int _cur_combo_perfect = 0;

    private const int MAX_TUTORIAL_Z_POS = 30;
    private const int HIGH_JUMP_BONUS = 2;
    private const float VerticalVelocityLimitForFalling = -20f;

    UnityEvent _myEvent_Death = null;
    UnityAction _actions_death = null;

    public float ElapsedTimePressedForJump
    {
        get
        {
            return _elapsed_time_pressed;
        }
    }

    public bool IsDead
    {
        get
        {
            return _dead;
        }
    }

    public int MyPerfectComboCurrent
    {
        get
        {
            return _cur_combo_perfect;
        }
    }

    public int MyScoreCurrent
    {
        get
        {
            return _score_current;
        }
    }

    public int MyDistanceCurrent()
    {
        return _distance_current;
    }

    bool _is_exploded = false;
    public bool IsExploded
    {
        get
        {
            return _is_exploded;
        }
    }

    public bool IsBelow_ContinueHeight
    {
        get
        {
            return transform.position.y < Height_Continue;
        }
    }

    bool _can_hit_item_balloon = true;
    public bool CanHitItemBalloon
    {
        get
        {
            return _can_hit_item_balloon;
        }
    }

    protected TrailRenderer _trail_renderer = null;

    protected PPInput _game_input = null;
	public virtual PPInput GameInput
	{
		get
		{
			if( _game_input == null )
			{
				_game_input = new PPInput_Touch();
			}
			return _game_input;
		}
	}

    AutoInput _auto_input = null;
    AutoInput AutoInput
    {
        get
        {
            if (_auto_input == null)
            {
                _auto_input = GetComponent<AutoInput>();
            }
            return _auto_input;
        }
    }

    protected Rigidbody RB
    {
        get
        {
            if( _rb == null )
            {
                _rb = GetComponentInParent<Rigidbody>();
            }
            return _rb;
        }
    }

    protected Animator MyAnimator
	{
		get
		{
			if( _animator == null )
			{
				_animator = GetComponentInChildren<Animator>();
			}
			return _animator;
		}
	}

	protected CharacterController MyCharacterController
	{
		get
		{
			if( _controller == null )
			{
				_controller = GetComponent<CharacterController>();
			}
			return _controller;
		}
	}

	protected GameDynamics MyCharacterDynamics
	{
		get
		{
            return GameDynamics.Instance;
		}
	}

	public CharacterSound MySound
	{
		get
		{
			if( _sounds == null )
			{
				_sounds = GetComponent<CharacterSound>();
			}
			return _sounds;
		}
	}

    protected TrailRenderer MyTrailRenderer
    {
        get
        {
            if (_trail_renderer == null)
            {
                _trail_renderer = GetComponentInChildren<TrailRenderer>();
            }
            return _trail_renderer;
        }
    }

    public int CurrentComboBonusUnit
    {
        get
        {
            return _cur_combo_bonus_unit;
        }
    }

    bool _can_move = true;
    public bool CanMove
    {
        get
        {
            return _can_move;
        }
        set
        {
            _can_move = value;
        }
    }

    public float Height_Continue
    {
        get
        {
            if (LevelManager.Instance)
            {
                return LevelManager.Instance.GetHeight_Continue();
            }
            return -1.0f;
        }
    }

    public float Height_Death
    {
        get
        {
            if (LevelManager.Instance)
            {
                return LevelManager.Instance.GetHeight_Death();
            }
            return -2.0f;
        }
    }

    void Start()
    {
        Init();
    }

    protected virtual void Init()
    {
        if (_myEvent_Death == null)
        {
            _myEvent_Death = new UnityEvent();
        }
        _actions_death += GameManager.Instance.Event_PlayerDeath;
        _myEvent_Death.AddListener(_actions_death);

        _score_current = 0;
		_cur_combo_bonus_unit = 0;
        _cur_combo_perfect = 0;

        if (DataManager.Instance)
        {
            DataManager.Instance.SetLastBonusScore(0);
        }

        InitFacingRotationValues();
        _jump_high_threshold = GameDynamics.Instance.JumpMax * 0.55f;

        _distance_current = 0;

        _vibration_pattern[1] = DataManager.Instance.GetVibrationLevel() * 10;
        _vibration_pattern[2] = (6 - DataManager.Instance.GetVibrationLevel()) * 20;

        if (!DataManager.Instance.IsStageMode() && !TutorialManager.Instance.IsTutorialOn)
        {
            StartCoroutine(co_DisplaySocialCompetitors());
        }

        if (GameManager.Instance.IsPlayByVideoAds)
        {
            GameManager.Instance.CountPlayByVideoAds();
            UI_Manager.Instance.uiList.goPlayUI.onClick_Fade();
        }

        count_help_line = number_of_help_line;
    }

    IEnumerator co_DisplaySocialCompetitors()
    {
        if (!Util.IsInternetOnline)
        {
            yield break;
        }

        yield return new WaitForSeconds(2f);

        if (Social.Active.localUser.authenticated)
        {
#if UNITY_ANDROID
            ApplicationSetup.Instance.MySocialManager.DisplayCompetitors();
#endif
        }
    }

    CharacterMovementDrawing _movement_marker = null;
    CharacterMovementDrawing MovementMarker
    {
        get
        {
            if( _movement_marker == null )
            {
                _movement_marker = GetComponent<CharacterMovementDrawing>();
            }

            return _movement_marker;
        }
    }

    public void ShowCharacterMovementMarker(bool val)
    {
        MovementMarker.ShowMarker = val;
    }

    private const int number_of_help_line = 10;

    int count_help_line = number_of_help_line;
    int _jump_force_up_down_factor = 1;
    public void ShowcharacterMovementDefault()
    {
        if (!MovementMarker.ShowMarker)
        {
            if ((count_help_line > number_of_help_line - GameDynamics.Instance.AmountForHelperLine))
            {
                MovementMarker.ShowMarkerByCount(count_help_line);
                count_help_line--;
            }
            else
            {
                MovementMarker.ShowMarkerDefault = false;
            }
        }
    }

    bool _is_charging = false;
    public bool IsCharging
    {
        get
        {
            return _is_charging;
        }
    }

	public void StopJumpChargingEffect()
	{
        if (!_b_effect_level_completed)
        {
            MySound.Stop_Charging();
        }

        if (DataManager.Instance && DataManager.Instance.IsVibrationOn())
        {
            Vibration.Cancel();
        }

        _is_charging = false;
    }

    public void StartJumpChargingEffect()
    {
        if (!_b_effect_level_completed)
        {
            MySound.Play_Charging();
        }

        if (DataManager.Instance && DataManager.Instance.IsVibrationOn())
        {
            Vibration.Vibrate(_vibration_pattern, 0);
        }

        _is_charging = true;
    }

    protected bool _is_continue_play_asked = false;

    public void KillMe()
	{
        if (_dead)
        {
            return;
        }

        _myEvent_Death.Invoke();

        _dead = true;                           // 캐릭터 죽었다. 
        LogForDeadPosition();

        GameManager.Instance.gameState = eGameState.GS_UI;
		if( UI_Manager.Instance )
		{
			UI_Manager.Instance.Set_State( UI_State.Result );
		}

		GameManager.Instance.gameContinueState = eVideoForContinueGameState.VFCGS_READY;

        SendAnalyticsEventForGameEndInfo();

        if ( DataManager.Instance.IsStageMode() == false && ApplicationSetup.Instance )
        {
            ApplicationSetup.Instance.MySocialManager.ReportScore(DataManager.Instance.MyHighScore);
        }

        StopJumpChargingEffect();

        if ( MyScoreCurrent >= GameDynamics.Instance.MinimumScoreToCountPlayNumber )
        {
            GameManager.Instance.PlusPlayCountForInterstitial();
        }

        if ( DataManager.Instance )
        {
            DataManager.Instance.PlusGamePlayNumber();
            DataManager.Instance.CheckLevelUpConditionStep();
        }

        if (GameManager.Instance.CurrentEagleLevel == 5)
        {
            DataManager.Instance.ConditionGoldenEagleNum++;
        }

        GameManager.Instance.ResetHelperLineeByAdsTimer();
        count_help_line = number_of_help_line;
    }

    protected void ResetJumpProperty()
    {
        _speed_vertical = 0.0f;
        _elapsed_time_pressed = 0.0f;
        _velocity = Vector3.zero;

        _hit_stone = null;
        _hit_stone_prev_position = Vector3.zero;
    }

    public void AskBeforeKillMe()
    {
        GameManager.Instance.gameState = eGameState.GS_UI;
        if (UI_Manager.Instance)
        {
            UI_Manager.Instance.Set_State(UI_State.Result_Continue);
        }

        ResetJumpProperty();

        RemoveExplosionSetup();
        StopJumpChargingEffect();
        
        StartCoroutine(UpdateForSecondChance());
    }

    IEnumerator UpdateForSecondChance()
    {
        while (true)
        {
            yield return null;

            switch (GameManager.Instance.gameContinueState)
            {
                case eVideoForContinueGameState.VFCGS_FINISHED:
                    {
                        if (UI_Manager.Instance)
                        {
                            UI_Manager.Instance.Set_State(UI_State.Pause);
                        }

                        MoveCharacterToSafePlace();
                        _is_exploded = false;

						MyAnimator.SetBool("jump_ready", false);
                        Time.timeScale = 1.0f;

                        _hit_collider_prev = null;
                        gameObject.layer = 30;

                        yield return null;

                        GameObject.Find("Pause UI").GetComponent<Comp_Pause>().onClick_Resume();
                        RandomBalloonManager.Instance.ResumeBalloonItem();

                        DataManager.Instance.ConditionContinueGameNum++;
                        yield break;
                    }
                case eVideoForContinueGameState.VFCGS_READY:
                case eVideoForContinueGameState.VFCGS_STARTED:
                    {
                        continue;
                    }
                case eVideoForContinueGameState.VFCGS_TIMEOVER:
                    {
                        GameManager.Instance.gameState = eGameState.GS_Play;
                        if (UI_Manager.Instance)
                        {
                            UI_Manager.Instance.Set_State(UI_State.Game);
                        }
                        yield break;
                    }
                case eVideoForContinueGameState.VFCGS_CANCELED:
                    {
                        GameManager.Instance.gameState = eGameState.GS_Play;
                        yield break;
                    }
                default:
                    {
                        continue;
                    }
            }
        }
    }

    void LogForDeadPosition() // analytics for analyzing appricated data. 
    {
        if (DataManager.Instance.IsStageMode())
        {
            return;
        }

        if (_center_hit_stone_prev)
        {
            Debug.Log("jump stone");
            Debug.Log(_center_hit_stone_prev.transform.parent.name);
            Debug.Log(_center_hit_stone_prev.transform.localPosition.z);
        }
        else
        {
            Debug.Log("no stone");
        }

        float from = transform.position.z - 0.5f;
        float to = from + 10f;
        SteppingStone nearestStone = FindNearestStone(from, to);
        if (nearestStone)
        {
            Debug.Log("destination stone");
            Debug.Log(nearestStone.transform.parent.name);

            if (_center_hit_stone_prev)
            {
                Debug.Log(transform.position.z - _center_hit_stone_prev.transform.position.z);
            }    
        }
        else
        {
            Debug.Log("no near stone");
        }


        if (_center_hit_stone_prev)
        {
            IDictionary<string, object> eventParameters = new Dictionary<string, object>()
            {
                { "I_DEATH_JUMP_STONE", _center_hit_stone_prev.transform.parent.name},
                { "I_DEATH_JUMP_STONE_POS", _center_hit_stone_prev.transform.localPosition.z},
                { "I_DEATH_JUMP_DEST_STONE", nearestStone.transform.parent.name},
                { "I_DEATH_JUMP_DISTANCE",  transform.position.z - _center_hit_stone_prev.transform.position.z},
            };
            UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.E_GAME_DEATH.ToString(), eventParameters);
        }
    }

    public static SteppingStone FindNearestStone(float fromZ, float toZ)
    {
        int nearestIndex = 0;
        bool found = false;
        SteppingStone[] stones = FindObjectsOfType<SteppingStone>();
        for (int i = 0; i < stones.Length; i++)
        {
            if (stones[i].transform.position.z > fromZ)
            {
                if (stones[i].transform.position.z < toZ)
                {
                    if (found && stones[nearestIndex].transform.position.z < stones[i].transform.position.z)
                    {
                        continue;
                    }
                    else if (!found || stones[nearestIndex].transform.position.z > stones[i].transform.position.z)
                    {
                        nearestIndex = i;
                    }

                    if (stones[nearestIndex].transform.position.y > stones[i].transform.position.y)
                    {
                        nearestIndex = i;
                    }
                    found = true;
                }
            }
        }

        return stones[nearestIndex];
    }

    void MoveCharacterToSafePlace()
    {
        float from = transform.position.z - 0.5f;
        float to = from + 10f;
        Vector3 p = Util.FindNearestStonePositionBetweenZ(from, to);
        transform.position = new Vector3(p.x, p.y + 1.5f, p.z);
        _hit_stone_prev_position = Vector3.zero;

        Util.PauseMovingStonesBetweenZ(from, to, true);
        StartCoroutine(ResumeMovingStones());
    }

    IEnumerator ResumeMovingStones()
    {
        while (UI_Manager.Instance.GetState() == UI_State.Pause)
        {
            yield return null;
        }

        float startZ = transform.position.z - 0.5f;
        float endZ = startZ + 10f;
        Util.PauseMovingStonesBetweenZ(startZ, endZ, false);
    }

    void SendAnalyticsEventForGameEndInfo()
    {
        if (DataManager.Instance == null ||
            UnityAnalyticsManager.Instance == null)
        {
            return;
        }

        eTheme theme = LevelManager.Instance.GetCurrentThemeType();
        IDictionary<string, object> eventParameters = new Dictionary<string, object>()
        {
            { "I_TOTAL_SCORE_" + theme.ToString(), MyScoreCurrent.ToString()},
            { "I_ADDED_COIN_GAMEPLAY_" + theme.ToString(), _total_coin_collected_in_game.ToString()},
            { "I_TOTAL_COINS", DataManager.Instance.Coin.ToString()},
        };
        UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.E_GAME.ToString(), eventParameters);
    }

    void Update()
    {
        if (LevelManager.Instance && !LevelManager.Instance.FadeInEnded)
        {
            return;
        }

        if (GameManager.Instance.gameState != eGameState.GS_Play &&
            _dead == false
           )
        {
            return;
        }

        if (UI_Manager.Instance &&
            UI_Manager.Instance.GetState() == UI_State.Pause)
        {
            return;
        }

        if (_dead)
        {
            if (transform.position.y < -100f)
            {
                return;
            }
        }


        if ( MyCharacterController.enabled )
        {
            Update_AnimationState();
            Update_Velocity();
        }

        Update_Rotation();
        UpdateRotationGuidingMarker();

        if (_hit_stone == null)
        {
            if (transform.position.y < 0.0f)
            {
                MyAnimator.SetBool("jump_landing", false);
                MyAnimator.SetBool("jump_ready", true);
                MyAnimator.SetBool("jump_start", true);
            }
        }

        UpdateFallingState();

        if (_is_on_summonee)
        {
            if (transform.position.z > (_move_event_position_prev + 0.8f))
            {
                CharacterMoveEvent();
            }
        }
    }

    protected virtual void UpdateFallingState()
    {
        if (transform.position.y < Height_Death)
        {
            if (_dead == false)
            {
                UpdateScoreBackToLast();
            }

            KillMe();
        }
        else
        {
            if (_is_continue_play_asked == false &&
                transform.position.y < Height_Continue &&
                GameManager.Instance.IsNeedToContinuePopup()
               )
            {
                UpdateScoreBackToLast();
                _is_continue_play_asked = true;
                _can_hit_item_balloon = false;

                MySound.Play_Death();
                AskBeforeKillMe();

                MyAnimator.SetBool("jump_high", false);
                MyAnimator.SetBool("jump_fly", false);
				MyAnimator.SetBool("jump_ready", false);
                MyAnimator.SetBool("go_idle", true);
            }
            else
            {
                UpdateScore();
            }
        }
    }	

	void Update_Velocity()
	{
		_moveVector = transform.TransformDirection( Vector3.forward );

		if( _hit_stone != null )
		{
			_speed_vertical = 0.0f;

            if (GameDynamics.Instance.SteppingStoneCenterSnap ||
                _landing_successful == false && _elapsed_time_pressed <= MyCharacterDynamics.JumpMin)
            {
                // 착지 지점이 어긋나서 착지했을 경우, 땅을 중심으로 끌어당기는 기능
                if (Mathf.Abs(_hit_stone.position.z - transform.position.z) < 0.1f)
                {
                    _landing_successful = true;
                }
                SnapPoint(_hit_stone);
            }
            else
            {
                _landing_successful = true;

                SteppingStone s = _hit_stone.GetComponent<SteppingStone>();
                if (s.IsMoving)
				{
					float pos_x = 0;
					float pos_z = 0;

                    Vector3 pos_delta = _hit_stone.position - _hit_stone_prev_position;
                    if (Vector3.zero == _hit_stone_prev_position || pos_delta == Vector3.zero)
					{
                        transform.position = new Vector3(_hit_stone.position.x, transform.position.y, transform.position.z);
                        _speed_vertical -= MyCharacterDynamics.Gravity * Time.deltaTime;
						MyCharacterController.Move( new Vector3( 0, _speed_vertical, 0 ) );
					}
					else
					{
						pos_x = pos_delta.x + transform.position.x;
						pos_z = pos_delta.z + transform.position.z;

                        transform.position = new Vector3(pos_x, transform.position.y, pos_z);
                        _speed_vertical -= MyCharacterDynamics.Gravity * Time.deltaTime;
						MyCharacterController.Move( new Vector3( 0, _speed_vertical, 0 ) );
					}

					_hit_stone_prev_position = _hit_stone.position;
				}
				else
				{
                    transform.position = new Vector3(0, transform.position.y, transform.position.z);
                    _speed_vertical -= MyCharacterDynamics.Gravity * Time.deltaTime;
					MyCharacterController.Move( new Vector3( 0, _speed_vertical, 0 ) );
				}
			}
		}
		else
		{
            if (transform.position.y < Height_Death || !CanMove)
            {
                _moveVector.x = 0;
                _moveVector.z = 0;
                _velocity.z = 0;
            }

			if( MyCharacterDynamics.IsMinJumpActive && _elapsed_time_pressed <= MyCharacterDynamics.JumpMin )
			{
				_velocity = _moveVector * _elapsed_time_pressed / MyCharacterDynamics.MinJumpHorizontalVelocityFactor;

				if( _doJump )
				{
					_speed_vertical = MyCharacterDynamics.Gravity * MyCharacterDynamics.MinJumpAirTime;
					_doJump = false;
				}

				_speed_vertical -= 30 * Time.deltaTime;
			}
            else
			{
                if (_elapsed_time_pressed > 0)
                {
                    _velocity = _moveVector * MyCharacterDynamics.JumpHorizontalSpeed;
                }

                float air_time = _elapsed_time_pressed * MyCharacterDynamics.JumpAirTimeFactor;

                if (_doJump)
                {
                    _speed_vertical = 0.5f * MyCharacterDynamics.Gravity * (air_time);
                    _doJump = false;
                }

                if (_speed_vertical > VerticalVelocityLimitForFalling)
                {
                    _speed_vertical -= MyCharacterDynamics.Gravity * Time.deltaTime;
                }
            }

            _velocity.y = _speed_vertical;

            if (_b_effect_level_completed)
            {
                _velocity.z = 0;
                _velocity.x = 0;
            }

			MyCharacterController.Move( _velocity * Time.deltaTime );
		}
    }

    private bool IsUpperUIZoneTouched
    {
        get
        {
            if (DataManager.Instance.IsStageMode() && GameInput.Auto_Down)
            {
                return false;
            }

            return GameInput.IsPointerOverUIObject();
        }
    }

    void Update_AnimationState()
	{
        if (_dead)
        {
            return;
        }

        if (GameInput.GetInputDown() && IsUpperUIZoneTouched)
        {
            if (_buttonState == eMouseButtonState.MBS_HeldDown)
            {
                StopJumpChargingEffect();
                JumpCancel();
            }
            return;
        }

        if (_hit_stone != null)
        {
            if (GameInput.GetInputUp() && _buttonState != eMouseButtonState.MBS_Up)
            {
                if (MyAnimator.GetBool("jump_ready"))
                {
                    JumpNow();
                    StopJumpChargingEffect();
                    MySound.Play_Jump();
                }
            }
            else if (GameInput.GetInputDown() && _buttonState != eMouseButtonState.MBS_Down)
            {
                if (_hit_stone)
                {
                    JumpBegin();
                    GameManager.Instance.Jump_Begin();

                    StartJumpChargingEffect();

                    ShowcharacterMovementDefault();
                }
            }
            else if (GameInput.GetInputHeldDown())
            {
                if (MyAnimator.GetBool("jump_ready"))
                {
                    JumpCharging();
                }
            }
        }

        if (_hit_stone != null && _hit_stone != _hit_stone_prev)
        {
            _hit_stone_prev_position = Vector3.zero;
            ProcessLanding();
        }
        _hit_stone_prev = _hit_stone;
	}

    bool _is_rotation_guiding_marker_active = false;
    bool _is_rotation_guiding_marker_active_prev = false;

    void Update_Rotation()
    {
        _is_rotation_guiding_marker_active = false;
        BlankSpaceMarkerGenerator.Instance.ShowBlankMarkerNow(false);

        if (_hit_stone == null)
        {
            return;
        }

        SteppingStone s = _hit_stone.GetComponent<SteppingStone>();
        if (s == null)
        {
            return;
        }

        if (_hit_stone != _hit_stone_prev)
        {
            _rot_stone_start = s.transform.rotation.eulerAngles;
            _rot_jumper_start = _rot_stone_start;
        }

        if (s.RotationRange > 0f)
        {
            Vector3 rot_delta = s.transform.rotation.eulerAngles - _rot_stone_start;

            Vector3 rot_target = _rot_jumper_start + rot_delta;
            transform.rotation = Quaternion.Euler(rot_target);

            _is_rotation_guiding_marker_active = true;
            BlankSpaceMarkerGenerator.Instance.ShowBlankMarkerNow(true);
        }
    }

    public void ResetCharacterRotation()
    {
        transform.rotation = Quaternion.identity;
    }

    private void UpdateRotationGuidingMarker()
    {
        if (_is_rotation_guiding_marker_active)
        {
            BlankSpaceMarkerGenerator.Instance.UpdateRotation();
            BlankSpaceMarkerGenerator.Instance.UpdatePosition();
        }
        else if (_is_rotation_guiding_marker_active_prev)
        {
            BlankSpaceMarkerGenerator.Instance.ResetRotation();
        }


        _is_rotation_guiding_marker_active_prev = _is_rotation_guiding_marker_active;
    }

    protected virtual void ProcessLanding()
    {
		MyAnimator.SetBool("jump_start", false);
		MyAnimator.SetBool("jump_landing", true);
		transform.rotation = Quaternion.identity;

        SteppingStone s = _hit_stone.GetComponent<SteppingStone>();
        if (s)
        {
            if (s.RotationRange == 0f)
            {
                UpdateCharacterFacing(0.4f);
            }

            if (transform.position.z > 0 && _hit_stone != _center_hit_stone_prev)
            {
                if (CheckLandingAccuracy(_hit_stone))
                {
                    _cur_combo_perfect++;

                    MySound.Play_Landing_Perfect();
                    ShowCenterHit();
                    Vibrate_PerfectCombo();

                    UI_Manager.Instance.UpdatePerfectEffectUI();

                    DataManager.Instance.ConditionJumpPerfectlyNum++;
                }
                else
                {
                    _cur_combo_perfect = 0;
                    ShowSideHit();
                }
            }
        }

        _center_hit_stone_prev = _hit_stone;

		MySound.Play_Landing();

		Invoke( "HideTrail", 0.4f );
        StartCoroutine(co_UpdateScore());

        if (DataManager.Instance)
        {
            DataManager.Instance.PlusJumpNumber();
        }
    }

    protected IEnumerator co_UpdateBlankMarkerLanding()
    {
        while (!_landing_successful)
        {
            yield return null;
        }

        BlankSpaceMarkerGenerator.Instance.UpdateBlankMarker_Landing();
    }

    protected void HideTrail()
	{
        if (_hit_stone)
        {
            MyTrailRenderer.enabled = false;
        }
	}

    protected bool CheckLandingAccuracy(Transform landedStone)
	{
        if (landedStone == null)
		{
			return false;
		}

        Vector3 landedStonePosition = landedStone.position;
        landedStonePosition.y = 0;
        Vector3 jumperPosition = transform.position;
        jumperPosition.y = 0;

        float distance = (landedStonePosition - jumperPosition).magnitude;
        if (distance < GameDynamics.Instance.StoneCenterZoneRadius && _elapsed_time_pressed > GameDynamics.Instance.JumpMin)
        {
            return true;
        }
        return false;
    }

    protected void Vibrate_PerfectCombo()
    {
        if (_cur_combo_perfect < 5 || !(DataManager.Instance && DataManager.Instance.IsVibrationOn()))
        {
            return;
        }

        Vibration.Vibrate(40);
    }

    protected Vector3 PerfectEffectScale
    {
        get
        {
            if (_cur_combo_perfect < 2)
            {
                return Vector3.one;
            }

            return Vector3.one * _cur_combo_perfect * 0.6f;
        }
    }

    protected virtual void ShowCenterHit()
    {
        SteppingStone s = _hit_stone.GetComponent<SteppingStone>();
        if (s)
        {
            if (s.transform.position.z > 0 &&
                s.HighlightForCenterHit() &&
                CommonEffectManager.Instance)
            {
                CommonEffectManager.Instance.PlayEffect( eCommonEffect.CE_Center_Hit, transform.position, PerfectEffectScale);
            }
        }
    }

    protected void ShowSideHit()
    {
        if (CommonEffectManager.Instance)
        {
            CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Landing, transform.position);
        }
    }

    bool _was_summon_jump = false;
    public void JumpCancel()
    {
        _buttonState = eMouseButtonState.MBS_None;
        _elapsed_time_pressed = 0;

        transform.localScale = Vector3.one;
        MyAnimator.SetBool("go_idle", true);
    }

    void JumpBegin()
    {
        _buttonState = eMouseButtonState.MBS_Down;
        _elapsed_time_pressed = 0;

        MyAnimator.SetBool("jump_landing", false);
        MyAnimator.SetBool("jump_ready", true);

        CanMove = true;

        if (CharacterGenerator.Instance.GetCurrentCharacter.TurnForReady &&
            _hit_stone.GetComponent<SteppingStone>().RotationRange == 0f)
        {
            ResetCharacterFacing();
        }
    }

    bool IsJumpForceIncreasing
    {
        get
        {
            return _jump_force_up_down_factor > 0;
        }
    }

    void JumpCharging()
    {
        _buttonState = eMouseButtonState.MBS_HeldDown;
        if (IsJumpForceIncreasing == true)
        {
           if (_elapsed_time_pressed > GameDynamics.Instance.JumpMax)
            {
                _jump_force_up_down_factor *= -1;
            }
        }
        else
        {
            if (_elapsed_time_pressed <= 0)
            {
                _jump_force_up_down_factor *= -1;
            }
        }

        _elapsed_time_pressed += Time.deltaTime * _jump_force_up_down_factor;
        if (_elapsed_time_pressed < 0f)
        {
            _elapsed_time_pressed = 0f;
        }

        Vector3 scale = transform.localScale;
        float r = JumpChargingRate();
        scale.x = 1 + r;
        scale.y = 1 - r;

        transform.localScale = scale;

        if (GameDynamics.Instance.StoneScaleEffect)
        {
            SteppingStone s = _hit_stone.GetComponent<SteppingStone>();
            Vector3 s_scale = s.transform.localScale;
            s_scale.y = 1 - r;
            s.transform.localScale = s_scale;
        }

        if (CommonEffectManager.Instance && GameDynamics.Instance.StoneChargingEffect)
        {
            CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Charging_Jump, transform.position, Vector3.one * (0.5f + r));
        }
    }
    float JumpChargingRate()
    {
        return (_elapsed_time_pressed /  GameDynamics.Instance.JumpMax) * 0.7f;
    }

    bool _doJump = false;
    bool _landing_successful = false;
    bool _jump_airborne = false;

    public bool IsAirborne
    {
        get
        {
            return _jump_airborne;
        }
    }

    public bool IsOnGround
    {
        get
        {
            return _hit_stone != null;
        }
    }

    public void ResetLandingSuccessful()
    {
        _landing_successful = false;
    }

    void JumpNow()
    {
        _buttonState = eMouseButtonState.MBS_Up;
        MyAnimator.SetBool("jump_ready", false);
        MyAnimator.SetBool("jump_start", true);

        if (_elapsed_time_pressed > _jump_high_threshold)
        {
            MyAnimator.SetBool("jump_high", true);

            Comp_Game ui_game = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
            if (ui_game)
            {
                ui_game.HighJumpBonus(HIGH_JUMP_BONUS);
            }
        }
        else
        {
            MyAnimator.SetBool("jump_high", false);
        }

        _doJump = true;
        _jump_airborne = true;
        _hit_stone_flag = false;
        _hit_stone = null;
		_hit_collider_prev = null;

		_position_z_before_jump = transform.position.z;
		transform.localScale = Vector3.one;

        MyTrailRenderer.enabled = true;

        _landing_successful = false;
        _was_summon_jump = false;

        _can_hit_item_balloon = true;

        if (_elapsed_time_pressed < GameDynamics.Instance.JumpMin)
        {
            _elapsed_time_pressed = GameDynamics.Instance.JumpMin;
        }

        _jump_initial_height = transform.position.y;
    }

    private void CharacterMoveEvent()
    {
        int c_pos_rounded = Mathf.RoundToInt(transform.position.z);

        if (!_landing_successful)
        {
            float y_pos;
            if (_is_on_summonee)
            {
                y_pos = transform.position.y;
            }
            else
            {
                y_pos = _jump_initial_height + 0.2f;
            }

            Vector3 effect_pos = new Vector3(0, y_pos, c_pos_rounded);
            if (CommonEffectManager.Instance)
            {
                CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Move_Score, effect_pos);
            }

            if (CommonSoundManager.Instance)
            {
                CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Move_Score);
            }
        }

        _move_event_position_prev = c_pos_rounded;

        _distance_current = _move_event_position_prev;
    }

    void RemoveExplosionSetup()
    {
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        if (rb != null)
        {
            Destroy(rb);
        }

        MyCharacterController.enabled = true;
    }

    public void ExplosionReaction(float thrust)
    {
        MyCharacterController.enabled = false;
        Rigidbody rb = gameObject.AddComponent<Rigidbody>();
        rb.mass = 1.0f;
        rb.AddForce(transform.up * thrust);

        Vector3 pos = new Vector3( Random.Range( -0.5f, 0.5f ), 0.5f, Random.Range( -0.5f, 0.5f ) );
        Vector3 rot = new Vector3( Random.Range( -0.5f, 0.5f ), Random.Range( -0.5f, 0.5f ), Random.Range( -0.5f, 0.5f ) );

        rb.AddForceAtPosition( pos * thrust, pos );
        rb.AddTorque( rot * 350 );

		MyAnimator.SetBool("jump_landing", false);
		MyAnimator.SetBool("jump_ready", true);
		MyAnimator.SetBool("jump_start", true);
		transform.localScale = Vector3.one;

        StopJumpChargingEffect();
        _is_exploded = true;
	}

    public void Die()
    {
        if( MyAnimator.GetBool( "jump_start" ) == false )
        {
            gameObject.layer = 0;
        }

        StopJumpChargingEffect();
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (_b_effect_level_completed)
        {
            return;
        }

        if (Vector3.Dot(hit.normal.normalized, Vector3.up) < 0.5f)
        {
            Debug.Log("return");
            return;
        }

        if (_hit_collider_prev == hit.collider)
        {
            return;
        }
        _hit_collider_prev = hit.collider;

        if (DataManager.Instance.IsStageMode())
        {
            if (hit.gameObject.layer == LayerMask.NameToLayer("world_block"))
            {
                UpdateWorldBlockCollision(hit);
            }

            SteppingStoneManager ssm = LevelManager.Instance.GetSteppingStoneManager();
			if( ( int )hit.transform.position.z == ( int )ssm.GetStageEndPos() )
            {
                Debug.Log("end stone");
                SteppingStone s = hit.collider.gameObject.GetComponent<SteppingStone>();

                if (LevelManager.Instance.GetStageInfo(0).stage_type == StageType.ST_TIMER)
                {
                    Comp_Game ui_game = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
                    if (ui_game)
                    {
                        ui_game.CompletedTimerMode();
                    }

                    DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_Completed_Timer);
                    DataManager.Instance.CompletedStage();

                    AnalyticsEvent.LevelComplete(eAnalyticsType.F_LEVEL_END.ToString(), DataManager.Instance.GetStageLevel());
                    GameManager.Instance.IsSucceedStageTimerMode = true;

                    _b_effect_level_completed = true;
                    CharacterFacingBack();
                    StartCoroutine(GotoNextStageLevel());
                }
                else
                {
                    {
                        if (_cur_combo_bonus_unit == 1)
                        {
                            DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_Completed_Combo1);
                        }
                        else if (_cur_combo_bonus_unit == 2)
                        {
                            DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_Completed_Combo2);
                        }
                        else if (_cur_combo_bonus_unit == 3)
                        {
                            DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_Completed_Combo3);
                        }
                    }

                    _b_effect_level_completed = true;
                    CharacterFacingBack();

                    if (_cur_combo_bonus_unit > 0)
                    {
                        AnalyticsEvent.LevelComplete(eAnalyticsType.F_LEVEL_END.ToString(), DataManager.Instance.GetStageLevel());
                        DataManager.Instance.CompletedStage();
                        StartCoroutine(GotoNextStageLevel());
                    }                    
                    else
                    {
                        if (CommonSoundManager.Instance)
                        {
                            CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Failed);
                        }

                        GameManager.Instance.gameState = eGameState.GS_UI;
                        if (UI_Manager.Instance)
                        {
                            UI_Manager.Instance.Set_State(UI_State.Result_Stage);
                        }
                    }
                }
            }
        }
        else
        {
            if (hit.gameObject.layer == LayerMask.NameToLayer("world_block"))
            {
                UpdateWorldBlockCollision(hit);
            }
        }
    }

    private Comp_Item _item_ui;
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

    public void TimedUpStageMode()
    {
        GameManager.Instance.IsSucceedStageTimerMode = false;

        GameManager.Instance.gameState = eGameState.GS_UI;
        if (UI_Manager.Instance)
        {
            UI_Manager.Instance.Set_State(UI_State.Result_Stage);
        }
    }

    public void FinishStageCharacter()
    {
        AnalyticsEvent.LevelComplete(eAnalyticsType.F_LEVEL_END.ToString(), DataManager.Instance.GetStageLevel());
        DataManager.Instance.CompletedStage();

        _b_effect_level_completed = false;

        GameManager.Instance.gameState = eGameState.GS_UI;
        if (UI_Manager.Instance)
        {
            UI_Manager.Instance.Set_State(UI_State.Result_Stage);
        }
    }

    private void Reward_Character(eCharacterID _selected_character)
    {
        DataManager.Instance.PlayCountForRandomItemCharacter = 0;
        DataManager.Instance.AddCharacterAndSave(_selected_character);

        UI_Manager.Instance.Set_State(UI_State.Item);

        string itemName = CharacterGenerator.Instance.DicCharacter[_selected_character].LocalizationName();
        ItemUI.SetGotItemName(itemName);

        GameObject characterModel = CharacterGenerator.Instance.InstantiateCharacter(_selected_character, new Vector3(0f, 0f, 0f), Quaternion.identity);
        characterModel.transform.position = _balloon_ui_position_character;
        characterModel.transform.rotation = Quaternion.Euler(_balloon_ui_rotation);

        DataManager.Instance.SetLevelStates(DataManager.Instance.GetStageLevel(), eStageLevelStates.SLS_Completed_Character);

        StartCoroutine(co_FinishRewardStaging(SHOW_REWARD_DURATION));
    }

    readonly Vector3 _balloon_ui_position_character = new Vector3(0, 4999.11f, 1);
    readonly Vector3 _balloon_ui_position_key = new Vector3(0, 4999f, 2);
    readonly Vector3 _balloon_ui_rotation = new Vector3(0, 45, 0);
    private const float SHOW_REWARD_DURATION = 40;

    private IEnumerator co_FinishRewardStaging(float delay)
    {
        yield return null;

        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(delay);

        Time.timeScale = 1f;
        UI_Manager.Instance.Set_State(UI_State.Game);
    }

    private IEnumerator GotoNextStageLevel()
    {
        yield return new WaitForSeconds(0.1f);

        if (CommonSoundManager.Instance)
        {
            CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Collect_Key);
        }

        if (CommonEffectManager.Instance)
        {
            CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Level_Completed, transform.position);
        }

        AutoInput.Touch_Start();
        yield return new WaitForSeconds(0.45f / GameDynamics.Instance.JumpRate);
        AutoInput.Touch_End();

        yield return new WaitForSeconds(0.1f);

        if (CommonEffectManager.Instance)
        {
            CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Level_Completed, transform.position);
        }

        AutoInput.Touch_Start();
        yield return new WaitForSeconds(0.45f / GameDynamics.Instance.JumpRate);
        AutoInput.Touch_End();

        yield return new WaitForSeconds(0.5f);

        _b_effect_level_completed = false;

        GameManager.Instance.gameState = eGameState.GS_UI;
        if (UI_Manager.Instance)
        {
            UI_Manager.Instance.Set_State(UI_State.Result_Stage);
        }
    }

    Collider _hit_trigger_prev = null;
    void OnTriggerEnter(Collider hit)
    {
        if (_hit_trigger_prev == hit)
        {
            return;
        }
        _hit_trigger_prev = hit;

        if (hit.gameObject.layer == LayerMask.NameToLayer("item"))
        {
            UpdateItemCollision(hit);
        }

        Invoke("ResetHitTriggerPrevFlag", 1f);
    }

    void ResetHitTriggerPrevFlag()
    {
        _hit_trigger_prev = null;
    }

    protected Transform _hit_stone = null;
	protected Transform _hit_stone_prev = null;
    protected Transform _center_hit_stone_prev = null;
    Vector3 _hit_stone_prev_position = Vector3.zero;

    Vector3 _rot_stone_start;
    Vector3 _rot_jumper_start;
    float _jump_high_threshold;

    protected bool _hit_stone_flag = false;
    protected Collider _hit_collider_prev = null;

    void UpdateWorldBlockCollision(ControllerColliderHit hit)
    {
        _hit_stone = hit.collider.transform;

        if (_hit_stone_flag)
        {
            return;
        }

        _hit_stone_flag = true;
        _jump_airborne = false;


        SteppingStone s = hit.collider.gameObject.GetComponent<SteppingStone>();
		if ( s == null )
		{
			return;
		}

		s.StartSelfDestroySequence();

		if ( s.IsMoving == false )
		{
			s.StartBounceReaction();
		}
	}

    int _total_coin_collected_in_game = 0;
    public int TotalCoinCollectedInGame
    {
        get
        {
            return _total_coin_collected_in_game;
        }

        set
        {
            _total_coin_collected_in_game = value;
        }
    }

    void UpdateItemCollision(Collider hit)
    {
        Item item = hit.gameObject.GetComponent<Item>();
        item.PlayEffect_ItemCollection();
        item.PlaySound_ItemCollection();
        item.ProcessPlayerCollision();
    }

    IEnumerator co_UpdateScore()
    {
        while (!_landing_successful)
        {
            yield return null;
        }

        CalculateBonus();
        UpdateTopScore();
        UpdateLastScore();
    }

    int CountStonesBetweenZ(int fromZ, int toZ)
    {
        int total = 0;
        SteppingStone[] stones = FindObjectsOfType<SteppingStone>();
        for (int i = 0; i < stones.Length; i++)
        {
            if (stones[i].transform.position.z > fromZ)
            {
                if (stones[i].transform.position.z < toZ)
                {
                    total += 1;
                }
            }
        }
        return total;
    }

    int CountTotalCellsBetweenZ(int fromZ, int toZ)
    {
        if (fromZ == toZ)
        {
            return 0;
        }
        return toZ - fromZ - 1;
    }

    int CountEmptyCellsBetweenZ(int fromZ, int toZ)
    {
        if (_was_summon_jump)
        {
            return 0;
        }

        if (fromZ == toZ)
        {
            return 0;
        }
        int total = toZ - fromZ - 1;
        return total - CountStonesBetweenZ(fromZ, toZ);
    }

    int GetComboBonusPoint()
    {
        int bonus = 0;

        if (RandomBalloonManager.Instance.IsBalloonExist)
        {
            return 0;
        }

        if (_hit_stone)
        {
            SteppingStone ss = _hit_stone.GetComponent<SteppingStone>();
            if (ss.AttachedComboItem)
            {
                if (ss.AttachedComboItem.IsComboBroken)
                {
                    _cur_combo_bonus_unit = 1;
                    bonus = _cur_combo_bonus_unit;
                }
                else
                {
                    bonus = _cur_combo_bonus_unit++;
                    if (_cur_combo_bonus_unit >= 5)
                    {
                        ResetCombo();

                        RandomBalloonManager.Instance.InstantiateBalloon(transform.position, Quaternion.identity);
                        DataManager.Instance.IncrementDataForRedBalloonHit();

                        ItemSpawnManager.Instance.InvokeShowComboItems(false);
                    }
                }
                ss.AttachedComboItem.KillMe();
                ss.AttachedComboItem = null;

                ItemSpawnManager.Instance.RemoveComboItemBehindPlayer();
                ItemSpawnManager.Instance.UpdateComboItem(_cur_combo_bonus_unit);
            }
            else
            {
                if (ItemSpawnManager.Instance.IsComboBroken())
                {
                    if (_cur_combo_bonus_unit != 0)
                    {
                        ResetCombo();
                    }
                }
				return 0;
            }
        }

        return _cur_combo_bonus_unit;
    }

    void ResetCombo()
    {
        if (DataManager.Instance.IsStageMode())
        {
            return;
        }

        _cur_combo_bonus_unit = 0;

        ItemSpawnManager.Instance.UpdateComboItem(_cur_combo_bonus_unit);
    }

    void CalculateBonus()
    {
        int before = Mathf.RoundToInt(_position_z_before_jump);
        int now = Mathf.RoundToInt(transform.position.z);
        float dist_jump = 0;

        if (before > 0)
        {
            dist_jump = now - before;
        }
        Comp_Game ui_game = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
        if (ui_game)
        {
            ui_game.IncreaseEagleProgress(dist_jump);
        }

        int bonus = 0;
        bonus = GetComboBonusPoint();
        if (DataManager.Instance)
        {
            DataManager.Instance.SetLastBonusScore(bonus);
        }

        // 중앙에 명중시 보너스 점수 추가..
        int centerHitBonus = bonus + _cur_combo_perfect;
        _ANALYTICS_total_bonus_points += centerHitBonus;
        if (DataManager.Instance)
        {
            DataManager.Instance.SetTotalBonusScore(centerHitBonus);
        }

        if (bonus > 0)
        {
            UI_Manager.Instance.UpdateComboEffectUI();
        }
    }

    int _ANALYTICS_total_bonus_points = 0;
    int _score_last = 0;
    void UpdateLastScore()
    {
        _score_last = _score_current;
    }

    int _score_previous = -1;
    protected void UpdateScore()
    {
        int startZ = 0;
        eTheme theme = LevelManager.Instance.GetCurrentThemeType();
        if (theme == eTheme.Theme_Normal ||
            theme == eTheme.Theme_SkyNight)
        {
            if (transform.position.z > startZ)
            {
                _score_current = Mathf.RoundToInt(transform.position.z - startZ);

                if (_score_previous != _score_current)
                {
                    UI_Manager.Instance.UpdateUI();
                    _score_previous = _score_current;
                }
            }
        }
        else
        {
            _score_current = Mathf.RoundToInt(transform.position.z);
            if (_score_previous != _score_current)
            {
                UI_Manager.Instance.UpdateUI();
                _score_previous = _score_current;
            }
        }
    }

    void UpdateScoreBackToLast()
    {
        _score_current = _score_last;
        UI_Manager.Instance.UpdateUI();
    }
    void UpdateTopScore()
    {
        if (DataManager.Instance == null)
        {
            return;
        }

        if (_score_current > DataManager.Instance.MyHighScore)
        {
            DataManager.Instance.MyHighScore = _score_current;
            DataManager.Instance.b_need_update_score = true;

            UI_Manager.Instance.UpdateUI();
        }
        else
        {
            DataManager.Instance.b_need_update_score = false;
        }
    }

    void SnapPoint(Transform hit_stone)
    {
        transform.position = new Vector3(hit_stone.position.x, transform.position.y, hit_stone.position.z);
        _speed_vertical -= MyCharacterDynamics.Gravity * Time.deltaTime;
        MyCharacterController.Move(new Vector3(0, _speed_vertical, 0));

        Snapped();
    }

    protected virtual void Snapped()
    {
        // do nothing.
    }

    int _move_event_position_prev = 0;
    float _jump_initial_height;
    Transform _mesh_set = null;
    Transform MeshSet
    {
        get
        {
            if (_mesh_set == null)
            {
                _mesh_set = transform.Find("set").transform;
            }
            return _mesh_set;
        }
    }

    Quaternion _mesh_set_rotation_original;
    Quaternion _mesh_set_rotation_back;
    public void InitFacingRotationValues()
    {
        _mesh_set = transform.Find("set").transform;
        _mesh_set_rotation_original = MeshSet.rotation;

        Vector3 eulerAngles = MeshSet.rotation.eulerAngles;
        eulerAngles.y += 180;
        _mesh_set_rotation_back = Quaternion.Euler(eulerAngles);
    }

    public void UpdateCharacterFacing(float probability)
    {
        if (Random.Range(0f, 1f) < probability)
        {
            MeshSet.transform.rotation = _mesh_set_rotation_back;
        }
        else
        {
            MeshSet.transform.rotation = _mesh_set_rotation_original;
        }
    }

    public void CharacterFacingBack()
    {
        MeshSet.transform.rotation = _mesh_set_rotation_back;
    }

    public void ResetCharacterFacing()
    {
        MeshSet.transform.rotation = _mesh_set_rotation_original;
    }

    bool _is_on_summonee = false;
    Summonee _summonee = null;
    public void SetIsOnSummoneeFlag(bool val)
    {
        _is_on_summonee = val;
    }

    public bool IsOnSummonee
    {
        get
        {
            return _is_on_summonee;
        }
    }

    public Summonee MySummonee
    {
        get
        {
            return _summonee;
        }
        set
        {
            _summonee = value;
        }
    }

    public void SetWasSummonJumpFlag(bool val)
    {
        _was_summon_jump = val;
        if (_was_summon_jump)
        {
            _position_z_before_jump = 0;
        }
    }

    public void SetCanMove_Delayed(float delay, bool is_true)
    {
        if (delay > 0)
        {
            StartCoroutine(SetCanMove(delay, is_true));
        }
        else
        {
            CanMove = is_true;
        }
    }

    IEnumerator SetCanMove(float delay, bool is_true)
    {
        yield return new WaitForSeconds(delay);
        CanMove = is_true;
    }

    public void SetActiveCharacterController_Delayed(float delay, bool is_true)
    {
        if (delay > 0)
        {
            StartCoroutine(SetActiveCharacterController(delay, is_true));
        }
        else
        {
            MyCharacterController.enabled = is_true;
        }
    }

    IEnumerator SetActiveCharacterController(float delay, bool is_true)
    {
        yield return new WaitForSeconds(delay);
        MyCharacterController.enabled = is_true;
    }

    public void SetGuidingMarkerRotationFlag(bool val)
    {
        _is_rotation_guiding_marker_active = val;
    }

    public void ResetHitStone()
    {
        _hit_stone = null;
    }

    public long[] _vibration_pattern = { 0, 2, 50 };

}
