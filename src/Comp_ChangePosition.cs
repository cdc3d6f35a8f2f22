/*
 * Moves this object's local position in a straight line to a target over a set duration. Play
 * records the target and duration, then captures the start position and end time. Update steps the
 * movement each frame and snaps to the target once the end time is reached, so calling Play again
 * restarts from wherever the object currently is.
 */
using UnityEngine;

public class Comp_ChangePosition : MonoBehaviour
{
	//PRIVATE
	bool _isPlaying;

	Vector3 _startPos;
	Vector3 _targetPos;

	float _duration;
	float _endTime;

	Vector3 _tempPos;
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

	public void Play(Vector3 p_TargetPos, float p_Duration = 0.1f)
	{
		_isPlaying = false;

		_targetPos = p_TargetPos;			
		_duration = p_Duration;

		delayPlay();
	}

	//---------------------------------------

	void delayPlay()
	{
		_startPos = tr.localPosition;

		_endTime = Time.time + _duration;
		_isPlaying = true;
	}

	//-------------------------------------------------
	void Update()
	{
		if(_isPlaying )
		{
			_tempPer = _endTime - Time.time;

			if(_tempPer <= 0f)
			{
				_isPlaying = false;
				tr.localPosition = _targetPos;	

				return;
			}

			// Elapsed fraction: with duration 0.1 and 0.025 seconds left, (0.1 - 0.025) / 0.1 =
			// 0.75 of the way.
			_tempPer = (_duration - _tempPer) / _duration;

			_tempPos = (_targetPos - _startPos) * _tempPer;

			tr.localPosition = _startPos + _tempPos;

		}
	}
}
