/*
 * Inspector-serializable camera setup: three damping values plus a look target and camera
 * position.
 */
using UnityEngine;

[System.Serializable]
public struct CameraSettings
{
    public float _damping_position_height;
    public float _damping_position_forward;
    public float _damping_look_at;
    public Vector3 _look_target;
    public Vector3 _cam_position;
}
