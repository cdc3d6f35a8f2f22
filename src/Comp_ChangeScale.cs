/*
 * Scales this object's local scale linearly toward a target over a set duration. Play stores the
 * target and duration, then captures the start scale and end time. Update interpolates by the
 * elapsed fraction each frame and sets the exact target once the end time has passed; a new Play
 * restarts from the current scale.
 */
using UnityEngine;

public class Comp_ChangeScale : MonoBehaviour
{
	//PRIVATE
	bool _isPlaying;

	Vector3 _startScale;
	Vector3 _targetScale;

	float _duration;
	float _endTime;

	Vector3 _tempScale;
	float _tempPer;

	//Cached
	GameObject go;
	Transform tr;

	void Awake()
	{
		go = gameObject;
		tr = transform;
	}

	//-------------------------------------------------

	public void Play(Vector3 p_TargetScale, float p_Duration = 0.12f)
	{
		_isPlaying = false;

		_targetScale = p_TargetScale;			
		_duration = p_Duration;

		delayPlay();
	}

	//---------------------------------------

	void delayPlay()
	{
		_startScale = tr.localScale;

		_endTime = Time.time + _duration;
		_isPlaying = true;
	}

	//-------------------------------------------------
	void Update()
	{
		if(_isPlaying )
		{
			_tempPer = _endTime - Time.time;

			if(_tempPer < 0f)
			{
				_isPlaying = false;
				tr.localScale = _targetScale;	

				return;
			}

			// Elapsed fraction: with duration 0.12 and 0.03 seconds left, (0.12 - 0.03) / 0.12 =
			// 0.75, so the scale is three quarters of the way.
			_tempPer = (_duration - _tempPer) / _duration;

			_tempScale = (_targetScale - _startScale) * _tempPer;

			tr.localScale = _startScale + _tempScale;

		}
	}
}
