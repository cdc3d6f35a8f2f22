/*
 * Turns both wing trails on or off from an animation event. An argument of 1 restores the trail
 * time recorded in Awake; any other value sets both trail times to zero.
 */
using UnityEngine;

public class AnimationEventHandler_Eagle : AnimationEventHandler {

    [SerializeField]
    protected TrailRenderer _trail_Left;
    [SerializeField]
    protected TrailRenderer _trail_Right;


    protected float _orig_time;

    void Awake() {
        // Both trails are restored to the left trail's starting time.
        _orig_time = _trail_Left.time;
    }

    public void TrailActive(int is_on) {
        if(is_on==1) {
            _trail_Left.time = _orig_time;
            _trail_Right.time = _orig_time;
        }else{
            _trail_Left.time = 0.0f;
            _trail_Right.time = 0.0f;
        }
    }
}
