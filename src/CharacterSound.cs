/*
 * Plays the character's jump, charge, landing and death sounds, and each play method returns
 * quietly when its clip is unassigned. The Audio property finds an AudioSource, or adds one on
 * first use. One-shot sounds reset the pitch to 1. The charging sound loops as the source's main
 * clip until Stop_Charging clears it.
 */
using UnityEngine;

public class CharacterSound : MonoBehaviour
{
	[SerializeField]
	private AudioClip _clip_jump;
	[SerializeField]
	private AudioClip _clip_charging;
	[SerializeField]
	private AudioClip _clip_landing;
	[SerializeField]
	private AudioClip _clip_death;
	[SerializeField]
	private AudioClip _clip_landing_perfect;

	private AudioSource _audio_source;
	private AudioSource Audio{
		get { 
			if( _audio_source==null ){
				_audio_source = GetComponent<AudioSource>();
			}
			if( _audio_source==null ){
				_audio_source = gameObject.AddComponent<AudioSource>();
			}
			return _audio_source;
		}
	}

	public void Play_Jump()
	{
		if( _clip_jump==null ) return;

		Audio.pitch = 1f;
		Audio.PlayOneShot(_clip_jump);
	}
	
	public void Play_Charging()
	{
		if( _clip_charging==null ) return;

		Audio.loop = true;
		Audio.clip = _clip_charging;
		// The pitch is read from JumpRate once, when the loop starts, and is not updated while the
		// loop plays.
		Audio.pitch = GameDynamics.Instance.JumpRate;
		Audio.Play();
	}

	public void Stop_Charging()
	{
		Audio.loop = false;
		Audio.clip = null;
		Audio.Stop();
	}
	
	public void Play_Landing()
	{
		if( _clip_landing==null ) return;

		Audio.pitch = 1f;
		Audio.PlayOneShot(_clip_landing);
	}

	public void Play_Death()
	{
		if( _clip_death==null ) return;

		Audio.pitch = 1f;
		// Death plays through SoundManager, so the pitch set on this source does not apply to it.
		SoundManager.Instance.PlaySFX( _clip_death );
	}

	public void Play_Landing_Perfect()
	{
		if( _clip_landing_perfect==null ) return;

		Audio.pitch = 1f;
		Audio.PlayOneShot(_clip_landing_perfect);
	}
}
