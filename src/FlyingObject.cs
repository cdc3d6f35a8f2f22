/*
 * Moves a summoned flier in two phases. First it climbs at _speed_up with a slow forward drift
 * until its height passes _max_height; then it cruises at _speed_forward while sinking at
 * _speed_down. During the cruise, releasing input above height 3 starts a soar that climbs at
 * _speed_up_touch. StartSoar, EndSoar and SoarReady chain through Invoke, so a new soar must wait
 * for the soar time plus the cooldown. InitAttributes must run first to set the speeds and the
 * height limit.
 */
using UnityEngine;

public class FlyingObject : MonoBehaviour {
    float _max_height = 10;
    float _speed_up;
    float _speed_up_touch;
    float _speed_down;
    float _speed_forward;
    float _speed_forward_takeoff = 1;
    float _duration_soaring;
    float _duration_cooltime;

    bool _reached_highest_point = false;
    public bool IsReachedHighestPoint {
        get {
            return _reached_highest_point;
        }
    }

    protected Animator _animator = null;
    protected Animator MyAnimator {
        get {
            if (_animator == null) {
                _animator = GetComponentInChildren<Animator>();
            }

            return _animator;
        }
    }

    protected PPInput GameInput {
        get {
            return GameManager.Instance.Jumper.GameInput;
        }
    }

    void OnDisable() {
        // Removes only this component when the object is disabled, not the GameObject.
        Destroy(this);
    }

    public void InitAttributes(SummoneeInfo info) {
        // The height limit is stored as an absolute y: a limit of 10 set at y 2 means climbing
        // until y passes 12. Forward speed grows with level: base 4, level 2 and factor 0.5 give
        // 5.
        _max_height = info._max_height + transform.position.y;
        _speed_up = info._speed_up;
        _speed_up_touch = info._speed_up_touch;
        _speed_down = info._speed_down;
        _duration_soaring = info._duration_soaring;
        _duration_cooltime = info._duration_cooltime;

        _speed_forward = info._speed_forward + info._level * info._speed_forward_increase_factor;

        MyAnimator.SetBool("take_off", true);
    }

    public float MyForwardSpeed {
        get {
            return _speed_forward;
        }
    }

    Vector3 _move_vector = Vector3.zero;
    bool _soar_ready = true;
    void Update() {
        UpdateMovement();
    }

    void UpdateMovement() {
        if (_reached_highest_point) {
            if (transform.position.y > 3 && GameInput.GetInputUp() && _soar_now == false && _soar_ready) {
                StartSoar(_duration_soaring);
            }

            if (_soar_now) {
                _move_vector = new Vector3(0, _speed_up_touch, _speed_forward) * Time.deltaTime;
            }
            else {
                _move_vector = new Vector3(0, -_speed_down, _speed_forward) * Time.deltaTime;
            }
        }
        else { // 최고 높이에서는 안올라가고 goody를 쫒아갑니다.
            if (transform.position.y > _max_height) {
                _reached_highest_point = true;
                MyAnimator.SetBool("fly", true);

                CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Eagle_Call, false);
            }

            _move_vector = new Vector3(0, _speed_up, _speed_forward_takeoff) * Time.deltaTime;
        }

        // Translate moves along the object's local axes, and the vector is already scaled by frame
        // time.
        transform.Translate(_move_vector);
    }

    bool _soar_now = false;
    void StartSoar(float duration) {
        _soar_ready = false;
        _soar_now = true;
        MyAnimator.SetBool("flap", true);

        Invoke("ResetFlapAnimFlag", 0.1f);
        Invoke("EndSoar", duration);
    }

    void EndSoar() {
        _soar_now = false;
        Invoke("SoarReady", _duration_cooltime);
    }

    void SoarReady() {
        _soar_ready = true;
    }

    private void ResetFlapAnimFlag() {
        MyAnimator.SetBool("flap", false);
    }

    protected float _max_height_original = 0;

    // 소환사가 소환된 후에 소환수의 최고 높이를 소환사의 높이에 맞춘다.
    public void AdjustMaxHeight() {
        // Caps the climb near the jumper. The limit becomes the jumper's y plus 2, or just the
        // jumper's y if that would exceed the old limit. Example: with an old limit of 12, a
        // jumper at 8 gives 10, while a jumper at 11 gives 13, which exceeds 12, so the limit is
        // 11. This only matters before the highest point is reached.
        _max_height_original = _max_height;

        _max_height = GameManager.Instance.Jumper.transform.position.y + 2;

        if (_max_height > _max_height_original) {
            _max_height = GameManager.Instance.Jumper.transform.position.y;
        }
    }
}
